/*
 * Keeps a UI button pinned over the screen position of its 3D brain marker while the image target
 * is tracked, and fades its label and sprite out when the camera is more than fadeDist away and
 * back in when it comes closer. The tooFar flag makes fades start only when the distance crosses
 * that threshold. The static filter is shared by every button and limits distance fades to buttons
 * whose tag matches it. A click plays a tap sound and opens the info panel for the marker's type.
 */
using UnityEngine;

public class MarkerButton : MonoBehaviour 
{
		// fading constants
		public const float fadeTime = 0.25f;
		/// <summary>
		/// Distance between marker and camera, in world units, beyond which the button fades out;
		/// TrackableBehaviourHandler reads it through GetFadeDist.
		/// </summary>
		private const float fadeDist = 300f;
		
		// associated brain marker
		public BrainMarker assocMarker;
		public UILabel childLabel;
		public UISprite childSprite;
		
		// main camera
		Camera mainCam;
	
		// fading bool
		bool tooFar = false;
	
		// button filter
		public enum Filter
		{
			Default,
			Medicine,
			HumanPerf
		}
		/// <summary>
		/// Static, so SetFilter on any button changes it for all of them.
		/// </summary>
		public static Filter filter;

		void Start () 
		{
			// grab camera reference
			mainCam = Camera.mainCamera;
			
			// Sets the starting state from the current distance, so LateUpdate only reacts to
			// later crossings.
			if (GetDistance() > fadeDist)
			{
				tooFar = true;
				FadeOut();
			}
			else
			{
				tooFar = false;
				FadeIn();
			}
		}
	
		/// <summary>
		/// Runs after every Update in the frame, so the button follows the marker's final position
		/// for that frame.
		/// </summary>
		void LateUpdate () 
		{
			// fix to screen
			if(TrackableBehaviourHandler.isTracking == false) return;
			FixToScreen();
			
			if (GetDistance() > fadeDist)
			{
				// Starts a fade only on the near-to-far transition and not on every frame spent
				// far away.
				if (tooFar == false)
				{
					FadeOut();
				}
				
				tooFar = true;
			}
			else
			{
				if (tooFar == true)
				{
					FadeIn();
				}
				
				tooFar = false;
			}
		}
	
	void FadeOut()
	{
		// With a non-Default filter, only a button whose tag equals the enum name, e.g.
		// "Medicine", animates; all others keep their current alpha.
		if(filter != Filter.Default)
		{
			if (this.tag.Equals(filter.ToString()))
			{
				// iTween interpolates from 1 to 0 over fadeTime and calls FadeUpdate on this
				// object with each value.
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", fadeTime, "onupdate", "FadeUpdate"));
			}
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", fadeTime, "onupdate", "FadeUpdate"));
		}
	}
	
	void FadeUpdate(float newVal)
	{
		childLabel.alpha = newVal;
		childSprite.alpha = newVal; 
	}
	
	void FadeIn()
	{
		if(filter != Filter.Default)
		{
			if (this.tag.Equals(filter.ToString()))
			{
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", fadeTime, "onupdate", "FadeUpdate"));
			}
		}
		else
		{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", fadeTime, "onupdate", "FadeUpdate"));
		}
	}
	
	void FixToScreen()
	{
		// Screen points are in pixels from the bottom-left corner; subtracting half the screen
		// size centres them. For example, on a 1024x768 screen the point (512, 384) becomes (0,
		// 0).
		Vector3 markerToScreen = mainCam.WorldToScreenPoint(assocMarker.transform.position);
		markerToScreen.x -= Screen.width/2;
		markerToScreen.y -= Screen.height/2;
		transform.localPosition = markerToScreen;
	}
	
	public void Hide()
	{
		// Unlike FadeOut, this ignores the filter and always animates.
		iTween.ValueTo(gameObject, iTween.Hash("from",1, "to",0, "time", fadeTime, "onupdate", "OnFadeUpdate", "onupdatetarget", gameObject));
	}
	
	public void Show()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from",0, "to",1, "time", fadeTime, "onupdate", "OnFadeUpdate", "onupdatetarget", gameObject));
	}
	
	void OnFadeUpdate(float newVal)
	{
		childLabel.alpha = newVal; 	
		childSprite.alpha = newVal; 
	}
	
	public float GetDistance()
	{
		return Vector3.Distance(assocMarker.transform.position, mainCam.transform.position);
	}

	void OnClick()
	{
		// Clicks are ignored while an info panel is already open.
		if (InfoButton.isOpen)
		{
			return;
		}

		// The sound plays only while the shared flag is false, and the flag is then set so that
		// overlapping taps do not play it again.
		if (MainCam.isPlayingSFX == false) 
		{
			NGUITools.PlaySound(MainCam.tapAudioClipSFX, 0.5f, 1.0f);
			MainCam.isPlayingSFX = true;
		}
		
		// Each case opens the panel for the same type it matched; any type not listed here does
		// nothing beyond the sound.
		switch(assocMarker.markerType)
		{
		case BrainMarker.MarkerType.TMS:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.TMS);
			Debug.Log("TMS");
			break;
		case BrainMarker.MarkerType.Neurofeedback:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.Neurofeedback);
			Debug.Log("Neurofeedback");
			break;
		case BrainMarker.MarkerType.Displays:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.Displays);
			Debug.Log("Displays");
			break;
		case BrainMarker.MarkerType.ChemicalMarkers:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.ChemicalMarkers);
			Debug.Log("Chemical Markers");
			break;
		case BrainMarker.MarkerType.BrainConnectivity:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.BrainConnectivity);
			Debug.Log("Brain Conn");
			break;
		case BrainMarker.MarkerType.NSI:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.NSI);
			Debug.Log("NSI");
			break;
		case BrainMarker.MarkerType.Genetics:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.Genetics);
			Debug.Log("Genetics");
			break;
		case BrainMarker.MarkerType.CECS:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.CECS);
			Debug.Log("CE/CS");
			break;
		case BrainMarker.MarkerType.CTRA:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.CTRA);
			Debug.Log("CTRA");
			break;
		case BrainMarker.MarkerType.Plasticity:
			InfoButton.OpenInfoPanel(BrainMarker.MarkerType.Plasticity);
			Debug.Log("Plasticity");
			break;
		}
	}
	
	public float GetFadeDist()
	{
		return fadeDist;
	}
	
	public Filter GetFilter()
	{
		return filter;
	}
	
	public void SetFilter(Filter setFilter)
	{
		filter = setFilter;
	}
}
