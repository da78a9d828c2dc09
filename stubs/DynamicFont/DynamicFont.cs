// Stands in for the DynamicFont plugin's DynamicFont component: a text drawn with a font whose glyph
// texture is built for the text shown. Nothing is drawn; setting a new text rebuilds the glyphs, which
// raises FontRefreshed.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class DynamicFont : MonoBehaviour
{
	[SerializeField] private string _text = "";

	public event Action FontRefreshed;

	public string Text
	{
		get
		{
			return _text;
		}
		set
		{
			if (_text == value)
			{
				return;
			}
			_text = value;
			if (FontRefreshed != null)
			{
				FontRefreshed();
			}
		}
	}
}
