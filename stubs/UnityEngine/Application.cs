// Stands in for the Unity engine: Application, Screen, Debug, Handheld and their enums.
using System;

namespace UnityEngine
{
	public sealed class Application
	{
		/// <summary>
		/// Fixed here, unlike Unity, which reports the real platform and gives isEditor true only
		/// in the editor.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }

		public static string dataPath { get { return EngineHost.DataPath; } }

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.LoadLevel(levelName);
		}

		public static void Quit()
		{
			Engine.Quit();
		}

		/// <summary>
		/// Only logs the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}
	}

	public sealed class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
		/// <summary>
		/// A fixed 160 here, unlike Unity, which reads the screen's dpi.
		/// </summary>
		public static float dpi { get { return 160f; } }
		public static int sleepTimeout { get; set; }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class Handheld
	{
		/// <summary>
		/// Only logs, where Unity vibrates the device.
		/// </summary>
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate");
		}
	}

	public sealed class Debug
	{
		// The host runs as a release build, so the scripts' debug-only cheats stay hidden.
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { EngineHost.Write(LogType.Log, message); }
		public static void LogWarning(object message) { EngineHost.Write(LogType.Warning, message); }
		public static void LogError(object message) { EngineHost.Write(LogType.Error, message); }
		public static void LogException(Exception exception) { EngineHost.Write(LogType.Exception, exception); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}
}
