// Stands in for the Chartboost ads plugin (Chartboost). No ad is fetched or shown: caching a
// location succeeds, and a shown interstitial closes at once. Like the plugin, the events are
// raised on a later frame (PluginCallbacks).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chartboost : MonoBehaviour
{
	public static event Action<string, string> didFinishInterstitialEvent;
	public static event Action<string> didFailToCacheInterstitialEvent;
	public static event Action<string> didCacheInterstitialEvent;

	private static List<string> _cachedLocations = new List<string>();

	public static void init(string pAppId, string pAppSignature, string pOtherAppId, string pOtherAppSignature, bool pShouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost: started for app " + pAppId);
	}

	public static void cacheInterstitial(string pLocation)
	{
		if (!_cachedLocations.Contains(pLocation))
		{
			_cachedLocations.Add(pLocation);
		}
		PluginCallbacks.Post(() => { if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(pLocation); });
	}

	public static bool hasCachedInterstitial(string pLocation)
	{
		return _cachedLocations.Contains(pLocation);
	}

	public static void showInterstitial(string pLocation)
	{
		_cachedLocations.Remove(pLocation);
		Debug.Log("Chartboost: interstitial at " + pLocation + " shown and closed");
		PluginCallbacks.Post(() => { if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(pLocation, "close"); });
	}
}
