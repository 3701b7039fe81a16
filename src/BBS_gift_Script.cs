/*
 * Advances this object's sprite through windowSprites on each ended first touch that lands on it,
 * looping back after the last, and plays its AudioSource unless it is already playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBS_gift_Script : MonoBehaviour {
	public List<Sprite> windowSprites;
	public int counter;
	private bool isAudioPresent=false;
	
	// Use this for initialization
	void Start () {
		if(GetComponent<AudioSource>())
		{
			isAudioPresent=true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase==TouchPhase.Ended)
			{
				Touch touch = Input.touches[0];
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(touch.position);
				RaycastHit2D hit = Physics2D.Raycast(worldPoint,Vector2.zero);
				if(hit.collider != null)
				{
					// Names are compared rather than objects, so a collider on any object sharing
					// this name counts as a tap here.
					if(this.gameObject.name.Equals(hit.collider.gameObject.name))
					{
						changeWindowImage();
					}
				}
			}	
		}		
	}
	
	void changeWindowImage()
	{
		playAudio();
		Debug.Log("windowSprites "+windowSprites);
		counter++;
		// With four sprites, counter 3 becomes 4, which exceeds 3, so it resets to 0.
		if(counter>windowSprites.Count-1)
		{
			counter=0;
		}
		Debug.Log("counter "+counter);
		
		this.gameObject.GetComponent<SpriteRenderer>().sprite = windowSprites[counter];
	}

	void playAudio()
	{
		if(GetComponent<AudioSource>() && !GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().Play();
		}
	}
	void stopAudio()
	{
		if(GetComponent<AudioSource>() && GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().Stop();
		}
	}
}
