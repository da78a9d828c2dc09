/*
 * iOS Flurry metrics service in which every logging member does nothing. Initialize always reports
 * false, so Services marks it InitFailed and GetService never returns it, even though both
 * Supports flags report true.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaravel;

namespace EVDAFEN
{
    [Service("Flurry (iOS)", Description = "Provides metric tracking through Flurry.", AvailablePlatforms="iPhone")]
	public class FlurryIOSMetricsService : IService, IMetricsService
	{

        [ServiceConfigurable]
		public string ApiKey { get; set; }


		public Async<bool> Initialize()
		{
			return Async.MakePrecompleted (false);
		}

		void HandleApplicationUnpaused()
		{
		}

		public void LogEvent(string pLogEvent)
		{
		}

		public void LogEventWithParameters(string pLogEvent, Dictionary<string, string> pParameters)
		{
		}

		public void BeginTimedEvent(string pLogEvent)
		{
		}

		public void BeginTimedEventWithParameters(string pLogEvent, Dictionary<string, string> pParameters)
		{
		}

		public void EndTimedEvent(string pLogEvent)
		{
		}

		public bool SupportsTimedEvents { get { return true; } }

		public bool SupportsEventParameters { get { return true; } }


	}
}
