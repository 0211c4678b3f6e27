/*
 * Receives tracking state changes from the TrackableBehaviour on the same object and copies them
 * into the static isTracking flag, which MarkerButton reads before it repositions or fades. Found
 * enables every renderer and collider under this object and shows scene panels whose button is
 * within fade distance. Lost disables them and hides every panel. Start forces the lost state, so
 * the content stays hidden until the first detection.
 */
using UnityEngine;

public class TrackableBehaviourHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;
    public static bool isTracking = false;
    public UIPanel[] scenePanels;
		
    void Start()
    {
	 	mTrackableBehaviour = GetComponent<TrackableBehaviour>();
	 	if (mTrackableBehaviour)
		{
		 	// Registering makes the tracker call OnTrackableStateChanged whenever the status
		 	// changes.
		 	mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
		
		OnTrackingLost();
    }
    
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        // DETECTED and TRACKED count as found; any other status counts as lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
    
    private void OnTrackingFound()
    {
		isTracking = true;
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
        Collider[] colliderComponents = GetComponentsInChildren<Collider>();
        
        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
			component.enabled = true;
        }
        
        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
			component.enabled = true;
        }

        for( int i = 0; i < scenePanels.Length; i++ )
        {
            // Expects each panel to contain a MarkerButton; its distance decides whether the panel
            // is shown.
            MarkerButton markerButtonScript = scenePanels[i].GetComponentInChildren<MarkerButton>();

            // A panel farther away than fadeDist keeps its alpha of 0, and its button fades in
            // later when the camera comes closer.
            if( markerButtonScript.GetDistance() <= markerButtonScript.GetFadeDist() )
            {
                scenePanels[i].alpha = 1;
            }
        }


        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
    }
    
    
    private void OnTrackingLost()
    {
		isTracking = false;
		
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
        Collider[] colliderComponents = GetComponentsInChildren<Collider>();
        
        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
			component.enabled = false;
        }
        
        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
			component.enabled = false;
        }
        
        for( int i = 0; i < scenePanels.Length; i++ )
        {
           // Every panel is hidden regardless of distance.
           scenePanels[i].alpha = 0;
		}


        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        
    }
}
