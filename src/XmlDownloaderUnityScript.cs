/*
 * Fetches a remote XML catalogue of other apps and uses it to load a background image, random
 * interstitial ads, app icons and banners as sprites. Awake keeps one instance alive across
 * scenes. DownloadXMLFromServer parses the catalogue, reads three entry counts, starts the
 * background download and then calls LoadInterstialAd. Results go out through static events for
 * the XML, the background and the interstitial, and through callbacks that callers supply for
 * icons and banners. Entries are found by tag name and read by child position.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class XmlDownloaderUnityScript : MonoBehaviour{

	public GoogleAnalyticsV4 googleAnalyticsV4;

	/// <summary>
	/// Set by the first Awake; any later copy destroys its own object.
	/// </summary>
	public static XmlDownloaderUnityScript instance=null;

	[SerializeField]private string urlOf_XML;

	[SerializeField]private string theseAppUniqueName;
	
	/// <summary>
	/// Entry counts read from the catalogue; they bound the random picks among the appN,
	/// IntstialAppN and bannerN tags.
	/// </summary>
	private int totalNumbOfAppsAvaialbeInXML;
	private int totalNumbOfBgAppsAvailableInXML;
	private int totalNumbOfBannerAppsAvaialbeInXML;

	/// <summary>
	/// Null until a download parses and reset to null when one fails; the loaders test it before
	/// reading any counts.
	/// </summary>
	private XmlDocument maDocument=null;

	public string Analytics_appname;

	private Sprite bgImgSprite;

	
	/// <summary>
	/// True from the start of an interstitial fetch until a close or click, or until a fetch fails.
	/// </summary>
	private bool isLoadingInterstialAd = false;
	/// <summary>
	/// Zero-based index of the interstitial chosen last, or -1 before the first pick.
	/// </summary>
	private int currentInterstialAdNumb=-1;
	/// <summary>
	/// False when the catalogue has no element named after this app; DownloadImgOfApp then skips
	/// the colour values.
	/// </summary>
	private bool isBgImgPresent=true;

	
	/// <summary>
	/// Both interstitial sprites are rebuilt over one downloaded texture on each successful load.
	/// </summary>
	public Sprite interstialImg
	{
		get;
		private set;
	}
	
	public Sprite interstialImg2
	{
		get;
		private set;
	}
	
	public bool interstialImgDownloaded
	{
		get;
		private set;
	}
	
	[HideInInspector]public string interstialClickableURL=null;
	[HideInInspector]public string Clicked_Adtype=null;
	[HideInInspector]public string interstitial_ads_name=null;

	/// <summary>
	/// Set on each interstitial pick to record which image child was used.
	/// </summary>
	public static bool interstitial_ipad=false;
	public static bool interstitial_general=false;

	/// <summary>
	/// Display text plus colour strings handed to the most recent icon callback.
	/// </summary>
	private List<string> textAndRGB_container;
	

	public delegate void OnDownloadingComplete(bool finished);
	
	public static event OnDownloadingComplete finishedDownloadingXML;
	public static event OnDownloadingComplete finishedDownloadingImg;

	public delegate void ParentalGate_Handler ();
	public delegate void SlowConnection_Handler ();
	public delegate void InterstialAd_Handler(bool _status);

	/// <summary>
	/// Raised with true when an interstitial image is ready, and with false when no entry could be
	/// picked or the image failed.
	/// </summary>
	public static event InterstialAd_Handler finishedLoading;
	
	public static event ParentalGate_Handler show_ParentalGate;

	public static event SlowConnection_Handler checkslowconnection;

	#region UnityFunction

	void Awake ()
	{
		if (instance)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		if (theseAppUniqueName == string.Empty) {
			Debug.LogError ("Please enter unique name of the app");
		}
	}
	#endregion
	
	
	IEnumerator DownloadXMLFromServer()
	{
		Debug.Log ("Downloading xml from server " + gameObject.name);
	
		// Polled once a frame until the request is done.
		WWW _myClient = new WWW (instance.urlOf_XML);

		while(!_myClient.isDone)
		{
			yield return null;
		}

		// A failed fetch leaves no catalogue, so the next DownloadImgOfApp or DownloadBanner call
		// starts another download.
		if(_myClient.error!=null)
		{
			Debug.Log("Error while download XML "+_myClient.error + " and url is "+urlOf_XML); 
			maDocument = null;
			if(finishedDownloadingXML!=null)
				finishedDownloadingXML(false);
		}
		else
		{
			Debug.Log("XmL downloaded");

			MemoryStream ms = new MemoryStream(_myClient.bytes);
			
			maDocument = new XmlDocument();
			
			maDocument.Load (ms);
			
			// The app's own element holds the background URL in its first child and, as
			// DownloadImgOfApp reads it, comma-separated colour values in its second.
			if(maDocument.GetElementsByTagName(theseAppUniqueName).Count > 0)
			{
				isBgImgPresent = true;
				string _bgUrl = maDocument.GetElementsByTagName(theseAppUniqueName)[0].ChildNodes.Item(0).InnerText;
				
				StartCoroutine(DownloadBgImg(_bgUrl));
			}
			else
			{
				isBgImgPresent = false;
				// Without an own element, bgImgSprite is built from a 1x1 texture with a zero-size
				// rect, so it is still set when the icon callbacks pass it on.
				bgImgSprite = Sprite.Create(new Texture2D(1,1),new Rect(0,0,0,0),Vector2.zero);
			}
			// Each count is the text of the tag's first child; a missing tag or non-numeric text
			// throws here and ends the coroutine before finishedDownloadingXML is raised.
			totalNumbOfAppsAvaialbeInXML = int.Parse(maDocument.GetElementsByTagName("NumberOfApps")[0].ChildNodes.Item(0).InnerText);
			totalNumbOfBgAppsAvailableInXML = int.Parse(maDocument.GetElementsByTagName("NumberOfBGApps")[0].ChildNodes.Item(0).InnerText);
			totalNumbOfBannerAppsAvaialbeInXML = int.Parse(maDocument.GetElementsByTagName("NumberOfBannerApps")[0].ChildNodes.Item(0).InnerText);
			
			if(finishedDownloadingXML!=null)
				finishedDownloadingXML(true);
			
			// Starts the first interstitial fetch as soon as the catalogue is ready.
			LoadInterstialAd();
		}
	}

	public void LoadInterstialAd()
	{
		// Raised before any check, so subscribers hear of every call even when nothing gets
		// loaded.
		if(checkslowconnection!=null)
		{
			checkslowconnection();
		}

		Debug.Log ("Load Interstitial");

		if(maDocument==null)
		{
			Debug.Log("madocument null");
			return;
		}
		
		
		
		// With no IntstialApp entries there is nothing to pick from.
		if(totalNumbOfBgAppsAvailableInXML<1)
		{
			Debug.Log("bg available less than 1");
			return;
		}
		Debug.Log ("isLoadingInterstialAd=" + isLoadingInterstialAd);

		// isLoadingInterstialAd is cleared in AdClickedOrCloseBtnClicked, or when no ad could be
		// loaded, so at most one interstitial is fetched per shown ad.
		if(!isLoadingInterstialAd)
		{
			Debug.Log ("Downloading Interstitial");
			interstialImg = null;
			interstialImg2 = null;
			// Cleared first so that no earlier ad is read while the new one downloads.
			interstialClickableURL = string.Empty;
			isLoadingInterstialAd = true;
			
			StartCoroutine(DownloadInterstialAd());
			
		}


	}

	public void AdClickedOrCloseBtnClicked(bool _adClicked)
	{
		if (_adClicked) 
		{
			NavigateToInterstitialUrl ();
		}

		// Reset after a close or a click so that the next LoadInterstialAd fetches a fresh ad.
		isLoadingInterstialAd = false;
		interstialImgDownloaded = false;
	}

	public void NavigateToInterstitialUrl()
	{

		FlurryAnalytics.Instance ().LogEvent ("More Apps Interstitial Clicked - "+interstitial_ads_name);

		if(Application.platform == RuntimePlatform.Android)
		{
			// Android only: logs a timing hit and an event, then opens the link with a
			// percent-encoded campaign referrer appended.
			googleAnalyticsV4.LogTiming(new TimingHitBuilder().SetTimingCategory("AdsLoadingIconads").SetTimingInterval(50).SetCampaignSource(Analytics_appname).SetCampaignMedium("BigBannerAds").SetCampaignContent(interstitial_ads_name.Replace(" ", string.Empty)).SetCampaignName(interstitial_ads_name.Replace(" ", string.Empty)));

			googleAnalyticsV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Action").SetEventAction("More Apps Interstitial Clicked - "+interstitial_ads_name));

			// Spaces are stripped from the ad name in every parameter, so a name "A B" goes in as
			// "AB".
			string _url = interstialClickableURL+"&referrer=utm_source%3D"+Analytics_appname+"%26utm_medium%3DBigBannerAds%26utm_content%3D"+interstitial_ads_name.Replace(" ", string.Empty)+"%26utm_campaign%3D"+interstitial_ads_name.Replace(" ", string.Empty);

			Application.OpenURL(_url);
		}
		else
		{
			// Other platforms append a fixed query suffix carrying the app's analytics name.
			string _url = interstialClickableURL + "&ct=BigBanner-"+Analytics_appname+"&mt=8";
			Application.OpenURL(_url);
		}

	}




	IEnumerator DownloadInterstialAd()
	{
		int appNumber=0;
		string _uniqueName = string.Empty;
		string appName=string.Empty;
		XmlNodeList _nodeList;

		// Counts the entries that are neither this app nor the last one shown. With none, the last
		// one shown comes again; with no ad shown yet either, there is nothing to load.
		int _otherApps = 0;
		// Tags are one-based, so index i maps to IntstialApp(i+1), and child 4 of each entry is
		// its unique name. With three entries, current index 1 and entry 3 being this app, only
		// index 0 counts: _otherApps is 1 and the loop below keeps drawing until it gets 0.
		for(int i=0;i<totalNumbOfBgAppsAvailableInXML;i++)
			if(i != currentInterstialAdNumb && maDocument.GetElementsByTagName("IntstialApp" + (i+1))[0].ChildNodes.Item(4).InnerText != theseAppUniqueName)
				_otherApps++;
		if(_otherApps == 0 && currentInterstialAdNumb < 0)
		{
			isLoadingInterstialAd = false;
			if(finishedLoading!=null)
				finishedLoading(false);
			yield break;
		}

		// Retries until it finds an entry that is neither this app nor, while another is left, the
		// last one shown.
		do {

			// The int overload of Range excludes its upper bound, so picks run from 0 to count-1.
			appNumber = UnityEngine.Random.Range(0, totalNumbOfBgAppsAvailableInXML);
		
			appName = "IntstialApp" + (appNumber+1);
		
			_nodeList = maDocument.GetElementsByTagName(appName);
		
			_uniqueName = _nodeList[0].ChildNodes.Item(4).InnerText;
		
		} while(_uniqueName == theseAppUniqueName || (appNumber == currentInterstialAdNumb && _otherApps > 0));

		Debug.Log ("Unique Name interStial "+appNumber + " and current Inter Numbe " + currentInterstialAdNumb);
		
		// Remembered so that the next fetch avoids repeating it.
		currentInterstialAdNumb = appNumber;

		string _downloadImgLinkName =null;

		// Children 5 and 6 hold two image URLs: iPhone-player builds take 6 when the device model
		// matches the tested name and 5 otherwise, and every other platform takes 6.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(SystemInfo.deviceModel.Contains("iPad"))
			{
				_downloadImgLinkName = _nodeList[0].ChildNodes.Item(6).InnerText;
				interstitial_ipad = true;
				interstitial_general = false;
			}
			else
			{
				_downloadImgLinkName = _nodeList[0].ChildNodes.Item(5).InnerText;
				interstitial_ipad = false;
				interstitial_general = true;
			}
		}
		else
		{
			_downloadImgLinkName = _nodeList[0].ChildNodes.Item(6).InnerText;
			interstitial_ipad = false;
			interstitial_general = true;
		}

		
		// Child 1 holds the Android link and child 2 the link used on every other platform; child
		// 3 is the display name.
		if(Application.platform == RuntimePlatform.Android)
		{
			interstialClickableURL = _nodeList[0].ChildNodes.Item(1).InnerText;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			interstialClickableURL = _nodeList[0].ChildNodes.Item(2).InnerText;
		}
		else
		{
			interstialClickableURL = _nodeList[0].ChildNodes.Item(2).InnerText;
		}
		
		
		interstitial_ads_name = _nodeList[0].ChildNodes.Item(3).InnerText;
		
		
		
		WWW _interstialDlingClient = new WWW (_downloadImgLinkName);
		
		while(!_interstialDlingClient.isDone)
		{
			yield return null;
		}

		if(_interstialDlingClient.error!=null)
		{
			Debug.Log("Error while downloading icon Img"+_interstialDlingClient.error + " and iconImg Url " + _downloadImgLinkName); 
			interstialImgDownloaded = false;
			// Lets a later LoadInterstialAd try again.
			isLoadingInterstialAd = false;
			if(finishedLoading!=null)
				finishedLoading(false);



		}
		else
		{
			// LoadImageIntoTexture resizes the 1x1 texture to the image, so the rects below cover
			// the whole picture.
			Texture2D _myTexture = new Texture2D (1, 1);
			_interstialDlingClient.LoadImageIntoTexture (_myTexture);
			interstialImg = null;
			interstialImg2 = null;
			interstialImg = Sprite.Create (_myTexture,new Rect(0,0,_myTexture.width,_myTexture.height),new Vector2(0.5f,0.5f));
			interstialImg2 = Sprite.Create (_myTexture,new Rect(0,0,_myTexture.width,_myTexture.height),new Vector2(0.5f,0.5f));
			// isLoadingInterstialAd stays true after success until AdClickedOrCloseBtnClicked, so
			// LoadInterstialAd does nothing meanwhile.
			interstialImgDownloaded = true;
			if(finishedLoading!=null)
				finishedLoading(true);
		}

	}

	/// <summary>
	/// Started from the XML download and reports through finishedDownloadingImg; a failure leaves
	/// bgImgSprite as it was.
	/// </summary>
	IEnumerator DownloadBgImg(string imgUrl)
	{
		WWW _myClient = new WWW (imgUrl);
		
		while(!_myClient.isDone)
		{
			yield return null;
		}
		
		if(_myClient.error!=null)
		{
			Debug.Log("Error while download Bg Image ....... "+_myClient.error + " and BgImg Url is "+imgUrl); 
			if(finishedDownloadingImg!=null)
				finishedDownloadingImg(false);
		}
		else
		{
			Debug.Log("bg img downloaded");
			// ARGB32 without mipmaps; the 1x1 size is replaced by that of the loaded image.
			Texture2D _myTexture = new Texture2D (1, 1,TextureFormat.ARGB32,false);
			
			_myClient.LoadImageIntoTexture (_myTexture);

			bgImgSprite = Sprite.Create (_myTexture, new Rect(0,0,_myTexture.width,_myTexture.height), new Vector2(0.5f,0.5f));
			
			if(finishedDownloadingImg!=null)
				finishedDownloadingImg(true);
		}
	}
	
	/// <summary>
	/// Picks a random appN entry other than this app, downloads its icon and calls
	/// DownloadingFinished with the sprite, the platform link, the text-and-colour list or null,
	/// and the background sprite. A failed download gets four nulls.
	/// </summary>
	public IEnumerator DownloadImgOfApp(Action<Sprite,string,List<string>,Sprite> DownloadingFinished)
	{
		if(maDocument==null)
		{
			// With no catalogue yet, this starts the download and ends without calling back, so
			// the caller has to ask again later.
			StartCoroutine(DownloadXMLFromServer());
			yield break;	
		}
		
		
		
		int appNumber=0;
		string _uniqueName = string.Empty;
		string appName=string.Empty;
		
		XmlNodeList _nodeList;
		
		do {
			
			appNumber = UnityEngine.Random.Range(0, totalNumbOfAppsAvaialbeInXML);
			
			appName = "app" + (appNumber+1);
			
			_nodeList = maDocument.GetElementsByTagName(appName);
			
			_uniqueName = _nodeList[0].ChildNodes.Item(4).InnerText;
			
			Debug.Log ("Unique Name " + _uniqueName);
			
		} while(_uniqueName == theseAppUniqueName);
		
		
		
		string _downloadImgLinkName =null;
		string _clickableLink =null;
		string _txtTodisplay =null;

		char[] _charToSep = new char[] {','};
		string[] colorValues = null;

		if(isBgImgPresent)
		{
			// Second child of the app's own element, split on commas, so "10,20,30" yields three
			// strings.
			colorValues = maDocument.GetElementsByTagName (theseAppUniqueName) [0].ChildNodes.Item (1).InnerText.Split (_charToSep);
		}
		
		_downloadImgLinkName = _nodeList[0].ChildNodes.Item(0).InnerText;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			_clickableLink = _nodeList[0].ChildNodes.Item(1).InnerText;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_clickableLink = _nodeList[0].ChildNodes.Item(2).InnerText;
		}
		else
		{
			_clickableLink = _nodeList[0].ChildNodes.Item(2).InnerText;
		}
		
		_txtTodisplay = _nodeList[0].ChildNodes.Item(3).InnerText;
		
		
		WWW _imgDlingClient = new WWW (_downloadImgLinkName);
		
		while(!_imgDlingClient.isDone)
		{
			yield return null;
		}
		
		if(_imgDlingClient.error!=null)
		{
			Debug.Log("Error while downloading icon Img"+_imgDlingClient.error + " and iconImg Url " + _downloadImgLinkName); 
			DownloadingFinished(null,null,null,null);
		}
		else
		{
			Debug.Log("Icon Downloaded");
			Texture2D _myTexture = new Texture2D (1, 1);
			_imgDlingClient.LoadImageIntoTexture (_myTexture);
			
			Sprite _createdSprite = Sprite.Create (_myTexture,new Rect(0,0,_myTexture.width,_myTexture.height),new Vector2(0.5f,0.5f));

			if(isBgImgPresent)
			{
				if(textAndRGB_container!=null)
				{
					// The old list is emptied before it is replaced, so a caller still holding the
					// earlier list sees it empty.
					textAndRGB_container.Clear();
					textAndRGB_container=null;
				}
				
				// Holds the display text first and then each colour string; three values give
				// [text, v1, v2, v3].
				textAndRGB_container = new List<string>(4);
				
				textAndRGB_container.Add(_txtTodisplay);
				
				for(int i=0;i<colorValues.Length;i++)
					textAndRGB_container.Add(colorValues[i]);

				DownloadingFinished(_createdSprite,_clickableLink,textAndRGB_container,bgImgSprite);
			}
			else
			{
				DownloadingFinished(_createdSprite,_clickableLink,null,bgImgSprite);
			}
		}
		
	}

	/// <summary>
	/// Follows the same flow as DownloadImgOfApp over bannerN entries; the callback gets the
	/// sprite, the platform link and the text of child 3, or three nulls on failure.
	/// </summary>
	public IEnumerator DownloadBanner(Action<Sprite,string,string> DownloadingFinished)
	{
		if(maDocument==null)
		{
			StartCoroutine(DownloadXMLFromServer());
			yield break;	
		}
		
		
		
		int appNumber=0;
		string _uniqueName = string.Empty;
		string appName=string.Empty;
		
		XmlNodeList _nodeList;
		
		do {
			
			appNumber = UnityEngine.Random.Range(0, totalNumbOfBannerAppsAvaialbeInXML);
			
			appName = "banner" + (appNumber+1);
			
			_nodeList = maDocument.GetElementsByTagName(appName);
			
			_uniqueName = _nodeList[0].ChildNodes.Item(4).InnerText;
			
			Debug.Log ("Unique Name " + _uniqueName);
			
		} while(_uniqueName == theseAppUniqueName);
		
		
		
		string _downloadImgLinkName =null;
		string _clickableLink =null;
		string _txtTodisplay =null;
		
		
		
		_downloadImgLinkName = _nodeList[0].ChildNodes.Item(0).InnerText;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			_clickableLink = _nodeList[0].ChildNodes.Item(1).InnerText;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_clickableLink = _nodeList[0].ChildNodes.Item(2).InnerText;
		}
		else
		{
			_clickableLink = _nodeList[0].ChildNodes.Item(2).InnerText;
		}
		
		_txtTodisplay = _nodeList[0].ChildNodes.Item(3).InnerText;
		
		
		WWW _imgDlingClient = new WWW (_downloadImgLinkName);
		
		while(!_imgDlingClient.isDone)
		{
			yield return null;
		}
		
		if(_imgDlingClient.error!=null)
		{
			Debug.Log("Error while downloading banner Img"+_imgDlingClient.error + " and banner Url " + _downloadImgLinkName); 
			DownloadingFinished(null,null,null);
		}
		else
		{
			Debug.Log("banner Downloaded");
			Texture2D _myTexture = new Texture2D (1, 1);
			_imgDlingClient.LoadImageIntoTexture (_myTexture);
			
			Sprite _createdSprite = Sprite.Create (_myTexture,new Rect(0,0,_myTexture.width,_myTexture.height),new Vector2(0.5f,0.5f));
				
				DownloadingFinished(_createdSprite,_clickableLink,_txtTodisplay);
		}
		
	}
}
