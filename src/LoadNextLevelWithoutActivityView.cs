/*
 * Loads the named scene asynchronously with no progress dialog and logs progress each frame.
 * LoadScene does nothing once isLoading is set, and the first load sets it.
 */
using UnityEngine;
using System.Collections;

public class LoadNextLevelWithoutActivityView : MonoBehaviour {

	public bool isLoading;
	public string level;
	
	public IEnumerator LoadScene() {
		
		if(!isLoading){
			
			yield return StartCoroutine("LoadLevelAsync");
		}
	}
	
	//async level load method for Android
	private IEnumerator LoadLevelAsync(){
		
		isLoading = true;
		
		AsyncOperation async = Application.LoadLevelAsync(level);
		Debug.Log("Loading... (Async)");
		
		while(!async.isDone){
			
			Debug.Log("Loading... " + async.progress);
			yield return null;
		}
	}
}
