using System;
using System.Collections.Generic;
using EVDAFEN;
using Quaravel.DeltaDNA;

namespace Quaravel
{
	/// <summary>
	/// The SDK's analytics interface: the marketing trackers send their game events through it.
	/// </summary>
	internal abstract class Analytics
	{
		public abstract void SendGameEvent(string pEventName, Dictionary<string, object> pParameters);

		/// <summary>
		/// Releases what the analytics holds before Connect drops it.
		/// </summary>
		public virtual void Clear()
		{
		}
	}

	/// <summary>
	/// Hands game events to the DeltaDNA collector under an analytics user id that is kept in the
	/// global store, so it stays the same across sessions.
	/// </summary>
	internal class DeltaDNAAnalytics : Analytics
	{
		private const string UserIdStorageKey = "DeltaDNAUserId";

		private string _userId;

		public DeltaDNAAnalytics(HostConfiguration pHost, PersistentStore pGlobalStore)
		{
			_userId = pGlobalStore.GetString(UserIdStorageKey);
			if (string.IsNullOrEmpty(_userId))
			{
				_userId = Guid.NewGuid().ToString("N");
				pGlobalStore.Set(UserIdStorageKey, _userId);
			}
		}

		public override void SendGameEvent(string pEventName, Dictionary<string, object> pParameters)
		{
			EventCollector.RecordEvent(_userId, pEventName, pParameters);
		}
	}
}
