using System.Collections.Generic;
using EVDAFEN.JSON;
using Quaravel.Marketing;
using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Hands out the leaderboards and submits their scores. A score that cannot be submitted now
	/// (signed out, offline, refused) waits in a queue kept in the user data, and is sent in one
	/// batch by StartSyncScores, which Connect calls once a user is signed in.
	/// </summary>
	internal class LeaderboardManager
	{
		private const string PendingScoresStorageKey = "PendingScores";

		private Connect _connect;
		private Connect.Options _options;
		private MarketingEventDispatcher _marketingEventDispatcher;
		private Dictionary<string, Leaderboard> _leaderboards = new Dictionary<string, Leaderboard>();
		private ScoreBundle _pendingScores = new ScoreBundle();
		private bool _syncing;

		internal LeaderboardManager(Connect pConnect, Connect.Options pOptions, MarketingEventDispatcher pMarketingEventDispatcher)
		{
			_connect = pConnect;
			_options = pOptions;
			_marketingEventDispatcher = pMarketingEventDispatcher;
			ReloadLocalData();
		}

		internal Connect Connect
		{
			get { return _connect; }
		}

		internal Leaderboard GetLeaderboard(string pLeaderboardId)
		{
			Leaderboard leaderboard;
			if (!_leaderboards.TryGetValue(pLeaderboardId, out leaderboard))
			{
				leaderboard = new Leaderboard(this, pLeaderboardId);
				_leaderboards.Add(pLeaderboardId, leaderboard);
			}
			return leaderboard;
		}

		/// <summary>
		/// An inconsistent (tampered) score is refused. Completed carries the user's new ranks;
		/// Pending means the score was queued.
		/// </summary>
		internal Async<SubmitScoreResult> SubmitScore(string pLeaderboardId, SecureInt pScore)
		{
			if (!pScore.IsConsistent)
			{
				Debug.LogError("Score inconsistent, not submitted to " + pLeaderboardId);
				return Async.MakePrecompleted(new SubmitScoreResult(SubmitScoreResult.ResultStatus.Failed));
			}

			int score = pScore.Value;
			if (!_connect.IsAuthorized)
			{
				QueueScore(pLeaderboardId, score);
				return Async.MakePrecompleted(new SubmitScoreResult(SubmitScoreResult.ResultStatus.Pending));
			}

			return _connect.Backend.SubmitLeaderboardScore(pLeaderboardId, score, 0).Then(delegate(List<LeaderboardEntry> pRanks) {
				if (pRanks == null)
				{
					QueueScore(pLeaderboardId, score);
					return new SubmitScoreResult(SubmitScoreResult.ResultStatus.Pending);
				}
				_marketingEventDispatcher.Dispatch(MarketingEventType.LeaderboardScoreSubmitted, new LeaderboardScoreSubmittedEventArgs(pLeaderboardId, score));
				return new SubmitScoreResult(SubmitScoreResult.ResultStatus.Completed, pRanks);
			});
		}

		/// <summary>
		/// Sends the queued scores in one batch while signed in; those sent leave the queue once
		/// the server has taken them.
		/// </summary>
		internal void StartSyncScores()
		{
			if (_syncing || !_connect.IsAuthorized || _pendingScores.Entries.Count == 0)
			{
				return;
			}

			_syncing = true;
			ScoreBundle sending = _pendingScores;
			_pendingScores = new ScoreBundle();
			_connect.Backend.SubmitLeaderboardScores(sending).Wait(delegate(List<LeaderboardEntry> pRanks) {
				_syncing = false;
				if (pRanks == null)
				{
					sending.Entries.AddRange(_pendingScores.Entries);
					_pendingScores = sending;
				}
				else
				{
					foreach (ScoreBundle.Entry entry in sending.Entries)
					{
						_marketingEventDispatcher.Dispatch(MarketingEventType.LeaderboardScoreSubmitted, new LeaderboardScoreSubmittedEventArgs(entry.LeaderboardId, entry.Score));
					}
				}
				SaveLocalData();
			});
		}

		internal void ReloadLocalData()
		{
			_pendingScores = new ScoreBundle();
			JValue stored = (_options & Connect.Options.NoSavedData) == 0 ? _connect.UserData.Storage.GetJson(PendingScoresStorageKey) : null;
			if (stored != null)
			{
				foreach (JValue entry in stored)
				{
					_pendingScores.Add(entry["levelPath"].StringValue, entry["score"]["primary"].IntValue ?? 0, entry["score"]["secondary"].IntValue ?? 0);
				}
			}
		}

		internal void ClearLocalData()
		{
			_pendingScores = new ScoreBundle();
			SaveLocalData();
		}

		/// <summary>
		/// Starts the avatar downloads of the entries' users; each arrives on its UserInfo.
		/// </summary>
		internal void UpdateAvatars(List<LeaderboardEntry> pEntries)
		{
			foreach (LeaderboardEntry entry in pEntries)
			{
				if (entry.User.UserId != null)
				{
					_connect.Users.UpdateUserInfo(entry.User);
				}
			}
		}

		private void QueueScore(string pLeaderboardId, int pScore)
		{
			_pendingScores.Add(pLeaderboardId, pScore, 0);
			SaveLocalData();
		}

		private void SaveLocalData()
		{
			if ((_options & Connect.Options.NoSavedData) == 0)
			{
				_connect.UserData.Storage.Set(PendingScoresStorageKey, _pendingScores.ToJson());
			}
		}
	}
}
