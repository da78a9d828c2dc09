// Stands in for the Flurry analytics plugin for Android (FlurryAndroid). Nothing is sent: every
// call is kept in Events, in order, for tests and the host to read, and written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	public class Entry
	{
		/// The plugin call, e.g. "logEvent", "endTimedEvent", "onStartSession".
		public string Call;
		/// The event name, error id, api key or value the call was given.
		public string Name;
		public Dictionary<string, string> Parameters;
		public bool IsTimed;
	}

	public static readonly List<Entry> Events = new List<Entry>();

	private static void Keep(string pCall, string pName, Dictionary<string, string> pParameters = null, bool pIsTimed = false)
	{
		Events.Add(new Entry { Call = pCall, Name = pName, Parameters = pParameters == null ? null : new Dictionary<string, string>(pParameters), IsTimed = pIsTimed });
		var parameters = pParameters == null ? "" : " {" + string.Join(", ", pParameters.Select(p => p.Key + "=" + p.Value).ToArray()) + "}";
		Debug.Log("Flurry " + pCall + ": " + pName + parameters + (pIsTimed ? " (timed)" : ""));
	}

	public static void onStartSession(string pApiKey, bool pInitializeAds, bool pEnableTestAds)
	{
		Keep("onStartSession", pApiKey);
	}

	public static void onEndSession()
	{
		Keep("onEndSession", null);
	}

	public static void logEvent(string pEventName, bool pIsTimed)
	{
		Keep("logEvent", pEventName, null, pIsTimed);
	}

	public static void logEvent(string pEventName, Dictionary<string, string> pParameters, bool pIsTimed)
	{
		Keep("logEvent", pEventName, pParameters, pIsTimed);
	}

	public static void endTimedEvent(string pEventName)
	{
		Keep("endTimedEvent", pEventName);
	}

	public static void onError(string pErrorId, string pMessage, string pErrorClass)
	{
		Keep("onError", pErrorId, new Dictionary<string, string> { { "message", pMessage }, { "class", pErrorClass } });
	}

	public static void onPageView()
	{
		Keep("onPageView", null);
	}

	public static void setAge(int pAge)
	{
		Keep("setAge", pAge.ToString());
	}

	public static void setLogEnabled(bool pEnabled)
	{
		Keep("setLogEnabled", pEnabled.ToString());
	}
}
