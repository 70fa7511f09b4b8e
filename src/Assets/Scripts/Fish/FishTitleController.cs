/*
 * The Reset button returns to the main menu. Any other key starts the Fish scene.
 */
using UnityEngine;

public class FishTitleController : MonoBehaviour 
{
	void Start () {
	
	}
	
	void Update () 
	{
		// Reset is checked first, so it wins even though anyKey is also true on that frame.
		if (Input.GetButtonDown("Reset"))
		{
			Application.LoadLevel("MainMenu");
		}
		else if (Input.anyKey)
		{
			Application.LoadLevel("Fish");
		}
	}
}
