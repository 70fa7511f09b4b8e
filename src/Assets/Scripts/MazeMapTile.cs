/*
 * One maze cell: four open flags for its sides, a wall sprite whose name and z rotation encode
 * those flags, and a darkening overlay whose alpha shows how visible the cell is. Start reads the
 * flags from the sprite and ReloadTileForWalls writes the sprite from the flags; both use the same
 * mapping, so one undoes the other. MazeMap reads the flags through IsDirectionOpen and sets
 * Visibility, which records a target alpha and start time that Update fades toward over a quarter
 * second. GeneratePellets places pellets at the centre and toward each open side and registers
 * them with the game controller.
 */
using UnityEngine;

public class MazeMapTile : MonoBehaviour
{
	public enum MapTileVisionState
	{
		Dark = 0,
		Partial,
		Visible
	}
	
	public tk2dSprite spriteDarkening;
	public tk2dSprite spriteWalls;
	
	/// <summary>
	/// Only GeneratePellets reads this; false leaves the tile without any pellets.
	/// </summary>
	public bool spawnPellet = true;
	/// <summary>
	/// Inspector values for the four sides are overwritten in Start by DetermineWaysFromSprite, so
	/// the sprite decides the open sides at runtime.
	/// </summary>
	public bool upOpen = true;
	public bool rightOpen = true;
	public bool downOpen = true;
	public bool leftOpen = true;
	
	private const string k4Way = "4Way";
	private const string k3Way = "3Way";
	private const string k2Straight = "2Straight";
	private const string k2Corner = "2Corner";
	private const string k1Way = "1Way";
	
	/// <summary>
	/// Backing field for Visibility; writing it directly changes the state without starting a fade.
	/// </summary>
	public MapTileVisionState visionState = MapTileVisionState.Dark;
	public MapTileVisionState Visibility
	{
		get
		{
			return visionState;
		}
		set
		{
			SetVisionState( value );
		}
	}
	
	/// <summary>
	/// Target alphas of the darkening overlay: Dark covers the tile fully, Partial half, and
	/// Visible (kFullColor) makes the overlay transparent.
	/// </summary>
	private const float kDarkAlpha = 1f;
	private const float kPartialAlpha = 0.5f;
	private const float kFullColor = 0.0f;
	private const float kVisionAnimationDuration = 0.25f;

	/// <summary>
	/// -1 means no fade is running; Update returns early on it.
	/// </summary>
	protected float startAnimationTime = -1;
	protected float startAlphaValue = kDarkAlpha;
	protected float visionAlphaDiff = 0f;
	
	// Use this for initialization
	void Start ()
	{
		DetermineWaysFromSprite();
	}
	
	public void GeneratePellets()
	{
		// One pellet at the centre plus one per open side, so a 3Way tile makes 4 and a 4Way tile
		// 5; each is registered so PelletAte can count them down.
		if( spawnPellet )
		{
			// Generate ourselves
			float zPos = -0.05f;
			GameObject newPellet = Instantiate( MazeGameController.Instance.prefabPellet ) as GameObject;
			newPellet.transform.parent = transform;
			newPellet.transform.localPosition = new Vector3( 0, 0, zPos );
			MazeGameController.Instance.PelletCreated( newPellet );
			
			GameObject fromSpawner = null;
			// Side pellets sit a third of a tile (4.6875 / 3 = 1.5625 units) from the centre
			// toward the open edge.
			float pelletPositionMod = MazeMap.kSizeTileX / 3f;
			
			// Bottom
			if( downOpen )
			{
				fromSpawner = Instantiate( MazeGameController.Instance.prefabPellet ) as GameObject;
				// The pellet is positioned in the centre pellet's frame, then moved under the
				// tile; Unity's parent setter keeps its world position, so it stays offset from
				// the centre pellet.
				fromSpawner.transform.parent = newPellet.transform;
				fromSpawner.transform.localPosition = new Vector3( 0, -pelletPositionMod, zPos );
				fromSpawner.transform.parent = transform;
				MazeGameController.Instance.PelletCreated( fromSpawner );
			}
			
			// Top
			if( upOpen )
			{
				fromSpawner = Instantiate( MazeGameController.Instance.prefabPellet ) as GameObject;
				fromSpawner.transform.parent = newPellet.transform;
				fromSpawner.transform.localPosition = new Vector3( 0, pelletPositionMod, zPos );
				fromSpawner.transform.parent = transform;
				MazeGameController.Instance.PelletCreated( fromSpawner );
			}
			
			// Right
			if( rightOpen )
			{
				fromSpawner = Instantiate( MazeGameController.Instance.prefabPellet ) as GameObject;
				fromSpawner.transform.parent = newPellet.transform;
				fromSpawner.transform.localPosition = new Vector3( pelletPositionMod, 0, zPos );
				fromSpawner.transform.parent = transform;
				MazeGameController.Instance.PelletCreated( fromSpawner );
			}
			
			// Left
			if( leftOpen )
			{
				fromSpawner = Instantiate( MazeGameController.Instance.prefabPellet ) as GameObject;
				fromSpawner.transform.parent = newPellet.transform;
				fromSpawner.transform.localPosition = new Vector3( -pelletPositionMod, 0, zPos );
				fromSpawner.transform.parent = transform;
				MazeGameController.Instance.PelletCreated( fromSpawner );
			}
		}
	}
	
	public bool IsDirectionOpen( DirectionHelpers.Direction toCheckDirection )
	{
		switch( toCheckDirection )
		{
			case DirectionHelpers.Direction.Down:
				return downOpen;
			case DirectionHelpers.Direction.Up:
				return upOpen;
			case DirectionHelpers.Direction.Left:
				return leftOpen;
			case DirectionHelpers.Direction.Right:
				return rightOpen;
			// Direction.Invalid or any other value lands here and is treated as a wall.
			default:
				Debug.Log( "MazeMapTile::IsDirectionOpen - Direction: " + toCheckDirection + " not handled" );
				return false;
		}
	}
	
	public void DetermineWaysFromSprite()
	{
		int fourWayIndex = spriteWalls.GetSpriteIdByName( k4Way );
		int threeWayIndex = spriteWalls.GetSpriteIdByName( k3Way );
		int cornerWayIndex = spriteWalls.GetSpriteIdByName( k2Corner );
		int straightWayIndex = spriteWalls.GetSpriteIdByName( k2Straight );
		int oneWayIndex = spriteWalls.GetSpriteIdByName( k1Way );
		// Rotation is rounded to whole degrees; each shape tests 0, 90 and 180, so 270 or any
		// other angle takes its last branch.
		int rotation = Mathf.RoundToInt( transform.localRotation.eulerAngles.z );
		
		// All sides start closed, so a sprite matching none of the five names leaves the tile
		// walled on every side.
		upOpen = downOpen = rightOpen = leftOpen = false;
		if( spriteWalls.spriteId == fourWayIndex )
		{
			upOpen = rightOpen = leftOpen = downOpen = true;
		}
		else if( spriteWalls.spriteId == threeWayIndex )
		{
			if( rotation == 0 )
			{
				rightOpen = downOpen = leftOpen = true;
			}
			else if( rotation == 90 )
			{
				upOpen = rightOpen = downOpen = true;
			}
			else if( rotation == 180 )
			{
				leftOpen = upOpen = rightOpen = true;
			}
			else
			{
				downOpen = leftOpen = upOpen = true;
			}
		}
		else if( spriteWalls.spriteId == straightWayIndex )
		{
			if( rotation == 0 || rotation == 180 )
			{
				leftOpen = rightOpen = true;
			}
			else
			{
				upOpen = downOpen = true;
			}
		}
		else if( spriteWalls.spriteId == cornerWayIndex )
		{
			// Example: a 2Corner rotated 90 opens right and down, and ReloadTileForWalls maps
			// right plus down back to 2Corner at 90.
			if( rotation == 0 )
			{
				downOpen = leftOpen = true;
			}
			else if( rotation == 90 )
			{
				rightOpen = downOpen = true;
			}
			else if( rotation == 180 )
			{
				upOpen = rightOpen = true;
			}
			else
			{
				upOpen = leftOpen = true;
			}
		}
		else if( spriteWalls.spriteId == oneWayIndex )
		{
			if( rotation == 0 )
			{
				downOpen = true;
			}
			else if( rotation == 90 )
			{
				rightOpen = true;
			}
			else if( rotation == 180 )
			{
				upOpen = true;
			}
			else
			{
				leftOpen = true;
			}
		}
	}
	
	/// <summary>
	/// Inverse of DetermineWaysFromSprite for every combination that method produces. Checks run
	/// from most to fewest open sides so a three-way tile never falls into a two-side branch. 4Way
	/// keeps the current rotation, and a tile with no open side keeps its sprite and rotation
	/// unchanged.
	/// </summary>
	public void ReloadTileForWalls()
	{
		if( upOpen && rightOpen && downOpen && leftOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k4Way );
		}
		else if( upOpen && rightOpen && downOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k3Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 90 ) );
		}
		else if( rightOpen && downOpen && leftOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k3Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		}
		else if( downOpen && leftOpen && upOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k3Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 270 ) );
		}
		else if( leftOpen && upOpen && rightOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k3Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 180 ) );
		}
		else if( leftOpen && rightOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k2Straight );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		}
		else if( upOpen && downOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k2Straight );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 90 ) );
		}
		else if( upOpen && rightOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k2Corner );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 180 ) );
		}
		else if( rightOpen && downOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k2Corner );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 90 ) );
		}
		else if( downOpen && leftOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k2Corner );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		}
		else if( upOpen && leftOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k2Corner );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 270 ) );
		}
		else if( upOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k1Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 180 ) );
		}
		else if( leftOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k1Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 270 ) );
		}
		else if( rightOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k1Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 90 ) );
		}
		else if( downOpen )
		{
			spriteWalls.spriteId = spriteWalls.GetSpriteIdByName( k1Way );
			transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		}
		
	}

	protected void SetVisionState( MapTileVisionState newState )
	{
		// Setting the same state again is ignored, so a running fade is not restarted.
		if( visionState == newState )
		{
			return;
		}
		
		visionState = newState;
		
		// Starts from the overlay's current alpha rather than the old state's value, so a change
		// mid-fade continues from wherever the fade had reached.
		startAlphaValue = spriteDarkening.color.a;
		visionAlphaDiff = ( newState == MapTileVisionState.Dark ? kDarkAlpha : ( newState == MapTileVisionState.Partial ? kPartialAlpha : kFullColor ) ) - startAlphaValue;
		startAnimationTime = Time.time;
	}
	
	// Update is called once per frame
	void Update()
	{
		if( startAnimationTime < 0 )
		{
			return;
		}
		
		// Fade the darkening to the vision state's alpha
		float animationPerc = ( Time.time - startAnimationTime ) / kVisionAnimationDuration;
		if( animationPerc >= 1 )
		{
			animationPerc = 1;
			startAnimationTime = -1;
		}
		Color darkening = spriteDarkening.color;
		darkening.a = startAlphaValue + visionAlphaDiff * animationPerc;
		spriteDarkening.color = darkening;
	}
}
