/*
 * Moves the player fish each frame from input. The proposed position is corrected with sphere
 * casts against objects tagged Coral and clamped to the level's vertical limits before it is
 * applied. A dash adds speed that falls off linearly over dashDuration, and holding C spits a
 * fireball at most once per spitDuration. Touching a barrel or a squid kills the fish, runs a
 * blinking death coroutine and then has GameController reset the round, which calls ResetPlayer.
 */
using UnityEngine;
using System.Collections;

public class PlayerFishController : MonoBehaviour 
{
	public static string kTag = "Player";
	
	private const string kFishSwim = "Fish_Swim";
	private const string kFishDeath = "Fish_Die";
	private const float kFishDeathBlinkDuration = 2.0f;
	private const float kFishDeathBlinkSpeed = 5.0f;
	
	private tk2dAnimatedSprite spritePlayerAnimations;
	
	/// <summary>
	/// While false, Update and OnTriggerEnter return at once, so no input is handled until
	/// ResetPlayer sets it again.
	/// </summary>
	public bool isAlive = true;
	public float swimSpeed = 1.0f;
	public float dashSpeed = 8.0f;
	public float dashDuration = 0.2f;
	public bool isDashing = false;
	public float curDashSpeed = 0.0f;
	/// <summary>
	/// GameController reads this to place the camera during a dash.
	/// </summary>
	public float dashedDistance;
	public float dashStartPosX;
	
	private Vector3 moveVec;
	
	/// <summary>
	/// Tracks the furthest x the fish has reached. Starting at -100 means the first frame
	/// overwrites it.
	/// </summary>
	public float rightmostPosX = -100.0f;
	public float leftCameraOffset = 20.0f;
	
	public float spitDuration = 0.1f;
	public bool isSpitting;
	public float spitStart;
	
	private bool willCollide;
	private Vector3 nextPosition;
	
	private FireballManager fireballManager;
	
	void Start () 
	{
		spritePlayerAnimations = gameObject.GetComponent<tk2dAnimatedSprite>();
		
		fireballManager = FireballManager.Instance;
	}
	
	private void CheckForLockup()
	{
	}
	
	void Update () 
	{
		bool cameFromCameraCollision = false;
		
		if (!isAlive)
		{
			return;
		}
		
		CheckForLockup();
		
		
		// Every movement step below edits this copy. The transform is written only at the end,
		// after collision correction.
		nextPosition = transform.position;
		
		if (nextPosition.x > rightmostPosX)
		{
			rightmostPosX = nextPosition.x;
		}
		
		if (isDashing)
		{
			nextPosition.x += Time.deltaTime * curDashSpeed;
			dashedDistance += Time.deltaTime * curDashSpeed;
			// Speed falls linearly: with dashSpeed 8 and dashDuration 0.2 it drops 40 units per
			// second, so it goes from 8 to 1 in about 0.175 seconds and the dash ends.
			curDashSpeed -= (dashSpeed * Time.deltaTime / dashDuration);
			if (curDashSpeed <= 1.0f)
			{
				isDashing = false;
				dashedDistance = 0.0f;
				dashStartPosX = 0.0f;
			}
		}
		if(Input.GetKey(KeyCode.C))
		{
			

			// Once spitDuration has passed since the last spit the flag clears, so holding C spits
			// again every 0.1 seconds by default.
			if(spitStart + spitDuration < Time.timeSinceLevelLoad)
			{
				isSpitting = false;
			}
			if(!isSpitting)
			{
				isSpitting = true;
				spitStart = Time.timeSinceLevelLoad;
				fireballManager.SpewFireball(transform.position);		
			}
		}
		

		// If we're not dashing, see if they want to dash right
		float horizontal = Input.GetAxisRaw("Horizontal"); //I used GetAxisRaw because other wise the fish would slowly accelerate.
		// Swimming left or right is skipped during a dash; the dash step above has already moved
		// x.
		if (horizontal > 0.1f && !isDashing)
		{
			nextPosition.x += Time.deltaTime * swimSpeed;
		}
		else if(horizontal < -0.1f && !isDashing)
		{
			nextPosition.x -= Time.deltaTime * swimSpeed;
			// Left movement stops leftCameraOffset behind the camera's furthest x. For example, 20
			// behind a furthest x of 50 stops the fish at 30.
			if (nextPosition.x < (GameController.cameraRightmostX - leftCameraOffset))
			{
				nextPosition.x = GameController.cameraRightmostX - leftCameraOffset; 
				cameFromCameraCollision = true;
			}
		}
		float vertical = Input.GetAxisRaw("Vertical");
		if (vertical > 0.1f)
		{
			nextPosition.y += Time.deltaTime * swimSpeed;
		}
		else if(vertical < -0.1f)
		{
			nextPosition.y -= Time.deltaTime * swimSpeed;
		}

		// The dash starts moving the fish on the next frame, because the dash step above has
		// already run this frame.
		if (Input.GetButtonDown("Button1") && !isDashing)
		{
			isDashing = true;
			curDashSpeed = dashSpeed;
			dashStartPosX = transform.position.x;
		}
		
		if (Input.GetButtonDown("Reset"))
		{
			Application.LoadLevel("MainMenu");
		}
					
		float moveX = nextPosition.x - transform.position.x;
		Vector3 moveXVector = new Vector3(moveX, 0, 0);
		// Only the direction is kept. A zero move normalizes to the zero vector.
		moveXVector.Normalize();
		
		float moveY = nextPosition.y - transform.position.y;
		Vector3 moveYVector = new Vector3(0, moveY, 0);
		moveYVector.Normalize();
		
		willCollide = true;
		RaycastHit chunk1Hit, chunk2Hit, upHit, downHit;
		
		bool hitChunk1 = false;
		bool hitChunk2 = false;
		
		// Two casts along the x direction, with lengths of the absolute values of moveX + 0.63 and
		// moveX - 0.63, look for Coral. Each hit sets nextPosition 0.63 from the hit point on its
		// own side, and hits from both casts cancel the x move.
		if (Physics.SphereCast(transform.position, 0.31f, moveXVector, out chunk1Hit, Mathf.Abs(moveX + 0.63f)) && chunk1Hit.collider.gameObject.tag == "Coral")
		{
			hitChunk1 = true;
		}
		if (Physics.SphereCast(transform.position, 0.31f, moveXVector, out chunk2Hit, Mathf.Abs(moveX - 0.63f)) && chunk2Hit.collider.gameObject.tag == "Coral")
		{
			hitChunk2 = true;
		}
		//cast from the center of the fish to two rays, one crushing it against the top coral, one crushing it against the bottom coral.
		
		bool needMoveDown = false;
		bool needMoveUp = false;
		if (Physics.SphereCast(transform.position, 0.31f, moveYVector, out upHit, Mathf.Abs(moveY + 0.63f)) && upHit.collider.gameObject.tag == "Coral")
		{
			needMoveUp = true;
		}
		if (Physics.SphereCast(transform.position, 0.31f, moveYVector, out downHit, Mathf.Abs(moveY - 0.63f)) && downHit.collider.gameObject.tag == "Coral")
		{
			needMoveDown = true;		
		}
		
		// If both vertical casts hit Coral, the vertical move is cancelled. Otherwise the fish is
		// placed 0.63 units from the single hit point.
		if (needMoveDown && needMoveUp)
		{
			nextPosition.y = transform.position.y;
		}
		else if (needMoveDown)
		{
			nextPosition.y = downHit.point.y + 0.63f;
		}
		else if (needMoveUp)
		{
			nextPosition.y = upHit.point.y - 0.63f;
		}
		if (hitChunk1 && hitChunk2)
		{
			nextPosition.x = transform.position.x;
		}
		else if (hitChunk1)
		{
			nextPosition.x = chunk1Hit.point.x - 0.63f;
		}
		else if (hitChunk2)
		{
			nextPosition.x = chunk2Hit.point.x + 0.63f;
		}
		
		if (!cameFromCameraCollision)
		{
			willCollide = false;
		}
		
		// This clamp to GameController's -8 to 8 band runs after the coral correction, so it has
		// the final say.
		if (nextPosition.y < GameController.kMinY)
		{
			nextPosition.y = GameController.kMinY;
		}
		else if (nextPosition.y > GameController.kMaxY)
		{
			nextPosition.y = GameController.kMaxY;
		}
			
		if(nextPosition.magnitude > 0.01f)
		{
			transform.position = nextPosition;
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (!isAlive)
		{
			return;
		}
		// Touching the main camera's collider only marks the fish dead and does not start the
		// death coroutine.
		if (other.gameObject == Camera.mainCamera.gameObject)
		{
			isAlive = false;
		}
		if (other.gameObject.tag == Barrell.kTag || other.gameObject.tag == Squid.kTag)
		{
			isAlive = false;
			StartCoroutine(CoroutineFishDie());
			
			// Only barrels explode here; a squid is left as it is.
			if (other.gameObject.CompareTag(Barrell.kTag))
			{
				other.gameObject.GetComponent<Barrell>().Explode();
			}
		}
	}
	
	public void ResetPlayer(Vector3 startPos)
	{			
		isAlive = true;
		isDashing = false;
		
		transform.position = startPos;
		transform.localRotation = Quaternion.identity;
		
		spritePlayerAnimations.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		spritePlayerAnimations.Play(kFishSwim);
	}
	
	protected IEnumerator CoroutineFishDie()
	{
		spritePlayerAnimations.Play(kFishDeath);
		// Turns the fish upside down. ResetPlayer restores the identity rotation.
		transform.localRotation = Quaternion.Euler(0, 0, 180.0f);
		
		// Blink the player, for Mega Man style
		float blinkTotalStartTime = Time.time;
		
		bool isOn = true;
		// Alpha switches between 0 and 1 every 0.2 seconds for 2 seconds, about ten switches,
		// before the round resets.
		while (Time.time < blinkTotalStartTime + kFishDeathBlinkDuration)
		{
			yield return new WaitForSeconds(0.2f);
			
			if (isOn)
			{
				spritePlayerAnimations.color = new Color(1.0f,  1.0f,  1.0f,  0.0f);
			}
			else
			{
				spritePlayerAnimations.color = new Color(1.0f,  1.0f,  1.0f,  1.0f);
			}
			
			isOn = !isOn;
		}
		
		GameObject gcObject = GameObject.FindGameObjectWithTag(GameController.kTag);
		GameController gameController = gcObject.GetComponent<GameController>();
		// ResetGame calls ResetPlayer, which sets isAlive again and restores full alpha and the
		// swim clip.
		gameController.ResetGame();
	}
}
