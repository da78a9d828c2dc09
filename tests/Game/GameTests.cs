using System;
using System.IO;
using System.Linq;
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
	public class GameTests
	{
		public GameTests()
		{
			var root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.slnx")))
			{
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			}
			EngineHost.Reset();
			EngineHost.ResourceFolders = new[] { Path.Combine(root, "001_EVDAFEN", "Resources") };
			EngineHost.PrefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
		}

		[Fact]
		public void LevelNumbersLoadTheScenesListedInBuildSettings()
		{
			LevelManager.Current.LoadScenes();

			Assert.Equal(new[] { "level1-1", "level1-11", "level1b-1", "level1b-12" }, new[] { 1, 11, 12, 23 }.Select(LevelManager.Current.GetSceneName));
		}

		[Fact]
		public void HardCurrencyStartsWithTheBuildGrantAndRefusesToSpendMoreThanTheBalance()
		{
			PersistentStore.GetInstance("HCLocal").Remove("HardCurrency");
			var currency = new HardCurrencyManager();

			Assert.Equal(100, currency.Amount);
			Assert.False(currency.Spend(101));
			Assert.Equal(100, currency.Amount);
			Assert.True(currency.Spend(100));
			Assert.Equal(0, currency.Amount);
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
		public void StarIsGoldAtParSilverWithinTwentySecondsAndBronzeBeyond()
		{
			Assert.Equal(StarValue.Gold, LevelCompleteScreen.GetStarValue(90f, 1, false));
			Assert.Equal(StarValue.Silver, LevelCompleteScreen.GetStarValue(109.9f, 1, false));
			Assert.Equal(StarValue.Bronze, LevelCompleteScreen.GetStarValue(110f, 1, false));
			Assert.Equal(StarValue.Silver, LevelCompleteScreen.GetStarValue(85f, 1, true));
		}

		[Fact]
		public void SettingsAreSavedAtOnceAndADefaultNeverOverwritesThem()
		{
			UserSettings.Instance.IsExpertMode = true;
			UserSettings.Instance.SetVibration(false);

			EngineHost.Reset();
			PersistentStore.GetInstance("Storage.persistent").Load();

			Assert.True(UserSettings.Instance.IsExpertMode);
			Assert.False(UserSettings.Instance.GetVibration());
			UserSettings.Instance.IsExpertMode = false;
			UserSettings.Instance.SetVibration(true);
		}
	}
}
