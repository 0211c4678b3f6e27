/*
 * Builds a centered row of checkbox bullets under parentHolder as a page indicator, moves the one
 * checked bullet forward or back, and fades the whole panel in. Start must run first, because it
 * measures the bullet graphic that SetupBullets uses for spacing. SetupBullets is a coroutine that
 * waits, clones the template once per page and then fades in. ClearBullets destroys the clones so
 * that a new set can be built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Arguments for SetupBullets: how many bullets to create and how many seconds to wait before
/// creating them.
/// </summary>
public class BulletSliderOptions{

	public int count;
	public float delay;

	public BulletSliderOptions(int count, float delay){

		this.count = count;
		this.delay = delay;
	}
}

[RequireComponent (typeof (UIPanel))]
public class BulletSlider : MonoBehaviour {
	
	private const float spaceBetweenBullets = 10f;
	private const float fadeTime = 0.25f;
	
	public GameObject parentHolder;
	public UICheckbox bullet;
	public UIPanel thisPanel;
	
	private float bulletSpacing;
	private float widthOfGraphic;
	private int currIndex;
	
	private List<UICheckbox> bulletList = new List<UICheckbox>();
	
	public int numOfBullets{get; set;}
	
	void Start () {
	
		if(parentHolder == null){
			
			Debug.LogError("You need to assign a parentHolder!");
		}
		if(bullet == null){
			
			Debug.LogError("You need to assign a bullet!");
		}
		if(thisPanel == null){
			
			thisPanel = GetComponent<UIPanel>();
		}
		
		// The rendered width of the check sprite is its scale times its relative size, and the
		// spacing adds a fixed 10-unit gap to that width.
		widthOfGraphic = bullet.checkSprite.cachedTransform.localScale.x *
			bullet.checkSprite.relativeSize.x;
		bulletSpacing = spaceBetweenBullets + widthOfGraphic;
	}
	
	public IEnumerator SetupBullets(BulletSliderOptions options){
		
		yield return new WaitForSeconds(options.delay);
		
		currIndex = 0;
		numOfBullets = options.count;
		
		for(int i = 0; i < options.count; i++){
			
			GameObject go = NGUITools.AddChild(parentHolder, bullet.gameObject);
			go.name += i.ToString();
			UICheckbox cB = go.GetComponent<UICheckbox>();
			
			// Only the first bullet starts checked, which matches currIndex being reset to 0.
			if(i == 0){
				
				cB.isChecked = true;
			}
			
			bulletList.Add(cB);
			
			// This centers the row on the parent. With count 3, spacing 30 and width 20, the
			// offset is (90-20)/2 = 35, so the bullets sit at x = -30, 0 and 30 after the +5
			// shift.
			go.transform.localPosition = Vector3.right * 
				(i * bulletSpacing + 5 - 
				(options.count * bulletSpacing - widthOfGraphic) / 2);
		}
		
		FadeIn();
	}
	
	public void NextBullet(){
		
		//store old value for deselecting in the loop
		int tempBullet = currIndex;
		// The index wraps to 0 only when it is not below numOfBullets, and the bullet that was
		// current is unchecked inside the loop.
		if(currIndex < numOfBullets){
			
			currIndex++;
		}
		else{
			
			//reset to 0 when the last bullet index is reached
			currIndex = 0;
		}
		
		for(int i = 0; i < numOfBullets; i++){
			
			//mark the current bullet as enabled
			if(i == currIndex){
				
				bulletList[currIndex].isChecked = true;
			}
			
			//deselect the previous bullet
			bulletList[tempBullet].isChecked = false;
		}
	}
	
	public void PrevBullet(){
		
		int tempBullet = currIndex;
		
		if(currIndex > 0){
			
			currIndex--;
		}
		else{
			
			currIndex = numOfBullets;
		}
		
		for(int i = 0; i < numOfBullets; i++){
			
			if(i == currIndex){
				
				bulletList[currIndex].isChecked = true;
			}
			
			bulletList[tempBullet].isChecked = false;
		}
	}
	
	private void FadeIn(){
		
		iTween.ValueTo(gameObject,
			iTween.Hash("from", 0,
				"to", 1,
				"time", fadeTime,
				"onupdate", "OnFadeUpdate",
				"onupdatetarget", gameObject));
	}
	
	/// <summary>
	/// iTween calls this by name each frame with a value that runs from 0 to 1 over fadeTime, and
	/// that value drives the alpha of the whole panel.
	/// </summary>
	private void OnFadeUpdate(float newVal){
		
		thisPanel.alpha = newVal;
	}
	
	public void ClearBullets(){
		
		foreach(UICheckbox cBox in bulletList){
			
			Destroy(cBox.gameObject);
		}
		
		// Emptying the list stops later Next and Prev calls from reaching destroyed checkboxes.
		bulletList.Clear();
	}
}
