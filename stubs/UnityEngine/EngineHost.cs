// Stands in for the Unity engine's own player: what a host needs and Unity lacks (step frames, scenes, input, settings).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string[] _resourceFolders;
		static string _prefsFolder;
		static string _dataPath;
		static Dictionary<string, string> _hosts;
		static SystemLanguage? _language;

		public static bool QuitRequested { get; internal set; }
		public static int ScreenWidth { get; set; } = 320;
		public static int ScreenHeight { get; set; } = 480;

		// UNITY_RESOURCES: folders separated by ':'.
		public static string[] ResourceFolders
		{
			get
			{
				if (_resourceFolders == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
					_resourceFolders = string.IsNullOrEmpty(env)
						? new[] { Path.Combine(AppContext.BaseDirectory, "Resources") }
						: env.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
				}
				return _resourceFolders;
			}
			set { _resourceFolders = value; }
		}

		// UNITY_PREFS: the PlayerPrefs folder.
		public static string PrefsFolder
		{
			get
			{
				if (_prefsFolder == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_PREFS");
					_prefsFolder = Path.GetFullPath(string.IsNullOrEmpty(env) ? ".prefs" : env);
				}
				return _prefsFolder;
			}
			set
			{
				_prefsFolder = value;
				PlayerPrefs.Reset();
			}
		}

		// UNITY_HOSTS: "name=address:port,name2=address:port".
		public static Dictionary<string, string> Hosts
		{
			get
			{
				if (_hosts == null)
				{
					_hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string env = Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? "";
					foreach (string pair in env.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0)
							_hosts[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
					}
				}
				return _hosts;
			}
			set { _hosts = new Dictionary<string, string>(value, StringComparer.OrdinalIgnoreCase); }
		}

		// UNITY_LANGUAGE: a SystemLanguage name.
		public static SystemLanguage SystemLanguage
		{
			get
			{
				if (_language == null)
				{
					SystemLanguage parsed;
					string env = Environment.GetEnvironmentVariable("UNITY_LANGUAGE");
					_language = !string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out parsed) ? parsed : SystemLanguage.English;
				}
				return _language.Value;
			}
			set { _language = value; }
		}

		public static string DataPath
		{
			get { return _dataPath ?? (_dataPath = Path.GetFullPath("Assets")); }
			set { _dataPath = value; }
		}

		public static void RegisterScene(string name, Action builder)
		{
			Engine.Scenes[name] = builder;
		}

		public static void Step(float dt = 1 / 60f)
		{
			Engine.Step(dt);
		}

		public static void Run(float seconds, float dt = 1 / 60f)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1E-4));
			for (int i = 0; i < frames && !QuitRequested; i++)
				Engine.Step(dt);
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			Input.acceleration = acceleration;
		}

		public static void SetMouse(Vector3 screenPosition, bool down)
		{
			Input.QueueMouse(screenPosition, down);
		}

		// The fingers on the screen (the scripts read only their count), until set again.
		public static void SetTouches(int count)
		{
			Input.SetTouches(count);
		}

		public static void PressKey(KeyCode key)
		{
			Input.QueueKey(key);
		}

		public static void TypeText(string text)
		{
			Input.QueueText(text);
		}

		public static List<GameObject> RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.transform.parent == null)
					roots.Add(go);
			return roots;
		}

		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Physics.Reset();
			Random.Reset();
			WWW.Reset();
			QuitRequested = false;
		}

		internal static void Write(LogType type, object message)
		{
			Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + (message == null ? "Null" : message.ToString()));

		}
	}
}
