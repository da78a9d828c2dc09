/*
 * Turns each LeaderboardScoreSubmitted marketing event into a "pgsLeaderboardScoreSubmitted"
 * analytics event. LeaderboardScoreSubmittedEventArgs holds a board id and a score, which can only
 * be set through its constructor. LeaderboardAnalyticsEvents subscribes in its constructor and
 * unsubscribes in Clear. Its handler copies the two values into the "pgsLeaderboardID" and
 * "pgsScore" parameters.
 */
namespace Quaravel.Marketing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Extended event arguments for the LeaderboardScoreSubmitted event.
    /// </summary>
    internal class LeaderboardScoreSubmittedEventArgs : EventArgs
    {
        private string _leaderboardId;
        private int _score;

        public LeaderboardScoreSubmittedEventArgs(string pLeaderboardId, int pScore)
        {
            this._leaderboardId = pLeaderboardId;
            this._score = pScore;
        }

        public string LeaderboardId
        {
            get { return this._leaderboardId; }
        }

        public int Score
        {
            get { return this._score; }
        }
    }

    /// <summary>
    /// Class that handles wiring up leaderboard related events with the analytics engine.
    /// </summary>
    internal class LeaderboardAnalyticsEvents
    {
        private MarketingEventDispatcher _marketingEventDispatcher;
        private Analytics _analytics;

        public LeaderboardAnalyticsEvents(MarketingEventDispatcher pMarketingEventDispatcher, Analytics pAnalytics)
        {
            this._marketingEventDispatcher = pMarketingEventDispatcher;
            this._analytics = pAnalytics;

            // Clear hands Unsubscribe the same method on the same instance, so the two delegates
            // compare equal and the subscription is removed.
            this._marketingEventDispatcher.Subscribe(MarketingEventType.LeaderboardScoreSubmitted, this.OnMarketingEvent);
        }

        internal void Clear()
        {
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.LeaderboardScoreSubmitted, this.OnMarketingEvent);
        }

        private void OnMarketingEvent(MarketingEventType pType, EventArgs pArgs)
        {
            // The args are cast once and both values read. For example, board "level1" with score
            // 120 is sent as {pgsLeaderboardID: "level1", pgsScore: 120}.
            var submitted = pArgs as LeaderboardScoreSubmittedEventArgs;
            var eventParameters = new Dictionary<string, object>();
            eventParameters["pgsLeaderboardID"] = submitted.LeaderboardId;
            eventParameters["pgsScore"] = submitted.Score;

            this._analytics.SendGameEvent("pgsLeaderboardScoreSubmitted", eventParameters);
        }
    }
}
