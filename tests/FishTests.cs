/*
 * Plays the Fish level with keys held for runs of frames, then checks the fish, camera, barrel,
 * squid and level by position, flags and clip names. Tests set positions directly between frames
 * to skip long swims.
 */
using UnityEngine;
using Xunit;

public class FishTests
{
	// Loads Fish and runs its first frame. A new game starts with the static camera bound at 0, as a new run would.
	private static PlayerFishController StartFish()
	{
		GameController.cameraRightmostX = 0;
		Game.Load( "Fish" );
		Game.Frames( 1 );
		return Game.Find< PlayerFishController >();
	}

	[Fact]
	public void TheFishSwimsTheCameraFollowsCoralStopsItAndFireballsFlyRight()
	{
		PlayerFishController fish = StartFish();
		Transform cam = Camera.mainCamera.transform;

		// swimSpeed 5 from x -4, the camera 4 ahead; the coral at x 10 stops the fish, swimming right or up
		Game.Frames( 20, "Right" );
		Assert.Equal( -2f, fish.transform.position.x, 3 );
		Assert.Equal( 2f, cam.position.x, 3 );
		Game.Frames( 120, "Right" );
		Assert.InRange( fish.transform.position.x, 8f, 8.7f );
		// Under the coral, swimming up stops at its underside
		fish.transform.position = new Vector3( 10, -3, 1 );
		Game.Frames( 40, "Up" );
		Assert.Equal( -1.63f, fish.transform.position.y, 2 );

		Game.Frames( 1, "C" );
		Transform fireball = FireballManager.fireball.transform;
		float spatAtX = fireball.position.x;
		Game.Frames( 5 );
		Assert.True( fireball.position.x > spatAtX + 1 );
		Game.Frames( 1, "Reset" );
		Assert.Equal( "MainMenu", Game.Level );
	}

	[Fact]
	public void TheFishStaysBetweenMinAndMaxY()
	{
		PlayerFishController fish = StartFish();
		Game.Frames( 200, "Up" );
		// Exact equality shows the fish is held at the bound itself.
		Assert.Equal( GameController.kMaxY, fish.transform.position.y );
		Game.Frames( 400, "Down" );
		Assert.Equal( GameController.kMinY, fish.transform.position.y );
	}

	[Fact]
	public void ADashCarriesTheFishAndTheCameraAhead()
	{
		PlayerFishController fish = StartFish();
		Game.Frames( 1, "Button1" );
		Assert.True( fish.isDashing );
		Game.Frames( 20 );
		// The dash ends within 20 frames, 0.5 to 1.2 units past the start at -4.
		Assert.False( fish.isDashing );
		Assert.InRange( fish.transform.position.x, -3.5f, -2.8f );
		Assert.Equal( fish.transform.position.x + 4, Camera.mainCamera.transform.position.x, 3 );
	}

	[Fact]
	public void ABarrelOnScreenFallsAndOneThatTouchesTheFishExplodesAndTheGameResets()
	{
		PlayerFishController fish = StartFish();
		Barrell barrell = Game.Find< Barrell >();
		Game.Frames( 20, "Right" );
		Assert.True( barrell.transform.position.y < 10 );

		// The overlap is picked up by the next frame's trigger check.
		barrell.transform.position = fish.transform.position;
		Game.Frames( 1 );
		Assert.False( fish.isAlive );
		Assert.Equal( "Fish_Die", fish.GetComponent< tk2dAnimatedSprite >().clipName );
		Assert.Equal( "Explode", barrell.GetComponent< tk2dAnimatedSprite >().clipName );
		Game.Frames( 30 );
		// Object's == treats a destroyed object as null.
		Assert.True( barrell == null );

		Game.Frames( 100 );
		Assert.True( fish.isAlive );
		Assert.Equal( new Vector3( -4, 0, 1 ), fish.transform.position );
		Assert.Equal( "Fish_Swim", fish.GetComponent< tk2dAnimatedSprite >().clipName );
	}

	[Fact]
	public void ASquidMovesOnceOnScreen()
	{
		PlayerFishController fish = StartFish();
		Transform squid = Game.Find( "Squid1" ).transform;
		Game.Frames( 20 );
		Assert.Equal( 4f, squid.position.y );

		// At x 12 the camera follows the fish, bringing the squid into view.
		fish.transform.position = new Vector3( 12, 0, 1 );
		Game.Frames( 20 );
		Assert.True( squid.position.y < 4f );
	}

	[Fact]
	public void PassingTheRightSideResetsTheGame()
	{
		PlayerFishController fish = StartFish();
		Game.Find< GameController >().fRightSideComplete = -3.55f;
		// Five frames at 0.1 take the fish from -4 to -3.5, past -3.55.
		Game.Frames( 5, "Right" );
		Assert.Equal( new Vector3( -4, 0, 1 ), fish.transform.position );
	}

	[Fact]
	public void FallingBehindTheCameraLoadsFishCrash()
	{
		StartFish();
		Game.Frames( 100, "Left" );
		// The first 100 frames behind the camera are not yet enough to crash.
		Assert.Equal( "Fish", Game.Level );
		Game.Frames( 100, "Left" );
		Assert.Equal( "FishCrash", Game.Level );
	}
}
