/*
 * Drives the Columns level one frame at a time and checks tile types on the board, the piece's
 * coordinates and types, and the drawn pieces-left text. StartColumns gives each test a freshly
 * loaded level with a current piece. TileAt, SetTypes and SetCoordinate then plant a known layout,
 * so a landing or a clear can be traced cell by cell. A piece's pieceColumn runs bottom up, with
 * index 0 at yCoord, and row 11 is the top row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ColumnTile.TileType;

public class ColumnsTests
{
	// Loads Columns and runs its first frame, which starts the game with a piece in the top row
	private static ColumnGameController StartColumns()
	{
		Game.Load( "Columns" );
		Game.Frames( 1 );
		return Game.Find< ColumnGameController >();
	}

	/// <summary>
	/// Matches the column and row against the tile's local x and y. Only direct children of the
	/// board count, inactive ones included, and First throws for a cell off the board.
	/// </summary>
	private static ColumnTile TileAt( int c, int r )
	{
		Transform board = ColumnBoard.Instance.transform;
		return board.GetComponentsInChildren< ColumnTile >( true ).First( tile => tile.transform.parent == board && tile.transform.localPosition.x == c && tile.transform.localPosition.y == r );
	}

	private static ColumnTile.TileType[] TypesOf( ColumnPiece piece )
	{
		return piece.pieceColumn.Select( tile => tile.Type ).ToArray();
	}

	private static void SetTypes( ColumnPiece piece, params ColumnTile.TileType[] types )
	{
		for( int i = 0; i < types.Length; i++ )
		{
			piece.pieceColumn[ i ].Type = types[ i ];
		}
	}

	[Fact]
	public void APieceFallsMovesCyclesAndLandsUntilTheBankRunsOut()
	{
		ColumnGameController game = StartColumns();
		ColumnPiece piece = game.curPiece;
		Assert.Equal( 11, piece.yCoord );
		Assert.Equal( "4", game.textNumPiecesLeft.drawnText );
		Game.Frames( 13 );
		// 14 frames in all bring the piece half a row down from row 11.
		Assert.Equal( 10.5f, piece.yPerCoord );

		int x = piece.xCoord;
		Game.Frames( 1, "Left" );
		Assert.Equal( x - 1, piece.xCoord );
		ColumnTile.TileType[] types = TypesOf( piece );
		Game.Frames( 1, "Button1" );
		Game.Frames( 70, "Down" );
		// One Button1 press moves each type down a place, so the landed column reads types 1, 2, 0
		// from row 0 up.
		Assert.Equal( new[] { types[ 1 ], types[ 2 ], types[ 0 ] }, new[] { TileAt( x - 1, 0 ).Type, TileAt( x - 1, 1 ).Type, TileAt( x - 1, 2 ).Type } );
		Assert.Equal( "3", game.textNumPiecesLeft.drawnText );

		Game.Frames( 400, "Down" );
		Assert.True( game.objectGameOverParent.active );
		Game.Frames( 1 );
		Game.Frames( 1, "Left" );
		Assert.Equal( "TitleScreenStack", Game.Level );
	}

	[Fact]
	public void WithNoFreeTopCellForANewPieceColumnsCrashLoads()
	{
		StartColumns();
		// The first piece is dropped, then the top row is filled so the next piece has no free top
		// cell.
		Game.Frames( 40, "Down" );
		for( int c = 0; c < ColumnBoard.kNumCols; c++ )
		{
			TileAt( c, ColumnBoard.kNumRows - 1 ).Type = Skeleton;
		}
		Game.Frames( 40, "Down" );
		Assert.Equal( "ColumnsCrash", Game.Level );
	}

	[Fact]
	public void APieceThatLandsStickingOutOfTheTopLoadsColumnsCrash()
	{
		ColumnGameController game = StartColumns();
		for( int r = 0; r < 10; r++ )
		{
			// Alternating types clear nothing, so the piece rests on row 10 and its three tiles
			// reach rows 10 to 12, above the top row 11.
			TileAt( game.curPiece.xCoord, r ).Type = r % 2 == 0 ? Blob : Hand;
		}
		Game.Frames( 40, "Down" );
		Assert.Equal( "ColumnsCrash", Game.Level );
	}

	[Theory]
	[InlineData( 0, 2, 1, 2 )]
	[InlineData( 2, 0, 2, 1 )]
	[InlineData( 0, 0, 1, 1 )]
	[InlineData( 4, 0, 3, 1 )]
	public void ThreeAlikeAcrossUpOrOnEitherDiagonalAreRemoved( int x1, int y1, int x2, int y2 )
	{
		// Each case lines up two planted Hands with (2, 2), where the piece's bottom Hand goes:
		// across, below, or on either diagonal. The Blob and Moblin above it match nothing, so
		// exactly three tiles are removed.
		ColumnGameController game = StartColumns();
		TileAt( x1, y1 ).Type = Hand;
		TileAt( x2, y2 ).Type = Hand;
		ColumnPiece piece = game.curPiece;
		SetTypes( piece, Hand, Blob, Moblin );
		piece.SetCoordinate( 2, 2 );

		// Called directly, without frames, so no fall or timing affects the result.
		Assert.True( game.board.PlacePiece( piece ) );
		List< ColumnTile > removed = game.board.GetTilesRemovedFromPiecePlacement( piece, new List< ColumnTile >() );
		Assert.Equal( 3, removed.Count );
		Assert.Contains( TileAt( x1, y1 ), removed );
		Assert.Contains( TileAt( x2, y2 ), removed );
		Assert.Contains( TileAt( 2, 2 ), removed );
	}

	[Fact]
	public void MovesAreBlockedAtTheEdgesAndByTiles()
	{
		ColumnGameController game = StartColumns();
		ColumnPiece piece = game.curPiece;
		Game.Frames( 60, "Left" );
		Assert.Equal( 0, piece.xCoord );
		Game.Frames( 1 );
		Game.Frames( 80, "Right" );
		Assert.Equal( ColumnBoard.kNumCols - 1, piece.xCoord );

		Game.Frames( 1 );
		// A Blob beside the piece's middle tile is enough to block a move left.
		TileAt( piece.xCoord - 1, piece.yCoord + 1 ).Type = Blob;
		Game.Frames( 1, "Left" );
		Assert.Equal( ColumnBoard.kNumCols - 1, piece.xCoord );
	}

	[Fact]
	public void Button1AndButton2CycleThePieceBothWays()
	{
		ColumnGameController game = StartColumns();
		ColumnPiece piece = game.curPiece;
		SetTypes( piece, Blob, Hand, Moblin );

		// Each type moves down a place and the bottom one goes to the top; the tiles themselves
		// keep their positions.
		Game.Frames( 1, "Button1" );
		Assert.Equal( new[] { Hand, Moblin, Blob }, TypesOf( piece ) );
		Assert.Equal( 0f, piece.pieceColumn[ 0 ].transform.localPosition.y );
		// Input counts a button as down only when it was not held the frame before, so empty
		// frames separate the presses. Each Button2 moves the types up: Hand, Moblin, Blob becomes
		// Blob, Hand, Moblin, then Moblin, Blob, Hand.
		Game.Frames( 1 );
		Game.Frames( 1, "Button2" );
		Game.Frames( 1 );
		Game.Frames( 1, "Button2" );
		Assert.Equal( new[] { Moblin, Blob, Hand }, TypesOf( piece ) );
		Game.Frames( 1, "Reset" );
		Assert.Equal( "MainMenu", Game.Level );
	}

	[Fact]
	public void AClearOfFourExplodesPaysTheBonusAndTheTilesAboveFallAndClearAgain()
	{
		ColumnGameController game = StartColumns();
		TileAt( 0, 0 ).Type = Hand;
		TileAt( 1, 0 ).Type = Hand;
		TileAt( 3, 0 ).Type = Hand;
		TileAt( 3, 1 ).Type = Blob;
		TileAt( 4, 0 ).Type = Blob;
		ColumnPiece piece = game.curPiece;
		SetTypes( piece, Hand, Blob, Moblin );
		// The Hand fills (2, 0) between the Hands in columns 0, 1 and 3, and the Blob lands at (2,
		// 1) beside the Blob at (3, 1).
		piece.SetCoordinate( 2, 1 );

		// Lands in row 0: four Hands across explode for a second, then clear
		Game.Frames( 10, "Down" );
		Assert.Equal( "Explode", TileAt( 2, 0 ).image.clipName );
		Assert.Equal( Destroying, TileAt( 0, 0 ).Type );
		Game.Frames( 50 );
		Assert.Equal( Empty, TileAt( 0, 0 ).Type );

		// The Blobs above fall into row 0 beside the other Blob and clear again
		Game.Frames( 60 );
		Assert.Equal( Destroying, TileAt( 4, 0 ).Type );
		Game.Frames( 80 );
		Assert.Equal( Moblin, TileAt( 2, 0 ).Type );
		Assert.Equal( Empty, TileAt( 3, 0 ).Type );

		// The bank of 4 takes 3 for four alike and 1 for three, less the new piece
		Assert.Equal( "7", game.textNumPiecesLeft.drawnText );
	}

	[Fact]
	public void AfterAClearTheTilesAboveFallUpToTheTopRow()
	{
		ColumnGameController game = StartColumns();
		for( int r = 0; r < 9; r++ )
		{
			// The stack in column 2 clears nothing, and the piece set at row 10 comes to rest on
			// row 9.
			TileAt( 2, r ).Type = r % 2 == 0 ? Blob : Moblin;
		}
		TileAt( 0, 9 ).Type = Hand;
		TileAt( 1, 9 ).Type = Hand;
		ColumnPiece piece = game.curPiece;
		SetTypes( piece, Hand, Skeleton, Octoroc );
		piece.SetCoordinate( 2, 10 );

		// Lands in rows 9 to 11, clears row 9, and both tiles above fall a row
		Game.Frames( 10, "Down" );
		Assert.Equal( Destroying, TileAt( 2, 9 ).Type );
		Game.Frames( 110 );
		// The Skeleton and Octoroc drop from rows 10 and 11 to rows 9 and 10, leaving the top row
		// empty.
		Assert.Equal( new[] { Skeleton, Octoroc, Empty }, new[] { TileAt( 2, 9 ).Type, TileAt( 2, 10 ).Type, TileAt( 2, 11 ).Type } );
	}
}
