/*
 * A keyed store of string, int, float and bool values for one store id. Values are held in memory
 * and persisted as a single base64 PlayerPrefs string. GetInstance keeps one instance per id. The
 * constructor loads the data and, outside edit mode, subscribes Save to the Timer pause and quit
 * events. Save writes only when something has changed. The byte layout is a 16-byte MD5, two magic
 * bytes, a record count, then key, type byte and value for each record, and the whole array is
 * scrambled before encoding. Load reverses these steps, and any failed check leaves the store
 * empty. Typed getters return defaults for missing or mismatched values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using EVDAFEN.JSON;
using Quaravel;

namespace EVDAFEN
{
	public class PersistentStore
	{
		enum StoreValueType : byte
		{
			String = 1,
			Integer = 2,
			Float = 3,
			Bool = 4
		}

		private string _storeId;
		private bool _isDirty;

		private static readonly byte[] ScrambleKey = new byte[] {
			0, 0, 0, 0, 0, 0, 0, 0
		};
		private static readonly byte[] MagicBytes = new byte[] { 0x24, 0x68 };

		private Dictionary<string, object> _values = new Dictionary<string, object>();
		
		private PersistentStore(string pStoreId)
		{
			_storeId = pStoreId;
			Load ();
			// In the editor outside play mode no hooks are added, so changes made there are
			// written only by an explicit Save.
			if (!Application.isEditor || Application.isPlaying) {
				Timer.ApplicationPaused += Save;
				Timer.ApplicationQuit += Save;
			}
		}

		/// <summary>
		/// One instance per id, so every caller using the same id shares its values and dirty flag.
		/// </summary>
		private static Dictionary<string, PersistentStore> _cachedStores = new Dictionary<string, PersistentStore>();

		private string PlayerPrefsKey {
			get { return "uFuga2.PStore." + _storeId; }
		}

		public static PersistentStore GetInstance(string pId)
		{
			PersistentStore retval;
			if (!_cachedStores.TryGetValue (pId, out retval)) {
				retval = new PersistentStore (pId);
				_cachedStores.Add (pId, retval);
			}
			return retval;
		}
				
		public void Save()
		{
			if (!_isDirty) {
				return;
			}
			// The flag is cleared before writing; Set, Remove and Clear raise it again.
			_isDirty = false;
			using (var outStream = new MemoryStream()) {
				using (var writer = new BinaryWriter(outStream)) {
					// Seeking past the end makes MemoryStream zero-fill the first 16 bytes, which
					// are reserved for the MD5 written once the body is known.
					writer.Seek (16, SeekOrigin.Begin);
					writer.Write (MagicBytes);
					
					SaveTo (writer);

					// GetBuffer can be longer than the data, so the hash covers exactly Length -
					// 16 bytes from offset 16: the magic bytes, the count and the records.
					var crc = Crypto.MD5Bytes (outStream.GetBuffer (), 16, (int)outStream.Length - 16);
					outStream.Seek (0, SeekOrigin.Begin);
					writer.Write (crc);
				}
				var final = outStream.ToArray ();
				Scramble (final);
				// PlayerPrefs only holds strings, hence base64; PlayerPrefs.Save flushes it at
				// once.
				SaveToNativeStorage (PlayerPrefsKey, final);
			}
		}
		
		public void Load()
		{
			_values.Clear ();
			var data = LoadFromNativeStorage (PlayerPrefsKey);
			if (data != null) {
				// 22 bytes is the smallest valid payload: a 16-byte MD5, 2 magic bytes and a
				// 4-byte record count.
				if (data.Length < 22) {
					Debug.LogError ("Stream too short: Pstore " + _storeId + " is corrupted");
					return;
				}
				Unscramble (data);
				using (var input = new MemoryStream(data)) {
					using (var reader = new BinaryReader(input)) {
						var crc = reader.ReadBytes (16);
						var calcCrc = Crypto.MD5Bytes (data, 16, (int)input.Length - 16);
						// Every early return leaves _values empty because it was cleared above,
						// and the next dirty Save replaces the stored bytes.
						if (!crc.ArrayEquals (calcCrc)) {
							Debug.LogError ("MD5 mismatch: Pstore " + _storeId + " is corrupted");
							return;
						}
					
						var magic = reader.ReadBytes (MagicBytes.Length);
						if (!magic.ArrayEquals (MagicBytes)) {
							Debug.LogError ("Magic byte mismatch: Pstore " + _storeId + " is corrupted");
							return;
						}

						LoadFrom (reader);
					}
				}
			}
		}

		private void SaveTo(BinaryWriter pWriter)
		{
			// The count comes first so LoadFrom knows how many records to read. BinaryWriter
			// prefixes each string with its length.
			pWriter.Write (_values.Count);
			foreach (var entry in _values) {
				pWriter.Write (entry.Key);
				if (entry.Value is string) {
					pWriter.Write ((byte)StoreValueType.String);
					pWriter.Write ((string)entry.Value);
				} else if (entry.Value is int) {
					pWriter.Write ((byte)StoreValueType.Integer);
					pWriter.Write ((int)entry.Value);
				} else if (entry.Value is float) {
					pWriter.Write ((byte)StoreValueType.Float);
					pWriter.Write ((float)entry.Value);
				} else if (entry.Value is bool) {
					pWriter.Write ((byte)StoreValueType.Bool);
					pWriter.Write ((bool)entry.Value);
				}
			}
		}

		private void LoadFrom(BinaryReader pReader)
		{
			int count = pReader.ReadInt32();
			while (count-- > 0) {
				string key = pReader.ReadString();
				object value = null;
				// A type byte outside the four known values stores null under the key, which the
				// typed getters turn into their defaults.
				StoreValueType vt = (StoreValueType)pReader.ReadByte();
				if (vt == StoreValueType.String) {
					value = pReader.ReadString();
				} else if (vt == StoreValueType.Integer) {
					value = pReader.ReadInt32();
				} else if (vt == StoreValueType.Float) {
					value = pReader.ReadSingle();
				} else if (vt == StoreValueType.Bool) {
					value = pReader.ReadBoolean();
				}
				_values.Add (key, value);
			}
		}
		
		private void Scramble(byte[] pData)
		{
			// The low byte of the array length is mixed into the first byte, so Unscramble only
			// restores data of the same length. Each later byte is XORed with the previous byte,
			// which has already been scrambled.
			pData[0] ^= (byte)((pData.Length & 0xFF) ^ ScrambleKey[0]);
			for (int i = 1; i < pData.Length; i++) {
				pData [i] ^= (byte)(pData [i - 1] ^ ScrambleKey [i % ScrambleKey.Length]);
			}
		}

		private void Unscramble(byte[] pData)
		{
			// Runs backwards so each byte is undone while its predecessor is still scrambled,
			// which is the same value Scramble XORed in.
			for (int i = pData.Length - 1; i >= 1; i--) {
				pData [i] ^= (byte)(pData [i - 1] ^ ScrambleKey [i % ScrambleKey.Length]);
			}
			pData[0] ^= (byte)((pData.Length & 0xFF) ^ ScrambleKey[0]);
		}
		
		public void Clear()
		{
			_values.Clear ();
			_isDirty = true;
		}
		
		public void Remove(string pKey)
		{
			_values.Remove (pKey);
			_isDirty = true;
		}
		
		public bool Has(string pKey)
		{
			return _values.ContainsKey (pKey);
		}

		public bool IsEmpty {
			get { return _values.Count == 0; }
		}

		/// <summary>
		/// Bytes are kept as base64 text, as the store itself is kept in PlayerPrefs.
		/// </summary>
		public byte[] GetBytes(string pKey)
		{
			return GetString (pKey).Base64Decode ();
		}
		
		/// <summary>
		/// Returns null for a missing key. The typed getters below map null or a wrong type to "",
		/// 0, 0f or false.
		/// </summary>
		public object Get(string pKey)
		{
			object retval;
			_values.TryGetValue (pKey, out retval);
			return retval;
		}
		
		public string GetString(string pKey)
		{
			object raw = Get (pKey);
			return (raw as string) ?? string.Empty;
		}
		
		public int GetInt(string pKey)
		{
			object raw = Get (pKey);
			return raw is int ? (int)raw : 0;
		}

		public float GetFloat(string pKey)
		{
			object raw = Get (pKey);
			return raw is float ? (float)raw : 0;
		}
		
		public bool GetBool(string pKey)
		{
			object raw = Get (pKey);
			return raw is bool ? (bool)raw : false;
		}

		/// <summary>
		/// An empty or missing string gives null without any parse attempt.
		/// </summary>
		public JValue GetJson(string pKey)
		{
			var rawString = GetString (pKey);
			if (!string.IsNullOrEmpty (rawString)) {
				return JValue.Parse (rawString);
			}
			return null;
		}

		public void Set(string pKey, string pValue)
		{
			_values[pKey] = pValue;
			_isDirty = true;
		}
		
		public void Set(string pKey, int pValue)
		{
			_values[pKey] = pValue;
			_isDirty = true;
		}
		
		public void Set(string pKey, float pValue)
		{
			_values[pKey] = pValue;
			_isDirty = true;
		}
		
		public void Set(string pKey, bool pValue)
		{
			_values[pKey] = pValue;
			_isDirty = true;
		}
		
		public void Set(string pKey, JValue pValue)
		{
			// JSON is kept as its compact text, so Has, Get and GetString see it as an ordinary
			// string value.
			Set (pKey, pValue.Format (JValue.FormatMode.Compact));
			_isDirty = true;
		}

		/// <summary>
		/// A live view of the dictionary's keys. Setting or removing a value while enumerating it
		/// throws.
		/// </summary>
		public IEnumerable<string> Keys { get { return _values.Keys; } }

		private static byte[] LoadFromNativeStorage(string pKey)
		{
			// A missing key or an empty string gives null, which Load treats as an empty store.
			if (PlayerPrefs.HasKey (pKey)) {
				var b64 = PlayerPrefs.GetString (pKey);
				if (!string.IsNullOrEmpty(b64)) {
					return b64.Base64Decode ();
				}
			}
			return null;
		}

		private static void SaveToNativeStorage(string pKey, byte[] pData)
		{
			PlayerPrefs.SetString (pKey, pData.Base64Encode ());
			PlayerPrefs.Save ();
		}
	}
}
