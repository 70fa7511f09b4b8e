// Stand-in of the Unity engine (UnityEngine), not Unity's code: the camera, sphere colliders, the sphere cast, and
// audio that plays nothing (a device stand-in).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The active camera tagged MainCamera
		public static Camera mainCamera
		{
			get
			{
				GameObject tagged = GameObject.FindGameObjectWithTag( "MainCamera" );
				return tagged == null ? null : tagged.GetComponent< Camera >();
			}
		}

		// A box of half-height orthographicSize and aspect 4:3 around the camera, edges included
		internal bool Sees( Vector3 point )
		{
			Vector3 offset = point - transform.position;
			return Math.Abs( offset.x ) <= orthographicSize * 4f / 3f && Math.Abs( offset.y ) <= orthographicSize;
		}
	}

	public class Collider : Component
	{
	}

	// A sphere of radius about the transform's position
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// The nearest collider that the swept sphere meets within distance, passing over those it overlaps at
		// the origin. A miss leaves the hit empty.
		public static bool SphereCast( Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance )
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach( SphereCollider other in Engine.Colliders() )
			{
				Vector3 toCenter = other.transform.position - origin;
				float reach = radius + other.radius;
				float along = toCenter.x * direction.x + toCenter.y * direction.y + toCenter.z * direction.z;
				float missBySquared = toCenter.x * toCenter.x + toCenter.y * toCenter.y + toCenter.z * toCenter.z - along * along;
				if( toCenter.magnitude < reach || along <= 0 || missBySquared > reach * reach )
				{
					continue;
				}
				float travelled = along - (float)Math.Sqrt( reach * reach - missBySquared );
				if( travelled <= distance )
				{
					// The contact point, on the other collider's surface
					float toSurface = other.radius / reach;
					distance = travelled;
					found = true;
					hitInfo.collider = other;
					hitInfo.point = other.transform.position + new Vector3( ( direction.x * travelled - toCenter.x ) * toSurface, ( direction.y * travelled - toCenter.y ) * toSurface, ( direction.z * travelled - toCenter.z ) * toSurface );
				}
			}
			return found;
		}
	}

	// A device stand-in: plays nothing
	public class AudioSource : Behaviour
	{
		public void PlayOneShot( AudioClip clip )
		{
		}
	}

	// A blank placeholder
	public class AudioClip : Object
	{
	}
}
