/*
 * Runs the fish level's camera and round flow in LateUpdate, after the player has moved. The
 * camera follows once the player is more than cameraStartMoveX ahead of it, and during a dash it
 * tracks the dash distance. Dropping fLeftSideCrashScreen behind the camera loads the crash scene.
 * Passing fRightSideComplete resets the round. ResetGame puts the player back at its start
 * position and clears the barrels.
 */
using UnityEngine;

public class GameController : MonoBehaviour 
{	
	public static string kTag = "GameController";
	
	/// <summary>
	/// These vertical limits are shared with the player's and the squid's movement.
	/// </summary>
	public static float kMaxY = 8.0f;
	public static float kMinY = -8.0f;
	
	private Transform playerTransform;
	public PlayerFishController playerController;
	public Camera mainCam;
	
	private Vector3 playerStartPosition;
	public float cameraStartMoveX;
	public static float cameraOffsetX;
	public float fRightSideComplete = 159f;
	public float fLeftSideCrashScreen = 15f;
	
	// Dashing backgorund support
	public float cameraDashStartX;
	public bool wasDashing;
	
	/// <summary>
	/// Static so that the player can stop its leftward movement against it. It only grows between
	/// resets.
	/// </summary>
	public static float cameraRightmostX;
	
	void Start () 
	{
		playerTransform = playerController.gameObject.transform;
		playerStartPosition = playerTransform.position;
		
		mainCam = Camera.mainCamera;
	}
	
	void LateUpdate()
	{
		// Draw the camera at least 1/3rd in front of the player
		// as long as the player doesn't go backwards
		float distanceToPlayer = playerTransform.position.x - mainCam.transform.position.x;
		if (distanceToPlayer > cameraStartMoveX)
		{
			Vector3 camPos = mainCam.transform.position;
			// With cameraStartMoveX at 5 and the player at x 20, the camera moves to x 15, so the
			// player is never more than 5 units ahead.
			camPos.x = playerTransform.position.x - cameraStartMoveX;
			mainCam.transform.position = camPos;
		}
		else if(playerController.isDashing)
		{
			if(!wasDashing)
			{
				wasDashing = true;
				
				// The camera's x is captured once per dash, because dashedDistance counts from the
				// start of the dash and is added to this fixed base.
				cameraDashStartX = mainCam.transform.position.x;
			}
			
			Vector3 camPos = mainCam.transform.position;
			camPos.x = cameraDashStartX + playerController.dashedDistance;
			mainCam.transform.position = camPos;
		}
		
		if(!playerController.isDashing)
		{
			wasDashing = false;
		}
			
		if (mainCam.transform.position.x > cameraRightmostX)
		{
			cameraRightmostX = mainCam.transform.position.x;
		}
		// With the default of 15, this fires once the camera is more than 15 units to the right of
		// the player.
		if (mainCam.transform.position.x - playerTransform.position.x > fLeftSideCrashScreen)
		{
			GoToCrashScreen();
		}
		if (playerTransform.position.x > fRightSideComplete)
		{
			ResetGame();
		}
	}
	
	public void GoToCrashScreen()
	{
		ResetGame();
		
		BarrellManager.Instance.Stop();
		Application.LoadLevel("FishCrash");
	}
	
	public void ResetGame()
	{
		playerController.ResetPlayer(playerStartPosition);
		
		GameObject[] fireball = GameObject.FindGameObjectsWithTag(Barrell.kTag);
		foreach (GameObject b in fireball) 
		{
			Destroy (b);
		}
		
		GameObject[] barrells = GameObject.FindGameObjectsWithTag(Barrell.kTag);
		foreach (GameObject barrell in barrells)
		{
			barrell.GetComponent<Barrell>().Reset();
		}
		

		// cameraOffsetX is static; at its default of 0 the camera's x is set to the player's x.
		mainCam.gameObject.transform.position = new Vector3(playerTransform.position.x + cameraOffsetX, mainCam.transform.position.y, mainCam.transform.position.z);
		cameraRightmostX = mainCam.transform.position.x;
	}
}
