using UnityEngine;

namespace Host
{
	/// <summary>
	/// The main menu: its buttons, the Quaravel buttons and, as children that MainMenuScreen finds,
	/// the options, calibrate, robot-ball and alert overlays. The overlays' builders are public so
	/// that other scenes (the in-level pause options) can make the same screens.
	/// </summary>
	public static class MainMenuScene
	{
		/// <summary>
		/// One clip for every load of the menu, as an asset is, so the music plays on across returns.
		/// </summary>
		static readonly AudioClip Music = new AudioClip { name = "menu music" };

		[Scene("MainMenu")]
		static void Build()
		{
			Make.Camera("Main Camera");
			MainMenuScreen menu = Make.Object<MainMenuScreen>("MainMenu", null);
			menu.Music = Music;
			GameObject root = menu.gameObject;
			GameObject container = Make.Object("Container", root);
			GameObject buttons = Make.Object("Buttons", container);
			Make.Button<SimpleButton>("PlayGameButton", buttons, 0f, 60f);
			Make.Button<SimpleButton>("OptionsButton", buttons, 0f, 10f);
			Make.Button<SimpleButton>("LeaderboardsButton", buttons, 0f, -40f);
			Make.Button<SimpleButton>("QuitButton", buttons, 0f, -90f);
			Make.Button<GetQuaravelSimpleButton>("QuaravelButton", container, 0f, -170f, "GET QUARAVEL");
			Make.Button<OpenQuaravelSimpleButton>("OpenQuaravelButton", container, 0f, -170f, "OPEN QUARAVEL");

			Alert alert = Alert<Alert>(root);
			OptionScreen options = Options<OptionScreen>(root, SpheroConnect(root));
			Make.Set(options, "_alertScreen", alert);
			Calibrate(root);
			Make.Wire(menu);
		}

		/// <summary>
		/// The options screen (OptionScreen in the menu, IngameOptionScreen in a level): the music,
		/// sound and vibration flippers, calibrate, robot ball and back; the menu's also difficulty
		/// and restore purchases.
		/// </summary>
		public static T Options<T>(GameObject pParent, SpheroConnectScreen pSpheroConnectScreen) where T : IngameOptionScreen
		{
			T options = Make.Object<T>("OptionScreen", pParent);
			Flipper<FlipperButton>("FlipperMusic", options.gameObject, 170f);
			Flipper<FlipperButton>("FlipperSound", options.gameObject, 110f);
			Flipper<FlipperButton>("FlipperVibration", options.gameObject, 50f);
			SimpleButton calibrate = Make.Button<SimpleButton>("BtnCalibrateControls", options.gameObject, 0f, -70f);
			Make.Button<SimpleButton>("ButtonSphero", options.gameObject, 0f, -120f);
			SimpleButton back = Make.Button<SimpleButton>("BtnGoBack", options.gameObject, 0f, -200f, "GO BACK");
			options.SpheroConnectScreen = pSpheroConnectScreen;
			if (options is OptionScreen)
			{
				Flipper<FlipperButton>("FlipperDifficulty", options.gameObject, -10f);
				Make.Button<SimpleButton>("RestorePurchaseButton", options.gameObject, 0f, -160f);
				// The menu's own fields for the calibrate and back buttons name the same buttons.
				Make.Set(options, "_calibrateButton", calibrate);
				Make.Set(options, "_backButton", back);
			}
			return Make.Wire(options);
		}

		/// <summary>
		/// A flipper (FlipperButton, or FlipperButtonMultipleValues through several values): title and
		/// value texts, left and right arrows, and the overlay drawn over it while it is off.
		/// </summary>
		public static T Flipper<T>(string pName, GameObject pParent, float pY) where T : Component
		{
			T flipper = Make.Object<T>(pName, pParent, 0f, pY);
			Make.Text("Title", flipper.gameObject, 0f, 14f);
			Make.Text("Value", flipper.gameObject, 0f, -10f);
			Make.Button<SimpleButton>("ButtonLeft", flipper.gameObject, -110f, 0f, 40f, 40f);
			Make.Button<SimpleButton>("ButtonRight", flipper.gameObject, 110f, 0f, 40f, 40f);
			Make.Object<MeshRenderer>("Overlay", flipper.gameObject);
			return Make.Wire(flipper);
		}

		public static CalibrateScreen Calibrate(GameObject pParent)
		{
			CalibrateScreen calibrate = Make.Object<CalibrateScreen>("CalibrateScreen", pParent);
			Make.Text("TitleText", calibrate.gameObject, 0f, 150f);
			Make.Text("Text", calibrate.gameObject, 0f, 60f);
			Make.Button<SimpleButton>("ButtonCalibrate", calibrate.gameObject, 0f, -40f);
			Make.Button<SimpleButton>("ButtonGoBack", calibrate.gameObject, 0f, -140f);
			return Make.Wire(calibrate);
		}

		/// <summary>
		/// The robot-ball connect screen; ButtonSphero is the template its robot buttons are copied from.
		/// </summary>
		public static SpheroConnectScreen SpheroConnect(GameObject pParent)
		{
			SpheroConnectScreen connect = Make.Object<SpheroConnectScreen>("SpheroConnectScreen", pParent);
			Make.Text("Title", connect.gameObject, 0f, 190f);
			Make.Text("SubTitle", connect.gameObject, 0f, 150f);
			Make.Text("Instructions", connect.gameObject, 0f, 100f);
			Make.Object<MeshRenderer>("SpheroImage", connect.gameObject, 0f, -20f);
			Make.Button<SimpleButton>("ButtonSphero", connect.gameObject, 0f, 60f);
			Make.Button<SimpleButton>("ButtonGoBack", connect.gameObject, 0f, -190f);
			return Make.Wire(connect);
		}

		/// <summary>
		/// A yes/no dialog (Alert, ConfirmScreen): title, body, YES as btn0 and NO as btn1.
		/// </summary>
		public static T Alert<T>(GameObject pParent) where T : ConfirmScreen
		{
			T alert = Make.Object<T>(typeof(T).Name, pParent);
			Make.Text("LblTitle", alert.gameObject, 0f, 60f);
			Make.Text("LblBody", alert.gameObject, 0f, 20f);
			Make.Button<SimpleButton>("Btn0", alert.gameObject, -70f, -60f, 120f, 40f);
			Make.Button<SimpleButton>("Btn1", alert.gameObject, 70f, -60f, 120f, 40f);
			Make.Object<MeshRenderer>("TitleEnhancer", alert.gameObject, 0f, 90f).gameObject.SetActive(false);
			return Make.Wire(alert);
		}
	}
}
