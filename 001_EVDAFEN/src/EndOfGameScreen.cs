/*
 * Shows the end-of-game summary once an ad request for "EndOfGame" completes. Only then does
 * StartProcedure fade the camera in, fill in the total time for the current difficulty, and pick a
 * message based on whether the player is authorized. Leaving goes through LoadLevel, which uses
 * the fade created in StartProcedure. A continue click goes to Leaderboard when authorized and to
 * MainMenu otherwise. A quaravel button update goes to Leaderboard, but only when authorized.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class EndOfGameScreen : MonoBehaviour {

	[SerializeField] private SimpleButton _continueButton;
	CameraFade fade;

	[SerializeField] private DynamicFont _compareQuaravelText;
	[SerializeField] private DynamicFont _totalTimeText;

	[SerializeField] private GetQuaravelSimpleButton _quaravelButton;


	void Start () {
		// Setup waits for the ad call to finish, and its string result is ignored. Until then fade
		// is null and no handlers are attached.
		DarkNebulaAdsManager.Instance.ShowAd("EndOfGame").Wait(delegate(string obj) {
			StartProcedure();
		});
	}

	private void StartProcedure() {
		// WaitForSeconds in LoadLevel runs on scaled time, so a time scale left at 0 by gameplay
		// would stall the scene change.
		Time.timeScale = 1f;
		fade = gameObject.AddComponent<CameraFade>();
		fade.FadeIn();
		_continueButton.Text = "CONTINUE".Localize();
		_continueButton.ButtonUpEvent += OnContinueClicked;

		float totalTime = UserProgress.Instance.GetTotalTime(UserSettings.Instance.IsExpertMode);
		_totalTimeText.Text = LevelCompleteSection.ToTimeString(totalTime);

		_compareQuaravelText.Text = DarkNebulaQuaravel.Connect.IsAuthorized ? "END GAME CONNECTED".Localize() : "END GAME NOT CONNECTED".Localize();

		_quaravelButton.ButtonUpdated += HandleButtonUpdated;


	}

	void HandleButtonUpdated ()
	{
		if (DarkNebulaQuaravel.Connect.IsAuthorized) {
			StartCoroutine (LoadLevel ("Leaderboard"));
		}
	}

	private void OnContinueClicked(SimpleButton source) {
		// The handler removes itself first, so a second click can't start another fade and load.
		_continueButton.ButtonUpEvent -= OnContinueClicked;
		if (DarkNebulaQuaravel.Connect.IsAuthorized) {
			StartCoroutine (LoadLevel ("Leaderboard"));
		} else {
			StartCoroutine (LoadLevel ("MainMenu"));
		}
	}

	IEnumerator LoadLevel(string levelName) {
		// Fades out for half a second, then switches scene.
		fade.FadeOut();
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(levelName);
	}

}
