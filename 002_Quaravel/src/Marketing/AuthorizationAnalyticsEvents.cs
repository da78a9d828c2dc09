/*
 * Reports sign-in outcomes to analytics. The constructor subscribes one handler to four dispatcher
 * event types, and Clear unsubscribes the same four. Token expiry becomes "pgsAccessTokenExpired"
 * with no parameters. The other three types become "pgsAuthorization" with a
 * "pgsAuthorizationResult" value. SendPGSGameStartedEvent is called separately by its owner, and
 * it also reports the launch through AppsFlyerTracking when that object was supplied.
 */
namespace Quaravel.Marketing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class that handles wiring up authorization related events with the analytics engine.
    /// </summary>
    internal class AuthorizationAnalyticsEvents
    {
        private Connect _connect;
        private Analytics _analytics;
        /// <summary>
        /// May be null, so SendPGSGameStartedEvent checks it before use.
        /// </summary>
        private AppsFlyerTracking _appsFlyerTracking;
        private MarketingEventDispatcher _marketingEventDispatcher;

        public AuthorizationAnalyticsEvents(Connect pConnect, Analytics pAnalytics, AppsFlyerTracking pAppsFlyerTracking, UserManager pUserManager, MarketingEventDispatcher pMarketingEventDispatcher)
        {
            this._connect = pConnect;
            this._analytics = pAnalytics;
            this._appsFlyerTracking = pAppsFlyerTracking;
            this._marketingEventDispatcher = pMarketingEventDispatcher;

            // All four types share OnMarketingEvent, which branches on the type it is handed.
            this._marketingEventDispatcher.Subscribe(MarketingEventType.AuthorizationSuccess, this.OnMarketingEvent);
            this._marketingEventDispatcher.Subscribe(MarketingEventType.AuthorizationFailure, this.OnMarketingEvent);
            this._marketingEventDispatcher.Subscribe(MarketingEventType.AuthorizationCancelled, this.OnMarketingEvent);
            this._marketingEventDispatcher.Subscribe(MarketingEventType.AccessTokenExpired, this.OnMarketingEvent);
        }

        internal void Clear()
        {
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.AuthorizationSuccess, this.OnMarketingEvent);
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.AuthorizationFailure, this.OnMarketingEvent);
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.AuthorizationCancelled, this.OnMarketingEvent);
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.AccessTokenExpired, this.OnMarketingEvent);
        }

        /// <summary>
        /// Sent once per Connect initialization, with the session's sign-in state.
        /// </summary>
        internal void SendPGSGameStartedEvent()
        {
            var eventParameters = new Dictionary<string, object>();
            eventParameters["pgsConnected"] = this._connect.IsAuthorized;
            // SDKVersion is turned into text, while GameBundleVersion is stored as it is.
            eventParameters["pgsSDKVersion"] = Connect.SDKVersion.ToString();
            eventParameters["pgsGameVersion"] = Connect.GameBundleVersion;

            this._analytics.SendGameEvent("pgsGameStarted", eventParameters);
            // The analytics event has already gone out by this point, so a missing tracker only
            // skips the launch call.
            if (this._appsFlyerTracking != null)
            {
                this._appsFlyerTracking.trackAppLaunch();
            }
        }

        private void OnMarketingEvent(MarketingEventType pType, EventArgs pArgs)
        {
            var eventParameters = new Dictionary<string, object>();
            switch (pType)
            {
                case MarketingEventType.AuthorizationSuccess:
                {
                    // A success carries no extra args, so the result is just the name of
                    // AuthorizationResult.Granted.
                    eventParameters["pgsAuthorizationResult"] = AuthorizationResult.Granted.ToString();
                    break;
                }

                case MarketingEventType.AuthorizationFailure:
                {
                    var failure = pArgs as AuthorizationFailureEventArgs;
                    // Failures send two parameters, the result's enum name and the service's
                    // message. For example, an Error result with the message "timeout" gives
                    // {pgsAuthorizationResult: "Error", pgsAuthorizationError: "timeout"}.
                    eventParameters["pgsAuthorizationResult"] = failure.Result.ToString();
                    eventParameters["pgsAuthorizationError"] = failure.ErrorMessage;
                    break;
                }

                case MarketingEventType.AuthorizationCancelled:
                {
                    // A fixed string is sent here instead of an enum name.
                    eventParameters["pgsAuthorizationResult"] = "Cancelled";
                    break;
                }

                case MarketingEventType.AccessTokenExpired:
                {
                    // Expiry has its own event name and an empty parameter set, and returning
                    // skips the shared send below.
                    this._analytics.SendGameEvent("pgsAccessTokenExpired", eventParameters);
                    return;
                }
            }

            // The three authorization outcomes reach this single send, so each of them produces
            // exactly one "pgsAuthorization" event.
            this._analytics.SendGameEvent("pgsAuthorization", eventParameters);
        }
    }
}
