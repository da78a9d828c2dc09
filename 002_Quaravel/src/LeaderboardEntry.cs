using System;
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace Quaravel
{
	/// <summary>
	/// One user's place on a leaderboard in one view. A rank reply reads
	/// {"type": view, "rank": n, "score": {"primary": n, "secondary": n}, "user": {user info}}.
	/// </summary>
	public class LeaderboardEntry
	{
		public static LeaderboardEntry FromRankInfo(string pLeaderboardId, JValue pRank)
		{
			LeaderboardEntry entry = new LeaderboardEntry();
			entry.LeaderboardId = pLeaderboardId;
			entry.View = Leaderboard.ViewTypeFromString(pRank["type"].StringValue);
			entry.Rank = pRank["rank"].IntValue ?? 0;
			entry.Score = pRank["score"]["primary"].IntValue ?? -1;
			entry.User = new UserInfo(pRank["user"]);
			return entry;
		}

		public string LeaderboardId { get; private set; }
		public LeaderboardViewType View { get; private set; }
		public int Rank { get; private set; }

		/// <summary>
		/// The primary score; -1 when the reply holds none.
		/// </summary>
		public int Score { get; private set; }
		public UserInfo User { get; private set; }
	}

	/// <summary>
	/// A page of a leaderboard in one view: {"scores": [rank, ...]}. A failed request gives an
	/// empty result.
	/// </summary>
	public class LeaderboardScoresResult
	{
		private List<LeaderboardEntry> _entries = new List<LeaderboardEntry>();

		public LeaderboardScoresResult()
		{
		}

		public LeaderboardScoresResult(string pLeaderboardId, LeaderboardViewType pView, JValue pReply)
		{
			if (pReply != null && pReply.IsObject && pReply["scores"].IsArray)
			{
				foreach (JValue rank in pReply["scores"])
				{
					_entries.Add(LeaderboardEntry.FromRankInfo(pLeaderboardId, rank));
				}
			}
		}

		public List<LeaderboardEntry> Entries
		{
			get { return _entries; }
		}
	}
}
