/*
 * Base class for a Flurry analytics wrapper that ties session start and end to the application's
 * pause cycle. The lazily built singleton is always a FlurryAdapterAndroid. Its constructor
 * subscribes to Timer.ApplicationPaused and Timer.ApplicationUnpaused, then starts a session at
 * once with the FlurryAPIKey from CustomBuildVariables. Subclasses supply the event, error, banner
 * and offer calls.
 */
using utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaravel;

namespace EVDAFEN
{
	public abstract class FlurryAdapter
	{
	    string        _apiKey = String.Empty;
	    static GameObject _gameObject;
		
		private static FlurryAdapter _instance;
		/// <summary>
		/// Built on first read and never replaced, so every caller shares one adapter and one set
		/// of Timer subscriptions.
		/// </summary>
		public static FlurryAdapter Instance {
			get {
				if (_instance == null)
				{
	                _instance = new FlurryAdapterAndroid();
				}
				return _instance;
			}
		}

	    protected FlurryAdapter()
	    {
	        Timer.ApplicationPaused += OnPause;
			Timer.ApplicationUnpaused += OnUnpause;
			
			// Runs inside the base constructor, so the virtual OnStartSession goes to the subclass
			// override before that subclass's own constructor body runs.
			OnUnpause();
	    }

		private void OnPause()
		{
			OnEndSession();
		}
		private void OnUnpause()
		{
            OnStartSession (CustomBuildVariables<CustomBuildVars>.Instance.FlurryAPIKey);
		}

	    /// <summary>
	    /// Overrides should call this so the key is kept for the parameterless restart below.
	    /// </summary>
	    public virtual void OnStartSession(string pApiKey)
	    {
	        _apiKey = pApiKey;
	    }

	    /// <summary>
	    /// Restarts with the last stored key, and does nothing while that key is null or empty.
	    /// </summary>
	    public void OnStartSession()
	    {
	        if (string.IsNullOrEmpty(_apiKey))
	        {
				return;
	        }

	        OnStartSession(_apiKey);
	    }

		public abstract void SetLogEnabled(bool pEnabled);
		public abstract float GetScreenDensity();
		public abstract void SetContinueSessionMillis(int pMilliseconds);
		public abstract void SetAge(int pAge);
		public abstract void AddUserCookie( string pKey, string pValue);
		public abstract void ClearUserCookies();
		public abstract void OnError(string pErrorId, string pMessage, String pErrorClass);
		public abstract void OnPageView();
		public abstract void ShowBanner(string pHookName, int pLeftMargin, int pTopMargin);
		public abstract void LaunchCatalogOnBannerClicked(bool pShouldLaunch);
		public abstract void SetDefaultNoAdsMessage(string pMessage);
		public abstract void OpenCatalog(string pHookName);
		public abstract void DestroyBanner();
		public abstract void LogEvent(string pLogEvent);
		public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters);
		public abstract void LogEvent(string pLogEvent, bool pIsTimed);
		public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters, bool pIsTimed);
		public abstract void EndTimedEvent(string pEventName);
		public abstract void OnEndSession();
		public abstract void RemoveOffer(long pOfferId);
		public abstract void AcceptOffer(long pOfferId);
	}
}
