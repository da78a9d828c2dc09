/*
 * Sets up and runs one level. Awake stops game time, copies inspector values into static fields
 * that other code reads, finds the vessel, camera and HUD by object name, and applies boosters.
 * StartFadeIn runs only once; it starts the music, resets the level clock and fades the screen in,
 * and when the fade ends one hard-currency orb may be revealed. Each frame, Update raises
 * SignalUpdate and wakes frozen objects that have come within range of the camera window.
 * TriggerEndOfLevel records the result, and LoadLevel fades out and sends every scene change
 * through the StubLoader scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;
using Quaravel;

public class World : MonoBehaviour {

    public delegate void SignalUpdateHandler();
    public delegate void SignalDifficultyChangedHandler(float difficulty);
    public delegate void SignalFlagChangedHandler(int flag, int newValue);

    static public event SignalUpdateHandler SignalUpdate;
    static public event SignalDifficultyChangedHandler SignalDifficultyChanged;
    static public event SignalFlagChangedHandler SignalFlagChanged;

    /// <summary>
    /// Level start time is stored as an int scaled by 100000, so a Time.time of 5.25 is kept as
    /// 525000; dividing by 100000f gives seconds back.
    /// </summary>
    static public SecureInt multipliedStartTime = 0;

	static public bool isInMatrixMode = false;
	static public bool isEndOfMatrix = false;

    public int LevelNum = 1;
    public bool MatrixMode = false;
    public int MapHeight = 1000;
    static public int levelNum = 1;
    static public int mapHeight = 1000;

    static public int OrbsOnLevel = 0;
	
	static public Vessel vessel;
	static public CameraFollow cameraFollow;
    static public Hud hud;
    static public float distortion = 0;

    static public GameObject ParticlePrefab;
    static public GameObject ShockwavePrefab;
    public GameObject ShockwaveEntity;
    public GameObject ParticleEntity;

    public AudioClip SfxExpertMode;
    public AudioClip SfxIntro;
    public AudioClip Music;

    static World _world;
    static CameraFade fade;

    /// <summary>
    /// Counts how often each flag has been triggered, keyed by flag number. The table is recreated
    /// in each Awake, so counts start from zero every level.
    /// </summary>
    static Hashtable Flags;

    static public Shader distortionShader;
    public Shader DistortionShader;
    /// <summary>
    /// Objects waiting to be defrosted; Update removes each one once it enters the defrost band.
    /// </summary>
    static List<MonoBehaviour> _frozenObjects;

    static public SkillMeter skillMeter;

    /// <summary>
    /// Orbs registered as hard-currency candidates. The list is cleared when a level starts, after
    /// spawning, and in LoadLevel.
    /// </summary>
    static List<SuperLifeOrb> _hcOrbs = new List<SuperLifeOrb>();


    /// <summary>
    /// FreezeMargin is 100 larger than DefrostMargin, which leaves a band ahead of the window where
    /// an object is neither frozen nor defrosted. For example, with windowPosZ 0, z above
    /// VirtualScreenHeight+600 is frozen and z at or below VirtualScreenHeight+500 is defrosted.
    /// </summary>
    public const float FreezeMargin = 600;
    public const float DefrostMargin = 500;
    public static float DefrostZ
    {
        get
        {
            return cameraFollow.windowPosZ + Constants.VirtualScreenHeight + DefrostMargin;
        }
    }
    public static float FreezeZ
    {
        get
        {
            return cameraFollow.windowPosZ + Constants.VirtualScreenHeight + FreezeMargin;
        }
    }
    public static float FreezeBackZ
    {
        get
        {
            return cameraFollow.windowPosZ - FreezeMargin;
        }
    }

    /// <summary>
    /// Clears the static references so that code running after this level is gone does not reach
    /// its destroyed objects.
    /// </summary>
    void OnDisable()
    {
        vessel = null;
        cameraFollow = null;
        hud = null;
        skillMeter = null;

        _world = null;
    }

	void Awake() {
        // The list is static, so entries from an earlier level would remain without this clear.
        _hcOrbs.Clear();

		_world = this;

		LevelManager.Current.LoadScenes();

        Time.timeScale = 0.0f;
    	
		_frozenObjects = new List<MonoBehaviour>();
		
		fade = gameObject.GetComponent<CameraFade>();
		if (fade == null)
			fade = gameObject.AddComponent<CameraFade>();
		
		fade.SetScreenOverlayColor(Color.black);

        
		
		OrbsOnLevel = 0;
		
        ParticlePrefab = ParticleEntity;
        ShockwavePrefab = ShockwaveEntity;
		levelNum = LevelNum;
        mapHeight = MapHeight;
		isInMatrixMode = MatrixMode;
        distortionShader = DistortionShader;
		isEndOfMatrix = false;
        Flags = new Hashtable();

        skillMeter = new SkillMeter();

		// GameObject.Find needs these exact object names. EnableBoosters has to come after this
		// line because it writes to vessel.
		vessel = GameObject.Find("VesselEntity").GetComponent<Vessel>();
        EnableBoosters();

		cameraFollow = GameObject.Find("Main Camera").GetComponent<CameraFollow>();

        hud = GameObject.Find("Hud").GetComponent<Hud>();

        // This value is set again in StartFadeIn, so the measured level time starts from the
        // fade-in.
        multipliedStartTime = Mathf.RoundToInt(Time.time * 100000);

    }

    /// <summary>
    /// Each booster's on/off state is looked up by booster type and level number for the current
    /// difficulty, then written to the vessel.
    /// </summary>
    void EnableBoosters() {
        EnableSpeedBooster(BoosterManager.IsEnabled(Booster.GetIdForCurrentDifficulty(Booster.BoosterType.SPEED, levelNum)));
        EnableMagnetBooster(BoosterManager.IsEnabled(Booster.GetIdForCurrentDifficulty(Booster.BoosterType.MAGNET, levelNum)));
        EnableShieldBooster(BoosterManager.IsEnabled(Booster.GetIdForCurrentDifficulty(Booster.BoosterType.SHIELD, levelNum)));
    }

    void EnableSpeedBooster(bool pEnable = true) {
        vessel.SpeedBooster = pEnable;
    }

    void EnableMagnetBooster(bool pEnable = true) {
        vessel.MagnetBooster = pEnable;
    }

    void EnableShieldBooster(bool pEnable = true) {
        vessel.ShieldBooster = pEnable;
    }

    void DisableExtralifes() {
        foreach (SuperLifeOrb orb in GameObject.FindObjectsOfType(typeof(SuperLifeOrb))) {
            orb.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every registered candidate orb. Then, unless the player has HasUnlockAll, rolls
    /// against HCSpawnChance and shows exactly one orb picked at random. For example, with 4
    /// candidates and a passing roll, Random.Range(0, 4) picks index 0 to 3.
    /// </summary>
    void SpawnHardCurrency() {
        int chance = UserProgress.Instance.HCSpawnChance;
        if (_hcOrbs.Count <= 0) {
            Debug.LogWarning("No hc orbs found on level, unable to spawn hard currency");
            return;
        }

        foreach (SuperLifeOrb orb in _hcOrbs) {
            GameObject go = orb.gameObject;
            if (go != null) {
                go.SetActive(false);
            }
        }

        if (UserPurchases.Instance.HasUnlockAll)
            return;

        // Range(1, 101) gives 1 to 100, so a chance of 30 spawns on rolls 1 to 30, i.e. 30
        // percent.
        if (Random.Range(1, 101) <= chance) {
            Debug.Log("One HC orb present this level, current spawn chance " + chance);
            int index = Random.Range(0, _hcOrbs.Count);
            for (int i = 0; i < _hcOrbs.Count; ++i) {
                if (i == index) {
                    _hcOrbs[i].gameObject.SetActive(true);
                    break;
                }
            }
        }
        _hcOrbs.Clear();
    }

    static public void RegisterSuperLifeOrb(SuperLifeOrb pHCOrb) {
        _hcOrbs.Add(pHCOrb);
    }

	
	void CGFix() {
		object [] _cgFix = new object [1024];			
		for (int i = 0; i < 1024; i ++) { 
			_cgFix[i] = new byte[1024];
		}
		_cgFix = null;	
	}

    /// <summary>
    /// Waits one second of real time before starting the fade-in; real time still passes while
    /// Time.timeScale is 0. If the clock reads lower than begin, begin is pulled back to it.
    /// </summary>
    IEnumerator WaitForFadeInComplete()
    {
        float begin = Time.realtimeSinceStartup;
        while(begin + 0.5f + 0.5f > Time.realtimeSinceStartup)
        {
            if (begin > Time.realtimeSinceStartup)
            {
                begin = Time.realtimeSinceStartup;
            }
            yield return null;
        }
        StartFadeIn();
    }

    private void RemoveAdsWasViewed()
    {
        // Unsubscribes first so that a later EventPlay does not run this again.
        Hud._removeAdsScreen.EventPlay -= RemoveAdsWasViewed;
        Hud._removeAdsScreen.gameObject.SetActive(false);
        Debug.Log("RemoveAdsWasViewed");
        StartFadeIn(true);
    }

    private bool _startedFadeIn = false;
    /// <summary>
    /// The _startedFadeIn guard turns every call after the first into a no-op, so both the direct
    /// path and the ad-screen path can call this and the level still starts only once.
    /// </summary>
    public void StartFadeIn(bool HasSeenAdThisTime = false)
    {
        if (_startedFadeIn)
            return;
        _startedFadeIn = true;
        PlayMusic();
        hud.onResumeGame();

        multipliedStartTime = Mathf.RoundToInt(Time.time * 100000);

        skillMeter.Init();

        // Invoke finds these methods by name string, so renaming ShowExpertMode or PlayIntro
        // breaks these calls.
        if (UserSettings.Instance.IsExpertMode)
            Invoke("ShowExpertMode", 0.33f);
        if (levelNum != 1)
            Invoke("PlayIntro", 0.15f);

        // OnFadeInComplete unsubscribes itself, so it runs once per fade-in.
        fade.FadeComplete += OnFadeInComplete;
        fade.FadeIn();
    }

    void OnFadeInComplete()
    {
        SpawnHardCurrency();
        fade.FadeComplete -= OnFadeInComplete;
        // The fade stays disabled while idle; LoadLevel enables it again before fading out.
        fade.enabled = false;
    }

    static public void PlayMusic() {
		// Relies on Awake having set _world, whose Music clip is played.
		EVDAFEN.Audio.PlayMusicWithCrossFade(_world.Music, 0.6f, 1.0f, true);
    }

    static public void ResumeMusic() {
		if (EVDAFEN.Audio.IsMusicMuted) {
			return;
		}
	
		// Starts the track over when ResumeMusic reports false.
		if (!EVDAFEN.Audio.ResumeMusic(1.5f))
			PlayMusic();
    }
	
	/// <summary>
	/// If no World has set up a fade yet, the StubLoader scene loads at once; otherwise loading
	/// waits for the fade-out to finish. In both cases StubLoader reads LevelToLoad in its Start
	/// and loads the real level.
	/// </summary>
	static public void LoadLevel(string levelName, float fadeTime) {
        _hcOrbs.Clear();
		
		if (fade == null) {
			Debug.Log("World.LoadLevel Fade == null ");
			StubLoader.LevelToLoad = levelName;
			Application.LoadLevel("StubLoader");
			return;
		}
		StubLoader.LevelToLoad = levelName;
		fade.enabled = true;
		fade.FadeComplete += DoLoadLevel;
		fade.FadeOut(fadeTime);
		
	}
	
	/// <summary>
	/// Resets the shared distortion value before the scene changes, because statics carry over to
	/// the next scene.
	/// </summary>
	static void DoLoadLevel() {
		distortion = 0.0f;
		Application.LoadLevel("StubLoader");
	}

    void PlayIntro() {
		EVDAFEN.Audio.Play("intro", SfxIntro);
    }

    /// <summary>
    /// Each call adds one orb to the level total, which feeds the HUD and the missed-orb penalty in
    /// TriggerEndOfLevel.
    /// </summary>
    static public void RegisterLifeOrb() {
        OrbsOnLevel++;
        hud.UpdateOrbs();
    }
	
    void ShowExpertMode() {
        hud.ShowMessage(EVDAFEN.LocalizationExtensions.Localize("EXPERT MODE!"), true);
        EVDAFEN.Audio.Play("expertmode", SfxExpertMode, vessel.transform);
    }

    void Update() {

        if (SignalUpdate != null) {
            SignalUpdate();
        }


        // Walks backwards so that RemoveAt never shifts an entry that has not been visited yet.
        for(int i = _frozenObjects.Count - 1; i >= 0; i--)
        {
            if(IsDefrosted(_frozenObjects[i].transform.position.z))
            {
                (_frozenObjects[i] as IFreezable).Defrost();
                _frozenObjects.RemoveAt(i);
            }
        }

        DrawDebugLines();
    }

    void DrawDebugLines()
    {
        float left = -128;
        float right = 384;
        Debug.DrawLine(new Vector3(left, 0, FreezeBackZ), new Vector3(right, 0, FreezeBackZ), Color.red);
        Debug.DrawLine(new Vector3(left, 0, FreezeZ), new Vector3(right, 0, FreezeZ), Color.red);
        Debug.DrawLine(new Vector3(left, 0, DefrostZ), new Vector3(right, 0, DefrostZ), Color.blue);
    }

    static public bool IsDefrosted(float z)
    {
        // For example, with windowPosZ 1000, z from 400 up to 1500+VirtualScreenHeight counts as
        // defrosted.
        return z <= DefrostZ && z >= FreezeBackZ;
    }

    static public bool IsFrozen(float z)
    {
        return z > FreezeZ || z < FreezeBackZ;
    }

    static public void AddToFrozenObjects(MonoBehaviour go)
    {
        _frozenObjects.Add(go);
    }

    static public bool IsAboutToShowOnScreen(float z, float height)
    {
        return z - height < cameraFollow.windowPosZ + Constants.VirtualScreenHeight + 60;
    }

    static public void SetDifficultyTo(float d) {
        if (SignalDifficultyChanged != null) {
            SignalDifficultyChanged(d);
        }
    }

    static public bool IsBeginningOfLevel1 {
        get {
            if (levelNum != 1) return false;
            return vessel.transform.position.z < 9400;
        }
    }

    static public float SecondsPlayedLevel
    {
        get
        {
            // Undoes the 100000 scaling: a stored 525000 with Time.time 65.25 gives 60 seconds.
            return Time.time - multipliedStartTime.Value / 100000f;
        }
    }

    static public void TriggerEndOfLevel() {

        // When the start time fails SecureInt's consistency check, the completion time is set to
        // 9999 instead of measured, and the event is logged to metrics.
        if (!multipliedStartTime.IsConsistent) {
            Debug.Log("SecureInt warning: Start time has been hacked. Setting crappy score for player");
            LevelCompleteScreen.Result.CompletionTime = 9999;
            DarkNebulaMetrics.LogHack("multipliedStartTime");
        } else {
            float completionTime = Time.time - multipliedStartTime.Value / 100000f;
            LevelCompleteScreen.Result.CompletionTime = completionTime;
        }

        // Each missed orb adds one second. For example, 20 orbs with 17 collected adds 3 to the
        // completion time, and this applies on top of 9999 as well.
        SecureInt missedOrbs = (SecureInt)OrbsOnLevel - vessel.OrbsCollectedOnThisLevel;
        LevelCompleteScreen.Result.CompletionTime += missedOrbs.Value;
        LevelCompleteScreen.Result.LevelNum = levelNum;
        LevelCompleteScreen.Result.OrbsOnLevel = OrbsOnLevel;
        LevelCompleteScreen.Result.OrbsCollected = vessel.OrbsCollectedOnThisLevel.Value;
        LevelCompleteScreen.Result.Expert = UserSettings.Instance.IsExpertMode;

		// The music fades over 1.5 seconds while the screen fades out over 0.5 seconds, after
		// which LevelComplete loads through StubLoader.
		EVDAFEN.Audio.StopMusic(1.5f);
		
		LoadLevel("LevelComplete", 0.5f);
    }
	
    /// <summary>
    /// Counts how often each flag fired. The first trigger of a flag stores 0 and then raises it to
    /// 1, and listeners receive the flag with its new count.
    /// </summary>
    static public void TriggerFlag(int flag) {
        if(!Flags.ContainsKey(flag)) {
            Flags[flag] = 0;
        }
        int newValue = (int) Flags[flag] + 1;
        Flags[flag] = newValue;
        if (SignalFlagChanged != null) {
            SignalFlagChanged(flag, newValue);
        }
    }

}
