/*
 * An options panel that also serves as the base class for OptionScreen, which IsInMainMenu checks.
 * Start wires the back and calibrate buttons to events and sets the three toggles from the audio
 * and vibration settings. It also hooks ButtonSphero and the back event of SpheroConnectScreen.
 * Each toggle writes straight to EVDAFEN.Audio or UserSettings. ButtonSphero either disconnects or
 * swaps this panel for SpheroConnectScreen, and coming back swaps them again and refreshes the
 * label. Update raises EventGoBack on Menu or Escape while the panel is enabled.
 */
using UnityEngine;
using EVDAFEN;

public class IngameOptionScreen : MonoBehaviour
{

    public GameObject BtnCalibrateControls;
    public GameObject BtnGoBack;
    public GameObject FlipperMusic;
    public GameObject FlipperSound;
    public GameObject FlipperVibration;
    public GameObject ButtonSphero;
    public SpheroConnectScreen SpheroConnectScreen;

    private bool _isEnabled = true;

    //HACK: because of the inefficient screen instantiation system we need to special case the first time the game object is enabled!
    private bool isFirstTime = true;
    #region Event-Broadcasters

    /// <summary>
    /// A parameterless delegate type used by both events below.
    /// </summary>
    public delegate void HandlerDelegate();

    public event HandlerDelegate EventGoBack;
    public event HandlerDelegate EventLaunchCalibrateControls;
    #endregion

    /// <summary>
    /// True only when this instance is an OptionScreen. It decides whether turning music on
    /// restarts the menu music.
    /// </summary>
    public bool IsInMainMenu
    {
        get
        {
            return this is OptionScreen;
        }
    }

    protected virtual void Start()
    {

        BtnGoBack.GetComponent<SimpleButton>().ButtonUpEvent += delegate(SimpleButton a)
        {
            if (EventGoBack != null) EventGoBack();
        };

        BtnCalibrateControls.GetComponentInChildren<SimpleButton>().Text = "CALIBRATE CONTROLS".Localize();
        BtnCalibrateControls.GetComponent<SimpleButton>().ButtonUpEvent += delegate(SimpleButton a)
        {
            if (EventLaunchCalibrateControls != null) EventLaunchCalibrateControls();
        };


        // Each toggle gets the setting as its on state, which for audio is the inverse of the
        // muted flag. The strings are its localization keys.
        FlipperMusic.GetComponent<FlipperButton>().Init(!EVDAFEN.Audio.IsMusicMuted, "ENABLED", "DISABLED", "MUSIC");
        FlipperMusic.GetComponent<FlipperButton>().EventValueChanged += OnMusicValueChanged;

        FlipperSound.GetComponent<FlipperButton>().Init(!EVDAFEN.Audio.IsSoundEffectsMuted, "ENABLED", "DISABLED", "SOUND EFFECTS");
        FlipperSound.GetComponent<FlipperButton>().EventValueChanged += OnSoundValueChanged;

        FlipperVibration.GetComponent<FlipperButton>().Init(UserSettings.Instance.GetVibration(), "ENABLED", "DISABLED", "VIBRATION");
        FlipperVibration.GetComponent<FlipperButton>().EventValueChanged += OnVibrationValueChanged;

        this.SpheroConnectScreen.EventGoBack += OnExitSpheroConnectScreen;
        UpdateSpheroButton();

        ButtonSphero.GetComponent<SimpleButton>().ButtonUpEvent += OnClickSphero;

        // Checks the aspect ratio. For example, 1024x768 gives 1.33, so the back button moves to
        // world y = -140. A portrait 768x1024 gives 0.75 and keeps the layout position.
        if ((float)Screen.width / Screen.height > 0.8f)
        {
            Vector3 lPos = this.BtnGoBack.transform.position;
            lPos.y = -140;

            this.BtnGoBack.transform.position = lPos;
        }
    }

    /// <summary>
    /// Does nothing without a SimpleButton. With the feature off in CustomBuildVars, the button is
    /// hidden. Otherwise its label follows DarkNebulaInput.UseSphero.
    /// </summary>
    protected virtual void UpdateSpheroButton()
    {
        if (ButtonSphero.GetComponent<SimpleButton>() == null) return;

        if (CustomBuildVars.Instance.SpheroEnabled)
        {
            if (DarkNebulaInput.UseSphero)
            {
                ButtonSphero.GetComponent<SimpleButton>().Text = "DISCONNECT SPHERO".Localize();
            }
            else
            {
                ButtonSphero.GetComponent<SimpleButton>().Text = "CONNECT SPHERO".Localize();
            }
        }
        else
        {
            ButtonSphero.SetActive(false);
        }
    }

    void OnClickSphero(SimpleButton source)
    {
        if (DarkNebulaInput.UseSphero)
        {
            //Disconnecting 
            SpheroAccelerometer.Instance.Disconnect();
            UpdateSpheroButton();
        }
        else
        {
            //opening the sphero connect panel 
            this.gameObject.SetActive(false);
            this.SpheroConnectScreen.gameObject.SetActive(true);
            Debug.Log("settuibg pos");
            // Centers the panel horizontally and keeps its current y and z.
            this.SpheroConnectScreen.transform.localPosition = new Vector3(0, this.SpheroConnectScreen.transform.localPosition.y, this.SpheroConnectScreen.transform.localPosition.z);
            this.SpheroConnectScreen.Search(true);
        }
    }

    void OnExitSpheroConnectScreen()
    {
        // Reverses the swap in OnClickSphero. Reactivating this object also runs OnEnable, which
        // refreshes the button again.
        this.SpheroConnectScreen.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        UpdateSpheroButton();
    }

    protected virtual void OnEnable()
    {
        if (isFirstTime)
        {
            isFirstTime = false;
            return;
        }
        // Every later activation refreshes the label, so it reflects connection changes made while
        // the panel was inactive.
        UpdateSpheroButton();
    }

    public void SetEnabled(bool on)
    {
        _isEnabled = on;
        // Covers every SimpleButton under this object, and the flag also stops the key check in
        // Update.
        foreach (SimpleButton b in GetComponentsInChildren<SimpleButton>())
        {
            b.enabled = on;
        }
    }

    public virtual void Update()
    {
        if (_isEnabled)
        {
            if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.Escape))
            {
                if (EventGoBack != null) EventGoBack();
            }
        }
    }

    void OnMusicValueChanged(bool pMusicEnabled)
    {
        // The audio layer stores a muted flag, the inverse of the toggle. Turning music off only
        // sets that flag. Turning it on also asks the parent MainMenuScreen to play, and only in
        // the main-menu version of the panel.
        EVDAFEN.Audio.IsMusicMuted = !pMusicEnabled;

        if (pMusicEnabled && IsInMainMenu) {
            MainMenuScreen menu = GetComponentInParent<MainMenuScreen>();
            if(menu != null) {
                menu.PlayMenuMusic();
            }
        }

    }

    void OnSoundValueChanged(bool value)
    {
        EVDAFEN.Audio.IsSoundEffectsMuted = !value;
    }

    void OnPostResultValueChanged(bool value)
    {

    }


    void OnVibrationValueChanged(bool value)
    {
        // Vibration is saved through UserSettings, not the audio layer.
        UserSettings.Instance.SetVibration(value);
    }
}
