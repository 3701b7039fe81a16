using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animates only when the character is tapped.
/// On each tap the color of the smoke is changed as per the list of colors.
/// </summary>
public class HD_Chimney_Script : MonoBehaviour {
	private Animator anim;
	
	public List<Color> colorArray;

	public int counter =0 ;

	private ParticleSystem particles;
	
	private bool isAnimating = false;
	
	private bool isAudioPresent = false;

	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		// Needs an object named "house_smoke" with a ParticleSystem in the scene, or Start throws.
		particles =  GameObject.Find("house_smoke").GetComponent<ParticleSystem>();
		// These five colours are appended after any set in the Inspector, so the cycle covers
		// both.
		colorArray.Add(Color.blue);
		colorArray.Add(Color.red);
		colorArray.Add(Color.green);
		colorArray.Add(Color.yellow);
		colorArray.Add(Color.cyan);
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
				//if touch is at this object, change the smoke and animate
				if (hit.collider != null && gameObject.name.Equals(hit.collider.gameObject.name))
				{
					// The smoke colour changes only when the previous animation has finished; taps
					// during it restart the Animator flags only.
					if(!isAnimating)
					{
						changeParticleColor();
					}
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
		anim.SetBool("characterTapped",true);
		anim.SetBool("characterAnimFinished",false);
		isAnimating = true;
	}
	
	/// <summary>
	/// To be called when character animation is over. 
	/// To be placed at the end of the animation timeline. 
	/// </summary>
	private void characterAnimationFinished()
	{
		anim.SetBool("characterTapped",false);
		anim.SetBool("characterAnimFinished",true);
		// Clearing isAnimating here is what lets the next tap change the colour again.
		isAnimating = false;
	}
	
	private void changeParticleColor()
	{
		Debug.Log("windowSprites " +colorArray);
		// Index moves before use, so the first tap shows index 1, not 0; with the five added
		// colours it runs 1,2,3,4,0,1...
		counter++;
		if(counter>colorArray.Count-1)
		{
			counter = 0;
		}
		Debug.Log("counter "+counter);
		particles.startColor = colorArray[counter];
		playAudio();
	}


	//Method used to play the audio
	private void playAudio()
	{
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
