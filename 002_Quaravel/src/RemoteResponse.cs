/*
 * Wraps the outcome of one remote request: a status, an optional JSON payload parsed from text or
 * a texture container, and an optional private copy of the response headers. Every constructor
 * chains down to the status-only one.
 */
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace Quaravel
{
	public class RemoteResponse
	{
		public enum Status
		{
			Failed,
			Success
		}

		private readonly Status _status;
		private readonly JValue _jsonPayload;
		private readonly TextureContainer _texturePayload;
		private readonly Dictionary<string, string> _headers;

		public RemoteResponse(Status statusCode)
		{ 
			_status = statusCode;
			// Stays null when no body is given, which makes IsJson false.
			_jsonPayload = null;
		}
		
		public RemoteResponse(Status statusCode, string payload) : this(statusCode)
		{
			_jsonPayload = JValue.Parse(payload);
		}
		
		public RemoteResponse(Status statusCode, Dictionary<string, string> headers) : this(statusCode)
		{
			// Copies the caller's dictionary, so later changes to it do not show up here. A null
			// headers argument makes the Dictionary copy constructor throw.
			_headers = new Dictionary<string, string>(headers);
		}

		public RemoteResponse(Status statusCode, string payload, Dictionary<string, string> headers) : this(statusCode, payload)
		{
			_headers = new Dictionary<string, string>(headers);
		}

		/// <summary>
		/// The chained call resolves to the texture overload below, so the texture is stored before
		/// the headers are copied.
		/// </summary>
		public RemoteResponse(Status statusCode, TextureContainer payload, Dictionary<string, string> headers) : this(statusCode, payload)
		{
			_headers = new Dictionary<string, string>(headers);
		}

		public RemoteResponse(Status statusCode, TextureContainer payload) : this(statusCode)
		{
			_texturePayload = payload;
		}

		public bool IsSuccessful
		{
			get 
			{
				// Looks only at the status, so callers check IsJson or IsTexture separately before
				// reading a payload.
				return StatusCode == Status.Success;
			}
		}
		
		public Status StatusCode
		{
			get { return _status; }
		}

		public bool IsJson
		{
			get 
			{
				// Is false both for a missing payload and for a parsed JSON null.
				return _jsonPayload != null && !_jsonPayload.IsNull;
			}
		}

		public bool IsTexture
		{
			get 
			{ 
				return _texturePayload != null && _texturePayload.HasTexture; 
			}
		}
		
		public JValue Payload
		{
			get { return _jsonPayload; }
		}

		public TextureContainer TextureContainer
		{
			get { return _texturePayload; }
		}
	}
}
