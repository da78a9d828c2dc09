using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using EVDAFEN;
using UnityEngine;

namespace Tests.Host
{
	/// <summary>
	/// Runs the built host as a player would: a child process in a folder of its own (its PlayerPrefs
	/// are kept there, so a second run in the same folder is a restart), fed typed commands until the
	/// end of input, with what it printed kept. Screens holds each `show`'s output in order.
	/// </summary>
	public sealed class HostRun
	{
		public string Output { get; private set; }
		public List<string> Screens { get; private set; }
		/// <summary>
		/// What the host logged (its standard error): the game's Debug.Log lines, among them the
		/// events that the metrics stand-ins keep.
		/// </summary>
		public string Log { get; private set; }

		/// <summary>
		/// True when the host quit (the game's Application.Quit, `quit` or the end of input).
		/// </summary>
		public bool Quit
		{
			get { return Output.Contains("== quit =="); }
		}

		/// <summary>
		/// A new empty folder for a player's runs.
		/// </summary>
		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static HostRun Start(string pFolder, params string[] pCommands)
		{
			return Start(pFolder, null, pCommands);
		}

		/// <summary>
		/// As Start, with settings added to the host's environment (e.g. UNITY_HOSTS naming a server
		/// stand-in that outlives the run).
		/// </summary>
		public static HostRun Start(string pFolder, IDictionary<string, string> pSettings, params string[] pCommands)
		{
			ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				WorkingDirectory = pFolder,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false
			};
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			start.Environment["UNITY_PREFS"] = Path.Combine(pFolder, "prefs");
			start.Environment.Remove("UNITY_HOSTS");
			start.Environment.Remove("UNITY_RESOURCES");
			start.Environment.Remove("UNITY_LANGUAGE");
			foreach (KeyValuePair<string, string> setting in pSettings ?? new Dictionary<string, string>())
			{
				start.Environment[setting.Key] = setting.Value;
			}

			using (Process host = Process.Start(start))
			{
				StringBuilder log = new StringBuilder();
				host.ErrorDataReceived += (pSender, pLine) => { lock (log) { log.AppendLine(pLine.Data); } };
				host.BeginErrorReadLine();
				Task<string> output = host.StandardOutput.ReadToEndAsync();
				host.StandardInput.Write(string.Join("\n", pCommands) + "\n");
				host.StandardInput.Close();
				if (!host.WaitForExit(60000))
				{
					host.Kill(true);
				}
				// Waits until the log has been read to its end.
				host.WaitForExit();
				return new HostRun { Output = output.Result, Screens = ScreensIn(output.Result), Log = log.ToString() };
			}
		}

		/// <summary>
		/// Levels 1 to pLast finished with that star, each in 10 s but level 11 (its end ship keeps no
		/// time), kept in the player's prefs as a finished level keeps them.
		/// </summary>
		public static void Finished(string pFolder, int pLast, int pStar = UserProgress.StarGold)
		{
			Prefs(pFolder);
			UserProgress progress = new UserProgress();
			for (int level = 1; level <= pLast; level++)
			{
				progress.SetLevelStar(level, pStar, false);
				if (level != 11)
				{
					progress.SetBestTime(10f, level, false);
				}
			}
			DarkNebulaQuaravel.Connect.UserData.Storage.Save();
		}

		/// <summary>
		/// The engine reset and the game's stores read again from the player's prefs folder (the
		/// game's managers live on in this process and keep their stores).
		/// </summary>
		public static void Prefs(string pFolder)
		{
			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { Path.Combine(AppContext.BaseDirectory, "Resources") };
			EngineHost.PrefsFolder = Path.Combine(pFolder, "prefs");
			foreach (string store in new[] { "DN1UserSettings", "HCLocal", "Storage.persistent", "ContentGates" })
			{
				PersistentStore.GetInstance(store).Load();
			}
			DarkNebulaQuaravel.Connect.UserData.Storage.Load();
		}

		static List<string> ScreensIn(string pOutput)
		{
			List<string> screens = new List<string>();
			string screen = null;
			foreach (string line in pOutput.Split('\n'))
			{
				if (line.StartsWith("== ") && line != "== quit ==")
				{
					screen = line + "\n";
					screens.Add(screen);
				}
				else if (screen != null && !line.StartsWith("> ") && line != "== quit ==")
				{
					screens[screens.Count - 1] = screen += line + "\n";
				}
				else
				{
					screen = null;
				}
			}
			return screens;
		}
	}
}
