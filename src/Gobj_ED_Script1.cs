using UnityEngine;
using System.Collections;

/// <summary>
/// Gets enabled when Christmas Tree at 49s is tapped so that Star gets enabled and Ornaments get disabled.
/// </summary>
public class Gobj_ED_Script1 : MonoBehaviour {
	public GameObject ornaments;
	public GameObject star;
	public GameObject treelight;


	/// <summary>
	/// False means the ornaments are showing; changeImage flips it on each call, so two calls
	/// return the tree to its first look.
	/// </summary>
	public bool counter = false;
	
	private bool isAudioPresent = false;

	void Start()
	{
		if(this.GetComponent<AudioSource>())
		{
			isAudioPresent = true;
		}
	}
				
	void Update () 
	{
		//Detect touch 
		if (Input.touchCount > 0 )
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				Touch touch = Input.touches[0];
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(touch.position);
				
				// A zero-direction ray only reports the collider under the touch point itself.
				RaycastHit2D hit = Physics2D.Raycast(worldPos, Vector2.zero);
				//if touch is at this object, swap the images
				if (hit.collider != null && gameObject.name.Equals(hit.collider.gameObject.name))
				{
					// Each tap starts its own coroutine, so taps under two seconds apart
					// interleave their flips.
					StartCoroutine(changeimageIE());
				}
			}
		}
	}
							

	
	private void changeImage()
	{
		playAudio();
		if(counter==false)
		{
			ornaments.SetActive(false);
			star.SetActive(true);
			treelight.SetActive(true);
			counter = true;

		}else if(counter==true)
		{
			counter = false;
			star.SetActive(false);
			treelight.SetActive(false);
			ornaments.SetActive(true);
		}
	}

	IEnumerator changeimageIE()
	{
		changeImage();
		// The star and lights show for two seconds, then the second call swaps the ornaments back.
		yield return new WaitForSeconds(2f);
		changeImage();
	}
	//Method used to play the audio
	private void playAudio()
	{
		// A sound already playing is not restarted by a new tap.
		if(this.GetComponent<AudioSource>() && (!this.GetComponent<AudioSource>().isPlaying))
		{
			this.GetComponent<AudioSource>().Play();
		}
	}
	
	
	//Method used to stop the audio
	private void stopAudio()
	{
		if(this.GetComponent<AudioSource>() && (this.GetComponent<AudioSource>().isPlaying))
		{
			this.GetComponent<AudioSource>().Stop();
		}
	}
	

}
