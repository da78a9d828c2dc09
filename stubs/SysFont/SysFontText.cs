// Stands in for the SysFont plugin's SysFontText component: a text drawn with a system font (so any
// script shows). Nothing is drawn; Text reads back as it was set.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SysFontText : MonoBehaviour
{
	[SerializeField] private string _text = "";

	public string Text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
		}
	}
}
