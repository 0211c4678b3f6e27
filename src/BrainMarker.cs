/*
 * Holds one per-object marker category out of ten, set in the Unity inspector.
 */
using UnityEngine;

public class BrainMarker : MonoBehaviour {

	public enum MarkerType {

		TMS,
		Neurofeedback,
		Displays,
		ChemicalMarkers,
		BrainConnectivity,
		NSI,
		Genetics,
		CECS,
		CTRA,
		Plasticity
	}

	public MarkerType markerType;
}
