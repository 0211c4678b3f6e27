// A plain stand-in for Vuforia's QCAR tracker (the phone's camera, a device): a target's status and
// its handlers. The host reports what the camera sees through OnTrackerUpdate. It is not Vuforia.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler {

	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour {

	public enum Status {

		NOT_FOUND,
		DETECTED,
		TRACKED
	}

	public string TrackableName = "";
	Status status = Status.NOT_FOUND;
	List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler){

		handlers.Add(handler);
	}

	public void OnTrackerUpdate(Status newStatus){

		Status previous = status;
		status = newStatus;
		foreach(ITrackableEventHandler handler in handlers.ToArray()){

			handler.OnTrackableStateChanged(previous, newStatus);
		}
	}
}
