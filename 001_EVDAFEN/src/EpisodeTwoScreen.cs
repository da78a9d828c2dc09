/*
 * A menu screen with a trailer button and a back button. The buy button is wired up and then
 * hidden, and btn0 moves into its slot. The back button, Menu or Escape disables input and then
 * fades out over one second before loading MainMenu.
 */
using UnityEngine;
using System.Collections;

public class EpisodeTwoScreen : MonoBehaviour {


	public GameObject btn0;
	public GameObject btn1;
	public GameObject btn2;

	CameraFade fade;

	bool _isEnabled = true;

	void Start () {
		Time.timeScale = 1f;
		fade = gameObject.AddComponent<CameraFade>();
		fade.FadeIn();

		btn0.GetComponentInChildren<SimpleText>().SetStringID("VIEW TRAILER");
		btn0.GetComponentInChildren<SimpleButton>().ButtonUpEvent += onViewTrailer;

		btn1.GetComponentInChildren<SimpleText>().SetStringID("BUY EP2");
		btn1.GetComponentInChildren<SimpleButton>().ButtonUpEvent += onBuyEpisodeTwo;

		// btn0 takes btn1's position so hiding btn1 leaves no gap in the layout.
		btn0.transform.position = btn1.transform.position;
		btn1.gameObject.SetActive (false);

		btn2.GetComponentInChildren<SimpleText>().SetStringID("GO BACK");
		btn2.GetComponentInChildren<SimpleButton>().ButtonUpEvent += onMainMenu;

	}

	/// <summary>
	/// Turning this off stops the key check in Update and both visible buttons, so only one return
	/// to the menu can start.
	/// </summary>
	private void SetEnabled(bool on) {
		_isEnabled = on;
		btn0.GetComponentInChildren<SimpleButton>().enabled = on;
		btn2.GetComponentInChildren<SimpleButton>().enabled = on;
	}

	private void onViewTrailer(SimpleButton source) {
		Application.OpenURL("http://www.youtube.com/watch?v=-oTR_MO4k1Y");
	}



	private void onBuyEpisodeTwo(SimpleButton source) {
	}








	IEnumerator LoadLevel(string levelName) {
		fade.FadeOut();
		// The wait is one second here, matching the fade before the scene is replaced.
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(levelName);
	}

	private void onMainMenu(SimpleButton source) {
		MainMenu();
	}

	private void MainMenu() {
		SetEnabled (false);
		StartCoroutine(LoadLevel("MainMenu")); 
	}

	void Update () {
		if (_isEnabled) {
			if (Input.GetKeyUp (KeyCode.Menu) || Input.GetKeyUp (KeyCode.Escape)) {
				MainMenu ();
			}
		}
	}
}
