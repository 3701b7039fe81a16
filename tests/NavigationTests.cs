/*
 * Tests travel between scenes through GameManager, and the background music object that survives
 * scene loads. LoadScenes registers Home (index 0, holding the music player), Rhymes (1) and
 * Humpty (2), each with a GameManager kept in manager. It then loads Home and runs two frames.
 */
using UnityEngine;
using Xunit;

public class NavigationTests : Scene
{
	GameManager manager;

	void LoadScenes()
	{
		EngineHost.AddScene("Home", () =>
		{
			backgroundMusic music = Make<backgroundMusic>("BackgroundMusic");
			music.gameObject.AddComponent<AudioSource>();
			// Two 100-second clips, long enough that no track ends during a test.
			music.audioList = new[] { Clip("one", 100), Clip("two", 100) };
			Manager();
		});
		EngineHost.AddScene("Rhymes", () =>
		{
			Manager();
			Make<ListOfRhymes>("ListOfRhymes");
		});
		EngineHost.AddScene("Humpty", Manager);
		Application.LoadLevel(0);
		Run(2 * Frame);
	}

	void Manager()
	{
		// Each scene load replaces manager with that scene's GameManager.
		manager = Make<GameManager>("GameManager");
		manager.loadingtxt = new GameObject("Loading");
	}

	static backgroundMusic Music() => GameObject.Find("BackgroundMusic").GetComponent<backgroundMusic>();

	[Fact]
	public void PlayOpenRhymeAndBackTravelTheScenes()
	{
		LoadScenes();
		Assert.False(manager.loadingtxt.activeSelf);
		manager.gameObject.SendMessage("onPlayButtonClicked");
		Run(2 * Frame);
		Assert.Equal(1, Application.loadedLevel);
		manager.OpenRhymes("Humpty");
		Assert.True(manager.loadingtxt.activeSelf);
		Assert.False(Music().bgMusicPlaying());
		Run(2 * Frame);
		Assert.Equal(2, Application.loadedLevel);

		// Cleared here so the test can see the second Escape set it again.
		Homescript.showNRInterstitialAd = false;
		// From Humpty, Escape returns to the Rhymes list with showadmobads set. A second Escape
		// there stays on index 1, clears showadmobads and sets showNRInterstitialAd.
		EngineHost.keys.Add(KeyCode.Escape);
		EngineHost.Step(Frame);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(ListOfRhymes.showadmobads);
		EngineHost.keys.Add(KeyCode.Escape);
		EngineHost.Step(Frame);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(ListOfRhymes.showadmobads);
		Assert.True(Homescript.showNRInterstitialAd);

		manager.onBackButtonClicked();
		EngineHost.Step(Frame);
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Music().bgMusicPlaying());
	}

	[Fact]
	public void OneMusicPlayerKeepsItsTrackAcrossScenes()
	{
		LoadScenes();
		backgroundMusic music = Music();
		AudioSource audio = music.GetComponent<AudioSource>();
		AudioClip track = audio.clip;
		Assert.True(music.bgMusicPlaying());
		Application.LoadLevel(0);
		Run(2 * Frame);
		// Loading Home again leaves a single music object, the same one as before, still playing.
		Assert.Single(EngineHost.liveObjects, o => o.name == "BackgroundMusic");
		Assert.Same(music, Music());
		Assert.True(music.bgMusicPlaying());
		// The clip is unchanged after changeMusic here, and stopMusic then ends playback.
		music.changeMusic();
		Assert.Same(track, audio.clip);
		music.stopMusic();
		Assert.False(music.bgMusicPlaying());
	}
}
