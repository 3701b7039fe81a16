using UnityEngine;
/// <summary>
/// Script for the Home Page Scene
/// </summary>
public class Homescript : MonoBehaviour 
{
    public GameObject XmlCanvas;
	/// <summary>
	/// Whether to exit the app.
	/// </summary>
	public static bool exitapp;
	/// <summary>
	/// Whether the back button is pressed.
	/// </summary>
	public static bool backpressed;
	/// <summary>
	/// whether the app is exited.
	/// </summary>
	public bool exited;
	/// <summary>
	/// The exit panel canvas.
	/// </summary>
	public GameObject exitPanel;
    public static bool showNRInterstitialAd = false;
    bool adshown;

	// Use this for initialization
	void Start () 
	{

        // Entering the home scene clears the flag that the rhyme list sets.
        if (Homescript.showNRInterstitialAd)
        {
            Homescript.showNRInterstitialAd = false;
        }

        exitapp = false;
		
		backpressed = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// GetKeyDown is true on the first frame only, so a held press that closes the ad does not also
		// ask to exit.
		if (Input.GetKeyDown("escape")) 
		{
			if(ButtonIconScript.interstitialAdsShowing)
			{
				//interstitial displayed, back key pressed: close the ad
				backpressed = true;
				// While an interstitial is showing, back closes the ad instead of asking to exit.
				XmlCanvas.GetComponent<ButtonIconScript>().InterstialAdClickedOrClosed(false);
			}else if(!ButtonIconScript.interstitialAdsShowing)
			{
				exitapp = true;
			}			
		}
		
		//executes once the back key is pressed and the interstitial ad closed.
		if(adshown&&exited)
		{
			
			Debug.Log("show exit screen");
			
			exitPanel.SetActive(true);
            XmlCanvas.GetComponent<ButtonIconScript>().InterstialAdClickedOrClosed(false);
            adshown = false;
		}
		
		// exitapp is cleared at once so the panel is raised once per press; exited blocks repeats
		// until ExitNo resets it.
		if(exitapp)
		{
			exitapp = false;
			backpressed = false;
			//Exit app pressed
			if(!exited)
			{
				exited = true;
				//show exit panel
				exitPanel.SetActive(true);
                XmlCanvas.GetComponent<ButtonIconScript>().InterstialAdClickedOrClosed(false);
            }
		}
	}
	/// <summary>
	/// Called if exit yes button is pressed.
	/// </summary>
	public void ExitYes(){
		Application.Quit();
	}
	/// <summary>
	/// Called if exit no button is pressed.
	/// </summary>
	public void ExitNo(){
		// Resetting exited lets a later back press show the panel again.
		exited = false;
		exitPanel.SetActive(false);
	}
}
