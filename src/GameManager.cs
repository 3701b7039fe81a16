/*
 * Moves between the home scene 0, the list scene 1 and rhyme scenes loaded by name, showing a
 * loading label before each load and driving the background music object that Start finds by name.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public GameObject loadingtxt;

	GameObject bgMusic;


	// Use this for initialization
	void Start () {
		bgMusic = GameObject.Find("BackgroundMusic").gameObject;
		if(loadingtxt != null)
		{
			loadingtxt.SetActive(false);
		}
		// Forces a garbage collection each time a scene holding this component starts.
		System.GC.Collect ();
	}

	// Update is called once per frame
	void Update () {

		
		// GetKeyDown, so a press held over the scene change does not go back in the next scene too.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			// Scene 1 goes home; any scene above 1 returns to the list and sets the ad flag; scene
			// 0 ignores the key.
			if(Application.loadedLevel == 1)
			{
				if(loadingtxt != null)
				{
					loadingtxt.SetActive(true);
				}
				Application.LoadLevel(0);
			}
			else if(Application.loadedLevel != 0)
			{
				if(loadingtxt != null)
				{
					loadingtxt.SetActive(true);
				}
				Application.LoadLevel(1);
				ListOfRhymes.showadmobads = true;
			}
		}	
	}

	public void onPlayButtonClicked()
	{
		Application.LoadLevel(1);
		FlurryAnalytics.Instance().LogEvent("Home Screen - Play Button Clicked");
	}

	public void onBackButtonClicked()
	{
		if(Application.loadedLevel == 1)
		{
			if(loadingtxt != null)
			{
				loadingtxt.SetActive(true);
			}
            Application.LoadLevel(0);
		}
		else
		{
			// Unlike the Escape path, scene 0 also goes to scene 1 here.
			if(loadingtxt != null)
			{
				loadingtxt.SetActive(true);
			}
			Application.LoadLevel(1);
			ListOfRhymes.showadmobads = true;
		}

		bgMusic.GetComponent<backgroundMusic>().changeMusic ();
	}

	public void OpenRhymes(string sceneName)
	{
		if(loadingtxt != null)
		{
			loadingtxt.SetActive(true);
		}

		FlurryAnalytics.Instance().LogEvent("Clicked - "+sceneName);
		Debug.Log("Clicked - "+sceneName);
		// Stops the music before the rhyme scene is loaded by name.
		bgMusic.GetComponent<backgroundMusic>().stopMusic ();
		Application.LoadLevel (sceneName);
	}
}
