using UnityEngine;

public class BarrellManager : MonoBehaviour 
{	
	protected const float kTimeThrowMinStart = 2.0f;
	protected const float kTimeThrowMaxStart = 8.0f;
	
	public GameObject prefabBarrellObject;
	
	protected GameObject playerFish;
	protected float nextThrowTime = -1.0f;
	
	/// <summary>
	/// Looked up by the GameController tag on every access; returns null if no object has that tag.
	/// </summary>
	public static BarrellManager Instance 
	{ 
		get 
		{ 
			GameObject gameControllerObj = GameObject.FindGameObjectWithTag(GameController.kTag);
			
			if (gameControllerObj != null)
			{
				return gameControllerObj.GetComponent<BarrellManager>(); 
			}
			else
			{
				return null;
			}
		} 
	}
	
	void Start () 
	{
		playerFish = GameObject.FindGameObjectWithTag(PlayerFishController.kTag);
	}
	
	void Update () 
	{
		// After Stop clears playerFish, no more barrels are thrown.
		if (playerFish != null && Time.time > nextThrowTime)
		{
			ThrowNewBarrell();
			GenerateNextThrowTime();
		}
	}
	
	public void Stop()
	{
		playerFish = null;
	}
	
	protected void ThrowNewBarrell()
	{
		Barrell barrell = GetBarrell();
		
		float fallSpeed = Random.Range(-0.5f, -3.0f);
		barrell.fallSpeed = Mathf.Max(fallSpeed, -12.0f);
		
		Vector3 pos = playerFish.transform.position;
		pos.y = 10.0f; // NOTE: Must match camera height!
		// Spawns 0 to 16 units to the right of the fish.
		pos.x += Random.Range(0, 16.0f);
		
		barrell.transform.position = pos;
		barrell.Reset();
	}
	
	protected void GenerateNextThrowTime()
	{
		// Speed this up, based on X position.  Could make it a curve or exception, but this is a simpler equation.
		float curPosX = playerFish.transform.position.x;
		// At x = 200 the window shifts down by 1 s, from 2–8 s to 1–7 s.
		float speedUpBasedOnPos = curPosX / 200.0f; // Determined from experimentation for a reasonable value!
		
		// Generate the next time
		float nextThrow = Random.Range(kTimeThrowMinStart - speedUpBasedOnPos, kTimeThrowMaxStart - speedUpBasedOnPos);
		// Past x = 400 the lower bound goes negative; this floor keeps throws at least 0.15 s
		// apart.
		nextThrow = Mathf.Max(nextThrow, 0.15f); // Min throw time limit
		nextThrowTime = Time.time + nextThrow;
	}
	
	protected Barrell GetBarrell()
	{
		Barrell barrell = null;
		
		GameObject barrellObj = (GameObject)GameObject.Instantiate(prefabBarrellObject);
		barrellObj.transform.parent = transform;
		barrellObj.transform.position = new Vector3();
		
		barrell = barrellObj.GetComponent<Barrell>();
		
		return barrell;
	}
}
