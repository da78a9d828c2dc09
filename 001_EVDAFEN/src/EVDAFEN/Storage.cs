using System.Globalization;
using UnityEngine;

namespace EVDAFEN
{
	/// <summary>
	/// The game's settings stores: persistent holds the player's settings (difficulty, calibration,
	/// vibration, boosters, avatar), settings the sound and music mutes. Both are kept across
	/// restarts.
	/// </summary>
	public static class Storage
	{
		public static readonly StorageUnit persistent = new StorageUnit("Storage.persistent");
		public static readonly StorageUnit settings = new StorageUnit("Storage.settings");
	}

	/// <summary>
	/// Named values on a PersistentStore. Each write is saved at once. With pOverwrite false a value
	/// already there is kept, so the call only seeds a default.
	/// </summary>
	public class StorageUnit
	{
		private PersistentStore _store;

		public StorageUnit(string pStoreId)
		{
			_store = PersistentStore.GetInstance(pStoreId);
		}

		public bool Has(string pKey)
		{
			return _store.Has(pKey);
		}

		public void Set(string pKey, bool pValue, bool pOverwrite)
		{
			if (pOverwrite || !Has(pKey))
			{
				_store.Set(pKey, pValue);
				_store.Save();
			}
		}

		public void Set(string pKey, int pValue, bool pOverwrite)
		{
			if (pOverwrite || !Has(pKey))
			{
				_store.Set(pKey, pValue);
				_store.Save();
			}
		}

		public void Set(string pKey, string pValue, bool pOverwrite)
		{
			if (pOverwrite || !Has(pKey))
			{
				_store.Set(pKey, pValue);
				_store.Save();
			}
		}

		/// <summary>
		/// A quaternion is kept as its four components, "x y z w".
		/// </summary>
		public void SetTyped(string pKey, Quaternion pValue, bool pOverwrite)
		{
			Set(pKey, string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R} {3:R}", pValue.x, pValue.y, pValue.z, pValue.w), pOverwrite);
		}

		/// <summary>
		/// A missing or unreadable value gives the identity rotation.
		/// </summary>
		public Quaternion GetQuaternion(string pKey)
		{
			string[] parts = _store.GetString(pKey).Split(' ');
			float[] values = new float[4];
			if (parts.Length != 4)
			{
				return Quaternion.identity;
			}
			for (int i = 0; i < 4; i++)
			{
				if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
				{
					return Quaternion.identity;
				}
			}
			return new Quaternion(values[0], values[1], values[2], values[3]);
		}

		public bool GetBool(string pKey)
		{
			return _store.GetBool(pKey);
		}

		public int GetInt(string pKey)
		{
			return _store.GetInt(pKey);
		}

		public string GetString(string pKey)
		{
			return _store.GetString(pKey);
		}
	}
}
