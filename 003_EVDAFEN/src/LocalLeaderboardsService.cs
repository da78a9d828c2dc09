/*
 * Keeps leaderboards on the device in the "LbLocal" PersistentStore, with each board saved as a
 * JSON array of name and score objects. Boards are keyed by board id plus level, and the overloads
 * without a level use level 0. Initialize loads every stored board. Each submitted score is
 * inserted into its board, the board is re-sorted highest first, and all boards are saved. Players
 * are identified only by name, so the local player's entries are the ones whose name matches
 * LocalPlayerName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EVDAFEN.JSON;
using Quaravel;

namespace EVDAFEN
{
	/// <summary>
	/// One row of a board. Local boards store only the name, so after a load or a submit UserId and
	/// UserName hold the same text.
	/// </summary>
	public class LeaderboardEntry
	{
		public string UserId;
		public string UserName;
		public int Score;
	}

	[Service("Local Leaderboards", Description = "Provides local leaderboards stored on the running device.")]
	public class LocalLeaderboardsService : IService, ILeaderboardService
	{
		private class Leaderboard
		{
			public List<LeaderboardEntry> Entries = new List<LeaderboardEntry>();
		}

		/// <summary>
		/// Boards keyed as pBoardId + "." + level, for example "coins.0". Load takes its keys
		/// straight from the store, where Save wrote these same keys.
		/// </summary>
		private Dictionary<string, Leaderboard> _leaderboards = new Dictionary<string, Leaderboard>();
		private string _localPlayerName;

		[ServiceConfigurable]
		public string DefaultPlayerName { get; set; }
		
		private PersistentStore _storage = PersistentStore.GetInstance ("LbLocal");

		private void Save()
		{
			// Every board, changed or not, is written back on each save.
			foreach (var lb in _leaderboards) {
				var json = JValue.CreateArray ();
				foreach (var entry in lb.Value.Entries) {
					json.Add (new JValue {
						{"name", entry.UserName}, {"score", entry.Score}
					});
				}
				
				_storage.Set (lb.Key, json);
			}
			_storage.Save ();
		}
		
		private void Load()
		{
			foreach (var boardId in _storage.Keys) {
				var json = _storage.GetJson (boardId);
				if (json != null) {
					var lb = new Leaderboard();
					foreach (var entry in json) {
						// The id is not stored, so it is rebuilt from the name. A missing or
						// non-integer score becomes 0.
						lb.Entries.Add (new LeaderboardEntry {
							UserId = entry ["name"].StringValue,
							UserName = entry ["name"].StringValue,
							Score = entry ["score"].IntValue ?? 0
						});
					}
					// Add throws on a key that is already present, so Load expects an empty
					// dictionary.
					_leaderboards.Add (boardId, lb);
				}
			}
		}

		public Async<bool> Initialize()
		{
			_localPlayerName = DefaultPlayerName;
			
			Load ();
			
			return Async.MakePrecompleted (true);
		}

		public Async<List<LeaderboardEntry>> GetScores(string pBoardId, int pCount)
		{
			return GetScores (pBoardId, 0, pCount);
		}

		public Async<List<LeaderboardEntry>> GetScores(string pBoardId, int pOffset, int pCount)
		{
			return GetScoresForLevel (pBoardId, 0, pOffset, pCount);
		}

		public Async<List<LeaderboardEntry>> GetScoresForLevel(string pBoardId, int pLevel, int pCount)
		{
			return GetScoresForLevel (pBoardId, pLevel, 0, pCount);
		}

		public Async<List<LeaderboardEntry>> GetScoresForLevel(string pBoardId, int pLevel, int pOffset, int pCount)
		{
			// An unknown board is created empty and kept, so reading it yields an empty list,
			// never null.
			var lb = GetLeaderboard (pBoardId, pLevel);
			return Async.MakePrecompleted (EnumerableExtensions.Slice (lb.Entries, pOffset, pCount).ToList ());
		}
		
		public bool SupportsPerScoreNames { get { return true; } }

		public string LocalPlayerName { 
			get {
				return _localPlayerName;
			}
			set {
				_localPlayerName = value;
			}
		}

		public void OpenExternalDialog ()
		{
		}

		public void OpenExternalDialog (string pBoardId)
		{
		}

		public bool SupportsExternalDialog { get { return false; } }

		private Leaderboard GetLeaderboard(string pId, int pLevel)
		{
			// The overloads without a level pass 0, so board "x" with no level and board "x" at
			// level 0 share the key "x.0".
			var key = pId + "." + pLevel;
			Leaderboard retval;
			if (!_leaderboards.TryGetValue (key, out retval)) {
				retval = new Leaderboard ();
				_leaderboards.Add (key, retval);
			}
			return retval;
		}

		public Async<int> SubmitScore(string pBoardId, int pScore)
		{
			return SubmitScoreForLevel (pBoardId, 0, pScore);
		}

		public Async<int> SubmitScoreForLevel(string pBoardId, int pLevel, int pScore)
		{
			var lb = GetLeaderboard (pBoardId, pLevel);
			var newEntry = new LeaderboardEntry {
				UserId = _localPlayerName,
				UserName = _localPlayerName,
				Score = pScore
			};
			lb.Entries.Add (newEntry);
			
			// Sorted by score, highest first. List.Sort is unstable, so entries with equal scores
			// have no guaranteed order.
			lb.Entries.Sort((LeaderboardEntry a, LeaderboardEntry b) => b.Score.CompareTo(a.Score));
			
			// Positions are 0-based. Adding 50 to [90, 40] gives [90, 50, 40] and returns 1.
			// IndexOf finds this exact object, because LeaderboardEntry keeps reference equality.
			var position = lb.Entries.IndexOf (newEntry);
			
			Save ();
			
			return Async.MakePrecompleted (position);
		}

		public Async<int> GetLocalPlayerBestPosition(string pBoardId)
		{
			return GetLocalPlayerBestPositionForLevel (pBoardId, 0);
		}

		public Async<int> GetLocalPlayerBestPositionForLevel(string pBoardId, int pLevel)
		{
			var lb = GetLeaderboard (pBoardId, pLevel);
			for (int i = 0; i < lb.Entries.Count; i++) {
				// Because the list is sorted, the first entry matching the name is the best
				// position, and -1 means no entry. After a rename, earlier scores under the old
				// name no longer count.
				if (lb.Entries[i].UserId == _localPlayerName) {
					return Async.MakePrecompleted (i);
				} 
			}
			return Async.MakePrecompleted (-1);
		}

		public bool SupportsPerLevelLeaderboards { get { return true; } }
	}
}
