using System;
using UnityEngine;
using EVDAFEN.JSON;

namespace EVDAFEN
{
	/// <summary>
	/// Registers every service whose [Service] attribute allows the running platform, under its
	/// interface, with its [ServiceConfigurable] properties set from the settings resource.
	/// </summary>
	internal class SystemConfiguration : BaseSystemConfiguration
	{
		/// Resource path (relative to "Resources") to a JSON object that maps each service name
		/// (as its [Service] attribute gives it) to an object of property names and values.
		private const string SettingsResourcePath = "ServiceSettings";

		private static SystemConfiguration _instance;

		private JValue _settings;

		public static SystemConfiguration Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SystemConfiguration();
				}
				return _instance;
			}
		}

		public override void RegisterServices()
		{
			var asset = Resources.Load(SettingsResourcePath, typeof(TextAsset)) as TextAsset;
			if (asset != null)
			{
				_settings = JValue.Parse(asset.text);
			}
			if (_settings == null || !_settings.IsObject)
			{
				Debug.LogWarning("No service settings could be loaded; services keep their defaults");
				_settings = JValue.CreateObject();
			}

			Register<IMetricsService, FlurryAndroidMetricsService>();
			Register<IMetricsService, FlurryIOSMetricsService>();
			Register<IInterstitialAdsService, ChartboostAdsService>();
			Register<IInAppPurchasingService, GooglePlayInAppPurchasing>();
			Register<IInAppPurchasingService, ITunesInAppPurchasing>();
			Register<INativeDialogService, IOSNativeDialogService>();
			Register<ILeaderboardService, LocalLeaderboardsService>();
		}

		/// <summary>
		/// The platform as the [Service] attributes name it.
		/// </summary>
		private static string PlatformName
		{
			get
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return "iPhone";
				}
				return Application.platform.ToString();
			}
		}

		private void Register<TService, TProvider>() where TService : IService where TProvider : TService, new()
		{
			var service = (ServiceAttribute)Attribute.GetCustomAttribute(typeof(TProvider), typeof(ServiceAttribute));
			if (!service.IsAvailableOnPlatform(PlatformName))
			{
				return;
			}

			var provider = new TProvider();
			var values = _settings[service.Name];
			if (values.IsObject)
			{
				foreach (var property in typeof(TProvider).GetProperties())
				{
					if (property.IsDefined(typeof(ServiceConfigurableAttribute), true) && values[property.Name].IsString)
					{
						property.SetValue(provider, values[property.Name].StringValue, null);
					}
				}
			}
			Services.RegisterServiceProvider<TService>(provider);
		}
	}
}
