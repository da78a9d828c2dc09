/*
 * Pause menu built on SimpleScreen's title and four buttons. Resume and Options raise events for
 * the owner, while Restart and Main Menu first open the shared ConfirmScreen. Confirm disables the
 * menu and hooks the No handler, and the caller then adds the matching Yes handler.
 * onCloseConfirmScreen re-enables the menu and removes all three handlers. While the screen is
 * enabled, Escape resumes and the Menu key opens the main-menu prompt.
 */
using UnityEngine;
using EVDAFEN;

public class PauseScreen : SimpleScreen
{
	public GameObject ConfirmScreenPrefab;
	public event SimpleScreen.HandlerDelegate EventResumeGame;
	public event SimpleScreen.HandlerDelegate EventLaunchOptions;
	
	[SerializeField]
	private SimpleButton _gotoEndCheatBtn;
	
	public ConfirmScreen confirmScreen;
	
	private void Start()
	{
		lblTitle.GetComponentInChildren<DynamicFont>().Text = "GAME PAUSED".Localize();
		btn0.GetComponentInChildren<DynamicFont>().Text = "RESUME GAME".Localize();
		btn0.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate { EventResumeGame(); };

		btn1.GetComponentInChildren<DynamicFont>().Text = "OPTIONS".Localize();
		btn1.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate
		{
			if(EventLaunchOptions != null)
				EventLaunchOptions();
			// The menu stays disabled after Options until its owner calls SetEnabled(true) again.
			SetEnabled(false);	
		};

		btn2.GetComponentInChildren<DynamicFont>().Text = "RESTART LEVEL".Localize();
		btn2.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate { Confirm("RESTART LEVEL?"); confirmScreen.EventYES += this.onRestartGame; };

		btn3.GetComponentInChildren<DynamicFont>().Text = "MAIN MENU".Localize();
		btn3.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate { this.ShowMainMenuPrompt(); };
		_gotoEndCheatBtn.gameObject.SetActive(false);
	}
	
	private void OnGoToEnd(SimpleButton source)
	{
		World.vessel.GotoEndCheat();
	}
	
	private void ShowMainMenuPrompt()
	{
		Confirm("EXIT TO MAIN MENU?");
		confirmScreen.EventYES += this.onMainMenu;
	}
	
	private void Update()
	{
		if(_isEnabled)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
				EventResumeGame();
			
			if(Input.GetKeyUp(KeyCode.Menu))
				this.ShowMainMenuPrompt();
		}
		
	}
	
	private bool _isEnabled = true;
	
	public void SetEnabled(bool on)
	{
		_isEnabled = on;
		if(btn0 != null)
		{
			btn0.GetComponentInChildren<SimpleButton>().enabled = on;
			btn1.GetComponentInChildren<SimpleButton>().enabled = on;
			btn2.GetComponentInChildren<SimpleButton>().enabled = on;
			btn3.GetComponentInChildren<SimpleButton>().enabled = on;
		}
	}
	
	private void Confirm(string stringID)
	{
		SetEnabled(false);
		
		confirmScreen.gameObject.SetActive(true);
		confirmScreen.EventNO += this.onCloseConfirmScreen;
		confirmScreen.SetTitle(stringID);
	}
	
	private void onCloseConfirmScreen()
	{
		SetEnabled(true);
		confirmScreen.EventNO -= this.onCloseConfirmScreen;
		// Both Yes handlers are removed because the screen does not record which prompt is open;
		// removing a handler that was never added has no effect.
		confirmScreen.EventYES -= this.onMainMenu;
		confirmScreen.EventYES -= this.onRestartGame;
		confirmScreen.gameObject.SetActive(false);
	}
	
	private void onRestartGame()
	{
		Debug.Log("onRestartGame Level" + World.levelNum);
		// Restart goes through the LoadLevel scene, with the current level number stored in
		// LoadLevelScreen.LevelToLoad for it to pick up.
		LoadLevelScreen.LevelToLoad = World.levelNum;
		World.LoadLevel("LoadLevel", 0.5f);
	}
	
	private void onMainMenu()
	{
		World.LoadLevel("MainMenu", 0.5f);
	}
}
