using Quaravel.JSON;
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
