using UnityEngine;

public class DestroyAfterSeconds : MonoBehaviour {
	
	private float _started;
	public float secondsToLive = 1.0f;
	
	// Use this for initialization
	void Start () {
		_started = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Uses scaled Time.time, so a zero timeScale delays destruction.
		if (_started + secondsToLive < Time.time) {
			Destroy(this.gameObject);
		}
	}
}
