/*
 * Passes install tracking calls straight on to the static AppsFlyer plugin class, with each method
 * forwarding its arguments unchanged.
 */
namespace Quaravel
{
	/// <summary>
	/// Install tracking through the AppsFlyer plugin.
	/// </summary>
	internal class AppsFlyerTracking : ITracking
	{
		public AppsFlyerTracking(DeltaDNAAnalytics pAnalytics)
		{
		}

		public void loadConversionData(string callbackObject, string callbackMethod, string callbackErrorMethod)
		{
			AppsFlyer.loadConversionData(callbackObject, callbackMethod, callbackErrorMethod);
		}

		public void setAppsFlyerKey(string key)
		{
			AppsFlyer.setAppsFlyerKey(key);
		}

		public void trackAppLaunch()
		{
			AppsFlyer.trackAppLaunch();
		}

		public void setAppID(string appleAppId)
		{
			AppsFlyer.setAppID(appleAppId);
		}
	}
}
