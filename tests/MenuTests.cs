/*
 * Checks the menu, title and crash levels by loading each through Game, running single frames with
 * chosen keys, and then reading the loaded level name or the menu's colours and active parents.
 * The last test builds a tk2dCameraResolutionOverride directly, without loading a level.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void DownHighlightsFishAndButton1OpensItsTitle()
	{
		Game.Load( "MainMenu" );
		Game.Frames( 1 );
		MainMenuController menu = Game.Find< MainMenuController >();
		// Down moves the highlight from Columns to Fish, which takes the selected colour and shows
		// its parent.
		Game.Frames( 1, "Down" );

		Assert.Equal( menu.colorSelected, menu.textFish.drawnColor );
		Assert.Equal( menu.colorNotSelected, menu.textColumns.drawnColor );
		Assert.True( menu.parentFish.active );
		Assert.False( menu.parentColumns.active );
		Game.Frames( 1, "Button1" );
		Assert.Equal( "FishTitle", Game.Level );
	}

	[Fact]
	public void TheHighlightWrapsRoundBothWays()
	{
		Game.Load( "MainMenu" );
		Game.Frames( 1 );
		MainMenuController menu = Game.Find< MainMenuController >();

		// Up from the first entry wraps to Pacman, the last.
		Game.Frames( 1, "Up" );
		Assert.True( menu.parentPacman.active );
		Assert.Equal( menu.colorSelected, menu.textPacman.drawnColor );
		// A frame with no keys held comes between the two presses.
		Game.Frames( 1 );
		Game.Frames( 1, "Down" );
		// Down from Pacman wraps back to Columns.
		Assert.True( menu.parentColumns.active );
		Assert.False( menu.parentPacman.active );
	}

	[Fact]
	public void ColumnsTitleStartsColumnsOnButton1Only()
	{
		Game.Load( "TitleScreenStack" );
		// Left is not a start key here, so the title stays loaded.
		Game.Frames( 1, "Left" );
		Assert.Equal( "TitleScreenStack", Game.Level );
		Game.Frames( 1, "Button1" );
		Assert.Equal( "Columns", Game.Level );
	}

	[Theory]
	[InlineData( "FishTitle", "Fish" )]
	[InlineData( "MazeTitle", "Maze" )]
	public void TitlesStartTheirGameOnAnyKeyAndResetGoesToTheMenu( string title, string level )
	{
		Game.Load( title );
		Game.Frames( 1, "Reset" );
		Assert.Equal( "MainMenu", Game.Level );
		Game.Load( title );
		// Any key other than Reset starts the title's game, and Down is used here.
		Game.Frames( 1, "Down" );
		Assert.Equal( level, Game.Level );
	}

	[Theory]
	[InlineData( "ColumnsCrash" )]
	[InlineData( "FishCrash" )]
	[InlineData( "MazeCrash" )]
	public void CrashPlanesTakeTurnsAndPlaneAMovesWithTheArrows( string level )
	{
		Game.Load( level );
		GameObject planeA = Game.Find( "PlaneA" );
		GameObject planeB = Game.Find( "PlaneB" );
		// Plane A is shown first and plane B is hidden.
		Game.Frames( 1 );
		Assert.True( planeA.active );
		Assert.False( planeB.active );

		// flipSpeedSecs is 0.5
		Game.Frames( 30 );
		Assert.False( planeA.active );
		Assert.True( planeB.active );

		// moveSpeed is 5
		Game.Frames( 10, "Right", "Down" );
		// Holding Right and Down for ten frames brings plane A to x 1 and y -1.
		Assert.Equal( 1f, planeA.transform.position.x, 3 );
		Assert.Equal( -1f, planeA.transform.position.y, 3 );
		Game.Frames( 1, "Reset" );
		Assert.Equal( "MainMenu", Game.Level );
	}

	[Fact]
	public void AResolutionOverrideMatchesItsOwnSizeOnly()
	{
		tk2dCameraResolutionOverride resolution = new tk2dCameraResolutionOverride();
		resolution.width = 1024;
		resolution.height = 768;
		Assert.True( resolution.Match( 1024, 768 ) );
		// The same size with width and height swapped does not match.
		Assert.False( resolution.Match( 768, 1024 ) );
	}
}
