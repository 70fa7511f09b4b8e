// Stand-in of 2D Toolkit (tk2d), not its code: the sprite, animated sprite and text mesh that src/ calls. They draw
// nothing; the example prints what they show.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = new Color( 1f, 1f, 1f, 1f );
	// The names of the sprites in this sprite's collection, which the level fills
	public List< string > spriteNames = new List< string >();

	public int GetSpriteIdByName( string name )
	{
		return spriteNames.IndexOf( name );
	}
}

public class tk2dSpriteAnimationClip
{
	public string name;
	// How long it plays before it ends; 0 loops
	public float seconds;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate( tk2dAnimatedSprite sprite, int clipId );
	public AnimationCompleteDelegate animationCompleteDelegate;

	// The clips that end, which the level fills; any other clip loops
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[ 0 ];
	// The clip playing, readable for the screen
	public string clipName = "";

	private int clipId = -1;
	private float clipEndTime = -1f;

	public void Play( string name )
	{
		clipName = name;
		clipId = Array.FindIndex( clips, clip => clip.name == name );
		clipEndTime = clipId >= 0 && clips[ clipId ].seconds > 0 ? Time.time + clips[ clipId ].seconds : -1f;
	}

	// The delegate is called once when a played clip ends
	private void Update()
	{
		if( clipEndTime >= 0 && Time.time >= clipEndTime )
		{
			clipEndTime = -1f;
			if( animationCompleteDelegate != null )
			{
				animationCompleteDelegate( this, clipId );
			}
		}
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = new Color( 1f, 1f, 1f, 1f );
	// What is drawn: the text and colour at the last Commit
	public string drawnText = "";
	public Color drawnColor = new Color( 1f, 1f, 1f, 1f );

	public void Commit()
	{
		drawnText = text;
		drawnColor = color;
	}
}
