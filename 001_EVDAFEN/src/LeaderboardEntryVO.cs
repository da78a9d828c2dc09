using System;
using UnityEngine;

/// <summary>
/// One leaderboard row. A struct, so default(LeaderboardEntryVO) is the blank filler row; star is
/// 0 to 2 (StarValue) or -1 for none.
/// </summary>
public struct LeaderboardEntryVO
{
	public string name;
	public string userID;
	public float time;
	public int star;
	public bool expert;
	public int level;
	public DateTime date;
	public int position;
	public Texture2D profileImage;
	public Quaravel.LeaderboardEntry quaravelEntry;
}
