using UnityEngine;

/// <summary>
/// Script to initialize the list of rhymes scene
/// </summary>
public class ListOfRhymes : MonoBehaviour {

	public static bool showadmobads = false;

	// Use this for initialization
	void Start () 
	{
        // Going back home from the list will clear this flag again in Homescript.Start.
        Homescript.showNRInterstitialAd = true;
        if(showadmobads)
		{
			showadmobads = false;
		}

	}
}
