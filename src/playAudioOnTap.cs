using UnityEngine;

/// <summary>
/// Script to play audio when an object is tapped.
/// </summary>
public class playAudioOnTap : MonoBehaviour {
	private Animator anim;
	private bool isAudioPresent = false;
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		if(this.GetComponent<AudioSource>())
		{
			isAudioPresent = true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Detect touch 
		if (Input.touchCount > 0 )
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				Touch touch = Input.touches[0];
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(touch.position);
				
				RaycastHit2D hit = Physics2D.Raycast(worldPos, Vector2.zero);
				//if touch is at this object, play audio
				if (hit.collider != null && gameObject.name.Equals(hit.collider.gameObject.name))
				{
					playAudio();
				}
			}
		}
		// Runs every frame after the tap check; calling Stop on a source that is not playing has
		// no effect.
		stopAudio();
		
		
		
	}
	//Method used to play the audio
	private void playAudio()
	{
		// A tap while the sound plays does not restart it.
		if(this.GetComponent<AudioSource>() && (!this.GetComponent<AudioSource>().isPlaying))
		{
			this.GetComponent<AudioSource>().Play();
		}
	}
	
	
	//Method used to stop the audio
	private void stopAudio()
	{
		if(this.GetComponent<AudioSource>() && (!this.GetComponent<AudioSource>().isPlaying))
			this.GetComponent<AudioSource>().Stop();
	}
}
