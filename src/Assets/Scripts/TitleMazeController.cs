using UnityEngine;

public class TitleMazeController : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Reset is tested first because pressing its key also sets anyKeyDown.
		if( Input.GetButtonDown( "Reset" ) )
		{
			Application.LoadLevel( "MainMenu" );
		}
		else if( Input.anyKeyDown )
		{
			Application.LoadLevel( "Maze" );
		}
	}
}
