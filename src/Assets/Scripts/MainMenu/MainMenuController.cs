/*
 * A three-item menu. The vertical axis moves a wrapping index from 0 to 2, which highlights one
 * label and shows only that item's parent object, and Button1 loads the scene for that index.
 * Holding the stick repeats the move every kHoldDelay seconds. Letting go resets the timer, so the
 * next press acts at once.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour 
{
	public tk2dTextMesh textColumns;
	public GameObject parentColumns;
	
	public tk2dTextMesh textFish;
	public GameObject parentFish;
	
	public tk2dTextMesh textPacman;
	public GameObject parentPacman;
		
	public Color colorSelected;
	public Color colorNotSelected;
	
	private const float kHoldDelay = 0.5f;
	
	private int curIndex;
	private float lastInputTimestamp = -1.0f;
	
	void Start ()
	{
		// Starting at 1 and calling MoveDown selects index 0 and applies the highlight colours in
		// the same step.
		curIndex = 1;
		MoveDown();
	}
	
	void Update () 
	{	
		float vertical = Input.GetAxisRaw("Vertical");
		// A negative vertical value calls MoveUp, which raises the index. A positive value calls
		// MoveDown, which lowers it.
		if (vertical < -0.1f &&
			Time.time - lastInputTimestamp > kHoldDelay)
		{
			MoveUp();
			lastInputTimestamp = Time.time;
		}
		else if(vertical > 0.1f &&
				Time.time - lastInputTimestamp > kHoldDelay) 
		{
			MoveDown();
			lastInputTimestamp = Time.time;		
		}
		else if(vertical < 0.1f &&
				vertical > -0.1f)
		{
			// With -1, the elapsed-time test passes on the next press, since Time.time minus -1 is
			// always over 0.5.
			lastInputTimestamp = -1.0f;
		}
		
		if (Input.GetButtonDown("Button1"))
		{
			SelectOption();
		}
	}
	
	protected void SelectOption()
	{
		switch(curIndex)
		{
		case 0:
			Application.LoadLevel("TitleScreenStack");
			break;
		case 1:
			Application.LoadLevel("FishTitle");
			break;
		case 2:
			Application.LoadLevel("MazeTitle");
			break;
		}
	}
	
	protected void MoveUp()
	{
		curIndex++;
		// Wraps from 2 to 0. MoveDown wraps from 0 to 2.
		if (curIndex >= 3)
		{
			curIndex = 0;
		}
		
		UpdateSelectedBasedOnIndex();
	}
	
	protected void MoveDown()
	{
		curIndex--;
		if (curIndex < 0)
		{
			curIndex = 2; // 2 is the max index!
		}
		
		UpdateSelectedBasedOnIndex();
	}
	
	protected void UpdateSelectedBasedOnIndex()
	{
		// All three items are cleared first, so only the one for curIndex ends up selected.
		SetColumnSelected(false);
		SetFishSelected(false);
		SetPacmanSelected(false);
		switch(curIndex)
		{
		case 0:
			SetColumnSelected(true);
			break;
		case 1:
			SetFishSelected(true);
			break;
		case 2:
			SetPacmanSelected(true);
			break;
		}
	}
	
	protected void SetColumnSelected(bool isSelected)
	{
		if (isSelected)
		{
			textColumns.color = colorSelected;
			parentColumns.gameObject.SetActiveRecursively(true);
		}
		else
		{
			textColumns.color = colorNotSelected;
			parentColumns.gameObject.SetActiveRecursively(false);
		}
		// Commit applies the new colour to the text mesh.
		textColumns.Commit();
	}
	
	protected void SetFishSelected(bool isSelected)
	{
		if (isSelected)
		{
			textFish.color = colorSelected;
			parentFish.gameObject.SetActiveRecursively(true);
		}
		else
		{
			textFish.color = colorNotSelected;
			parentFish.gameObject.SetActiveRecursively(false);
		}
		textFish.Commit();
	}
	
	protected void SetPacmanSelected(bool isSelected)
	{
		if (isSelected)
		{
			textPacman.color = colorSelected;
			parentPacman.gameObject.SetActiveRecursively(true);
		}
		else
		{
			textPacman.color = colorNotSelected;
			parentPacman.gameObject.SetActiveRecursively(false);
		}
		textPacman.Commit();
	}
}
