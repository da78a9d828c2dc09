using System.Collections.Generic;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
/// <summary>
/// Contacts views limit ranks to the user's contacts, and the Daily and Weekly views cover a time
/// window.
/// </summary>
public enum LeaderboardViewType
{
	Alltime,
	Daily,
	Weekly,
	Contacts,
	WeeklyContacts,
	DailyContacts
}

/// <summary>
/// One leaderboard, e.g. "level5/hard". Requests go through the Connect's backend; scores
/// submitted while signed out or offline wait in the leaderboard manager's queue.
/// </summary>
public class Leaderboard
{
	private LeaderboardManager _manager;
	private string _leaderboardId;

	internal Leaderboard(LeaderboardManager pManager, string pLeaderboardId)
	{
		_manager = pManager;
		_leaderboardId = pLeaderboardId;
	}

	/// <summary>
	/// The entries from pStart on, at most pLimit of them; an empty list when the request fails.
	/// Avatars arrive later on the entries' User.
	/// </summary>
	public Async<List<LeaderboardEntry>> GetScores(LeaderboardViewType pView, int pStart, int pLimit)
	{
		return _manager.Connect.Backend.GetLeaderboardScores(_leaderboardId, pView, pStart, pLimit).Then(delegate(LeaderboardScoresResult pResult) {
			_manager.UpdateAvatars(pResult.Entries);
			return pResult.Entries;
		});
	}

	/// <summary>
	/// The signed-in user's entry in this view; null when signed out or without a score.
	/// </summary>
	public Async<LeaderboardEntry> GetLocalPlayer(LeaderboardViewType pView)
	{
		if (!_manager.Connect.IsAuthorized)
		{
			return Async<LeaderboardEntry>.MakePrecompleted(null);
		}

		return _manager.Connect.Backend.GetLeaderboardRanks().Then(delegate(List<LeaderboardEntry> pRanks) {
			LeaderboardEntry entry = pRanks == null ? null : pRanks.Find(x => x.LeaderboardId == _leaderboardId && x.View == pView);
			if (entry != null)
			{
				_manager.UpdateAvatars(new List<LeaderboardEntry> { entry });
			}
			return entry;
		});
	}

	public Async<SubmitScoreResult> SubmitScore(SecureInt pScore)
	{
		return _manager.SubmitScore(_leaderboardId, pScore);
	}

	/// <summary>
	/// The view's name on the wire: the member name in lower case, e.g. "alltime".
	/// </summary>
	public static string ViewTypeToString(LeaderboardViewType pViewType)
	{
		return pViewType.ToString().ToLowerInvariant();
	}

	internal static LeaderboardViewType ViewTypeFromString(string pViewType)
	{
		return (LeaderboardViewType)System.Enum.Parse(typeof(LeaderboardViewType), pViewType, true);
	}
}

public enum LeaderboardComparatorType
{
	HigherIsBetter,
	LowerIsBetter
}

/// <summary>
/// Holds only private fields, so nothing outside the class reads or sets them.
/// </summary>
public class GroupMemberInfo {
	
	private string _userID;
	private string _gameUniqueIdentifier;
	private string _nickname;	
	private bool _isBanned;
	private bool _isModerator;
	private bool _isAdministrator;
	private bool _hasSilenced;
}

public class UserGroupResponse {
	private GroupInfo _groupInformation;
	private GroupMemberInfo _groupMemberInformation;	
}

}
