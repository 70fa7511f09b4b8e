/*
 * Waits for Button1, then loads the Columns scene.
 */
using UnityEngine;

public class TitleScreenStackController : MonoBehaviour 
{
	void Start () 
	{
	}
	
	void Update () 
	{
		if (Input.GetButtonDown("Button1"))
		{
			Application.LoadLevel("Columns");
		}
	}
}
