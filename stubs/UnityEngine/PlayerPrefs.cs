// Stands in for the Unity engine: PlayerPrefs, kept in a file in the EngineHost.PrefsFolder folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> _values;

		static string FilePath { get { return Path.Combine(EngineHost.PrefsFolder, "PlayerPrefs.json"); } }

		// The file holds {"key": "value", ...}.
		static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null)
					_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return _values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save()
		{
			if (_values == null)
				return;
			Directory.CreateDirectory(EngineHost.PrefsFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
		}

		internal static void Reset()
		{
			_values = null;
		}
	}
}
