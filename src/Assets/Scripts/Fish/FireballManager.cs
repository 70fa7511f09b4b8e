/*
 * Spawns fireballs from a prefab. SpewFireball instantiates one, activates its whole hierarchy,
 * sets its speed and places it at the given point. Instance looks up this component on the object
 * tagged with GameController's tag the first time it is read, then caches it.
 */
using UnityEngine;

public class FireballManager : MonoBehaviour 
{	
	public static string kTag = "Fireball";
	private const string kExplodeAnimation = "Explode";
	private const string kNormalAnimation = "Normal";
	private static FireballManager myInstance;
	public float flySpeed;
	/// <summary>
	/// This is static, so it holds only the most recently spawned fireball.
	/// </summary>
	public static Fireball fireball;
	protected GameObject playerFish;
	
	public GameObject prefabFireballObject;
	private tk2dAnimatedSprite ourAnimation;
	
	// Provide a static accessor
	public static FireballManager Instance
	{
		get
		{
			if (myInstance == null)
			{
				// Chaining GetComponent onto the lookup throws if no object carries the game
				// controller tag.
				myInstance = GameObject.FindGameObjectWithTag(GameController.kTag).GetComponent<FireballManager>();
			}
			return myInstance;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		playerFish = GameObject.FindGameObjectWithTag(PlayerFishController.kTag);	
	}
	
	public void SpewFireball(Vector3 startPos)
	{
		fireball = GetFireball();
		fireball.transform.position = startPos;
	}
	
	protected Fireball GetFireball()
	{
		Fireball fireball = null;
		
		GameObject fireballObj = (GameObject)GameObject.Instantiate(prefabFireballObject);
		fireballObj.transform.position = new Vector3();
		
		fireball = fireballObj.GetComponent<Fireball>();
		fireball.gameObject.SetActiveRecursively(true);
		// This replaces the prefab's speed, so every fireball spawned here moves at 20 units per
		// second.
		fireball.fireballFlySpeed = 20.0f;
		
		return fireball;
	}
}
