// Stands in for the AppsFlyer install-tracking plugin: each call is kept in a list and logged.
// Nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<string> Calls = new List<string>();

	public static void setAppsFlyerKey(string key)
	{
		Keep("setAppsFlyerKey " + key);
	}

	public static void setAppID(string appleAppId)
	{
		Keep("setAppID " + appleAppId);
	}

	public static void trackAppLaunch()
	{
		Keep("trackAppLaunch");
	}

	/// <summary>
	/// There is no attribution service, so no conversion data is sent to the callback object.
	/// </summary>
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackErrorMethod)
	{
		Keep("loadConversionData " + callbackObject + "." + callbackMethod);
	}

	private static void Keep(string pCall)
	{
		Calls.Add(pCall);
		Debug.Log("AppsFlyer (kept, not sent): " + pCall);
	}
}
