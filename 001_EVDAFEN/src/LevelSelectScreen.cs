/*
 * Runs the level select menu. After an ad, StartProcedure fades in, wires the buttons, preselects
 * a level and moves the swipe selector to its second page for levels past 11. Taps are raycast
 * onto colliders named "Collider" plus a level number. SelectLevel updates the header, the circles
 * and the start button text, then raises LevelSelectedEvent, which LevelBoosters listens to. Start
 * loads GateLock or BoosterSelection, and back goes to MainMenu, each after a fade-out. Cheat
 * buttons exist only in debug builds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EVDAFEN;

public class LevelSelectScreen : MonoBehaviour 
{
	[SerializeField]
	private LevelCircle[] _levelCircles;

	[SerializeField]
	private SwipeSelector _swipeSelector;
	
	[SerializeField]
	private MenuHeader _menuheader;

	public GameObject btnStart;
	public GameObject btnCheat;
	public UnlockAllEffect UnlockEffect;
	public Camera viewCamera;

	/// <summary>
	/// Subscribers receive the level number each time SelectLevel runs.
	/// </summary>
	public System.Action<int> LevelSelectedEvent;

	private CameraFade fade;
	private bool _isEnabled = true;



	void OnDisable() 
	{
		fade = null;
	}

	void Start() 
	{
		DarkNebulaAdsManager.Instance.ShowAd(
			"LevelSelect").Wait(delegate(string obj) {
				StartProcedure();
			}
		);
	}

	void StartProcedure() 
	{
		Time.timeScale = 1.0f;

		fade = gameObject.AddComponent<CameraFade>();
		fade.FadeIn();
		_menuheader.SetTitleID("SELECT LEVEL", true);

		btnStart.GetComponentInChildren<SimpleButton>().ButtonUpEvent += onStartLevel;
		_menuheader.BackButton.ButtonUpEvent += onMainMenu;
		
		if (Debug.isDebugBuild) {
			SimpleButton[] buttons = btnCheat.GetComponentsInChildren<SimpleButton>();
			foreach (SimpleButton button in buttons) {
				button.ButtonUpEvent += onCheat;
			}
		} else {
			Destroy(btnCheat);
		}
		
		int maxLevel = UserProgress.Instance.GetMaxSelectableLevel(UserSettings.Instance.IsExpertMode);
		// Example: a maximum of 23 preselects 22. That is past 11, so the selector goes to index 1
		// and snaps there.
		if (maxLevel == 11 || maxLevel == 23) {
			maxLevel--;
		}
		
		SelectLevel(maxLevel);

		if (maxLevel > 11) {
			_swipeSelector.SelectedIndex = 1;
			// A preselected level of exactly 12 slides over after half a second instead of
			// snapping.
			if (maxLevel > 12) {
				_swipeSelector.SnapTo(_swipeSelector.SelectedIndex);
			} else {
				_swipeSelector.SlowMoveWithDelayTo(_swipeSelector.SelectedIndex, 0.5f);
			}
		}
	}

	private void Update() 
	{
		if (_isEnabled && fade != null) {
			// Back keys are ignored until StartProcedure has added the fade and while SetEnabled(false)
			// holds, but level taps below are still handled.
			if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.Escape)) {
				MainMenu();
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100000000f)) {
				// A hit on "Collider7" selects level 7 if it is within the selectable maximum.
				// Names that don't parse are ignored.
				string levelStr = hit.collider.gameObject.name.Replace("Collider", string.Empty);
				int tapedLevel = -1;
				if (int.TryParse(levelStr, out tapedLevel)) {
					if (tapedLevel <= UserProgress.Instance.GetMaxSelectableLevel(UserSettings.Instance.IsExpertMode)) {
						SelectLevel(tapedLevel);
					}
				}
			}
		}
	}

	private void SelectLevel(int pLevel)
	{
		_menuheader.SetLevel(pLevel);

		foreach (LevelCircle circle in _levelCircles) {
			if (circle.HasLevel(pLevel)) {
				circle.SelectLevel(pLevel);
			} else {
				circle.UnselectLevel();
			}
		}

		// onStartLevel repeats this test to choose between the GateLock and BoosterSelection
		// scenes.
		if (ContentGatingManager.Instance.IsLevelGated(pLevel) && 
		    !ContentGatingManager.Instance.IsGateUnlocked(pLevel)) {
			btnStart.GetComponent<SimpleButton>().Text = "UNLOCK LEVEL".Localize();
		} else {
			btnStart.GetComponent<SimpleButton>().Text = "START LEVEL".Localize();
		}
		
		if (LevelSelectedEvent != null) {
			LevelSelectedEvent(pLevel);
		}
	}

	void SetEnabled(bool on) 
	{
		_isEnabled = on;
		
		btnStart.GetComponentInChildren<SimpleButton>().enabled = on;
		_menuheader.BackButton.GetComponentInChildren<SimpleButton>().enabled = on;
	}

	IEnumerator LoadLevel(string levelName) 
	{
		fade.FadeOut();
		// The half-second wait lets the fade-out play before the scene loads.
		yield return new WaitForSeconds(.5f);

		Application.LoadLevel(levelName);
	}

	void onStartLevel(SimpleButton source) 
	{
		// Takes the first circle that has a selection. If none has one, LevelToLoad keeps its
		// earlier value.
		foreach (LevelCircle circle in _levelCircles) {
			if (circle.HasSelectedLevel) {
				LoadLevelScreen.LevelToLoad = circle.selectedLevel;
				break;
			}
		}

		UserSettings.Instance.SetLastSelectedLevel(LoadLevelScreen.LevelToLoad, UserSettings.Instance.IsExpertMode);

		if (ContentGatingManager.Instance.IsLevelGated(LoadLevelScreen.LevelToLoad) && 
		    	!ContentGatingManager.Instance.IsGateUnlocked(LoadLevelScreen.LevelToLoad)) {
			StartCoroutine(LoadLevel("GateLock"));
		} else {
			StartCoroutine(LoadLevel("BoosterSelection"));
		}
	}

	void onMainMenu(SimpleButton source) 
	{
		MainMenu();
	}

	void MainMenu()
	{
		StartCoroutine(LoadLevel("MainMenu"));
	}

	void onCheat(SimpleButton source) 
	{
		tk2dTextMesh label = source.GetComponentInChildren<tk2dTextMesh>();
		
		int levelNum = FindIntInString(label.text);
		Debug.Log("Cheat goto level " + levelNum);
		// A label with no digits yields 0, which sends the player to level 11.
		if (levelNum != 0) {
			LoadLevelScreen.LevelToLoad = levelNum;
		} else {
			LoadLevelScreen.LevelToLoad = 11;
		}


		StartCoroutine(LoadLevel("LoadLevel"));
	}

	private int FindIntInString(string str)
	{
		//find number only in str using Regular Exp..
		string str2 = Regex.Match(str, @"\d+").Value;
		int num1 = 0;
		if (int.TryParse(str2, out num1)) {
			return num1;
		}
		return 0;
	}

	private void HandleDarkNebulaStoreInstanceonPurchaseFinished(string pId)
	{
		// Both purchase outcomes re-enable the start and back buttons through CleanupTryPurchase.
		CleanupTryPurchase();
		Debug.Log("HandleDarkNebulaStoreInstanceonPurchaseFinished " + pId);
	}

	private void HandleDarkNebulaStoreInstanceonPurchaseFailed(bool pCanceled, string pId, string pMessage)
	{
		CleanupTryPurchase();
		Debug.Log("HandleDarkNebulaStoreInstanceonPurchaseFailed " + pCanceled + ", " + pId + ", " + pMessage);
	}

	private void CleanupTryPurchase()
	{
		SetEnabled(true);
	}

	private void ShowBoughtEffect() 
	{
		UnlockAllEffect effect = Instantiate(UnlockEffect) as UnlockAllEffect;
		effect.transform.position = transform.position;
		// UpdateLevelCircle runs after the effect's UnlockDelay. It reselects the selected circles
		// to refresh them, then re-enables input.
		Invoke("UpdateLevelCircle", effect.UnlockDelay);
	}

	void UpdateLevelCircle()
	{
		foreach (LevelCircle circle in _levelCircles) {
			if (circle.HasSelectedLevel) {
				circle.SelectLevel(circle.selectedLevel);
			}
		}

		SetEnabled(true);
	}
}
