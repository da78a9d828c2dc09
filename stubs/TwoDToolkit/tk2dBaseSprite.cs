// Stands in for 2D Toolkit's tk2dBaseSprite: shows one sprite of a sprite collection, chosen by id or by
// name, with a tint color and a scale. Nothing is drawn; CurrentSpriteName tells which sprite is shown.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] private tk2dSpriteCollectionData _collection;
	[SerializeField] private int _spriteId;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;

	public int spriteId
	{
		get
		{
			return _spriteId;
		}
		set
		{
			_spriteId = value;
		}
	}

	public Color color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
		}
	}

	public Vector3 scale
	{
		get
		{
			return _scale;
		}
		set
		{
			_scale = value;
		}
	}

	/// <summary>
	/// The name of the sprite shown, or null when the id is not in the collection (nothing shown).
	/// </summary>
	public string CurrentSpriteName
	{
		get
		{
			return _collection == null ? null : _collection.GetSpriteName(_spriteId);
		}
	}

	/// <summary>
	/// The id of the named sprite in this sprite's collection, or -1 when the collection has no such sprite.
	/// </summary>
	public int GetSpriteIdByName(string pName)
	{
		int id = _collection == null ? -1 : _collection.GetSpriteIdByName(pName);
		if (id < 0)
		{
			Debug.LogWarning("tk2d: no sprite named '" + pName + "' in the collection of " + name);
		}
		return id;
	}

	public void SetSprite(string pName)
	{
		spriteId = GetSpriteIdByName(pName);
	}

	public void SetSprite(tk2dSpriteCollectionData pCollection, int pSpriteId)
	{
		_collection = pCollection;
		spriteId = pSpriteId;
	}

	public void SetSprite(tk2dSpriteCollectionData pCollection, string pName)
	{
		_collection = pCollection;
		SetSprite(pName);
	}
}
