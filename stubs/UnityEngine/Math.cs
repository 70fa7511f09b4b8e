// Stand-in of the Unity engine (UnityEngine), not Unity's code: the vector, rotation, colour, maths and random
// members that src/ calls.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt( x * x + y * y + z * z ); }
		}

		public static Vector3 operator +( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static Vector3 operator -( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		}

		public void Scale( Vector3 scale )
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		// A vector too short to have a direction becomes zero
		public void Normalize()
		{
			float length = magnitude;
			this = length > 0.00001f ? new Vector3( x / length, y / length, z / length ) : new Vector3();
		}

		public override string ToString()
		{
			return string.Format( "({0:F1}, {1:F1}, {2:F1})", x, y, z );
		}
	}

	// It simply holds the angles, each in 0..360
	public struct Quaternion
	{
		private Vector3 angles;

		public static Quaternion identity
		{
			get { return new Quaternion(); }
		}

		public Vector3 eulerAngles
		{
			get { return angles; }
		}

		public static Quaternion Euler( float x, float y, float z )
		{
			Quaternion rotation = new Quaternion();
			rotation.angles = new Vector3( Wrap( x ), Wrap( y ), Wrap( z ) );
			return rotation;
		}

		public static Quaternion Euler( Vector3 euler )
		{
			return Euler( euler.x, euler.y, euler.z );
		}

		private static float Wrap( float angle )
		{
			angle %= 360f;
			return angle < 0 ? angle + 360f : angle;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString()
		{
			return string.Format( "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a );
		}
	}

	public static class Mathf
	{
		public static int FloorToInt( float f )
		{
			return (int)Math.Floor( f );
		}

		public static int RoundToInt( float f )
		{
			return (int)Math.Round( f );
		}

		public static int Abs( int value )
		{
			return Math.Abs( value );
		}

		public static float Abs( float value )
		{
			return Math.Abs( value );
		}

		public static int Max( int a, int b )
		{
			return Math.Max( a, b );
		}

		public static float Max( float a, float b )
		{
			return Math.Max( a, b );
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		// A test may set it; the engine sets a fixed one when a game starts, so a run with the same keys repeats
		public static int seed
		{
			set { generator = new System.Random( value ); }
		}

		// max is excluded
		public static int Range( int min, int max )
		{
			return generator.Next( min, max );
		}

		public static float Range( float min, float max )
		{
			return min + (float)generator.NextDouble() * ( max - min );
		}
	}
}
