/*
 * Runs the loading screen between menus and a level. Start waits for the "LoadLevel" ad to finish,
 * then StartProcedure saves the chosen level, fills in its name and level circle, fades in and
 * starts the async scene load after 0.6 s. The object survives the scene switch, so once loading
 * ends it fades out and, when the fade completes, hands control to the new scene's "!World" object
 * and destroys itself. Meanwhile Update moves a highlight across five bar sprites once per second.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class LoadLevelScreen : MonoBehaviour 
{
	/// <summary>
	/// Static so other screens can set it before this scene loads; StartProcedure and Load both
	/// read it.
	/// </summary>
	public static int LevelToLoad = 9; // selected level to load

	public DynamicFont levelName;
	public GameObject helpGroup;
	public GameObject levelCircle;
	public GameObject levelCircleExtended;
	public GameObject bar0;
	public GameObject bar1;
	public GameObject bar2;
	public GameObject bar3;
	public GameObject bar4;
	
	private CameraFade fade;
	/// <summary>
	/// Update returns early while this is true, because the bars array is only filled in
	/// StartProcedure.
	/// </summary>
	private bool _showingAd;
	private float lastBarChange;
	/// <summary>
	/// Starting at 4 makes the first tick move the highlight to bar 0, since (4 + 1) % 5 = 0.
	/// </summary>
	private int highlightedIndex = 4;
	private tk2dSprite[] bars = new tk2dSprite[5];

	void Start()
	{
		_showingAd = true;
		DarkNebulaAdsManager.Instance.ShowAd(
			"LoadLevel").Wait(delegate(string obj) {
				_showingAd = false;
				StartProcedure();
			}
		);
	}

	void StartProcedure() 
	{
		bars[0] = bar0.GetComponent<tk2dSprite>();
		bars[1] = bar1.GetComponent<tk2dSprite>();
		bars[2] = bar2.GetComponent<tk2dSprite>();
		bars[3] = bar3.GetComponent<tk2dSprite>();
		bars[4] = bar4.GetComponent<tk2dSprite>();

		// Keeps this object and its CameraFade alive through the scene switch, so Load and
		// OnLoadComplete can finish in the new scene.
		DontDestroyOnLoad(gameObject);
		Time.timeScale = 1.0f;
		System.GC.Collect();
		UserSettings.Instance.SetLastSelectedLevel(LevelToLoad, UserSettings.Instance.IsExpertMode);
		levelName.Text = GetLevelName(LevelToLoad);

		// Level 1 shows the help group. Levels up to 11, including zero and negatives, use the
		// normal circle. Higher levels use the extended circle.
		if (LevelToLoad == 1) {
			helpGroup.SetActive(true);
			levelCircle.SetActive(false);
			levelCircleExtended.SetActive(false);
		} else {
			if (LevelToLoad <= 11) {
				levelCircle.GetComponent<LevelCircle>().SelectLevel(LevelToLoad);
				levelCircleExtended.SetActive(false);
			} else {
				levelCircleExtended.GetComponent<LevelCircle>().SelectLevel(LevelToLoad);
				levelCircle.SetActive(false);
			}
			helpGroup.SetActive(false);
		}

		PlayerPrefs.Save();
		
		fade = gameObject.AddComponent<CameraFade>();
		fade.FadeIn();
		
		// The 0.6 s delay lets the fade-in play before loading starts.
		Invoke("BeginLoad", 0.6f);
	}

	void BeginLoad() 
	{
		StartCoroutine("Load");
	}

	void OnClickedTryAgain() 
	{
		BeginLoad();
	}

	void Update()
	{
		if (_showingAd) {
			return;
		}

		int updateIndex = -1;
		// Real time is used so the animation does not depend on Time.timeScale.
		if (lastBarChange + 1f < Time.realtimeSinceStartup) {
			updateIndex = (highlightedIndex + 1) % 5;
			lastBarChange = Time.realtimeSinceStartup;
		} else {
			return;
		}
		bars[highlightedIndex].spriteId = bars[highlightedIndex].GetSpriteIdByName("ui_loading_bar/0");
		highlightedIndex = updateIndex;
		bars[highlightedIndex].spriteId = bars[highlightedIndex].GetSpriteIdByName("ui_loading_bar/1");
	}

	IEnumerator Load() 
	{
		string level = LevelManager.Current.GetSceneName(LevelToLoad);
		AsyncOperation async = Application.LoadLevelAsync(level);

		yield return async;

		// FadeComplete is subscribed right after FadeOut, so OnLoadComplete runs once the fade
		// ends.
		fade.FadeOut();
		fade.FadeComplete += OnLoadComplete;
	}
	
	void OnLoadComplete() 
	{
		// If the new scene has no "!World" yet, this retries every second and keeps the loader
		// alive until it appears.
		GameObject world = GameObject.Find("!World");
		if (world != null) {
			Destroy(gameObject);
			world.GetComponent<World>().StartFadeIn(false);
		} else {
			Debug.LogError("No '!World' found. Try again in 1 sec.");
			Invoke("OnLoadComplete", 1.0f);
		}
	}

	public static string GetLevelName(int level)
	{
		string[] names = { "ASCENSION", "SPEED ZONE A", "LEAP OF FAITH", "THE GRINDHOUSE", 
			"KINETICS", "SPEED ZONE B", "CROSSFIRE", "THE ABYSS", 
			"NEMESIS", "THE MAINFRAME", "THE CORE" };
		// Out-of-range levels get a generic name, so 12 gives "12 " plus the localized "LEVEL 12".
		// Level 3 gives "03 " plus the localized "LEAP OF FAITH". D2 pads to two digits.
		if (level <= 0 || level > names.Length) {
			return level.ToString("D2") + " " + ("LEVEL " + level).Localize();
		} else {
			return level.ToString("D2") + " " + names[level - 1].Localize();
		}
	}
}
