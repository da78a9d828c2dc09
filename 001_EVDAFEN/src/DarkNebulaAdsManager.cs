using EVDAFEN;
using Quaravel;
using UnityEngine;

/// <summary>
/// Interstitial ads shown at the game's locations (screen names), through the framework's
/// IInterstitialAdsService. Screens wait for ShowAd before they start, so it always completes: with
/// the service's result, or at once with an empty string while there is no service.
/// </summary>
public class DarkNebulaAdsManager
{
	private static DarkNebulaAdsManager _instance;
	private IInterstitialAdsService _adsService;

	public static DarkNebulaAdsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DarkNebulaAdsManager();
			}

			return _instance;
		}
	}

	public void InitInterstitialAdsService()
	{
		Services.Initialize().Wait(HandleServicesInitialised);
	}

	void HandleServicesInitialised()
	{
		_adsService = Services.GetService<IInterstitialAdsService>();
		if (_adsService == null)
		{
			Debug.LogWarning("Failed to initialise InterstitialAdsService");
		}
	}

	public Async<string> ShowAd(string pLocation)
	{
		if (_adsService == null)
		{
			return Async<string>.MakePrecompleted(string.Empty);
		}

		return _adsService.ShowInterstitial(pLocation);
	}
}
