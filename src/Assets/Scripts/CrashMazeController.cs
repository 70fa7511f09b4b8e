/*
 * Swaps which of two planes is active every flipSpeedSecs seconds. The Horizontal and Vertical
 * axes slide planeA around, and the Reset button returns to the main menu. Only planeA moves, and
 * the flip test reads planeA's active flag.
 */
using UnityEngine;

public class CrashMazeController : MonoBehaviour 
{	
	public GameObject planeA;
	public GameObject planeB;
	public float flipSpeedSecs;
	
	public float moveSpeed;
	
	protected float lastFlipTimestamp = -1.0f;
	
	void Start () 
	{
		planeA.SetActiveRecursively(true);
		planeB.SetActiveRecursively(false);
		lastFlipTimestamp = Time.time;
	}
	
	void Update () 
	{
		// The test is strictly greater-than, so with flipSpeedSecs at 0.5 the first flip comes on
		// the first frame more than half a second after Start.
		if (Time.time - lastFlipTimestamp > flipSpeedSecs)
		{
			// Should only be active / visible on one of the planes
			if (planeA.gameObject.active)
			{
				planeA.SetActiveRecursively(false);
				planeB.SetActiveRecursively(true);
			}
			else
			{
				planeA.SetActiveRecursively(true);
				planeB.SetActiveRecursively(false);
			}
			
			lastFlipTimestamp = Time.time;
		}
		
		float horizontal = Input.GetAxis("Horizontal");
		// Axis values between -0.1 and 0.1 count as a dead zone and are ignored.
		if (horizontal > 0.1f ||
			horizontal < -0.1f)
		{
			Vector3 startPos = planeA.gameObject.transform.position;
			// Multiplying by deltaTime makes moveSpeed a rate in units per second at full
			// deflection.
			startPos.x += horizontal * moveSpeed * Time.deltaTime;
			planeA.transform.position = startPos;
		}
		
		float vertical = Input.GetAxis("Vertical");
		if (vertical > 0.1f ||
			vertical < -0.1f)
		{
			Vector3 startPos = planeA.gameObject.transform.position;
			startPos.y += moveSpeed * vertical * Time.deltaTime;
			planeA.transform.position = startPos;
		}		
		
		if (Input.GetButtonDown("Reset"))
		{
			Application.LoadLevel("MainMenu");
		}
	}	
}
