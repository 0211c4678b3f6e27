/*
 * Clicking hides the instruction panel by zeroing its alpha and deactivating it.
 */
using UnityEngine;

public class InstructionScreen : MonoBehaviour {

	public UIPanel parentPanel;
	
	void OnClick(){
		
		parentPanel.alpha = 0;
		parentPanel.gameObject.SetActiveRecursively(false);
	}
}
