/*
 * On start, merges every MeshFilter found by GetComponentsInChildren, which includes this object's
 * own, into one new mesh on this object and deactivates each source.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class CombineMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[filters.Length];
		for(int i = 0; i < filters.Length; i++){
			
			combine[i].mesh = filters[i].sharedMesh;
			// Maps each part from its own space into this object's local space, so the parts keep
			// their relative placement.
			combine[i].transform = transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;
			filters[i].gameObject.active = false;
		}
		
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		// Needed because the loop also deactivates this object, since its own filter is in the
		// array.
		transform.gameObject.active = true;
	}
}
