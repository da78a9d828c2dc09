/*
 * Drives a LeaderboardView for one level and difficulty. Start picks the level, taken from
 * PostCompleteScreen.Result in the PostComplete scene and otherwise 1. It then reads expert mode,
 * listens for difficulty changes and sets up the view-type flipper, but fetches no entries itself.
 * SetLevel, flipper changes and difficulty changes all lead to UpdateLeaderboard. That method
 * builds the list from UserProgress when the player isn't authorized, and otherwise requests the
 * top 50 scores and then the local player's entry. Level 0 is the total-time board, and levels 11
 * and 23 get an info text and an empty list. OnDisable clears the view so late replies are
 * dropped.
 */
using UnityEngine;
using Quaravel;
using System;
using EVDAFEN;

public class LeaderboardController : MonoBehaviour {

	[SerializeField] private FlipperButtonMultipleValues _viewTypeFlipper;
	[SerializeField] private LeaderboardView _leaderboardView;

	[SerializeField] private bool _useLargeScreen = false;
	[SerializeField] private DynamicFont _infoText;

	/// <summary>
	/// Order matters: index 0 is the starting view, and flipper indices map straight into this
	/// array.
	/// </summary>
	[SerializeField] private Quaravel.LeaderboardViewType[] _wantedViewTypes;

	private bool _isExpert = false;
	private Quaravel.LeaderboardViewType _viewType = LeaderboardViewType.Daily;
	/// <summary>
	/// 0 selects the total-time board, as GetLeaderboardID shows.
	/// </summary>
	private int _level = 1;


	void Start() {
		
		HideInfoText();
		if(Application.loadedLevelName == "PostComplete") {
			_level = PostCompleteScreen.Result.LevelNum;
		}

		_isExpert = UserSettings.Instance.IsExpertMode;
		_leaderboardView.EventDifficultyChanged += DifficultyChanged;

		if (_useLargeScreen) {
			_leaderboardView.SetUseLargeView();
		}
		SetupLeaderboard();
	}


	public void SetupLeaderboard() {

		if (DarkNebulaQuaravel.Connect.IsAuthorized) {
			// Requires at least one entry in _wantedViewTypes.
			_viewType = _wantedViewTypes[0];
			_viewTypeFlipper.gameObject.SetActive(true);
			string[] flipperValues = new string[_wantedViewTypes.Length];
			for( int i = 0; i < flipperValues.Length; i++) {
				// The enum name upper-cased becomes the localization key, for example Daily gives
				// "DAILY".
				flipperValues[i] = _wantedViewTypes[i].ToString().ToUpper().Localize();
			}
			_viewTypeFlipper.Init(0, flipperValues, "VIEW TYPE");
			_viewTypeFlipper.Title.gameObject.SetActive(false);
			_viewTypeFlipper.EventValueChanged += ViewTypeChanged;
		} else {
			// Without authorization there are no view types, so the flipper is hidden.
			_viewTypeFlipper.gameObject.SetActive(false);
		}
	}

	public void UpdateLeaderboard() {
		HideInfoText();
		if(DarkNebulaQuaravel.Connect.IsAuthorized) {
			UpdateGlobalLeaderboard();
		} else {
			UpdateLocalLeaderboard();
		}
	}


	void ShowInfoText(string pText) {
		_infoText.gameObject.SetActive(true);
		_infoText.Text = pText;		
	}

	void HideInfoText() {
		_infoText.gameObject.SetActive(false);
	}

	void UpdateGlobalLeaderboard() {
		_leaderboardView.ShowLoadScreen(_isExpert, true);

		// Levels 11 and 23 make no request. The empty list is shown and the loading screen is
		// hidden right away.
		if(_level == 11 || _level == 23) {
			ShowInfoText("CORE LEVEL INFO".Localize());
			_leaderboardView.SetList(new System.Collections.Generic.List<LeaderboardEntryVO>(), _isExpert);
			_leaderboardView.ShowLoadScreen(_isExpert, false);
			return;
		} else if(_level == 0 && !UserProgress.Instance.IsTotalTimeUnlocked(_isExpert)) {
			ShowInfoText("NO TOTAL SCORE INFO".Localize());
		}


		string lLeaderboardID = GetLeaderboardID(_level, _isExpert);
		
		Quaravel.Leaderboard leaderboard = DarkNebulaQuaravel.Connect.GetLeaderboard(lLeaderboardID);

		// Asks for 50 entries starting at offset 0 for the current view type.
		leaderboard.GetScores(_viewType, 0, 50).Wait(delegate(System.Collections.Generic.List<Quaravel.LeaderboardEntry> globalEntries) {
			Debug.Log("Received " + globalEntries.Count + " entries");
			
			// Drops a stale reply. It checks whether the first entry's view or level differs from
			// the current fields, or whether OnDisable has cleared the view. An empty reply can't
			// be compared, so it passes.
			if(globalEntries.Count > 0 && (globalEntries[0].View != _viewType || LeaderboardEntry.GetLevelFromLeaderboardEntry(globalEntries[0]) != _level) || _leaderboardView == null) {
				Debug.Log("User has moved away from requested view when reply was received, disregard result");
				return;
			}

			if (globalEntries.Count == 0) {
				// With no entries, a blank entry is passed to GotoEntry and the loading screen is
				// hidden.
				_leaderboardView.GotoEntry (new LeaderboardEntryVO ());
				_leaderboardView.ShowLoadScreen (_isExpert, false);
				return;
			} else {
				System.Collections.Generic.List<LeaderboardEntryVO> leaderboardEntries = new System.Collections.Generic.List<LeaderboardEntryVO>();
				foreach(Quaravel.LeaderboardEntry entry in globalEntries) {
					LeaderboardEntryVO vo = LeaderboardEntry.GetEntryFromGlobalEntry(entry);
					leaderboardEntries.Add(vo);
				}

				// A second request fetches the local player's own entry for the same view type.
				// The stale check is repeated because the player may have changed selection in
				// between.
				leaderboard.GetLocalPlayer(_viewType).Wait(delegate(Quaravel.LeaderboardEntry pLocalPlayerEntry) {
					if(globalEntries.Count > 0 && (globalEntries[0].View != _viewType || LeaderboardEntry.GetLevelFromLeaderboardEntry(globalEntries[0]) != _level) || _leaderboardView == null) {
						Debug.Log("User has moved away from requested view when reply was received, disregard result");
						return;
					}

					LeaderboardEntryVO localPlayerEntryVO = new LeaderboardEntryVO();
					if(pLocalPlayerEntry != null) {
						localPlayerEntryVO = LeaderboardEntry.GetEntryFromGlobalEntry(pLocalPlayerEntry);
						
						// Players are matched by UserId. A player outside the top 50 is appended
						// as the last row, so the list shows the top 50 plus their own entry.
						Quaravel.LeaderboardEntry userEntryInList = globalEntries.Find(x => x.User.UserId == pLocalPlayerEntry.User.UserId);
						if(userEntryInList == null) {
							leaderboardEntries.Add(localPlayerEntryVO);
						}
					}
					_leaderboardView.SetList(leaderboardEntries, _isExpert);		
					// Scrolls to the local player's row, or to a blank entry when the service
					// returned none.
					_leaderboardView.GotoEntry(localPlayerEntryVO);
					_leaderboardView.ShowLoadScreen(_isExpert, false);
				});
				
			}
		});
	}

	void UpdateLocalLeaderboard() {
		if(_level == 11 || _level == 23) {
			Debug.Log("viewing core level - nothing to see here");
			ShowInfoText("CORE LEVEL INFO".Localize());
			_leaderboardView.SetList(new System.Collections.Generic.List<LeaderboardEntryVO>(), _isExpert);
			return;
		}
		if (_level == 0) {
			// The total-time board shows one local entry, but only once total time is unlocked for
			// this difficulty.
			if (UserProgress.Instance.IsTotalTimeUnlocked (_isExpert)) {
				System.Collections.Generic.List<LeaderboardEntryVO> leaderboardEntries = new System.Collections.Generic.List<LeaderboardEntryVO> ();	
				leaderboardEntries.Add (LeaderboardEntry.GetTotalTimeEntryForLocalUser (_isExpert));
				_leaderboardView.SetList (leaderboardEntries, _isExpert);		
			} else {
				_leaderboardView.SetList(new System.Collections.Generic.List<LeaderboardEntryVO>(), _isExpert);
				// The info text is set through a 0.01-second timer, not immediately.
				Quaravel.Timer.Delay(0.01f, () => {
					ShowInfoText("NO TOTAL SCORE INFO".Localize());
				});
			}
		} else {
			System.Collections.Generic.List<LeaderboardEntryVO> leaderboardEntries = new System.Collections.Generic.List<LeaderboardEntryVO>();	
			// A star value above 0 means a result is recorded, and the entry stores one less. For
			// example, a stored 3 is shown as star 2.
			if(UserProgress.Instance.GetLevelStar(_level, _isExpert) > 0) {
				leaderboardEntries.Add(new LeaderboardEntryVO() {
					expert = _isExpert,
					level = _level,
					name = UserSettings.Instance.GetUserName(),
					userID = string.Empty,
					star = UserProgress.Instance.GetLevelStar(_level, _isExpert) - 1,
					time = UserProgress.Instance.GetBestTime(_level, _isExpert)
				});
			}
			
			_leaderboardView.SetList(leaderboardEntries, _isExpert);
			_leaderboardView.ShowLoadScreen(_isExpert, false);		
		}
	}

	void ViewTypeChanged(int pViewTypeValue) {
		// The flipper's index selects the view type from _wantedViewTypes.
		_viewType = _wantedViewTypes[pViewTypeValue];
		UpdateLeaderboard();
	}

	public void ShowLeaderboard(bool pShow = true) {
		_leaderboardView.gameObject.SetActive(pShow);
	}

	void DifficultyChanged(bool pExpert) {
		_isExpert = pExpert;
		UpdateLeaderboard();
	}

	void ShowLoadScreen() {
		_leaderboardView.ShowLoadScreen(_isExpert, true);
		_leaderboardView.SetList(new System.Collections.Generic.List<LeaderboardEntryVO>(), _isExpert);
	}

	void HideLoadScreen() {
		_leaderboardView.ShowLoadScreen(_isExpert, false);
	}

	void OnDisable() {
		_leaderboardView.EventDifficultyChanged -= DifficultyChanged;
		// Clearing the view makes any pending reply hit the null check in its callback and return.
		_leaderboardView = null;
	}
	
	public void SetLevel(int pLevel) {
		_level = pLevel;
		UpdateLeaderboard();
	}


	/// <summary>
	/// For example, level 5 in expert gives "level5/hard", and level 0 in normal gives
	/// "total/easy".
	/// </summary>
	public static string GetLeaderboardID(int pLevel, bool pIsExpert) {
		string lLeaderboardID = string.Empty;
		if(pLevel == 0) {
			lLeaderboardID = string.Format("{0}/{1}", "total", pIsExpert ? "hard" : "easy");
		} else {
			lLeaderboardID = string.Format("level{0}/{1}", pLevel.ToString(), pIsExpert ? "hard" : "easy");
		}
		return lLeaderboardID;
	}
}
