using Quaravel;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The leaderboards: the level flipper and back button on the main camera; the controller with
	/// its view-type flipper and info text; and the list, seen through a camera of its own (the view
	/// finds it above itself), with the normal/expert headers, the rows copied from the entry
	/// prefab, the loading spinner and the Quaravel button shown while signed out.
	/// </summary>
	public static class LeaderboardScene
	{
		[Scene("Leaderboard")]
		static void Build()
		{
			Make.Camera("Hud Camera");
			GameObject screen = Make.Object("LeaderboardScreen", null);
			MainMenuScene.Flipper<FlipperButtonMultipleValues>("GfxLevelFlipper", screen, 160f);
			Make.Button<SimpleButton>("GfxGoBackButton", screen, 0f, -200f);

			Board(screen, 110f, -160f, 0.2f);
			Make.Wire(screen.AddComponent<LeaderboardScreen>());
		}

		/// <summary>
		/// The controller with its view-type flipper and info text, and the list seen through a
		/// camera of its own (its bottom at pListBottom of the screen's height); here and on the
		/// post-complete screen.
		/// </summary>
		public static LeaderboardController Board(GameObject pParent, float pFlipperY, float pInfoY, float pListBottom)
		{
			LeaderboardController controller = Make.Object<LeaderboardController>("LeaderboardController", pParent);
			MainMenuScene.Flipper<FlipperButtonMultipleValues>("ViewTypeFlipper", controller.gameObject, pFlipperY);
			Make.Text("InfoText", controller.gameObject, 0f, pInfoY);
			Make.Set(controller, "_wantedViewTypes", new[] { LeaderboardViewType.Daily, LeaderboardViewType.Weekly, LeaderboardViewType.Alltime });

			Camera listCamera = Make.Camera("ListCamera", null, false);
			listCamera.transform.position = new Vector3(1000f, 0f, -100f);
			listCamera.orthographicSize = 90f;
			listCamera.depth = 1f;
			listCamera.rect = new Rect(0.05f, pListBottom, 0.9f, 0.37f);
			GameObject view = Make.Object("LeaderboardView", listCamera.gameObject, 0f, 0f, 100f);
			view.AddComponent<BoxCollider>().size = new Vector3(300f, 180f, 10f);
			view.GetComponent<BoxCollider>().center = new Vector3(0f, -36f, 0f);
			Header("GfxHeaderNormal", view, -60f, "NORMAL");
			Header("GfxHeaderExpert", view, 60f, "EXPERT");
			Make.Object("GfxContent", view, 0f, 54f);
			Make.Object<MeshRenderer>("LoadingSpinner", view, 0f, -18f).gameObject.AddComponent<LoadingSpinner>();
			GameObject ad = Make.Object("QuaravelAdContainer", view, 0f, -18f, -10f);
			Make.Button<SimpleButton>("QuaravelButton", ad, 0f, 0f, "GET QUARAVEL");

			EntryPrefab();

			Make.Wire(view.AddComponent<LeaderboardView>());
			return Make.Wire(controller);
		}

		/// <summary>
		/// The row that LeaderboardView copies for each entry (here and on the post-complete screen):
		/// its texts, star, and the avatar quad that shows the default avatar material until the
		/// user's avatar arrives.
		/// </summary>
		public static LeaderboardEntry EntryPrefab()
		{
			LeaderboardEntry entry = Make.Prefab("EntryPrefab").AddComponent<LeaderboardEntry>();
			Make.Sprite("Background", entry.gameObject, 0f, 0f, "LeaderboardEven", "LeaderboardOdd");
			Make.Text("PositionText", entry.gameObject, -130f, 0f);
			Material defaultAvatar = new Material(Shader.Find("Unlit/Texture")) { name = "DefaultAvatar" };
			Make.Object<MeshRenderer>("ProfileImage", entry.gameObject, -100f, 0f).sharedMaterial = defaultAvatar;
			Make.Set(entry, "_defaultMaterial", defaultAvatar);
			Make.Set(entry, "_currentPlayerColor", new Color(1f, 0.85f, 0.3f, 1f));
			Make.Object<SysFontText>("NameText", entry.gameObject, -40f, 0f);
			Make.Text("UserIDText", entry.gameObject, -40f, -10f);
			Make.Text("TimeText", entry.gameObject, 80f, 0f);
			Make.Sprite("GfxStar", entry.gameObject, 130f, 0f, "Skillstars/0", "Skillstars/1", "Skillstars/2", "SkillstarsExpert/0", "SkillstarsExpert/1", "SkillstarsExpert/2");
			return Make.Wire(entry);
		}

		/// <summary>
		/// A normal/expert header: a toggle with its sprite and a label that the toggle localizes.
		/// </summary>
		static void Header(string pName, GameObject pView, float pX, string pStringId)
		{
			ToggleButton toggle = Make.Object<ToggleButton>(pName, pView, pX, 72f);
			toggle.gameObject.AddComponent<BoxCollider>().size = new Vector3(110f, 30f, 10f);
			toggle.buttonOnSprite = "toggle_on";
			toggle.buttonOffSprite = "toggle_off";
			Make.Sprite("Sprite", toggle.gameObject, 0f, 0f, "toggle_off", "toggle_on");
			tk2dTextMesh label = Make.Object<tk2dTextMesh>("Label", toggle.gameObject);
			label.text = pStringId;
			label.gameObject.AddComponent<SimpleText>();
		}
	}
}
