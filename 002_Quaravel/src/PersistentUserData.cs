using System.Collections.Generic;
using EVDAFEN;

namespace Quaravel
{
	/// <summary>
	/// Data kept on the device for one game user (or for the anonymous user, whose identifier is
	/// empty), in its own persistent store. The game's custom data lives under "Custom." keys
	/// beside the SDK's own keys.
	/// </summary>
	public class PersistentUserData
	{
		private const string StoreIdPrefix = "SoldeNo.UserData";
		private const string CustomDataKeyPrefix = "Custom.";

		private string _gameUniqueIdentifier;
		private PersistentStore _storage;

		public PersistentUserData() : this(string.Empty)
		{
		}

		public PersistentUserData(string pGameUniqueIdentifier)
		{
			_gameUniqueIdentifier = pGameUniqueIdentifier ?? string.Empty;
			_storage = PersistentStore.GetInstance(IsAnonymous ? StoreIdPrefix : StoreIdPrefix + "." + _gameUniqueIdentifier);
		}

		public string GameUniqueIdentifier
		{
			get { return _gameUniqueIdentifier; }
		}

		public bool IsAnonymous
		{
			get { return _gameUniqueIdentifier.Length == 0; }
		}

		public PersistentStore Storage
		{
			get { return _storage; }
		}

		/// <summary>
		/// Copies every value of the other user's store into this one.
		/// </summary>
		public void CopyDataFrom(PersistentUserData pOther)
		{
			foreach (string key in pOther.Storage.Keys)
			{
				object value = pOther.Storage.Get(key);
				if (value is string)
				{
					_storage.Set(key, (string)value);
				}
				else if (value is int)
				{
					_storage.Set(key, (int)value);
				}
				else if (value is float)
				{
					_storage.Set(key, (float)value);
				}
				else if (value is bool)
				{
					_storage.Set(key, (bool)value);
				}
			}
		}

		/// <summary>
		/// Removes every value, so the removal is saved with the store.
		/// </summary>
		public void Clear()
		{
			foreach (string key in new List<string>(_storage.Keys))
			{
				_storage.Remove(key);
			}
		}

		public void StoreCustomData(string pKey, string pValue)
		{
			_storage.Set(CustomDataKeyPrefix + pKey, pValue);
		}

		public void StoreCustomData(string pKey, int pValue)
		{
			_storage.Set(CustomDataKeyPrefix + pKey, pValue);
		}

		public void StoreCustomData(string pKey, float pValue)
		{
			_storage.Set(CustomDataKeyPrefix + pKey, pValue);
		}

		public bool HasCustomData(string pKey)
		{
			return _storage.Has(CustomDataKeyPrefix + pKey);
		}

		/// <summary>
		/// Null when the key is missing or holds a value of another type; the same holds for the
		/// integer and float getters.
		/// </summary>
		public string GetCustomData(string pKey)
		{
			return _storage.Get(CustomDataKeyPrefix + pKey) as string;
		}

		public int? GetCustomInteger(string pKey)
		{
			return _storage.Get(CustomDataKeyPrefix + pKey) as int?;
		}

		public float? GetCustomFloat(string pKey)
		{
			return _storage.Get(CustomDataKeyPrefix + pKey) as float?;
		}

		public void DeleteCustomData(string pKey)
		{
			_storage.Remove(CustomDataKeyPrefix + pKey);
		}
	}
}
