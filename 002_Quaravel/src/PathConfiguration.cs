namespace Quaravel
{
    /// <summary>
    /// Class representing the web service relative paths.
    /// </summary>
    internal class PathConfiguration
    {
        #region Fields

        /// <summary>
        /// Authentication path.
        /// </summary>
        private string _authPath = "auth";

        /// <summary>
        /// Subscriber path.
        /// </summary>
        private string _subscriberPath = "resource/subscriber";

        /// <summary>
        /// Leaderboard path.
        /// </summary>
        private string _leaderboardPath = "v2/resource/leaderboard";

        /// <summary>
        /// Achievement path.
        /// </summary>
        private string _achievementPath = "v2/resource/achievement";

        /// <summary>
        /// Group path.
        /// </summary>
        private string _groupPath = "resource/group";

        /// <summary>
        /// Payment path.
        /// </summary>
        private string _paymentPath = "v2/resource/payment";
        
        /// <summary>
        /// Web login path.
        /// </summary>
        private string _webLoginPath = "Connect/jsf/auth/login.xhtml";

        /// <summary>
        /// Web login query parameter format.
        /// </summary>
        private string _webLoginQueryFormat = "client_id={0}";

        /// <summary>
        /// Simple sign-up path
        /// </summary>
        private string _simpleSignupPath = "Connect/jsf/auth/simplesignup.xhtml";

        /// <summary>
        /// Simple sign-up query parameter format
        /// </summary>
        private string _simpleSignupQueryFormat = "client_id={0}";

        /// <summary>
        /// Simple sign-up upgrade path.
        /// </summary>
        private string _simpleSignupUpgradePath = "Connect/jsf/auth/upgradeaccount.xhtml";

        /// <summary>
        /// Simple sign-up upgrade query parameter format
        /// </summary>
        private string _simpleSignupUpgradeQueryFormat = "client_id={0}&access_token={1}";     
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PathConfiguration"/> class.
        /// </summary>
        public PathConfiguration()
        {
        }
        #endregion        

        #region Properties

        /// <summary>
        /// Gets the authentication path.
        /// </summary>
        /// <value>The authentication path</value>
        public string AuthPath
        {
            get
            {
                // Paths are relative and have no leading slash, so the caller supplies the base
                // address.
                return this._authPath;
            }

            // Only code in this assembly can change the path; outside callers can only read it.
            internal set
            {
                this._authPath = value;
            }             
        }

        /// <summary>
        /// Gets the subscriber path.
        /// </summary>
        /// <value>The subscriber path.</value>
        public string SubscriberPath
        {
            get
            {
                return this._subscriberPath;
            }

            internal set
            {
                this._subscriberPath = value;
            }
        }

        /// <summary>
        /// Gets the leaderboard path.
        /// </summary>
        /// <value>The leaderboard path.</value>
        public string LeaderboardPath
        {
            get
            {
                return this._leaderboardPath;
            }

            internal set
            {
                this._leaderboardPath = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the achievement path.
        /// </summary>
        /// <value>The achievement path.</value>
        public string AchievementPath
        {
            get
            {
                return this._achievementPath;
            }

            // Unlike the other paths, this setter is public.
            set
            {
                this._achievementPath = value;
            }
        }

        /// <summary>
        /// Sets the group path.
        /// </summary>
        /// <value>The group path.</value>
        internal string GroupPath
        {
            // Only a setter exists, so this value can be replaced but not read back through the
            // property.
            set
            {
                this._groupPath = value;
            }
        }

        /// <summary>
        /// Sets the payment path.
        /// </summary>
        /// <value>The payment path.</value>
        internal string PaymentPath
        {
            set
            {
                this._paymentPath = value;
            }
        }
        
        /// <summary>
        /// Gets the web login path.
        /// </summary>
        /// <value>The web login path.</value>
        public string WebLoginPath
        {
            get
            {
                return this._webLoginPath;
            }
        }

        /// <summary>
        /// Gets the simple sign-up path.
        /// </summary>
        /// <value>The simple sign-up path.</value>
        public string SimpleSignupPath
        {
            get
            {
                return this._simpleSignupPath;
            }
        }       
        #endregion

        /// <summary>
        /// Generates web login query parameters based on a client id.
        /// </summary>
        /// <returns>The web login query parameters.</returns>
        /// <param name="pClientId">The client id.</param>
		/// <param name="pUrlSuffix">Suffix to append to web login uri.</param>
        public string GenerateWebLoginQueryParameters(string pClientId, string pUrlSuffix)
        {
            // If the client id is null, string.Format writes an empty value, giving "client_id=".
            string result = string.Format(this._webLoginQueryFormat, pClientId);

            // The suffix is appended without URL-encoding, so any '&' or '=' in it changes the
            // query. For example, ("abc", "x") gives "client_id=abc&url_suffix=x".
            if (string.IsNullOrEmpty(pUrlSuffix) == false)
            {
                // A null or empty suffix leaves out the url_suffix parameter entirely.
                result = result + "&url_suffix=" + pUrlSuffix;
            }
            
            return result;
        }

        /// <summary>
        /// Generates simple sign-up query parameters based on a client id.
        /// </summary>
        /// <param name="pClientId">The client id.</param>
		/// <param name="pUrlSuffix">Suffix to append to simple sign-up uri.</param>
        public string GenerateSimpleSignupQueryParameters(string pClientId, string pUrlSuffix)
        {
            // This uses its own format field, so simple sign-up and web login can be given
            // different query formats.
            string result = string.Format(this._simpleSignupQueryFormat, pClientId);
            
            if (string.IsNullOrEmpty(pUrlSuffix) == false)
            {
                // The suffix is appended without encoding, the same way as for web login.
                result = result + "&url_suffix=" + pUrlSuffix;
            }
            
            return result;
        }
    }
}
