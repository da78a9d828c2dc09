using System;
using UnityEngine;
using System.Collections.Generic;

using EVDAFEN.JSON;
using Quaravel.ThirdParty;

namespace Quaravel
{
	/// <summary>
	/// Sends requests one at a time. When message authentication is on, each signed request uses up
	/// a server nonce, and the signed reply supplies the next one.
	/// </summary>
	internal class HttpRemote : IRemote
	{

		private string _hostname;
		private AccessToken _accessToken;
		private MessageAuthenticator _mac;

		private string _macNonce;

		private string _uriScheme = "https";

		struct HttpRequest
		{
			public string Url;
			public string Payload;
			public Dictionary<string, string> Headers;
			public bool Authenticated;

			public Async<WWW> ResponseHandler;
		}


		/// <summary>
		/// Requests go out strictly in order. _processingRequest stays true from dequeue until
		/// FinishRequest.
		/// </summary>
		private Queue<HttpRequest> _httpQueue = new Queue<HttpRequest>();

		private bool _processingRequest = false;


		public HttpRemote( string pServerHostname, string pUriScheme )
		{
			_hostname = pServerHostname;
			_uriScheme = pUriScheme;
		}

		public bool UseMessageAuthentication
		{
			get
			{
				return !( _mac == null );
			}
		}

		private string GetEndpointUrl( string endpoint )
		{
			return string.Format( "{0}://{1}/{2}", _uriScheme, _hostname, endpoint );
		}

		#region Sending Requests

		/// <summary>
		/// client_id and, when valid, access_token go in before the caller's parameters. A caller
		/// parameter with either key makes Dictionary.Add throw.
		/// </summary>
		private string MakeRequestUrl( string endpoint, Dictionary<string, string> parameters )
		{
			Dictionary<string, string> requestParameters = new Dictionary<string, string>();
			if ( !string.IsNullOrEmpty( ClientId ) )
			{
				requestParameters.Add( "client_id", ClientId );
			}
			if ( this.AccessToken.IsValid )
			{
				requestParameters.Add( "access_token", this.AccessToken.TokenString );
			}
			else
			{
				UnityEngine.Debug.Log( "Invalid accesstoken, not adding to request url" );
			}
			if ( parameters != null )
			{
				foreach ( KeyValuePair<string, string> kvp in parameters )
				{
					requestParameters.Add( kvp.Key, kvp.Value );
				}
			}

			return Http.MakeUrl( GetEndpointUrl ( endpoint ), requestParameters );
		}

		private RemoteResponse ConvertResponse( WWW www )
		{
			// A WWW still running with no error was completed early by the Http stall monitor.
			if ( CheckRequestTimeout( www ) )
			{
				UnityEngine.Debug.LogError( string.Format( "HTTP: The request timed out ({0})", Http.RedactUrl( www.url ) ));
				www.Dispose();
				return new RemoteResponse( RemoteResponse.Status.Failed );
			}

			if ( www.isDone && String.IsNullOrEmpty( www.error ) )
			{
				string contentHeader = www.GetHeader ( "Content-Type" );
				if ( contentHeader != null && contentHeader.StartsWith ( "image/" ) )
				{
					TextureContainer container = null;
					int container_width = 0;
					int container_height = 0;

					var headers = new Dictionary<string, string> ( www.responseHeaders );

					// Check whether we're handling an animated GIF or normal image.
					// Checking the first six bytes should be enough.
					if ( www.bytes != null && UniGif.IsGifImage ( www.bytes ) )
					{
						// Since Texture2D's internal is stripped, we can't actually tell
						// how many frames there are or where they are. We just have to
						// load each frame into its own Texture2D object.
						int loopCount;
						var framesData = UniGif.GetTextureList ( www.bytes, out loopCount, out container_width, out container_height,
							FilterMode.Bilinear, TextureWrapMode.Clamp, false );

						var frames = new List<TextureContainer.AnimationFrame>();
						// Only the first GIF frame is kept. The other frames' textures are
						// destroyed at once to free their memory. A GIF that decodes to no frames
						// yields an empty frame list.
						if ( framesData != null && framesData.Count > 0 )
						{
							framesData[0].texture2d.Compress( false );
							frames.Add ( new TextureContainer.AnimationFrame( framesData[0].texture2d, framesData[0].delaySec ) );
							for ( int i = 1; i < framesData.Count; ++i )
							{
								// Manually dispose it; otherwise, the associated memory is not freed automatically
								GameObject.Destroy( framesData[ i ].texture2d );
							}
						}

						container = new TextureContainer ( frames, container_width, container_height );
					}
					else
					{
						// A 1x1 placeholder; LoadImageIntoTexture replaces its size and pixels.
						Texture2D texture = new Texture2D ( 1, 1, TextureFormat.RGB565, false );
						www.LoadImageIntoTexture ( texture );
						// LoadImageIntoTexture resizes the temporary texture as needed, so
						// we need to reset width/height before passing to the container.
						if ( texture != null )
						{
							container_width = texture.width;
							container_height = texture.height;
						}
						// Compress(false) favours speed over quality.
						texture.Compress ( false );
						container = new TextureContainer ( texture, container_width, container_height );
					}

					return new RemoteResponse( RemoteResponse.Status.Success, container, headers );
				}
				else if ( !String.IsNullOrEmpty( www.text ) )
				{
					return new RemoteResponse( RemoteResponse.Status.Success, www.text, www.responseHeaders );
				}

				// A reply with an empty body still counts as success and carries only the headers.
				return new RemoteResponse( RemoteResponse.Status.Success, www.responseHeaders );
			}

			return new RemoteResponse( RemoteResponse.Status.Failed );
		}

		public AccessToken AccessToken
		{
			// Setting a token drops the current nonce, so the next signed request fetches a fresh
			// one.
			set
			{
				_accessToken = value;

				// Invalidate nonce
				_macNonce = null;
			}

			get
			{
				return _accessToken;
			}
		}

		public string ClientId
		{
			get;
			set;
		}

		public Async<RemoteResponse> Fetch( string endpoint, Dictionary<string, string> parameters )
		{
			return FetchInternal( endpoint, false, parameters );
		}

		public Async<RemoteResponse> FetchAuthenticated( string endpoint )
		{
			return FetchInternal( endpoint, true, null );
		}

		public Async<RemoteResponse> FetchAuthenticated( string endpoint, Dictionary<string, string> parameters )
		{
			return FetchInternal( endpoint, true, parameters );
		}

		public Async<RemoteResponse> SubmitAuthenticated( string endpoint, JValue payload )
		{
			return SubmitAuthenticated( endpoint, payload, null );
		}

		public Async<RemoteResponse> SubmitAuthenticated( string endpoint, JValue payload, Dictionary<string, string> parameters )
		{
			return SubmitInternal( endpoint, true, payload, parameters );
		}

		private Async<RemoteResponse> FetchInternal( string endpoint, bool authenticate, Dictionary<string, string> parameters )
		{
			if ( string.IsNullOrEmpty( ClientId ) )
			{
				UnityEngine.Debug.LogError( "No client ID set" );
				return Async.MakePrecompleted( new RemoteResponse ( RemoteResponse.Status.Failed ) );
			}

			string endpointUrl = MakeRequestUrl( endpoint, parameters );
			Async<WWW> wwwAsync = QueueRequest( endpointUrl, authenticate, null, null );
			if ( authenticate )
				return wwwAsync.Then( ( WWW w ) => { return AuthenticateAndProcessResponse( w ); } );
			else
				return wwwAsync.Then( ( WWW w ) => { return ConvertResponse( w ); } );
		}

		private Async<RemoteResponse> SubmitInternal( string endpoint, bool authenticate, JValue payload, Dictionary<string, string> parameters )
		{
			if ( string.IsNullOrEmpty( ClientId ) )
			{
				UnityEngine.Debug.LogError( "No client ID set" );
				return Async.MakePrecompleted( new RemoteResponse ( RemoteResponse.Status.Failed ) );
			}

			string endpointUrl = MakeRequestUrl( endpoint, parameters );

			// The Accept header is sent only on submits, never on fetches.
			Dictionary<string, string> headers = new Dictionary<string, string>
			{
				{ "Accept", "application/json,image/jpeg,image/png,image/gif" }
			};

			Async<WWW> wwwAsync;
			if ( payload != null )
			{
				wwwAsync = QueueRequest( endpointUrl, authenticate, payload.Format( JValue.FormatMode.Compact ), headers );
			}
			else
			{
				wwwAsync = QueueRequest( endpointUrl, authenticate, null, headers );
			}

			if ( authenticate )
				return wwwAsync.Then( ( WWW w ) => { return AuthenticateAndProcessResponse( w ); } );
			else
				return wwwAsync.Then( ( WWW w ) => { return ConvertResponse( w ); } );
		}

		private RemoteResponse AuthenticateAndProcessResponse( WWW www )
		{
			if ( CheckRequestTimeout( www ) )
			{
				UnityEngine.Debug.LogError( string.Format( "HTTP: The request timed out ({0})", Http.RedactUrl( www.url ) ));
				www.Dispose();
				return new RemoteResponse( RemoteResponse.Status.Failed );
			}

			// Http.OpenURL has already logged the error, except a 404 with debug logging off.
			if ( www == null || www.error != null )
			{
				// We may have already shown an error
				return new RemoteResponse( RemoteResponse.Status.Failed );
			}

			if ( UseMessageAuthentication )
			{
				string serverNonce;
				// The reply must carry a valid MAC. Its nonce is stored for the next signed
				// request. On failure no new nonce is stored.
				if ( !_mac.Authenticate( www, this.AccessToken.TokenString, out serverNonce ) )
				{
					return new RemoteResponse( RemoteResponse.Status.Failed );
				}

				UpdateNonce ( serverNonce );
			}

			return ConvertResponse( www );
		}

		#endregion

		#region Queued HTTP

		private Async<WWW> QueueRequest( 	string url,
											bool authenticated,
											string payload,
											Dictionary<string, string> headers )
		{
			HttpRequest request = new HttpRequest
			{
				Url = url,
				Authenticated = authenticated,
				Payload = payload,
				Headers = headers,
				ResponseHandler = new Async<WWW>()
			};

			_httpQueue.Enqueue( request );
			// Starts processing only when idle. Otherwise FinishRequest starts it after the
			// current request.
			if ( _processingRequest == false )
			{
				ProcessNextRequestInQueue();
			}

			return request.ResponseHandler;
		}

		private void ProcessNextRequestInQueue()
		{
			if ( _httpQueue.Count > 0 )
			{
				HttpRequest request = _httpQueue.Dequeue();
				ProcessQueuedRequest( request );
			}
		}

		private void ProcessQueuedRequest( HttpRequest request )
		{
			_processingRequest = true;

			// Signing happens at send time rather than at enqueue time, so each request uses the
			// nonce from the reply to the one before it.
			if ( UseMessageAuthentication && request.Authenticated )
			{
				if ( _macNonce == null )
				{
					if ( Connect.EnableDebugLogging )
					{
						UnityEngine.Debug.Log( "Want to send authenticated request but have no nonce; requesting new one" );
					}

					// Without a nonce, one is fetched from "security" and this same request is
					// retried. On failure it completes with null, which
					// AuthenticateAndProcessResponse turns into Failed, and the queue keeps
					// moving.
					FetchNewNonce().Wait( ( bool ok ) =>
					{
						if ( ok )
							ProcessQueuedRequest( request );
						else
						{
							UnityEngine.Debug.LogError( "CRITICAL: Can't perform authenticated requests: no nonce" );
							FinishRequest( request, null );
						}
					} );
					return;
				}

				string mac;
				if ( request.Payload != null )
				{
					// The MAC covers the token, the nonce and the exact JSON text sent, so the
					// payload must not change after this.
					mac = _mac.GenerateMAC( new string[]
					{
						this.AccessToken.TokenString,
						_macNonce,
						request.Payload
					} );
				}
				else
				{
					mac = _mac.GenerateMAC( new string[]
					{
						this.AccessToken.TokenString,
						_macNonce,
					} );
				}

				if ( mac != null )
				{
					// Create new headers if there were none
					if ( request.Headers == null )
					{
						// Create new headers
						request.Headers = new Dictionary<string, string>();
					}

					// Header value is "nonce:mac". If GenerateMAC returns null, the request goes
					// unsigned, but the nonce is still used up below.
					request.Headers[ MessageAuthenticator.MacHeader ] = string.Format( "{0}:{1}", _macNonce, mac );
				}

				_macNonce = null; // Consume nonce; it can only be used once
			}

			if ( request.Payload != null )
			{
				Http.OpenURL( request.Url, System.Text.Encoding.UTF8.GetBytes( request.Payload ), "application/json", request.Headers ).Wait( ( WWW www ) => { FinishRequest( request, www ); } );
			}
			else
			{
				Http.OpenURL( request.Url, request.Headers ).Wait( ( WWW www ) => { FinishRequest( request, www ); } );
			}
		}

		private void FinishRequest( HttpRequest request, WWW www )
		{
			// Cleared before completing, so a continuation that queues another request starts it
			// at once. The check below then avoids starting a second one.
			_processingRequest = false;

			request.ResponseHandler.Complete( www );

			if ( _processingRequest == false && _httpQueue.Count > 0 )
			{
				ProcessNextRequestInQueue();
			}
		}

		private bool CheckRequestTimeout( WWW pWWW )
		{
			// True only when the stall monitor completed a request that is still running. Null
			// gives false.
			return pWWW != null && pWWW.isDone == false && pWWW.error == null;
		}

		#endregion

		#region Message Authentication

		/// <summary>
		/// Signing applies to every later authenticated request. Nothing here turns it off.
		/// </summary>
		public void EnableMessageAuthentication( string secretKey )
		{
			_mac = new MessageAuthenticator( secretKey );
		}

		private void UpdateNonce( string newNonce )
		{
			_macNonce = newNonce;
		}

		private Async<bool> FetchNewNonce()
		{
			// This call goes straight through Http and bypasses the queue, which stays held by the
			// waiting request. The request itself is unsigned, but its reply must carry a valid
			// MAC.
			string endpointUrl = MakeRequestUrl( "security", null );
			return Http.OpenURL( endpointUrl ).Then(
				( WWW www ) =>
				{
					if ( CheckRequestTimeout( www ) )
					{
						UnityEngine.Debug.LogError( string.Format( "HTTP: The request timed out ({0})", Http.RedactUrl( www.url ) ));
						www.Dispose();
						return false;
					}

					if ( www.error == null )
					{
						string serverNonce;
						if ( !_mac.Authenticate( www, this.AccessToken.TokenString, out serverNonce ) )
						{
							UnityEngine.Debug.LogError( "MAC mismatch" );
							return false;
						}

						UpdateNonce( serverNonce );
						return true;
					}
					else
					{
						UnityEngine.Debug.LogError( "Problem starting authentication: " + www.error );
						return false;
					}
				} );
		}

		#endregion
	}
}
