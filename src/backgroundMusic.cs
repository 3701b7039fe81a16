using UnityEngine;

/// <summary>
/// Script to play the background music
/// </summary>
public class backgroundMusic : MonoBehaviour {

	//Unique instance
	private static backgroundMusic instance;

	public AudioClip[] audioList;
	
    // Use this for initialization
    void Awake () 
	{
		// A second copy arriving with a reloaded scene destroys itself, so one music player lives
		// across scenes.
		if(instance)
			Destroy(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(transform.gameObject);
		}
		
	}

	
	void Start()
	{
		changeMusic();

	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	/// <summary>
	/// Changes the music for other audio.
	/// </summary>
	public void changeMusic()
	{
		AudioSource aud =GetComponent<AudioSource>();
		
		// Left alone if a track is already playing, so scene changes do not cut the music.
		if(!aud.isPlaying)
		{
			// Int Range excludes the upper bound, so any index is valid; an empty audioList
			// throws.
			aud.clip = audioList[Random.Range(0,audioList.Length)];
			aud.Play();	
		}
	}
	/// <summary>
	/// Stops the music.
	/// </summary>
	public void stopMusic()
	{
		AudioSource aud =GetComponent<AudioSource>();
		aud.Stop();
	}
	/// <summary>
	/// Determines if background music playing.
	/// </summary>
	/// <returns><c>true</c> if background music playing; otherwise, <c>false</c>.</returns>
	public bool bgMusicPlaying()
	{
		AudioSource aud =GetComponent<AudioSource>();
		return aud.isPlaying;
		
	}



}
