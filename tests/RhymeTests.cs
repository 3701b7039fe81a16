using System.IO;
using UnityEngine;
using Xunit;

public class RhymeTests : Scene
{
	[Fact]
	public void TapCyclesTheSpriteWithItsSoundAndWraps()
	{
		// The house is at x -3 and the gift at 3, so a tap on one misses the other.
		BBS_House1_Script house = Tappable<BBS_House1_Script>("house", -3);
		SpriteRenderer renderer = house.gameObject.AddComponent<SpriteRenderer>();
		house.gameObject.AddComponent<AudioSource>().clip = Clip("knock", 5);
		house.windowSprites.AddRange(new[] { Blank("a"), Blank("b"), Blank("c") });
		BBS_gift_Script gift = Tappable<BBS_gift_Script>("gift", 3);
		gift.gameObject.AddComponent<SpriteRenderer>();
		gift.windowSprites.AddRange(new[] { Blank("shut"), Blank("open") });

		// With three sprites, the first tap moves from a to b. Two more taps wrap back to a.
		Tap(-3);
		Assert.Equal("b", renderer.sprite.name);
		Assert.True(house.GetComponent<AudioSource>().isPlaying);
		// The gift was not tapped, so its renderer still has no sprite.
		Assert.Null(gift.GetComponent<SpriteRenderer>().sprite);
		Tap(-3);
		Tap(-3);
		Assert.Equal("a", renderer.sprite.name);
		Tap(3);
		Assert.Equal("open", gift.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("a", renderer.sprite.name);
		// A tap at 0 hits neither 1 x 1 box, so nothing changes.
		Tap(0);
		Assert.Equal("open", gift.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void TapShowsTheNextChildAndWraps()
	{
		Gobj_ED_Script elves = Tappable<Gobj_ED_Script>("elves");
		elves.windowSprites.AddRange(new[] { new GameObject("e0"), new GameObject("e1") });

		// With two children, each tap hides the shown child and shows the next, wrapping after the
		// last.
		Tap(0);
		Assert.False(elves.windowSprites[0].activeSelf);
		Assert.True(elves.windowSprites[1].activeSelf);
		Tap(0);
		Assert.True(elves.windowSprites[0].activeSelf);
		Assert.False(elves.windowSprites[1].activeSelf);
	}

	[Fact]
	public void TreeShowsStarAndLightsForTwoSeconds()
	{
		Gobj_ED_Script1 tree = Tappable<Gobj_ED_Script1>("tree");
		tree.ornaments = new GameObject("ornaments");
		tree.star = new GameObject("star");
		tree.treelight = new GameObject("treelight");

		Tap(0);
		Assert.True(tree.star.activeSelf && tree.treelight.activeSelf);
		Assert.False(tree.ornaments.activeSelf);
		// Run(2) steps about 60 frames, so the two-second timer has run out.
		Run(2);
		Assert.False(tree.star.activeSelf || tree.treelight.activeSelf);
		Assert.True(tree.ornaments.activeSelf);
	}

	[Fact]
	public void ChimneySmokeStepsThroughColoursButNotWhileAnimating()
	{
		// The smoke object sits at x 5, out of reach of taps at 0.
		ParticleSystem smoke = Make<ParticleSystem>("house_smoke", 5);
		HD_Chimney_Script chimney = Tappable<HD_Chimney_Script>("chimney");
		Animator animator = chimney.gameObject.AddComponent<Animator>();

		Tap(0);
		Assert.Equal(Color.red, smoke.startColor);
		Assert.True(animator.GetBool("characterTapped"));
		// A tap while the animation is still running leaves the colour unchanged. Only after
		// characterAnimationFinished does the next tap move on to green.
		Tap(0);
		Assert.Equal(Color.red, smoke.startColor);
		chimney.gameObject.SendMessage("characterAnimationFinished");
		Assert.False(animator.GetBool("characterTapped"));
		Assert.True(animator.GetBool("characterAnimFinished"));
		Tap(0);
		Assert.Equal(Color.green, smoke.startColor);
		chimney.gameObject.SendMessage("characterAnimationFinished");
		// With counter at 4, the next tap gives blue.
		chimney.counter = 4;
		Tap(0);
		Assert.Equal(Color.blue, smoke.startColor);
	}

	[Fact]
	public void StarTapPlaysParticlesAndSoundUntilTheAnimationEnds()
	{
		IR_Star_Script star = Tappable<IR_Star_Script>("star");
		AudioSource audio = star.gameObject.AddComponent<AudioSource>();
		audio.clip = Clip("twinkle", 5);
		star.particles = Make<ParticleSystem>("sparkles", 5);
		star.particles.Play();

		// After one frame the particles are no longer playing, so the later isPlaying comes from
		// the tap.
		EngineHost.Step(Frame);
		Assert.False(star.particles.isPlaying);
		Tap(0);
		Assert.True(star.particles.isPlaying && audio.isPlaying);
		Assert.Equal(0.5f, audio.volume);
		star.gameObject.SendMessage("characterAnimationFinished");
		Assert.False(star.particles.isPlaying || audio.isPlaying);
	}

	[Fact]
	public void CharacterTapPlaysSoundAndAnimationAndEventClips()
	{
		characterTapScript jack = Tappable<characterTapScript>("jack");
		Animator animator = jack.gameObject.AddComponent<Animator>();
		AudioSource audio = jack.gameObject.AddComponent<AudioSource>();
		audio.clip = Clip("song", 5);
		jack.c = new[] { Clip("fall", 1), Clip("crown", 1) };

		Tap(0);
		Assert.True(audio.isPlaying && animator.GetBool("characterTapped"));
		Assert.False(animator.GetBool("characterAnimFinished"));
		// Printed captures the console output, where the one-shot play of c[1], the crown clip, is
		// logged.
		Assert.Contains("jack plays one shot crown", Printed(() => jack.gameObject.SendMessage("changeAudioAndPlayAudio", 1)));
		jack.gameObject.SendMessage("characterAnimationFinished");
		Assert.False(audio.isPlaying || animator.GetBool("characterTapped"));
		Assert.True(animator.GetBool("characterAnimFinished"));
	}

	[Fact]
	public void HouseChimneySmokesForFourSeconds()
	{
		ParticleSystem smoke = Make<ParticleSystem>("smoke4", 5);
		Tappable<jaj_house1_Script>("house1");

		// Emission is off after the first frame and turns on with the tap.
		EngineHost.Step(Frame);
		Assert.False(smoke.enableEmission);
		Tap(0);
		Assert.True(smoke.enableEmission);
		// Still emitting at 3.5 s and off by 4.1 s, which brackets the four seconds.
		Run(3.5f);
		Assert.True(smoke.enableEmission);
		Run(0.6f);
		Assert.False(smoke.enableEmission);
	}

	[Fact]
	public void TapPlaysTheObjectsSound()
	{
		playAudioOnTap bell = Tappable<playAudioOnTap>("bell");
		AudioSource audio = bell.gameObject.AddComponent<AudioSource>();
		audio.clip = Clip("ding", 1);

		// A tap at 2 misses the bell's box. Run(1.1) then outlasts the 1-second clip.
		Tap(2);
		Assert.False(audio.isPlaying);
		Tap(0);
		Assert.True(audio.isPlaying);
		Run(1.1f);
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void CameraPansBySwipeAndDragBetweenTheMarkers()
	{
		cameraScript pan = Camera.main.gameObject.AddComponent<cameraScript>();
		pan.leftObj = new GameObject("left").transform;
		pan.rightobj = new GameObject("right").transform;
		pan.rightobj.position = new Vector3(40, 0, 0);
		EngineHost.Step(Frame);
		EngineHost.Step(Frame);
		// With markers at x 0 and 40, two frames put the camera at x 8, the lowest x it reaches in
		// this test.
		Assert.Equal(8, pan.transform.position.x);

		// Touch and press begin on frames too short for a physics step.
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
		{
			// The touch begins at screen x 1500 and ends at 0. That 1500-pixel drag moves the
			// camera 15 units, from 8 to 23.
			EngineHost.touches = new[] { new Touch { position = new Vector2(phase == TouchPhase.Began ? 1500 : 0, 500), phase = phase } };
			EngineHost.Step(phase == TouchPhase.Began ? 0.005f : Frame);
		}
		Assert.Equal(23, pan.transform.position.x, 3);
		// Further drags the same way stop at 32, the highest x the camera reaches here.
		for (int i = 0; i < 3; i++)
			Swipe(1500, 0);
		Assert.Equal(32, pan.transform.position.x);

		// A 1000-pixel drag the other way moves the camera back 10 units. Repeated drags stop at
		// 8.
		Swipe(0, 1000);
		Assert.Equal(22, pan.transform.position.x, 3);
		for (int i = 0; i < 3; i++)
			Swipe(0, 1000);
		Assert.Equal(8, pan.transform.position.x);
	}

	/// <summary>A mouse drag from screen x to screen x, then one frame with the button up.</summary>
	static void Swipe(float from, float to)
	{
		foreach (float x in new[] { from, to })
		{
			EngineHost.mouseButton = true;
			EngineHost.mousePosition = new Vector3(x, 500, 0);
			EngineHost.Step(x == from ? 0.005f : Frame);
		}
		// A final frame with the button up ends the drag, so the next Swipe starts a new one.
		EngineHost.Step(Frame);
	}

	/// <summary>The file is read from a folder, and through WWW from a path with a scheme, as on Android.</summary>
	[Theory]
	[InlineData("")]
	[InlineData("file://")]
	public void LyricsFollowTheSongAndStartAgainAtTheEnd(string scheme)
	{
		EngineHost.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
		// Each line is "time | text". The last line, at 2.0 s, has empty text.
		File.WriteAllLines(Path.Combine(EngineHost.streamingAssetsPath, "lyrics.txt"), new[] { "00:00.0 | one", "00:01.0 | two", "00:02.0 | " });
		// The file was written through the plain folder. The scheme is only prefixed to the path
		// the script sees.
		EngineHost.streamingAssetsPath = scheme + EngineHost.streamingAssetsPath;
		readTextFile lyrics = Make<readTextFile>("Lyrics");
		lyrics.fileName = "lyrics.txt";
		lyrics.lyricsText_NewText = Make<UnityEngine.UI.Text>("LyricsText");
		AudioSource song = lyrics.gameObject.AddComponent<AudioSource>();
		// The clip lasts 2.5 s. At 1.5 s "one" shows and at 2.5 s "two". By 3.8 s the song has
		// ended, and by 4.6 s it has started again from "one".
		song.clip = Clip("song", 2.5f);

		Run(1.5f);
		Assert.True(song.isPlaying);
		Assert.Equal("one", lyrics.lyricsText_NewText.text);
		Run(1);
		Assert.Equal("two", lyrics.lyricsText_NewText.text);
		Run(1.3f);
		Assert.False(song.isPlaying);
		Run(0.8f);
		Assert.True(song.isPlaying);
		Assert.Equal("one", lyrics.lyricsText_NewText.text);
	}
}
