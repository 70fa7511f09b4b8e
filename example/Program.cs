// The start: does the engine's part. It builds each level as the code loads it, runs a frame for each line of
// standard input (the keys held in it, and xN to hold them N frames; "show" prints the screen) and prints what
// the camera would show.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
	private static readonly string[] kKeys = { "Left", "Right", "Up", "Down", "Button1", "Button2", "Reset", "C" };

	public static void Main( string[] args )
	{
		Engine.BuildLevel = level =>
		{
			Console.WriteLine( "-- loads " + level );
			Levels.Build( level );
		};
		Engine.Play( args.Length > 0 ? args[ 0 ] : "MainMenu" );

		string line;
		while( ( line = Console.ReadLine() ) != null )
		{
			if( line.Trim() == "show" )
			{
				PrintScreen();
				continue;
			}

			List< string > keysHeld = new List< string >();
			int numFrames = 1;
			foreach( string word in line.Split( ' ', StringSplitOptions.RemoveEmptyEntries ) )
			{
				int repeat;
				if( word.StartsWith( "x" ) && int.TryParse( word.Substring( 1 ), out repeat ) )
				{
					numFrames = repeat;
				}
				else if( Array.IndexOf( kKeys, word ) >= 0 )
				{
					keysHeld.Add( word );
				}
				else
				{
					Console.WriteLine( "-- not a key: " + word + " (keys: " + string.Join( " ", kKeys ) + ")" );
				}
			}
			for( int i = 0; i < numFrames; i++ )
			{
				Engine.RunFrame( keysHeld );
			}
		}
		PrintScreen();
	}

	// The level's name, then a line for each active object that draws: its name, position and what it shows
	private static void PrintScreen()
	{
		Console.WriteLine( "== " + Application.loadedLevelName + " at " + Time.time.ToString( "F2" ) + "s" );
		Camera cam = Camera.mainCamera;
		if( cam != null )
		{
			Console.WriteLine( "  camera " + cam.transform.position );
		}
		foreach( GameObject go in Engine.Scene )
		{
			string shows = Shows( go );
			if( go.active && shows != null )
			{
				Console.WriteLine( "  " + go.name + " " + go.transform.position + " " + shows );
			}
		}
	}

	private static string Shows( GameObject go )
	{
		tk2dTextMesh textMesh = go.GetComponent< tk2dTextMesh >();
		if( textMesh != null )
		{
			return "\"" + textMesh.drawnText + "\" " + textMesh.drawnColor;
		}
		tk2dSprite sprite = go.GetComponent< tk2dSprite >();
		if( sprite == null )
		{
			return null;
		}

		tk2dAnimatedSprite animated = sprite as tk2dAnimatedSprite;
		string shows = animated != null ? animated.clipName : sprite.spriteNames[ sprite.spriteId ];
		float turned = 0;
		for( Transform t = go.transform; t != null; t = t.parent )
		{
			turned += t.localRotation.eulerAngles.z;
		}
		if( turned % 360 != 0 )
		{
			shows += " turned " + turned % 360;
		}
		if( sprite.color.a < 1f )
		{
			shows += " alpha " + sprite.color.a.ToString( "F2" );
		}
		return shows;
	}
}
