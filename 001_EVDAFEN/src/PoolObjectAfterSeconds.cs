/*
 * Hands its Entity back to ObjectPool once secondsToLive seconds of game time have passed since
 * Start. Objects without an Entity are left alone.
 */
using UnityEngine;

public class PoolObjectAfterSeconds : MonoBehaviour {

	public float secondsToLive = 1.0f;
	private float _started;
	private Entity _entity;
	
	void Start () {
		_started = Time.time;
		_entity = GetComponent<Entity>();
	}
	
	void Update () {
		if (_started + secondsToLive < Time.time && _entity != null)
			ObjectPool.instance.PoolObject(_entity);
	}
}
