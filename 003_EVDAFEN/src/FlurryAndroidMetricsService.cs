/*
 * Sends metric events to Flurry on Android. Initialize succeeds only on an Android device with a
 * non-empty API key; in every other case it reports false. It opens a session, ends and reopens
 * sessions on the Timer pause and unpause events, and reports true after a half-second delay.
 * Timed events are opened through logEvent with the timed flag and closed by endTimedEvent using
 * the same event name.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaravel;

namespace EVDAFEN
{
    [Service("Flurry (Android)", Description = "Provides metric tracking through Flurry.", AvailablePlatforms="Android")]
	public class FlurryAndroidMetricsService : IService, IMetricsService
	{

        [ServiceConfigurable]
		public string ApiKey { get; set; }


		public Async<bool> Initialize()
		{
			if (Application.platform == RuntimePlatform.Android) {
				if (string.IsNullOrEmpty (ApiKey)) {
					Debug.LogError ("api key not configured");
					return Async.MakePrecompleted (false);
				}

				// The handlers are only subscribed when initialization goes ahead, so sessions are
				// never opened on other platforms or without a key.
				Timer.ApplicationPaused += HandleApplicationPaused;
				Timer.ApplicationUnpaused += HandleApplicationUnpaused;

				FlurryAndroid.onStartSession (ApiKey, false, false);
				return Timer.Delay (0.5f, () => true);
			}
			return Async.MakePrecompleted (false);
		}

		void HandleApplicationUnpaused()
		{
			// Resuming opens a new session with the same key, which pairs with onEndSession on
			// pause.
			FlurryAndroid.onStartSession (ApiKey, false, false);
		}

		void HandleApplicationPaused()
		{
			FlurryAndroid.onEndSession ();
		}

		public void LogEvent(string pLogEvent)
		{
			FlurryAndroid.logEvent (pLogEvent, false);
		}

		public void LogEventWithParameters(string pLogEvent, Dictionary<string, string> pParameters)
		{
			FlurryAndroid.logEvent (pLogEvent, pParameters, false);
		}

		public void BeginTimedEvent(string pLogEvent)
		{
			// The trailing true marks the event as timed; it stays open until EndTimedEvent is
			// called with the same name.
			FlurryAndroid.logEvent (pLogEvent, true);
		}

		public void BeginTimedEventWithParameters(string pLogEvent, Dictionary<string, string> pParameters)
		{
			FlurryAndroid.logEvent (pLogEvent, pParameters, true);
		}

		public void EndTimedEvent(string pLogEvent)
		{
			FlurryAndroid.endTimedEvent (pLogEvent);
		}

		public bool SupportsTimedEvents { get { return true; } }

		public bool SupportsEventParameters { get { return true; } }
		

	}
}
