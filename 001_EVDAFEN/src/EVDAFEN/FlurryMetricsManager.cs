/*
 * Sends metric calls to the shared FlurryAdapter instance, but holds them back until a Timer.Delay
 * of 1 after Initialize has elapsed. Each public method checks _isInitialized. Until the flag is
 * set, the method wraps itself in a closure and appends it to _deferredCalls.
 * DispatchDeferredCalls later replays those closures in arrival order. Timed events map to the
 * adapter's LogEvent with pIsTimed true and are closed through EndTimedEvent by name.
 */
using System.Collections.Generic;
using utils;
using System;
using UnityEngine;
using Quaravel;

namespace EVDAFEN
{
	public class FlurryMetricsManager : MetricsManager
	{
		private bool _isInitialized = false;
		
		
		/// <summary>
		/// Closures capture their arguments, so a deferred call replays with the values given at
		/// the time of the original call.
		/// </summary>
		private List<Action> _deferredCalls = new List<Action>();
		public override bool SupportsTimedEvents { get { return true; } }
		public override bool SupportsEventParameters { get { return true; } }
		
		private void DispatchDeferredCalls()
		{
			foreach (var lCall in _deferredCalls)
			{
				Debug.Log("Dispatching deferred metrics call");
				
				lCall();
			}
			
			_deferredCalls.Clear();
		}
		
		public override void Initialize()
		{
            // Reading Instance forces the adapter to be built now, which also starts its session.
            // The Equals result is discarded.
            FlurryAdapter.Instance.Equals(null);// makes sure the adapter instance is created
			
			Timer.Delay(1, () => 
			{
				// Set before dispatching, so replayed closures take the direct path instead of
				// queuing themselves again while the list is being enumerated.
				_isInitialized = true;
				
				DispatchDeferredCalls();
			});
		}

		public override void LogEvent(string pLogEvent)
		{
			if(!_isInitialized)
			{
				_deferredCalls.Add(() => LogEvent(pLogEvent));
				return;
			}
			
			FlurryAdapter.Instance.LogEvent(pLogEvent);
		}

		public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters)
		{
			if(!_isInitialized)
			{
				_deferredCalls.Add(() => LogEvent(pLogEvent, pParameters));
				return;
			}
			
			
			// Only logged: an event with 11 or more parameters is still passed to the adapter as
			// it is.
			if(pParameters.Count > 10)
			{
				Debug.LogError("More than 10 parameters sent with a metric event - unsupported by Flurry!");
			}
			
			FlurryAdapter.Instance.LogEvent(pLogEvent, pParameters);
		}

		public override void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters)
		{
			if(!_isInitialized)
			{
				_deferredCalls.Add(() => BeginTimedEvent(pLogEvent, pParameters));
				return;
			}
			
			if(pParameters.Count > 10)
			{
				Debug.LogError("More than 10 parameters sent with a metric event - unsupported by Flurry!");
			}
			
			FlurryAdapter.Instance.LogEvent(pLogEvent, pParameters, true);
		}

		public override void BeginTimedEvent(string pLogEvent)
		{
			if(!_isInitialized)
			{
				Debug.LogWarning("Tried to call BeginTimedEvent before initializing Flurry - deferring call");
				
				_deferredCalls.Add(() => BeginTimedEvent(pLogEvent));
				return;
			}
			
			FlurryAdapter.Instance.LogEvent(pLogEvent, true);
		}

		public override void EndTimedEvent(string pLogEvent)
		{
			if(!_isInitialized)
			{
				_deferredCalls.Add(() => EndTimedEvent(pLogEvent));
				return;
			}
			
			FlurryAdapter.Instance.EndTimedEvent(pLogEvent);
		}
	}
}
