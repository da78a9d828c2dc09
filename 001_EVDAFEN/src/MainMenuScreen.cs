/*
 * Drives the main menu. The first Awake in the process starts the shared services. Start then
 * waits for the "MainMenu" ad before StartProcedure wires up the buttons and the hidden child
 * screens. Moves between the menu, options and calibration all follow one pattern: FadeOut, wait
 * 0.5 s through Invoke, swap which screen is active, then FadeIn. SetEnabled disables the menu's
 * buttons and moves the container out of view while an overlay is up. Quitting goes through the
 * Alert confirm, whose YES and NO handlers are removed again when it closes.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class MainMenuScreen : MonoBehaviour 
{
	[SerializeField]
	private SimpleButton _playGameButton;

	[SerializeField]
	private SimpleButton _optionsButton;

	[SerializeField]
	private SimpleButton _leaderboardsButton;

	[SerializeField]
	private SimpleButton _quitButton;

	[SerializeField]
	private SimpleButton _cheatButton;

	[SerializeField]
	private CheatScreen _cheatScreen;

	public GetQuaravelSimpleButton quaravelButton;
	public OpenQuaravelSimpleButton openQuaravelButton;

	private OptionScreen _optionScreen;
	private CalibrateScreen _calibrateScreen;
	private Alert _alertScreen;
	private CameraFade fade;
	private bool _isEnabled = true;

	/// <summary>
	/// Static, so it survives scene reloads and the services in Awake start only once per run.
	/// </summary>
	private static bool _initialized = false;

	public AudioClip Music;
	public Transform Container;

	void Awake()
	{
		if (!_initialized) {
			_initialized = true;
			UserProgress.Instance.Init();
			UserPurchases.Instance.Init();
			LevelManager.Current.LoadScenes();
			IAPmanager.Instance.InitIAPService();
			DarkNebulaAdsManager.Instance.InitInterstitialAdsService();
			BoosterManager.AwardStartupBoosters();
		}
	}

	void Start() 
	{
		DarkNebulaAdsManager.Instance.ShowAd(
			"MainMenu").Wait(delegate(string obj) {
				StartProcedure();
			}
		);
	}

	void StartProcedure() 
	{
		// make sure we don't sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Time.timeScale = 1.0f;
		// fade stays null until the ad finishes, and Update checks fade, so Escape is ignored
		// before the menu is set up.
		fade = gameObject.AddComponent<CameraFade>();
		fade.FadeIn();

		_playGameButton.ButtonUpEvent += onPlayGame;
		_optionsButton.ButtonUpEvent += onOptions;
		_leaderboardsButton.ButtonUpEvent += onLeaderboards;

		_playGameButton.GetComponentInChildren<DynamicFont>().Text = "PLAY GAME".Localize();
		_optionsButton.GetComponentInChildren<DynamicFont>().Text = "OPTIONS".Localize();
		_leaderboardsButton.GetComponentInChildren<DynamicFont>().Text = "LEADERBOARDS".Localize();
		_quitButton.GetComponentInChildren<DynamicFont>().Text = "QUIT".Localize();

		_optionScreen = GetComponentInChildren<OptionScreen>();
		_optionScreen.gameObject.SetActive(false);
		_optionScreen.EventGoBack += onCloseOptionScreen;
		_optionScreen.EventLaunchCalibrateControls += onLaunchCalibrate;

		_calibrateScreen = GetComponentInChildren<CalibrateScreen>();
		_calibrateScreen.gameObject.SetActive(false);
		_calibrateScreen.EventGoBack += onCloseCalibrateScreen;

		// The quit button only works on Android; on other platforms it is hidden.
		if (Application.platform == RuntimePlatform.Android) {
			_quitButton.ButtonUpEvent += OnQuitButton;
		} else {
			_quitButton.gameObject.SetActive(false);
		}
		
		SpheroConnectScreen _spheroScreen = GetComponentInChildren<SpheroConnectScreen>();
		_spheroScreen.gameObject.SetActive(false);

		_alertScreen = GetComponentInChildren<Alert>();
		_alertScreen.gameObject.SetActive(false);

		PlayMenuMusic();
		UpdateQuaravelButton();

		// Plain assignment, so it replaces any callback set on the button before.
		quaravelButton.ButtonUpdated = UpdateOpenQuaravelButton;
	}

	public void PlayMenuMusic() 
	{
		EVDAFEN.Audio.PlayMusicWithCrossFade(Music, 0.6f, 1.5f, true);
	}

	private void UpdateQuaravelButton() 
	{
		quaravelButton.UpdateStatus();
		openQuaravelButton.UpdateStatus();
	}
	
	private void UpdateOpenQuaravelButton() 
	{
		openQuaravelButton.UpdateStatus();
	}

	void OnQuitButton(SimpleButton source) 
	{
		PromptQuit();
	}

	void SetEnabled(bool on) 
	{
		_isEnabled = on;
		// Every SimpleButton under the play button's parent is toggled, so all the menu buttons
		// are covered.
		SimpleButton[] menuButtons = _playGameButton.transform.parent.gameObject.GetComponentsInChildren<SimpleButton>();
		foreach (SimpleButton button in menuButtons) {
			button.enabled = on;
		}

		if (on) {
			Container.localPosition = Vector3.zero;
		} else {
			// The menu is moved 1000 units up instead of being deactivated, which keeps its
			// objects active while it is off screen.
			Container.localPosition = Vector3.up * 1000f;
		}
	}
	private void Update() 
	{
		if (_isEnabled && fade != null) {
			if (Input.GetKeyUp(KeyCode.Escape)) {
				PromptQuit();
			}
		}
	}

	void onPlayGame(SimpleButton source) 
	{
		// A player with no progress skips level select: level 1 is queued for the LoadLevel scene.
		if (!UserProgress.Instance.GetHasAnyProgress()) {
			LoadLevelScreen.LevelToLoad = 1;
			StartCoroutine(LoadLevel("LoadLevel"));
		} else {
			StartCoroutine(LoadLevel("LevelSelect"));
		}
	}

	void Confirm(string stringID) 
	{
		// Confirm hooks only NO. PromptQuit adds the YES handler itself, and onCloseConfirmScreen
		// removes both.
		SetEnabled(false);
		_alertScreen.gameObject.SetActive(true);
		_alertScreen.EventNO += onCloseConfirmScreen;
		_alertScreen.SetTitle(stringID);
	}

	void PromptQuit() 
	{
		Confirm("QUIT?");
		_alertScreen.EventYES += onQuit;
		_alertScreen.SetBodyText(string.Empty);
	}


	void onQuit() 
	{
		EVDAFEN.Audio.StopMusic(1.5f);
		fade.FadeOut();
		// Application.Quit waits until the fade-out has finished.
		fade.FadeComplete += delegate {
			Debug.Log("Quit");
			Application.Quit();
		};
		// Input stays disabled while the quit fade plays.
		SetEnabled(false);
	}

	void onCloseConfirmScreen() 
	{
		SetEnabled(true);
		_alertScreen.EventNO -= onCloseConfirmScreen;
		_alertScreen.EventYES -= onQuit;
		_alertScreen.gameObject.SetActive(false);
	}

	/// <summary>
	/// The 0.5 s wait gives the fade time to play before the scene changes.
	/// </summary>
	IEnumerator LoadLevel(string levelName) 
	{
		fade.FadeOut();
		yield return new WaitForSeconds(.5f);
		Application.LoadLevel(levelName);
	}

	void onOptions(SimpleButton source) 
	{
		fade.FadeOut();
		// Invoke looks up the method by name, so renaming onShowOption here or at its declaration
		// breaks the transition.
		Invoke("onShowOption", 0.5f);
	}

	void onShowOption() 
	{
		SetEnabled(false);
		fade.FadeIn();
		_optionScreen.gameObject.SetActive(true);
	}

	void onCloseOptionScreen() 
	{
		fade.FadeOut();
		Invoke("onEnableMainMenu", 0.5f);
	}

	void onEnableMainMenu() 
	{
		_optionScreen.gameObject.SetActive(false);
		fade.FadeIn();
		SetEnabled(true);
		// The Quaravel button states are refreshed on return, because the options may have changed
		// them.
		UpdateQuaravelButton();
	}

	void onLaunchCalibrate() 
	{
		fade.FadeOut();
		Invoke("onShowCalibrate", 0.5f);
	}

	void onShowCalibrate() 
	{
		// Calibration replaces the options screen; onHideOption later brings options back, not the
		// main menu.
		_optionScreen.gameObject.SetActive(false);
		fade.FadeIn();
		_calibrateScreen.gameObject.SetActive(true);
		_calibrateScreen.Show();
	}

	void onCloseCalibrateScreen() 
	{
		fade.FadeOut();
		Invoke("onHideOption", 0.5f);
	}

	void onHideOption() 
	{
		_calibrateScreen.gameObject.SetActive(false);
		fade.FadeIn();
		_optionScreen.gameObject.SetActive(true);
	}

	void onLeaderboards(SimpleButton source) 
	{
		StartCoroutine(LoadLevel("Leaderboard"));
	}

	void onEpisodeTwo(SimpleButton source) 
	{
		StartCoroutine(LoadLevel("EpisodeTwo"));
	}
}
