namespace Quaravel.Marketing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class which handles dispatching events internally.
    /// </summary>
    internal class MarketingEventDispatcher
    {
        #region Fields

        /// <summary>
        /// The available type of events in this scope.
        /// </summary>
        private Dictionary<MarketingEventType, Action<MarketingEventType, EventArgs>> _events =
            new Dictionary<MarketingEventType, Action<MarketingEventType, EventArgs>>();
        #endregion

        #region Methods

        /// <summary>
        /// Creates a subscription to a marketing event for the callback function specified.
        /// </summary>
        /// <param name="pType">The type of <see cref="MarketingEvent"/> being subscribed to.</param>
        /// <param name="pEventCallback">A function that gets called when the type of <see cref="MarketingEvent"/>
        /// specified gets dispatched.</param>
        public void Subscribe(MarketingEventType pType, Action<MarketingEventType, EventArgs> pEventCallback)
        {
            // A second subscription to the same type is combined into the existing delegate, so
            // every callback for that type runs on one dispatch, in the order subscribed.
            if (this._events.ContainsKey(pType) == true)
            {
                _events[pType] += pEventCallback;
            }
            else
            {
                // The first callback for a type creates its entry; the key then stays in the map
                // even if every callback is later removed.
                _events.Add(pType, pEventCallback);
            }
        }

        /// <summary>
        /// Unsubscribes from the specified event type and callback
        /// </summary>
        /// <param name="pType">The event type to unsubscribe from</param>
        /// <param name="pEventCallback">The delegate to remove from the event type</param>
        /// <returns>True if it was found and removed, false otherwise.</returns>
        public bool Unsubscribe(MarketingEventType pType, Action<MarketingEventType, EventArgs> pEventCallback)
        {
            if(this._events.ContainsKey(pType) == true)
            {
                // Removing the last callback leaves the entry with a null delegate rather than
                // deleting the key, so Dispatch has to check for null.
                _events[pType] -= pEventCallback;
                // True means only that the type was known, not that this callback had been
                // subscribed.
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Dispatches the MarketingEvent passed in as pType
        /// </summary>
        /// <param name="pType">The type of marketing event dispatched.</param>
        /// <param name="pArgs">The event data passed with the dispatched event</param>
        /// <returns>True if the event was found and had it's associated delegate returned or false if it could not be dispatched.</returns>
        public bool Dispatch(MarketingEventType pType, EventArgs pArgs)
        {
            if(this._events.ContainsKey(pType) == true)
            {
                var eventListener = _events[pType];
                
                // A type whose callbacks have all been unsubscribed still has a key, so the null
                // check is what makes this return false instead of throwing.
                if(eventListener != null)
                {
                    // An exception from any callback propagates to the caller and stops the
                    // callbacks after it.
                    eventListener(pType, pArgs);
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
