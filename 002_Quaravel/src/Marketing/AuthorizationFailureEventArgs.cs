namespace Quaravel.Marketing
{
    using System;

    /// <summary>
    /// Extended event arguments for the AuthorizationFailure event.
    /// </summary>
    internal class AuthorizationFailureEventArgs : EventArgs
    {
        private AuthorizationResult _result;
        private string _errorMessage;

        public AuthorizationFailureEventArgs(AuthorizationResult pResult, string pErrorMessage)
        {
            this._result = pResult;
            this._errorMessage = pErrorMessage;
        }

        /// <summary>
        /// Gets how the authorization ended (Denied or Error).
        /// </summary>
        public AuthorizationResult Result
        {
            get { return this._result; }
        }

        /// <summary>
        /// Gets the authorization service's error message; empty when it gave none.
        /// </summary>
        public string ErrorMessage
        {
            get { return this._errorMessage; }
        }
    }
}
