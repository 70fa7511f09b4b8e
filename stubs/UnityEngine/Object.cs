// Stand-in of the Unity engine (UnityEngine), not Unity's code: a plain object model that holds only what
// src/ calls and what the example needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object equals null, as in the engine
		public static bool operator ==( Object a, Object b )
		{
			bool aIsNull = (object)a == null || a.destroyed;
			bool bIsNull = (object)b == null || b.destroyed;
			if( aIsNull || bIsNull )
			{
				return aIsNull && bIsNull;
			}
			return (object)a == (object)b;
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		public override bool Equals( object other )
		{
			return base.Equals( other );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// The object and its children go at the end of the frame
		public static void Destroy( Object toDestroy )
		{
			// This stub casts to GameObject, so passing a component throws InvalidCastException;
			// Unity's Destroy also accepts a single component and removes only it.
			Engine.pendingDestroys.Add( (GameObject)toDestroy );
		}

		public static void DestroyImmediate( Object toDestroy )
		{
			Engine.DestroyNow( (GameObject)toDestroy );
		}

		// Clones the original's whole hierarchy into the scene
		public static Object Instantiate( Object original )
		{
			GameObject source = original as GameObject ?? ( (Component)original ).gameObject;
			Dictionary< Object, Object > copies = new Dictionary< Object, Object >();
			CopyHierarchy( source, copies );
			foreach( Object copy in copies.Values )
			{
				PointAtCopies( copy, copies );
			}

			GameObject root = (GameObject)copies[ source ];
			root.name = source.name + "(Clone)";
			root.transform.parentTransform = null;
			foreach( Object copy in copies.Values )
			{
				if( copy is GameObject )
				{
					( (GameObject)copy ).seen = false;
					Engine.scene.Add( (GameObject)copy );
				}
			}
			foreach( Object copy in copies.Values )
			{
				if( copy is MonoBehaviour )
				{
					( (MonoBehaviour)copy ).started = false;
					Engine.Send( (MonoBehaviour)copy, "Awake" );
				}
			}
			return copies[ original ];
		}

		private static void CopyHierarchy( GameObject source, Dictionary< Object, Object > copies )
		{
			copies[ source ] = (Object)source.MemberwiseClone();
			foreach( Component part in source.components )
			{
				copies[ part ] = (Object)part.MemberwiseClone();
			}
			foreach( Transform child in source.transform.children )
			{
				CopyHierarchy( child.gameObject, copies );
			}
		}

		// Every field is copied; references into the original's hierarchy point at their copies, and List fields get new lists
		private static void PointAtCopies( Object copy, Dictionary< Object, Object > copies )
		{
			for( Type type = copy.GetType(); type != null; type = type.BaseType )
			{
				foreach( FieldInfo field in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					object value = field.GetValue( copy );
					if( value is Object )
					{
						field.SetValue( copy, CopyOf( value, copies ) );
					}
					else if( value is IList && !( value is Array ) )
					{
						IList newList = (IList)Activator.CreateInstance( value.GetType() );
						foreach( object item in (IList)value )
						{
							newList.Add( CopyOf( item, copies ) );
						}
						field.SetValue( copy, newList );
					}
				}
			}
		}

		private static object CopyOf( object value, Dictionary< Object, Object > copies )
		{
			Object copy;
			if( value is Object && copies.TryGetValue( (Object)value, out copy ) )
			{
				return copy;
			}
			return value;
		}
	}
}
