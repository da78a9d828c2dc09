/*
 * Drives the level-complete screen once the ad request for it reports back. It sets up the
 * leaderboard and header for Result's level and wires Next Level, Try Again and Main Menu. Each
 * choice sets a target scene, fades out, and after 0.6 seconds hands that scene to StubLoader.
 * Next Level and Try Again pick the target through SetNextScene from the level about to load,
 * while Main Menu goes straight to the main menu. Confirm keeps only one yes and no pair attached
 * to the confirm screen at a time.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class PostCompleteScreen : MonoBehaviour
{

	[SerializeField]
    private MenuHeader _menuHeader;
	[SerializeField]
    private LeaderboardController _leaderboardController;
	
	public GameObject Flipper;
	
	public SimpleButton ButtonMainMenu;
	public SimpleButton ButtonTryAgain;
	public SimpleButton ButtonNextLevel;
	private CameraFade fade;
    private string sceneToGoTo;
	private ConfirmScreen _confirmScreen;
	private SimpleScreen.HandlerDelegate lastYes;
	private SimpleScreen.HandlerDelegate lastNo;
	
	public static LevelCompleteResult Result;
	private bool _isEnabled = true;

	void Start()
	{
		DarkNebulaAdsManager.Instance.ShowAd("PostComplete").Wait(new Action<string> (result =>
		{
			StartProcedure();
		}));
	}
	
	void StartProcedure() 
	{
		// With no usable completion time (NaN or 0), the expert flag is taken from the user
		// settings instead of the result.
		if(float.IsNaN(Result.CompletionTime) || Result.CompletionTime == 0)
		{
			Result.Expert = UserSettings.Instance.IsExpertMode;
		}
		
		// Forces normal speed so the fade and the 0.6 second Invoke delays, which follow scaled
		// time, run in real time.
		Time.timeScale = 1;
		fade = gameObject.AddComponent<CameraFade>();
        fade.FadeIn();
		
		 _confirmScreen = GetComponentInChildren<ConfirmScreen> ();
		_confirmScreen.gameObject.SetActive (false);
		
		ButtonNextLevel.Text = "NEXT LEVEL".Localize();
		ButtonNextLevel.ButtonUpEvent += delegate {
			DoNextLevel();
		};
		
		ButtonTryAgain.Text = "TRY AGAIN".Localize();
		ButtonTryAgain.ButtonUpEvent += delegate {
			DoTryAgain();
		};
		
		ButtonMainMenu.Text = "MAIN MENU".Localize();
		ButtonMainMenu.ButtonUpEvent += delegate {
			DoMainMenu();
		};
		
		_leaderboardController.SetLevel(Result.LevelNum);
		_menuHeader.BackButton.gameObject.SetActive(false);
		_menuHeader.SetTitleID("Level complete".Localize ().ToUpper (), true);
		_menuHeader.UpdateCurrentLevel();
	}
	
	private void ConfirmMainMenu()
	{
		Confirm ("EXIT TO MAIN MENU?", delegate {
			DoMainMenu();
		}, delegate {
			CloseConfirm();
		});
	}
	
	private void Update()
	{
		if(_isEnabled && fade != null)
		{			
			if(Input.GetKeyUp(KeyCode.Menu))
				DoMainMenu();
		}
	}
	
	private void SetEnabled()
	{
		SetEnabled(true);
	}
	
	private void SetEnabled(bool on)
	{
		_leaderboardController.ShowLeaderboard(on);
		if(on)
			_leaderboardController.SetLevel(Result.LevelNum);
		
		_isEnabled = on;
		ButtonMainMenu.enabled = on;
		ButtonTryAgain.enabled = on;
		ButtonNextLevel.enabled = on;
	}
	
	private void OnDisable()
	{
		lastYes = null;
		lastNo = null;
		_confirmScreen = null;
	}
	
	private void Confirm(string titleId, SimpleScreen.HandlerDelegate yes, SimpleScreen.HandlerDelegate no)
	{
		SetEnabled(false);

		_confirmScreen.gameObject.SetActive (true);
		// Removes the previous pair before adding the new one, so reopening the confirm screen
		// does not stack handlers.
		if (lastYes != null)
		{
			_confirmScreen.EventYES -= lastYes;
		}
		if (lastNo != null)
		{
			_confirmScreen.EventNO -= lastNo;
		}
		_confirmScreen.EventYES += yes;
		_confirmScreen.EventNO += no;
		lastYes = yes;
		lastNo = no;

		_confirmScreen.SetTitle (titleId);
	}

	private void CloseConfirm()
	{
		_confirmScreen.gameObject.SetActive (false);
		SetEnabled(true);
	}
	
	void SetNextScene()
	{
        // A gated level whose gate is still locked sends the player to LevelSelect, level 11 and
        // levels from 23 up go straight to LoadLevel, and all others go through BoosterSelection.
        // For example, 11 goes to LoadLevel, 12 to BoosterSelection, and 25 to LoadLevel when it
        // is not locked.
        if(ContentGatingManager.Instance.IsLevelGated(LoadLevelScreen.LevelToLoad) && !ContentGatingManager.Instance.IsGateUnlocked(LoadLevelScreen.LevelToLoad))
		{
            sceneToGoTo = "LevelSelect";
        }else if(LoadLevelScreen.LevelToLoad == 11 || LoadLevelScreen.LevelToLoad >= 23)
		{
            sceneToGoTo = "LoadLevel";
        }else
		{
           sceneToGoTo = "BoosterSelection";
        }
	}
	
	void DoNextLevel()
	{
		LoadLevelScreen.LevelToLoad = LevelCompleteScreen.Result.LevelNum + 1;
		SetNextScene();
		fade.FadeOut();
		Invoke("OnGotoScene", 0.6f);
	}
	
	void DoTryAgain()
	{
		LoadLevelScreen.LevelToLoad = LevelCompleteScreen.Result.LevelNum;
		SetNextScene();
		fade.FadeOut();
		Invoke("OnGotoScene", 0.6f);
	}
	
	void DoMainMenu()
	{
		sceneToGoTo = "MainMenu";
		fade.FadeOut();
		Invoke("OnGotoScene", 0.6f);
	}
	
	void OnGotoScene()
	{
		// sceneToGoTo stays null until one of the Do methods sets it; in that case the load is
		// skipped and an error is logged.
		if(sceneToGoTo == null)
		{
			Debug.LogError("OnGotoScene NULL");
			return;
		}		
		Debug.Log("OnGotoScene " + sceneToGoTo);
		
		StubLoader.LevelToLoad = sceneToGoTo;
        Application.LoadLevel("StubLoader");
	}
}
