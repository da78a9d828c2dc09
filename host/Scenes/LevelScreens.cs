using Quaravel;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes around a level: the stub that loads the next scene, the level-complete screen with
	/// its three sections, the post-complete screen with the level's board, the two endings.
	/// </summary>
	public static class LevelScreens
	{
		[Scene("StubLoader")]
		static void StubLoader()
		{
			Make.Camera("Main Camera");
			Make.Object<StubLoader>("StubLoader", null);
		}

		[Scene("LevelComplete")]
		static void LevelComplete()
		{
			Camera camera = Make.Camera("Main Camera");
			// The header first, so it has started (and hidden its titles) before the screen sets them.
			MenuHeader header = ShopParts.Header(null);
			GameObject root = Make.Object("LevelCompleteScreen", null);

			LevelCompleteOrbsSection orbs = Section<LevelCompleteOrbsSection>("OrbsGroup", root, 120f);
			Make.Text("PenaltyText", orbs.Container, 0f, -40f);
			Make.Label("ExcellentLabel", Make.Text("ExcellentText", orbs.Container, 0f, -40f).gameObject, 0f, 0f, "Excellent!");
			Make.Wire(orbs);

			LevelCompleteTimeSection time = Section<LevelCompleteTimeSection>("TimeGroup", root, 20f);
			Make.Text("PenaltyText", time.Container, 0f, -40f);
			Make.Text("TitleBest", time.Container, -60f, -60f);
			Make.Text("TitleBestValue", time.Container, 60f, -60f);
			Make.Wire(time);

			LevelCompleteFinalSection result = Section<LevelCompleteFinalSection>("ResultGroup", root, -90f);
			Make.Sprite("Star", result.Container, -100f, 0f, "SkillstarsLarge/0", "SkillstarsLarge/1", "SkillstarsLarge/2", "SkillstarsExpertLarge/0", "SkillstarsExpertLarge/1", "SkillstarsExpertLarge/2");
			GameObject subContainer = Make.Object("SubContainer", result.Container, 0f, -40f);
			Make.Text("NextStarText", subContainer, 20f, 0f);
			Make.Sprite("NextStarIcon", subContainer, -60f, 0f, "Skillstars/1", "Skillstars/2", "SkillstarsExpert/1", "SkillstarsExpert/2");
			Make.Wire(result);

			Make.Button<SimpleButton>("ContinueButton", root, 0f, -190f);
			LevelCompleteScreen screen = root.AddComponent<LevelCompleteScreen>();
			screen.CameraObject = camera.gameObject;
			screen.SfxTick = new AudioClip { name = "tick", length = 0.1f };
			screen.SfxStar = new AudioClip { name = "star", length = 0.5f };
			screen.SfxStarBig = new AudioClip { name = "big star", length = 1f };
			Make.Set(screen, "_menuHeader", header);
			Make.Wire(screen);
		}

		/// <summary>
		/// A results row: its title and value inside the container that it shows when it starts.
		/// </summary>
		static T Section<T>(string pName, GameObject pParent, float pY) where T : LevelCompleteSection
		{
			T section = Make.Object<T>(pName, pParent, 0f, pY);
			GameObject container = Make.Object("Container", section.gameObject);
			Make.Text("Title", container, -60f, 0f);
			Make.Text("Value", container, 60f, 0f);
			section.Container = container;
			return section;
		}

		/// <summary>
		/// Next level, try again and main menu, the level's leaderboard (normal/expert headers and
		/// its rows, seen through a camera of its own) and the confirm dialog.
		/// </summary>
		[Scene("PostComplete")]
		static void PostComplete()
		{
			Make.Camera("Hud Camera");
			MenuHeader header = ShopParts.Header(null);
			GameObject root = Make.Object("PostCompleteScreen", null);
			Make.Button<SimpleButton>("ButtonNextLevel", root, 0f, -110f);
			Make.Button<SimpleButton>("ButtonTryAgain", root, 0f, -160f);
			Make.Button<SimpleButton>("ButtonMainMenu", root, 0f, -210f);
			MainMenuScene.Alert<ConfirmScreen>(root);

			LeaderboardScene.Board(root, 150f, -60f, 0.4f);

			PostCompleteScreen screen = root.AddComponent<PostCompleteScreen>();
			Make.Set(screen, "_menuHeader", header);
			Make.Wire(screen);
		}

		[Scene("EndOfChapterOne")]
		static void EndOfChapterOne()
		{
			Make.Camera("Main Camera");
			EndOfChapterOne screen = Make.Object<EndOfChapterOne>("EndOfChapterOne", null);
			Make.Button<SimpleButton>("ContinueButton", screen.gameObject, 0f, -180f);
			Make.Wire(screen);
		}

		[Scene("EndOfGame")]
		static void EndOfGame()
		{
			Make.Camera("Main Camera");
			EndOfGameScreen screen = Make.Object<EndOfGameScreen>("EndOfGameScreen", null);
			Make.Label("TotalTimeTitle", screen.gameObject, 0f, 120f, "TOTAL TIME");
			Make.Text("TotalTimeText", screen.gameObject, 0f, 90f);
			Make.Text("CompareQuaravelText", screen.gameObject, 0f, 20f);
			Make.Button<GetQuaravelSimpleButton>("QuaravelButton", screen.gameObject, 0f, -80f, "GET QUARAVEL");
			Make.Button<SimpleButton>("ContinueButton", screen.gameObject, 0f, -180f);
			Make.Wire(screen);
		}
	}
}
