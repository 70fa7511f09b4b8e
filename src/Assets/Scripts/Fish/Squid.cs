using UnityEngine;

public class Squid : MonoBehaviour 
{
	public enum SquidStates
	{
		Offscreen = 0,
		Sinking,
		Swimming,
	}
	
	public static string kTag = "Squid";
	
	private const string kStaticAnimation = "Static";
	private const string kSwimAnimation = "Swim";
	
	// DATA
	public float sinkSpeed;
	public float swimSpeed;
	
	// VISUALS
	private tk2dAnimatedSprite ourAnimation;
	
	private float changeStateY;
	private SquidStates curState;
	
	void Awake()
	{
	}
	
	void Start () 
	{
		// Update does nothing while Offscreen. Becoming visible switches the squid to Sinking.
		curState = SquidStates.Offscreen;
	
		ourAnimation = gameObject.GetComponent<tk2dAnimatedSprite>();
	}
		
	void OnBecameVisible()
	{
		enabled = true;
		ChangeState(SquidStates.Sinking);
	}
	
	void OnBecameInvisible()
	{
		enabled = false;
		curState = SquidStates.Offscreen;
	}
	
	void Update () 
	{
		if (curState == SquidStates.Offscreen)
		{
			return;
		}
	
		if (curState == SquidStates.Sinking)
		{
			// Sink the object
			float dist = Time.deltaTime * sinkSpeed;

			Vector3 movedPos = transform.position;
			movedPos.y += dist;

			transform.position = movedPos;
			
			if (movedPos.y < changeStateY)
			{
				ChangeState(SquidStates.Swimming);
			}
		}
		else if (curState == SquidStates.Swimming)
		{		
			// Rise the object
			float dist = Time.deltaTime * swimSpeed;

			Vector3 movedPos = transform.position;
			movedPos.y += dist;

			transform.position = movedPos;
			
			if (movedPos.y > changeStateY)
			{
				ChangeState(SquidStates.Sinking);
			}
		}
	}
	
	public void ChangeState(SquidStates newState)
	{
		curState = newState;
		
		if (curState == SquidStates.Swimming)
		{
			ourAnimation.Play(kSwimAnimation);
		}
		else
		{
			ourAnimation.Play(kStaticAnimation);
		}
		
		// Must run after curState is set, because the new target depends on the new state.
		DetermineChangeState();
	}
		
	/// <summary>
	/// Each target lies between the current y and a GameController bound, so the squid stays within
	/// kMinY to kMaxY. At y = 2, sinking picks a target in [-8, 2].
	/// </summary>
	protected void DetermineChangeState()
	{
		// Decide when to change state again
		if (curState == SquidStates.Sinking)
		{
			// Determine what min Y to go to before reversing back out and swimming up
			changeStateY = Random.Range(GameController.kMinY, transform.position.y);
		}
		else if (curState == SquidStates.Swimming)
		{
			// Determine what max Y to go to before swimming back down again
			changeStateY = Random.Range(transform.position.y, GameController.kMaxY);
		}
	}
}
