using Quaravel;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes around a level: the stub that loads the next scene, the level-complete screen with
	/// its three sections, the post-complete screen with the level's board, the two endings, and the
	/// level circle that the loading screen shows.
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
			MenuHeader header = Header(null);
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

		static MenuHeader Header(GameObject pParent)
		{
			MenuHeader header = Make.Object<MenuHeader>("MenuHeader", pParent);
			Make.Text("TitleSingle", header.gameObject, 0f, 200f);
			Make.Text("Title", header.gameObject, 0f, 210f);
			Make.Text("Subtitle", header.gameObject, 0f, 185f);
			Make.Button<SimpleButton>("BackButton", header.gameObject, -120f, 200f, 60f, 40f);
			return Make.Wire(header);
		}

		/// <summary>
		/// Next level, try again and main menu, the level's leaderboard (normal/expert headers and
		/// its rows, seen through a camera of its own) and the confirm dialog.
		/// </summary>
		[Scene("PostComplete")]
		static void PostComplete()
		{
			Make.Camera("Hud Camera");
			MenuHeader header = Header(null);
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

		/// <summary>
		/// A page of the level map (LevelCircle) for levels pFirst..pLast: a highlight per level plus
		/// the page's overlay after the last, and the levels' stars.
		/// </summary>
		public static LevelCircle Circle(string pName, GameObject pParent, int pFirst, int pLast)
		{
			LevelCircle circle = Make.Object<LevelCircle>(pName, pParent, 0f, 40f);
			Make.Set(circle, "_firstSelectableLevel", pFirst);
			Make.Set(circle, "_lastSelectableLevel", pLast);
			GameObject stars = Make.Object("Stars", circle.gameObject);
			for (int i = pFirst; i <= pLast + 1; i++)
			{
				float angle = 2f * Mathf.PI * (i - pFirst) / (pLast - pFirst + 2);
				float x = 100f * Mathf.Sin(angle), y = 100f * Mathf.Cos(angle);
				Make.Sprite("Selected" + i, circle.gameObject, x, y, "select_" + i, "unlocked_" + i, "Select" + i.ToString("D2")).gameObject.AddComponent<LevelSelectGfx>();
				if (i <= pLast)
				{
					Make.Sprite("Star" + i, stars, x, y - 20f, "Skillstars/0", "Skillstars/1", "Skillstars/2", "SkillstarsExpert/0", "SkillstarsExpert/1", "SkillstarsExpert/2", "level_lock");
				}
			}
			return circle;
		}
	}
}
