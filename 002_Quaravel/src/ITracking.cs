/*
 * Internal contract for an install-tracking service: set its key and app ID, record launches, and
 * load conversion data.
 */
using UnityEngine;

using Quaravel;
using EVDAFEN.JSON;

namespace Quaravel
{
	internal interface ITracking
	{
		void loadConversionData(string callbackObject, string callbackMethod , string callbackErrorMethod);
		void setAppsFlyerKey(string key);
		void trackAppLaunch();
		void setAppID(string appleAppId);
	}
}
