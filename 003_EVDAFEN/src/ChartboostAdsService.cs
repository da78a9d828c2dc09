/*
 * Wraps Chartboost interstitial ads in Async results. Initialize hooks the three SDK interstitial
 * events and reports ready at once. ShowInterstitial shows an ad only if one is already cached for
 * the location, returning a pending Async that the finish event completes with the reason.
 * Otherwise it starts caching and returns an already completed empty string. CacheInterstitial
 * keeps one pending Async per location, and both the cache-success and cache-failure events
 * complete it with the location. Only one interstitial is tracked at a time, and a second
 * ShowInterstitial call while one is showing gets back the same pending Async.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaravel;

namespace EVDAFEN
{
	[Service("Chartboost", Description = "Provides chartboost.", AvailablePlatforms="iPhone,Android")]
	public class ChartboostAdsService : IService, IInterstitialAdsService
	{
		[ServiceConfigurable]
		public string AppId { get; set; }

		[ServiceConfigurable]
		public string AppSignature { get; set; }
		
		public Async<bool> Initialize()
		{
			Chartboost.init(AppId, AppSignature, AppId, AppSignature, true);
			Chartboost.didFinishInterstitialEvent += HandleDidFinishInterstitialEvent;
			Chartboost.didFailToCacheInterstitialEvent += HandleFailToCacheInterstitialEvent;
			Chartboost.didCacheInterstitialEvent += HandleDidCacheInterstitialEvent;
			return Async<bool>.MakePrecompleted (true);
		}
		
		/// <summary>
		/// Pending result of the ad on screen, or null when none is showing. The finish handler
		/// clears it, and only a cached show sets it.
		/// </summary>
		private Async<string> _showingInterstitialAsr;
		/// <summary>
		/// Cache requests still in flight, by location. An entry lives only until the SDK reports
		/// success or failure for that location.
		/// </summary>
		private Dictionary<string, Async<string>> _locationAsrs = new Dictionary<string, Async<string>>();

		public Async<string> ShowInterstitial(string pLocation)
		{
			if (_showingInterstitialAsr != null) {
				Debug.LogWarning ("Busy showing other interstitial");
				return _showingInterstitialAsr;
			}
			
			if (HasCachedInterstitial (pLocation)) {
				Chartboost.showInterstitial (pLocation);
				_showingInterstitialAsr = new Async<string> ();
				return _showingInterstitialAsr;
			}

			CacheInterstitial (pLocation);
			// Nothing was shown. The caller gets an empty reason right away and has to ask again
			// once caching has finished.
			return Async<string>.MakePrecompleted (string.Empty);
		}

		public Async<string> CacheInterstitial(string pLocation)
		{
			if (HasCachedInterstitial (pLocation)) {
				return Async<string>.MakePrecompleted (string.Empty);
			}
			
			// Repeated requests for a location already being cached share one Async instead of
			// asking the SDK again.
			if (_locationAsrs.ContainsKey (pLocation)) {
				return _locationAsrs [pLocation];
			}
			
			var retval = new Async<string>();
			_locationAsrs.Add (pLocation, retval);
			Chartboost.cacheInterstitial (pLocation);
			return retval;
		}

		public bool HasCachedInterstitial(string pLocation)
		{
			return Chartboost.hasCachedInterstitial (pLocation);
		}

		void HandleDidCacheInterstitialEvent (string pLocation)
		{
			if (_locationAsrs.ContainsKey (pLocation)) {
				var finishedRequest = _locationAsrs[pLocation];
				_locationAsrs.Remove (pLocation);
				
				if (finishedRequest == null) {
					Debug.LogWarning ("Interstitial cache async object is null when finished caching interstitial for location " + pLocation);
					return;
				}
				
				finishedRequest.Complete (pLocation);
			}
		}

		void HandleDidFinishInterstitialEvent (string pLocation, string pReason)
		{
			if (_showingInterstitialAsr == null) {
				Debug.LogWarning ("Interstitial async object is null when finished showing interstitial");
				return;
			}
			
			// The field is cleared before completing, so the service already counts as free for a
			// new ShowInterstitial when the result is delivered.
			var finishedRequest = _showingInterstitialAsr;
			_showingInterstitialAsr = null;
			
			finishedRequest.Complete (pReason);
		}

		void HandleFailToCacheInterstitialEvent (string pLocation)
		{
			Debug.LogWarning ("Failed to cache interstitial location " + pLocation);
			if (_locationAsrs.ContainsKey (pLocation)) {
				var finishedRequest = _locationAsrs [pLocation];
				_locationAsrs.Remove (pLocation);
				// Failure completes with the location exactly as success does, so callers need
				// HasCachedInterstitial to tell the two apart.
				finishedRequest.Complete (pLocation);
			}
		}
	}
}
