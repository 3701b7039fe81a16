using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner ad shown in play mode, from the promo feed's banner entries.
/// </summary>
public class BannerAdsScript : MonoBehaviour {

	public Image bannerImg;
	public Text bannerTxt;

	/// <summary>
	/// Shows a banner. With no feed yet, DownloadBanner only starts its download, and the banner is
	/// asked for again once the feed is in.
	/// </summary>
	public void DisplayBannerAds ()
	{
		XmlDownloaderUnityScript.finishedDownloadingXML -= XmlDownloaded;
		XmlDownloaderUnityScript.finishedDownloadingXML += XmlDownloaded;
		XmlDownloaderUnityScript.instance.StartCoroutine(XmlDownloaderUnityScript.instance.DownloadBanner(BannerDownloaded));
	}

	void OnDestroy ()
	{
		XmlDownloaderUnityScript.finishedDownloadingXML -= XmlDownloaded;
	}

	void XmlDownloaded (bool finished)
	{
		if(finished)
		{
			DisplayBannerAds();
		}
	}

	void BannerDownloaded (Sprite banner, string link, string text)
	{
		XmlDownloaderUnityScript.finishedDownloadingXML -= XmlDownloaded;
		// An answer of nulls leaves the banner as it was.
		if(banner != null)
		{
			bannerImg.sprite = banner;
			bannerTxt.text = text;
		}
	}
}
