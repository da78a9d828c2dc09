/*
 * Runs the leaderboard scene. It waits for the "Leaderboard" ad call to complete before fading in,
 * wiring the back button and building the level flipper. Flipper changes are then forwarded to the
 * LeaderboardController. The back button and Escape both fade out and load the main menu.
 */
using System.Collections;
using EVDAFEN;
using UnityEngine;

public class LeaderboardScreen : MonoBehaviour
{
	[SerializeField]
	private LeaderboardController _leaderboardController;

	public FlipperButtonMultipleValues GfxLevelFlipper;

	public GameObject GfxGoBackButton;

	private CameraFade fade;

	private bool _isEnabled = true;

	private void Start()
	{
		// Setup is deferred until the ad call finishes, so the fade exists only from then on.
		DarkNebulaAdsManager.Instance.ShowAd("Leaderboard").Wait(delegate(string obj)
		{
			StartProcedure();
		});
	}

	private void StartProcedure()
	{
		fade = base.gameObject.AddComponent<CameraFade>();
		fade.FadeIn();
		GfxGoBackButton.GetComponent<SimpleButton>().ButtonUpEvent += HandleButtonUpEvent;
		GfxGoBackButton.GetComponentInChildren<DynamicFont>().Text = "GO BACK".Localize();
		SetupLevelFlipper();
		_leaderboardController.SetLevel(GfxLevelFlipper.CurrentIndex);
	}

	private void SetupLevelFlipper()
	{
		bool allLevelsCompleted = UserProgress.Instance.HasCompletedAllLevelsInAnyDifficulty();
		// Index 0 is the total-time board and indices 1 to 23 are levels, so the flipper index
		// equals the level number.
		string[] levelNames = new string[24];
		for (int i = 0; i < levelNames.Length; i++)
		{
			if (i == 0)
			{
				levelNames[i] = "TOTAL TIME".Localize();
				continue;
			}
			levelNames[i] = "LEVEL_NR".Localize(i);
		}
		int startIndex = 1;
		if (allLevelsCompleted)
		{
			startIndex = 0;
		}
		GfxLevelFlipper.Init(startIndex, levelNames, "LEADERBOARD");
		// The total-time board stays locked until all levels are completed in some difficulty.
		if (!allLevelsCompleted)
		{
			GfxLevelFlipper.ForbiddenIndex = 0;
		}
		GfxLevelFlipper.EventValueChanged += LevelChanged;
	}

	private void OnDisable()
	{
		GfxLevelFlipper.EventValueChanged -= LevelChanged;
	}

	private void LevelChanged(int pLevel)
	{
		_leaderboardController.SetLevel(pLevel);
	}

	private void HandleButtonUpEvent(SimpleButton source)
	{
		StartCoroutine(LoadLevel("MainMenu"));
	}

	private void Update()
	{
		// The fade != null check ignores Escape until StartProcedure has run after the ad.
		if (_isEnabled && fade != null && Input.GetKeyUp(KeyCode.Escape))
		{
			StartCoroutine(LoadLevel("MainMenu"));
		}
	}

	private IEnumerator LoadLevel(string levelName)
	{
		// Blocks further Escape presses and back taps so the load does not start twice during the
		// fade.
		_isEnabled = false;
		GfxGoBackButton.GetComponent<SimpleButton>().ButtonUpEvent -= HandleButtonUpEvent;
		fade.FadeOut();
		// Gives the fade-out half a second before the scene change.
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(levelName);
	}
}
