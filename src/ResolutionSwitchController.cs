/*
 * Selects an SD, HD or SHD asset tier from the screen width at startup. It loads that tier's atlas
 * and three fonts from Resources and sets them as the replacement of the reference atlas and
 * fonts, so NGUI widgets that use the references draw with the tier's assets. It also scales the
 * UIRoot's manual height and the scan frame's width for the larger tiers, shows the screen size in
 * optional labels and sets the frame rate target. When the component is disabled, it clears every
 * replacement that was set, unless disableInEditor is true.
 */
using UnityEngine;

public class ResolutionSwitchController : MonoBehaviour
{	
    public UIAtlas ReferenceAtlas;                                 // The reference atlas
    public string SDAtlasName;                                     // (SD) name of new atlas resource
    public string HDAtlasName;                                     // (HD) name of new atlas resource
    public string SHDAtlasName;                                    // (SHD) name of new atlas resource
    public UIFont ReferenceFont1, ReferenceFont2, ReferenceFont3;  // The reference fonts
    public string SDFont1Name, SDFont2Name, SDFont3Name;           // (SD) names of new font resources          
    public string HDFont1Name, HDFont2Name, HDFont3Name;           // (HD) names of new font resources
    public string SHDFont1Name, SHDFont2Name, SHDFont3Name;        // (SHD) names of new font resources
    public UIAtlas ReplacementAtlas;
    public UIFont ReplacementFont1;
    public UIFont ReplacementFont2;
    public UIFont ReplacementFont3;
    public UILabel screenWidthLabel;
    public UILabel screenHeightLabel;
    public bool disableInEditor =  true;
    /// <summary>
    /// Width thresholds in pixels, checked from the highest down. For example, a width of 2048
    /// selects SHD, 1024 selects HD and 480 selects SD.
    /// </summary>
    public int HDResolutionCutOff = 640;
    public int SHDResolutionCutOff = 1536;
    //Variables for the UISystem
    private UIRoot mRoot;
    
    //Variable for CloudScan window
    public GameObject scanFrame;
	 
    private void Awake ()
	{		
		// In the editor this returns before any asset or frame rate change, so the reference
		// assets are used as they are.
		if (disableInEditor && Application.isEditor)
		{
		    Debug.LogWarning("We are using the editor so we are not using the Resolution Switch Controller!");
		    return;
		}
		
        // set target frame rate
        
        Application.targetFrameRate = 60;
        
		int screenHeight = Screen.height;
		int screenWidth = Screen.width;
		// Both labels are optional and are skipped when unassigned.
		if( screenHeightLabel )
		{
			screenHeightLabel.text = "Height: " + screenHeight;
		}
		if( screenWidthLabel )
		{
			screenWidthLabel.text = "Width: " + screenWidth;
		}
		
        UIRoot[] rootObjects = (UIRoot[])FindObjectsOfType(typeof(UIRoot));
        
        foreach( UIRoot rootElement in rootObjects )
        {
            // Keeps the last UIRoot found that uses FixedSizeOnMobiles scaling; the SHD and HD
            // branches rescale this root.
            if( rootElement.scalingStyle == UIRoot.Scaling.FixedSizeOnMobiles )
            {
                mRoot = rootElement;
            }            
        }
        
		if (screenWidth >= SHDResolutionCutOff) // iPad3 has resolution of 2048x1536
		{
			Debug.Log("SHD device detected");
		    // Resources.Load looks under a Resources folder, at GUI/SHD/<name>; the as cast yields
		    // null when nothing of that type is found.
		    ReplacementAtlas = Resources.Load("GUI/SHD/" + SHDAtlasName, typeof(UIAtlas)) as UIAtlas;
		    ReplacementFont1 = Resources.Load("GUI/SHD/" + SHDFont1Name, typeof(UIFont)) as UIFont;
		    ReplacementFont2 = Resources.Load("GUI/SHD/" + SHDFont2Name, typeof(UIFont)) as UIFont;
		    ReplacementFont3 = Resources.Load("GUI/SHD/" + SHDFont3Name, typeof(UIFont)) as UIFont;
		    if( scanFrame != null )
		    {
			    Vector3 newScale = scanFrame.transform.localScale;
			    newScale.x = 880;
			    scanFrame.transform.localScale = newScale;
		    }
		    
		    // Raises the root's manual height by a factor of 16/15, so 720 becomes 768.
		    int newHeight = Mathf.RoundToInt( mRoot.manualHeight * 16f / 15 );
		 	mRoot.manualHeight = newHeight;
		    
		    
		    Debug.Log("Setting atlas texture to SHD");
		}
		else if (screenWidth >= HDResolutionCutOff) // iPad2 has resolution of 1024x768
		{
			Debug.Log("HD device detected");
		    ReplacementAtlas = Resources.Load("GUI/HD/" + HDAtlasName, typeof(UIAtlas)) as UIAtlas;
		    ReplacementFont1 = Resources.Load("GUI/HD/" + HDFont1Name, typeof(UIFont)) as UIFont;
		    ReplacementFont2 = Resources.Load("GUI/HD/" + HDFont2Name, typeof(UIFont)) as UIFont;
		    ReplacementFont3 = Resources.Load("GUI/HD/" + HDFont3Name, typeof(UIFont)) as UIFont;
		    // A 1136-pixel-high screen also passes the height check below, so its frame width ends
		    // at the value set there.
		    if (Screen.height == 1136) 
		    {
			    Debug.Log("iPhone5 detected");
			    if( scanFrame != null )
			    {
				    Vector3 newScale = scanFrame.transform.localScale;
				    newScale.x = 960;
				    scanFrame.transform.localScale = newScale;
			    }
		    }
		    
		    // Only HD screens at least 768 pixels high get the root rescaling and the narrower
		    // frame.
		    if( Screen.height >= 768 ) // HD
		    {
		    	int newHeight = Mathf.RoundToInt( mRoot.manualHeight * 16f / 15 );
		 		mRoot.manualHeight = newHeight;
		 		if( scanFrame != null )
		    	{
			    	Vector3 newScale = scanFrame.transform.localScale;
			    	newScale.x = 780;
			    	scanFrame.transform.localScale = newScale;
		    	}
		    }
		    Debug.Log("Setting atlas texture to HD");
		}
		else
		{
			Debug.Log("SD device detected");
		    ReplacementAtlas = Resources.Load("GUI/SD/" + SDAtlasName, typeof(UIAtlas)) as UIAtlas;
		    ReplacementFont1 = Resources.Load("GUI/SD/" + SDFont1Name, typeof(UIFont)) as UIFont;
		    ReplacementFont2 = Resources.Load("GUI/SD/" + SDFont2Name, typeof(UIFont)) as UIFont;
		    ReplacementFont3 = Resources.Load("GUI/SD/" + SDFont3Name, typeof(UIFont)) as UIFont;
		    Debug.Log("Setting atlas texture to SD");
		}
		Debug.Log("Setting reference atlas and fonts to UTAtlas & UIFont reference replacements");
		// Each replacement is set only when its reference is assigned, and it reads the component
		// from the loaded asset.
		if ( (ReferenceAtlas != null) ) ReferenceAtlas.replacement = ReplacementAtlas.GetComponent<UIAtlas>();
		if ( (ReferenceFont1 != null) ) ReferenceFont1.replacement = ReplacementFont1.GetComponent<UIFont>();
		if ( (ReferenceFont2 != null) ) ReferenceFont2.replacement = ReplacementFont2.GetComponent<UIFont>();
		if ( (ReferenceFont3 != null) ) ReferenceFont3.replacement = ReplacementFont3.GetComponent<UIFont>();
		Debug.Log("Unloading unused assets");
		// Frees assets that are no longer referenced once the references point at the tier's
		// assets.
		Resources.UnloadUnusedAssets(); 
	}
    
    
    private void OnDisable ()
    {
	    // Clears the references only when disableInEditor is false, so with the default of true
	    // the replacements stay set after disabling.
	    if (!disableInEditor)
	    {
		    ClearReferences();
	    }
    }


    private void ClearReferences ()
    {
		Debug.Log("Clearing atlas and font references");
		// FindObjectsOfTypeAll also returns loaded objects that are not in the scene, such as
		// prefab assets, so those references are cleared as well.
		UIAtlas[] AtlasScripts = (UIAtlas[])Resources.FindObjectsOfTypeAll(typeof(UIAtlas));
		foreach( UIAtlas script in AtlasScripts )
		{
		    if( script.replacement != null )
		    {
		   		Debug.Log(string.Format("atlas: {0} reference: {1} set to null", script.name, script.replacement.name));
		   		// Clearing the material together with the replacement leaves the atlas with
		   		// neither.
		   		script.replacement = null;
		   		script.spriteMaterial = null;
			} 
		}
	
		UIFont[] FontScripts = (UIFont[])Resources.FindObjectsOfTypeAll(typeof(UIFont));
		foreach( UIFont script in FontScripts )
		{
		    if( script.replacement != null )
		    {
		   		Debug.Log(string.Format("font: {0} reference: {1} set to null", script.name, script.replacement.name));
		   		script.replacement = null;
		   		script.material = null;
		    }
		}
    }
}
