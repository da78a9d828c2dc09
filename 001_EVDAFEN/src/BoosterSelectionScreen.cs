/*
 * Runs the booster selection scene. After an ad finishes, it sets the labels, fades in and
 * subscribes to the back, play and buy buttons. Every exit, whether from a button or the Escape
 * key, goes through LoadScene. LoadScene unsubscribes all handlers, turns off input, fades out for
 * half a second and then loads the target scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class BoosterSelectionScreen : MonoBehaviour
{
    [SerializeField]
    private List<BoosterButton> _boosterButtons;
	[SerializeField]
	private SimpleButton _startButton;
	[SerializeField]
	private MenuHeader _menuHeader;

	
	bool _isEnabled = false;
	CameraFade fade;

	// Use this for initialization
	void Start()
	{
        // Nothing is wired up or enabled until the ad call completes, so clicks and Escape do
        // nothing while the ad is running.
        DarkNebulaAdsManager.Instance.ShowAd("BoosterSelect").Wait((obj) => { StartProcedure();} );
	}

    void StartProcedure() {
        _startButton.Text = "PLAY".Localize();
        _menuHeader.SetTitleID("BOOSTER HEADER", true);
        _menuHeader.UpdateCurrentLevel();

        _isEnabled = true;
        // Sets the time scale back to 1 so the half-second wait in LoadScene, which runs on scaled
        // time, finishes even if an earlier scene had paused time.
        Time.timeScale = 1;
        fade = gameObject.AddComponent<CameraFade>();
        fade.FadeIn();
        foreach (var b in _boosterButtons) {
            b.BuyClicked += HandleBuyBooster;
        }
        _menuHeader.BackButton.ButtonUpEvent += HandleButtonUpEvent;
        _startButton.ButtonUpEvent += HandleButtonUpEvent;
    }

    void HandleBuyBooster(Booster pBooster)
    {
        BoosterManager.Instance.BoosterToBuy = pBooster;
        StartCoroutine(LoadScene("BoosterShop")); 
    }

	void HandleButtonUpEvent (SimpleButton pButton)
	{
		if (pButton == _menuHeader.BackButton)
		{
		    StartCoroutine(LoadScene("LevelSelect"));
		}
		else if(pButton == _startButton)
		{
            StartCoroutine(LoadScene("LoadLevel"));
		}
		else
		{
			Debug.LogWarning("Something unknown was clicked");
		}
	}

	void Update()
	{
		if(_isEnabled && Input.GetKeyUp(KeyCode.Escape))
		{
            StartCoroutine(LoadScene("LevelSelect"));
		}
	}
		
	IEnumerator LoadScene(string levelName)
	{
		_menuHeader.BackButton.ButtonUpEvent -= HandleButtonUpEvent;
		_startButton.ButtonUpEvent -= HandleButtonUpEvent;
		foreach (var b in _boosterButtons) {
			b.BuyClicked -= HandleBuyBooster;
		}
		_isEnabled = false;
		fade.FadeOut();
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(levelName);
	}
}
