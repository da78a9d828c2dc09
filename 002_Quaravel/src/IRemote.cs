using System.Collections.Generic;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// An interface for a remote JSON API.
	/// </summary>
	public interface IRemote
	{
		/// <summary>
		/// Set the access token to enable the remote
		/// to use authenticated requests.
		/// </summary>
		AccessToken AccessToken { set; }

		/// <summary>
		/// Set the client ID of this app.
		/// </summary>
		string ClientId { set; }
		
		/// <summary>
		/// Allows requests to be made to the Remote's supplied endpoint
		/// </summary>
		/// <returns>
		/// The request.
		/// </returns>
		/// <param name='endpoint'>
		/// Endpoint.
		/// </param>
		/// <param name='parameters'>
		/// Parameters.
		/// </param>
		Async<RemoteResponse> Fetch (string endpoint, Dictionary<string, string> parameters);
		
		/// <summary>
		/// Creates an authenticated request.
		/// </summary>
		/// <param name="endpoint">
		/// Relative URL for the authenticated endpoint.
		/// </param>
		Async<RemoteResponse> FetchAuthenticated (string endpoint);

		/// <summary>
		/// Creates an authenticated request with additional parameters.
		/// </summary>
		/// <param name="endpoint">
		/// Relative URL for the authenticated endpoint.
		/// </param>
		/// <param name="parameters">
		/// Additional keyword/value parameters to send with the request.
		/// </param>
		Async<RemoteResponse> FetchAuthenticated(
		    string endpoint, Dictionary<string, string> parameters);

		/// <summary>
		/// Submit a JSON request.
		/// </summary>
		/// <param name="endpoint">
		/// URL for the endpoint.
		/// </param>
		/// <param name="payload">
		/// JSON request.
		/// </param>
		Async<RemoteResponse> SubmitAuthenticated(
		    string endpoint, JValue payload);
		
		/// <summary>
		/// Submit a JSON request with additional parameters.
		/// </summary>
		/// <param name="endpoint">
		/// Endpoint.
		/// </param>
		/// <param name="payload">
		/// Payload.
		/// </param>
		/// <param name="parameters">
		/// Parameters.
		/// </param>
		Async<RemoteResponse> SubmitAuthenticated(
		    string endpoint, JValue payload,
			Dictionary<string, string> parameters);
	}
}
