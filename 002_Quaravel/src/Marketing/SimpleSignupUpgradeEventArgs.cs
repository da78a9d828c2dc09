namespace Quaravel.Marketing
{
    using System;
    
    /// <summary>
    /// Extended event arguments for the SimpleSignupUpgradeAttempt event.
    /// </summary>
    internal class SimpleSignupUpgradeEventArgs : EventArgs
    {
        /// <summary>
        /// The field backing the UpgradeResult property.
        /// </summary>
        private SimpleSignupUpgradeResult _upgradeResult;
        
        /// <summary>
        /// Gets the result of the attempt to upgrade from Simple Signup.
        /// </summary>
        public SimpleSignupUpgradeResult UpgradeResult 
        { 
            // No setter or constructor is shown, so this returns the enum's default value unless
            // the field is assigned elsewhere.
            get { return this._upgradeResult; } 
        }
    }
}
