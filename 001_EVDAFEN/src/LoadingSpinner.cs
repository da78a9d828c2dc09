using UnityEngine;

/// <summary>
/// Turns the object about its local Z axis in twelve 30-degree steps, one full turn per 1.75
/// seconds.
/// </summary>
public class LoadingSpinner : MonoBehaviour 
{
	private float _angle = 0;
	
	private void Update()
	{
		_angle += Time.deltaTime / 1.75f;
		
		// Snaps the angle to twelfths of a turn. For example, _angle 0.1 gives Floor(1.2)/12 =
		// 1/12, which is 30 degrees.
		float lAngle = Mathf.Floor(_angle * 12.0f) / 12.0f;
		
		transform.localRotation = Quaternion.AngleAxis(lAngle * 360.0f, Vector3.forward);
	}
}
