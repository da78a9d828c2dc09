/*
 * Reports the application's pause and resume to analytics as "pgsApplicationPaused" and
 * "pgsApplicationResumed". Each event carries "pgsConnected", which is read from Connect when the
 * event is sent.
 */
namespace Quaravel.Marketing
{
    using System.Collections.Generic;

    /// <summary>
    /// Class that handles wiring up the application's pause and resume with the analytics engine.
    /// </summary>
    internal class ApplicationAnalyticsEvents
    {
        private Analytics _analytics;
        private Connect _connect;

        public ApplicationAnalyticsEvents(Analytics pAnalytics, Connect pConnect)
        {
            this._analytics = pAnalytics;
            this._connect = pConnect;

            // Timer's events are static, so until Clear runs they hold delegates to this instance
            // and keep it reachable.
            Timer.ApplicationPaused += this.OnApplicationPaused;
            Timer.ApplicationUnpaused += this.OnApplicationUnpaused;
        }

        internal void Clear()
        {
            Timer.ApplicationPaused -= this.OnApplicationPaused;
            Timer.ApplicationUnpaused -= this.OnApplicationUnpaused;
        }

        private void OnApplicationPaused()
        {
            SendApplicationEvent("pgsApplicationPaused");
        }

        private void OnApplicationUnpaused()
        {
            SendApplicationEvent("pgsApplicationResumed");
        }

        private void SendApplicationEvent(string pEventName)
        {
            var eventParameters = new Dictionary<string, object>();
            // Read at send time, so a resume after signing in reports true even if the pause
            // reported false.
            eventParameters["pgsConnected"] = this._connect.IsAuthorized;

            this._analytics.SendGameEvent(pEventName, eventParameters);
        }
    }
}
