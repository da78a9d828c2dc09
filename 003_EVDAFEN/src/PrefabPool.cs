using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// Pool of prefab instances that are hidden instead of destroyed. By default the pool starts
	/// empty and deactivates instances on recycle.
	/// </summary>
	public sealed class PrefabPool : IPool<Component> {
		public enum RecyclingStrategy{
			/// Move the instance off-screen, then store it in the pool
			SetAside,
			/// Deactivate the gameObject and store it in the pool
			Deactivate,
			/// Do nothing but store the object in the pool
			DoNothing
		}
		
		public PrefabPool(Component pPrefab) 
			: this(pPrefab, 0)
		{ }
		
		public PrefabPool(Component pPrefab, int pInitialCount) 
			: this(pPrefab, pInitialCount, RecyclingStrategy.Deactivate)
		{ }

		public PrefabPool(Component pPrefab, int pInitialCount, RecyclingStrategy pRecyclingStrategy)
		{
			if(pPrefab == null) {
				throw new System.ArgumentNullException("pPrefab");
			}
			// Both fields must be set before the underlying pool is built, because its prefill
			// calls MakePrefab, which reads them.
			_prefab = pPrefab;
			_recyclingStrategy = pRecyclingStrategy;
			
			_underlyingPool = new Pool<Component>(MakePrefab, pInitialCount);
		}
		
		private Component MakePrefab(){
			Component component = (Component)Object.Instantiate(_prefab);
			// All instances share one container object named "PooledGeneric", whatever the prefab.
			component.transform.parent = PrefabPoolContainer.Get("PooledGeneric").transform;
			// New instances are cleaned up like recycled ones, so Take always starts from the same
			// hidden state.
			CleanUpPrefab(component);
			return component;
		}
		
		/// Takes an instance of Component from the pool. When the instance is no longer used, 
		/// it is returned to the pool to be used again later, so it is never destroyed.
		public Component Take()
		{
			Component component = _underlyingPool.Take();

			if (component != null)
			{
				// Undoes CleanUpPrefab. The renderer is enabled for every strategy, which undoes
				// SetAside's hiding as well.
				if (_recyclingStrategy == RecyclingStrategy.Deactivate) { component.gameObject.SetActive(true); }
				if (component.renderer != null) { component.renderer.enabled = true; }
			}

			return component;
		}

		/// Recycles an object and puts it back in the pool (it is never destroyed).
		public void Recycle(Component pObject){
			CleanUpPrefab(pObject);
			_underlyingPool.Recycle(pObject);
		}


		/// 'Cleans up' (puts it back in its original state, so it can be reused) a prefab;
		/// puts it off screen or disables it accordingly to _recyclingStrategy
		private void CleanUpPrefab(Component pObject){
			switch(_recyclingStrategy){
				case RecyclingStrategy.SetAside:
					// SetAside keeps the object active but moves it to x = 2345 and hides its
					// renderer.
					pObject.transform.position = new Vector3(2345, 0, 0);

					if (pObject.renderer != null) { pObject.renderer.enabled = false; }
					
					break;
				case RecyclingStrategy.Deactivate:
					pObject.gameObject.SetActive(false);
					break;
				case RecyclingStrategy.DoNothing:
					break;
			}
		}

		/// Gets the balance of the pool; how many objects have been taken - how many have been recycled.
		public int Balance{
			get { return _underlyingPool.Balance; }
		}

		/// Gets the count of elements in the pool that are immight immediately be taken via 'Take()'
		public int Count {
			get { return _underlyingPool.Count; }
		}
		
		/// Gets whether the pool is empty
		public bool IsEmpty {
			get { return _underlyingPool.IsEmpty; }
		}
		
		/// Gets whether the pool can be taken from; if this is false and there are no free objects in the pool, it will return null. Otherwise, it will create and return a new object via the constructor.
		public bool CanTake {
			get { return _underlyingPool.CanTake; }
		}
		
		private Component _prefab;
		private RecyclingStrategy _recyclingStrategy;
		private IPool<Component> _underlyingPool;
	}
	
	/// Helper class; holds references to naturally 'organizing' gameObjects to prefabPools
	static class PrefabPoolContainer {
		public static GameObject Get(string pName){
			GameObject go = null;
			
			// The go == null test uses Unity's equality, which is true for a destroyed GameObject.
			// A destroyed container is therefore recreated under the same name.
			if (!_activeContainers.TryGetValue(pName, out go) || go == null){ 
				go = new GameObject(pName);
				_activeContainers[pName] = go;
			}
			
			return go;				
		}
		
		private static Dictionary<string, GameObject> _activeContainers = new Dictionary<string, GameObject>();
	}
}
