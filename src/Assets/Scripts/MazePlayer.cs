/*
 * Moves the player through the maze in thirds of a tile. Update reads the axes only while Static;
 * MoveInDirection validates the step against MazeMap, updates the float and rounded tile
 * coordinates, reveals tiles around the new tile and starts a 0.1 s slide, which Update finishes
 * before returning to Static. Touching a pellet plays a random clip and reports the pellet to the
 * controller. The controller calls Reset to place the player on tile (0,0) and GameOver to stop
 * both input and movement.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazePlayer : MonoBehaviour
{
	public enum PlayerStates
	{
		Static = 0,
		Moving,
		GameOver
	}
	
	public static string kTag = "Player";
	public int vision = 2;
	
	/// <summary>
	/// One step is a third of a tile, so reaching a neighbour takes three steps; 3 × 0.33333 leaves
	/// 0.00001 of drift, which the snap at the end of MoveInDirection removes.
	/// </summary>
	private const float kPerTileMove = 0.33333f;
	private string kPlayerStationary = "Stationary";
	private string kPlayerMoving = "Moving";
	
	public int xIndex;
	public int yIndex;
	
	/// <summary>
	/// Position in tile units along the path; xIndex and yIndex are these rounded to the nearest
	/// tile.
	/// </summary>
	public float xFloat;
	public float yFloat;
	
	public PlayerStates curState = PlayerStates.Static;
	
	private float kAnimationDuration = 0.1f;
	private float startMoveTime = -1.0f;
	
	private Vector3 animateToPos;
	private Vector3 animateFromPos;
	
	public List< AudioClip > pelletEatSFx;
	
	private tk2dAnimatedSprite ourAnimations;
	
	// Use this for initialization
	void Start()
	{
		ourAnimations = GetComponent< tk2dAnimatedSprite >();
		Reset();
	}
	
	// Update is called once per frame
	void Update()
	{
		if( curState == PlayerStates.Static )
		{
			DirectionHelpers.Direction curDirection = DirectionHelpers.Direction.Invalid;
			// Horizontal input wins over vertical, and left over right, so only one direction is
			// used per frame; values within ±0.5 count as no input.
			if( Input.GetAxisRaw( "Horizontal" ) < -0.5f )
			{
				curDirection = DirectionHelpers.Direction.Left;
			}
			else if( Input.GetAxisRaw( "Horizontal" ) > 0.5f )
			{
				curDirection = DirectionHelpers.Direction.Right;
			}
			else if( Input.GetAxisRaw( "Vertical" ) < -0.5f )
			{
				curDirection = DirectionHelpers.Direction.Down;
			}
			else if( Input.GetAxisRaw( "Vertical" ) > 0.5f )
			{
				curDirection = DirectionHelpers.Direction.Up;
			}

			if( curDirection != DirectionHelpers.Direction.Invalid )
			{
				MoveInDirection( curDirection );
			}
		}
		
		// Not an else: a move started above enters this block in the same frame at 0 percent,
		// which leaves the player at animateFromPos.
		if( curState == PlayerStates.Moving )
		{
			// Linear slide: at 0.05 s the player is halfway. At 1 or beyond it lands exactly on
			// the target and goes Static, so input is read again next frame.
			float totalAnimationTimePerc = ( ( Time.time - startMoveTime ) / ( kAnimationDuration ) );
			if( totalAnimationTimePerc >= 1 )
			{
				curState = PlayerStates.Static;
				transform.position = animateToPos;
				ourAnimations.Play( kPlayerStationary );
			}
			else
			{
				Vector3 diffA = animateToPos - animateFromPos;
				diffA.Scale( new Vector3( totalAnimationTimePerc, totalAnimationTimePerc, totalAnimationTimePerc ) );
				transform.position = animateFromPos + diffA;
			}
		}
	}
	
	protected void OnTriggerEnter( Collider other ) {
		if( other.tag == MazeGameController.kPelletTag )
		{
			// Random.Range with ints excludes the upper bound, so every clip in the list can be
			// picked.
			audio.PlayOneShot( pelletEatSFx[ Random.Range( 0, pelletEatSFx.Count ) ] );
			MazeGameController.Instance.PelletAte( other.gameObject );
		}
	}
	
	/// <summary>
	/// GameOver matches neither branch of Update, so input is ignored and a slide in progress stops
	/// where it is.
	/// </summary>
	public void GameOver()
	{
		// Player stops
		curState = PlayerStates.GameOver;
	}
	
	public void Reset()
	{
		curState = PlayerStates.Static;
		// Always restarts on cell (0,0), the lowest-left tile, with vision radius 2 revealed
		// around it.
		xIndex = 0;
		yIndex = 0;
		
		xFloat = xIndex;
		yFloat = yIndex;
		vision = 2;
		
		transform.position = MazeMap.Instance.GetGlobalPositionOfMapTileAtCoords( xIndex, yIndex );
		MazeMap.Instance.SetMapVisionRadially( xIndex, yIndex, vision );
		
		transform.localRotation = Quaternion.Euler( 0, 0, 0 );
		ourAnimations.Play( kPlayerStationary );
	}
	
	protected void MoveInDirection( DirectionHelpers.Direction movingDirection )
	{
		// Validate our move
		MazeMap curMap = MazeMap.Instance;
		// Near the centre means within a fifth of a step (about 0.067 tile) on both axes; only
		// then does the normal wall check apply.
		if( Mathf.Abs( xFloat - xIndex ) < kPerTileMove / 5 && Mathf.Abs( yFloat - yIndex ) < kPerTileMove / 5 )
		{
			// We're close to center, lets do our normal stuff
			if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
			{
				// Invalid
				return;
			}
		}
		else
		{
			// We aren't in the center of our tile, so lets check along our current path,
			//  and allow a "taking the wall"
			if( xFloat < xIndex )
			{
				// Left!
				if( movingDirection == DirectionHelpers.Direction.Up )
				{
					// Example: one Left step from x 2 gives xFloat 1.66667 with xIndex 2. Pressing
					// Up checks that tile (2, y) is open upward, then steps Right back to 2.0
					// instead, pulling the player to the centre before turning. Left or Right
					// presses while off-centre go through unchecked.
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Right;
				}
				else if( movingDirection == DirectionHelpers.Direction.Down )
				{
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Right;
				}
			}
			else if( xFloat > xIndex )
			{
				// Right!
				if( movingDirection == DirectionHelpers.Direction.Up )
				{
					// Mirror case: the player is right of the tile centre (for example xFloat
					// 1.33334, xIndex 1), so an allowed turn steps Left toward it.
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Left;
				}
				else if( movingDirection == DirectionHelpers.Direction.Down )
				{
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Left;
				}
			}
			else if( yFloat < yIndex )
			{
				// Down
				if( movingDirection == DirectionHelpers.Direction.Right )
				{
					// Same rule on the vertical axis: below the tile centre, an allowed sideways
					// turn becomes a step Up toward it.
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Up;
				}
				else if( movingDirection == DirectionHelpers.Direction.Left )
				{
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Up;
				}
			}
			else if( yFloat > yIndex )
			{
				// Up
				if( movingDirection == DirectionHelpers.Direction.Right )
				{
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Down;
				}
				else if( movingDirection == DirectionHelpers.Direction.Left )
				{
					if( !curMap.CanMoveDirection( xIndex, yIndex, movingDirection ) )
					{
						// Invalid
						return;
					}
					movingDirection = DirectionHelpers.Direction.Down;
				}
			}
		}
		
		// Alter our current location in path
		switch( movingDirection )
		{
			// Left mirrors the sprite with x scale -1 instead of rotating 180 degrees; the other
			// directions set the scale back to 1.
			case DirectionHelpers.Direction.Left:
				xFloat -= kPerTileMove;
				transform.localRotation = Quaternion.Euler( 0, 0, 0 );
				transform.localScale = new Vector3( -1, 1, 1 );
				break;
			case DirectionHelpers.Direction.Down:
				yFloat -= kPerTileMove;
				transform.localRotation = Quaternion.Euler( 0, 0, 270 );
				transform.localScale = new Vector3( 1, 1, 1 );
				break;
			case DirectionHelpers.Direction.Right:
				xFloat += kPerTileMove;
				transform.localRotation = Quaternion.Euler( 0, 0, 0 );
				transform.localScale = new Vector3( 1, 1, 1 );
				break;
			case DirectionHelpers.Direction.Up:
				yFloat += kPerTileMove;
				transform.localRotation = Quaternion.Euler( 0, 0, 90 );
				transform.localScale = new Vector3( 1, 1, 1 );
				break;
		}
		
		// Move! Alter our current destination location
		Vector3 mapOrigin = curMap.GetGlobalPositionOfMapTileAtCoords( 0, 0 );
		// The target comes from the float coordinates rather than the current position, so
		// animation never adds error. Example: xFloat 1.66667 is about 7.81 units right of tile
		// (0,0); z comes from that tile's offset position.
		animateToPos = new Vector3(
			xFloat * MazeMap.kSizeTileX + mapOrigin.x,
			yFloat * MazeMap.kSizeTileY + mapOrigin.y,
			mapOrigin.z
		);
		// Rounding switches tile past the halfway point: 1.66667 already counts as tile 2.
		xIndex = Mathf.RoundToInt( xFloat );
		yIndex = Mathf.RoundToInt( yFloat );
		// Radial vision only adds visible tiles, so everything already seen stays lit.
		MazeMap.Instance.SetMapVisionRadially( xIndex, yIndex, vision );
		
		
		curState = PlayerStates.Moving;
		ourAnimations.Play( kPlayerMoving );
		startMoveTime = Time.time;
		// This is the previous slide's final position, since moves only start while Static.
		animateFromPos = transform.position;
		
		// Snap us
		if( Mathf.Abs( xFloat - xIndex ) < kPerTileMove / 5 && Mathf.Abs( yFloat - yIndex ) < kPerTileMove / 5 )
		{
			// Snap us
			xFloat = xIndex;
			// The snap runs after animateToPos is computed, so drift such as 1.00001 becomes 1 in
			// the stored floats for the next step.
			yFloat = yIndex;
		}
	}
}
