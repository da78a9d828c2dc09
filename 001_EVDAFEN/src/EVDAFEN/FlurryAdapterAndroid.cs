/*
 * Android implementation of FlurryAdapter that forwards calls to static methods on the global
 * FlurryAndroid class. Sessions, events, errors, page views, age and the log flag go through
 * unchanged. The untimed LogEvent overloads pass false as the timed flag. The first three LogEvent
 * overloads also write the event name to the Unity console, while the four-argument one does not.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN
{
	public class FlurryAdapterAndroid : FlurryAdapter
	{
		public override void AcceptOffer (long pOfferId)
		{
			throw new NotImplementedException ();
		}

		public override void AddUserCookie (string pKey, string pValue)
		{
			throw new NotImplementedException ();
		}

		public override void ClearUserCookies ()
		{
			throw new NotImplementedException ();
		}

		public override void DestroyBanner ()
		{
			throw new NotImplementedException ();
		}

		public override void EndTimedEvent (string pEventName)
		{
			// Closes a timed event that a LogEvent call with pIsTimed true opened under the same
			// name.
			global::FlurryAndroid.endTimedEvent (pEventName);
		}

		public override float GetScreenDensity ()
		{
			return 0;
		}

		public override void LaunchCatalogOnBannerClicked (bool pShouldLaunch)
		{
		}

		public override void LogEvent (string pLogEvent)
		{
			UnityEngine.Debug.Log("Metric event: "+pLogEvent);
			
			global::FlurryAndroid.logEvent (pLogEvent, false);
		}

		public override void LogEvent (string pLogEvent, Dictionary<string, string> pParameters)
		{
		    UnityEngine.Debug.Log("Metric event: "+pLogEvent+"/"+pParameters);
			
			global::FlurryAndroid.logEvent (pLogEvent, pParameters, false);
		}

		public override void LogEvent (string pLogEvent, bool pIsTimed)
		{
			UnityEngine.Debug.Log("Timed metric event: "+pLogEvent);
			
			// With pIsTimed true this starts a timed event that EndTimedEvent later closes by
			// name.
			global::FlurryAndroid.logEvent (pLogEvent, pIsTimed);
		}

		public override void LogEvent (string pLogEvent, Dictionary<string, string> pParameters, bool pIsTimed)
		{
			// FlurryMetricsManager.BeginTimedEvent reaches this overload with pIsTimed true.
			// Unlike the other overloads, it writes nothing to the console.
			global::FlurryAndroid.logEvent (pLogEvent, pParameters, pIsTimed);
		}

		public override void OnEndSession ()
		{
			// Also reached through FlurryAdapter.OnPause each time Timer.ApplicationPaused fires.
			global::FlurryAndroid.onEndSession ();
		}

		public override void OnError (string pErrorId, string pMessage, string pErrorClass)
		{
			global::FlurryAndroid.onError (pErrorId, pMessage, pErrorClass);
		}

		public override void OnPageView ()
		{
			global::FlurryAndroid.onPageView ();
		}

		public override void OnStartSession (string pApiKey)
		{
            // Must run so the base class stores the key for later OnStartSession() restarts on
            // unpause.
            base.OnStartSession(pApiKey);

			global::FlurryAndroid.onStartSession (pApiKey, false, false);
		}

		public override void OpenCatalog (string pHookName)
		{
			throw new NotImplementedException ("OpenCatalog");
		}

		public override void RemoveOffer (long pOfferId)
		{
			throw new NotImplementedException ("RemoveOffer");
		}

		public override void SetAge (int pAge)
		{
			global::FlurryAndroid.setAge (pAge);
		}

		public override void SetContinueSessionMillis (int pMilliseconds)
		{
		}

		public override void SetDefaultNoAdsMessage (string pMessage)
		{
		}

		public override void SetLogEnabled (bool pEnabled)
		{
			global::FlurryAndroid.setLogEnabled (pEnabled);
		}

		public override void ShowBanner (string pHookName, int pLeftMargin, int pTopMargin)
		{
		}
	}
}
