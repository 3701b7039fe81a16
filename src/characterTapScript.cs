using UnityEngine;

/// <summary>
/// Script to play audio and animation when the character is tapped.
/// </summary>
public class characterTapScript : MonoBehaviour {

    public AudioClip[] c;
	private Animator anim;
	
	private bool isAudioPresent = false;
	private bool isAudioPlaying = false;


	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		if(this.GetComponent<AudioSource>())
		{
			isAudioPresent = true;
		}
		isAudioPlaying = false;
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
				//if touch is at this character, play audio and animation
				if (hit.collider != null && gameObject.name.Equals(hit.collider.gameObject.name))
				{
						characterAnimationStarted();

				}


			}
		}



	}
	
	/// <summary>
	/// To be called when the charater animation starts
	/// </summary>
	private void characterAnimationStarted()
	{
		playAudio();
		anim.SetBool("characterTapped",true);
		anim.SetBool("characterAnimFinished",false);
	}
	
	/// <summary>
	/// To be called when character animation is over. 
	/// To be placed at the end of the animation timeline. 
	/// </summary>
	private void characterAnimationFinished()
	{
        // Cleared before stopAudio because that method only stops when the flag is false.
        isAudioPlaying = false;
        stopAudio();
        anim.SetBool("characterTapped",false);
		anim.SetBool("characterAnimFinished",true);
    }

	//Method used to play the audio
	private void playAudio()
	{
		 // isAudioPlaying blocks replay until the animation end event clears it, even once the
		 // clip has finished.
		 if(this.GetComponent<AudioSource>() && (!isAudioPlaying))
		{
			this.GetComponent<AudioSource>().Play();
			isAudioPlaying = true;
		}
	}
	
	
	//Method used to stop the audio
	private void stopAudio()
	{
		if(this.GetComponent<AudioSource>() && (!isAudioPlaying)&&(this.GetComponent<AudioSource>().isPlaying))
		{
			this.GetComponent<AudioSource>().Stop();
		}
	}
    /// <summary>
    /// Index must be inside c; meant to be called with an index, as from an animation event.
    /// </summary>
    private void changeAudioAndPlayAudio(int i)
    {
        GetComponent<AudioSource>().PlayOneShot(c[i]);
    }

}
