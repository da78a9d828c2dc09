/*
 * End-of-chapter screen. Once the ad finishes, it labels the continue button, fades in and waits
 * for a click. The click unsubscribes the handler, fades out and loads LevelSelect after half a
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class EndOfChapterOne : MonoBehaviour
{
    [SerializeField]
    private SimpleButton _continueButton;

	CameraFade fade;

	// Use this for initialization
	void Start()
	{
        DarkNebulaAdsManager.Instance.ShowAd("EndOfChapterOne").Wait((obj) => { StartProcedure(); });
	}

    void StartProcedure() {
        _continueButton.Text = "CONTINUE".Localize();
        Time.timeScale = 1;
        fade = gameObject.AddComponent<CameraFade>();
        fade.FadeIn();
        _continueButton.ButtonUpEvent += OnContinueClicked;
    }

    void OnContinueClicked(SimpleButton source)
    {
        // Unsubscribing first stops a second click from starting another fade and load.
        _continueButton.ButtonUpEvent -= OnContinueClicked;
        StartCoroutine(LoadLevel("LevelSelect"));
    }

    IEnumerator LoadLevel(string levelName)
    {
        fade.FadeOut();
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(levelName);
    }
}
