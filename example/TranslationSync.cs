using System;
using System.Collections.Generic;
using System.IO;
using EVDAFEN;
using Servers;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The translation sync as the editor tooling runs it: GetLocalization (through
	/// GetLocalizationManager) creates a master file, updates it and downloads it, polled through
	/// UpdateInEditor, against the translation service that UNITY_HOSTS names for
	/// api.getlocalization.com, else the stand-in started here. Application.dataPath is a fresh
	/// folder whose Resources the engine loads from, as Unity's editor loads Assets/Resources; the
	/// downloaded file is then read by LocalizationManager in resx mode.
	/// </summary>
	public static class TranslationSync
	{
		const string MasterFile = "Strings.resx";

		public static int Run()
		{
			TranslationServer server = null;
			if (!EngineHost.Hosts.ContainsKey("api.getlocalization.com"))
			{
				server = new TranslationServer { Log = pLine => Console.WriteLine("    service: " + pLine) };
				EngineHost.Hosts["api.getlocalization.com"] = "127.0.0.1:" + server.Start(0);
			}
			EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "translation-sync-" + Guid.NewGuid().ToString("N"));
			EngineHost.ResourceFolders = new[] { Path.Combine(EngineHost.DataPath, "Resources") };
			string languages = Path.Combine(Application.dataPath, "Resources", "Languages");
			Directory.CreateDirectory(languages);
			Console.WriteLine("Application.dataPath: " + Application.dataPath + "; service at " + EngineHost.Hosts["api.getlocalization.com"]);

			GetLocalization sync = GetLocalizationManager.GetLocalization;
			List<GetLocalization.Phrase> phrases = new List<GetLocalization.Phrase>
			{
				new GetLocalization.Phrase("menu.play", "PLAY", ""),
				new GetLocalization.Phrase("menu.quit", "QUIT", "")
			};
			Console.WriteLine("create " + MasterFile + ": " + Transfer(pDone => sync.UploadNewMasterFile(GetLocalization.BuildResxFromPhraselist(phrases), MasterFile, pDone)));
			Console.WriteLine("    written at once to Strings_en.txt, with PLAY: " + File.ReadAllText(Path.Combine(languages, "Strings_en.txt")).Contains(">PLAY<"));

			phrases[0].phrase = "PLAY GAME";
			phrases.Add(new GetLocalization.Phrase("menu.options", "OPTIONS", "the options screen"));
			Console.WriteLine("phrases ok: " + GetLocalization.ArePhrasesOk(phrases).Key);
			Console.WriteLine("update " + MasterFile + ": " + Transfer(pDone => sync.UpdateMasterFileForLanguage(GetLocalization.BuildResxFromPhraselist(phrases), MasterFile, pDone)));
			Console.WriteLine("download " + MasterFile + " (de): " + Transfer(pDone => sync.GetMasterFileForLanguage(MasterFile, "de", pDone)));
			Console.WriteLine("download " + MasterFile + " (en): " + Transfer(pDone => sync.GetMasterFileForLanguage(MasterFile, "en", pDone)).Split('\n')[0] + " ...");

			LocalizationManager.SetToLoadFromResx("Strings");
			foreach (string id in new[] { "menu.play", "menu.options", "menu.quit" })
			{
				Console.WriteLine("LocalizationManager.Instance.GetText(\"" + id + "\") => " + LocalizationManager.Instance.GetText(id));
			}

			GetLocalizationManager.CleanUp();
			if (server != null)
			{
				server.Stop();
			}
			return 0;
		}

		/// <summary>
		/// Starts a transfer and runs frames, polling GetLocalization as the editor does, until its
		/// callback reports; returns "ok: reply" or "failed: error".
		/// </summary>
		static string Transfer(Action<Action<bool, string>> pStart)
		{
			string outcome = null;
			pStart((pSuccess, pText) => outcome = (pSuccess ? "ok: " : "failed: ") + pText);
			while (outcome == null)
			{
				EngineHost.Step();
				GetLocalization.UpdateInEditor();
			}
			return outcome;
		}
	}
}
