/*
 * FlurryAdapter subclass whose overrides have empty bodies, apart from GetScreenDensity returning
 * 0, so calls through it report nothing. Its base constructor still runs, subscribing to the Timer
 * pause events and calling OnStartSession with the configured key. That call lands on the empty
 * override here.
 */
using System.Collections.Generic;
using utils;
using UnityEngine;

namespace EVDAFEN
{
	public class FlurryAdapterDummy: FlurryAdapter
	{
		public override void AcceptOffer (long pOfferId)
		{
		}

		public override void AddUserCookie (string pKey, string pValue)
		{
		}

		public override void ClearUserCookies ()
		{
		}

		public override void DestroyBanner ()
		{
		}

		public override void EndTimedEvent (string pEventName)
		{
		}

		public override float GetScreenDensity ()
		{
			return 0f;
		}

		public override void LaunchCatalogOnBannerClicked (bool pShouldLaunch)
		{
		}

		public override void LogEvent (string pLogEvent)
		{
		}

		public override void LogEvent (string pLogEvent, Dictionary<string, string> pParameters)
		{
		}

		public override void LogEvent (string pLogEvent, bool pIsTimed)
		{
		}

		public override void LogEvent (string pLogEvent, Dictionary<string, string> pParameters, bool pIsTimed)
		{
		}

		/// <summary>
		/// Writes the event name, then one console line per key and value pair. A null pParameters
		/// throws when the foreach starts.
		/// </summary>
		private void PrintEvent(Dictionary<string, string> pParameters ,string pEvent)
		{
			Debug.Log ("Log event "+pEvent + "______________________");

			foreach (KeyValuePair<string,string> pair in pParameters) {
				Debug.Log("Key : "+pair.Key +" Value " +pair.Value+"\n");
				}
		}
		public override void OnEndSession ()
		{
		}

		public override void OnError (string pErrorId, string pMessage, string pErrorClass)
		{
		}

		public override void OnPageView ()
		{
		}

		/// <summary>
		/// Replaces the base method without calling it, so _apiKey stays empty. The parameterless
		/// OnStartSession() therefore always returns early.
		/// </summary>
		public override void OnStartSession (string pApiKey)
		{
		}

		public override void OpenCatalog (string pHookName)
		{
		}

		public override void RemoveOffer (long pOfferId)
		{
		}

		public override void SetAge (int pAge)
		{
		}

		public override void SetContinueSessionMillis (int pMilliseconds)
		{
		}

		public override void SetDefaultNoAdsMessage (string pMessage)
		{
		}

		public override void SetLogEnabled (bool pEnabled)
		{
		}

		public override void ShowBanner (string pHookName, int pLeftMargin, int pTopMargin)
		{
		}
	}
}
