using System;
using System.Collections.Generic;
using System.IO;
using Servers;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start, in Unity's place: the Quaravel server stand-in on loopback (unless UNITY_HOSTS
	/// names the servers already), the scene builders registered, MainMenu loaded, then typed
	/// commands from standard input until `quit`, the end of input or the game's Application.Quit.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] pArguments)
		{
			QuaravelServer server = null;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_HOSTS")))
			{
				server = QuaravelServer.FromSettingsFile(Path.Combine(AppContext.BaseDirectory, "Resources", "SoldeNoSettings.json"));
				string address = "127.0.0.1:" + server.Start(0);
				EngineHost.Hosts = new Dictionary<string, string> { { "api.playhub.example", address }, { "dev.playhub.example", address } };
			}

			SceneAttribute.RegisterAll(typeof(Program).Assembly);
			Application.LoadLevel("MainMenu");
			EngineHost.Run(Commands.FramesAfterInput);

			bool echo = Console.IsInputRedirected;
			if (!echo)
			{
				Console.WriteLine(Commands.Help);
			}
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (echo)
				{
					Console.WriteLine("> " + line);
				}
				Console.Write(Commands.Run(line));
			}
			// The end of input quits as the player would: the game hears OnApplicationQuit and saves.
			Application.Quit();
			Console.WriteLine("== quit ==");

			if (server != null)
			{
				server.Stop();
			}
			return 0;
		}
	}
}
