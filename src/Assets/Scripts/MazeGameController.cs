/*
 * Runs one timed maze round: a little over one second after the scene starts it resets the player,
 * asks MazeMap to spawn pellets and starts a whole-second timer shown on textScore. Each tile
 * registers its pellets through PelletCreated, and the player's pellet triggers come back through
 * PelletAte; when the list empties, GameOver freezes the player, shows the score and keeps the
 * lowest time as best. While playing, Update also follows the player's tile across circlableTiles
 * and loads the MazeCrash scene when a loop is detected. After game over any key calls StartGame
 * again, and the Reset button returns to MainMenu from any state.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazeGameController : MonoBehaviour {
	public static string kTag = "GameController";
	public static string kPelletTag = "MazePellet";
	/// <summary>
	/// Searches by tag on every access and is not cached, so each call is a scene lookup; it needs
	/// an object tagged kTag that carries this component.
	/// </summary>
	public static MazeGameController Instance
	{
		get
		{
			return GameObject.FindGameObjectWithTag( kTag ).GetComponent< MazeGameController >();
		}
	}
	
	public GameObject LoadHider;
	public tk2dTextMesh textScore;
	public tk2dTextMesh textBest;
	
	private bool isCrashed;
	public GameObject crashParentObject;
	
	public MazeMapTile circleStartTile;
	public List< MazeMapTile > circlableTiles = new List< MazeMapTile >();
	public MazeMapTile lastCircleCheckTile;
	public int numTilesMoved;
	protected MazePlayer player;
	
	private float gameStartTime = -1f;
	private int lastGameTimeUpdate;
	private float gameBestTime;
	
	private float loadingStartTime = -1f;
	
	private List< GameObject > pelletsRemaining = new List< GameObject >();
	public GameObject prefabPellet;
	
	private bool isGameOver;
	public tk2dTextMesh textBestGameOver;
	public tk2dTextMesh textGameOver;

	// Use this for initialization
	void Start ()
	{
		player = GameObject.FindGameObjectWithTag( MazePlayer.kTag ).GetComponent< MazePlayer >();
		
		// Best time starts at 999 seconds, so any first round finished in 999 seconds or less
		// counts as a best.
		gameBestTime = 999;
		
		loadingStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update()
	{
		if( Input.GetButtonDown( "Reset" ) )
		{
			Application.LoadLevel( "MainMenu" );
		}
		
		if( isGameOver )
		{
			if( Input.anyKeyDown )
			{
				StartGame();
			}
		}
		else if( isCrashed )
		{
		}
		else
		{
			// Determine if we're doing a circles
			MazeMapTile curTile = MazeMap.Instance.GetTileForCoords( player.xIndex, player.yIndex );
			// Only changes of tile are counted: the player must be back on circleStartTile at
			// moves 8, 16 and 24, and the 25th change then runs Crash. Being on any other tile at
			// a multiple of 8, or leaving circlableTiles, restarts tracking.
			if( circlableTiles.Contains( curTile ) )
			{
				if( circleStartTile == null )
				{
					// Start
					circleStartTile = curTile;
					lastCircleCheckTile = circleStartTile;
					numTilesMoved = 0;
				}
				else if( curTile != lastCircleCheckTile )
				{
					// We changed tiles, so do our n stuff
					numTilesMoved++;
					lastCircleCheckTile = curTile;
					
					if( numTilesMoved % 8 == 0 && circleStartTile != curTile )
					{
						// Haven't returned to our first tile, start over
						numTilesMoved = 0;
						circleStartTile = null;
					}
					else if( numTilesMoved > 24 )
					{
						// Attempt to confirm is a circle, do crash
						Crash();
					}
				}
			}
			else
			{
				circleStartTile = null;
				numTilesMoved = 0;
			}
			
			// Handle our loading bit
			if( loadingStartTime >= 0 && Time.time - loadingStartTime > 1 )
			{
				loadingStartTime = -1;
				StartGame();
			}
			// Do our game time adjustments
			if( gameStartTime > 0f )
			{
				int gameTime = (int)( Time.time - gameStartTime );
				if( gameTime != lastGameTimeUpdate )
				{
					textScore.text = "Time: " + gameTime;
					textScore.Commit();
					
					lastGameTimeUpdate = gameTime;
				}
			}
		}
	}
	
	public void StartGame()
	{
		player.Reset();
		isGameOver = false;
		textGameOver.gameObject.SetActiveRecursively( false );
		textBestGameOver.gameObject.SetActiveRecursively( false );
		LoadHider.SetActiveRecursively( false );
		
		gameStartTime = Time.time;
		textScore.text = "Time: 0";
		textScore.Commit();
		
		MazeMap.Instance.StartNewGame();
		// -1 never equals a computed whole second, so the next Update refreshes the label
		// regardless of its value.
		lastGameTimeUpdate = -1;
	}
	
	public void PelletCreated( GameObject pelletToAdd )
	{
		pelletsRemaining.Add( pelletToAdd );
	}
	
	public void PelletAte( GameObject pelletEaten )
	{
		// An object not in the list is still destroyed but leaves the count unchanged.
		Destroy( pelletEaten );
		pelletsRemaining.Remove( pelletEaten );
		
		if( pelletsRemaining.Count <= 0 )
		{
			GameOver();
		}
	}
	
	protected void GameOver()
	{
		player.GameOver();
		LoadHider.SetActiveRecursively( true );
		int gameTime = (int)( Time.time - gameStartTime );
		
		// Uses <=, so tying the best time also counts as a best; both branches print the same
		// message and differ only in which label is shown and whether textBest changes.
		if( gameTime <= gameBestTime )
		{
			gameBestTime = gameTime;
			textBest.text = "Best: " + gameBestTime;
			textBest.Commit();
			
			textBestGameOver.gameObject.SetActiveRecursively( true );
			textBestGameOver.text = "Your score was: " + gameTime + " seconds";
			textBestGameOver.Commit();
		}
		else
		{
			textGameOver.gameObject.SetActiveRecursively( true );
			textGameOver.text = "Your score was: " + gameTime + " seconds";
			textGameOver.Commit();
		}
		
		isGameOver = true;
	}
	
	protected void Crash()
	{
		// isCrashed makes Update skip all play logic until the MazeCrash scene replaces this one.
		isCrashed = true;	player.GameOver();
		Application.LoadLevel( "MazeCrash" );
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
		if( player != null )
		{
			// Runs after every Update so the camera uses the player's final position for the
			// frame; z is pinned to -5 so only x and y follow the player.
			Vector3 newCamPos = player.transform.position;
			newCamPos.z = -5f;
			Camera.mainCamera.transform.position = newCamPos;
		}
	}
}
