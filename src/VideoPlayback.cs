/*
 * On click, opens a web view for the video that belongs to thisType through an Android plugin; the
 * Default type does nothing.
 */
using UnityEngine;

public class VideoPlayback : MonoBehaviour {

	public enum VideoType
		{
			Default,
			ClinicalTrials,
			Neurofeedback
		}

	public VideoType thisType;
	
	void OnClick()
	{

		if (thisType == VideoType.ClinicalTrials)
		{
			Debug.Log("Play Clinical Trials Video");
			EtceteraAndroid.showWebView("http://youtu.be/lNLdjqea3ko");
		}

		if (thisType == VideoType.Neurofeedback)
		{
			Debug.Log("Play Neurofeedback Video");
			EtceteraAndroid.showWebView("http://www.youtube.com/watch?v=ywTlA9k5UbU&feature=youtu.be");
		}

	}
}
