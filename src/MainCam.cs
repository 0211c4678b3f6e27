using UnityEngine;

/// <summary>
/// Sits on the main camera: keeps the shared tap sound and turns the brain for the rotation slider.
/// </summary>
public class MainCam : MonoBehaviour {

	public static MainCam Instance;
	public static bool isPlayingSFX = false;
	public static AudioClip tapAudioClipSFX;
	
	public AudioClip tapAudioClip;
	public GameObject brain;
	
	void Awake () {
	
		Instance = this;
		// Unity does not serialise statics, so the clip comes from the inspector field.
		tapAudioClipSFX = tapAudioClip;
	}
	
	/// <summary>
	/// The slider's 0 to 1 turns the brain 0 to 360 degrees about its vertical axis.
	/// </summary>
	public void SetBrainRot(float newVal){
		
		Vector3 rot = brain.transform.localEulerAngles;
		rot.y = newVal * 360f;
		brain.transform.localEulerAngles = rot;
	}
}
