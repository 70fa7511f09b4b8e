/*
 * A falling hazard that stays disabled until it is first rendered, then moves along y by fallSpeed
 * each frame and is destroyed when it leaves view. Explode stops the fall, plays the explode clip
 * and destroys the object when the clip finishes. Reset clears the exploding flag and plays the
 * normal clip again.
 */
using UnityEngine;

public class Barrell : MonoBehaviour 
{
	public static string kTag = "Barrell";
	private const string kExplodeAnimation = "Explode";
	private const string kNormalAnimation = "Normal";
	private tk2dAnimatedSprite ourAnimation;
	
	// DATA
	public float fallSpeed;
	
	// BEHAVIOR
	private bool isExploding;
	
	void Start () 
	{	
		ourAnimation = gameObject.GetComponent<tk2dAnimatedSprite>();
	
		ourAnimation.Play(kNormalAnimation);
	
		// While disabled, Update does not run, so the barrel does not fall until OnBecameVisible
		// enables it.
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
		// A negative fallSpeed moves the barrel down. Magnitudes under 0.01 count as standing
		// still.
		if (!isExploding && Mathf.Abs(fallSpeed) > 0.01f)
		{
			float dist = Time.deltaTime * fallSpeed;
				
			Vector3 movedPos = transform.position;
			movedPos.y += dist;
				
			transform.position = movedPos;
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		Debug.Log("OnBarrell::OnTriggerEnter() - " + other.gameObject.name);
	}
	
	public void Explode()
	{
		isExploding = true;
		ourAnimation.Play(kExplodeAnimation);
		// ExplosionAnimationComplete removes this handler again before it destroys the object.
		ourAnimation.animationCompleteDelegate += ExplosionAnimationComplete;
	}
	
	public void Reset()
	{
		isExploding = false;
		
		// Reset can run before Start has fetched the sprite, so the sprite may still be null here.
		if (ourAnimation != null)
		{
			ourAnimation.Play(kNormalAnimation);
		}
	}
	
	protected void ExplosionAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		isExploding = false;
		ourAnimation.animationCompleteDelegate -= ExplosionAnimationComplete;
		
		Destroy(gameObject);
	}
}
