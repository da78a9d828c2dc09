/*
 * Spins its object about the Z axis at 7 degrees per second, times rotationScale.
 */
using UnityEngine;

public class MainMenuSpinner : MonoBehaviour {
	private float rotation;
	public float rotationScale = 1f;
	
	void Update () {
		// The angle accumulates without bound, and Update turns it into a rotation each frame.
		rotation -= 7 * Time.deltaTime;
		transform.rotation = Quaternion.AngleAxis(rotation * rotationScale, Vector3.forward);
	}
}
