/*
 * Drives the Maze level through the shared Game helper and checks the results by counting
 * pellet-tagged objects, reading tiles from MazeMap.Instance, and reading the player's indices and
 * position. Most tests begin through StartMaze, so each starts from the same tile after the
 * loading second. Routes are given as held arrow keys, and each leg runs until a wall stops it.
 */
using UnityEngine;
using Xunit;

public class MazeTests
{
	// Loads Maze and runs the second of loading, after which the game starts
	private static MazePlayer StartMaze()
	{
		Game.Load( "Maze" );
		Game.Frames( 60 );
		return Game.Find< MazePlayer >();
	}

	private static MazeMapTile TileAt( int x, int y )
	{
		// Returns null for a slot whose tile object was destroyed before the maze started, as the
		// empty-slot test shows.
		return MazeMap.Instance.GetTileForCoords( x, y );
	}

	// Each leg ends where a wall stops it, so the route does not depend on frame counts
	private static void RunRoute( params string[] arrows )
	{
		foreach( string arrow in arrows )
		{
			Game.Frames( 40, arrow );
		}
	}

	[Fact]
	public void AfterLoadingPelletsAppearTheTimerCountsAndThePlayerMovesAThirdOfATile()
	{
		Game.Load( "Maze" );
		Game.Frames( 1 );
		// One frame in, no pellets exist yet.
		Assert.Empty( GameObject.FindGameObjectsWithTag( MazeGameController.kPelletTag ) );
		Game.Frames( 59 );
		MazePlayer player = Game.Find< MazePlayer >();
		// 27 made, one a tile and one a side open; the one under the player is eaten
		Assert.Equal( 26, GameObject.FindGameObjectsWithTag( MazeGameController.kPelletTag ).Length );

		Game.Frames( 6, "Right" );
		// Six frames of Right move the player by kSizeTileX / 3, and one more pellet is gone.
		Assert.Equal( MazeMap.kSizeTileX / 3, player.transform.position.x, 3 );
		Assert.Equal( 25, GameObject.FindGameObjectsWithTag( MazeGameController.kPelletTag ).Length );
		Game.Frames( 50 );
		// By this point the score text reads one second of play.
		Assert.Equal( "Time: 1", MazeGameController.Instance.textScore.drawnText );
		Game.Frames( 1, "Reset" );
		Assert.Equal( "MainMenu", Game.Level );
	}

	[Theory]
	[InlineData( "4Way", 90, true, true, true, true )]
	[InlineData( "3Way", 90, true, true, true, false )]
	[InlineData( "2Straight", 270, true, false, true, false )]
	[InlineData( "2Corner", 180, true, true, false, false )]
	[InlineData( "1Way", 270, false, false, false, true )]
	public void OpenSidesComeFromTheWallSpriteAndTheRotation( string walls, float rotation, bool up, bool right, bool down, bool left )
	{
		StartMaze();
		MazeMapTile tile = TileAt( 0, 0 );
		// Sets the wall sprite by name and a z rotation, then recomputes the open sides. For
		// example, "1Way" turned 270 degrees leaves only the left side open, and "2Corner" at 180
		// leaves up and right open.
		tile.spriteWalls.spriteId = tile.spriteWalls.GetSpriteIdByName( walls );
		tile.transform.localRotation = Quaternion.Euler( 0, 0, rotation );
		tile.DetermineWaysFromSprite();
		// The expected flags are ordered up, right, down, left.
		Assert.Equal( new[] { up, right, down, left }, new[] { tile.upOpen, tile.rightOpen, tile.downOpen, tile.leftOpen } );
	}

	[Fact]
	public void WallsBlockMovesAndAHeldTurnTakesTheCorner()
	{
		MazePlayer player = StartMaze();
		Game.Frames( 10, "Left" );
		Game.Frames( 10, "Down" );
		// Left and Down are both walled from the start tile, so the player stays at the origin.
		Assert.Equal( new Vector3( 0, 0, -0.05f ), player.transform.position );

		// A third of the way right, Up goes back to the tile's centre and then up
		Game.Frames( 6, "Right" );
		Game.Frames( 30, "Up" );
		Assert.Equal( 0, player.xIndex );
		Assert.Equal( 1, player.yIndex );
		// The turn lands in tile 0,1, with x back on the column's centre.
		Assert.Equal( 0f, player.transform.position.x, 3 );
	}

	[Fact]
	public void TilesNearThePlayerComeOutOfTheDark()
	{
		StartMaze();
		// At the start tile 1,1 is fully lit, while tile 2,2, farther away, is fully dark.
		Assert.Equal( 0f, TileAt( 1, 1 ).spriteDarkening.color.a );
		Assert.Equal( 1f, TileAt( 2, 2 ).spriteDarkening.color.a );

		RunRoute( "Right", "Right", "Up" );
		Assert.Equal( MazeMapTile.MapTileVisionState.Visible, TileAt( 2, 2 ).Visibility );
		Assert.True( TileAt( 2, 2 ).spriteDarkening.color.a < 1f );
		// The darkening alpha fades over frames rather than at once, and 13 more frames bring it
		// to zero.
		Game.Frames( 13 );
		Assert.Equal( 0f, TileAt( 2, 2 ).spriteDarkening.color.a );

		// Vision at the right edge stops there, and does not come round into the next row
		TileAt( 0, 2 ).Visibility = MazeMapTile.MapTileVisionState.Dark;
		MazeMap.Instance.SetMapVisionRadially( 2, 1, 1 );
		Assert.Equal( MazeMapTile.MapTileVisionState.Dark, TileAt( 0, 2 ).Visibility );
	}

	[Fact]
	public void AMazeWithAnEmptySlotStartsAndSetsItsVision()
	{
		Game.Load( "Maze" );
		Object.DestroyImmediate( Game.Find( "Tile 2,2" ) );
		Game.Frames( 60 );
		Assert.Null( TileAt( 2, 2 ) );
		// With tile 2,2 missing the maze still starts, with 23 pellets instead of 26.
		Assert.Equal( 23, GameObject.FindGameObjectsWithTag( MazeGameController.kPelletTag ).Length );

		MazeMap.Instance.SetMapVision( 1, 2, 3 );
		// SetMapVision still works around the null slot, lighting 0,2 and leaving 0,0 dark.
		Assert.Equal( MazeMapTile.MapTileVisionState.Dark, TileAt( 0, 0 ).Visibility );
		Assert.Equal( MazeMapTile.MapTileVisionState.Visible, TileAt( 0, 2 ).Visibility );
	}

	[Fact]
	public void EatingEveryPelletEndsTheGameWithTheBestTimeAndAnyKeyStartsAgain()
	{
		StartMaze();
		MazeGameController game = MazeGameController.Instance;
		string[] everyPellet = { "Right", "Left", "Up", "Right", "Down", "Right", "Up", "Left" };
		Game.Frames( 12, "Right" );
		RunRoute( everyPellet );
		Assert.True( game.textBestGameOver.gameObject.active );
		// The first finish sets the best time, so the best-time game-over text is the one shown.
		Assert.Equal( "Best: 6", game.textBest.drawnText );
		Assert.Equal( "Your score was: 6 seconds", game.textBestGameOver.drawnText );

		// Button1 restarts the game, hiding the game-over text and bringing back all 26 pellets.
		Game.Frames( 1, "Button1" );
		Assert.False( game.textBestGameOver.gameObject.active );
		Assert.Equal( 26, GameObject.FindGameObjectsWithTag( MazeGameController.kPelletTag ).Length );

		// A slower game is not the best
		Game.Frames( 100 );
		Game.Frames( 12, "Right" );
		RunRoute( everyPellet );
		// The plain game-over text shows instead, and the best time stays at 6.
		Assert.True( game.textGameOver.gameObject.active );
		Assert.Equal( "Best: 6", game.textBest.drawnText );
	}

	[Fact]
	public void RunningRoundTheLoopLoadsMazeCrash()
	{
		StartMaze();
		// Six laps of Right, Up, Left, Down keep the Maze level loaded, and the Up leg of the
		// seventh lap loads MazeCrash.
		for( int i = 0; i < 6; i++ )
		{
			Game.Frames( 12, "Right" );
			RunRoute( "Up", "Left", "Down" );
		}
		Assert.Equal( "Maze", Game.Level );
		Game.Frames( 12, "Right" );
		RunRoute( "Up" );
		Assert.Equal( "MazeCrash", Game.Level );
	}
}
