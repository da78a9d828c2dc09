using System;
using EVDAFEN;

using Quaravel.Marketing;

namespace Quaravel {
	/// <summary>
	/// SDK entry point. It owns the backend, the authorization flow, the stored access token,
	/// per-user data, the managers, and the analytics and marketing trackers.
	/// </summary>
	public class Connect {
		#region Constructors
		public Connect(HostConfiguration host, Options options) {
			UnityEngine.Debug.Log ("Connect SDK Version: "+ SDKVersion.ToString());
			Initialize(host, options);
		}
		#endregion // Constructors


		#region Public Static Properties
		/// <summary>
		/// Default host for ConnectSDK
		/// </summary>
		public static readonly HostConfiguration DefaultHost = HostConfiguration.ProductionHost;

		/// <summary>
		/// Version SDK number that can be used to see if there is a later version to download
		/// major.minor.revision
		/// Major Version: Has a change in API the may affect compatibility
		/// Minor version: Increments with new features or stuff that doesn't break compatibility
		/// Revision: Built on each version of SDK, used to see if there are any bug fixes or patches available
		/// </summary>
		private static Nullable<VersionNumber> _sdkVersion = null;
		public static VersionNumber SDKVersion {
			get {
				if (_sdkVersion == null) {
					// The value is built lazily once and then reused on every later read.
					_sdkVersion = new VersionNumber (1, 4, "final");
				}
				return (VersionNumber)_sdkVersion;
			}
		}

		private static ProjectMetaData _projectMetaData = null;
		public static string GameBundleVersion {
			get {
				if (_projectMetaData == null) {
					_projectMetaData = new ProjectMetaData();
				}
				return _projectMetaData.BundleVersion;
			}
		}

		// preview/dev/debug/performance flag
		public static bool EnableDebugLogging = false;


		#endregion // Public Static Properties


		#region Public Properties
		// Active backend host config on which the SDK is working
		public HostConfiguration BackendApiHost {
			get { return _backendApiHost; }
		}

		// Manager for local backend user data
		public PersistentUserData UserData {
			get { return _userData; }
		}

		// Manager for users (ie data about them and their backend proxies)
		public UserManager Users {
			get { return _userManager; }
		}

		// Gets or sets the current backend in use
		public IBackend Backend {
			// The getter lazily creates a remote backend through the setter, so the client id and
			// current token are applied to it.
			get {
				if (_backend == null) {
					Backend = new RemoteBackend (_backendApiHost, Remote);
				}

				return _backend;
			}
			set {
				// A null value throws on the next line, because the setter writes client id and
				// token into the new backend at once.
				_backend = value;

				// Apply this if we didn't have a backend before
				_backend.ClientId = _clientId;
				_backend.AccessToken = _cachedAccessToken;
			}
		}

		// Gets or sets authentication service
		public IAuthorizationService AuthorizationService {
			get {
				if (_authorization == null) {
					_authorization = GetNativeAuthorizationService();
				}
				return _authorization;
			}
		}

		// Get platform specific authorization service
		public IAuthorizationService GetNativeAuthorizationService() {
			// The editor check comes first because the platform value is not a mobile player
			// there. Any platform other than Android or iPhone throws NotSupportedException.
			if (UnityEngine.Application.isEditor) {
				return new EditorAuthorization (_backendApiHost, _clientId);
			}

			switch (UnityEngine.Application.platform) {
				case UnityEngine.RuntimePlatform.Android:
					return new AndroidAuthorization(_clientId, _backendApiHost);
				case UnityEngine.RuntimePlatform.IPhonePlayer:
					return new IPhoneAuthorization (_backendApiHost, _clientId, _urlSuffix);
				default:
					throw new NotSupportedException();
			}
		}

		internal ISimpleSignupUpgrade SimpleSignupUpgradeService {
			get {
				if (_simpleSignupUpgrade == null) {
					// In the editor this returns null without caching, so the platform checks run
					// again on every access.
					if (UnityEngine.Application.isEditor) {
						return null;
					}
					switch (UnityEngine.Application.platform) {
						case UnityEngine.RuntimePlatform.Android:
							// The Android branch depends on AuthorizationService being an
							// AndroidAuthorization, because its connector is passed on. Platforms
							// other than Android and iPhone leave the field null.
							AndroidAuthorization authorization = AuthorizationService as AndroidAuthorization;
							_simpleSignupUpgrade = new AndroidSimpleSignupUpgrade(_backendApiHost, authorization.AndroidJavaConnector);
							break;
						case UnityEngine.RuntimePlatform.IPhonePlayer:
							_simpleSignupUpgrade = new IOSSimpleSignupUpgrade(_backendApiHost);
							break;
					}
				}
				return _simpleSignupUpgrade;
			}
		}
		
		// Returns current backend proxy helper
		public IRemote Remote {
			get {
				if (_remote == null) {
					_remote = new HttpRemote (_backendApiHost.Host, _backendApiHost.UriScheme);
					// Message authentication is switched on only when the client is first created.
					// Changing options afterwards has no effect on an existing remote.
					if ((_options & Options.MessageAuthentication) != 0) {
						((HttpRemote)_remote).EnableMessageAuthentication (_secretKey);
					}
				}

				return _remote;
			}
		}

		// Gets current SDk client Id
		public string ClientId {
			get { return _clientId; }
		}

		/// Gets the current stored session access token
		public AccessToken AccessToken {
			get { return _cachedAccessToken; }
		}

		/// Is the backend listening to the BackendApiHost currently authorized to use the stored session access token?
		public bool IsAuthorized {
			// Authorization depends only on the cached token's validity. No server round trip is
			// made here.
			get { return AccessToken.IsValid; }
		}

		/// Checks if the game client is installed and thus available
		/// Returns true if the client is installed and could it be queried
		/// Returns false if the client is not installed or the SDK doesn't support checking
		public bool IsClientInstalled {
			get { return AuthorizationService.IsClientInstalled; }
		}

		#endregion // Public Properties

		/// Opens up the appropriate app store for this platform
		public void OpenAppStore() {
			AuthorizationService.OpenAppStore();
		}

		/// Opens up the local cross-game multiplayer service
		public void OpenQuaravel() {
			AuthorizationService.OpenQuaravel();
		}

		/// <summary>
		/// Attempts to authorize this client.
		/// 
		/// The async parameter will execute its Wait callbacks when authorization has completed.
		/// If authorization was successful, it will result in AuthorizationResult.Granted, if not, 
		/// the result will be AuthorizationResult.Denied.
		/// </summary>
		public Async<AuthorizationResult> Authorize(AuthorizeOptions pAuthOptions = AuthorizeOptions.None) {
			// An already authorized session skips the service call. When no local user info is
			// loaded yet, the user info is fetched and the user id is saved before Granted is
			// returned.
			if (IsAuthorized) {
				if (!_userManager.HasLocalUserInfo) {
					Async<AuthorizationResult> authResult = new Async<AuthorizationResult> ();
					_userManager.GetLocalUser().Wait (delegate (User pLocalUser) {
						if (pLocalUser != null) {
							pLocalUser.GetUserInfo().Wait (delegate (UserInfo pUserInfo) {
								// set user id in the global store to the anonymous backend user id 
								// (dont want to save the game specific identifier, since it could change)
								if (pUserInfo != null) {
									_globalStore.Set (UserIdStorageKey, pUserInfo.UserId);
								}
								authResult.Complete (AuthorizationResult.Granted);
							});
						} else {
							authResult.Complete (AuthorizationResult.Granted);
						}
					});
					return authResult;
				} else { // Just return an authorized with result
					return Async.MakePrecompleted (AuthorizationResult.Granted);
				}
			}

			// Concurrent calls share the pending attempt rather than starting a second one.
			if (_authAsync != null) {
				return _authAsync;
			}
			_authAsync = new Async<AuthorizationResult> ();

			// Setup auth attempt time out timer if needed
			if (AuthorizationService.AuthorizationTimeout > 0.0f) {
				// The timer and FinishAuthorization share these two flags. Whichever runs first
				// decides the outcome, and the other becomes a no-op. The timer acts only on the
				// attempt that started it.
				_authTimedOut = false;
				_authCanTimeOut = true;
				Async<AuthorizationResult> attempt = _authAsync;
				Timer.Delay (AuthorizationService.AuthorizationTimeout, delegate {
					if (_authCanTimeOut && _authAsync == attempt) {
						UnityEngine.Debug.LogWarning ("Authorization timed out");

						// Cancel any pending authorization activity
						ClearAuthorizationAttempt();
						_authTimedOut = true; // Indicate (since authorization service can't know if return to our app was through timeout or user pressing back-button)
					} else {
						if (EnableDebugLogging) {
							UnityEngine.Debug.Log ("(Would have timed out here, but we finished already)");
						}
					}
				});
			}

			// Cache the return value because Authorization Service could have returned asynchronously with a result
			// before this function returns
			Async<AuthorizationResult> retVal = _authAsync;

			// Wait for the authorization attempt to go through
			AuthorizationService.Authorize(pAuthOptions).Wait(new Action(FinishAuthorization));

			// and return a reference to indicate what we are waiting on
			// retVal could be null if authorization service returns synchronously and we invoked authorization completion callback
			// therefore we need to use retVal from here
			return retVal;
		}

		/// <summary>
		/// Does nothing when no attempt is pending. Otherwise the result is Error and a failure
		/// event carrying the service's message is dispatched.
		/// </summary>
		void ClearAuthorizationAttempt() {
			// Complete the current authorization operation
			if (_authAsync != null) {
				_authAsync.Complete(AuthorizationResult.Error);
				_authAsync = null;
				
				AuthorizationFailureEventArgs eventArgs = new AuthorizationFailureEventArgs(AuthorizationResult.Error, AuthorizationService.ErrorMessage);
				_marketingEventDispatcher.Dispatch(MarketingEventType.AuthorizationFailure, eventArgs);
			}
		}

		void FinishAuthorization() {
			// A timed-out or cleared attempt is ignored, so a late result never overwrites the
			// Error already delivered.
			if ((_authTimedOut) || (_authAsync == null)) {
				// Timed out, nothing to be done
				return;
			}

			bool authCancelled = AuthorizationService.WasCancelledByUser();
			// The cancel event is sent even when the token turns out valid. In that case the
			// success event is suppressed below.
			if ((authCancelled == true) && (_marketingEventDispatcher != null  )) {
				_marketingEventDispatcher.Dispatch(MarketingEventType.AuthorizationCancelled, null);
			}

			// We're done trying to authorise
			_authCanTimeOut = false;

			UnityEngine.Debug.Log("Checking validity in finish authorization");
			// If we got a valid access token, then authorization was granted
			if (AuthorizationService.AccessToken.IsValid)
			{
				// Store the token we were given alongside which user it belongs to
				UpdateAccessToken (AuthorizationService.AccessToken);

				// Complete the authorization attempt
				Users.GetLocalUser().Wait (delegate(User pLocalUser) {
					if (pLocalUser != null) {
						pLocalUser.GetUserInfo().Wait (delegate(UserInfo pLocalUserInfo) {
							// _authAsync can be nulled by Deauthorize or the timeout while the
							// user info is in flight.
							if (_authAsync != null)
							{
								UnityEngine.Debug.Log("Granting authorization");
								_authAsync.Complete(AuthorizationResult.Granted);
								_authAsync = null;

								if (authCancelled == false) {
									_marketingEventDispatcher.Dispatch(MarketingEventType.AuthorizationSuccess, null);
								}
							}
							else
							{
								UnityEngine.Debug.LogError("Authorize async object disappeared somehow");
							}
						});
					} else {
						if (EnableDebugLogging) {
							UnityEngine.Debug.Log ("Discarding access token - failed to get local user for authorization");
						}
						// A token whose local user cannot be resolved is treated as unusable. It
						// is discarded, and the attempt is Denied.
						DiscardAccessToken ();
						if (_authAsync != null) {
							_authAsync.Complete (AuthorizationResult.Denied);
							_authAsync = null;
							
							AuthorizationFailureEventArgs eventArgs = new AuthorizationFailureEventArgs(AuthorizationResult.Denied, string.Empty);
							if (authCancelled == false) {
								_marketingEventDispatcher.Dispatch(MarketingEventType.AuthorizationFailure, eventArgs);
							}
						}
					}
				});
			}
			else
			{
				UnityEngine.Debug.Log("Discarding access token");
				DiscardAccessToken ();

				// Complete the authorization attempt
				if (_authAsync != null) {
					_authAsync.Complete(AuthorizationResult.Denied);
					_authAsync = null;

					if (authCancelled == false) {
						// On Android a failure event is dispatched only if the client app is
						// installed.
						if ((UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android) || (IsClientInstalled == true)) {
							AuthorizationFailureEventArgs eventArgs = new AuthorizationFailureEventArgs(AuthorizationResult.Denied, string.Empty);
							_marketingEventDispatcher.Dispatch(MarketingEventType.AuthorizationFailure, eventArgs);
						}
					}
				} else {
					UnityEngine.Debug.LogError("Authorize async object disappeared somehow");
				}
			}
		}

		/// <summary>
		/// Logs out the current user and sets no session access token 
		/// </summary>
		public void Deauthorize() {
			// Achievement and leaderboard data is cleared before the token is discarded, so no
			// cached progress outlives the session.
			if (_achievements != null) {
				_achievements.ClearLocalData();
			}
			if (_leaderboards != null) {
				_leaderboards.ClearLocalData();
			}
			DiscardAccessToken();

			// If authorization is still in progress, complete it
			if (_authAsync != null) {
				_authAsync.Complete(AuthorizationResult.Error);
			}
			// The field is reset even when no attempt was pending, which keeps the next Authorize
			// from returning a stale attempt.
			_authAsync = null;
		}

		/// <summary>
		/// The token is written to memory, to persistent storage, and to the backend together, so
		/// all three stay consistent.
		/// </summary>
		void UpdateAccessToken(AccessToken token) {
			_cachedAccessToken = token;
			_globalStore.Set (AccessTokenStorageKey, _cachedAccessToken.Serialize());
			Backend.AccessToken = _cachedAccessToken;
		}

		void DiscardAccessToken() {
			// revert user data to the anonymous store
			SwitchUserData(string.Empty);

			_cachedAccessToken = AccessToken.EmptyToken;

			// Tell backend about our new found access token
			Backend.AccessToken = AccessToken.EmptyToken;

			// Remove locally stored access token
			_globalStore.Remove (AccessTokenStorageKey);
			_globalStore.Remove (UserIdStorageKey);

			// Destroy data about the local user
			_userManager.ClearLocalUser();
		}

		/// <summary>
		/// A token held by the authorization service takes precedence over the stored copy. A token
		/// that is due for refresh is refreshed, and otherwise the local user is loaded.
		/// </summary>
		void RestoreSavedAccessToken() {
			// First check if stored access token exists, and if so restore it
			AccessToken token = AuthorizationService.AccessToken;
			if (token.IsValid) {
				UpdateAccessToken(token);

				if (_cachedAccessToken.ShouldBeRefreshed) {
					RefreshAccessToken();
				} else {
					Users.GetLocalUser();
				}
			} else if (_globalStore.Has (AccessTokenStorageKey) == false) {
				DiscardAccessToken();
			} else {
				// Try to load the stored token
				var loadedToken = AccessToken.Deserialize(_globalStore.GetString(AccessTokenStorageKey));

				// Check if the loaded was valid
				if (loadedToken.IsValid) {
					// Token is valid, use it
					UpdateAccessToken(loadedToken);
	
					// was valid, so check if it needs to be refreshed
					if (_cachedAccessToken.ShouldBeRefreshed) {
						RefreshAccessToken(); 
					} else {
						Users.GetLocalUser();
					}
				} else {
					UnityEngine.Debug.LogWarning("saved access token is invalid or expired, discarding");
					if (loadedToken.IsExpired) {
						// The expiry event is sent only for expired tokens. Tokens that are
						// malformed for other reasons are discarded without it.
						_marketingEventDispatcher.Dispatch(MarketingEventType.AccessTokenExpired, null);
					}
					DiscardAccessToken();
				}
			}
		}

		public Async RefreshAccessToken() {
			// An invalid refreshed token is ignored, and the current token is left in place.
			return Backend.RefreshAccessToken().Then (delegate(AccessToken arg) {
				if (arg.IsValid) {
					UpdateAccessToken(arg);

					// Load the local user if it hasn't already been done
					if (!_userManager.HasLocalUserInfo) {
						Users.GetLocalUser();
					}
				}
			});
		}

		#region Obsolete Methods
		[Obsolete("Use Connect.Users.GetLocalUser()")]
		public Async<UserInfo> GetLocalUserInfo () {
			return _userManager.GetLocalUser().Then (delegate(User pLocalUser) {
				if (pLocalUser == null) {
					return Async<UserInfo>.MakePrecompleted(null);
				}
				Async<UserInfo> userInfoResult = new Async<UserInfo>();
				pLocalUser.GetUserInfo().Wait (delegate(UserInfo pLocalUserInfo) {
					if (pLocalUserInfo == null) {
						userInfoResult.Complete (null);
					} else {
						// Completion waits for the avatar fetch, though the avatar itself is not
						// returned.
						pLocalUser.GetAvatar().Wait (delegate(TextureContainer pAvatar) {
							userInfoResult.Complete (pLocalUserInfo);
						});
					}
				});
				return userInfoResult;
			});
		}

		[Obsolete("Use Connect.Leaderboards.GetLeaderboard(string leaderboardId)")]
		public Leaderboard GetLeaderboard (string leaderboardId) {
			return _leaderboards.GetLeaderboard (leaderboardId);
		}

		[Obsolete("Use Connect.Achievements.AwardAchievement(int achievementId)")]
		public void AwardAchievement (int achievementId) {
			_achievements.AwardAchievement(achievementId);
		}
		#endregion



		#region Private Methods

		/// <summary>
		/// Loads settings specific for game from the game folder (eg. clientId, secretKey)
		/// If the settings are not set, it reports an error and sets client to TestClient
		/// </summary>
		void LoadSoldeNoSettings() {
			UnityEngine.TextAsset targetFile = UnityEngine.Resources.Load("SoldeNoSettings", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
			if (targetFile == null) {
				UnityEngine.Debug.LogError ("Could not find critical file \"/Assets/Resources/SoldeNoSettings.json\". Please update and saveyour settings in \"Menu->Quaravel->Settings...\".");
				// A missing or unparsable settings file falls back to the client id "TestClient",
				// and the secret key and URL suffix are left unset.
				_clientId = "TestClient";
			} else {
				EVDAFEN.JSON.JValue settings = EVDAFEN.JSON.JValue.Parse (targetFile.text);
				if (settings == null) {
					UnityEngine.Debug.LogError ("\"/Assets/Resources/SoldeNoSettings.json\" is not valid JSON. Please update and saveyour settings in \"Menu->Quaravel->Settings...\".");
					_clientId = "TestClient";
				} else {
					_clientId = settings["ApplicationIdentifier"].StringValue;
					if (string.IsNullOrEmpty(_clientId)) {
						UnityEngine.Debug.LogWarning("Suspicious or missing value for key ApplicationIdentifier in \"/Assets/Resources/SoldeNoSettings.json\".Please update and save your settings in \"Menu->Quaravel->Settings...\".");
					}
					_secretKey = settings["ApplicationKey"].StringValue;
					if (string.IsNullOrEmpty(_secretKey)) {
						UnityEngine.Debug.LogWarning("Suspicious or missing value for key ApplicationKey in \"/Assets/Resources/SoldeNoSettings.json\".Please update and save your settings in \"Menu->Quaravel->Settings...\".");
					}
					_urlSuffix = settings["UrlSchemeSuffix"].StringValue;
				}
			}
		}



		/// <summary>
		/// For use by multi user games only.
		/// </summary>
		/// <param name="pNewUserGameUniqueIdentifier">unique string indentifying the game specific user</param>
		internal void SwitchUserData(string pNewUserGameUniqueIdentifier) {
			// Without PerUserDataStore there is one shared store. Only a non-empty identifier
			// without ManualSync starts syncing.
			if ((_options & Options.PerUserDataStore) == 0) {
				if ((!string.IsNullOrEmpty(pNewUserGameUniqueIdentifier)) && ((_options & Options.ManualSync) == 0)) {
					_leaderboards.StartSyncScores ();
					_achievements.StartSyncAchievements ();
				}
				return;
			}

			// Switching to the identifier that is already active is a no-op, so it does not reload
			// or resync.
			if (_userData.GameUniqueIdentifier == pNewUserGameUniqueIdentifier) {
				if (EnableDebugLogging) {
					UnityEngine.Debug.Log(string.Format("Switch->{0}: Already set", pNewUserGameUniqueIdentifier));
				}
				return;
			}

			PersistentUserData newUserData = new PersistentUserData (pNewUserGameUniqueIdentifier);

			// Transfer data if a new user logs in
			bool firstTimeSwitch = newUserData.Storage.IsEmpty && _userData.IsAnonymous && !newUserData.IsAnonymous;
			if (firstTimeSwitch) {
				if (EnableDebugLogging) {
					UnityEngine.Debug.Log(string.Format("Switch->{0}: First time switch, replacing with existing data", pNewUserGameUniqueIdentifier));
				}
				newUserData.CopyDataFrom (_userData);
				_userData.Clear ();
			} else if (EnableDebugLogging) {
				UnityEngine.Debug.Log(string.Format("Switch->{0}: Stashing previous data", pNewUserGameUniqueIdentifier));
			}

			// Switch in the new user data
			_userData = newUserData;

			// The managers are reloaded only when the new store was not seeded from the previous
			// one.
			if (!firstTimeSwitch) {
				// Ensure the presence of the newly loaded anonymous user data by reloading local data
				_achievements.ReloadLocalData ();
				_leaderboards.ReloadLocalData ();
			}

			if ((_options & Options.ManualSync) == 0) {
				// Update sync state
				// Since this overrides the user data completely - logging in puts all locally cached data outside of any usernames user data
				_leaderboards.StartSyncScores ();
				_achievements.StartSyncAchievements ();
			}
		}

		internal void Initialize(HostConfiguration pHost, Options pOptions, Analytics pAnalytics = null, IUserBackend pUserBackend = null, ISimpleSignupUpgrade pSimpleSignupUpgrade = null) {
			// Clearing first lets Initialize be called again, for example to switch host, without
			// leaking the previous state.
			Clear();

			// Settings must load before the global store is created, because the store name
			// includes the client id.
			LoadSoldeNoSettings();
			_marketingEventDispatcher = new MarketingEventDispatcher();
			
			_simpleSignupUpgrade = pSimpleSignupUpgrade;

			// Initialise SDK options to the passed in options
			_options = pOptions;

			// Initialise the SDK backend host to the passed in backend host
			_backendApiHost = pHost;

			// Set our globalStore to be the store handling global values
			_globalStore = PersistentStore.GetInstance("SoldeNo." + _clientId);

			// Read the user data if necessary
			_userData = new PersistentUserData();

			// Initialise the private members
			_achievements = new AchievementsManager (this, pOptions, _marketingEventDispatcher);
			_leaderboards = new LeaderboardManager (this, pOptions, _marketingEventDispatcher);
			_groupManager = new GroupManager (this);

			if (pUserBackend == null) {
				// If the backend isn't set, set the internal backend to RemoteUserBackend 
				_userBackend = new RemoteUserBackend (Remote, _backendApiHost);
			} else {
				// otherwise, if the backend has been set, set the internal backend to the passed in IUserBackend (for things like testing)
				_userBackend = pUserBackend;
			}

			// This must follow the user backend and uses the simple signup upgrade service, which
			// may create the authorization service lazily.
			_userManager = new UserManager (this, _userBackend, SimpleSignupUpgradeService, _marketingEventDispatcher);
			
			_paymentBackend = new RemotePaymentBackend (Remote, _backendApiHost, _clientId);
			_paymentManager = new PaymentManager (this, _paymentBackend, _marketingEventDispatcher);

			// Create analytics interface
			if (pAnalytics == null) {
				_analytics = new DeltaDNAAnalytics (_backendApiHost, _globalStore);
			} else {
				_analytics = pAnalytics;
			}

			// AppsFlyer tracking
			_appsFlyerTracking = new AppsFlyerTracking (_analytics as DeltaDNAAnalytics);

			// Startup tracking
			CreateMarketingAnalyticTrackers ();

			// if there are any saved credentials, restore them unless the user requested otherwise
			if ((pOptions & Options.NoSavedCredentials) == 0) {
				// Token restore runs after all managers exist, because it may trigger a refresh, a
				// user load or a data switch.
				RestoreSavedAccessToken();
			} else {
				DiscardAccessToken();
			}

			// Send initial data
			_authorizationAnalyticsEvents.SendPGSGameStartedEvent();
		}
		
		private void CreateMarketingAnalyticTrackers() {
			_applicationAnalyticsEvents = new ApplicationAnalyticsEvents(_analytics, this);
			_authorizationAnalyticsEvents = new AuthorizationAnalyticsEvents(this, _analytics, _appsFlyerTracking, _userManager, _marketingEventDispatcher);
			_achievementsAnalyticsEvents = new AchievementsAnalyticsEvents(_marketingEventDispatcher, _analytics);
			_leaderboardAnalyticsEvents = new LeaderboardAnalyticsEvents(_marketingEventDispatcher, _analytics);
			_paymentsAnalyticsEvents = new PaymentsAnalyticsEvents(_marketingEventDispatcher, _analytics);
			_simpleSignupAnalyticsEvents = new SimpleSignupAnalyticsEvents(_marketingEventDispatcher, _analytics);
		}
		
		private void ClearMarketingAnalyticTrackers()
		{
			if (_applicationAnalyticsEvents != null) {
				_applicationAnalyticsEvents.Clear();
			}
			if (_authorizationAnalyticsEvents != null) {
				_authorizationAnalyticsEvents.Clear();
			}
			if (_achievementsAnalyticsEvents != null) {
				_achievementsAnalyticsEvents.Clear();
			}
			if (_leaderboardAnalyticsEvents != null) {
				_leaderboardAnalyticsEvents.Clear();
			}
			if (_paymentsAnalyticsEvents != null ) {
				_paymentsAnalyticsEvents.Clear ();
			}
			if (_simpleSignupAnalyticsEvents != null ) {
				_simpleSignupAnalyticsEvents.Clear ();
			}

			_applicationAnalyticsEvents = null;
			_achievementsAnalyticsEvents = null;
			_authorizationAnalyticsEvents = null;
			_leaderboardAnalyticsEvents = null;
			_paymentsAnalyticsEvents = null;
			_simpleSignupAnalyticsEvents = null;
		}

		/// <summary>
		/// Releases and clears any references or data before destroying this object
		/// </summary>
		void Clear () {
			// Deauthorize depends on the managers from the previous initialization. On the first
			// call it is skipped because no token is valid yet.
			if (IsAuthorized) {
				Deauthorize();
			}

			_cachedAccessToken = AccessToken.EmptyToken; // Normally we set it to Empty by Deauthorize(); but let as be
			_globalStore = null;
			_backend = null;
			_userData = null;
			_remote = null;
			_authAsync = null;
			if (_userManager != null) {
				_userManager.Clear ();
			}
			_userManager = null;
			if (_analytics != null) {
				_analytics.Clear (); 
			}
			_analytics = null;
			ClearMarketingAnalyticTrackers ();
			if (_authorization != null) {
				// Release is platform specific. On other platforms the service is dropped without
				// a clear call.
				if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
					(_authorization as AndroidAuthorization).ClearForHostSwitch();
				} else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
					(_authorization as IPhoneAuthorization).ClearForHostSwitch ();
				}
			}
			_authorization = null;
			if (_simpleSignupUpgrade != null) {
				if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
					(_simpleSignupUpgrade as AndroidSimpleSignupUpgrade).Clear();
				} else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
					(_simpleSignupUpgrade as IOSSimpleSignupUpgrade).Clear ();
				}
			}
			_simpleSignupUpgrade = null;
		}

		#endregion

		/// <summary>
		/// Bit flags, so values combine. Default enables message authentication only.
		/// </summary>
		[Flags]
		public enum Options {
			NoSavedCredentials = 1, 	// Don't load a previously stored access token
			NoSavedData = 2, 			// Don't save or load local data on achievements and leaderboards
			MessageAuthentication = 4, 	// Use unique message authentication to prevent replay or forgery attempts
			PerUserDataStore = 8,		// Store data per login within game - useful for a game that has multiple credentials/users to switch between
			ManualSync = 16,			// Don't update scores and achievements automatically

			None = 0,
			Default = MessageAuthentication
		};

		// Backend API Host used by SDK
		private HostConfiguration _backendApiHost = HostConfiguration.ProductionHost;

		// Store for information which is unrelated to the current user (or not set yet)
		const string AccessTokenStorageKey = "AccessToken";
		const string UserIdStorageKey = "AuthedUserId";

		// Set in constructor:
		string _clientId;               // Application Identifier from the SoldeNo admin panel for current SDK Application
		string _secretKey;				// Secret key used for authenticating messages if MessageAuthentication is set in options of constructor
		string _urlSuffix;              // SoldeNoSettings.json optional UrlSuffix - iOS only

		Options _options;              // Options from constructor
		IBackend _backend;              // Whatever or wherever we store our data
		IPaymentBackend _paymentBackend; // Storage for everything related to payment - purchase, promotions, ...
		IRemote _remote;                // Proxy to send remote commands through
		IUserBackend _userBackend;      // Remote access object to manage users

		// Internal Systems
		AchievementsManager _achievements;
		LeaderboardManager _leaderboards;
		GroupManager _groupManager;
		
		// Managers
		UserManager _userManager;
		PaymentManager _paymentManager;

		// Set up on Initialize
		IAuthorizationService _authorization;           // Object which contains the means to send the authorization request
		ISimpleSignupUpgrade _simpleSignupUpgrade;		// Object for providing a native mechanism for upgrading a simple sign-up user with native 3rd party services. Has to be set in constructor
		PersistentStore _globalStore;      				// Container for all data specific to the SoldeNo 
		Analytics _analytics;							// SDK Analytics interface (read: delta)
		AppsFlyerTracking _appsFlyerTracking;							// AppsFlyer Interface
		
		Quaravel.Marketing.MarketingEventDispatcher _marketingEventDispatcher;		// Event handler for subscribing to delta tracking markers
		ApplicationAnalyticsEvents _applicationAnalyticsEvents;						// Conversion milestones for Applications
		AuthorizationAnalyticsEvents _authorizationAnalyticsEvents; 				// Conversion milestones for Authorization workflow
		AchievementsAnalyticsEvents _achievementsAnalyticsEvents;					// Conversion milestones for Achievements workflow
		LeaderboardAnalyticsEvents _leaderboardAnalyticsEvents;						// Conversion milestones for Leaderboards workflow
		PaymentsAnalyticsEvents _paymentsAnalyticsEvents;							// Conversion milestones for Payments workflow
		SimpleSignupAnalyticsEvents _simpleSignupAnalyticsEvents;					// Conversion milestones for Simple Signup workflow

		PersistentUserData _userData;

		// Store for information relating to the current session
		AccessToken _cachedAccessToken;                 // Cache of our locally stored access token

		// Authorization
		Async<AuthorizationResult> _authAsync;			// Async for when we've just begun the process of authorizing
		/// <summary>
		/// This is true only while an attempt is pending and a positive timeout has been scheduled.
		/// </summary>
		bool _authCanTimeOut;							// If we have requested the AuthorisationActivity/ViewController and this is true, then we will time out otherwise there won't be any timeout
		bool _authTimedOut;           					// Set to true when we timed out the _authAsync, to prevent unwanted side-effects (FinishAuthorization)

	} // class
}
