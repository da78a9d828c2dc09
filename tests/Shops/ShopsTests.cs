/*
 * Plays level select, boosters, avatars, hard currency and the IAP shop through the built host,
 * after HostRun.Finished has written the finished levels into each test's own folder. Several
 * tests run the host twice in one folder, the second run being a restart that shows what the first
 * kept. The paid purchase instead loads the host's scenes in this process with
 * GoogleIAB.TestPaysPurchases on, saves the stores itself and checks them from a host restart and
 * from HostRun.Prefs. Dispose puts back the process-wide flags those tests change, so a later test
 * starts with billing unpaid and audio unmuted.
 */
using System;
using System.IO;
using EVDAFEN;
using Host;
using Tests.Host;
using UnityEngine;
using Xunit;

namespace Tests.Shops
{
	/// <summary>
	/// Jobs 6 to 10 (level select, boosters, avatars, hard currency, IAP shop), played through the
	/// host from its start; the paid purchase runs the host's scenes in this process, since the host
	/// offers no way to make the billing pay.
	/// </summary>
	public class ShopsTests : IDisposable
	{
		private readonly string _folder = HostRun.NewFolder();

		public void Dispose()
		{
			GoogleIAB.TestPaysPurchases = false;
			Audio.IsMusicMuted = false;
			Audio.IsSoundEffectsMuted = false;
			Directory.Delete(_folder, true);
			// Called after the delete, so the stores this process keeps are read again from the
			// now missing prefs path rather than holding this test's values into the next test.
			HostRun.Prefs(_folder);
		}

		[Fact]
		public void LevelSelectOffersTheFinishedLevelsAndTheNextWithTheirStarsAndStartGoesToBoosters()
		{
			HostRun.Finished(_folder, 2, UserProgress.StarBronze);
			// Level 2 stays bronze while level 1 is written again as gold, which the select screen
			// shows as Skillstars/0 and Skillstars/2; level 3 is the next selectable one.
			HostRun.Finished(_folder, 1);

			// Tapping Collider4, beyond the next selectable level, leaves level 3 selected in
			// Screens[0].
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "tap Collider4", "show", "tap Collider1", "tap BtnStart", "show", "key Escape", "tap BackButton", "show");

			string select = run.Screens[0];
			Assert.Contains("Subtitle \"03 LEAP OF FAITH\"", select);
			Assert.Contains("Selected3 <Select03>", select);
			Assert.Contains("Star1 <Skillstars/2>", select);
			Assert.Contains("Star2 <Skillstars/0>", select);
			Assert.DoesNotContain("Selected4", select);
			Assert.StartsWith("== BoosterSelection", run.Screens[1]);
			Assert.Contains("Subtitle \"01 ASCENSION\"", run.Screens[1]);
			Assert.StartsWith("== MainMenu", run.Screens[2]);
		}

		[Fact]
		public void OwnedBoostersToggleForTheLevelAndTooLittleCurrencyLeadsToTheIAPShop()
		{
			HostRun.Finished(_folder, 1, UserProgress.StarBronze);

			// The shield starts switched on and speed locked; the taps switch the shield off and
			// buy speed, then the magnet's purchase finds too few credits and YES opens the IAP
			// shop.
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "tap Collider1", "tap BtnStart", "show", "tap BoosterShield", "tap BoosterSpeed", "tap PurchaseButton", "show",
				"tap BoosterMagnet", "tap PurchaseButton", "show", "tap YES", "show", "tap BackButton", "tap BackButton", "tap StartButton", "wait 4", "show");

			Assert.Matches("BoosterSpeed \\(button\\)\\s+IconLocked <booster_speed_locked>", run.Screens[0]);
			Assert.Matches("BoosterShield \\(button\\)\\s+IconEnabled <booster_shield_on>", run.Screens[0]);
			Assert.Matches("BoosterSpeed \\(button\\)\\s+IconEnabled <booster_speed_on>", run.Screens[1]);
			Assert.Matches("IconDisabled <booster_shield_off>\\s+NameText \"SHIELD\"\\s+OnOffText \"OFF\"", run.Screens[1]);
			Assert.Contains("LblTitle \"NOT ENOUGH CREDITS\"", run.Screens[2]);
			Assert.StartsWith("== IAPShop", run.Screens[3]);
			// The level starts without the shield switched off for it.
			Assert.StartsWith("== level1-1", run.Screens[4]);
			Assert.Contains("VesselAnimator", run.Screens[4]);
			Assert.DoesNotContain("ShieldAnimator", run.Screens[4]);
		}

		[Fact]
		public void TheAvatarShopBuysWithCurrencyAndEquipsTheVesselTheGameThenWears()
		{
			HostRun.Finished(_folder, 1, UserProgress.StarBronze);

			// The swipe moves the avatar list on to Phantom, which is bought, equipped and then
			// worn by the vessel in the level.
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "tap Collider1", "tap BtnStart", "tap AvatarButton", "show", "swipe TouchArea -100", "tap PurchaseButton", "show",
				"tap EquipButton", "show", "tap StartButton", "wait 4", "show");

			Assert.Contains("AvatarName \"CLASSIC\"", run.Screens[0]);
			Assert.Matches("Phantom\\s+AvatarIcon <Phantom/icon>\\s+LockedIcon <lock>", run.Screens[0]);
			Assert.Contains("AvatarName \"PHANTOM\"", run.Screens[1]);
			Assert.Contains("EquipButton (button)", run.Screens[1]);
			Assert.Contains("BalanceText \"20\"", run.Screens[1]);
			Assert.Contains("Avatar <Phantom/icon>", run.Screens[2]);
			Assert.Contains("VesselAnimator <Phantom/24>", run.Screens[3]);
		}

		[Fact]
		public void TheStartupCurrencyIsGrantedOnceShownSpentEarnedInALevelAndKeptAfterARestart()
		{
			HostRun.Finished(_folder, 1, UserProgress.StarBronze);
			// A chance an older version kept in its settings store is moved over once, not again at
			// each start.
			PersistentStore.GetInstance("DN1UserSettings").Set("HCSpawnChance", 6);
			new UserProgress().HCSpawnChance = 100;
			DarkNebulaQuaravel.Connect.UserData.Storage.Save();
			PersistentStore.GetInstance("DN1UserSettings").Save();

			// Buying speed takes the balance from 100 to 40, so it costs 60 here.
			HostRun first = HostRun.Start(_folder, "tap PLAY GAME", "tap Collider1", "tap BtnStart", "show", "tap AddHCButton", "show", "tap BackButton", "tap BoosterSpeed", "tap PurchaseButton", "show");
			// The restart keeps 40 and the speed booster; with the chance at 100, finishing level
			// 1 raises the balance to 50 on the next level's boosters.
			HostRun second = HostRun.Start(_folder, "tap PLAY GAME", "tap Collider1", "tap BtnStart", "show", "tilt 0 0.5", "tap StartButton", "wait 18", "tap CONTINUE", "wait 2", "tap NEXT LEVEL", "wait 1", "show");

			Assert.Contains("BalanceText \"100\"", first.Screens[0]);
			Assert.StartsWith("== IAPShop", first.Screens[1]);
			Assert.Contains("BalanceText \"100\"", first.Screens[1]);
			Assert.Contains("BalanceText \"40\"", first.Screens[2]);
			Assert.Contains("BalanceText \"40\"", second.Screens[0]);
			Assert.Contains("IconEnabled <booster_speed_on>", second.Screens[0]);
			Assert.Contains("BalanceText \"50\"", second.Screens[1]);
		}

		[Fact]
		public void TheIAPShopShowsTheBillingPricesAndAnUnpaidPurchaseFailsAndGrantsNothing()
		{
			HostRun.Finished(_folder, 1, UserProgress.StarBronze);

			// BtnStart is tapped with no level tapped first; the purchase is not paid, so it shows
			// a failure that is gone two seconds later.
			HostRun run = HostRun.Start(_folder, "tap PLAY GAME", "tap BtnStart", "tap AddHCButton", "show", "tap hardcurrency_pack_1/BuyButton", "show", "wait 2", "show");

			Assert.Matches("ItemLabel \"200 CREDITS\"[^=]+PriceLabel \"\\$0.99\"", run.Screens[0]);
			Assert.Matches("ItemLabel \"UNLOCK EVERYTHING\"[^=]+PriceLabel \"\\$9.99\"", run.Screens[0]);
			Assert.Contains("FailText \"PURCHASE FAILED\"", run.Screens[1]);
			Assert.Contains("BalanceText \"100\"", run.Screens[1]);
			Assert.DoesNotContain("PURCHASE FAILED", run.Screens[2]);
			// Reading the stores back shows the failed purchase kept neither currency nor the IAP
			// flag.
			HostRun.Prefs(_folder);
			Assert.Equal(100, HardCurrencyManager.Instance.Amount);
			Assert.False(UserPurchases.Instance.HasPurchasedIAP);
		}

		[Fact]
		public void APaidPurchaseGrantsCurrencyAndUnlockAllAndBothAreKept()
		{
			HostRun.Finished(_folder, 1, UserProgress.StarBronze);
			InProcess();
			GoogleIAB.TestPaysPurchases = true;
			Application.LoadLevel("IAPShop");
			EngineHost.Run(1f);
			int before = HardCurrencyManager.Instance.Amount;

			Commands.Run("tap hardcurrency_pack_1/BuyButton");
			// Checked right after the tap, without stepping frames, so the 200 credits are granted
			// within the command.
			Assert.Equal(before + 200, HardCurrencyManager.Instance.Amount);
			Commands.Run("tap unlock_all/BuyButton");
			EngineHost.Run(4f);
			// Unlock all returns to MainMenu within the four seconds run.
			Assert.Equal("MainMenu", Application.loadedLevelName);
			// As the game saves its stores when it quits (their quit hooks in this process went with
			// the engine's reset).
			PersistentStore.GetInstance("DN1UserSettings").Save();
			PersistentStore.GetInstance("HCLocal").Save();

			HostRun restart = HostRun.Start(_folder, "tap PLAY GAME", "tap BtnStart", "show");
			// After unlock all, the restarted host's booster screen shows neither a balance nor
			// locked boosters.
			Assert.DoesNotContain("HCBalance", restart.Screens[0]);
			Assert.DoesNotContain("IconLocked", restart.Screens[0]);
			HostRun.Prefs(_folder);
			Assert.Equal(before + 200, HardCurrencyManager.Instance.Amount);
			Assert.True(UserPurchases.Instance.HasUnlockAll);
		}

		/// <summary>
		/// The host's scenes registered in this process, with music and sound off: the game's pool of
		/// audio objects outlives the engine's reset between tests.
		/// </summary>
		private static void InProcess()
		{
			Audio.IsMusicMuted = true;
			Audio.IsSoundEffectsMuted = true;
			// So Application.LoadLevel in this process finds the host's scenes, such as IAPShop.
			SceneAttribute.RegisterAll(typeof(Program).Assembly);
		}
	}
}
