using System;
using System.IO;
using EVDAFEN;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
	/// <summary>
	/// Rules the game's jobs rest on, through the game's own classes. The game's managers are
	/// singletons that live for the whole test run, so each test uses fresh instances or values of
	/// its own.
	/// </summary>
	public class GameTests : IDisposable
	{
		private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

		public GameTests()
		{
			var root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.slnx")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}
			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { Path.Combine(root, "001_EVDAFEN", "Resources") };
			EngineHost.PrefsFolder = _prefsFolder;
		}

		public void Dispose()
		{
			if (Directory.Exists(_prefsFolder))
			{
				Directory.Delete(_prefsFolder, true);
			}
		}

		[Fact]
		public void OnlyAnUnbrokenRunOfFinishedLevelsMakesTheNextSelectable()
		{
			var progress = new UserProgress();
			progress.ResetProgress();
			progress.SetLevelStar(1, UserProgress.StarGold, false);
			progress.SetLevelStar(2, UserProgress.StarBronze, false);
			progress.SetLevelStar(4, UserProgress.StarSilver, false);

			Assert.Equal(3, progress.GetMaxSelectableLevel(false));
			Assert.Equal(1, progress.GetMaxSelectableLevel(true));
			progress.ResetProgress();
		}

		[Fact]
		public void StarIsBronzeFromTwentySecondsOverParAndTheExpertParIsStricter()
		{
			Assert.Equal(StarValue.Bronze, LevelCompleteScreen.GetStarValue(110f, 1, false));
			Assert.Equal(StarValue.Silver, LevelCompleteScreen.GetStarValue(85f, 1, true));
		}
	}
}
