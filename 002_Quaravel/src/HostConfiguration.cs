using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Server address and endpoint paths. The constructor is private, so instances come only from
	/// the static ProductionHost and DevelopmentHost properties.
	/// </summary>
	public class HostConfiguration
	{
		/// <summary>
		/// The authentication server host.
		/// </summary>
		public string Host;

		/// <summary>
		/// Gets or sets the URI scheme.
		/// </summary>
		/// <value>
		/// The default is https.
		/// </value>
		public string UriScheme = "https";

		/// <summary>
		/// Gets or sets the port.
		/// </summary>
		/// <value>
		/// Default is port 443.
		/// </value>
		public int Port = 443;

		private static HostConfiguration _productionHost = null;
		private static HostConfiguration _developmentHost = null;
		private static HostConfiguration _testHost = null;

		PathConfiguration _pathConfiguration;

		private HostConfiguration ()
		{
			_pathConfiguration = new PathConfiguration ();
		}

		/// <summary>
		/// Configuration for the live server.
		/// </summary>
		public static HostConfiguration ProductionHost {
			get {

				// Built on first access and then shared. Changes made through the returned object
				// are seen by every later caller.
				if ( _productionHost == null )
				{
					_productionHost = new HostConfiguration ();
					_productionHost.Host = "api.playhub.example";
					_productionHost.AuthPath = "auth";
					_productionHost.SubscriberPath = "resource/subscriber";
					_productionHost.LeaderboardPath = "v2/resource/leaderboard";
					_productionHost.AchievementPath = "v2/resource/achievement";
					_productionHost.GroupPath = "resource/group";
					_productionHost.PaymentPath = "v2/resource/payment";

					// The defaults
					_productionHost.UriScheme = "https";
					_productionHost.Port = 443;
				}

				return _productionHost;
			}
		}

		/// <summary>
		/// Configuration for the development server.
		/// </summary>
		public static HostConfiguration DevelopmentHost {
			get {
				if ( _developmentHost == null )
				{
					_developmentHost = new HostConfiguration ();
					// Same paths as production; only Host differs.
					_developmentHost.Host = "dev.playhub.example";
					_developmentHost.AuthPath = "auth";
					_developmentHost.SubscriberPath = "resource/subscriber";
					_developmentHost.LeaderboardPath = "v2/resource/leaderboard";
					_developmentHost.AchievementPath = "v2/resource/achievement";
					_developmentHost.GroupPath = "resource/group";
					_developmentHost.PaymentPath = "v2/resource/payment";

					// The defaults
					_developmentHost.UriScheme = "https";
					_developmentHost.Port = 443;
				}

				return _developmentHost;
			}
		}

		/// <summary>
		/// The path properties below forward to this object, so it always reflects what was set
		/// through them.
		/// </summary>
		internal PathConfiguration PathConfiguration {
			get {
				return _pathConfiguration;
			}
		}

		#region WebPath Properties

		/// <summary>
		/// Gets or sets the default Auth path.
		/// </summary>
		public string AuthPath {
			get {
				return _pathConfiguration.AuthPath;
			}
			set {
				_pathConfiguration.AuthPath = value;
			}
		}

		/// <summary>
		/// Gets or sets the default subscriber path.
		/// </summary>
		public string SubscriberPath {
			get {
				return _pathConfiguration.SubscriberPath;
			}
			set {
				_pathConfiguration.SubscriberPath = value;
			}
		}

		/// <summary>
		/// Gets or sets the default leaderboard path.
		/// </summary>
		public string LeaderboardPath {
			get {
				return _pathConfiguration.LeaderboardPath;
			}
			set {
				_pathConfiguration.LeaderboardPath = value;
			}
		}

		/// <summary>
		/// Gets or sets the default achievement path.
		/// </summary>
		public string AchievementPath {
			get {
				return _pathConfiguration.AchievementPath;
			}
			set {
				_pathConfiguration.AchievementPath = value;
			}
		}

		/// <summary>
		/// Sets the default group path.
		/// </summary>
		public string GroupPath {
			set {
				_pathConfiguration.GroupPath = value;
			}
		}

		/// <summary>
		/// Sets the default payment path.
		/// </summary>
		/// <value>The payment path.</value>
		public string PaymentPath {
			set {
				_pathConfiguration.PaymentPath = value;
			}
		}

		#endregion
	}
}
