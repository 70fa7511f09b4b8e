// Stand-in of the Unity engine (UnityEngine), not Unity's code: the game object, its components and transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		/// <summary>
		/// Any string can be assigned as a tag in this stub, unlike Unity, which rejects a tag not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		// Unity 3: each object's own state; SetActiveRecursively sets the children too
		public bool active = true;
		public Transform transform;

		internal List< Component > components = new List< Component >();
		internal bool seen;

		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent< Transform >();
			Engine.scene.Add( this );
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public T AddComponent< T >() where T : Component, new()
		{
			T part = new T();
			part.owner = this;
			components.Add( part );
			if( part is MonoBehaviour )
			{
				// Awake is sent even when the object is inactive, unlike Unity, which delays it
				// until the object becomes active.
				Engine.Send( part as MonoBehaviour, "Awake" );
			}
			return part;
		}

		public T GetComponent< T >() where T : Component
		{
			foreach( Component part in components )
			{
				if( part is T )
				{
					return (T)part;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren< T >( bool includeInactive ) where T : Component
		{
			List< T > found = new List< T >();
			if( active || includeInactive )
			{
				foreach( Component part in components )
				{
					if( part is T )
					{
						found.Add( (T)part );
					}
				}
			}
			foreach( Transform child in transform.children )
			{
				found.AddRange( child.gameObject.GetComponentsInChildren< T >( includeInactive ) );
			}
			return found.ToArray();
		}

		public void SetActiveRecursively( bool state )
		{
			active = state;
			foreach( Transform child in transform.children )
			{
				child.gameObject.SetActiveRecursively( state );
			}
		}

		public bool CompareTag( string tagToCompare )
		{
			return tag == tagToCompare;
		}

		public static GameObject FindGameObjectWithTag( string tagToFind )
		{
			GameObject[] found = FindGameObjectsWithTag( tagToFind );
			return found.Length > 0 ? found[ 0 ] : null;
		}

		/// <summary>
		/// A tag that is not defined simply finds nothing here, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag( string tagToFind )
		{
			return Engine.scene.FindAll( go => go.active && go.tag == tagToFind ).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public string tag
		{
			get { return owner.tag; }
		}

		public override string name
		{
			get { return owner.name; }
		}

		public AudioSource audio
		{
			get { return GetComponent< AudioSource >(); }
		}

		public T GetComponent< T >() where T : Component
		{
			return owner.GetComponent< T >();
		}

		public T[] GetComponentsInChildren< T >( bool includeInactive ) where T : Component
		{
			return owner.GetComponentsInChildren< T >( includeInactive );
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		internal bool IsRunning
		{
			get { return enabled && owner.active && !destroyed; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs to the first yield at once
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			Coroutine running = new Coroutine( this, routine );
			if( running.Step() )
			{
				Engine.coroutines.Add( running );
			}
			return running;
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll( running => running.owner == this );
		}
	}

	// Position is the parent's position plus localPosition: rotation and scale do not compose in this stand-in
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3( 1, 1, 1 );

		internal Transform parentTransform;
		internal List< Transform > children = new List< Transform >();

		// Setting the parent keeps the world position
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				if( parentTransform != null )
				{
					parentTransform.children.Remove( this );
				}
				parentTransform = value;
				if( value != null )
				{
					value.children.Add( this );
				}
				position = worldPosition;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
	}
}
