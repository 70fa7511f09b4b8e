// Stand-in of the Unity engine (UnityEngine), not Unity's code: input from the keys the host holds, time, levels
// and the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		C,
	}

	// Keys: Left, Right, Up, Down, Button1, Button2, Reset, C
	public static class Input
	{
		private static HashSet< string > held = new HashSet< string >();
		private static HashSet< string > heldBefore = new HashSet< string >();

		public static bool anyKey
		{
			get { return held.Count > 0; }
		}

		public static bool anyKeyDown
		{
			get { return held.Any( key => !heldBefore.Contains( key ) ); }
		}

		public static bool GetButtonDown( string buttonName )
		{
			return held.Contains( buttonName ) && !heldBefore.Contains( buttonName );
		}

		public static bool GetKey( KeyCode key )
		{
			return held.Contains( key.ToString() );
		}

		// -1, 0 or 1 from the arrows: Left and Down are -1
		public static float GetAxisRaw( string axisName )
		{
			bool horizontal = axisName == "Horizontal";
			return ( held.Contains( horizontal ? "Right" : "Up" ) ? 1f : 0f ) - ( held.Contains( horizontal ? "Left" : "Down" ) ? 1f : 0f );
		}

		public static float GetAxis( string axisName )
		{
			return GetAxisRaw( axisName );
		}

		internal static void Hold( IEnumerable< string > keysHeld )
		{
			heldBefore = held;
			held = new HashSet< string >( keysHeld );
		}
	}

	// A fixed step a frame
	public static class Time
	{
		public static float time
		{
			get { return (float)( Engine.frameCount * (double)Engine.kFrameSeconds ); }
		}

		public static float deltaTime
		{
			get { return Engine.kFrameSeconds; }
		}

		public static float timeSinceLevelLoad
		{
			get { return time - Engine.levelStartTime; }
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		// The level loads at the end of the frame
		public static void LoadLevel( string levelName )
		{
			Engine.pendingLevel = levelName;
		}
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			Console.WriteLine( message );
		}
	}
}
