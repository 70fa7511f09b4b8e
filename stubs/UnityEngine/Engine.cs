// Stand-in of the Unity engine (UnityEngine), not Unity's code: the host's hooks, the scene and the frame.
// A frame: Start of new behaviours, Update, coroutines, Start of behaviours made meanwhile, LateUpdate,
// triggers, visibility, deferred destroys, then a pending level load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float kFrameSeconds = 0.02f;
		private const int kSeed = 1;

		// The host builds the objects of a level by its name
		public static Action< string > BuildLevel;

		internal static List< GameObject > scene = new List< GameObject >();
		internal static List< GameObject > pendingDestroys = new List< GameObject >();
		internal static List< Coroutine > coroutines = new List< Coroutine >();
		internal static string pendingLevel;
		internal static int frameCount;
		internal static float levelStartTime;

		private static HashSet< Tuple< Collider, Collider > > touching = new HashSet< Tuple< Collider, Collider > >();
		private static Dictionary< Tuple< Type, string >, MethodInfo > messages = new Dictionary< Tuple< Type, string >, MethodInfo >();

		public static IEnumerable< GameObject > Scene
		{
			get { return scene; }
		}

		// Starts the game afresh at a level: time, keys and Random begin again
		public static void Play( string level )
		{
			frameCount = 0;
			Random.seed = kSeed;
			Input.Hold( new string[ 0 ] );
			Load( level );
		}

		public static void RunFrame( IEnumerable< string > keysHeld )
		{
			Input.Hold( keysHeld );
			frameCount++;

			StartNewBehaviours();
			foreach( MonoBehaviour behaviour in Behaviours() )
			{
				if( behaviour.started && behaviour.IsRunning )
				{
					Send( behaviour, "Update" );
				}
			}
			foreach( Coroutine running in coroutines.ToArray() )
			{
				if( coroutines.Contains( running ) && running.IsDue && !running.Step() )
				{
					coroutines.Remove( running );
				}
			}
			StartNewBehaviours();
			foreach( MonoBehaviour behaviour in Behaviours() )
			{
				if( behaviour.started && behaviour.IsRunning )
				{
					Send( behaviour, "LateUpdate" );
				}
			}
			Trigger();
			See();

			foreach( GameObject toDestroy in pendingDestroys.ToArray() )
			{
				DestroyNow( toDestroy );
			}
			pendingDestroys.Clear();
			if( pendingLevel != null )
			{
				Load( pendingLevel );
			}
		}

		// Takes an object and its children out of the scene: a prefab gets no messages and is not found by tag
		public static GameObject Prefab( GameObject toKeepAside )
		{
			scene.Remove( toKeepAside );
			foreach( Transform child in toKeepAside.transform.children )
			{
				Prefab( child.gameObject );
			}
			return toKeepAside;
		}

		internal static void DestroyNow( GameObject toDestroy )
		{
			if( toDestroy.destroyed )
			{
				return;
			}
			toDestroy.destroyed = true;
			foreach( Component part in toDestroy.components )
			{
				part.destroyed = true;
			}
			foreach( Transform child in toDestroy.transform.children.ToArray() )
			{
				DestroyNow( child.gameObject );
			}
			if( (object)toDestroy.transform.parentTransform != null )
			{
				toDestroy.transform.parentTransform.children.Remove( toDestroy.transform );
			}
			scene.Remove( toDestroy );
			coroutines.RemoveAll( running => running.owner.destroyed );
		}

		// Calls a message on a behaviour, when its class has that method
		internal static void Send( MonoBehaviour target, string message, params object[] args )
		{
			Tuple< Type, string > key = Tuple.Create( target.GetType(), message );
			MethodInfo method;
			if( !messages.TryGetValue( key, out method ) )
			{
				method = key.Item1.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
				messages[ key ] = method;
			}
			if( method != null )
			{
				method.Invoke( target, BindingFlags.DoNotWrapExceptions, null, args, null );
			}
		}

		// Calls a message on every behaviour of an object, disabled ones too
		internal static void SendToAll( GameObject target, string message, params object[] args )
		{
			foreach( MonoBehaviour behaviour in target.components.OfType< MonoBehaviour >().ToArray() )
			{
				Send( behaviour, message, args );
			}
		}

		internal static List< SphereCollider > Colliders()
		{
			return scene.Where( go => go.active ).SelectMany( go => go.components.OfType< SphereCollider >() ).ToList();
		}

		private static void Load( string level )
		{
			pendingLevel = null;
			foreach( GameObject toDestroy in scene.ToArray() )
			{
				DestroyNow( toDestroy );
			}
			pendingDestroys.Clear();
			coroutines.Clear();
			touching.Clear();
			levelStartTime = Time.time;
			Application.loadedLevelName = level;
			BuildLevel( level );
		}

		private static List< MonoBehaviour > Behaviours()
		{
			return scene.SelectMany( go => go.components.OfType< MonoBehaviour >() ).ToList();
		}

		// Start runs once for each behaviour before its first Update, also for those that a Start makes
		private static void StartNewBehaviours()
		{
			List< MonoBehaviour > toStart;
			while( ( toStart = Behaviours().FindAll( behaviour => !behaviour.started && behaviour.IsRunning ) ).Count > 0 )
			{
				foreach( MonoBehaviour behaviour in toStart )
				{
					behaviour.started = true;
					Send( behaviour, "Start" );
				}
			}
		}

		// Each object gets OnTriggerEnter once when two colliders begin to overlap
		private static void Trigger()
		{
			List< SphereCollider > colliders = Colliders();
			HashSet< Tuple< Collider, Collider > > nowTouching = new HashSet< Tuple< Collider, Collider > >();
			for( int i = 0; i < colliders.Count; i++ )
			{
				for( int j = i + 1; j < colliders.Count; j++ )
				{
					SphereCollider a = colliders[ i ];
					SphereCollider b = colliders[ j ];
					if( ( a.transform.position - b.transform.position ).magnitude >= a.radius + b.radius )
					{
						continue;
					}
					Tuple< Collider, Collider > pair = Tuple.Create< Collider, Collider >( a, b );
					nowTouching.Add( pair );
					if( !touching.Contains( pair ) )
					{
						SendToAll( a.gameObject, "OnTriggerEnter", b );
						SendToAll( b.gameObject, "OnTriggerEnter", a );
					}
				}
			}
			touching = nowTouching;
		}

		// An object that draws gets OnBecameVisible as it comes into the main camera's view, OnBecameInvisible as it leaves
		private static void See()
		{
			Camera cam = Camera.mainCamera;
			foreach( GameObject go in scene.ToArray() )
			{
				if( go.GetComponent< tk2dSprite >() == null && go.GetComponent< tk2dTextMesh >() == null )
				{
					continue;
				}
				bool inView = go.active && cam != null && cam.Sees( go.transform.position );
				if( inView != go.seen )
				{
					go.seen = inView;
					SendToAll( go, inView ? "OnBecameVisible" : "OnBecameInvisible" );
				}
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		private IEnumerator routine;
		private int dueFrame;
		private float dueTime;

		internal Coroutine( MonoBehaviour owner, IEnumerator routine )
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool IsDue
		{
			get { return Engine.frameCount >= dueFrame && Time.time >= dueTime; }
		}

		// Runs to the next yield: null goes on next frame, WaitForSeconds after that time; false once it ends
		internal bool Step()
		{
			if( !routine.MoveNext() )
			{
				return false;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			dueFrame = Engine.frameCount + 1;
			dueTime = wait == null ? 0f : Time.time + wait.seconds;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds( float seconds )
		{
			this.seconds = seconds;
		}
	}
}
