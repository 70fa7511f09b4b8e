/*
 * Holds one tile's kind and keeps its animated sprite in step with it. Setting Type stores the
 * value and replays the matching clip. SetRandomly picks only from the kinds listed before
 * NUMTYPES, so it never yields Empty or Destroying.
 */
using UnityEngine;

public class ColumnTile : MonoBehaviour 
{
	public enum TileType
	{
		Blob = 0,
		Hand,
		Moblin,
		Octoroc,
		Skeleton,
		/// <summary>
		/// Counts the kinds that can be picked at random. Values after it are special states.
		/// </summary>
		NUMTYPES,
		Empty,
		Destroying,
	}
	
	protected TileType curType;
	
	public TileType Type 
	{ 
		get { return curType; } 
		set
		{
			curType = value;
			UpdateImageForType();
		}
	}
	
	public tk2dAnimatedSprite image;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void SetRandomly()
	{
		// The int overload of Random.Range excludes its upper bound, so with NUMTYPES at 5 this
		// yields 0 to 4, which is Blob through Skeleton.
		Type = (TileType)Random.Range(0, (int)TileType.NUMTYPES);
	}
	
	protected void UpdateImageForType()
	{
		string animation = string.Empty;
		bool oneShot = false;
		
		switch(curType)
		{
		case TileType.Blob:
			animation = "Blob";
			break;
		case TileType.Hand:
			animation = "Hand";
			break;
		case TileType.Moblin:
			animation = "Moblin";
			break;
		case TileType.Octoroc:
			animation = "Octoroc";
			break;
		case TileType.Skeleton:
			animation = "Skeleton";
			break;
		case TileType.Destroying:
			animation = "Explode";
			oneShot = true;
			break;
		// NUMTYPES and Empty both end up here and show the "Empty" clip.
		default:
			animation = "Empty";
			break;
		}
		
		if (oneShot)
			image.Play(animation);
		else
			image.Play(animation);
	}
}
