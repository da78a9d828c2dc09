// Stands in for the Unity engine: PlayerPrefs, kept in a file in the EngineHost.PrefsFolder folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> _values;

		static string FilePath { get { return Path.Combine(EngineHost.PrefsFolder, "PlayerPrefs.json"); } }

		// The file holds {"key": {"t": "i"|"f"|"s", "v": value}}.
		static Dictionary<string, object> Values
		{
			get
			{
				if (_values != null)
					return _values;
				_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						{
							JsonElement v = p.Value.GetProperty("v");
							switch (p.Value.GetProperty("t").GetString())
							{
								case "i": _values[p.Name] = v.GetInt32(); break;
								case "f": _values[p.Name] = v.GetSingle(); break;
								default: _values[p.Name] = v.GetString(); break;
							}
						}
				}
				return _values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			if (_values == null)
				return;
			Directory.CreateDirectory(EngineHost.PrefsFolder);
			using (FileStream stream = File.Create(FilePath))
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> p in _values)
				{
					w.WriteStartObject(p.Key);
					if (p.Value is int)
					{
						w.WriteString("t", "i");
						w.WriteNumber("v", (int)p.Value);
					}
					else if (p.Value is float)
					{
						w.WriteString("t", "f");
						w.WriteNumber("v", (float)p.Value);
					}
					else
					{
						w.WriteString("t", "s");
						w.WriteString("v", (string)p.Value);
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		internal static void Reset()
		{
			_values = null;
		}
	}
}
