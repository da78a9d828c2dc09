using System;
using System.IO;
using Tests.Host;
using Xunit;

namespace Tests.Levels
{
	/// <summary>
	/// Jobs 4 and 11 to 17 (steering after calibration, loading, playing, pausing, game over, level
	/// complete, post complete and the two endings), played through the host from its start. The
	/// course is the same on every level: cells at z 400, 480, 560 (middle lane), a checkpoint at
	/// 1000, a speed zone, a bump jumping the spike behind it, a spike by the right wall, and the end.
	/// </summary>
	public class LevelsTests : IDisposable
	{
		private readonly string _folder = HostRun.NewFolder();

		public void Dispose()
		{
			Directory.Delete(_folder, true);
			HostRun.Prefs(_folder);
		}

		/// <summary>
		/// Job 4: calibrated on the menu's screen while tilted forward, that tilt holds the vessel
		/// still in the level; tilted further it moves on, until two fingers make the new tilt the
		/// centre.
		/// </summary>
		[Fact]
		public void TiltSteersFromTheCentreCalibratedInTheMenuOrWithTwoFingers()
		{
			HostRun run = HostRun.Start(_folder, "tilt 0 0.5", "tap OptionsButton", "tap CALIBRATE CONTROLS", "tap ButtonCalibrate", "wait 3", "tap BtnGoBack", "tap PLAY GAME", "wait 5",
				"show", "tilt 0 0.95", "show", "touch 2", "wait 3", "show");

			Assert.Contains("GfxTextOrbs \"0/5\"", run.Screens[0]);
			Assert.Contains("GfxTextOrbs \"3/5\"", run.Screens[1]);
			Assert.Contains("GfxTextOrbs \"3/5\"", run.Screens[2]);
		}

		/// <summary>
		/// Job 11: the level chosen (12) is named on the loading screen with its circle, and the scene
		/// that buildsettings names for it is opened and started.
		/// </summary>
		[Fact]
		public void LoadLevelNamesTheLevelAndOpensItsScene()
		{
			HostRun.Finished(_folder, 11);
			UserSettings.Instance.SetLastSelectedLevel(12, false);

			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "tap Collider12", "tap BtnStart", "tap PLAY", "show", "wait 3", "show");

			Assert.StartsWith("== LoadLevel", run.Screens[0]);
			Assert.Contains("LevelName \"12 LEVEL 12\"", run.Screens[0]);
			Assert.Contains("Selected12 <Select12>", run.Screens[0]);
			Assert.StartsWith("== level1b-1", run.Screens[1]);
			Assert.Matches("GfxTextTime \"00:0[1-9]", run.Screens[1]);
		}

		/// <summary>
		/// Job 12: tilted forward the vessel collects the middle lane's cells; steered into the spike
		/// by the right wall it loses a life and comes back at the checkpoint it passed.
		/// </summary>
		[Fact]
		public void TiltSteersCellsCountAndAHitCostsALifeAtTheLastCheckpoint()
		{
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "wait 3", "tilt 0 0.5", "show", "tilt 0.3 0.5", "wait 2", "show");

			Assert.Contains("GfxTextOrbs \"3/5\"", run.Screens[0]);
			Assert.Contains("GfxTextLives \"X2\"", run.Screens[0]);
			Assert.Contains("GfxTextLives \"X1\"", run.Screens[1]);
			Assert.Contains("\"1 LIFE LEFT\"", run.Screens[1]);
			Assert.Matches("Checkpoint\\s+Gfx <checkpoint>", run.Screens[1]);
		}

		/// <summary>
		/// Job 13: a tap pauses; options open and close inside the level; resume plays on; restart asks
		/// and loads the level again.
		/// </summary>
		[Fact]
		public void ATapPausesAndThePauseScreenResumesOpensOptionsAndRestarts()
		{
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "wait 3", "tap VesselEntity", "show", "tap OPTIONS", "show", "tap BtnGoBack", "tap RESUME GAME", "show",
				"tap VesselEntity", "tap RESTART LEVEL", "show", "tap YES", "show");

			Assert.Contains("LblTitle \"GAME PAUSED\"", run.Screens[0]);
			Assert.Contains("Title \"MUSIC\"", run.Screens[1]);
			Assert.DoesNotContain("PauseScreen", run.Screens[2]);
			Assert.NotEqual(Time(run.Screens[0]), Time(run.Screens[2]));
			Assert.Contains("LblTitle \"RESTART LEVEL?\"", run.Screens[3]);
			Assert.StartsWith("== LoadLevel", run.Screens[4]);
			Assert.Contains("LevelName \"01 ASCENSION\"", run.Screens[4]);
		}

		/// <summary>
		/// Job 14: with the last life lost the game-over screen offers continue and main menu;
		/// continue goes on to the level's boosters.
		/// </summary>
		[Fact]
		public void NoLivesLeftShowsGameOverAndContinueGoesToTheBoosters()
		{
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "wait 3", "tilt 0.3 0.5", "wait 8", "show", "tap CONTINUE", "wait 1", "show");

			Assert.Contains("LblTitle \"GAME OVER\"", run.Screens[0]);
			Assert.Contains("Label \"MAIN MENU\"", run.Screens[0]);
			Assert.Contains("GfxTextLives \"X0\"", run.Screens[0]);
			Assert.StartsWith("== BoosterSelection", run.Screens[1]);
			Assert.Contains("Subtitle \"01 ASCENSION\"", run.Screens[1]);
		}

		/// <summary>
		/// Job 15: three cells missed add three seconds; under par the star is gold; time and star are
		/// kept; a tap anywhere skips the count-up to CONTINUE. A slower run is silver, tells the time
		/// to gold and leaves the best time.
		/// </summary>
		[Fact]
		public void LevelCompleteAddsMissedCellsAndStarsAgainstParKeepingTheBest()
		{
			HostRun fast = HostRun.Start(_folder, "tap PLAY GAME", "wait 3", "tilt 0.1 0.5", "tilt -0.1 0.5", "tilt 0 0.5", "wait 10", "tap", "show");
			HostRun slow = HostRun.Start(_folder, "tilt 0 0", "tap PLAY GAME", "tap Collider1", "tap BtnStart", "tap PLAY", "wait 95", "tilt 0 0.5", "wait 18", "show");

			Assert.Contains("Value \"2/5\"", fast.Screens[0]);
			Assert.Contains("PenaltyText \"+3 SECONDS FOR MISSED CELLS\"", fast.Screens[0]);
			Assert.Matches("YOUR TIME\"\\s+Value \"00:14\\.517\"", fast.Screens[0]);
			Assert.Contains("Star <SkillstarsLarge/2>", fast.Screens[0]);
			Assert.Contains("Label \"CONTINUE\"", fast.Screens[0]);
			Assert.Contains("Value \"SILVER STAR!\"", slow.Screens[0]);
			Assert.Contains("TO THE NEXT STAR\"", slow.Screens[0]);
			Assert.Contains("TitleBestValue \"00:14.517\"", slow.Screens[0]);
			HostRun.Prefs(_folder);
			UserProgress progress = new UserProgress();
			Assert.Equal(14.517f, progress.GetBestTime(1, false), 2);
			Assert.Equal(UserProgress.StarGold, progress.GetLevelStar(1, false));
		}

		/// <summary>
		/// Job 16: continue from the results opens the post-complete screen with the level's row;
		/// next level goes on to the next level's boosters.
		/// </summary>
		[Fact]
		public void PostCompleteShowsTheLevelsRowAndNextLevelGoesOn()
		{
			HostRun run = HostRun.Start(_folder, "tilt 0 0.5", "tap PLAY GAME", "wait 18", "tap CONTINUE", "wait 2", "show", "tap NEXT LEVEL", "wait 1", "show");

			Assert.StartsWith("== PostComplete", run.Screens[0]);
			Assert.Contains("Label \"TRY AGAIN\"", run.Screens[0]);
			Assert.Matches("NameText \"PLAYER\"\\s+TimeText \"00:09\\.183\"\\s+GfxStar <Skillstars/2>", run.Screens[0]);
			Assert.StartsWith("== BoosterSelection", run.Screens[1]);
			Assert.Contains("Subtitle \"02 SPEED ZONE A\"", run.Screens[1]);
		}

		/// <summary>
		/// Job 17: level 11 ends in the end of chapter one (reported as a first completion that
		/// unlocks level 12), whose continue opens level select; level 23 ends in the end of the game
		/// with the total time.
		/// </summary>
		[Fact]
		public void LevelsElevenAndTwentyThreeEndTheChapterAndTheGame()
		{
			HostRun.Finished(_folder, 10);
			HostRun chapter = HostRun.Start(_folder, "tilt 0 0.5", "tap PLAY GAME", "tap Collider11", "tap BtnStart", "tap PLAY", "wait 14", "show", "tap CONTINUE", "wait 1", "show");
			HostRun.Finished(_folder, 22);
			UserSettings.Instance.SetLastSelectedLevel(22, false);
			HostRun game = HostRun.Start(_folder, "tilt 0 0.5", "tap PLAY GAME", "tap Collider23", "tap BtnStart", "tap PLAY", "wait 14", "show", "tap CONTINUE", "wait 1", "show");

			Assert.StartsWith("== EndOfChapterOne", chapter.Screens[0]);
			Assert.Contains("level_progression=12}", chapter.Log);
			Assert.Contains("level_completed_11 {is_first_time=yes", chapter.Log);
			Assert.StartsWith("== LevelSelect", chapter.Screens[1]);
			Assert.StartsWith("== EndOfGame", game.Screens[0]);
			Assert.Contains("TotalTimeText \"03:30.000\"", game.Screens[0]);
			Assert.StartsWith("== MainMenu", game.Screens[1]);
		}

		private static string Time(string pScreen)
		{
			int start = pScreen.IndexOf("GfxTextTime");
			return pScreen.Substring(start, pScreen.IndexOf('\n', start) - start);
		}
	}
}
