using UnityEngine;

public class SplashScene : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Loads the scene at build index 1 as soon as the splash scene starts.
		Application.LoadLevel(1);
	}
}
