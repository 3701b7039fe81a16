// The host's part that Unity plays for the app: it registers the app's three scenes with the
// engine stand-in, makes their objects as a scene would (blank sprites, silent clips), loads scene
// 0 and runs frames of 1/30 s driven by commands read from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host for the app's three scenes. It reads one command per line from standard input,
/// runs frames for each command, and prints the loaded scene's index after each one.
/// </summary>
static class Program
{
	/// <summary>
	/// Every Step advances game time by this one thirtieth of a second. The wait command turns
	/// seconds into frames with it, so "wait 0.05" gives 0.05 / (1/30) = 1.5, rounded up to 2
	/// frames.
	/// </summary>
	const float Frame = 1 / 30f;
	/// <summary>
	/// Stays empty unless the --feed option is given. Home writes it into the downloader's
	/// non-public urlOf_XML field.
	/// </summary>
	static string feedUrl = "";

	static void Main(string[] args)
	{
		int feed = Array.IndexOf(args, "--feed");
		// A trailing --feed with no word after it is ignored and the feed stays empty.
		if (feed >= 0 && feed + 1 < args.Length)
			feedUrl = args[feed + 1];
		// The order of registration gives the build indices, Home 0, Rhymes 1 and JackAndJill 2,
		// so LoadLevel(0) below picks Home.
		EngineHost.AddScene("Home", Home);
		EngineHost.AddScene("Rhymes", Rhymes);
		EngineHost.AddScene("JackAndJill", Rhyme);
		// This only records the level. The first frame of Run(2) builds Home at its end and wakes
		// its scripts, and the second runs their Start and a first Update.
		Application.LoadLevel(0);
		Run(2);
		string line;
		// Stops at end of input, or as soon as a script has called Application.Quit.
		while (!EngineHost.quit && (line = Console.ReadLine()) != null)
		{
			// Runs of spaces give no empty words, and a blank line is skipped without being
			// echoed.
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0)
				continue;
			Console.WriteLine("> " + line);
			// Holds one number per word after the command, with a word that does not parse read as
			// 0. So "tap 10 x" gives 10 and 0 and still counts as a tap.
			float[] number = word.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0).ToArray();
			switch (word[0])
			{
				// Input lasts only the frame that takes it, so a tap is two frames, Began and then
				// Ended at the same point.
				case "tap" when number.Length == 2:
					Touch(TouchPhase.Began, number[0], number[1]);
					Touch(TouchPhase.Ended, number[0], number[1]);
					break;
				// Three frames: Began at the first point, then Moved and Ended at the second.
				case "swipe" when number.Length == 4:
					Touch(TouchPhase.Began, number[0], number[1]);
					Touch(TouchPhase.Moved, number[2], number[3]);
					Touch(TouchPhase.Ended, number[2], number[3]);
					break;
				// Taken by the next frame, in which GetKeyDown(Escape) is true. It is false in the
				// extra frame after the switch, because the key is then in last frame's set.
				case "key" when word.Length == 2 && word[1] == "escape":
					EngineHost.keys.Add(KeyCode.Escape);
					Run(1);
					break;
				case "send" when word.Length >= 3:
					// Picks the first object with that name, hidden ones included. No match does
					// nothing. The fourth word, if any, goes through Argument, and a method
					// without a parameter is called without it.
					EngineHost.liveObjects.FirstOrDefault(o => o.name == word[1])?.SendMessage(word[2], word.Length < 4 ? null : Argument(word[3]));
					Run(1);
					break;
				case "wait" when number.Length == 1:
					Run((int)Math.Ceiling(number[0] / Frame));
					break;
				case "show":
					Show();
					break;
				// Also catches a known command with the wrong number of words, such as "tap 5",
				// and even then one frame still runs after the switch.
				default:
					Console.WriteLine("unknown command: " + line);
					break;
			}
			// One more frame, so that a scene loaded at the end of the last one has started.
			if (word[0] != "show")
				Run(1);
			// Printed after every command, show included, and with ", the app quit" once the loop
			// is about to end.
			Console.WriteLine("scene " + Application.loadedLevel + (EngineHost.quit ? ", the app quit" : ""));
		}
	}

	/// <summary>
	/// Tries int first, then bool, else keeps the word. So "3" gives 3, "true" gives true and "3.5"
	/// stays a string.
	/// </summary>
	static object Argument(string word) => int.TryParse(word, out int i) ? i : bool.TryParse(word, out bool b) ? b : word;

	static void Run(int frames)
	{
		// Zero frames runs nothing, and once the app has quit the rest are dropped.
		for (int i = 0; i < frames && !EngineHost.quit; i++)
			EngineHost.Step(Frame);
	}

	static void Touch(TouchPhase phase, float x, float y)
	{
		// Replaces any pending touches with this single one. Input.Take clears them again, so the
		// touch is seen in exactly one frame.
		EngineHost.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
		Run(1);
	}

	/// <summary>A line for each live object: what it shows, and where to tap it.</summary>
	static void Show()
	{
		// The first active object with a Camera. If there is none, no tap coordinates are printed.
		Camera camera = Camera.main;
		foreach (GameObject o in EngineHost.liveObjects)
		{
			List<string> shown = new List<string> { o.name, o.activeSelf ? "active" : "hidden" };
			if (o.GetComponent<SpriteRenderer>() is SpriteRenderer renderer)
				shown.Add("sprite=" + renderer.sprite?.name);
			if (o.GetComponent<Image>() is Image image)
				shown.Add("image=" + (image.sprite == null ? "none" : image.sprite.texture.width + "x" + image.sprite.texture.height));
			if (o.GetComponent<Text>() is Text text)
				shown.Add("text=\"" + text.text + "\"");
			if (o.GetComponent<AudioSource>() is AudioSource audio)
				shown.Add("audio=" + (audio.isPlaying ? audio.clip.name + " at " + audio.time.ToString("0.0") + "s" : "stopped"));
			if (o.GetComponent<ParticleSystem>() is ParticleSystem particles)
			{
				Color c = particles.startColor;
				shown.Add("particles=" + (particles.isPlaying ? "on" : "off") + " emission=" + (particles.enableEmission ? "on" : "off") + " colour=" + c.r + "," + c.g + "," + c.b);
			}
			if (o.GetComponent<Animator>() is Animator animator)
				shown.Add("characterTapped=" + animator.GetBool("characterTapped") + " characterAnimFinished=" + animator.GetBool("characterAnimFinished"));
			Vector3 p = o.transform.position;
			shown.Add("position=" + p.x.ToString("0.##") + "," + p.y.ToString("0.##"));
			if (o.GetComponent<BoxCollider2D>() != null && camera != null)
			{
				// Inverts Camera.ScreenToWorldPoint. With the 1600x1000 screen and orthographic
				// size 5 there are 100 pixels per unit, so the bell at (8, -3) seen by a camera at
				// 0,0 is tapped at 800 + 800 = 1600 and 500 - 300 = 200.
				float pixelsPerUnit = EngineHost.screenHeight / (2 * camera.orthographicSize);
				Vector3 c = camera.transform.position;
				shown.Add("tap " + Math.Round(EngineHost.screenWidth / 2f + (p.x - c.x) * pixelsPerUnit) + " " + Math.Round(EngineHost.screenHeight / 2f + (p.y - c.y) * pixelsPerUnit));
			}
			Console.WriteLine(string.Join(" ", shown));
		}
	}

	/// <summary>
	/// During a scene build, the new component's Awake waits until the whole scene is made. Awakes
	/// then run in the order the objects are made here.
	/// </summary>
	static T Make<T>(string name, float x = 0, float y = 0) where T : Component, new()
	{
		GameObject o = new GameObject(name);
		o.transform.position = new Vector3(x, y, 0);
		return o.AddComponent<T>();
	}

	static Sprite Blank(string name)
	{
		// A 1x1 texture, so Show reports the sprite by the name given here.
		Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	/// <summary>
	/// Mono at 44100 Hz, so a clip of 60 seconds has 2,646,000 samples and a length of exactly 60
	/// s.
	/// </summary>
	static AudioClip Silent(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

	/// <summary>Loading text, hidden by GameManager once started, and the GameManager.</summary>
	static void Common()
	{
		// GameManager gets the Loading object itself, not the Text component.
		Text loading = Make<Text>("Loading");
		loading.text = "Loading...";
		Make<GameManager>("GameManager").loadingtxt = loading.gameObject;
	}

	static void Home()
	{
		Make<Camera>("Main Camera");
		backgroundMusic music = Make<backgroundMusic>("BackgroundMusic");
		music.gameObject.AddComponent<AudioSource>();
		music.audioList = new[] { Silent("tune1", 60), Silent("tune2", 60) };
		XmlDownloaderUnityScript xml = Make<XmlDownloaderUnityScript>("XmlDownloader");
		foreach (var (field, value) in new[] { ("urlOf_XML", feedUrl), ("theseAppUniqueName", "NurseryRhymes") })
			typeof(XmlDownloaderUnityScript).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(xml, value);
		xml.Analytics_appname = "NurseryRhymes";
		xml.googleAnalyticsV4 = xml.gameObject.AddComponent<GoogleAnalyticsV4>();
		Common();
		ButtonIconScript canvas = Make<ButtonIconScript>("XmlCanvas");
		canvas.currentBtn = Make<Button>("MoreApps");
		canvas.currentBtn.gameObject.AddComponent<Image>();
		canvas.interstitialImg = Make<Image>("Interstitial");
		// Stays hidden until the interstitial has loaded, when ButtonIconScript shows it.
		canvas.interstitialImg.gameObject.SetActive(false);
		GameObject exitPanel = new GameObject("ExitPanel");
		exitPanel.SetActive(false);
		canvas.parentalGate = Make<ParentalGateScript>("ParentalGate");
		canvas.parentalGate.questiontxt = Make<Text>("Question");
		canvas.parentalGate.wronganstxt = Make<Text>("WrongAnswer");
		canvas.parentalGate.moreapps = canvas.gameObject;
		// Hidden until an interstitial is clicked, which shows it and asks its question.
		canvas.parentalGate.gameObject.SetActive(false);
		Homescript home = Make<Homescript>("Home");
		home.XmlCanvas = canvas.gameObject;
		home.exitPanel = exitPanel;
	}

	static void Rhymes()
	{
		Make<Camera>("Main Camera");
		Common();
		Make<ListOfRhymes>("ListOfRhymes");
	}

	/// <summary>The camera pans between markers at 0 and 24; the tappable objects stand from x 1 to 15.</summary>
	static void Rhyme()
	{
		// The pan script and the Camera share Main Camera. Its markers are at x 0 and 24.
		cameraScript pan = Make<cameraScript>("Main Camera");
		pan.gameObject.AddComponent<Camera>();
		pan.leftObj = new GameObject("LeftMarker").transform;
		pan.rightobj = new GameObject("RightMarker").transform;
		pan.rightobj.position = new Vector3(24, 0, 0);
		Common();
		readTextFile lyrics = Make<readTextFile>("Lyrics", 8, 4);
		lyrics.fileName = "lyrics.txt";
		lyrics.lyricsText_NewText = lyrics.gameObject.AddComponent<Text>();
		lyrics.gameObject.AddComponent<AudioSource>().clip = Silent("song", 10);

		// Tappables stand 2 units apart with 1-unit boxes, so no two boxes overlap and a tap hits
		// at most one.
		BBS_House1_Script house = Tappable<BBS_House1_Script>("house", 1);
		house.gameObject.AddComponent<SpriteRenderer>().sprite = Blank("window0");
		house.windowSprites.AddRange(new[] { Blank("window0"), Blank("window1"), Blank("window2") });
		BBS_gift_Script gift = Tappable<BBS_gift_Script>("gift", 3);
		gift.gameObject.AddComponent<SpriteRenderer>().sprite = Blank("gift_shut");
		gift.windowSprites.AddRange(new[] { Blank("gift_shut"), Blank("gift_open") });
		Gobj_ED_Script elves = Tappable<Gobj_ED_Script>("elves", 5);
		elves.windowSprites.AddRange(new[] { new GameObject("elf0"), new GameObject("elf1"), new GameObject("elf2") });
		// Only elf0 starts visible.
		elves.windowSprites[1].SetActive(false);
		elves.windowSprites[2].SetActive(false);
		Gobj_ED_Script1 tree = Tappable<Gobj_ED_Script1>("tree", 7);
		tree.ornaments = new GameObject("ornaments");
		tree.star = new GameObject("tree_star");
		tree.treelight = new GameObject("treelight");
		// The star and lights start hidden, while the ornaments stay shown.
		tree.star.SetActive(false);
		tree.treelight.SetActive(false);
		Tappable<HD_Chimney_Script>("chimney", 9).gameObject.AddComponent<Animator>();
		// The smoke has no collider, so taps at this point reach the chimney.
		Make<ParticleSystem>("house_smoke", 9, 2);
		IR_Star_Script star = Tappable<IR_Star_Script>("star", 11);
		star.particles = Make<ParticleSystem>("star_sparkles", 11, 2);
		characterTapScript jack = Tappable<characterTapScript>("jack", 13);
		jack.gameObject.AddComponent<Animator>();
		jack.c = new[] { Silent("jack_fall", 1), Silent("jack_crown", 1) };
		Tappable<jaj_house1_Script>("house1", 15);
		Make<ParticleSystem>("smoke4", 15, 2);
		// Stands 3 units below the row, under the lyrics at (8, 4).
		Tappable<playAudioOnTap>("bell", 8, -3);
	}

	/// <summary>A tappable object: a box collider and a silent sound.</summary>
	static T Tappable<T>(string name, float x, float y = 0) where T : Component, new()
	{
		T script = Make<T>(name, x, y);
		// The box is 1x1 and centred on the object, so a tap within half a unit of its position
		// hits it.
		script.gameObject.AddComponent<BoxCollider2D>();
		script.gameObject.AddComponent<AudioSource>().clip = Silent(name + "_sound", 2);
		return script;
	}
}
