using UnityEngine;

public class SliderController : MonoBehaviour
{
	public GameObject brainTarget;
	
	//The slider calls these functions to update scroll values
	
	void OnSliderChange(float newVal)
	{
		MainCam.Instance.SetBrainRot(newVal);
	}
}
