/*
 * Four xUnit tests drive the game and its framework in this process and check what they print or
 * return. The constructor resets the engine host and points resources at the build output and
 * prefs at a fresh temporary folder. Dispose restores English and text-file localization and
 * deletes that folder, so static settings changed by one test do not carry into the next. The
 * robot-ball test feeds command strings through Commands.Run and searches the dumped screen text.
 * The translation test steps the engine until each HTTP exchange with a local TranslationServer
 * reports back, then reloads localization from the downloaded file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVDAFEN;
using Host;
using Servers;
using UnityEngine;
using Xunit;

namespace Tests.DevicesAndLanguages
{
	/// <summary>
	/// Jobs 5 (robot ball), 22 (localization), 23 (the framework calls of the example) and 24
	/// (translation sync), in this process: the robot ball through the host's own scene builders and
	/// commands, so the game's input can be read as well.
	/// </summary>
	public class DevicesAndLanguagesTests : IDisposable
	{
		/// <summary>
		/// The GUID gives each test instance its own folder, so prefs and language files written by
		/// one test never meet another's.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "devices-languages-tests-" + Guid.NewGuid());

		public DevicesAndLanguagesTests()
		{
			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { Path.Combine(AppContext.BaseDirectory, "Resources") };
			EngineHost.PrefsFolder = Path.Combine(_folder, "prefs");
		}

		public void Dispose()
		{
			// The reset to English and text loading comes before the reset of the manager, so it
			// reloads in the default mode. The translation test leaves resx loading and Danish set
			// otherwise.
			EngineHost.SystemLanguage = SystemLanguage.English;
			LocalizationManager.SetToLoadFromText();
			LocalizationManager.Instance.ResetForTesting();
			if (Directory.Exists(_folder))
			{
				Directory.Delete(_folder, true);
			}
		}

		[Fact]
		public void TheRobotBallIsSearchedConnectedSteersAndDisconnectsFromTheOptions()
		{
			// Registering the scene builders first lets LoadLevel find "MainMenu". Running one
			// second of engine time lets the menu finish starting before any tap.
			SceneAttribute.RegisterAll(typeof(SceneAttribute).Assembly);
			Application.LoadLevel("MainMenu");
			EngineHost.Run(1f);
			// Each sequence ends with "show", whose output is the screen dump the asserts search.
			// Concatenating every command's output keeps that dump in the returned string.
			Func<string[], string> play = pCommands => string.Concat(pCommands.Select(Commands.Run));

			// The sequences share one running scene, so each starts from the screen the previous
			// one left, and the robot connected by the fourth stays connected for the steering and
			// disconnect steps.
			string adapterOff = play(new[] { "ball adapter off", "tap OptionsButton", "tap CONNECT SPHERO", "show" });
			string noRobot = play(new[] { "tap GO BACK", "ball adapter on", "tap CONNECT SPHERO", "show" });
			string twoRobots = play(new[] { "tap GO BACK", "ball robots Alpha Beta", "tap CONNECT SPHERO", "show" });
			string oneRobot = play(new[] { "tap GO BACK", "ball robots Alpha", "tap CONNECT SPHERO", "show" });
			play(new[] { "tilt -0.5 0.5", "ball 0.3 0.1" });
			// The input is read straight after the tilt and ball commands, before any tap, so it
			// reflects the connected robot ball.
			Vector2 steering = DarkNebulaInput.GetInput();
			string connected = play(new[] { "tap GO BACK", "show" });
			string disconnected = play(new[] { "tap DISCONNECT SPHERO", "show" });

			Assert.Contains("SubTitle \"BLUETOOTH IS NOT ENABLED\"", adapterOff);
			Assert.Contains("SubTitle \"PAIR A SPHERO FIRST\"", noRobot);
			Assert.Matches("SubTitle \"TAP A SPHERO TO CONNECT\"[\\s\\S]*Label \"ALPHA\"[\\s\\S]*Label \"BETA\"", twoRobots);
			Assert.Contains("SubTitle \"CONNECTED\"", oneRobot);
			// The precision argument 2 rounds both values to two decimals before comparing, so 0.6
			// matches any reading from 0.595 up to 0.605.
			Assert.Equal(0.6f, steering.x, 2);
			Assert.Equal(0.21f, steering.y, 2);
			Assert.Contains("Label \"DISCONNECT SPHERO\"", connected);
			Assert.Contains("Label \"CONNECT SPHERO\"", disconnected);
			Assert.False(DarkNebulaInput.UseSphero);
		}

		[Fact]
		public void ArabicIsRightToLeftAndTheGameLanguageClassReadsTheSameFiles()
		{
			// The language is set before ResetForTesting, because the reset is what makes the
			// manager load the Arabic files.
			EngineHost.SystemLanguage = SystemLanguage.Arabic;
			LocalizationManager.Instance.ResetForTesting();
			GameObject label = new GameObject("Label");
			label.transform.localPosition = new Vector3(40f, 10f, 0f);
			label.AddComponent<DynamicFont>();
			RightToLeftHelper helper = label.AddComponent<RightToLeftHelper>();
			Make.Set(helper, "_flipPosition", true);
			Make.Set(helper, "_offset", new Vector3(5f, 0f, 0f));
			// One step lets the helper run once. The expected x of -35 matches 40 mirrored to -40
			// and shifted by the offset 5, with y kept.
			EngineHost.Step();

			Assert.Equal("ابدأ اللعب", "PLAY GAME".Localize());
			Assert.Equal(new Vector3(-35f, 10f, 0f), label.transform.localPosition);
			label.GetComponent<DynamicFont>().Text = "PLAY GAME".Localize();
			// Setting the text again must not move the label a second time, so the position is
			// unchanged from the first check.
			Assert.Equal(new Vector3(-35f, 10f, 0f), label.transform.localPosition);
			// Language reads the same files. The asserts expect Spanish to translate but Arabic to
			// give the key back, unlike LocalizationManager above.
			Language.SetLanguage(SystemLanguage.Spanish);
			Assert.Equal("JUGAR", Language.Get("PLAY GAME"));
			Language.SetLanguage(SystemLanguage.Arabic);
			Assert.Equal("PLAY GAME", Language.Get("PLAY GAME"));
		}

		[Fact]
		public void LocalLeaderboardsListTheBestScoresFirstAndThePlayersPosition()
		{
			LocalLeaderboardsService leaderboards = new LocalLeaderboardsService { DefaultPlayerName = "Player" };
			leaderboards.Initialize();
			leaderboards.SubmitScoreForLevel("stars", 3, 120);
			leaderboards.LocalPlayerName = "Ann";

			// The score of 150 outranks the earlier 120, so its zero-based position is 0. Level 4
			// has no scores, which gives -1.
			Assert.Equal(0, leaderboards.SubmitScoreForLevel("stars", 3, 150).Result);
			Assert.Equal(new[] { "Ann 150", "Player 120" }, leaderboards.GetScoresForLevel("stars", 3, 10).Result.Select(pEntry => pEntry.UserName + " " + pEntry.Score));
			Assert.Equal(-1, leaderboards.GetLocalPlayerBestPositionForLevel("stars", 4).Result);
			// "**" matches any folder depth. In the decoded pairs %2f becomes '/', a key without
			// '=' gets an empty value, and the trailing '&' adds no pair.
			Assert.True(PathPattern.Matches("Resources/**/*.txt", "Resources/Languages/en.txt"));
			Assert.Equal(new[] { "board: level1/easy", "expert: " }, Http.URLDecodeParameters("board=level1%2feasy&expert&").Select(pPair => pPair.Key + ": " + pPair.Value));
		}

		[Fact]
		public void AMasterFileIsCreatedUpdatedAndDownloadedWhereLocalizationReadsIt()
		{
			Environment.SetEnvironmentVariable("GETLOCALIZATION_USER", "sample.user");
			Environment.SetEnvironmentVariable("GETLOCALIZATION_PASSWORD", "YOUR_PASSWORD");
			TranslationServer server = new TranslationServer();
			// Port 0 lets the system pick a free port, which Start returns. Mapping the service's
			// host to it sends WWW's requests to the local server over plain HTTP.
			EngineHost.Hosts["api.getlocalization.com"] = "127.0.0.1:" + server.Start(0);
			// Data and resources move under the temporary folder, so the downloaded master file
			// lands where LocalizationManager later loads from. The Languages folder must exist
			// before the download writes into it.
			EngineHost.DataPath = Path.Combine(_folder, "Assets");
			EngineHost.ResourceFolders = new[] { Path.Combine(EngineHost.DataPath, "Resources") };
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "Languages"));
			GetLocalization sync = GetLocalizationManager.GetLocalization;
			List<GetLocalization.Phrase> phrases = new List<GetLocalization.Phrase>
			{
				new GetLocalization.Phrase("menu.play", "PLAY", ""),
				new GetLocalization.Phrase("Menu Quit", "QUIT & SAVE <now>", "leaves the game"),
				new GetLocalization.Phrase("ranks@0", "GOLD\\nSTAR", ""),
				new GetLocalization.Phrase("ranks@1", "SILVER", ""),
				new GetLocalization.Phrase("menu.options", "OPTIONS", "")
			};
			// The callback only fires after engine steps, since a WWW request finishes at the
			// start of a later frame. The loop therefore keeps stepping and pumping the editor
			// updater until success is set.
			Func<Action<Action<bool, string>>, bool> transfer = pStart =>
			{
				bool? success = null;
				pStart((pSuccess, pText) => success = pSuccess);
				while (success == null)
				{
					EngineHost.Step();
					GetLocalization.UpdateInEditor();
				}
				return success.Value;
			};

			Assert.True(transfer(pDone => sync.UploadNewMasterFile(GetLocalization.BuildResxFromPhraselist(phrases), "Strings.resx", pDone)));
			// Changing the first phrase before the update lets the later "PLAY GAME" lookup show
			// that the update reached the server.
			phrases[0].phrase = "PLAY GAME";
			Assert.True(transfer(pDone => sync.UpdateMasterFileForLanguage(GetLocalization.BuildResxFromPhraselist(phrases), "Strings.resx", pDone)));
			Assert.False(transfer(pDone => sync.GetMasterFileForLanguage("Strings.resx", "de", pDone)));
			Assert.True(transfer(pDone => sync.GetMasterFileForLanguage("Strings.resx", "en", pDone)));
			server.Stop();
			// After switching to resx loading of "Strings", the lookups show that keys ignore case
			// ("MENU QUIT" finds "Menu Quit"), markup characters survive, the escaped \n becomes a
			// newline, and ranks@0 and ranks@1 become entries 0 and 1 of "ranks".
			LocalizationManager.SetToLoadFromResx("Strings");
			LocalizationManager.Instance.ResetForTesting();

			Assert.Equal("PLAY GAME", LocalizationManager.Instance.GetText("menu.play"));
			Assert.Equal("QUIT & SAVE <now>", LocalizationManager.Instance.GetText("MENU QUIT"));
			Assert.Equal(new[] { "GOLD\nSTAR", "SILVER" }, new[] { LocalizationManager.Instance.GetText(0, "ranks"), LocalizationManager.Instance.GetText(1, "ranks") });
			Assert.Equal("OPTIONS", LocalizationManager.Instance.GetText("menu.options"));

			// A file named with the "_da" suffix, plus the Danish system language, shows the resx
			// loader picks the language-specific file over the downloaded master.
			File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "Languages", "Strings_da.txt"), GetLocalization.BuildResxFromPhraselist(new List<GetLocalization.Phrase> { new GetLocalization.Phrase("menu.play", "SPIL", "") }));
			EngineHost.SystemLanguage = SystemLanguage.Danish;
			LocalizationManager.Instance.ResetForTesting();
			Assert.Equal("SPIL", LocalizationManager.Instance.GetText("menu.play"));
		}
	}
}
