/*
 * Turns marketing dispatcher events into analytics game events. The constructor stores the
 * dispatcher and the analytics instance and registers OnMarketingEvent with the dispatcher. Clear
 * removes that registration, and should run before this object is discarded, since while
 * subscribed the dispatcher's delegate keeps it reachable. OnMarketingEvent switches on the event
 * type, casts the arguments, and passes them to one send method, which builds a parameter
 * dictionary for SendGameEvent.
 */
namespace Quaravel.Marketing
{
    using System;
    using System.Collections.Generic;
    using Quaravel.DeltaDNA;

    /// <summary>
    /// Class that handles wiring up payments related events with the analytics engine.
    /// </summary>
    internal class PaymentsAnalyticsEvents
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
        /// Initializes a new instance of the <see cref="PaymentsAnalyticsEvents"/> class.
        /// </summary>
        public PaymentsAnalyticsEvents(MarketingEventDispatcher pMarketingEventDispatcher, Analytics pAnalytics)
        {
            this._marketingEventDispatcher = pMarketingEventDispatcher;
            this._analytics = pAnalytics;
            
            // The dispatcher calls the callback with the type it was registered under, so this
            // registration delivers PaymentHacked to OnMarketingEvent.
            this._marketingEventDispatcher.Subscribe(MarketingEventType.PaymentHacked, OnMarketingEvent);
        }

        internal void Clear()
        {
            // A new delegate made from the same method on the same instance compares equal to the
            // one added in the constructor, so the dispatcher's -= removes it.
            this._marketingEventDispatcher.Unsubscribe(MarketingEventType.PaymentHacked, OnMarketingEvent);
        }

        private void OnMarketingEvent(MarketingEventType pType, EventArgs pArgs)
        {
            // The as casts yield null when the arguments are a different EventArgs subclass, so
            // each case relies on the dispatcher sending the subclass that matches its type.
            switch (pType)
            {
                case MarketingEventType.AppleIAPSucceeded:
                {
                    SendAppleIAPSucceededTransactionEvent(pArgs as AppleIAPSucceededEventArgs);
                    break;
                }
                
                case MarketingEventType.GoogleIAPSucceeded:
                {
                    this.SendGoogleIAPSucceededTransactionEvent(pArgs as GoogleIAPSucceededEventArgs);
                    break;
                }

                case MarketingEventType.PaymentHacked:
                {
                    SendPaymentHackedTransactionEvent(pArgs as PaymentsHackedEventArgs);
                    break;
                }
            }
        }

        private void SendPaymentHackedTransactionEvent(PaymentsHackedEventArgs pEventArgs)
        {
            var eventParameters = new Dictionary<string, object>();
            eventParameters["pgsWhatWasHacked"] = pEventArgs.HackedDescription;

            // The hack description is sent under the single key pgsWhatWasHacked as a pgsHack game
            // event.
            this._analytics.SendGameEvent("pgsHack", eventParameters);
        }

        private void SendAppleIAPSucceededTransactionEvent(AppleIAPSucceededEventArgs pEventArgs)
        {
            // Restored purchases return before anything is built, so only new purchases produce a
            // transaction event.
            if(pEventArgs.IsRestore == true)
            {
                return;
            }
            
            // The purchase is logged as real currency spent for nothing received: productsReceived
            // is an empty ProductBuilder, and productsSpent holds the currency code and formatted
            // price. The product id fills both transactionName and productID, and transactorID is
            // left empty.
            EventBuilder eventParameters = new EventBuilder()
                .AddParam("transactionName", pEventArgs.ProductId)
                .AddParam("transactionID", pEventArgs.AppleTransactionId)
                .AddParam("transactorID", string.Empty)
                .AddParam("productID", pEventArgs.ProductId)
                .AddParam("transactionServer", "APPLE")
                .AddParam("transactionReceipt", pEventArgs.Receipt)
                .AddParam("transactionType", "PURCHASE")
                .AddParam("productsReceived", new ProductBuilder())
                .AddParam("productsSpent", new ProductBuilder().AddRealCurrency(pEventArgs.CurrencyCode, pEventArgs.Price.TransactionEventFormat()));
            
            this._analytics.SendGameEvent("transaction", eventParameters.ToDictionary());
        }

        private void SendGoogleIAPSucceededTransactionEvent(GoogleIAPSucceededEventArgs pEventArgs)
        {
            if(pEventArgs.IsRestore == true)
            {
                return;
            }
            
            // This uses the same layout as the Apple event, except that the Google order id is the
            // transaction id and the signature fills transactionReceipt.
            EventBuilder eventParameters = new EventBuilder()
                .AddParam("transactionName", pEventArgs.ProductId)
                .AddParam("transactionID", pEventArgs.OrderId)
                .AddParam("transactorID", string.Empty)
                .AddParam("productID", pEventArgs.ProductId)
                .AddParam("transactionServer", "GOOGLE")
                .AddParam("transactionReceipt", pEventArgs.Signature)
                .AddParam("transactionType", "PURCHASE")
                .AddParam("productsReceived", new ProductBuilder())
                .AddParam("productsSpent", new ProductBuilder().AddRealCurrency(pEventArgs.CurrencyCode, pEventArgs.Price.TransactionEventFormat()));
            
            this._analytics.SendGameEvent("transaction", eventParameters.ToDictionary());
        }
    }
}
