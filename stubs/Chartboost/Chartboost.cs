// Stands in for the Chartboost ads plugin (Chartboost). No ad is fetched or shown: caching a
// location succeeds, and a shown interstitial closes at once. Like the plugin, the events are
// raised on a later frame, through a kept GameObject whose Update hands them on.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chartboost : MonoBehaviour
{
	public static event Action<string, string> didFinishInterstitialEvent;
	public static event Action<string> didFailToCacheInterstitialEvent;
	public static event Action<string> didCacheInterstitialEvent;

	private static Chartboost _instance;
	private static List<Action> _pending = new List<Action>();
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
		Post(() => { if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(pLocation); });
	}

	public static bool hasCachedInterstitial(string pLocation)
	{
		return _cachedLocations.Contains(pLocation);
	}

	public static void showInterstitial(string pLocation)
	{
		_cachedLocations.Remove(pLocation);
		Debug.Log("Chartboost: interstitial at " + pLocation + " shown and closed");
		Post(() => { if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(pLocation, "close"); });
	}

	private static void Post(Action pRaise)
	{
		if (_instance == null)
		{
			var go = new GameObject("Chartboost");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<Chartboost>();
		}
		_pending.Add(pRaise);
	}

	void Update()
	{
		var raising = new List<Action>(_pending);
		_pending.Clear();
		foreach (var raise in raising)
		{
			raise();
		}
	}
}
