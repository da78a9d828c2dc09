using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using EVDAFEN.JSON;
using Quaravel;

namespace EVDAFEN {

/**
 * Utilities for opened URLs in a browser and getting the data back.
 */
public static class Http
{
	/// <summary>
	/// Any byte found here or missing from the unreserved list is percent-encoded; '%' is absent
	/// from both lists, so it is always encoded.
	/// </summary>
	private const string UrlEncodeReservedCharacters = "!*'();:@&=+$,/?#[]"; // as opposed to "!*'();:@&=+$,/?%#[]"
	private const string UrlEncodeUnreservedCharacters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.~";

	public delegate void URLHandler(bool pSuccess,WWW pWWW);
	
	/**
	 * Log info about a URL being opened
	 */
	private static void LogDebugInfo(string pURL,byte[] pPayload,Dictionary<string, string> pHeaders) {
		StringBuilder builder = new StringBuilder();
		builder.Append("HTTP ").Append(pURL).AppendLine();
		if (pHeaders != null) {
			foreach (KeyValuePair<string,string> kvp in pHeaders) {
				builder.AppendFormat("{0}: {1}\n",kvp.Key,kvp.Value);
			}
		}
		if (pPayload != null) {
			builder.AppendLine(Encoding.UTF8.GetString(pPayload));
		}
		Debug.Log(builder.ToString());
	}

	/**
	 * Open the specified url.
	 *
	 * If a POST is required, use the WWWForm overload.
	 * If a POST with JSON is required, use the JValue overload.
	 */
	public static Async<WWW> OpenURL(string pURL) {
		LogDebugInfo(pURL,null,null);
		return OpenURL(new WWW(pURL));
	}

	/**
	 * Open the specified URL with headers.  Defaults to Http.OpenURL(string).
	 *
	 * If a POST is required, use the WWWForm overload.
	 * If a POST with JSON is required, use the JValue overload.
	 */
	public static Async<WWW> OpenURL(string pURL, Dictionary<string, string> pHeaders) {
		if (pHeaders == null) {
			return OpenURL(pURL);
		}
		LogDebugInfo(pURL,null,pHeaders);
		return OpenURL(new WWW(pURL,null,pHeaders));
	}

	/**
	 * Open the specified URL with a form for its POST variables
	 */
	public static Async<WWW> OpenURL(string pURL, WWWForm pForm) {		
		LogDebugInfo(pURL,pForm.data,null);
		return OpenURL(new WWW(pURL,pForm));
	}

	/**
	 * Open the specified URL with a form for its POST variables and headers
	 *
	 * If there are no headers this is the same as OpenURL(string,WWWForm).
	 */
	public static Async<WWW> OpenURL(string pURL, WWWForm pForm, Dictionary<string, string> pHeaders) {
		if (pHeaders == null) {
			return OpenURL(pURL, pForm);
		}
		// Copied so the caller's dictionary is not modified; form headers are applied last and
		// override caller headers with the same key.
		Dictionary<string, string> headers = new Dictionary<string, string>(pHeaders);
		foreach (DictionaryEntry kvp in pForm.headers) {
			headers[(string)kvp.Key] = (string)kvp.Value;
		}
		LogDebugInfo(pURL,pForm.data,headers);
		return OpenURL(new WWW(pURL,pForm.data,headers));
	}

	/**
	 * Open the specified url with a payload of JSON
	 *
	 * If a GET without a payload is required, use the OpenURL(string) overload.
	 * If a POST without a payload is required, use the WWWForm overload.
	 */
	public static Async<WWW> OpenURL(string pURL, JValue pJson) {
		string payload = pJson.Format(JValue.FormatMode.Compact);
		byte[] payloadBytes = Encoding.UTF8.GetBytes(payload);
		return OpenURL(pURL,payloadBytes,"application/json",null);
	}

	/**
	 * Open the specified url with a payload of JSON and extra headers.
	 */
	public static Async<WWW> OpenURL(string pURL, JValue pJson, Dictionary<string, string> pHeaders) {
		string payload = pJson.Format(JValue.FormatMode.Compact);
		byte[] payloadBytes = Encoding.UTF8.GetBytes(payload);
		return OpenURL(pURL,payloadBytes,"application/json",pHeaders);
	}

	/**
	 * Open the specified url with a byte payload and Content-Type.
	 *
	 * If a POST is required with form data use the WWWForm overload.
	 * If a POST is required with JSON data use the JValue overload.
	 */
	public static Async<WWW> OpenURL(string pURL, byte[] pPayload, string pContentType) {
		return OpenURL(pURL,pPayload, pContentType, null);
	}

	public static Async<WWW> OpenURL(string pURL, byte[] pPayload, string pContentType, Dictionary<string,string> pExtraHeaders) {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		// Set first so that a Content-Type in pExtraHeaders replaces it.
		headers["Content-Type"] = pContentType;
		if (pExtraHeaders != null) {
			foreach (KeyValuePair<string,string> header in pExtraHeaders) {
				headers[header.Key] = header.Value;
			}
		}

		LogDebugInfo(pURL,pPayload,headers);
		return OpenURL(new WWW(pURL,pPayload,headers));
	}

	/**
	 * Open the URL of a fully-constructed WWW object.
	 */
	private static Async<WWW> OpenURL(WWW pWWW) {
		return Timer.WaitFor<WWW>(pWWW).Then<WWW>(
			(www) => {
				if(!String.IsNullOrEmpty(www.error))
				{
					Debug.LogError(String.Format("HTTP: {0} ({1})", www.error, www.url));
				}
				return www;
			});
	}

	/**
	 * Convert a url encoded string into its effective, or "decoded", string
	 * context.
	 */
	public static string UrlDecode(this string pString)
	{
		// Since we can only UrlEncode to unreserved characters, the only
		// things that we need to replace are plus signs (into the space
		// character since plus signs are used as space in urls) and:
		// ` % [0-9a-f]` (percent sign followed by base-16 digits.)  This is
		// also true of form data.

		byte[] bytes = new byte[pString.Length];
		// The buffer is sized to the input length, which suffices because each char produces at
		// most one byte. Example: "a%20b" gives 3 bytes, "a b".
		int length = 0;
		for (int i = 0; i < pString.Length; ++i) {
			if (pString[i] == '+') {
				bytes[length++] = 32; // space char
			} else if (pString[i] == '%') {
				// Needs two hex digits after '%': "%4" at the end is rejected.
				if (pString.Length < i+3) {
					Debug.LogError("Bad urlencoded string");
					break;
				}
				string hex = pString.Substring(i+1,2);
				i += 2;
				byte c;
				if (!byte.TryParse(hex,System.Globalization.NumberStyles.HexNumber,null,out c)) {
					Debug.LogError("Bad urlencode entity: " + hex);
					break;
				}
				bytes[length++] = c;
			} else if (pString[i] < 256) {
				bytes[length++] = (byte)pString[i];
			} else {
				Debug.LogError("Character out of range");
				break;
			}
		}
		return Encoding.UTF8.GetString(bytes,0,length);
	}
		

	private static void UrlEncode(string pString, StringBuilder pSB) {
		// Convert to bytes
		byte[] bytes = Encoding.UTF8.GetBytes(pString);
		for (int i = 0; i < bytes.Length; ++i) {
			if (UrlEncodeReservedCharacters.IndexOf((char)bytes[i]) >= 0
				|| UrlEncodeUnreservedCharacters.IndexOf((char)bytes[i]) < 0)
			{
				// Lowercase hex with two digits; a space becomes "%20", never "+".
				pSB.AppendFormat ("%{0:x2}", bytes[i]);
			} else {
				pSB.Append ((char)bytes[i]);
			}
		}
	}

	/**
	 * Url encode a string.
	 */
	public static string UrlEncode(this string pString)
	{
		StringBuilder sb = new StringBuilder();
		UrlEncode(pString,sb);
		return sb.ToString();
	}

	/**
	 * Encode key-value pairs as a url query string
	 */
	public static string UrlEncode(this Dictionary<string, string> pParameters)
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> param in pParameters) {
			// Skipping '&' before the first pair avoids a leading separator.
			if (sb.Length != 0) {
				sb.Append("&");
			}
			UrlEncode(param.Key,sb);
			sb.Append("=");
			UrlEncode(param.Value,sb);
		}
		return sb.ToString();
	}

	/**
	 * Url encoded query string -> Dictionary of parameters
	 */
	public static Dictionary<string,string> URLDecodeParameters(string pParameters) {
		Dictionary<string,string> pairs = new Dictionary<string, string>();
		foreach (string pair in pParameters.Split(new[] {'&'}, StringSplitOptions.RemoveEmptyEntries)) {
			string[] strings = pair.Split ('=');
			// Splits on every '=', so the value is only what comes before a second '='; a pair
			// with no '=' is a flag with an empty value, and a duplicate key makes Add throw.
			pairs.Add (UrlDecode (strings[0]), strings.Length > 1 ? UrlDecode (strings[1]) : String.Empty);		    
		}
		return pairs;
	}
		
	/**
	 * Format bulk query string (&query) for GET call.
	 */
	public static string MakeUrl(string pBaseURL, Dictionary<string, string> pParameters) {
		string url = pBaseURL;
		if (pParameters != null && pParameters.Count > 0) {
			url = url + "?" + UrlEncode(pParameters);
		}
		return url;
	}

	/**
	 * Open a URL in the platform's browser.
	 */
	public static void OpenWebBrowser(string pUrl, bool pUseInternalIfPossible) {
		// pUseInternalIfPossible is ignored; the platform handler always opens the URL.
		Application.OpenURL(pUrl);
	}

	/**
	 * Returns the header associated with a fetched URL.
	 */
	public static string GetHeader(this WWW www, string header)
	{
		foreach (KeyValuePair<string,string> kvp in www.responseHeaders) {
			// Header names are matched without regard to case; the first hit wins.
			if (kvp.Key.Equals(header,StringComparison.InvariantCultureIgnoreCase)) {
				return kvp.Value;
			}
		}
		return null;
	}

}

}
