// Stands in for 2D Toolkit's tk2dTextMesh: a text line with character spacing and scale. Nothing is
// drawn, so there is no mesh to rebuild: text, Spacing and scale read back as they were set, and
// Commit has nothing left to apply.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] private string _text = "";
	[SerializeField] private float _spacing;
	[SerializeField] private Vector3 _scale = Vector3.one;

	public string text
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

	public float Spacing
	{
		get
		{
			return _spacing;
		}
		set
		{
			_spacing = value;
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

	public void Commit()
	{
	}
}
