using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The more-apps button and the interstitial ad of the home scene. Starting it starts the promo
/// feed's download; the button shows the promoted app's icon and the interstitial shows once loaded.
/// </summary>
public class ButtonIconScript : MonoBehaviour {

	/// <summary>
	/// True while the interstitial is on screen.
	/// </summary>
	public static bool interstitialAdsShowing = false;

	/// <summary>
	/// The more-apps button; its Image shows the promoted app's icon.
	/// </summary>
	public Button currentBtn;
	/// <summary>
	/// The interstitial; its object shows and hides the ad.
	/// </summary>
	public Image interstitialImg;
	public ParentalGateScript parentalGate;

	// Use this for initialization
	void Start () 
	{
		XmlDownloaderUnityScript.finishedDownloadingXML += XmlDownloaded;
		XmlDownloaderUnityScript.finishedLoading += InterstitialLoaded;
		// With no feed yet, this starts the feed's download; XmlDownloaded asks again when it is in.
		XmlDownloaderUnityScript.instance.StartCoroutine(XmlDownloaderUnityScript.instance.DownloadImgOfApp(IconDownloaded));
		XmlDownloaderUnityScript.instance.LoadInterstialAd();
	}

	void OnDestroy ()
	{
		XmlDownloaderUnityScript.finishedDownloadingXML -= XmlDownloaded;
		XmlDownloaderUnityScript.finishedLoading -= InterstitialLoaded;
	}

	void XmlDownloaded (bool finished)
	{
		if(finished)
		{
			XmlDownloaderUnityScript.instance.StartCoroutine(XmlDownloaderUnityScript.instance.DownloadImgOfApp(IconDownloaded));
		}
	}

	void IconDownloaded (Sprite icon, string link, List<string> textAndRGB, Sprite bgImg)
	{
		if(icon != null)
		{
			currentBtn.GetComponent<Image>().sprite = icon;
		}
	}

	void InterstitialLoaded (bool loaded)
	{
		if(loaded)
		{
			interstitialImg.sprite = XmlDownloaderUnityScript.instance.interstialImg;
			interstitialImg.gameObject.SetActive(true);
			interstitialAdsShowing = true;
		}
	}

	/// <summary>
	/// Hides the interstitial. A click asks the parental gate first, whose right answer opens the
	/// ad's link; a close lets the next interstitial load.
	/// </summary>
	public void InterstialAdClickedOrClosed (bool clicked)
	{
		interstitialImg.gameObject.SetActive(false);
		interstitialAdsShowing = false;
		if(clicked)
		{
			currentBtn.gameObject.SetActive(false);
			parentalGate.gameObject.SetActive(true);
			parentalGate.Question();
			// Set after Question, which clears it.
			parentalGate.interstitialAdsClicked = true;
		}
		else
		{
			XmlDownloaderUnityScript.instance.AdClickedOrCloseBtnClicked(false);
		}
	}
}
