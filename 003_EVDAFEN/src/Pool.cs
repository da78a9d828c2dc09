using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	/// <summary>
	/// Reusable objects kept in a list and handed out newest first. Balance counts takes minus
	/// recycles.
	/// </summary>
	public class Pool<T> : IPool<T> where T : class {

		public Pool(Func<T> pCreator, int pInitialCount = 0, bool pAllowTakingWhenEmpty = true){
			if(pCreator == null){
				throw new ArgumentNullException("pCreator");
			}
			if(pInitialCount < 0){
				throw new ArgumentOutOfRangeException("pInitialCount", "Initial count cannot be negative");
			}
			
			// Assigned before the prefill loop, which calls it.
			_creator = pCreator;
			_allowTakingWhenEmpty = pAllowTakingWhenEmpty;

			_balanceCounter = 0;
			
			// Capacity is set to the prefill count so the list does not grow while the initial
			// objects are created.
			_storage.Capacity = pInitialCount;
			while(_storage.Count < pInitialCount){
				_storage.Add(_creator());
			}
		}
		
		public int Balance {
			get {
				return _balanceCounter;
			}
		}
		
		/// Gets the count of elements in the pool that are immight immediately be taken via 'Take()'
		public int Count {
			get {
				return _storage.Count;
			}
		}
		
		/// Gets whether the pool is empty
		public bool IsEmpty {
			get {
				return Count == 0;
			}
		}
		
		/// Gets whether the pool can be taken from; if this is false and there are no free objects in the pool, it will return null. Otherwise, it will create and return a new object via the constructor.
		public bool CanTake {
			get {
				return _allowTakingWhenEmpty || !IsEmpty;
			}
		}
		
		/// Takes a free object from the pool, or null if no free objects are available and CanTake is false.
		public T Take(){
			if(IsEmpty){
				if(_allowTakingWhenEmpty){
					// Objects created on demand are counted too, so Balance reflects everything
					// handed out.
					_balanceCounter++;
					return _creator();
				}else{
					return null;
				}
			}else{
				// Taking from the end avoids shifting the list.
				int idx = _storage.Count-1;
				T ret = _storage[idx];
				_storage.RemoveAt(idx);
				_balanceCounter++;
				return ret;
			}
		}

		public void Recycle(T pObject) {
			_storage.Add(pObject);
			// Recycle does not check where the object came from, so recycling objects never taken
			// drives Balance below zero.
			_balanceCounter--;
		}

		private Func<T> _creator;
		private List<T> _storage = new List<T>();
		
		private bool _allowTakingWhenEmpty;
		
		private int _balanceCounter;
	}
}
