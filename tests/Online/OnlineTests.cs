using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using Servers;
using Tests.Host;
using UnityEngine;
using Xunit;

namespace Tests.Online
{
	/// <summary>
	/// Jobs 18 to 21: sign-in, leaderboards, achievements and metrics against the Quaravel server stand-in.
	/// </summary>
	public class OnlineTests : IDisposable
	{
		private readonly string _folder = HostRun.NewFolder();

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Job 19: the menu's Quaravel button signs in with the credentials file in the working folder
		/// and gives way to the open button; the same name with another password hash is refused and
		/// the button stays. The server stand-in runs here, so it keeps the user between the two runs.
		/// </summary>
		[Fact]
		public void TheQuaravelButtonSignsInAndAWrongPasswordIsRefused()
		{
			QuaravelServer server = QuaravelServer.FromSettingsFile(Path.Combine(AppContext.BaseDirectory, "Resources", "SoldeNoSettings.json"));
			string address = "127.0.0.1:" + server.Start(0);
			Dictionary<string, string> hosts = new Dictionary<string, string> { { "UNITY_HOSTS", "api.playhub.example=" + address + ",dev.playhub.example=" + address } };
			string other = Directory.CreateDirectory(Path.Combine(_folder, "other")).FullName;
			File.WriteAllText(Path.Combine(_folder, ".quaravelEditorCredentials"), "alice:5f4dcc3b5aa765d6");
			File.WriteAllText(Path.Combine(other, ".quaravelEditorCredentials"), "alice:0000000000000000");
			HostRun signIn, wrongPassword;
			try
			{
				signIn = HostRun.Start(_folder, hosts, "show", "tap QuaravelButton", "wait 1", "show");
				wrongPassword = HostRun.Start(other, hosts, "tap QuaravelButton", "wait 1", "show");
			}
			finally
			{
				server.Stop();
			}

			Assert.Contains("QuaravelButton (button)", signIn.Screens[0]);
			Assert.DoesNotContain("OpenQuaravelButton", signIn.Screens[0]);
			Assert.Contains("OpenQuaravelButton (button)", signIn.Screens[1]);
			Assert.DoesNotContain(" QuaravelButton", signIn.Screens[1]);
			Assert.Contains(" QuaravelButton (button)", wrongPassword.Screens[0]);
			Assert.DoesNotContain("OpenQuaravelButton", wrongPassword.Screens[0]);
		}

		/// <summary>
		/// Job 18: signed out, the level's board after a finished level shows the local row; signed in
		/// from its Quaravel button, the time that LevelCompleteScreen queued is ranked there and on
		/// the leaderboard screen, whose total board stays forbidden until every level is done.
		/// </summary>
		[Fact]
		public void TheBoardsShowTheLocalRowAndOnceSignedInTheRankedTime()
		{
			File.WriteAllText(Path.Combine(_folder, ".quaravelEditorCredentials"), "alice:5f4dcc3b5aa765d6");
			HostRun run = HostRun.Start(_folder, "tap PlayGameButton", "wait 8", "tilt 0 0.5", "wait 20", "tap CONTINUE", "wait 2", "show",
				"tap QuaravelButton", "wait 1", "show", "tap MAIN MENU", "wait 1", "tap LeaderboardsButton", "wait 1", "show", "tap GfxLevelFlipper/ButtonLeft", "show");

			Match local = Regex.Match(run.Screens[0], "NameText \"PLAYER\"\\s+(TimeText \"00:1\\d\\.\\d{3}\")");
			Assert.True(local.Success);
			string time = Regex.Escape(local.Groups[1].Value);
			Assert.DoesNotContain("PositionText", run.Screens[0]);
			foreach (string board in new[] { run.Screens[1], run.Screens[2] })
			{
				Assert.Matches("PositionText \"1\\.\"\\s+ProfileImage\\s+NameText \"alice\"\\s+UserIDText \"1\"\\s+" + time, board);
			}
			Assert.Contains("Value \"LEVEL 23\"", run.Screens[3]);
			Assert.DoesNotContain("NameText", run.Screens[3]);
		}

		/// <summary>
		/// Job 18: the list flicked up glides; held while it glides and let go without moving, it
		/// stays there. The host's swipe drags only sideways, so the mouse is moved here.
		/// </summary>
		[Fact]
		public void AGlidingListHeldStillStaysWhereItIsLetGo()
		{
			HostRun.Prefs(_folder);
			SceneAttribute.RegisterAll(typeof(SceneAttribute).Assembly);
			Application.LoadLevel("Leaderboard");
			EngineHost.Run(2f);
			Transform content = GameObject.Find("GfxContent").transform;
			Vector3 point = GameObject.Find("ListCamera").GetComponent<Camera>().WorldToScreenPoint(content.parent.position + new Vector3(110f, -36f, 0f));
			point.z = 0f;

			foreach (float[] press in new[] { new[] { 0f, 4f, 8f }, new[] { 0f, 0f, 0f } })
			{
				for (int frame = 0; frame < 3; frame++)
				{
					EngineHost.SetMouse(point + Vector3.up * press[frame], frame < 2);
					EngineHost.Step();
				}
				EngineHost.Run(0.1f);
			}
			float letGo = content.localPosition.y;
			EngineHost.Run(0.5f);

			Assert.InRange(letGo, 58f, 72f);
			Assert.Equal(letGo, content.localPosition.y);
		}

		/// <summary>
		/// Job 20: the first gold star opens its popup once while signed out (the award waits in the
		/// queue); a second gold star run shows none; signing in hands the award to the server.
		/// </summary>
		[Fact]
		public void AGoldStarShowsItsAchievementOnceAndSignInAwardsIt()
		{
			File.WriteAllText(Path.Combine(_folder, ".quaravelEditorCredentials"), "alice:5f4dcc3b5aa765d6");
			HostRun run = HostRun.Start(_folder, "tap PlayGameButton", "wait 8", "tilt 0 0.5", "wait 14", "show", "wait 6", "tap CONTINUE", "wait 2",
				"tap TRY AGAIN", "wait 2", "tap StartButton", "wait 30", "tap CONTINUE", "wait 2", "tap MAIN MENU", "wait 1", "tap QuaravelButton", "wait 1");

			Assert.Matches("AchievementPopup\\s+Icon <achievement-icon1>\\s+Text \"1 GOLD STAR!\"", run.Screens[0]);
			Assert.Single(Regex.Matches(run.Log, "Would show achievement window"));
			Assert.Single(Regex.Matches(run.Log, "No new achievements granted this time"));
			Assert.Matches("pgsAuthorizationResult=Granted[\\s\\S]*pgsAchievementAwarded pgsAchievementID=11", run.Log);
			Assert.Single(Regex.Matches(run.Log, "pgsAchievementAwarded"));
		}

		/// <summary>
		/// Job 21: signing in and finishing a level log their events, with their parameters, to the
		/// Flurry stand-in (after FlurryMetricsManager's one-second deferral) and the Quaravel SDK's
		/// analytics stand-in.
		/// </summary>
		[Fact]
		public void SignInAndAFinishedLevelReachTheMetricsWithTheirParameters()
		{
			File.WriteAllText(Path.Combine(_folder, ".quaravelEditorCredentials"), "alice:5f4dcc3b5aa765d6");
			HostRun run = HostRun.Start(_folder, "tap QuaravelButton", "tap PlayGameButton", "wait 8", "tilt 0 0.5", "wait 20");

			Assert.Contains("Flurry logEvent: quaravel_connect_try {source=MainMenu, level_progression=1}", run.Log);
			Assert.Contains("Flurry logEvent: quaravel_connect_success {quaravel_rep=0, source=MainMenu, level_progression=1}", run.Log);
			Assert.Contains("DeltaDNA event (kept, not sent): pgsAuthorization pgsAuthorizationResult=Granted", run.Log);
			Assert.Matches("Flurry logEvent: level_completed_1 \\{time=15-19, is_first_time=yes, difficulty=normal, have_speed=no, have_shield=yes, have_magnet=no, vessel=AVATAR CLASSIC, quaravel_connected=yes, quaravel_rep=0\\}", run.Log);
			Assert.Contains("Flurry logEvent: level_progression_normal {level_progression=2}", run.Log);
			Assert.Matches("DeltaDNA event \\(kept, not sent\\): pgsLeaderboardScoreSubmitted pgsLeaderboardID=level1/easy pgsScore=16\\d{5}", run.Log);
		}

		/// <summary>
		/// Nothing in the game opens the login popup, so it is opened here as its API allows.
		/// </summary>
		[Fact]
		public void TheLoginPopupTakesATypedNameAndPasswordAndAcceptsThem()
		{
			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { Path.Combine(AppContext.BaseDirectory, "Resources") };
			EngineHost.PrefsFolder = Path.Combine(_folder, "prefs");
			Make.Camera("Main Camera");
			string accepted = null;
			QuaravelLoginPopup.Open().Accepted += (pName, pPassword) => accepted = pName + ":" + pPassword;

			foreach (string command in new[] { "tap UsernameBox", "type alice", "tap PasswordBox", "type s3cret" })
			{
				Commands.Run(command);
			}
			string typed = Show.Screen();
			Commands.Run("tap LOG IN");

			Assert.Contains("Text \"******\"", typed);
			Assert.Equal("alice:s3cret", accepted);
			Assert.Contains("\"PLEASE WAIT\"", Show.Screen());
		}
	}
}
