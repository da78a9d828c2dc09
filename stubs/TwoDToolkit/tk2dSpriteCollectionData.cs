// Stands in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection, here only the names of its
// sprites in id order (a sprite's id is its index). Loaded as an asset; nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : ScriptableObject
{
	public string[] spriteNames = new string[0];

	internal int GetSpriteIdByName(string pName)
	{
		return Array.IndexOf(spriteNames, pName);
	}

	internal string GetSpriteName(int pSpriteId)
	{
		if (pSpriteId < 0 || pSpriteId >= spriteNames.Length)
		{
			return null;
		}
		return spriteNames[pSpriteId];
	}
}
