// Stands in for 2D Toolkit's sprite animation data: a library of clips (an asset), each clip a list of
// frames shown at fps frames a second, looping or once; a frame names a sprite and may carry event text.
using UnityEngine;

public class tk2dSpriteAnimation : ScriptableObject
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	/// <summary>
	/// Text handed to the animation event handler when the frame is shown; empty means no event.
	/// </summary>
	public string eventInfo = "";
}
