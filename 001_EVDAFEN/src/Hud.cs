/*
 * Runs the in-game heads-up layer. Awake finds each child menu screen, hides it and wires its
 * events, and FixAspect pins the orb, lives and timer displays along the top of the screen. Update
 * turns input into calibration or Pause and animates the orb pulse only while Playing, but it
 * blinks the lives icon and refreshes the timer every frame. Pause and onResumeGame switch between
 * timeScale 0 with Pause and timeScale 1 with Playing. The Show methods display pooled text and
 * shield messages, one of each kind at a time.
 */
using UnityEngine;
using EVDAFEN;

public class Hud : MonoBehaviour {

    private enum State
    {
        Playing = 1,
        Pause = 2
    };

    public GameObject GfxTextLives;
    public GameObject GfxTextOrbs;
    public GameObject GfxIconLifeOrb;
    public GameObject GfxIconLives;
    public GameObject GfxTextTime;
    private tk2dTextMesh _textLives;
    private tk2dTextMesh _textOrbs;
    private tk2dTextMesh _textTime;
    
    /// <summary>
    /// The HUD starts paused, so Update ignores taps and keys until onResumeGame sets Playing.
    /// </summary>
    private State state = State.Pause;
    private TextMessage _message;
    private ShieldMessage _shieldMessage;
    private ShieldMessageDown _shieldMessageDown;
    private IngameOptionScreen _optionScreen;
    /// <summary>
    /// These screens are static so the static ShowGameOverScreen and disablePauseMenu can reach
    /// them; each Awake overwrites them.
    /// </summary>
    public static CalibrateScreen _calibrateScreen;
    private static PauseScreen _pauseScreen;
    private static GameOverScreen _gameOverScreen;
    private static ConfirmScreen _confirmScreen;
    public static RemoveAdsScreen _removeAdsScreen;

    /// <summary>
    /// After this runs, UpdateLives and UpdateOrbs find their text fields null and return without
    /// doing anything.
    /// </summary>
    private void OnDisable() {
        _textLives = null;
        _textOrbs = null;
        GfxTextLives = null;
        GfxTextOrbs = null;
        GfxIconLifeOrb = null;
        GfxIconLives = null;
        GfxTextTime = null;
        _message = null;
    }
    
    private Vector3 orbDiff;
    private Vector3 lifeDiff;
    void Awake() {
        
		Instance = this;
        // The icon-to-text offsets are measured before FixAspect moves anything, so each text
        // keeps its authored distance from its icon.
        orbDiff = GfxIconLifeOrb.transform.localPosition - GfxTextOrbs.transform.localPosition;
        lifeDiff = GfxIconLives.transform.localPosition - GfxTextLives.transform.localPosition;
        _textLives = GfxTextLives.GetComponent<tk2dTextMesh>();
        _textOrbs = GfxTextOrbs.GetComponent<tk2dTextMesh>();
        _textTime = GfxTextTime.GetComponent<tk2dTextMesh>();
		// Each screen is found while still active and only then deactivated.
		// GetComponentInChildren skips inactive objects by default, so swapping the order would
		// return null.
		_pauseScreen = GetComponentInChildren<PauseScreen>();
		_pauseScreen.gameObject.SetActive(false);
		_pauseScreen.EventResumeGame += onResumeGame;
        _pauseScreen.EventLaunchOptions += onLaunchOptions;
        _optionScreen = GetComponentInChildren<IngameOptionScreen>();
        _optionScreen.gameObject.SetActive(false);
        _optionScreen.EventGoBack += onCloseIngameOptions;
        _optionScreen.EventLaunchCalibrateControls += onLaunchCalibrateScreen;
        _calibrateScreen = GetComponentInChildren<CalibrateScreen>();
        _calibrateScreen.gameObject.SetActive(false);
        _calibrateScreen.EventGoBack += onCloseCalibrateScreen;
        SpheroConnectScreen spheroConnectScreen = GetComponentInChildren<SpheroConnectScreen>();
        spheroConnectScreen.gameObject.SetActive(false);
		_confirmScreen = GetComponentInChildren<ConfirmScreen>();
		_confirmScreen.gameObject.SetActive(false);
		_removeAdsScreen = GetComponentInChildren<RemoveAdsScreen>();
		_removeAdsScreen.gameObject.SetActive(false);
		_gameOverScreen = GetComponentInChildren<GameOverScreen>();
		_gameOverScreen.gameObject.SetActive(false);
		_gameOverScreen.EventResume += onResumeGame;
		
		_gameOverScreen.EventMainMenu += delegate {
			World.LoadLevel("MainMenu", 0.5f);
		};
        		
		// Continue reloads the current level. Levels below 23 go through BoosterSelection; from 23
		// upward it goes straight to LoadLevel.
		_gameOverScreen.EventContinue += delegate {
			LoadLevelScreen.LevelToLoad = World.levelNum;
            var nextScene = "BoosterSelection";
            if(LoadLevelScreen.LevelToLoad >= 23)
            {
                nextScene = "LoadLevel";
            }
			World.LoadLevel(nextScene, 0.5f);
		};

		_pauseScreen.confirmScreen = _confirmScreen;
        // In matrix mode the HUD graphics stay hidden until ShowHudIcons turns them back on.
        if(World.isInMatrixMode) {
            GfxIconLifeOrb.renderer.enabled = false;
            GfxIconLives.SetActive(false);
            GfxTextLives.renderer.enabled = false;
            GfxTextOrbs.renderer.enabled = false;
            GfxTextTime.renderer.enabled = false;
        }
        FixAspect();
        
	}
	
	public static void disablePauseMenu() {
		if (_pauseScreen != null) {
			_pauseScreen.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Both focus hooks do nothing when already paused, so Pause and its ad request are not
	/// repeated.
	/// </summary>
	void OnApplicationPause(bool pPaused) {
		if (pPaused && this.state != State.Pause) {
			this.Pause();
		}
	}

	void OnApplicationFocus( bool focus )
	{
		Debug.Log("OnApplicationFocus " + focus );
		if (!focus && this.state != State.Pause) {
			this.Pause();
		}
	}
	
	/// <summary>
	/// Anchors are screen fractions converted to world space 515 units in front of the HUD camera:
	/// orbs at 4% of the width, lives at 89%, the timer centred, all at 97% of the height. Texts
	/// follow at the offsets measured in Awake. The timer drops by orbDiff.y, which puts it level
	/// with the orb text.
	/// </summary>
	private void FixAspect() {
		const float right = 0.89f;
		const float left = 0.04f;
		const float top = 0.97f;
		Camera cam = GetComponentInChildren<Camera>();
		Vector3 livesAnchor = cam.ScreenToWorldPoint(new Vector3(Screen.width*right, Screen.height*top, 515));
		Vector3 orbsAnchor = cam.ScreenToWorldPoint(new Vector3(Screen.width*left, Screen.height*top, 515));
		Vector3 time = cam.ScreenToWorldPoint(new Vector3(Screen.width*0.5f, Screen.height*top, 515));
		
        GfxIconLifeOrb.transform.position = orbsAnchor;
        GfxTextOrbs.transform.position = orbsAnchor - orbDiff;
        
        GfxIconLives.transform.position = livesAnchor;
        GfxTextLives.transform.position = livesAnchor - lifeDiff;

        time.y -= orbDiff.y;
        GfxTextTime.transform.position = time;
    }

    public void ShowHudIcons()
    { 
        GfxIconLifeOrb.renderer.enabled = true;
        GfxIconLives.SetActive(true);
        GfxTextLives.renderer.enabled = true;
        GfxTextOrbs.renderer.enabled = true;
        GfxTextTime.renderer.enabled = true;
    }
    
    private void onLaunchCalibrateScreen() {
        _optionScreen.SetEnabled(false);
        _calibrateScreen.gameObject.SetActive(true);
        _calibrateScreen.Show();
    }
    private void onCloseCalibrateScreen() {
        _calibrateScreen.gameObject.SetActive(false);
        _optionScreen.SetEnabled(true);
    }

    private void onLaunchOptions() {
        _optionScreen.gameObject.SetActive(true);
    }

    private void onCloseIngameOptions() {
        _optionScreen.gameObject.SetActive(false);
        _pauseScreen.SetEnabled(true);
    }

    private float _lastCalibration = 0.0f;
    private bool hasCalibratedThisTouch = false;
    void Update() {
        if (state == State.Playing) {
            
            // A second finger recalibrates at most once every 4 seconds of game time. It also
            // marks the touch so that its release does not also count as a pause tap.
            if (Input.touchCount > 1) {
                if (_lastCalibration + 4 < Time.time) {
                    _lastCalibration = Time.time;
                    World.hud.ShowMessage("CALIBRATED!".Localize(), false);
                    UserSettings.Instance.Calibrate();
                }
                hasCalibratedThisTouch = true;
            }
            else if (Input.GetMouseButtonUp(0)) {
            	// A tap pauses only if it is released at least 40 virtual units from every edge
            	// and the touch did not calibrate.
            	if (!hasCalibratedThisTouch && IsMouseWithinMargin(40)) {
                    Pause();
                }
            }
            else {
                // The calibration mark is cleared only on a frame with neither multi-touch nor a
                // release, so the release that ends a two-finger gesture still sees it.
                hasCalibratedThisTouch = false;
            }
            
            if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.Escape)) {
                Pause();
            }

            // AddOrb sets the scale to 2.2. Shrinking by 0.075 × deltaTime × 30 removes 2.25 per
            // second, so the pulse settles back to 1 in about half a second.
            if (lifeOrbScale > 1) {
                lifeOrbScale -= 0.075f * Time.deltaTime * 30;
            } else {
                lifeOrbScale = 1;
            }
            GfxIconLifeOrb.transform.localScale = Vector3.one*lifeOrbScale;            
        }

        // blink the lives icon when only 1 life is left
        if (World.vessel.Lives > 1) {
            GfxIconLives.renderer.enabled = true;
        } else if( Mathf.FloorToInt(Time.realtimeSinceStartup*2)%2 == 0) {
            GfxIconLives.renderer.enabled = true;
        }else {
            GfxIconLives.renderer.enabled = false;
        }
        
        _textTime.text = LevelCompleteSection.ToTimeString(World.SecondsPlayedLevel);
        _textTime.Commit();
    }
    
    public static Hud Instance;

    /// <summary>
    /// Maps the mouse into a virtual space 320 wide and Constants.VirtualScreenHeight tall. On a
    /// 640-pixel-wide screen, x = 60 maps to 30, which is below a margin of 40, so the result is
    /// false.
    /// </summary>
    private bool IsMouseWithinMargin(float margin) {
        var x = (Input.mousePosition.x/Screen.width * 320);
        var y = (Input.mousePosition.y/Screen.height * Constants.VirtualScreenHeight);
        if (x < margin) return false;
        if (y < margin) return false;
        if (y > (Constants.VirtualScreenHeight - margin)) return false;
        if (x > (320 - margin)) return false;
        return true;
    }

    public void Pause() {
        // Time stops and state becomes Pause before the null check, so the game halts even when
        // there is no pause screen.
        Time.timeScale = 0.0f;
        DarkNebulaAdsManager.Instance.ShowAd("InGameMenu");
        state = State.Pause;
		if (_pauseScreen == null) {
			return;
		}
        _pauseScreen.gameObject.SetActive(true);
        EVDAFEN.Audio.PauseMusic(1.5f);
    }

    public void onResumeGame() {
        _pauseScreen.gameObject.SetActive(false);
        state = State.Playing;
        Time.timeScale = 1.0f;
        World.ResumeMusic();
    }
    private float lifeOrbScale = 1f;
    public void AddOrb() {
        lifeOrbScale = 2.2f;
        UpdateOrbs();
    }
    
    public void UpdateLives() {
        if(_textLives == null) return;
        // Shows one less than Lives; for example, 3 lives reads "X2".
        _textLives.text = "X" + (World.vessel.Lives - 1);
        _textLives.Commit();
    }

    public void UpdateOrbs() {
        if(_textOrbs == null) return;
        _textOrbs.text = "CELLS".Localize(World.vessel.OrbsCollectedOnThisLevel.ToString(), World.OrbsOnLevel.ToString());
        _textOrbs.Commit();
    }

    public void ShowMessage(string message, bool red = false) {
        // Any previous message goes back to ObjectPool before a new one is taken, so only one text
        // message exists at a time.
        destroyMessage();
        _message = ObjectPool.instance.GetObjectForType<TextMessage>();
        _message.transform.parent = this.transform;
        _message.transform.localScale = Vector3.one * (1 - _screenShrinkPercent*0.3f);
        _message.SetMessage(message.ToUpper(), red);	
    }
    
    private float _screenShrinkPercent = 0.0f;

    public void Reset() {
        destroyShieldMessage();
    }

    private void destroyMessage() {
        if (_message == null) return;
        ObjectPool.instance.PoolObject<TextMessage>(_message);
        _message = null;
    }
    
    /// <summary>
    /// Both shield message kinds are returned to the pool here, so showing either kind replaces
    /// whichever one was visible.
    /// </summary>
    private void destroyShieldMessage() {
        if (_shieldMessageDown != null) {
            ObjectPool.instance.PoolObject<ShieldMessageDown>(_shieldMessageDown);
            _shieldMessageDown = null;
        }
        if (_shieldMessage != null) {
            ObjectPool.instance.PoolObject<ShieldMessage>(_shieldMessage);
            _shieldMessage = null;
        }
    }

    public void ShowShieldDownMessage() {
        destroyShieldMessage();
        _shieldMessageDown = ObjectPool.instance.GetObjectForType<ShieldMessageDown>();
        _shieldMessageDown.transform.parent = this.transform;
        // Places the message 100 virtual units above the bottom of a screen centred on this
        // transform.
        _shieldMessageDown.transform.localPosition = new Vector3(0, -Constants.VirtualScreenHeight * 0.5f + 100, 0);
        _shieldMessageDown.SetStringID("SHIELD DOWN");
    } 
	
    public void ShowShieldRestored() {
        ShowShieldUpMessage("SHIELD RESTORED");
    }
    public void ShowShieldFound() {
        ShowShieldUpMessage("SHIELD FOUND");
    }

    private void ShowShieldUpMessage(string stringID) {
        destroyShieldMessage();
        _shieldMessage = ObjectPool.instance.GetObjectForType<ShieldMessage>();
        _shieldMessage.transform.parent = this.transform;
        _shieldMessage.transform.localPosition = new Vector3(0, -Constants.VirtualScreenHeight * 0.5f + 100, 0);
        _shieldMessage.SetStringID(stringID);
        _shieldMessage.Play();
    }

    public static void ShowGameOverScreen() {
        // Pause shows the pause screen, which is then hidden straight away in favour of the
        // game-over screen; time still stops and state still reads Pause.
        Instance.Pause();
        _pauseScreen.gameObject.SetActive(false);
        _gameOverScreen.Show();
    }
}
