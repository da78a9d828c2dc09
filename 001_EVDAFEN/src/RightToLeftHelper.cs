/*
 * Adjusts an object for right-to-left languages only. It can mirror a sprite's x scale and the
 * object's local x position, then places the object at that position plus a serialized offset.
 * When a DynamicFont sits on the same object, the placement is reapplied on every font refresh,
 * and OnDestroy unhooks that handler.
 */
using UnityEngine;
using EVDAFEN;

public class RightToLeftHelper : MonoBehaviour 
{
	[SerializeField]
	private Vector3 _offset = Vector3.zero;
	
	[SerializeField]
	private bool _flipSprite = false;
	
	[SerializeField]
	private bool _flipPosition = false;
	
	private DynamicFont dynFont;
	
	private Vector3 _position;
	
	void Start () 
	{
		if (!LocalizationManager.Instance.IsRightToLeftLanguage) return;
		
		dynFont = GetComponent<DynamicFont>();
		if (dynFont != null)
		{
			// The offset is set again on every font refresh, from the position Start left.
			dynFont.FontRefreshed += UpdateOffset;
		}
		
		if (_flipSprite)
		{
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			if (sprite != null) 
			{
				sprite.scale = new Vector3(-sprite.scale.x, sprite.scale.y, sprite.scale.z);
			} 
			else 
			{
				tk2dSlicedSprite slicedSprite = GetComponent<tk2dSlicedSprite>();
				if (slicedSprite != null)
				{
					slicedSprite.scale = new Vector3(-slicedSprite.scale.x, slicedSprite.scale.y, slicedSprite.scale.z);
				}
			}
		}
		
		if (_flipPosition)
		{
			transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		}
		
		// Saved after any mirroring so later refreshes keep the flipped x; for example, x 3
		// flipped to -3 with offset (1,0,0) ends at -2.
		_position = transform.localPosition;
		UpdateOffset();
	}
	
	void OnDestroy () 
	{
		if (dynFont != null)
		{
			dynFont.FontRefreshed -= UpdateOffset;
		}
	}
	
	void UpdateOffset () 
	{
		this.transform.localPosition = _position + _offset;
	}
}
