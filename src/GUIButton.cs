/*
 * Toggle buttons that filter MarkerButton labels into two groups, sorted by tag in Start. Checking
 * HumanPerf or Medicine sets the shared MarkerButton.filter, hides the other group, shows the
 * chosen group's labels within fade distance and unchecks the other box. Unchecking shows the
 * opposite group's labels that are in range, and the filter goes back to Default once neither box
 * is checked. The Info type opens a web view instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIButton : MonoBehaviour {
	public enum ButtonType{
		
		HumanPerf,
		Medicine,
		Info
	}
	
	public ButtonType buttonType;
	public MarkerButton[] labels;
	public UICheckbox humanPerfBox, medicineBox;
	
	private UICheckbox checkbox;
	
	private List<MarkerButton> humanPerfButtons = new List<MarkerButton>();
	private List<MarkerButton> medicineButtons = new List<MarkerButton>();
	
	void Start(){
		
		checkbox = GetComponent<UICheckbox>();
		
		for(int i = 0; i < labels.Length; i++){
			
			// A label whose tag matches neither string joins no list, so this button never shows
			// or hides it.
			if(labels[i].tag.Equals("Medicine")){
				
				medicineButtons.Add(labels[i]);
			}
			
			if(labels[i].tag.Equals("HumanPerf")){
				
				humanPerfButtons.Add(labels[i]);
			}
		}
	}
	
	void OnClick(){
		
		if(buttonType == ButtonType.Info){
			
			EtceteraAndroid.showWebView("http://bravateclabs.wufoo.com/forms/would-you-like-to-know-more/");
		}
		else if(checkbox.isChecked){
			
			if(buttonType == ButtonType.HumanPerf){
				
				MarkerButton.filter = MarkerButton.Filter.HumanPerf;
				
				//turn off medicine buttons
				foreach(MarkerButton item in medicineButtons){
					
					item.Hide();
				}
				
				//enable human perf buttons
				foreach(MarkerButton item in humanPerfButtons){
					
					// Only labels within their fade distance are shown, and labels farther away
					// are left as they are.
					if(item.GetDistance() <= item.GetFadeDist()){
						item.Show();
					}
				}
				
				//ensure even filtering
				medicineBox.isChecked = false;
			}
			
			if(buttonType == ButtonType.Medicine){
				
				MarkerButton.filter = MarkerButton.Filter.Medicine;
				
				foreach(MarkerButton item in medicineButtons){
					
					if(item.GetDistance() <= item.GetFadeDist()){
						
						item.Show();
					}
				}
				
				foreach(MarkerButton item in humanPerfButtons){
					
					item.Hide();
				}
				
				humanPerfBox.isChecked = false;
			}
		}
			
		else{
			
			if(buttonType == ButtonType.Medicine){
				
				MarkerButton.filter = MarkerButton.Filter.Medicine;
				
				foreach(MarkerButton item in humanPerfButtons){
					
					if(item.GetDistance() <= item.GetFadeDist()){
						item.Show();
					}
				}
			}
			
			if(buttonType == ButtonType.HumanPerf){
				
				MarkerButton.filter = MarkerButton.Filter.HumanPerf;
				
				foreach(MarkerButton item in medicineButtons){
					
					if(item.GetDistance() <= item.GetFadeDist()){
						item.Show();
					}
				}
			}
			
			// This check runs last, so it overrides the filter set just above whenever both boxes
			// end up unchecked.
			if(!humanPerfBox.isChecked && !medicineBox.isChecked){
				
				MarkerButton.filter = MarkerButton.Filter.Default;
			}
		}
	}
}
