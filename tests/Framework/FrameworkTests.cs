/*
 * Four xUnit tests exercise the game framework: localization lookups, the persistent store, JSON
 * parsing and formatting, and service registration. The constructor finds the solution root,
 * resets the engine host, and loads resources from the framework's folder and the tests' own
 * folder, with prefs kept in a temporary folder. Dispose restores English, the digit separator and
 * the folder, so state does not leak into later tests.
 */
using System;
using System.Globalization;
using System.IO;
using EVDAFEN;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
	public class FrameworkTests : IDisposable
	{
		private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid());

		public FrameworkTests()
		{
			// BaseDirectory ends in a separator, and trimming it makes GetDirectoryName go up one
			// level, so "a/b/" becomes "a". If no parent holds Game.slnx, root ends up null and
			// Path.Combine throws ArgumentNullException.
			var root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.slnx")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}
			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { Path.Combine(root, "001_EVDAFEN", "Resources"), Path.Combine(root, "tests", "Framework", "Resources") };
			EngineHost.PrefsFolder = _prefsFolder;
		}

		public void Dispose()
		{
			EngineHost.SystemLanguage = SystemLanguage.English;
			LocalizationManager.Instance.ResetForTesting();
			// Danish formatting groups digits with a space, as "1 234 567" shows, so the comma is
			// put back here.
			StringExtensions.DigitGroupSeparator = ',';
			if (Directory.Exists(_prefsFolder))
			{
				Directory.Delete(_prefsFolder, true);
			}
		}

		[Fact]
		public void LanguageFilesFollowSystemLanguageWithEnglishFallback()
		{
			EngineHost.SystemLanguage = SystemLanguage.Danish;
			LocalizationManager.Instance.ResetForTesting();

			// Keys match regardless of case. A key missing in Danish falls back to English, and a
			// key missing everywhere comes back wrapped as "#NO SUCH TEXT#".
			Assert.Equal("SPIL", "play game".Localize());
			Assert.Equal("SPILLET ER\nSAT PÅ PAUSE", "GAME PAUSED".Localize());
			Assert.Equal(3, LocalizationManager.Instance.GetCount("RANKS"));
			Assert.Equal("\"SØLV\"", LocalizationManager.Instance.GetText(1, "ranks"));
			Assert.Equal("\\BRONZE\\", LocalizationManager.Instance.GetText(2, "ranks"));
			Assert.Equal("## SPIL#", "# SPIL".Localize());
			Assert.Equal("LEVEL 3", "LEVEL_NR".Localize(3));
			Assert.Equal("NO INTERNET CONNECTION", "NO INTERNET".Localize());
			Assert.Equal("#NO SUCH TEXT#", "NO SUCH TEXT".Localize());
			Assert.Equal("1 234 567", 1234567.FormatInteger());
		}

		[Fact]
		public void PersistentStoreIsKeptAcrossAReloadAndRefusedWhenAltered()
		{
			var store = PersistentStore.GetInstance("FrameworkTest");
			store.Set("name", "Ann");
			store.Set("level", 7);
			store.Set("time", 12.5f);
			store.Set("expert", true);
			store.Save();

			// The reset between Save and Load shows that the values outlive the engine's in-memory
			// state and come back with their types.
			EngineHost.Reset();
			store.Load();
			Assert.Equal(new object[] { "Ann", 7, 12.5f, true }, new[] { store.Get("name"), store.Get("level"), store.Get("time"), store.Get("expert") });

			var saved = PlayerPrefs.GetString("uFuga2.PStore.FrameworkTest").ToCharArray();
			// Swapping 'A' and 'B', or writing 'A' over anything else, always changes character
			// 30. Load then refuses the altered data and "name" reads null.
			saved[30] = saved[30] == 'A' ? 'B' : 'A';
			PlayerPrefs.SetString("uFuga2.PStore.FrameworkTest", new string(saved));
			store.Load();
			Assert.Null(store.Get("name"));

			store.Set("name", "Ann");
			store.Save();
			// Saving after Clear stores an empty store, so the reload reports IsEmpty.
			store.Clear();
			store.Save();
			store.Load();
			Assert.True(store.IsEmpty);
		}

		[Fact]
		public void JValueParsesAndFormats()
		{
			var json = JValue.Parse("{ \"name\": \"A \\\"b\\\"\\n\\u00e9\", \"list\": [1, -2.5, 3e2], \"ok\": true, \"none\": null }");

			Assert.Equal("A \"b\"\n\u00e9", json["name"].StringValue);
			Assert.Equal(-2.5, json["list"].AsList[1].DoubleValue);
			Assert.Equal("{\"name\":\"A \\\"b\\\"\\n\u00e9\",\"list\":[1,-2.5,300],\"ok\":true,\"none\":null}", json.Format());
			Assert.Null(JValue.Parse("{\"a\": [1,]}", JValue.ParseOptions.SuppressErrorMessages));
			Assert.Null(JValue.Parse("{\"a\": \"b", JValue.ParseOptions.SuppressErrorMessages));
			// 16777217 is 2^24 + 1, which a float cannot hold exactly, so this shows the integer
			// survives a round trip through JValue.
			Assert.Equal(16777217, ((JValue)16777217).IntValue);

			CultureInfo culture = CultureInfo.CurrentCulture;
			// German culture writes decimals with a comma. Formatting must still give "-2.5", and
			// the finally block restores the culture even if the assert fails.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				Assert.Equal("[1,-2.5,300]", JValue.Parse("[1, -2.5, 3e2]").Format());
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ServicesRegisterTheConfiguredProvidersOfThePlatform()
		{
			var initialization = Services.Initialize();
			// One second of engine time lets the asynchronous initialization complete before
			// IsCompleted is checked.
			EngineHost.Run(1f);

			Assert.True(initialization.IsCompleted);
			Assert.Equal(ServiceStatus.Unavailable, Services.GetStatus<INativeDialogService>());
			Assert.NotNull(Services.GetService<IMetricsService>());
			Assert.Equal("Player", Services.GetService<ILeaderboardService>().LocalPlayerName);
		}
	}
}
