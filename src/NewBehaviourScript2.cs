using UnityEngine;

/// <summary>
/// Back handling for scenes other than the home scene: Escape and the back button both load scene
/// 0.
/// </summary>
public class NewBehaviourScript2 : MonoBehaviour {
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
	}

	public void OnBackButtonClicked()
	{
		Application.LoadLevel(0);
	}
}
