// A small working replacement for the NGUI 2.x widgets that src/ uses: alpha on panels and widgets,
// checkboxes, buttons, the slider, the root and the atlas and font references. It is not NGUI.
using UnityEngine;

public class UIPanel : MonoBehaviour {

	public float alpha = 1f;
}

public class UIWidget : MonoBehaviour {

	public float alpha = 1f;

	public Transform cachedTransform => transform;
}

public class UILabel : UIWidget {

	public string text = "";
}

public class UISprite : UIWidget {

	public Vector2 relativeSize = Vector2.one;
}

/// <summary>
/// A click toggles the box; the check sprite shows only while it is checked.
/// </summary>
public class UICheckbox : MonoBehaviour {

	public UISprite checkSprite;
	bool mChecked;

	public bool isChecked {
		get => mChecked;
		set {
			mChecked = value;
			if(checkSprite != null){

				checkSprite.alpha = value ? 1f : 0f;
			}
		}
	}

	void OnClick(){

		isChecked = !isChecked;
	}
}

/// <summary>
/// A disabled button switches its collider off, so it takes no taps.
/// </summary>
public class UIButton : MonoBehaviour {

	public bool isEnabled {
		get => GetComponent<Collider>().enabled;
		set => GetComponent<Collider>().enabled = value;
	}
}

/// <summary>
/// A new value is sent to the object's OnSliderChange.
/// </summary>
public class UISlider : MonoBehaviour {

	float mValue = 1f;

	public float sliderValue {
		get => mValue;
		set {
			mValue = Mathf.Clamp01(value);
			gameObject.SendMessage("OnSliderChange", mValue);
		}
	}
}

public class UIRoot : MonoBehaviour {

	public enum Scaling {

		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles
	}

	public Scaling scalingStyle;
	public int manualHeight = 720;
}

public class UIAtlas : MonoBehaviour {

	public UIAtlas replacement;
	public Material spriteMaterial;
}

public class UIFont : MonoBehaviour {

	public UIFont replacement;
	public Material material;
}

public static class NGUITools {

	/// <summary>
	/// A copy of the prefab, made a child of the parent at its origin.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab){

		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// The phone's speaker is a device: this prints the clip that plays.
	/// </summary>
	public static void PlaySound(AudioClip clip, float volume, float pitch){

		System.Console.WriteLine("NGUITools: the speaker plays " + clip.name + " at volume " + volume);
	}
}
