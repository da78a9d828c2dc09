/*
 * Moves this object to the world origin once, when it starts.
 */
using UnityEngine;

public class HudCamera : MonoBehaviour {
	
	void Start () {
		transform.position = Vector3.zero;
	}
}
