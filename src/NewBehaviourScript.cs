/*
 * Handles Escape, the exit confirmation and the play and back buttons in the home scene. Escape
 * either closes a showing interstitial or sets the static exitapp flag, and the same Update then
 * acts on exitapp by opening the exit panel once until ExitNo is called.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
	public GameObject XmlCanvas;
	public bool exited;
	public GameObject exitPanel;
	public GameObject playbtn,backbtn,bannerAds;
	public static bool isplaybtnclicked=false;
	public static bool exitapp;
	public static bool backpressed;
	// Use this for initialization
	void Start () {
		// Statics outlive scene loads, so each Start clears them.
		isplaybtnclicked=false;
		exitapp = false;
		backpressed = false;
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!isplaybtnclicked)
			{
				// loadedLevel below 1 means only scene 0 reacts.
				if(Application.loadedLevel<1)
				{
					if(ButtonIconScript.interstitialAdsShowing)
					{
						NewBehaviourScript.backpressed = true;
						XmlCanvas.GetComponent<ButtonIconScript>().InterstialAdClickedOrClosed(false);
					}	
					else
					{
						exitapp = true;
					}
				}
			}
			else
			{
				// After Play, Escape reloads scene 0, whose Start resets isplaybtnclicked.
				if(Application.loadedLevel<1)
				{
					Application.LoadLevel(0);
				}
			}
		}
		
		if (exitapp) 
		{
			exitapp = false;
			NewBehaviourScript.backpressed = false;
			// exited keeps the panel from reopening until ExitNo clears it.
			if(!exited)
			{
				exited = true;
				exitPanel.SetActive(true);
				XmlCanvas.GetComponent<ButtonIconScript>().InterstialAdClickedOrClosed(false);
			}
		}
	}

	
	public void OnPlayButtonClicked()
	{
		isplaybtnclicked=true;
		XmlCanvas.SetActive(false);
		playbtn.SetActive(false);
		backbtn.SetActive(true);
		bannerAds.SetActive(true);
		bannerAds.GetComponent<BannerAdsScript>().DisplayBannerAds();
	}

	public void OnBackButtonClicked()
	{
		Application.LoadLevel(0);
	}

	public void ExitYes()
	{
		Application.Quit();
	}

	public void ExitNo()
	{
		exited=false;
		exitPanel.SetActive(false);
	}
}
