using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one at a time
[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Loads a level the way the example does and runs frames with held keys
public static class Game
{
	public static string Level
	{
		// The name of the level last loaded, which is how the tests see a scene change.
		get { return Application.loadedLevelName; }
	}

	public static void Load( string level )
	{
		// Set before Play so the level is built by Levels.Build.
		Engine.BuildLevel = Levels.Build;
		Engine.Play( level );
	}

	public static void Frames( int numFrames, params string[] keysHeld )
	{
		for( int i = 0; i < numFrames; i++ )
		{
			Engine.RunFrame( keysHeld );
		}
	}

	public static GameObject Find( string name )
	{
		// First throws if nothing matches, so a missing object fails the test.
		return Engine.Scene.First( go => go.name == name );
	}

	public static T Find< T >() where T : Component
	{
		// The cast to object skips only components that are really absent.
		return Engine.Scene.Select( go => go.GetComponent< T >() ).First( found => (object)found != null );
	}
}
