using System.Collections.Generic;
using System.Text;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Authorizes with a user name and an already hashed password: an OAuth password grant
	/// (POST {AuthPath}/token, form fields grant_type=password, username, password, client_id).
	/// The token reply becomes the AccessToken. There is no client app to open or cancel.
	/// </summary>
	public class PasswordAuthorization : IAuthorizationService
	{
		private HostConfiguration _authHost;
		private string _clientId;
		private string _username;
		private string _passwordHash;
		private AccessToken _accessToken = AccessToken.EmptyToken;
		private string _errorMessage = string.Empty;

		public PasswordAuthorization( HostConfiguration authHost, string clientId )
		{
			_authHost = authHost;
			_clientId = clientId;
		}

		protected void SetPrehashedCredentials( string username, string passwordHash )
		{
			_username = username;
			_passwordHash = passwordHash;
		}

		public bool IsClientInstalled
		{
			get { return false; }
		}

		public void OpenAppStore()
		{
			Debug.LogWarning( "Password authorization has no app store to open" );
		}

		public void OpenQuaravel()
		{
			Debug.LogWarning( "Password authorization has no Quaravel client to open" );
		}

		public Async Authorize()
		{
			return Authorize( AuthorizeOptions.Default );
		}

		/// <summary>
		/// Completes when the grant has been answered; AccessToken is then valid if it was granted.
		/// </summary>
		public Async Authorize( AuthorizeOptions pOptions )
		{
			_accessToken = AccessToken.EmptyToken;
			if ( string.IsNullOrEmpty( _username ) )
			{
				_errorMessage = "No credentials to authorize with";
				return Async.MakePrecompleted();
			}

			Dictionary<string, string> form = new Dictionary<string, string>
			{
				{ "grant_type", "password" },
				{ "username", _username },
				{ "password", _passwordHash },
				{ "client_id", _clientId }
			};
			string url = string.Format( "{0}://{1}/{2}/token", _authHost.UriScheme, _authHost.Host, _authHost.AuthPath );

			return Http.OpenURL( url, Encoding.UTF8.GetBytes( form.UrlEncode() ), "application/x-www-form-urlencoded", null ).Then( ( WWW www ) =>
			{
				if ( !www.isDone || !string.IsNullOrEmpty( www.error ) )
				{
					_errorMessage = www.isDone ? www.error : "The token request timed out";
					return;
				}

				_accessToken = new AccessToken( JValue.Parse( www.text ) );
				_errorMessage = _accessToken.IsValid ? string.Empty : "The token reply holds no valid token";
			} );
		}

		public bool WasCancelledByUser()
		{
			return false;
		}

		public string ErrorMessage
		{
			get { return _errorMessage; }
		}

		public AccessToken AccessToken
		{
			get { return _accessToken; }
		}

		/// <summary>
		/// No timeout of its own: the grant request is bounded by Http's stall timeout.
		/// </summary>
		public float AuthorizationTimeout
		{
			get { return 0.0f; }
		}
	}
}
