/*
 * A projectile that stays disabled until it becomes visible, then moves right at fireballFlySpeed
 * units per second. It is destroyed once it leaves view.
 */
using UnityEngine;

public class Fireball : MonoBehaviour 
{
	private const string kExplodeAnimation = "Explode";
	private const string kNormalAnimation = "Normal";
	
	private bool isExploding;
	private tk2dAnimatedSprite ourAnimation;
	
	public float fireballFlySpeed = 15.0f;
	public float InstantiationTime;
	public float LifeDuration = 2.0f;
	
	void Start () 
	{
		// Update does not run until the renderer first becomes visible.
		enabled = false;
	}
		
	void OnBecameVisible()
	{
		enabled = true;
	}
	
	void OnBecameInvisible()
	{
		enabled = false;
		
		Destroy(gameObject);
	}

	void Update () 
	{
		if (!isExploding)
		{
			float dist = Time.deltaTime * fireballFlySpeed;

			Vector3 movedPos = transform.position;
			// It moves along x only, so a negative speed would move it left.
			movedPos.x += dist;

			transform.position = movedPos;
		}
		
		if(InstantiationTime + LifeDuration < Time.timeSinceLevelLoad)
		{
			StopAllCoroutines();
		}
	}	
}
