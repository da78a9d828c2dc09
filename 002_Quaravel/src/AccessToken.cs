using System;
using EVDAFEN.JSON;

namespace Quaravel
{
	/// <summary>
	/// The session token from the auth server's token endpoint ("access_token", "refresh_token",
	/// "expires_in" in seconds). A value type, so a token that was never assigned reads as empty
	/// and invalid.
	/// </summary>
	public struct AccessToken
	{
		private string _tokenString;
		private string _refreshTokenString;
		private DateTime _issuedAtUTC;
		private DateTime _expiresAtUTC;

		public static readonly AccessToken EmptyToken = new AccessToken();

		/// <summary>
		/// Parses a token reply. A reply without an access token gives an empty token.
		/// </summary>
		public AccessToken(JValue pTokenReply)
		{
			this = EmptyToken;
			if (pTokenReply == null || !pTokenReply.IsObject)
			{
				return;
			}

			_tokenString = pTokenReply["access_token"].StringValue;
			_refreshTokenString = pTokenReply["refresh_token"].StringValue;
			_issuedAtUTC = DateTime.UtcNow;
			_expiresAtUTC = _issuedAtUTC.AddSeconds(pTokenReply["expires_in"].DoubleValue ?? 0);
		}

		public string TokenString
		{
			get { return _tokenString; }
		}

		public string RefreshTokenString
		{
			get { return _refreshTokenString; }
		}

		/// <summary>
		/// A token is valid while it is present and not expired.
		/// </summary>
		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(_tokenString) && !IsExpired; }
		}

		/// <summary>
		/// Only a present token can expire, so an empty or malformed token is not expired.
		/// </summary>
		public bool IsExpired
		{
			get { return !string.IsNullOrEmpty(_tokenString) && DateTime.UtcNow >= _expiresAtUTC; }
		}

		/// <summary>
		/// A valid token with a refresh token is due for refresh once half of its lifetime has passed.
		/// </summary>
		public bool ShouldBeRefreshed
		{
			get
			{
				return IsValid && !string.IsNullOrEmpty(_refreshTokenString)
					&& DateTime.UtcNow >= _issuedAtUTC + TimeSpan.FromTicks((_expiresAtUTC - _issuedAtUTC).Ticks / 2);
			}
		}

		public string Serialize()
		{
			JValue json = new JValue()
			{
				{ "access_token", _tokenString ?? string.Empty },
				{ "refresh_token", _refreshTokenString ?? string.Empty },
				{ "issued_at", (double)_issuedAtUTC.ToJavaTimeStamp() },
				{ "expires_at", (double)_expiresAtUTC.ToJavaTimeStamp() }
			};
			return json.Format(JValue.FormatMode.Compact);
		}

		/// <summary>
		/// Text that is not a serialized token gives an empty token.
		/// </summary>
		public static AccessToken Deserialize(string pSerializedToken)
		{
			AccessToken token = EmptyToken;
			JValue json = string.IsNullOrEmpty(pSerializedToken) ? null : JValue.Parse(pSerializedToken);
			if (json != null && json.IsObject)
			{
				token._tokenString = json["access_token"].StringValue;
				token._refreshTokenString = json["refresh_token"].StringValue;
				token._issuedAtUTC = (json["issued_at"].LongValue ?? 0).JavaTimeStampToDateTime();
				token._expiresAtUTC = (json["expires_at"].LongValue ?? 0).JavaTimeStampToDateTime();
			}
			return token;
		}
	}
}
