/*
 * Turns each AchievementAwarded marketing event into a "pgsAchievementAwarded" analytics game
 * event. AchievementsAnalyticsEvents subscribes its handler in the constructor and removes it in
 * Clear. The dispatcher hands the handler an AchievementAwardedEventArgs, and the handler copies
 * that event's id into the "pgsAchievementID" parameter.
 */
namespace Quaravel.Marketing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Extended event arguments for the AchievementAwarded event.
    /// </summary>
    internal class AchievementAwardedEventArgs : EventArgs
    {
        private int _achievementId;

        public AchievementAwardedEventArgs(int pAchievementId)
        {
            this._achievementId = pAchievementId;
        }

        public int AchievementId
        {
            get { return this._achievementId; }
        }
    }

    /// <summary>
    /// Class that handles wiring up achievement related events with the analytics engine.
    /// </summary>
    internal class AchievementsAnalyticsEvents
    {
        private MarketingEventDispatcher _marketingEventDispatcher;
        private Analytics _analytics;

        public AchievementsAnalyticsEvents(MarketingEventDispatcher pMarketingEventDispatcher, Analytics pAnalytics)
        {
            this._marketingEventDispatcher = pMarketingEventDispatcher;
            this._analytics = pAnalytics;

            // Clear passes the same method group, and delegates for the same method and instance
            // compare equal, so Unsubscribe matches this subscription.
            this._marketingEventDispatcher.Subscribe(MarketingEventType.AchievementAwarded, this.OnMarketingEvent);
        }

        internal void Clear()
        {
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.AchievementAwarded, this.OnMarketingEvent);
        }

        private void OnMarketingEvent(MarketingEventType pType, EventArgs pArgs)
        {
            var eventParameters = new Dictionary<string, object>();
            // Each event gets a new dictionary, so parameters from separate sends never mix.
            eventParameters["pgsAchievementID"] = (pArgs as AchievementAwardedEventArgs).AchievementId;

            this._analytics.SendGameEvent("pgsAchievementAwarded", eventParameters);
        }
    }
}
