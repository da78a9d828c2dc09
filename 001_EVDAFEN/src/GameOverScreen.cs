/*
 * A game-over panel built on SimpleScreen's btn0–btn3 and lblTitle. Awake forwards btn1 clicks to
 * EventMainMenu and btn3 clicks to EventContinue. Show activates the panel, shows only those two
 * buttons with localized labels, and sets the title.
 */
using UnityEngine;
using EVDAFEN;

public class GameOverScreen : SimpleScreen
{
	public event HandlerDelegate EventResume;
	public event HandlerDelegate EventMainMenu;
	public event HandlerDelegate EventContinue;
	
	void Awake() {
		// Wired once in Awake, so listeners added to the events later still get clicks. With no
		// listener, a click does nothing.
		btn1.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate(SimpleButton a) {
			if (EventMainMenu != null) EventMainMenu();
		};
		btn3.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate(SimpleButton a) {
			if (EventContinue != null) EventContinue();
		};
	}


	public void Show() {
		gameObject.SetActive(true);
		btn0.SetActive(false);
		btn1.SetActive(true);
		btn2.SetActive(false);
		btn3.SetActive(true);
		btn3.GetComponentInChildren<SimpleButton>().Text = "CONTINUE".Localize();
		btn1.GetComponentInChildren<SimpleButton>().Text = "MAIN MENU".Localize();
		
		SetTitle("GAME OVER");
	}

	private void ShowMainMenuButton() {
		ShowMainMenuButton(true);
	}

	private void ShowMainMenuButton(bool show) {
		btn1.SetActive(show);
	}

	/// <summary>
	/// The argument is a localization key, not display text.
	/// </summary>
	public void SetTitle(string stringID) {
		lblTitle.GetComponentInChildren<DynamicFont>().Text = stringID.Localize();
	}
}
