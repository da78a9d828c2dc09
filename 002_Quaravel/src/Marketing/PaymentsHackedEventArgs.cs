namespace Quaravel.Marketing
{
    using System;
    
    /// <summary>
    /// Extended event arguments for the PaymentHacked event.
    /// </summary>
    internal class PaymentsHackedEventArgs : EventArgs
    {
        /// <summary>
        /// The field backing the HackedDescription property.
        /// </summary>
        private string _hackedDescription;
        
        /// <summary>
        /// Gets the description of the hack we believe took place.
        /// </summary>
        public string HackedDescription 
        { 
            // No setter or constructor is shown, so this returns null unless the field is assigned
            // elsewhere.
            get { return this._hackedDescription; } 
        }
    }
}
