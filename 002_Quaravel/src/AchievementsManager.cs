using System.Collections.Generic;
using EVDAFEN.JSON;
using Quaravel.Marketing;

namespace Quaravel
{
	/// <summary>
	/// Awards achievements. An award waits in a queue kept in the user data until the server has
	/// taken it, so awards made while signed out or offline are sent by a later sync.
	/// </summary>
	internal class AchievementsManager
	{
		private const string PendingAchievementsStorageKey = "PendingAchievements";

		private Connect _connect;
		private Connect.Options _options;
		private MarketingEventDispatcher _marketingEventDispatcher;
		private List<int> _pendingAchievements = new List<int>();
		private List<int> _awardedAchievements = new List<int>();
		private bool _syncing;

		internal AchievementsManager(Connect pConnect, Connect.Options pOptions, MarketingEventDispatcher pMarketingEventDispatcher)
		{
			_connect = pConnect;
			_options = pOptions;
			_marketingEventDispatcher = pMarketingEventDispatcher;
			ReloadLocalData();
		}

		/// <summary>
		/// An achievement already queued or already taken by the server in this session is not
		/// queued again.
		/// </summary>
		internal void AwardAchievement(int pAchievementId)
		{
			if (_pendingAchievements.Contains(pAchievementId) || _awardedAchievements.Contains(pAchievementId))
			{
				return;
			}

			_pendingAchievements.Add(pAchievementId);
			SaveLocalData();
			if ((_options & Connect.Options.ManualSync) == 0)
			{
				StartSyncAchievements();
			}
		}

		/// <summary>
		/// Sends the queued awards in one batch while signed in.
		/// </summary>
		internal void StartSyncAchievements()
		{
			if (_syncing || !_connect.IsAuthorized || _pendingAchievements.Count == 0)
			{
				return;
			}

			_syncing = true;
			List<int> sending = new List<int>(_pendingAchievements);
			_connect.Backend.BatchAwardAchievements(sending).Wait(delegate(bool pAwarded) {
				_syncing = false;
				if (pAwarded)
				{
					foreach (int achievementId in sending)
					{
						_pendingAchievements.Remove(achievementId);
						_awardedAchievements.Add(achievementId);
						_marketingEventDispatcher.Dispatch(MarketingEventType.AchievementAwarded, new AchievementAwardedEventArgs(achievementId));
					}
					SaveLocalData();
				}
			});
		}

		internal void ReloadLocalData()
		{
			_pendingAchievements.Clear();
			_awardedAchievements.Clear();
			JValue stored = (_options & Connect.Options.NoSavedData) == 0 ? _connect.UserData.Storage.GetJson(PendingAchievementsStorageKey) : null;
			if (stored != null)
			{
				foreach (JValue achievementId in stored)
				{
					_pendingAchievements.Add(achievementId.IntValue ?? 0);
				}
			}
		}

		internal void ClearLocalData()
		{
			_pendingAchievements.Clear();
			_awardedAchievements.Clear();
			SaveLocalData();
		}

		private void SaveLocalData()
		{
			if ((_options & Connect.Options.NoSavedData) == 0)
			{
				_connect.UserData.Storage.Set(PendingAchievementsStorageKey, new JValue(_pendingAchievements));
			}
		}
	}
}
