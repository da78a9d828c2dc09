namespace Quaravel.Marketing
{
    using System;
    using System.Collections.Generic;
    using Quaravel.DeltaDNA;
    
    /// <summary>
    /// Class that handles wiring up simple sign-up related events with the analytics engine
    /// </summary>
    internal class SimpleSignupAnalyticsEvents
    {
        /// <summary>
        /// A weak reference to the marketing dispatcher this class observes for events.
        /// </summary>
        private MarketingEventDispatcher _marketingEventDispatcher;

        /// <summary>
        /// A weak refernce to the analytics instance we send events to.
        /// </summary>
        private Analytics _analytics;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSignupAnalyticsEvents"/> class.
        /// </summary>
        public SimpleSignupAnalyticsEvents(MarketingEventDispatcher pMarketingEventDispatcher, Analytics pAnalytics)
        {
            this._marketingEventDispatcher = pMarketingEventDispatcher;
            this._analytics = pAnalytics;
            
            // This class listens only for upgrade attempts; other event types never reach its
            // handler through this subscription.
            this._marketingEventDispatcher.Subscribe(MarketingEventType.SimpleSignupUpgradeAttempt, this.OnMarketingEvent);
        }

        internal void Clear()
        {
            // This removes the same instance method that was added in the constructor; without it
            // the dispatcher keeps calling this object.
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.SimpleSignupUpgradeAttempt, this.OnMarketingEvent);
        }

        private void OnMarketingEvent(MarketingEventType pType, EventArgs pArgs)
        {
            switch (pType)
            {
                case MarketingEventType.SimpleSignupUpgradeAttempt:
                {
                    SendSimpleSignupUpgradeAttempt(pArgs as SimpleSignupUpgradeEventArgs);
                    break;
                }
            }
        }
        
         private void SendSimpleSignupUpgradeAttempt(SimpleSignupUpgradeEventArgs pUpgradeEventArgs)
        {
            var eventParameters = new Dictionary<string, object>();
            // The result enum is sent by name, so renaming a member changes the value the
            // analytics service receives.
            eventParameters.Add("pgsSimpleSignupUpgradeResult", pUpgradeEventArgs.UpgradeResult.ToString());
            
            this._analytics.SendGameEvent("pgsSimpleSignupUpgrade", eventParameters);
        }
    }
}
