/*
 * Loads the named scene asynchronously while an Android progress dialog shows, logging progress
 * each frame. After the first load starts, isLoading stays true, so later LoadScene calls do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class LoadLevel : MonoBehaviour {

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
		EtceteraAndroid.showProgressDialog(string.Empty, "Loading");
		AsyncOperation async = Application.LoadLevelAsync(level);
		Debug.Log("Loading... (Async)");
		
		while(!async.isDone){
			
			Debug.Log("Loading... " + async.progress);
			yield return null;
		}
	}
}
