using UnityEngine;

/// <summary>
/// Component holding one private Vector3, _target, that is serialized for the Inspector.
/// </summary>
public class MoveIfQuaravelHidden : MonoBehaviour 
{
	[SerializeField]
	private Vector3 _target;
}
