/*
 * Steps this object's sprite to the next entry of windowSprites, wrapping to the first, whenever
 * the first touch ends on it, and starts its AudioSource if one is attached and idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBS_House1_Script : MonoBehaviour {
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
				// A zero-length 2D raycast from the touch's world point returns the collider lying
				// under that point.
				Vector3 worldPoint = Camera.main.ScreenToWorldPoint(touch.position);
				RaycastHit2D hit = Physics2D.Raycast(worldPoint,Vector2.zero);
				if(hit.collider != null)
				{
					// Matching is by object name, so another object with this same name also
					// triggers the change.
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
