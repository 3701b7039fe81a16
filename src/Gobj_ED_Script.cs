/*
 * Shows one GameObject from a list at a time and moves to the next each time a touch ends on an
 * object with this one's name, playing the attached audio if it is idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gobj_ED_Script : MonoBehaviour {
	public List<GameObject> windowSprites;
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
		// Wraps after the last entry; with three objects, counter 2 steps to 3 and resets to 0.
		if(counter>windowSprites.Count-1)
		{
			counter=0;
		}
		Debug.Log("counter "+counter);
		
		// Only the object at counter stays active; counter 1 of 3 leaves index 1 on and the others
		// off.
		for(int i=0;i<windowSprites.Count;i++)
		{
			if(counter==i)
			{
				windowSprites[i].SetActive(true);
			}
			else
			{
				windowSprites[i].SetActive(false);
			}
		}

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
