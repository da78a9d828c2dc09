/*
 * A static registry that maps a service type to one provider and that provider's status.
 * Initialize runs only once: it has the system configuration register providers, starts every
 * registered provider's Initialize, and groups them into one Async. As each provider reports, it
 * is marked Ready or InitFailed, and repeat calls return the same group. GetService hands out a
 * provider only once it is Ready, and returns default otherwise. GetStatus reports Unavailable for
 * types that were never registered.
 */
using System;
using System.Collections.Generic;
using Quaravel;

namespace EVDAFEN
{
	public static class Services
	{
		private class ServiceInfo
		{
			public IService Provider;
			public ServiceStatus Status;
		}

		private static Dictionary<Type, ServiceInfo> _loadedServices = new Dictionary<Type, ServiceInfo>();

		private static bool _initializationStarted;

		static Async _initializationAsync;
		
		public static Async Initialize()
		{
			if (!_initializationStarted) {
				_initializationStarted = true;
				
				SystemConfiguration.Instance.RegisterServices ();
				
				var initAsr = _loadedServices.Values.Map (srvInfo => {
					return srvInfo.Provider.Initialize ().Then (ok => {
						FinishServiceInit (srvInfo, ok);
					});
				});

				_initializationAsync = Async.Group (initAsr);
			}
			return _initializationAsync;
		}

		private static void FinishServiceInit(ServiceInfo pService, bool pSuccess)
		{
			pService.Status = pSuccess ? ServiceStatus.Ready : ServiceStatus.InitFailed;
		}

		/// <summary>
		/// Providers registered after Initialize has started are never initialized and stay
		/// Pending.
		/// </summary>
		public static void RegisterServiceProvider<TService>(TService pProvider) where TService : IService
		{
			// Keyed by the type argument, not the provider's runtime type, so a provider
			// registered as IMetricsService is found only through GetService<IMetricsService>().
			// The first registration for a type wins, and later ones are ignored.
			if (!_loadedServices.ContainsKey (typeof(TService)))
			{
				var info = new ServiceInfo {Provider = pProvider, Status = ServiceStatus.Pending};
				_loadedServices.Add (typeof (TService), info);
			}
		}
		
		private static ServiceInfo GetInfo<TService>() where TService : IService
		{
			ServiceInfo info;
			_loadedServices.TryGetValue (typeof(TService), out info);
			return info;
		}
		
		public static ServiceStatus GetStatus<TService>() where TService : IService
		{
			ServiceInfo info = GetInfo <TService> ();
			if (info != null) {
				return info.Status;
			} else {
				return ServiceStatus.Unavailable;
			}
		}

		public static TService GetService<TService>() where TService : IService
		{
			var info = GetInfo<TService> ();
			if (info != null && info.Status == ServiceStatus.Ready) {
				return (TService)info.Provider;
			} else {
				return default(TService);
			}
		}
	}
}
