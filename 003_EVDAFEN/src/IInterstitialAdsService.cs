using Quaravel;

namespace EVDAFEN
{
	public interface IInterstitialAdsService : IService
	{
		/// <summary>
		/// Completes when the interstitial has finished showing, or at once when none was cached.
		/// </summary>
		Async<string> ShowInterstitial(string pLocation);
	}
}
