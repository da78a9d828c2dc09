/*
 * Scores a finished level, saves best time and star, submits leaderboard times and plays the
 * result animation. Awake does the scoring first, then waits for an ad before StartProcedure fades
 * in and builds the sections. When the fade completes, the sections run in a chain: orbs, then
 * time, then result. The first two start the next one through OnNextSection, and the result
 * section calls OnDone, which shows Continue. Holding the mouse button skips to the end. Continue
 * fades out and loads PostComplete through StubLoader. The static helpers turn a time into a star
 * grade using per-level par tables.
 */
using UnityEngine;
using System;
using Quaravel;
using EVDAFEN;


public class LevelCompleteScreen : MonoBehaviour {

	/// <summary>
	/// Seconds above par that still earn silver.
	/// </summary>
	public const int SilverStarOffset = 20;

	[SerializeField] private MenuHeader _menuHeader;
	

	/// <summary>
	/// Static, so LevelCompleteTimeSection reads it directly and OnGotoLevelCompleteLeaderboard
	/// hands it on to PostCompleteScreen.
	/// </summary>
	public static LevelCompleteResult Result;

	public GameObject TimeGroup;
	public GameObject ResultGroup;
	public GameObject OrbsGroup;
	public SimpleButton ContinueButton;
	
	public GameObject CameraObject;

	public AudioClip SfxTick;
	public AudioClip SfxStar;
	public AudioClip SfxStarBig;
	
	private CameraFade fade;
	private TouchScreenKeyboard keyboard;

	private LevelCompleteSection[] sections;
	/// <summary>
	/// Starts at -1 so the first OnNextSection call starts section 0.
	/// </summary>
	private int currentSection = -1;
	/// <summary>
	/// Set by CalculateScore, then shown as the best time by LevelCompleteTimeSection.
	/// </summary>
	public static float PreviousBestCompletionTime = float.NaN;

	private bool _done = false;

	private bool _showingAd = false;

#region _PAR_

	/// <summary>
	/// Indexed by level number minus one. Both tables hold 23 entries.
	/// </summary>
	private static int[] parNormal = new int[]
	{
		90, 58, 93, 105, 95, 65, 98,
		82, 120, 147, 1000, 89, 98, 100, 67, 106,
		115, 108, 72, 90, 87, 93, 1000
	};

	private static int[] parExpert = new int[]
	{
		80, 41, 91, 100, 87, 46, 97,
		81, 106, 130, 1000, 90, 96, 98, 52, 100,
		111, 105, 55, 93, 83, 91, 1000

	};

#endregion

	void Awake()
	{
		// Keeps Update from handling taps until the ad callback runs, because sections only exist
		// after Setup.
		_showingAd = true;

		CalculateScore();

		DarkNebulaAdsManager.Instance.ShowAd("LevelComplete").Wait((obj) =>
		{
			_showingAd = false;

			StartProcedure();
		});

	}

	void StartProcedure()
	{
		Time.timeScale = 1;

		fade = CameraObject.AddComponent<CameraFade>();
		fade.FadeIn();

		fade.FadeComplete += OnFadeInComplete;

		// Debug data
		if (Result.LevelNum == 0)
		{
			Result.LevelNum = 1;
			Result.CompletionTime = 125.24f;
			Result.Expert = false;
			Result.OrbsCollected = 40;
			Result.OrbsOnLevel = 50;
		}

		Setup();
	}

	void Start()
	{
		_menuHeader.BackButton.gameObject.SetActive(false);
		_menuHeader.SetTitleID("Level complete".Localize().ToUpper(), true);
		_menuHeader.UpdateCurrentLevel();
	}

	private void Setup()
	{
		// Only indexes 0 to 2 are assigned. OnNextSection returns when it reaches an unassigned
		// slot.
		sections = new LevelCompleteSection[4];

		sections[0] = OrbsGroup.GetComponent<LevelCompleteSection>();
		sections[1] = TimeGroup.GetComponent<LevelCompleteSection>();
		sections[2] = ResultGroup.GetComponent<LevelCompleteSection>();

		// Completing the orbs section starts the time section, and completing the time section
		// starts the result section.
		sections[0].EventComplete += OnNextSection;
		sections[1].EventComplete += OnNextSection;

		sections[0].StarSound += OnPlayStarSound;
		sections[1].StarSound += OnPlayStarSound;
		sections[2].StarSound += OnPlayStarSound;

		sections[2].EventComplete += OnDone;

		sections[0].Tick += OnTick;
		sections[1].Tick += OnTick;

		ContinueButton.Text = "CONTINUE".Localize();
		ContinueButton.ButtonUpEvent += OnContinue;
		SetEnabled();
	}

	private void SetEnabled()
	{
		ContinueButton.gameObject.SetActive(false);
	}

	// Audio
	void OnPlayStarSound(bool big)
	{
		// The random suffix gives each call a different name.
		EVDAFEN.Audio.Play("star" + UnityEngine.Random.value, big ? SfxStarBig : SfxStar);
	}

	void OnDisable()
	{
		// The catch covers an OnDisable that runs before Setup has filled sections, for example
		// during the ad.
		try
		{
			sections[0].EventComplete -= OnNextSection;
			sections[1].EventComplete -= OnNextSection;
			sections[2].EventComplete -= OnDone;

			sections[0].StarSound -= OnPlayStarSound;
			sections[1].StarSound -= OnPlayStarSound;
			sections[2].StarSound -= OnPlayStarSound;

			sections[0].Tick -= OnTick;
			sections[1].Tick -= OnTick;

		}
		catch (Exception)
		{

		}

		sections = null;
	}

	void OnTick()
	{
		EVDAFEN.Audio.Play("Tick" + UnityEngine.Random.value, SfxTick);
	}

	void OnFadeInComplete()
	{
		// Unsubscribes first, so later fades such as the Continue fade-out don't start another
		// section.
		fade.FadeComplete -= OnFadeInComplete;
		OnNextSection();
	}

	void OnNextSection()
	{
		currentSection++;

		if (sections[currentSection] == null)
		{
			return;
		}

		sections[currentSection].StartAnimation();
	}


	void OnDone()
	{
		// Stops Update from running the skip again once the screen is finished.
		_done = true;
		DarkNebulaAchievements.Instance.SyncAchievements();

		ContinueButton.gameObject.SetActive(true);
	}

	void ShowSuperStar()
	{
		fade.FadeOut();

		fade.FadeComplete += OnFadeInSuperStar;
	}

	void OnFadeInSuperStar()
	{
		gameObject.SetActive(false);

		fade.FadeComplete -= OnFadeInSuperStar;

		fade.FadeIn();
	}

	void OnSuperStarClose()
	{
		fade.FadeComplete += OnFadeOutSuperStar;
		fade.FadeOut();
	}

	void OnFadeOutSuperStar()
	{
		fade.FadeComplete -= OnFadeOutSuperStar;
		fade.FadeIn();

		gameObject.SetActive(true);

		SetEnabled();
		ContinueButton.gameObject.SetActive(true);
	}

	// Level star value
	public static StarValue GetStarValue(float pTime, int pLevelNum, bool pExpert)
	{
		// Example with level 1 on normal (par 90): 90 gives gold, 100 is below 110 so it gives
		// silver, and 110 gives bronze because the silver test is strict.
		int levelParTime = GetLevelParTime(pLevelNum, pExpert);

		StarValue starValue = StarValue.Bronze;

		if (pTime < levelParTime + SilverStarOffset)
		{
			starValue = StarValue.Silver;
		}

		if (pTime <= levelParTime)
		{
			starValue = StarValue.Gold;
		}

		return starValue;
	}

	/// This is used to return the the par time for a specific star for a level.
    public static int GetLevelParTimeForStar(StarValue pStarValue, int pLevelNum, bool pExpert)
    {
        // Gold's limit is the par itself and silver's is par plus SilverStarOffset. Any other
        // grade returns 0.
        int parForLevel = GetLevelParTime(pLevelNum, pExpert);
        int maxParForLevel = parForLevel + SilverStarOffset;

        int returnPar = 0;

        if (pStarValue == StarValue.Gold)
            returnPar = parForLevel;
        else if (pStarValue == StarValue.Silver)
            returnPar = maxParForLevel;

        return returnPar;
    }

	public static float GetTimeToNextStar(float pTime, int pLevelNum, bool pExpert)
	{
		// The next grade is the earned grade's enum value plus one. If that is Gold or Silver, the
		// result is the time minus that grade's limit; otherwise it is 0. Example, assuming Gold
		// follows Silver: 100 seconds on level 1 normal gives 100 - 90 = 10.
		StarValue starValue = (StarValue)((int)GetStarValue(pTime, pLevelNum, pExpert) + 1);
		float returnTime = 0;

        if (starValue == StarValue.Gold)
        {
            int levelParTime = GetLevelParTimeForStar(StarValue.Gold, pLevelNum, pExpert);

            returnTime = pTime - levelParTime;
        }
        else if (starValue == StarValue.Silver)
        {
            int levelParTime = GetLevelParTimeForStar(StarValue.Silver, pLevelNum, pExpert);

            returnTime = pTime - levelParTime;
        }

		return returnTime;
	}

	private void SyncBestGlobalTime(float pBestLocalTime)
	{
		if (!DarkNebulaQuaravel.Connect.IsAuthorized)
		{
			return;
		}

		Leaderboard leaderboard = DarkNebulaQuaravel.Connect.GetLeaderboard(LeaderboardController.GetLeaderboardID(Result.LevelNum, Result.Expert));

		if (leaderboard == null)
		{
			return;
		}

		leaderboard.GetLocalPlayer(LeaderboardViewType.Alltime).Wait((pLeaderboardEntry) =>
		{
			if (pLeaderboardEntry == null)
			{
				return;
			}
			
			// Scores are stored as seconds times 100000. A negative server value is treated as no
			// usable entry below.
			float bestServerTime = pLeaderboardEntry.Score / 100000.0f;

			 if (pBestLocalTime < bestServerTime || bestServerTime < 0)
			{

				SecureInt timeToUpload = Mathf.RoundToInt(pBestLocalTime * 100000);

				Debug.Log("Synced server time with a local time that was better. Previous best local time that will be uploaded to server " + pBestLocalTime + ". Best server time " + bestServerTime);

				SaveToGlobalLeaderboard(timeToUpload);
			}
		});

	}

	private void CalculateScore()
	{
		Result.Star = GetStarValue(Result.CompletionTime, Result.LevelNum, Result.Expert);

		// A stored best of 0 means no time yet, so the current time becomes the best. Because the
		// test uses >=, an equal time is written again.
		PreviousBestCompletionTime = UserProgress.Instance.GetBestTime(Result.LevelNum, Result.Expert);

		if (PreviousBestCompletionTime == 0)
		{
			PreviousBestCompletionTime = Result.CompletionTime;
		}
		if (PreviousBestCompletionTime >= Result.CompletionTime)
		{
			UserProgress.Instance.SetBestTime(Result.CompletionTime, Result.LevelNum, Result.Expert);
			PreviousBestCompletionTime = Result.CompletionTime;
		}

		bool isFirstCompletion = !UserProgress.Instance.HaveCompletedLevel(Result.LevelNum, Result.Expert);
		int starInDB = UserProgress.Instance.GetLevelStar(Result.LevelNum, Result.Expert);

		// The stored star is the grade value plus one, so it only ever rises.
		if (starInDB < (int)Result.Star + 1)
		{
			UserProgress.Instance.SetLevelStar(Result.LevelNum, (int)Result.Star + 1, Result.Expert);
		}

		DarkNebulaMetrics.LevelCompleted(Result.LevelNum, Result.CompletionTime, Result.Expert, isFirstCompletion,AvatarManager.Instance.ActiveAvatar.Name);

		if (isFirstCompletion)
		{
			// The reported level is capped at 23, the length of the par tables.
			DarkNebulaMetrics.LevelProgression(Mathf.Min(23,Result.LevelNum + 1), Result.Expert);
		}

		// Example: 125.24 seconds uploads as 12524000.
		SecureInt timeToUpload = Mathf.RoundToInt(Result.CompletionTime * 100000);
    
		SaveToGlobalLeaderboard(timeToUpload);

		if(UserProgress.Instance.IsTotalTimeUnlocked(Result.Expert))
		{
			SubmitTotalScoreToGlobalLeaderboard();
		}
	}

	public static void SubmitTotalScoreToGlobalLeaderboard()
	{
		// Level 0 selects the total-time leaderboard. Expert mode here comes from UserSettings,
		// not from Result.
		string leaderBoardId = LeaderboardController.GetLeaderboardID(0, UserSettings.Instance.IsExpertMode);
		SecureInt timeToUpload = Mathf.RoundToInt(UserProgress.Instance.GetTotalTime(UserSettings.Instance.IsExpertMode) * 100000);
		Leaderboard leaderboard = DarkNebulaQuaravel.Connect.GetLeaderboard(leaderBoardId);
		
		leaderboard.SubmitScore(timeToUpload).Wait((obj) =>
		{
			Debug.Log("Submit total with result " + obj.Status);
		});
	}

	private void SaveToGlobalLeaderboard(SecureInt pTime)
	{
		string leaderBoardId = LeaderboardController.GetLeaderboardID(Result.LevelNum, Result.Expert);

		Leaderboard leaderboard = DarkNebulaQuaravel.Connect.GetLeaderboard(leaderBoardId);

		leaderboard.SubmitScore(pTime).Wait((obj) =>
		{
			Debug.Log("Submit score to quaravel with result " + obj.Status);
			// Refreshes a leaderboard view only if one exists in the scene.
			LeaderboardController leaderboardController = FindObjectOfType<LeaderboardController>();

			if (leaderboardController != null)
			{
				leaderboardController.UpdateLeaderboard();

			}
		});
	}


	public static int GetLevelParTime(int level, bool pExpert)
	{
		// Only levels past the table length fall back to 222. The level must also be at least 1
		// for the index to be valid.
		if(parNormal.Length < level)
		{
			Debug.LogWarning("No par time for level " + level);
			return 222;
		}

		if (pExpert)
		{
			return parExpert[level - 1];
		}

		return parNormal[level - 1];
	}


	void Update()
	{
		if(_showingAd)
		{
			return;
		}

		// Any frame with the button held forces all three sections to finish and then calls
		// OnDone.
		if (Input.GetMouseButton(0))
		{
			if (!_done)
			{
				sections[0].SetComplete();
				sections[1].SetComplete();
				sections[2].SetComplete();

				OnDone();
			}
		}

	}

	private void OnContinue(SimpleButton button)
	{
		// The 0.6 second delay lets the fade-out play before the scene changes.
		Invoke("OnGotoLevelCompleteLeaderboard", 0.6f);
		fade.FadeOut();

	}

	private void OnGotoLevelCompleteLeaderboard()
	{
        PostCompleteScreen.Result = Result;
        StubLoader.LevelToLoad = "PostComplete";
		Application.LoadLevel("StubLoader");
	}
}
