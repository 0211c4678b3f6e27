using UnityEngine;

/// <summary>
/// Holds each topic's pages in order; InfoButton.Start reads them through Instance.
/// </summary>
public class InfoPanel : MonoBehaviour {

	public static InfoPanel Instance;
	
	public UIPanel[] tmsPanels;
	public UIPanel[] neurofeedbackPanels;
	public UIPanel[] chemicalMarkersPanels;
	public UIPanel[] displaysPanels;
	public UIPanel[] brainConnectivityPanels;
	public UIPanel[] plasticityPanels;
	public UIPanel[] NSIPanels;
	public UIPanel[] GeneticsPanels;
	public UIPanel[] CECSPanels;
	public UIPanel[] CTRAPanels;
	
	void Awake () {
	
		Instance = this;
	}
}
