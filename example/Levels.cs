// The levels, built as the code loads them, in place of the game's scenes: each holds just the objects,
// components and field values that its scripts look up or bind, with plain values. Art is a blank placeholder:
// a sprite has names and draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
	private const float kFlipSpeedSecs = 0.5f;
	private const float kPlaneMoveSpeed = 5f;
	private static readonly Color kWhite = new Color( 1f, 1f, 1f, 1f );
	private static readonly float[] kCoralHeights = { 0, 5, -4 };
	// The fish's world stands at z 1: PlayerFishController moves the fish only while its position is longer
	// than 0.01, so it must never come to the origin
	private const float kFishDepth = 1f;

	// The maze, a row of tiles a line from the bottom: each tile's wall sprite and rotation. Every tile is reachable
	// from (0, 0), and the four tiles at the bottom left make a loop, the circlable tiles.
	private static readonly string[][] kMazeRows =
	{
		new string[] { "2Corner 180", "3Way 180", "2Corner 270" },
		new string[] { "2Corner 90", "2Corner 0", "2Straight 90" },
		new string[] { "1Way 90", "2Straight 0", "2Corner 0" },
	};

	/// <summary>
	/// Load has already destroyed the previous level when this runs, so each case builds its
	/// objects from nothing. AddComponent sends Awake at once, so a behaviour's fields are set only
	/// after its Awake and are first seen by Start on the next frame. An unknown name prints a line
	/// and ends the process with exit code 1.
	/// </summary>
	public static void Build( string level )
	{
		switch( level )
		{
			case "MainMenu":
				BuildMainMenu();
				break;
			case "TitleScreenStack":
				// The three title levels share one shape: a controller object named Title and a
				// text two units above the centre.
				Make( "Title" ).AddComponent< TitleScreenStackController >();
				Text( "TitleText", 0, 2, "COLUMNS - Button1 starts" );
				break;
			case "FishTitle":
				Make( "Title" ).AddComponent< FishTitleController >();
				Text( "TitleText", 0, 2, "FISH - any key starts" );
				break;
			case "MazeTitle":
				Make( "Title" ).AddComponent< TitleMazeController >();
				Text( "TitleText", 0, 2, "MAZE - any key starts" );
				break;
			case "Columns":
				BuildColumns();
				break;
			case "Fish":
				BuildFish();
				break;
			case "Maze":
				BuildMaze();
				break;
			case "ColumnsCrash":
				BuildCrash< ColumnCrashController >();
				break;
			case "FishCrash":
				BuildCrash< FishCrashController >();
				break;
			case "MazeCrash":
				BuildCrash< CrashMazeController >();
				break;
			default:
				Console.WriteLine( "-- there is no level " + level );
				Environment.Exit( 1 );
				break;
		}
	}

	private static void BuildMainMenu()
	{
		// Each game gets a text in the left column at x -4, on rows y 2, 0 and -2, and a preview
		// from Preview at x 4. The controller holds each pair and the two text colours.
		MainMenuController menu = Make( "MainMenu" ).AddComponent< MainMenuController >();
		menu.colorSelected = new Color( 1f, 0.92f, 0.016f, 1f );
		menu.colorNotSelected = kWhite;
		menu.textColumns = Text( "Columns", -4, 2, "Columns" );
		menu.parentColumns = Preview( "Columns" );
		menu.textFish = Text( "Fish", -4, 0, "Fish" );
		menu.parentFish = Preview( "Fish" );
		menu.textPacman = Text( "Pacman", -4, -2, "Pacman" );
		menu.parentPacman = Preview( "Pacman" );
	}

	// The three crash controllers hold the same fields
	private static void BuildCrash< T >() where T : MonoBehaviour, new()
	{
		// dynamic binds the four field names at run time, so a controller type missing one of them
		// fails here with a runtime binder error, not at compile time.
		dynamic crash = Make( "Crash" ).AddComponent< T >();
		crash.planeA = Sprite( Make( "PlaneA" ), "PlaneA" ).gameObject;
		crash.planeB = Sprite( Make( "PlaneB" ), "PlaneB" ).gameObject;
		crash.flipSpeedSecs = kFlipSpeedSecs;
		crash.moveSpeed = kPlaneMoveSpeed;
	}

	private static void BuildColumns()
	{
		MainCamera( 8 );
		// The board is tagged ColumnBoard at (-3, -6), inside a camera of half-height 8.
		ColumnBoard board = Make( "Board", -3, -6, null, "ColumnBoard" ).AddComponent< ColumnBoard >();
		board.xOffset = 1;
		board.yOffset = 1;
		// Engine.Prefab takes the tile template out of the scene, so it gets no Start or Update,
		// triggers nothing and is not found by tag. Its ColumnTile image starts on the Empty clip.
		board.prefabBoardTile = Engine.Prefab( Make( "Tile" ) );
		board.prefabBoardTile.AddComponent< ColumnTile >().image = Animated( board.prefabBoardTile, "Empty" );

		ColumnGameController game = Make( "ColumnGame" ).AddComponent< ColumnGameController >();
		game.board = board;
		// prefabPiece is a template kept out of the scene, while nextPiece is a live object at (5,
		// 2). Piece gives each an empty pieceColumn list, so neither starts with null.
		game.prefabPiece = Piece( Engine.Prefab( Make( "Piece" ) ) );
		game.nextPiece = Piece( Make( "NextPiece", 5, 2 ) );
		game.textNumPiecesLeft = Text( "PiecesLeft", 5, 0, "" );
		// The Game Over text is made a child of this object, so SetActiveRecursively on it also
		// reaches the text.
		game.objectGameOverParent = Make( "GameOverParent" );
		Text( "GameOver", 0, 0, "Game Over", game.objectGameOverParent );
	}

	private static void BuildFish()
	{
		MainCamera( 10 );
		GameObject control = Make( "GameController", 0, 0, null, "GameController" );
		GameController game = control.AddComponent< GameController >();
		// -4 is the same x that the fish starts at below.
		game.cameraStartMoveX = -4;

		// The barrel template has its tag, an animated sprite on Normal with a single 0.5 s
		// Explode clip, and a 0.5 collider. Because it is a prefab, its collider takes no part in
		// triggers, and only BarrellManager holds it.
		GameObject barrell = Engine.Prefab( Make( "Barrell", 0, 0, null, Barrell.kTag ) );
		barrell.AddComponent< Barrell >();
		Animated( barrell, "Normal" ).clips = new tk2dSpriteAnimationClip[] { new tk2dSpriteAnimationClip { name = "Explode", seconds = 0.5f } };
		Collider( barrell, 0.5f );
		control.AddComponent< BarrellManager >().prefabBarrellObject = barrell;

		GameObject fireball = Engine.Prefab( Make( "Fireball" ) );
		fireball.AddComponent< Fireball >();
		Animated( fireball, "Normal" );
		control.AddComponent< FireballManager >().prefabFireballObject = fireball;

		GameObject fish = Make( "Fish", -4, 0, null, PlayerFishController.kTag, kFishDepth );
		game.playerController = fish.AddComponent< PlayerFishController >();
		game.playerController.swimSpeed = 5;
		Animated( fish, "Fish_Swim" );
		Collider( fish, 0.5f );

		// For i from 1 to 3, squid i stands at (20i, 4) and coral i at (20i - 10, kCoralHeights[i
		// - 1]). For i = 2 that is (40, 4) and (30, 5). All share the fish's z, since the trigger
		// distance counts z too.
		for( int i = 1; i <= 3; i++ )
		{
			GameObject squidObject = Make( "Squid" + i, 20 * i, 4, null, Squid.kTag, kFishDepth );
			Squid squid = squidObject.AddComponent< Squid >();
			squid.sinkSpeed = -2;
			squid.swimSpeed = 2;
			Animated( squidObject, "Static" );
			Collider( squidObject, 0.5f );

			// A coral's radius of 1 against the fish's 0.5 means they touch once their centres are
			// under 1.5 apart.
			GameObject coral = Make( "Coral" + i, 20 * i - 10, kCoralHeights[ i - 1 ], null, "Coral", kFishDepth );
			Sprite( coral, "Coral" );
			Collider( coral, 1f );
		}
	}

	private static void BuildMaze()
	{
		MainCamera( 8 );
		MazeGameController game = Make( "GameController", 0, 0, null, MazeGameController.kTag ).AddComponent< MazeGameController >();
		game.LoadHider = Sprite( Make( "LoadHider" ), "Loading" ).gameObject;
		game.textScore = Text( "Score", -8, 12, "Time: 0" );
		game.textBest = Text( "Best", 8, 12, "Best: -" );
		game.textGameOver = Text( "GameOver", 0, 6, "" );
		game.textBestGameOver = Text( "BestGameOver", 0, 6, "" );
		game.prefabPellet = Engine.Prefab( Make( "Pellet", 0, 0, null, MazeGameController.kPelletTag ) );
		game.prefabPellet.AddComponent< MazePellet >();
		Sprite( game.prefabPellet, "Pellet" );
		Collider( game.prefabPellet, 0.25f );

		GameObject map = Make( "Map", 0, 0, null, MazeMap.kTag );
		map.AddComponent< MazeMap >();
		// Row y of kMazeRows is tile row y and x is the column. Each tile is a child of the map at
		// (x * kSizeTileX, y * kSizeTileY). For "2Corner 270" at x 2, y 0, the tile sits at (2 *
		// kSizeTileX, 0), turned 270 degrees.
		for( int y = 0; y < kMazeRows.Length; y++ )
		{
			for( int x = 0; x < kMazeRows[ y ].Length; x++ )
			{
				// Each entry must be a wall name, one space and the degrees; without the space,
				// index 1 is out of range.
				string[] wallsAndRotation = kMazeRows[ y ][ x ].Split( ' ' );
				string where = x + "," + y;
				GameObject tileObject = Make( "Tile " + where, x * MazeMap.kSizeTileX, y * MazeMap.kSizeTileY, map );
				tileObject.transform.localRotation = Quaternion.Euler( 0, 0, float.Parse( wallsAndRotation[ 1 ] ) );
				MazeMapTile tile = tileObject.AddComponent< MazeMapTile >();
				// The walls sprite carries all five wall names, so the row's name can be looked up
				// among them.
				tile.spriteWalls = Sprite( Make( "Walls " + where, 0, 0, tileObject ), "4Way", "3Way", "2Straight", "2Corner", "1Way" );
				tile.spriteWalls.spriteId = tile.spriteWalls.GetSpriteIdByName( wallsAndRotation[ 0 ] );
				tile.spriteDarkening = Sprite( Make( "Dark " + where, 0, 0, tileObject ), "Dark" );
				tile.spriteDarkening.color = new Color( 0f, 0f, 0f, 1f );
				// Tiles are visited row by row, so they are added in the order (0,0), (1,0),
				// (0,1), (1,1).
				if( x < 2 && y < 2 )
				{
					game.circlableTiles.Add( tile );
				}
			}
		}

		GameObject player = Make( "Player", 0, 0, null, MazePlayer.kTag );
		// The player starts at the origin, tile (0, 0). Its sound list holds one blank clip, and
		// the AudioSource added next is what the component's audio property finds.
		player.AddComponent< MazePlayer >().pelletEatSFx = new List< AudioClip > { new AudioClip() };
		Animated( player, "Stationary" );
		player.AddComponent< AudioSource >();
		Collider( player, 0.5f );
	}

	/// <summary>
	/// The GameObject constructor already puts the object in the scene. The tag is set before any
	/// component is added, so the tag is in place when the first Awake runs. Position is written
	/// last as localPosition, so x, y and z are relative to the parent.
	/// </summary>
	private static GameObject Make( string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged", float z = 0 )
	{
		GameObject go = new GameObject( name );
		go.tag = tag;
		if( parent != null )
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3( x, y, z );
		return go;
	}

	private static void MainCamera( float orthographicSize )
	{
		// The MainCamera tag is what Camera.mainCamera looks up. A size of 8 sees |y| <= 8 and |x|
		// <= 8 * 4 / 3, about 10.67, around the origin.
		Make( "Camera", 0, 0, null, "MainCamera" ).AddComponent< Camera >().orthographicSize = orthographicSize;
	}

	private static tk2dTextMesh Text( string name, float x, float y, string text, GameObject parent = null )
	{
		tk2dTextMesh textMesh = Make( name, x, y, parent ).AddComponent< tk2dTextMesh >();
		textMesh.text = text;
		textMesh.Commit();
		return textMesh;
	}

	private static tk2dSprite Sprite( GameObject go, params string[] spriteNames )
	{
		tk2dSprite sprite = go.AddComponent< tk2dSprite >();
		sprite.spriteNames.AddRange( spriteNames );
		return sprite;
	}

	private static tk2dAnimatedSprite Animated( GameObject go, string firstClip )
	{
		tk2dAnimatedSprite sprite = go.AddComponent< tk2dAnimatedSprite >();
		// The first clip plays at once, before a caller such as the barrel's sets its clips.
		sprite.Play( firstClip );
		return sprite;
	}

	private static void Collider( GameObject go, float radius )
	{
		go.AddComponent< SphereCollider >().radius = radius;
	}

	private static GameObject Preview( string game )
	{
		// The picture is a child at the parent's origin, so both stand at world (4, 0). For
		// "Fish", the picture's sprite name is FishPicture. All three previews occupy the same
		// spot.
		GameObject parent = Make( game + "Preview", 4, 0 );
		Sprite( Make( game + "Picture", 0, 0, parent ), game + "Picture" );
		return parent;
	}

	private static ColumnPiece Piece( GameObject go )
	{
		ColumnPiece piece = go.AddComponent< ColumnPiece >();
		piece.pieceColumn = new List< ColumnTile >();
		return piece;
	}
}
