using UnityEngine;
using System.Collections;

/// <summary>
/// Smoke animation when the tap is pressed on the chimeney. For jack and jill house 1.
/// </summary>
public class jaj_house1_Script : MonoBehaviour 
{
    private ParticleSystem smoke1;
    private ParticleSystem smoke2;
    private ParticleSystem smoke3;
    // Use this for initialization
    void Start () 
	{
        // Needs a "smoke4" object with a ParticleSystem; only smoke1 is ever set.
        smoke1 = GameObject.Find("smoke4").GetComponent<ParticleSystem>();
        smoke1.enableEmission = false;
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
				//if touch is at the chimney, start the smoke
				if (hit.collider != null && gameObject.name.Equals(hit.collider.gameObject.name))
				{
					// Overlapping taps each start a timer, so the first to finish stops emission
					// even if a later tap was more recent.
					StartCoroutine(startSmokeAnimation());
				}
			}
		}
		
		
		
	}

    private void stopSmokeAnimation()
    {
        Debug.Log("stop smoke");
        smoke1.enableEmission = false;
    }

    /// <summary>
    /// Smoke animation when character clicks on chimney.
    /// </summary>
    /// <returns>The smoke animation.</returns>
    IEnumerator startSmokeAnimation()
	{
		smoke1.enableEmission = true;
		// Emission runs four seconds per tap.
		yield return new WaitForSeconds(4f);
        stopSmokeAnimation();

    }
}
