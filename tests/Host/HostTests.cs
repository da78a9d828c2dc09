/*
 * Plays the main menu through the built host, one child process per HostRun.Start, each test in
 * its own new folder that Dispose deletes. Screens holds the host's output for each `show` in
 * order, so each index below is the count of earlier shows. A second Start in the same folder is a
 * restart that reads the prefs the first run kept.
 */
using System;
using System.IO;
using Xunit;

namespace Tests.Host
{
	/// <summary>
	/// Jobs 1 to 3, played through the host from its start.
	/// </summary>
	public class HostTests : IDisposable
	{
		private readonly string _folder = HostRun.NewFolder();

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		[Fact]
		public void TheMenuStartsWithItsLocalizedTextsAndMusic()
		{
			HostRun run = HostRun.Start(_folder, "show");

			string menu = run.Screens[0];
			Assert.StartsWith("== MainMenu", menu);
			foreach (string text in new[] { "PLAY GAME", "OPTIONS", "LEADERBOARDS", "QUIT", "GET QUARAVEL" })
			{
				Assert.Contains("\"" + text + "\"", menu);
			}
			Assert.DoesNotContain("#", menu);
			Assert.Contains("(playing menu music", menu);
		}

		[Fact]
		public void LeaderboardsOpensTheBoardsAndPlayWithoutProgressLoadsTheFirstLevel()
		{
			HostRun run = HostRun.Start(_folder, "tap LeaderboardsButton", "show", "key Escape", "wait 1", "tap PlayGameButton", "show");

			Assert.StartsWith("== Leaderboard", run.Screens[0]);
			Assert.StartsWith("== LoadLevel", run.Screens[1]);
			Assert.Contains("\"01 ASCENSION\"", run.Screens[1]);
		}

		[Fact]
		public void QuitAndEscapeAskBeforeQuitting()
		{
			// Escape opens the quit question and NO closes it; QuitButton asks again, and YES
			// quits, so the last show prints nothing and only two screens exist.
			HostRun run = HostRun.Start(_folder, "key Escape", "show", "tap NO", "tap QuitButton", "show", "tap YES", "show");

			Assert.Contains("\"QUIT?\"", run.Screens[0]);
			Assert.Contains("\"QUIT?\"", run.Screens[1]);
			Assert.Equal(2, run.Screens.Count);
			Assert.True(run.Quit);
		}

		[Fact]
		public void OptionsStayChangedAfterARestart()
		{
			string[] flip = { "tap OptionsButton", "tap FlipperMusic/ButtonRight", "tap FlipperSound/ButtonRight", "tap FlipperVibration/ButtonLeft", "tap FlipperDifficulty/ButtonRight", "show" };
			HostRun first = HostRun.Start(_folder, flip);
			// second.Screens[0] is the menu after the restart, so with music disabled it must play
			// no menu music; Screens[1] is the options read back from the kept prefs.
			HostRun second = HostRun.Start(_folder, "show", "tap OptionsButton", "show");

			foreach (string options in new[] { first.Screens[0], second.Screens[1] })
			{
				Assert.Matches("MUSIC\"\\s+Value \"DISABLED\"", options);
				Assert.Matches("SOUND EFFECTS\"\\s+Value \"DISABLED\"", options);
				Assert.Matches("VIBRATION\"\\s+Value \"DISABLED\"", options);
				Assert.Matches("DIFFICULTY\"\\s+Value \"EXPERT\"", options);
				Assert.DoesNotContain("#", options);
			}
			Assert.DoesNotContain("(playing menu music", second.Screens[0]);
		}
	}
}
