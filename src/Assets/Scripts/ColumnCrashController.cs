/*
 * Shows one of two planes at a time and swaps them every flipSpeedSecs seconds. planeA can be
 * moved with the horizontal and vertical axes, and the Reset button loads the main menu scene.
 */
using UnityEngine;

public class ColumnCrashController : MonoBehaviour {
    public GameObject planeA;
    public GameObject planeB;
    public float flipSpeedSecs;
    public float moveSpeed;

    /// <summary>
    /// Set to the current time in Start, so the first swap happens flipSpeedSecs after the scene
    /// begins.
    /// </summary>
    protected float lastFlipTimestamp = -1;

	private void Start () {
        planeA.SetActiveRecursively(true);
        planeB.SetActiveRecursively(false);
        lastFlipTimestamp = Time.time;
	}
	
	private void Update () {

        if (Time.time - lastFlipTimestamp > flipSpeedSecs) {
            // The choice depends only on planeA's active flag; planeB is always set to the
            // opposite state.
            if (planeA.gameObject.active) {
                planeA.SetActiveRecursively(false);
                planeB.SetActiveRecursively(true);
            } else {
                planeA.SetActiveRecursively(true);
                planeB.SetActiveRecursively(false);
            }

            lastFlipTimestamp = Time.time;
        }


        // Adjust position
        float xMod = Input.GetAxis("Horizontal");
        // Axis values between -0.1 and 0.1 are ignored. Only planeA is moved, scaled by deltaTime,
        // so moveSpeed is in units per second.
        if (xMod > 0.1f || xMod < -0.1f) {
            Vector3 newPos = planeA.gameObject.transform.position;
            newPos.x += xMod * moveSpeed * Time.deltaTime;
            planeA.transform.position = newPos;
        }

        float yMod = Input.GetAxis("Vertical");
        if (yMod > 0.1f || yMod < -0.1f) {
            Vector3 newPos = planeA.gameObject.transform.position;
            newPos.y += moveSpeed * yMod * Time.deltaTime;
            planeA.transform.position = newPos;
        }


        if (Input.GetButtonDown("Reset")) {
            Application.LoadLevel("MainMenu");    
        }
	}
}
