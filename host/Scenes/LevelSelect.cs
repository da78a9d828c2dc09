using UnityEngine;

namespace Host
{
	/// <summary>
	/// The level select screen: the header with its back button, the start button, and the two
	/// chapters' pages of the level map (LevelCircle) on a swipe selector.
	/// </summary>
	public static class LevelSelectScene
	{
		[Scene("LevelSelect")]
		static void Build()
		{
			UnityEngine.Camera camera = Make.Camera("Main Camera");
			UnityEngine.GameObject screen = Make.Object("LevelSelectScreen", null);
			ShopParts.Header(screen);
			Make.Button<SimpleButton>("BtnStart", screen, 0f, -180f);
			Make.Object("BtnCheat", screen);
			SwipeSelector swiper = Make.Object<SwipeSelector>("SwipeSelector", screen);
			GameObject pages = Make.Object("Pages", swiper.gameObject);
			BoxCollider touch = Make.Object<BoxCollider>("TouchArea", swiper.gameObject, 0f, 50f, 20f);
			touch.size = new Vector3(320f, 200f, 10f);
			LevelCircle[] circles = { Page("LevelCircle", pages, 0f, 0f, 1, 10, true), Page("LevelCircleExtended", pages, 320f, 0f, 12, 22, true) };
			Make.Set(swiper, "_touchCollider", touch);
			Make.Set(swiper, "_movingObject", pages.transform);
			Make.Set(swiper, "_selectableObjects", new[] { circles[0].transform, circles[1].transform });
			// Added last, so the header has started (and hidden its titles) before the screen sets them.
			LevelSelectScreen select = screen.AddComponent<LevelSelectScreen>();
			select.viewCamera = camera;
			Make.Set(select, "_levelCircles", circles);
			Make.Wire(select);
		}

		/// <summary>
		/// A page of the level map (LevelCircle, also shown by the loading screen): for each level its
		/// highlight (SelectedN), its star (Stars/StarN) and, where levels are chosen, the tap target
		/// the screen reads the level from (ColliderN); the level after the last is the page's end
		/// level.
		/// </summary>
		public static LevelCircle Page(string pName, GameObject pParent, float pX, float pY, int pFirst, int pLast, bool pTapTargets)
		{
			LevelCircle circle = Make.Object<LevelCircle>(pName, pParent, pX, pY);
			GameObject stars = Make.Object("Stars", circle.gameObject);
			for (int level = pFirst; level <= pLast + 1; level++)
			{
				float x = -105f + 70f * ((level - pFirst) % 4), y = 110f - 60f * ((level - pFirst) / 4);
				Make.Sprite("Selected" + level, circle.gameObject, x, y, "select_" + level, "unlocked_" + level, "Select" + level.ToString("00")).gameObject.AddComponent<LevelSelectGfx>();
				Make.Sprite("Star" + level, stars, x, y - 22f, "Skillstars/0", "Skillstars/1", "Skillstars/2", "SkillstarsExpert/0", "SkillstarsExpert/1", "SkillstarsExpert/2", "level_lock");
				if (pTapTargets)
				{
					Make.Object<BoxCollider>("Collider" + level, circle.gameObject, x, y).size = new Vector3(60f, 50f, 10f);
				}
			}
			Make.Set(circle, "_firstSelectableLevel", pFirst);
			Make.Set(circle, "_lastSelectableLevel", pLast);
			return circle;
		}
	}
}
