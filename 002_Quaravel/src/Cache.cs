/*
 * Keyed store whose entries each carry an expiry time, checked against DateTime.Now on lookup. Has
 * and TryGet remove an expired entry when they meet it and report a miss, so expired entries stay
 * stored until looked up, overwritten or cleared. Enumeration yields every stored value, expired
 * ones included.
 */
using System;
using System.Collections.Generic;

namespace Quaravel {
	// string as default for backwards compatibility
	internal class Cache<TValue> : Cache<TValue, string> {}
	
	internal class Cache<TValue, TKey> : IEnumerable<TValue> {
		Dictionary<TKey, CacheEntry> _cacheEntries = new Dictionary<TKey, CacheEntry> ();
		
		public bool Has (TKey key) {
			CacheEntry entry;
			if (_cacheEntries.TryGetValue (key, out entry)) {
				if (entry.HasExpired) {
					_cacheEntries.Remove (key);
				} else {
					return true;
				}
			}
			
			return false;
		}

		public TValue Get (TKey key) {
			TValue value;
			// A missing or expired key yields default(TValue), so a stored default value looks the
			// same as a miss; TryGet tells them apart.
			if (!TryGet (key, out value)) {
				value = default (TValue);
			}
			return value;
		}

		public bool TryGet (TKey key, out TValue outValue) {
			CacheEntry entry;
			if (_cacheEntries.TryGetValue (key, out entry)) {
				if (entry.HasExpired) {
					_cacheEntries.Remove (key);
				} else {
					outValue = entry.Value;
					return true;
				}
			}

			outValue = default (TValue);
			return false;
		}

		public void Clear () {
			_cacheEntries.Clear ();
		}

		public void Update (TKey key, TValue value) {
			// Default cache length = one year
			Update (key, value, DateTime.Now + TimeSpan.FromDays (365));
		}

		public void Update (TKey key, TValue value, DateTime expiresAt) {
			// Assigning through the indexer replaces any entry for the key, resetting its expiry.
			_cacheEntries [key] = new CacheEntry {
				Value = value,
				ExpiresAt = expiresAt
			};
		}
		
		public IEnumerator<TValue> GetEnumerator () {
			foreach (CacheEntry entry in _cacheEntries.Values) {
				yield return entry.Value;
			}
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () {
			foreach (CacheEntry entry in _cacheEntries.Values) {
				yield return entry.Value;
			}
		}
		
		private class CacheEntry {
			public TValue Value;
			public DateTime ExpiresAt;

			public bool HasExpired {
				get {
					// Using >= makes an entry expire at the exact instant ExpiresAt is reached.
					return DateTime.Now >= ExpiresAt;
				}
			}
		}
	} // class
} // ns
