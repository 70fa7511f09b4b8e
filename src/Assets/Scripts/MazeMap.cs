/*
 * Turns the tiles placed under this object into a grid and answers position, movement and
 * visibility questions about it. BuildMapFromTiles runs in Start and fills sortedTiles row by row,
 * with cell (0,0) at the lowest-left tile, x growing right and y growing up; the other methods
 * index that array as x + y * numTilesPerRow. CanMoveDirection checks the walls on both sides of a
 * shared edge, and the two vision methods set each tile's Visibility, which the tile then fades on
 * its own. StartNewGame asks every tile to spawn its pellets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazeMap : MonoBehaviour {
	/// <summary>
	/// Each tile is 375 / 80 = 4.6875 world units on a side; grid coordinates are position offsets
	/// divided by this.
	/// </summary>
	public const float kSizeTileX = 375.0f * (1f/80f);
	public const float kSizeTileY = 375.0f * (1f/80f);
	public static string kTag = "MazeMap";
	
	public int numTilesPerRow;
	public int numTilesPerCol;
	
	protected MazeMapTile[] sortedTiles;
	
	/// <summary>
	/// Filled on the first use of Instance, so later calls skip the tag search.
	/// </summary>
	static protected MazeMap myInstance;
	static public MazeMap Instance
	{
		get {
			if( myInstance == null )
			{
				myInstance = GameObject.FindGameObjectWithTag( kTag ).GetComponent< MazeMap >();
			}
			return myInstance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		BuildMapFromTiles();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Null entries are grid cells that no tile fills, so they are skipped.
	/// </summary>
	public void StartNewGame()
	{
		// Generate pellets
		foreach( MazeMapTile curTile in sortedTiles )
		{
			if( curTile != null )
			{
				curTile.GeneratePellets();
			}
		}
	}
	
	public Vector3 GetGlobalPositionOfMapTileAtCoords( int coordX, int coordY )
	{
		// Only the upper end of the index is checked; an index past the array, or a map not built
		// yet, gives the zero vector.
		int index = coordX + coordY * numTilesPerRow;
		if( sortedTiles == null || index >= sortedTiles.Length )
		{
			return new Vector3();
		}
		else
		{
			Vector3 globPos = sortedTiles[index].transform.position;
			globPos.z -= 0.05f; // Little overlap offset
			return globPos;
		}
	}
	
	public bool CanMoveDirection( int startCoordX, int startCoordY, DirectionHelpers.Direction toMove )
	{
		// A move needs the start tile open toward toMove and the neighbour open in the opposite
		// direction. Example with 5 tiles per row: (2,1) is index 7, Left gives index 6, tile
		// (1,1), which must have rightOpen.
		int startIndex = startCoordX + startCoordY * numTilesPerRow;
		if( startIndex >= sortedTiles.Length )
		{
			Debug.Log( "Invalid starting position" );
			return false;
		}
		MazeMapTile startTile = sortedTiles[ startIndex ];
		
		if( !startTile.IsDirectionOpen( toMove ) )
		{
			return false;
		}
		
		int newIndex = startIndex;
		MazeMapTile collidingWith = null;
		switch( toMove )
		{
			case DirectionHelpers.Direction.Down:
				// Down is one row lower in the array because y counts upward from the lowest tile.
				newIndex -= numTilesPerRow;
				if( newIndex >= 0 )
				{
					collidingWith = sortedTiles[ newIndex ];
				}
				break;
			// Left and right test the column so a move never wraps into another row; with 5 per
			// row, index 5 is column 0 and cannot move left to index 4.
			case DirectionHelpers.Direction.Left:
				// If we aren't on the left of the map, do a move
				if( startIndex % numTilesPerRow != 0 )
				{
					newIndex--;
					collidingWith = sortedTiles[ newIndex ];
				}
				break;
			case DirectionHelpers.Direction.Right:
				// Column numTilesPerRow - 1 is the right edge; index 9 with 5 per row cannot move
				// right to index 10, the next row's first tile.
				if( startIndex % numTilesPerRow != numTilesPerRow - 1 )
				{
					newIndex++;
					collidingWith = sortedTiles[ newIndex ];
				}
				break;
			case DirectionHelpers.Direction.Up:
				newIndex += numTilesPerRow;
				if( newIndex < sortedTiles.Length )
				{
					collidingWith = sortedTiles[ newIndex ];
				}
				break;
		}
		
		// Are we in the map?
		if( collidingWith == null )
		{
			// Nope, out of bounds
			return false;
		}
		
		// We are, determine if we are in a successful locaiton
		collidingWith = sortedTiles[ newIndex ];
		
		// Another valid spot?
		return collidingWith.IsDirectionOpen( DirectionHelpers.GetOppositeDirection( toMove ) );
	}

	/// <summary>
	/// Reveals every tile within Manhattan distance radius, a diamond: radius 2 covers 13 cells.
	/// Tiles are only ever set Visible here, never darkened, so what has been seen stays lit.
	/// </summary>
	public void SetMapVisionRadially( int xCoord, int yCoord, int radius )
	{
		MazeMapTile centerTile = GetTileForCoords( xCoord, yCoord );
		if( centerTile == null )
		{
			return;
		}
		
		MazeMapTile mapTile = null;
		for( int x = -radius; x <= radius; x++ )
		{
			// The y span shrinks as |x| grows; with radius 2, x = ±2 visits only y = 0. Cells off
			// the grid come back null and are skipped.
			for( int y = -( radius - Mathf.Abs( x ) ); y <= radius - Mathf.Abs( x ); y++ )
			{
				mapTile = GetTileForCoords( xCoord + x, yCoord + y );
				if( mapTile != null )
				{
					mapTile.Visibility = MazeMapTile.MapTileVisionState.Visible;
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike the radial version this first darkens every tile, then lights the centre and four
	/// straight rays of up to distance - 1 tiles; each ray stops at the grid edge or the first edge
	/// not open on both sides. A distance of 1 or less lights only the centre.
	/// </summary>
	public void SetMapVision( int xCoord, int yCoord, int distance )
	{
		MazeMapTile centerTile = GetTileForCoords( xCoord, yCoord );
		if( centerTile == null )
		{
			return;
		}
		
		// Set all to darkness first
		foreach( MazeMapTile mapTile in sortedTiles )
		{
			if( mapTile != null )
			{
				mapTile.Visibility = MazeMapTile.MapTileVisionState.Dark;
			}
		}
	
		MazeMapTile visionableTile = null;
		centerTile.Visibility = MazeMapTile.MapTileVisionState.Visible;
		
		// Above
		for( int offset = 1; offset < distance; offset++ )
		{
			visionableTile = GetTileForCoords( xCoord, yCoord + offset );
			if( visionableTile == null )
			{
				break;
			}
			
			// Checks the edge back toward the previous tile of the ray, so a tile lights only if
			// it connects to the one before it.
			if( CanMoveDirection( xCoord, yCoord + offset, DirectionHelpers.Direction.Down ) )
			{
				visionableTile.Visibility = MazeMapTile.MapTileVisionState.Visible;
			}
			else
			{
				break;
			}
		}
		
		// Right
		for( int offset = 1; offset < distance; offset++ )
		{
			visionableTile = GetTileForCoords( xCoord + offset, yCoord );
			if( visionableTile == null )
			{
				break;
			}
			
			if( CanMoveDirection( xCoord + offset, yCoord, DirectionHelpers.Direction.Left ) )
			{
				visionableTile.Visibility = MazeMapTile.MapTileVisionState.Visible;
			}
			else
			{
				break;
			}
		}
		
		// Below
		for( int offset = 1; offset < distance; offset++ )
		{
			visionableTile = GetTileForCoords( xCoord, yCoord - offset );
			if( visionableTile == null )
			{
				break;
			}
			
			if( CanMoveDirection( xCoord, yCoord - offset, DirectionHelpers.Direction.Up ) )
			{
				visionableTile.Visibility = MazeMapTile.MapTileVisionState.Visible;
			}
			else
			{
				break;
			}
		}
		
		// Left
		for( int offset = 1; offset < distance; offset++ )
		{
			visionableTile = GetTileForCoords( xCoord - offset, yCoord );
			if( visionableTile == null )
			{
				break;
			}
			
			if( CanMoveDirection( xCoord - offset, yCoord, DirectionHelpers.Direction.Right ) )
			{
				visionableTile.Visibility = MazeMapTile.MapTileVisionState.Visible;
			}
			else
			{
				break;
			}
		}
	}
	
	public MazeMapTile GetTileForCoords( int xCoord, int yCoord )
	{
		// The y upper bound is not tested here; the index check below catches it. Example: 5 per
		// row and 20 cells, (1,4) is index 21 and gives null.
		if( xCoord < 0 || yCoord < 0 || xCoord >= numTilesPerRow || sortedTiles == null )
		{
			return null;
		}
		
		int index = xCoord + ( yCoord * numTilesPerRow );
		if( index >= sortedTiles.Length )
		{
			return null;
		}
		return sortedTiles[ index ];
	}
	
	protected void BuildMapFromTiles()
	{
		// Passing true includes inactive child tiles, so hidden tiles still take a grid cell.
		List< MazeMapTile > myTiles = new List< MazeMapTile >( GetComponentsInChildren< MazeMapTile >(true) );
		numTilesPerRow = 1;
		
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		float minY = float.MaxValue;
		float maxY = float.MinValue;
		
		// Determine min X, Y
		foreach( MazeMapTile curTile in myTiles )
		{
			if( curTile.transform.position.x > maxX )
			{
				maxX = curTile.transform.position.x;
			}
			if( curTile.transform.position.x < minX )
			{
				minX = curTile.transform.position.x;
			}
			
			if( curTile.transform.position.y > maxY )
			{
				maxY = curTile.transform.position.y;
			}
			if( curTile.transform.position.y < minY )
			{
				minY = curTile.transform.position.y;
			}
		}
		
		// Determine x, y tile qty
		numTilesPerRow = Mathf.RoundToInt( ( maxX - minX ) / kSizeTileX ) + 1;
		numTilesPerCol = Mathf.Abs( Mathf.RoundToInt( ( maxY - minY ) / kSizeTileY ) ) + 1;
		
		sortedTiles = new MazeMapTile[ numTilesPerRow * numTilesPerCol ];
		// A mismatch means empty cells (left null) or tiles sharing a cell; it is only logged and
		// the build continues.
		if( sortedTiles.Length != myTiles.Count )
		{
			Debug.Log( "Our calculated length X: " + numTilesPerRow + " Y: " + numTilesPerCol + " = " + sortedTiles.Length + " : Does not match our found tile qty: " + myTiles.Count );
		}
		
		foreach( MazeMapTile curTile in myTiles )
		{
			int x = Mathf.RoundToInt( ( curTile.transform.position.x - minX  ) / kSizeTileX );
			int y = Mathf.Abs( Mathf.RoundToInt ( ( curTile.transform.position.y - minY ) / kSizeTileY ) );
			// Two tiles that round to the same cell leave only the last one in the array.
			sortedTiles[ y * numTilesPerRow + x ] = curTile;
		}
	}
}
