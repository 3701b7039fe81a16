using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : Scene
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own temporary folder and no
	/// test sees another's feed or image files.
	/// </summary>
	readonly string folder = Directory.CreateTempSubdirectory().FullName;
	/// <summary>
	/// Downloader reads this when it sets the loader's private URL, so a new value only reaches
	/// loaders made afterwards.
	/// </summary>
	string feedUrl;
	bool playMode;
	XmlDownloaderUnityScript xml;
	ButtonIconScript canvas;
	ParentalGateScript gate;
	GameObject exitPanel;
	NewBehaviourScript playHome;

	public HomeTests()
	{
		// The flag is static and keeps its value between test instances, so it is cleared here;
		// otherwise an ad from an earlier test would count as showing.
		ButtonIconScript.interstitialAdsShowing = false;
		// Each image has its own width (8, 16, 2, 4, 32), so a test can tell which file ended up
		// on a sprite from its texture width alone.
		Png("icon", 8, 8);
		Png("bg", 16, 9);
		Png("phone", 2, 3);
		Png("tablet", 4, 3);
		Png("banner", 32, 5);
		// The default feed has this app's own entry, and its icon, tablet and banner files all
		// exist.
		feedUrl = Feed(true, "icon", "tablet", "banner");
	}

	void Png(string name, int width, int height)
	{
		// Only the two bytes cast from width and height differ between files. Each cast keeps one
		// byte, so a size above 255 would wrap.
		byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 6, 0, 0, 0 };
		File.WriteAllBytes(Path.Combine(folder, name + ".png"), png);
	}

	string Url(string name) => "file://" + Path.Combine(folder, name + ".png");

	/// <summary>
	/// Builds &lt;tag&gt;&lt;c&gt;…&lt;/c&gt;…&lt;/tag&gt;. Each child is escaped, so the '&amp;'
	/// in the store links becomes an entity and the XML stays valid. An empty child gives an empty
	/// &lt;c&gt;&lt;/c&gt;.
	/// </summary>
	static string Entry(string tag, params string[] children) => "<" + tag + ">" + string.Concat(children.Select(c => "<c>" + System.Security.SecurityElement.Escape(c) + "</c>")) + "</" + tag + ">";

	/// <summary>
	/// One other app and this one ("Rhymes") in each list; of the interstitials this one comes first,
	/// then two other entries, of which the count may leave some out.
	/// </summary>
	string Feed(bool ownEntry, string icon, string tablet, string banner, int interstitials = 3)
	{
		string other = "https://store.example/funsongs?id=1";
		// NumberOfBGApps comes from the argument. With 2, IntstialApp1 and IntstialApp2 are
		// counted, so one other app remains. With 1, only this app's own entry is counted, and the
		// last test expects no ad to show from it.
		string feed = "<feed><NumberOfApps>2</NumberOfApps><NumberOfBGApps>" + interstitials + "</NumberOfBGApps><NumberOfBannerApps>2</NumberOfBannerApps>"
			+ (ownEntry ? Entry("Rhymes", Url("bg"), "10,20,30") : "")
			+ Entry("app1", Url(icon), other + "&os=android", other + "&os=ios", "Fun Songs", "FunSongs") + Entry("app2", "", "", "", "Rhymes", "Rhymes")
			+ Entry("IntstialApp1", "", "", "", "Rhymes", "Rhymes", "", "")
			+ Entry("IntstialApp2", "", other + "&os=android", other + "&os=ios", "Fun Songs", "FunSongs", Url("phone"), Url(tablet))
			+ Entry("IntstialApp3", "", other + "&os=android", other + "&os=ios", "Fun Songs", "FunSongs", Url("phone"), Url(tablet))
			+ Entry("banner1", Url(banner), other + "&os=android", other + "&os=ios", "Sing along", "FunSongs") + Entry("banner2", "", "", "", "Rhymes", "Rhymes")
			+ "</feed>";
		// The file name joins every argument, so feeds built from different arguments never
		// overwrite each other. Feed(true, "icon", "tablet", "banner", 3) writes
		// feedicontabletbanner3.xml.
		string path = Path.Combine(folder, (ownEntry ? "feed" : "other") + icon + tablet + banner + interstitials + ".xml");
		File.WriteAllText(path, feed);
		return "file://" + path;
	}

	/// <summary>The promotion feed's loader, as the home scene holds it.</summary>
	void Downloader()
	{
		GameObject downloader = new GameObject("XmlDownloader");
		XmlDownloaderUnityScript script = downloader.AddComponent<XmlDownloaderUnityScript>();
		// Keeps the first loader in xml for as long as it still tests true. A later call adds
		// another loader but does not replace it.
		xml = xml ? xml : script;
		// The URL and app name are private serialized fields. They are set by reflection straight
		// after AddComponent, before any frame runs.
		SetField(script, "urlOf_XML", feedUrl);
		SetField(script, "theseAppUniqueName", "Rhymes");
		script.Analytics_appname = "Rhymes";
		script.googleAnalyticsV4 = downloader.AddComponent<GoogleAnalyticsV4>();
	}

	void BuildHome()
	{
		Downloader();
		canvas = Make<ButtonIconScript>("XmlCanvas");
		canvas.currentBtn = Make<Button>("MoreApps");
		canvas.currentBtn.gameObject.AddComponent<Image>();
		canvas.interstitialImg = Make<Image>("Interstitial");
		canvas.interstitialImg.gameObject.SetActive(false);
		gate = Make<ParentalGateScript>("ParentalGate");
		gate.questiontxt = Make<Text>("Question");
		gate.wronganstxt = Make<Text>("WrongAnswer");
		gate.moreapps = canvas.gameObject;
		gate.gameObject.SetActive(false);
		canvas.parentalGate = gate;
		exitPanel = new GameObject("ExitPanel");
		exitPanel.SetActive(false);
		// Play mode uses NewBehaviourScript, which adds play and back buttons and a banner, in
		// place of Homescript. Both get the same canvas and exit panel.
		if(playMode)
		{
			playHome = Make<NewBehaviourScript>("Home");
			playHome.playbtn = new GameObject("Play");
			playHome.backbtn = new GameObject("Back");
			playHome.backbtn.SetActive(false);
			BannerAdsScript banner = Make<BannerAdsScript>("BannerAds");
			banner.bannerImg = banner.gameObject.AddComponent<Image>();
			banner.bannerTxt = Make<Text>("BannerText");
			playHome.bannerAds = banner.gameObject;
			// The banner starts hidden. The play test expects it to show only after
			// OnPlayButtonClicked.
			playHome.bannerAds.SetActive(false);
			playHome.XmlCanvas = canvas.gameObject;
			playHome.exitPanel = exitPanel;
		}
		else
		{
			Homescript home = Make<Homescript>("Home");
			home.XmlCanvas = canvas.gameObject;
			home.exitPanel = exitPanel;
		}
	}

	void LoadHome()
	{
		// Registered as index 0. The two frames give the file-based feed time to load and the
		// first interstitial time to show, which the tests assert straight away.
		EngineHost.AddScene("Home", BuildHome);
		Application.LoadLevel(0);
		Run(2 * Frame);
	}

	[Fact]
	public void HomeEscapeClosesTheAdThenAsksOnceToExit()
	{
		LoadHome();
		Assert.True(ButtonIconScript.interstitialAdsShowing);

		// The first Escape only closes the open interstitial, and the exit panel stays hidden. The
		// second Escape opens the panel.
		Escape();
		Assert.False(ButtonIconScript.interstitialAdsShowing || canvas.interstitialImg.gameObject.activeSelf);
		Assert.False(exitPanel.activeSelf);
		Escape();
		Assert.True(exitPanel.activeSelf);
		Homescript home = GameObject.Find("Home").GetComponent<Homescript>();
		// After ExitNo hides the panel, the next Escape opens it again.
		home.ExitNo();
		Assert.False(exitPanel.activeSelf);
		Escape();
		Assert.True(exitPanel.activeSelf);
		home.gameObject.SendMessage("ExitYes");
		Assert.True(EngineHost.quit);
	}

	[Fact]
	public void PlayModeShowsTheBannerAndEscapeReloadsHome()
	{
		playMode = true;
		LoadHome();
		Escape();
		Assert.False(ButtonIconScript.interstitialAdsShowing || exitPanel.activeSelf);
		Escape();
		Assert.True(exitPanel.activeSelf);
		playHome.ExitNo();
		Assert.False(exitPanel.activeSelf);

		// In play mode Escape reloads the scene. BuildHome runs again and replaces playHome, so
		// the old script is kept here to compare.
		NewBehaviourScript before = playHome;
		playHome.gameObject.SendMessage("OnPlayButtonClicked");
		Assert.False(canvas.gameObject.activeSelf || playHome.playbtn.activeSelf);
		Assert.True(playHome.backbtn.activeSelf && playHome.bannerAds.activeSelf);
		BannerAdsScript banner = playHome.bannerAds.GetComponent<BannerAdsScript>();
		// 32 is the banner image's width, so the banner entry's image and its "Sing along" text
		// both reached the banner.
		Assert.Equal(32, banner.bannerImg.sprite.texture.width);
		Assert.Equal("Sing along", banner.bannerTxt.text);
		Escape();
		Assert.NotSame(before, playHome);
		Assert.True(playHome.playbtn.activeSelf);
		playHome.ExitYes();
		Assert.True(EngineHost.quit);
	}

	[Fact]
	public void BackFromAnyOtherSceneGoesHome()
	{
		// Home is empty in this test. What matters is only that Escape and the back button land on
		// index 0.
		EngineHost.AddScene("Home", () => { });
		EngineHost.AddScene("Other", () => Make<NewBehaviourScript2>("Back"));
		Application.LoadLevel(1);
		Run(2 * Frame);
		Escape();
		Assert.Equal(0, Application.loadedLevel);
		Application.LoadLevel("Other");
		Run(2 * Frame);
		GameObject.Find("Back").SendMessage("OnBackButtonClicked");
		EngineHost.Step(Frame);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void FeedPutsTheIconOnTheButtonAndShowsTheInterstitial()
	{
		LoadHome();
		Assert.Equal(8, canvas.currentBtn.GetComponent<Image>().sprite.texture.width);
		Assert.True(canvas.interstitialImg.gameObject.activeSelf);
		Assert.Same(xml.interstialImg, canvas.interstitialImg.sprite);
		Assert.Equal(4, xml.interstialImg.texture.width);

		// On the iPhone platform the device model picks the image: a phone model loads the 2-wide
		// phone file, a tablet model the 4-wide tablet file.
		EngineHost.platform = RuntimePlatform.IPhonePlayer;
		foreach (var (model, width) in new[] { ("iPhone7,2", 2), ("iPad4,1", 4) })
		{
			EngineHost.deviceModel = model;
			// The shown ad is closed as not clicked before each reload.
			canvas.InterstialAdClickedOrClosed(false);
			xml.LoadInterstialAd();
			Assert.True(ButtonIconScript.interstitialAdsShowing);
			Assert.Equal(width, xml.interstialImg.texture.width);
		}

		// With one other interstitial in the feed it comes again; with only this app's, none loads.
		foreach (var (interstitials, shown) in new[] { (2, true), (1, false) })
		{
			// Reset clears the engine state, so each count gets a fresh feed file and a fresh home
			// scene.
			EngineHost.Reset();
			ButtonIconScript.interstitialAdsShowing = false;
			feedUrl = Feed(true, "icon", "tablet", "banner", interstitials);
			LoadHome();
			canvas.InterstialAdClickedOrClosed(false);
			xml.LoadInterstialAd();
			Assert.Equal(shown, ButtonIconScript.interstitialAdsShowing);
		}
	}

	/// <summary>
	/// Starts the loader's coroutine with a callback that packs the four results into a list. If
	/// the callback has not run by the time StartCoroutine returns, the list stays null.
	/// </summary>
	List<object> AppOfFeed()
	{
		List<object> answer = null;
		// textAndRGB is copied to a list so that Assert.Equal compares its items. A null array
		// stays null.
		xml.StartCoroutine(xml.DownloadImgOfApp((icon, link, textAndRGB, bg) => answer = new List<object> { icon, link, textAndRGB?.ToList(), bg }));
		return answer;
	}

	[Fact]
	public void AppOfFeedGivesTextColoursBackgroundAndThePlatformsLink()
	{
		Downloader();
		// Right after Downloader the first call comes back null and the second call holds the app,
		// so the tests call it twice.
		Assert.Null(AppOfFeed());
		List<object> app = AppOfFeed();
		Assert.Equal(8, ((Sprite)app[0]).texture.width);
		// With the platform as Reset leaves it, the iOS link is chosen.
		Assert.Equal("https://store.example/funsongs?id=1&os=ios", app[1]);
		// The app's name comes first, then the own entry's "10,20,30" split at the commas. 16
		// below is the width of the own entry's background image.
		Assert.Equal(new[] { "Fun Songs", "10", "20", "30" }, app[2]);
		Assert.Equal(16, ((Sprite)app[3]).texture.width);
		EngineHost.platform = RuntimePlatform.Android;
		Assert.Equal("https://store.example/funsongs?id=1&os=android", AppOfFeed()[1]);
	}

	[Fact]
	public void FeedFailuresGiveNullsOrFalse()
	{
		// The feed has no own entry, and the icon and tablet files are missing. No interstitial
		// shows, and all four app results are null.
		feedUrl = Feed(false, "missing", "missing", "banner");
		LoadHome();
		Assert.False(ButtonIconScript.interstitialAdsShowing || canvas.interstitialImg.gameObject.activeSelf);
		Assert.Equal(new object[] { null, null, null, null }, AppOfFeed());
		// Once the missing file exists, a second LoadInterstialAd on the same feed shows the ad.
		Png("missing", 4, 3);
		xml.LoadInterstialAd();
		Assert.True(ButtonIconScript.interstitialAdsShowing);

		EngineHost.Reset();
		// Without the own entry, the icon still loads but the text-and-colour result is null.
		feedUrl = Feed(false, "icon", "tablet", "banner");
		Downloader();
		AppOfFeed();
		List<object> app = AppOfFeed();
		Assert.NotNull(app[0]);
		Assert.Null(app[2]);

		EngineHost.Reset();
		// The feed file does not exist. The finished event reports false and the button gets no
		// sprite.
		feedUrl = "file://" + Path.Combine(folder, "none.xml");
		bool? downloaded = null;
		XmlDownloaderUnityScript.OnDownloadingComplete listener = finished => downloaded = finished;
		XmlDownloaderUnityScript.finishedDownloadingXML += listener;
		LoadHome();
		// The event is static, so the listener is removed at once rather than left to outlive the
		// test.
		XmlDownloaderUnityScript.finishedDownloadingXML -= listener;
		Assert.False(downloaded);
		Assert.Null(canvas.currentBtn.GetComponent<Image>().sprite);
	}

	[Fact]
	public void BannerShowsOnceTheFeedIsInAndKeepsItOnFailure()
	{
		Downloader();
		BannerAdsScript banner = Make<BannerAdsScript>("BannerAds");
		banner.bannerImg = banner.gameObject.AddComponent<Image>();
		banner.bannerTxt = Make<Text>("BannerText");
		banner.DisplayBannerAds();
		Assert.Equal(32, banner.bannerImg.sprite.texture.width);
		Assert.Equal("Sing along", banner.bannerTxt.text);

		EngineHost.Reset();
		feedUrl = Feed(true, "icon", "tablet", "missing");
		Downloader();
		// The second banner is set up as if it already shows the first banner's image and text.
		// With the banner file missing, DisplayBannerAds leaves both unchanged.
		Sprite shown = banner.bannerImg.sprite;
		banner = Make<BannerAdsScript>("BannerAds");
		banner.bannerImg = banner.gameObject.AddComponent<Image>();
		banner.bannerImg.sprite = shown;
		banner.bannerTxt = Make<Text>("BannerText");
		banner.bannerTxt.text = "Sing along";
		banner.DisplayBannerAds();
		Assert.Same(shown, banner.bannerImg.sprite);
		Assert.Equal("Sing along", banner.bannerTxt.text);
	}

	void Answer(bool right)
	{
		// A wrong first digit is digit1 + 1 wrapped into 0–9 (9 gives 0), so it can never equal
		// digit1.
		int first = right ? ParentalGateScript.digit1 : (ParentalGateScript.digit1 + 1) % 10;
		gate.gameObject.SendMessage("getResponse", first);
		// The second digit is sent only when the sum has two digits.
		if(ParentalGateScript.noofdigits == 2)
			gate.gameObject.SendMessage("getResponse", ParentalGateScript.digit2);
	}

	/// <summary>Clicks the interstitial, then asks again until the sum has that many digits.</summary>
	void ClickAd(int digits)
	{
		// true marks the ad as clicked, which brings up the gate and hides the button and the ad.
		canvas.gameObject.SendMessage("InterstialAdClickedOrClosed", true);
		while(ParentalGateScript.noofdigits != digits)
		{
			// Draws a new sum until it has the wanted digit count. The clicked flag is set again
			// after each draw.
			gate.Question();
			gate.interstitialAdsClicked = true;
		}
	}

	[Fact]
	public void ParentalGateOpensTheAdsLinkOnTheRightAnswer()
	{
		LoadHome();
		// A two-digit sum is used first, so both getResponse messages are covered.
		ClickAd(2);
		Assert.True(gate.gameObject.activeSelf);
		Assert.False(canvas.currentBtn.gameObject.activeSelf || canvas.interstitialImg.gameObject.activeSelf);
		Answer(false);
		Assert.Equal("Wrong Answer. Try Again.", gate.wronganstxt.text);
		Assert.EndsWith("= ?", gate.questiontxt.text);
		Assert.True(gate.gameObject.activeSelf);
		Answer(true);
		// On iOS the opened link gains ct and mt parameters naming this app. On Android it gains a
		// URL-encoded referrer instead.
		Assert.Equal("https://store.example/funsongs?id=1&os=ios&ct=BigBanner-Rhymes&mt=8", EngineHost.openedURL);
		Assert.False(gate.gameObject.activeSelf);
		Assert.True(canvas.currentBtn.gameObject.activeSelf);

		EngineHost.platform = RuntimePlatform.Android;
		// A correct answer closed the ad, so one is loaded again before the next click.
		xml.LoadInterstialAd();
		ClickAd(1);
		Answer(false);
		Assert.Equal("Wrong Answer. Try Again.", gate.wronganstxt.text);
		Answer(true);
		Assert.Equal("https://store.example/funsongs?id=1&os=android&referrer=utm_source%3DRhymes%26utm_medium%3DBigBannerAds%26utm_content%3DFunSongs%26utm_campaign%3DFunSongs", EngineHost.openedURL);
		Assert.True(canvas.currentBtn.gameObject.activeSelf);

		xml.LoadInterstialAd();
		ClickAd(1);
		gate.gameObject.SendMessage("onBackBtn");
		Assert.False(gate.gameObject.activeSelf);
		Assert.True(canvas.currentBtn.gameObject.activeSelf);
	}
}
