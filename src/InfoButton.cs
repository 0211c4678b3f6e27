/*
 * Runs a paged info overlay for a chosen marker type, with all state static and shared by every
 * InfoButton. In Start, the first instance to run caches the parent panel, the brain slider and
 * the bullet slider, and the nav buttons register themselves by type. Every instance also appends
 * the panel sets from InfoPanel.Instance. OpenInfoPanel picks the set for a type, fades in the
 * background and the first page, and builds the bullets. Left and Right slide and cross-fade pages
 * while isAnimating blocks clicks, and Close hides everything and resets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PanelParams{
	
	public Vector3 pos;
	public UIPanel panel;
	
	public PanelParams(){}
	
	public PanelParams(Vector3 pos, UIPanel panel){
		
		this.pos = pos;
		this.panel = panel;
	}
}

/// <summary>
/// One marker type's pages. The count is cached at construction, so the array passed in must not be
/// null.
/// </summary>
public class SlidePanel{
	
	public UIPanel[] panels;
	public BrainMarker.MarkerType type;
	public int numOfPanels;
	
	public SlidePanel(){}
	
	public SlidePanel(UIPanel[] panels, BrainMarker.MarkerType type){
		
		this.panels = panels;
		this.type = type;
		numOfPanels = panels.Length;
	}
}

public class InfoButton : MonoBehaviour {

	public enum ButtonType{
		
		Default,
		LeftNav,
		RightNav,
		Close
	}
	
	public static bool isOpen = false;
	private const float fadeTime = 0.25f;
	/// <summary>
	/// Page count of the active set. It starts at 1 and is replaced only when OpenInfoPanel finds a
	/// matching set.
	/// </summary>
	private static int numOfPanels = 1;
	private static int currPanel = 0;
	private static List<SlidePanel> slidePanels = new List<SlidePanel>();
	
	public ButtonType buttonType;
	public UIPanel parentPanel;
	public BulletSlider bulletSlider;
	
	private static UIPanel _parentPanel;
	private static BulletSlider bSlider;
	/// <summary>
	/// Set when a nav click starts a slide and cleared by OnPanelComplete, so clicks are ignored
	/// for the whole one-second move even after the 0.25 s fade has ended.
	/// </summary>
	private static bool isAnimating = false;
	private static UIPanel[] currPanelSet;
	private static GameObject _gameObject;
	private static UIButton _leftButton;
	private static UIButton _rightButton;
	private static UISlider rotateBrainSlider;
	
	void Start () {
	
		// Static references keep the first non-null value they get, so later instances do not
		// replace them.
		if(_parentPanel == null){
			
			_parentPanel = parentPanel;
		}
		
		if(_gameObject == null){
			
			_gameObject = gameObject;
		}
		
		if(rotateBrainSlider == null){
			
			// Requires an object tagged BrainSlider that carries a UISlider, or this line throws.
			rotateBrainSlider = GameObject.FindGameObjectWithTag("BrainSlider").GetComponent<UISlider>();
		}
		
		if(bSlider == null){
			
			bSlider = GameObject.FindObjectOfType(typeof(BulletSlider)) as BulletSlider;
		}
		
		// A LeftNav instance and a RightNav instance must both have run Start before
		// OpenInfoPanel, which sets their enabled state.
		if(buttonType == ButtonType.LeftNav &&
			_leftButton == null){
			
			_leftButton = GetComponent<UIButton>();
		}
		
		if(buttonType == ButtonType.RightNav &&
			_rightButton == null){
		
			_rightButton = GetComponent<UIButton>();
		}
		
		//cache structure
		SlidePanel tmsSet = new SlidePanel(InfoPanel.Instance.tmsPanels, BrainMarker.MarkerType.TMS);
		// Start runs once per InfoButton, so the list gains these ten sets once per instance.
		slidePanels.Add(tmsSet);
		
		SlidePanel nfSet = new SlidePanel(InfoPanel.Instance.neurofeedbackPanels, BrainMarker.MarkerType.Neurofeedback);
		slidePanels.Add(nfSet);
		
		SlidePanel cmSet = new SlidePanel(InfoPanel.Instance.chemicalMarkersPanels, BrainMarker.MarkerType.ChemicalMarkers);
		slidePanels.Add(cmSet);
		
		SlidePanel dispSet = new SlidePanel(InfoPanel.Instance.displaysPanels, BrainMarker.MarkerType.Displays);
		slidePanels.Add(dispSet);
		
		SlidePanel bcSet = new SlidePanel(InfoPanel.Instance.brainConnectivityPanels, BrainMarker.MarkerType.BrainConnectivity);
		slidePanels.Add(bcSet);
		
		SlidePanel pSet = new SlidePanel(InfoPanel.Instance.plasticityPanels, BrainMarker.MarkerType.Plasticity);
		slidePanels.Add(pSet);

		SlidePanel nsiSet = new SlidePanel(InfoPanel.Instance.NSIPanels, BrainMarker.MarkerType.NSI);
		slidePanels.Add(nsiSet);

		SlidePanel genSet = new SlidePanel(InfoPanel.Instance.GeneticsPanels, BrainMarker.MarkerType.Genetics);
		slidePanels.Add(genSet);

		SlidePanel cecsSet = new SlidePanel(InfoPanel.Instance.CECSPanels, BrainMarker.MarkerType.CECS);
		slidePanels.Add(cecsSet);

		SlidePanel ctraSet = new SlidePanel(InfoPanel.Instance.CTRAPanels, BrainMarker.MarkerType.CTRA);
		slidePanels.Add(ctraSet);
		
	}
	
	void OnClick(){
		
		switch(buttonType){
			
			case ButtonType.LeftNav:
			
				if(isAnimating){
					
					return;
				}
				
				isAnimating = true;
				
				bulletSlider.PrevBullet();
				// The bullet moves back before currPanel does. Right is re-enabled unless this is
				// the last page, and Left turns off at page 0.
				currPanel--;
				
				if(currPanel < numOfPanels - 1){
					
					_rightButton.isEnabled = true;
				}
				
				if(currPanel <= 0){
					
					_leftButton.isEnabled = false;
				}
				
				//animate the current Panel away
				AnimatePanelToSide(Vector2.right * (Screen.width/2), currPanelSet[currPanel + 1]);
				// The lambdas read the static currPanel when iTween calls them, not when they are
				// created, so they index whatever page is current during the fade.
				iTween.ValueTo(currPanelSet[currPanel + 1].gameObject,
				               iTween.Hash(
					"from",1,
					"to", 0,
					"time", fadeTime,
					"onupdate", new Action<object>((newVal) =>{
						
						currPanelSet[currPanel + 1].alpha = (float)newVal; 
					})));
				
				//animate the new panel in
				AnimatePanelFromSide(-Vector2.right * (Screen.width/2), currPanelSet[currPanel]);
				iTween.ValueTo(currPanelSet[currPanel].gameObject,
				               iTween.Hash(
					"from",0,
					"to", 1,
					"time", fadeTime,
					"onupdate", new Action<object>((newVal) =>{
						
						currPanelSet[currPanel].alpha = (float)newVal;
					})));
				
			break;
			
			case ButtonType.RightNav:
			
				if(isAnimating){
					
					return;
				}
				
				isAnimating = true;
				
				bulletSlider.NextBullet();
				currPanel++;
				
				// Reaching the last page disables Right and clamps the index. For example, with 3
				// pages, clicks take it 0→1→2, and then Right is off.
				if(currPanel  >= numOfPanels - 1){
					
					_rightButton.isEnabled = false;
					currPanel = numOfPanels - 1; // just to be safe making sure that the index will not exceed the last panel
				}
				
				if(currPanel > 0){
					
					_leftButton.isEnabled = true;
				}
				
				//animate the current panel away
				AnimatePanelToSide(-Vector2.right * (Screen.width/2), currPanelSet[currPanel - 1]);
				// The outgoing page moves to minus half the screen width while it fades out, and
				// the incoming page slides in from plus half.
				iTween.ValueTo(currPanelSet[currPanel - 1].gameObject,
				               iTween.Hash(
					"from",1,
					"to", 0,
					"time", fadeTime,
					"onupdate", new Action<object>((newVal) =>{
						
						currPanelSet[currPanel - 1].alpha = (float)newVal;
					})));

				//animate the new panel in
				AnimatePanelFromSide(Vector2.right * (Screen.width/2), currPanelSet[currPanel]);
				iTween.ValueTo(currPanelSet[currPanel].gameObject,
				               iTween.Hash(
					"from",0,
					"to", 1,
					"time", fadeTime,
					"onupdate", new Action<object>((newVal) =>{
						
						currPanelSet[currPanel].alpha = (float)newVal; 
					})));
				
			break;
			
			case ButtonType.Close:
			
				if(isAnimating){
				
					return;
				}
				
				// Close is ignored during a slide. Otherwise it restores the brain slider, clears
				// the bullets, hides the pages and resets the page index.
				MainCam.isPlayingSFX = false;
				
				rotateBrainSlider.gameObject.SetActiveRecursively(true);
				
				bSlider.ClearBullets();
				CloseAllOpenPanels();
				
				// Uses this instance's own parentPanel rather than the cached static one, so the
				// Close button needs its own reference assigned.
				parentPanel.alpha = 0;
				isOpen = false;
				
				isAnimating = false;
				currPanel = 0;
				
			break;
			
			default:
			
				Debug.Log("Default");
			break;
		}
	}
	
	/// <summary>
	/// Start must have filled the static references first. If no set matches, currPanelSet stays
	/// null and numOfPanels keeps its previous value.
	/// </summary>
	public static void OpenInfoPanel(BrainMarker.MarkerType type){
		
		//setup static vars
		isOpen = true;
		currPanel = 0;
		currPanelSet = null;
		
		isAnimating = false;
		
		//turn off slider
		rotateBrainSlider.gameObject.SetActiveRecursively(false);
		
		//animate in background
		iTween.ValueTo(_parentPanel.gameObject,
		               iTween.Hash(
			"from", 0,
			"to", 1,
			"time", fadeTime,
			"onupdate", "OnFadeUpdate",
			"onupdatetarget", _gameObject));

		// Every page in the matching set is activated, but only page 0 fades in, and it waits one
		// fadeTime for the background fade.
		foreach(SlidePanel item in slidePanels){
			
			if(item.type == type){
				
				currPanelSet = item.panels;
				numOfPanels = item.numOfPanels;
				
				//animate in the first panel of set
				iTween.ValueTo(currPanelSet[0].gameObject,
				               iTween.Hash(
					"from", 0,
					"to", 1,
					"delay", fadeTime,
					"time", fadeTime,
					"onupdate", new Action<object>((newVal) =>{
					
					currPanelSet[0].alpha = (float)newVal; 
				})));

				//turn on the selected panel gameObjects
				for(int i = 0; i < currPanelSet.Length; i++){
					
					//add from Panel Set for specific brain markers
					currPanelSet[i].gameObject.SetActiveRecursively(true);
				}
			}
		}
		
		// The bullets are created after the same fadeTime delay, one per page, by a coroutine
		// started by name on the cached slider.
		bSlider.StartCoroutine("SetupBullets", new BulletSliderOptions(numOfPanels, fadeTime));
		
		// The overlay opens on page 0, so Left is off, and Right is on only when a second page
		// exists.
		_leftButton.isEnabled = false;
		if(numOfPanels > 1){
			
			_rightButton.isEnabled = true;
		}
		else{
			
			_rightButton.isEnabled = false;
		}
	}
	
	private static void CloseAllOpenPanels(){
		
		// Zeroes the alpha of every page in every set but deactivates only the active set, so
		// currPanelSet must not be null here.
		foreach(SlidePanel pSet in slidePanels){
			
			for(int j = 0; j < pSet.panels.Length; j++){
				
				if(pSet.panels[j].alpha > 0){
					
					pSet.panels[j].alpha = 0;
				}
			}
		}
		
		//turn off all panel gameObjects
		for(int i = 0; i < currPanelSet.Length; i++){
			
			currPanelSet[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	private void OnFadeUpdate(float newVal){
		
		parentPanel.alpha = newVal;
	}
	
	private void AnimatePanelFromSide(Vector2 direction, UIPanel panel){
		
		// MoveFrom jumps the panel to the local offset and eases it back to where it was over one
		// second.
		iTween.MoveFrom(panel.gameObject,
		               iTween.Hash(
			"x", direction.x,
			"y", direction.y,
			"time", 1,
			"islocal", true));
	}
	
	private void AnimatePanelToSide(Vector2 direction, UIPanel panel){
		
		// When the move ends, OnPanelComplete on this button snaps the faded panel back to the
		// local origin, ready for its next slide-in, and unlocks navigation.
		iTween.MoveTo(panel.gameObject,
	              iTween.Hash(
				"x", direction.x,
				"y", direction.y,
				"time", 1,
				"islocal", true,
				"oncomplete", "OnPanelComplete",
				"oncompleteparams", panel,
				"oncompletetarget", gameObject));
	}
	
	private void OnPanelComplete(UIPanel panel){
		
		panel.transform.localPosition = Vector3.zero;
		isAnimating = false;
	}
}
