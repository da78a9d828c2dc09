using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Message authentication codes keyed with the application key: the hex HMAC-SHA256 of the
	/// given parts joined by newlines. A signed reply carries the header
	/// "X-Quaravel-Mac: {next nonce}:{MAC of access token, next nonce, reply body}".
	/// </summary>
	internal class MessageAuthenticator
	{
		internal const string MacHeader = "X-Quaravel-Mac";

		private string _secretKey;

		public MessageAuthenticator( string pSecretKey )
		{
			_secretKey = pSecretKey;
		}

		/// <summary>
		/// Null without an application key; missing parts count as empty text.
		/// </summary>
		public string GenerateMAC( string[] pParts )
		{
			if ( string.IsNullOrEmpty( _secretKey ) )
			{
				return null;
			}

			return EVDAFEN.Crypto.HMACSHA256( string.Join( "\n", pParts ), _secretKey );
		}

		/// <summary>
		/// True when the reply's MAC matches its nonce and body for this token; the nonce is then
		/// handed on for the next signed request.
		/// </summary>
		public bool Authenticate( WWW pReply, string pToken, out string pServerNonce )
		{
			pServerNonce = null;
			string header = pReply.GetHeader( MacHeader );
			int separator = header == null ? -1 : header.IndexOf( ':' );
			if ( separator <= 0 )
			{
				Debug.LogError( "Reply carries no message authentication" );
				return false;
			}

			string nonce = header.Substring( 0, separator );
			string mac = GenerateMAC( new string[] { pToken, nonce, pReply.text } );
			if ( mac == null || mac != header.Substring( separator + 1 ) )
			{
				Debug.LogError( "Reply message authentication does not match" );
				return false;
			}

			pServerNonce = nonce;
			return true;
		}
	}
}
