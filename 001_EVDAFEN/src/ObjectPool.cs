/*
 * Scene component that builds one pool per prefab listed in Entries, keyed by the prefab's runtime
 * type, and exposes itself through a static instance while enabled. Pooled entities are parked
 * under this object at a fixed off-screen point. Start also places a temporary camera at that
 * point and destroys it two frames later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

[AddComponentMenu("Gameplay/ObjectPool")]
// not quite a full fledged object pool, but a decent step forward to retrieve resurrectable but different objects
public class ObjectPool : MonoBehaviour
{
	[Serializable]
	public class ObjectPoolEntry
	{
		[SerializeField]
		public Entity Prefab;
		[SerializeField]
		public int Count;
	}
		
	public static ObjectPool instance { get; private set; }
	static Vector3 offscreen = new Vector3(0, 1000, 0);	
	public Dictionary<System.Type, Pool<Entity>> _pools;
    
   	public ObjectPoolEntry[] Entries;
	protected GameObject ContainerObject;
    private Transform _transform;


    void OnEnable()
	{
		instance = this;
        _transform = transform;
    }

	void OnDisable()
	{
		instance = null;
	}

	void Start()
	{
		_pools = new Dictionary<Type, Pool<Entity>>();
		foreach(var entry in Entries)
		{
			// Copied into a local so that each creator closure keeps its own prefab.
			Entity prefab = entry.Prefab;
			// Pools are keyed by the exact component type, so callers must use that same type and
			// not a base class. Two entries with the same type make Add throw.
			_pools.Add(entry.Prefab.GetType(), new Pool<Entity>(() => {
				var obj = Instantiate(prefab) as Entity;
			    obj.transform.parent = _transform;
			    obj.transform.position = offscreen;

			    return obj;
				
			}, entry.Count));
		}

		// remove those temporary cameras
		var tmpCameraGo = new GameObject("TmpCamera");
		var tmpCamera = tmpCameraGo.AddComponent<Camera>();
		tmpCamera.orthographic = true;
		tmpCamera.nearClipPlane = -100;
		tmpCamera.farClipPlane = 100f;
		tmpCamera.depth = -100;
		tmpCamera.transform.position = offscreen;
		tmpCamera.transform.rotation = Quaternion.Euler (45,0,0);

        StartCoroutine("RemoveTemporaryCamera", tmpCameraGo);
	}

	IEnumerator RemoveTemporaryCamera(GameObject pG)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Destroy(pG);
	}

	public T GetObjectForType<T>() where T : Entity
	{
		Pool<Entity> pool;
		var didFind = _pools.TryGetValue(typeof(T), out pool);
		if(didFind)
		{
			return pool.Take() as T;
		}

		Debug.Log("No pool of that type! " + typeof(T));
		return null;
	}
		
	public void PoolObject<T>(T pEntity) where T : Entity
	{
		Pool<Entity> pool;
		var didFind = _pools.TryGetValue(typeof(T), out pool);
		if(didFind)
		{
			pool.Recycle(pEntity);
		}
		else
		{
			Debug.Log("No pool of that type! " + typeof(T));	
		}

		// The entity is reparented and moved off-screen even when no pool matched, so it is hidden
		// but not stored.
		pEntity.transform.parent = _transform;
		pEntity.transform.position = offscreen;
	}
}
