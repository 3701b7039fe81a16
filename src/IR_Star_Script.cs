using UnityEngine;

/// <summary>
/// Play the particle system and sound when the object is tapped.
/// </summary>
public class IR_Star_Script : MonoBehaviour {

	public ParticleSystem particles; 
	
	// Use this for initialization
	void Start () 
	{
		// Particles stay off until the star is tapped.
		particles.Stop();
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
				
				RaycastHit2D hit = Physics2D.Raycast(worldPos, Vector2.zero);
				//if touch is at star, play audio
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
		Debug.Log("Object Name :"+gameObject.name);
		// Particles keep emitting until characterAnimationFinished runs from the animation
		// timeline.
		particles.Play();
		playAudio();
	}
	
	/// <summary>
	/// To be called when character animation is over. 
	/// To be placed at the end of the animation timeline. 
	/// </summary>
	private void characterAnimationFinished()
	{
		particles.Stop();
		stopAudio();
	}

	//Method used to play the audio
	private void playAudio()
	{
		if(this.GetComponent<AudioSource>() && (!this.GetComponent<AudioSource>().isPlaying))
		{
			// Volume is set to half on every start of play.
			this.GetComponent<AudioSource>().volume = 0.5f;
			this.GetComponent<AudioSource>().Play();
		}
	}
	
	
	//Method used to stop the audio
	private void stopAudio()
	{
		if(this.GetComponent<AudioSource>() && this.GetComponent<AudioSource>().isPlaying)
		{
			this.GetComponent<AudioSource>().Stop();
		}
	}
	
}
