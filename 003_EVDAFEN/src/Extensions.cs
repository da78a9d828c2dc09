/*
 * Static helpers used across the program: number and string formatting and checks, a tokenizer
 * over text or streams, color conversion between hex, 8-bit channels and JSON, hashing, Unix time
 * conversion, and device queries through Unity's Android Java bridge. The Crypto hashes render
 * their digests through StringExtensions.ToHexString. ColorUtilities and DateTimeExtensions read
 * JValue fields and use zero wherever a field's value is null. DeviceInfo caches each Android
 * lookup in a static field after the first call, so a lookup that fails stays empty for the rest
 * of the process. TokenStream keeps one token of lookahead, which Peek fills and the next read
 * consumes.
 */
using UnityEngine;
using System.Globalization;
using System.IO;
using System.Text;
using System;
using System.Security.Cryptography;
using EVDAFEN.JSON;
using Quaravel;

namespace EVDAFEN {
	public static class StringExtensions
	{
		/// <summary>
		/// Lowercase digits indexed by a 4-bit nibble value, so hex output is always lowercase.
		/// </summary>
		private static readonly char[] _hexCharacters = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };
		/// <summary>
		/// Parallel to _romanNumerals and sorted in descending order, with the subtractive pairs
		/// included, so a greedy walk from the largest value gives standard numerals.
		/// </summary>
		private static readonly int[] _romanNumeralValues = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		private static readonly string[] _romanNumerals = new string[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

		/// <summary>
		/// Public mutable statics shared by every FormatInteger call; changing either one changes
		/// all later output.
		/// </summary>
		public static char DigitGroupSeparator = ',';
		public static int DigitGroupCount = 3;

		public static string FormatInteger(this int pValue)
		{
			return FormatInteger((long)pValue);
		}

		public static string FormatIntegerWithExplicitSign(this int pValue) {
			return FormatInteger((long)pValue, true);
		}

		public static string FormatInteger(this long pValue)
		{
			return FormatInteger(pValue, false);
		}

		/// <summary>
		/// Fills a 32-character buffer from the right. Every (DigitGroupCount + 1)th slot, counted
		/// from the end, takes the separator instead of a digit. For 1234567 the slots from the end
		/// are 7,6,5 then ',' then 4,3,2 then ',' then 1, giving "1,234,567". The loop stops once
		/// value reaches zero, so no leading separator appears.
		/// </summary>
		private static string FormatInteger(this long pValue, bool pAddSignForPositiveNumbers)
		{
			if (pValue == 0)
				return "0";

			char[] buffer = new char[32];
			long value = Math.Abs(pValue);
			int charIndex = buffer.Length - 1;
			while (value > 0 && charIndex >= 0)
			{
				if ((buffer.Length - charIndex) % (DigitGroupCount + 1) == 0)
					buffer[charIndex] = DigitGroupSeparator;
				else
				{
					buffer[charIndex] = (char)('0' + (value % 10));
					value /= 10;
				}
				charIndex--;
			}
			if (pValue < 0)
				buffer[charIndex--] = '-';
			else if (pValue > 0 && pAddSignForPositiveNumbers)
				buffer[charIndex--] = '+';
			// Returns only the filled tail, which starts one slot to the right of the last write.
			return new string(buffer, charIndex + 1, (buffer.Length - 1) - charIndex);
		}
		
		/// <summary>
		/// Greedy subtraction: 1994 becomes M (994 left), CM (94), XC (4), IV, giving "MCMXCIV".
		/// Zero or a negative input never enters the inner loop and yields an empty string.
		/// </summary>
		public static string ToRomanNumerals(this int pInput)
		{
		    StringBuilder buffer = new StringBuilder();

		    for (int i = 0; i < _romanNumeralValues.Length; i++)
		    {
		        while (pInput >= _romanNumeralValues[i])
		        {
		            pInput -= _romanNumeralValues[i];
		            buffer.Append(_romanNumerals[i]);
		        }
		    }
		    return buffer.ToString();
		}

		/// <summary>
		/// Each byte becomes two characters, high nibble first, so 0x3A becomes "3a" and the result
		/// is twice the input length.
		/// </summary>
		public static string ToHexString(this byte[] pBytes)
		{
			char[] chars = new char[pBytes.Length * 2];
			for (int i = 0; i < pBytes.Length; ++i)
			{
				chars[i * 2] = _hexCharacters[(pBytes[i] >> 4) & 0x0f];
				chars[i * 2 + 1] = _hexCharacters[pBytes[i] & 0x0f];
			}
			return new string(chars);
		}

		/// <summary>
		/// char.IsLetterOrDigit accepts Unicode letters and digits, not just ASCII. Null or empty
		/// returns false.
		/// </summary>
		public static bool IsAlphanumeric(this string pString)
		{
			if (string.IsNullOrEmpty(pString))
				return false;

			for (int i = 0; i < pString.Length; ++i)
			{
				if (!char.IsLetterOrDigit(pString[i]))
					return false;
			}
			return true;
		}

		public static bool IsNumeric(this string pString)
		{
			if (string.IsNullOrEmpty(pString))
				return false;
			
			for (int i = 0; i < pString.Length; ++i)
			{
				if (!char.IsDigit(pString[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Underscores fail the IsAlphanumeric check, so names containing them are rejected.
		/// Keywords are not checked.
		/// </summary>
		public static bool IsValidCSharpIdentifier(this string pString)
		{
			if (string.IsNullOrEmpty(pString))
				return false;
			if (char.IsDigit(pString[0]))
				return false;
			return pString.IsAlphanumeric();
		}

		/// <summary>
		/// linelen is the room left on the current line, and each word costs its length plus one
		/// trailing space. With a width of 10, "aaaa bbbb cc" leaves 5, then 0, and "cc" then needs
		/// 3, so it starts a new line. Existing newlines and tabs are split away, and each empty
		/// piece between adjacent separators still costs one column.
		/// </summary>
		public static string WordWrap(this string pString, int pMaxCharactersPerLine)
		{
			if (string.IsNullOrEmpty(pString))
				return string.Empty;
			
			int linelen = pMaxCharactersPerLine;
			string[] words = pString.Split(' ', '\t', '\n');

			StringBuilder sb = new StringBuilder();

			foreach (string word in words)
			{
			  if (word.Length + 1 > linelen)
			  {
			    sb.Append('\n'); 
			    linelen = pMaxCharactersPerLine - (word.Length + 1);
			  }
			  else
			    linelen -= (word.Length + 1);

			    // Runs for every word in both branches; only the following line goes inside the
			    // else.
			    sb.Append(word).Append(" ");
			}
			return sb.ToString().Trim();
		}

		public static string Base64Encode(this byte[] pBytes)
		{
			return Convert.ToBase64String(pBytes);
		}

		public static string Base64Encode(this byte[] pBytes, int pLength)
		{
			return Convert.ToBase64String(pBytes, 0, pLength);
		}

		public static byte[] Base64Decode(this string pString)
		{
			return Convert.FromBase64String(pString);
		}

		/// <summary>
		/// Backslash escapes for t, r, n, backslash and both quote marks are translated. Any other
		/// escaped character is dropped together with its backslash, and so is a lone backslash at
		/// the end.
		/// </summary>
		public static string Unescape(this string pString)
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(pString.Length);
			for (int i = 0; i < pString.Length; i++)
			{
				if (pString[i] == '\\')
				{
					i++;
					if (i < pString.Length)
					{
						switch (pString[i])
						{
						case 't':
							buffer.Append('\t');
							break;
						case 'r':
							buffer.Append('\r');
							break;
						case 'n':
							buffer.Append('\n');
							break;
						case '\\':
							buffer.Append('\\');
							break;
						case '\"':
							buffer.Append('\"');
							break;
						case '\'':
							buffer.Append('\'');
							break;
						}
					}
				}
				else
					buffer.Append(pString[i]);
			}
			return buffer.ToString();
		}
	}
	
	/// <summary>
	/// Splits text into runs of letters, runs of digits, and single punctuation characters,
	/// skipping whitespace between them. "abc123;" therefore reads as "abc", "123", ";".
	/// </summary>
	public class TokenStream : IDisposable
	{
		public enum TokenType
		{
			Identifier = 0,
			Digits = 1,
			Punctuation = 2,
			Whitespace = 3
		}

		private TextReader _reader;
		/// <summary>
		/// One-token lookahead, set by Peek and returned by the next GetNextToken.
		/// </summary>
		private string _putbackToken;

		/// <summary>
		/// Set once the reader's Peek returns a negative value; GetNextToken checks it after
		/// skipping whitespace.
		/// </summary>
		private bool _isEof;
		/// <summary>
		/// Reused across calls and cleared by setting Length to zero.
		/// </summary>
		private StringBuilder _parsingToken = new StringBuilder(1024);

		public TokenStream(string pText)
		{
			_reader = new StringReader(pText);
		}

		public TokenStream(Stream pStream)
		{
			_reader = new StreamReader(pStream);
		}

		public void Dispose()
		{
			if (_reader != null)
				_reader.Dispose();
		}

		/// <summary>
		/// Fills the lookahead through Peek, so it does not advance the stream.
		/// </summary>
		public string NearContext
		{
			get
			{
				return Peek();
			}
		}

		public string Read()
		{
			string token;
			TokenType type;
			// Returns null at the end of the stream.
			return GetNextToken(out token, out type) ? token : null;
		}

		public bool TryRead(out string pToken)
		{
			TokenType type;
			return GetNextToken(out pToken, out type);
		}

		/// <summary>
		/// Reads the next token and stores it for the next read. Calling it twice returns the same
		/// token, because the second Read takes the stored token and stores it again.
		/// </summary>
		public string Peek()
		{
			return _putbackToken = Read();
		}

		/// <summary>
		/// When the next token is not punctuation, it is consumed anyway and '\0' is returned. The
		/// same happens at the end of the stream.
		/// </summary>
		public char ReadPunctuationToken()
		{
			SkipWhitespace();
			string token = ReadToken(TokenType.Punctuation);
			if (token != null)
				return token[0];
			return '\0';
		}

		/// <summary>
		/// A token of the wrong type is still consumed. At the end of the stream the type comes
		/// back as Digits with a null token.
		/// </summary>
		public string ReadToken(TokenType pExpectedType)
		{
			string token;
			TokenType type;
			GetNextToken(out token, out type);
			if (type != pExpectedType)
				return null;
			return token;
		}
		
		public bool ExpectToken(string pToken)
		{
			string token = Read();
			return token == pToken;
		}

		protected bool GetNextToken(out string pToken, out TokenType pType)
		{
			// An empty lookahead counts as none. A stored token's type is worked out again from
			// its first character.
			if (!string.IsNullOrEmpty(_putbackToken))
			{
				pToken = _putbackToken;
				pType = GetTokenTypeOfCharacter(_putbackToken[0]);
				_putbackToken = null;

				return true;
			}

			SkipWhitespace();
			if (_isEof)
			{
				pToken = null;
				// A placeholder type for the end of the stream; callers rely on the false result
				// and the null token.
				pType = TokenType.Digits;
				return false;
			}

			// This character is never whitespace, because SkipWhitespace stopped in front of it.
			char c = (char)_reader.Read();
			pType = GetTokenTypeOfCharacter(c);
			if (pType == TokenType.Punctuation)
			{
				pToken = c.ToString();
				return true;
			}

			_parsingToken.Length = 0;
			_parsingToken.Append(c);

			// Extends the token while the following characters are of the same type. Reaching the
			// end here sets _isEof.
			while (!_isEof)
			{
				int i = _reader.Peek();
				if (i < 0)
				{
					_isEof = true;
					break;
				}
				c = (char)i;
				if (GetTokenTypeOfCharacter(c) != pType)
					break;
				_parsingToken.Append(c);
				_reader.Read();
			}
			pToken = _parsingToken.ToString();

			return true;
		}

		/// <summary>
		/// Returns '\0' at the end of the stream.
		/// </summary>
		public char ReadSingleCharacter()
		{
			// Reads straight from the reader, skipping neither whitespace nor a token held by
			// Peek.
			int i = _reader.Read();
			return i < 0 ? '\0' : (char)i;
		}

		/// <summary>
		/// TextReader.Read may fill fewer than pCount characters; any unfilled slots stay '\0'.
		/// </summary>
		public string ReadCharacters(int pCount)
		{
			char[] chars = new char[pCount];
			_reader.Read(chars, 0, pCount);
			return new string(chars);
		}

		/// <summary>
		/// Checks run in this order: whitespace, then digit, then letter; everything else counts as
		/// punctuation.
		/// </summary>
		protected TokenType GetTokenTypeOfCharacter(char pChar)
		{
			if (char.IsWhiteSpace(pChar))
				return TokenType.Whitespace;
			if (char.IsDigit(pChar))
				return TokenType.Digits;
			if (char.IsLetter(pChar))
				return TokenType.Identifier;

			return TokenType.Punctuation;
		}

		/// <summary>
		/// Consumes whitespace up to the next visible character and sets _isEof when nothing
		/// remains.
		/// </summary>
		protected void SkipWhitespace()
		{
			while (true)
			{
				int i = _reader.Peek();
				if (i < 0)
				{
					_isEof = true;
					break;
				}
				if (!char.IsWhiteSpace((char)i))
					break;
				_reader.Read();
			}
		}
	}
	
	public static class ColorUtilities
	{
		/// <summary>
		/// An optional leading '#' is removed, and anything other than 6 to 8 hex digits gives
		/// black. A nonzero top byte is read as alpha, so "#80ff0000" is red with alpha 128/255. A
		/// zero top byte, as in "00ff0000", is forced opaque through FromHex.
		/// </summary>
		public static Color FromHex(string pHexString)
		{
			if (pHexString.Length > 0 && pHexString[0] == '#')
				pHexString = pHexString.Substring(1);

			int length = pHexString.Length;
			if (length < 6 || length > 8)
				return Color.black;

			uint result;
			if (uint.TryParse(pHexString, NumberStyles.HexNumber, null, out result))
			{
				if ((result & 0xff000000) != 0)
					return FromHexWithAlpha(result);
				return FromHex(result);
			}
			return Color.black;
		}

		public static Color FromHex(uint pHex)
		{
			// Add 255 to the alpha to create a full color.
			return FromHexWithAlpha(0xff000000 | pHex);
		}

		/// <summary>
		/// Unpacks AARRGGBB into channels from 0 to 255, then scales them to 0 to 1 through
		/// From8Bit.
		/// </summary>
		public static Color FromHexWithAlpha(uint pHex)
		{
			uint alpha = (pHex >> 24) & 0xff;
			uint red = (pHex >> 16) & 0xff;
			uint green = (pHex >> 8) & 0xff;
			uint blue = (pHex) & 0xff;

			return From8Bit((int)red, (int)green, (int)blue, (int)alpha);
		}

		/// <summary>
		/// Writes AARRGGBB, the layout FromHex reads. Channels are truncated, so 0.5 becomes 127,
		/// or "7f". The channels are assumed to lie between 0 and 1.
		/// </summary>
		public static string ToHexString(this Color pColor)
		{
			return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", 
				(int)(pColor.a * 255f), (int)(pColor.r * 255f), 
				(int)(pColor.g * 255f), (int)(pColor.b * 255f));
		}
		
		public static Color From8Bit(int pR, int pG, int pB)
		{
			return new Color((pR/255f), (pG/255f), (pB/255f), 1f);
		}

		public static Color From8Bit(int pR, int pG, int pB, int pA)
		{
			return new Color((pR/255f), (pG/255f), (pB/255f), (pA/255f));
		}

		public static JValue ToJson(this Color pColor)
		{
			return new JValue
			{
				{ "r", pColor.r },
				{ "g", pColor.g },
				{ "b", pColor.b },
				{ "a", pColor.a }
			};
		}

		/// <summary>
		/// Any channel whose FloatValue is null becomes 0, including alpha, which makes the color
		/// transparent.
		/// </summary>
		public static Color ToColor(this JValue pJson)
		{
			return new Color(pJson["r"].FloatValue ?? 0f, pJson["g"].FloatValue ?? 0f, pJson["b"].FloatValue ?? 0f, pJson["a"].FloatValue ?? 0f);
		}
	}
	
	public static class Crypto
	{
		/// <summary>
		/// One shared provider, used by every MD5Bytes overload.
		/// </summary>
		private static MD5CryptoServiceProvider _md5Provider = new MD5CryptoServiceProvider();

		/// <summary>
		/// Hashes the UTF-8 bytes and returns 32 lowercase hex characters.
		/// </summary>
		public static string MD5(this string pStringToHash)
		{
			return MD5Bytes(pStringToHash).ToHexString();
		}

		public static string MD5(this byte[] pBytesToHash)
		{
			return pBytesToHash.MD5Bytes().ToHexString();
		}

		public static byte[] MD5Bytes(this string pStringToHash)
		{
			return _md5Provider.ComputeHash(Encoding.UTF8.GetBytes(pStringToHash));
		}

		public static byte[] MD5Bytes(this byte[] pBytesToHash) {
			return _md5Provider.ComputeHash(pBytesToHash);
		}

		public static byte[] MD5Bytes(this byte[] pBytesToHash, int pOffset, int pLength) {
			return _md5Provider.ComputeHash(pBytesToHash, pOffset, pLength);
		}

		/// <summary>
		/// The key is the ASCII bytes of pSecret and the message is UTF-8; the result is 64
		/// lowercase hex characters. Non-ASCII characters in the secret encode as '?'.
		/// </summary>
		public static string HMACSHA256(this string pStringToHash, string pSecret)
		{
			using (var hash = new HMACSHA256(Encoding.ASCII.GetBytes(pSecret)))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(pStringToHash);
				return hash.ComputeHash(bytes).ToHexString();
			}
		}

		/// <summary>
		/// Same key and message encoding as HMACSHA256, giving 40 lowercase hex characters.
		/// </summary>
		public static string HMACSHA1(this string pStringToHash, string pSecret)
		{
			using (var hash = new HMACSHA1(System.Text.Encoding.ASCII.GetBytes(pSecret)))
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(pStringToHash);
				return hash.ComputeHash(bytes).ToHexString();
			}
		}
	}
	
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Built anew on each access, with DateTimeKind.Utc.
		/// </summary>
		public static DateTime UnixEpoch {
			get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
		}

		/// <summary>
		/// A JSON null, or a value with no integer reading, both give the epoch.
		/// </summary>
		public static DateTime FromJsonUnixTime(this JValue jsonUnixTime) {
			if (jsonUnixTime.IsNull) {
				return UnixEpoch;
			}
			return FromUnixTime(jsonUnixTime.IntValue ?? 0);
		}

		public static DateTime FromUnixTime(this long unixTime) {
			return UnixEpoch.AddSeconds(unixTime);
		}

		/// <summary>
		/// DateTime subtraction ignores Kind, so date must already be in UTC. Convert.ToInt64
		/// rounds fractional seconds to the nearest whole second.
		/// </summary>
		public static long ToUnixTime(this DateTime date) {
			return Convert.ToInt64((date - UnixEpoch).TotalSeconds);
		}
	}
	
	public static class DeviceInfo
	{
		private static string _macAddress = null;
		private static string _imei;
		private static string _androidId;
		private static AndroidJavaObject _currentActivity;

		/// <summary>
		/// Returns null in the editor. Otherwise it fetches the current activity once and caches
		/// it.
		/// </summary>
		private static AndroidJavaObject GetAndroidContext() {
			if (Application.isEditor) {
				return null;
			}
			if (_currentActivity == null) {
				var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				if (ajc != null) {
					_currentActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}
			return _currentActivity;
		}

		/// <summary>
		/// Asks the activity for the system service with the given name, or returns null when there
		/// is no activity.
		/// </summary>
		private static AndroidJavaObject GetAndroidService(string pId) {
			if (Application.isEditor) {
				return null;
			}
			var activity = GetAndroidContext();
			if (activity != null) {
				return activity.Call<AndroidJavaObject>("getSystemService", new object[] { pId });
			}
			return null;
		}

		/// <summary>
		/// The first call stores a random all-digit string with a nonzero first digit in
		/// PlayerPrefs. Later calls, and later runs that keep the prefs, return that stored value.
		/// </summary>
		public static string UniqueIdentifier
		{
			get
			{
				const string kUniqueIdKey = "UniqueDeviceIdentifier";
				if (!PlayerPrefs.HasKey(kUniqueIdKey))
				{
					// Seems that SystemInfo.deviceUniqueIdentifier is null when running on Android emulator.
					// To run around this problem, generating a unique identifier and save in playerPrefs.
					string id = ((int) (UnityEngine.Random.value * 9f + 1f)).ToString();
					for (int n = 0; n < 8; n++)
						id += ((int) (UnityEngine.Random.value * 10f)).ToString();

					PlayerPrefs.SetString(kUniqueIdKey, id);
				}
				return PlayerPrefs.GetString(kUniqueIdKey);
			}
		}
		
		public static string MACAddress {
			get {
				// Set to empty before the attempt, so an exception or a null result leaves it
				// empty and the lookup is never tried again.
				if (_macAddress == null) {
					_macAddress = string.Empty;
					try {
						using (var wifi = GetAndroidService("wifi")) {
							if (wifi != null) {
								var wifiInfo = wifi.Call<AndroidJavaObject>("getConnectionInfo");
								_macAddress = wifiInfo.Call<string>("getMacAddress");
							}
						}
					}
					catch (Exception ex) {
						Debug.LogError("Failed to fetch MAC address: " + ex.Message);
					}
					if (_macAddress == null) {
						_macAddress = string.Empty;
					}
				}
				return _macAddress;
			}
		}

		public static string IMEI {
			get {
				// Uses the same cache-once pattern as MACAddress: after any failure it stays
				// empty.
				if (_imei == null) {
					_imei = string.Empty;
					try {
						using (var telephony = GetAndroidService("phone")) {
							if (telephony != null) {
								_imei = telephony.Call<string>("getDeviceId");
							}
						}
					}
					catch (Exception ex)
					{
						Debug.LogError("Failed to fetch IMEI: " + ex.Message);
					}
					if (_imei == null) {
						_imei = string.Empty;
					}
				}
				return _imei;
			}
		}

		public static string AndroidId {
			get {
				// Reads the ANDROID_ID setting through the activity's content resolver, with the
				// same empty-on-failure caching.
				if (_androidId == null) {
					_androidId = string.Empty;
					try {
						using (var secure = new AndroidJavaClass("android.provider.Settings$Secure")) {
							var activity = GetAndroidContext();
							if (activity != null && secure != null) {
								_androidId = secure.CallStatic<string>("getString", activity.Call<AndroidJavaObject>("getContentResolver"), secure.GetStatic<string>("ANDROID_ID"));
							}
						}
					}
					catch (Exception ex) {
						Debug.LogError("Failed to fetch Android ID: " + ex.Message);
					}
					if (_androidId == null) {
						_androidId = string.Empty;
					}
				}
				return _androidId;
			}
		}

		/// <summary>
		/// Uses the longest screen side in inches: 2048 px at 264 dpi is about 7.76, which counts
		/// as a tablet. An unknown dpi of 0 gives false.
		/// </summary>
		public static bool IsDeviceTablet
		{
			get {
				float physicalSize = 0;

				if (Screen.dpi > 0)
				{
					float maxPixel = Mathf.Max(Screen.width, Screen.height);
					physicalSize = maxPixel / Screen.dpi;
					if (physicalSize >= 5)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The editor counts as desktop whatever platform it targets.
		/// </summary>
		public static bool IsDeviceDesktop
		{
			get {
				if (UnityEngine.Application.isEditor)
					return true;

				switch (UnityEngine.Application.platform)
				{
				case UnityEngine.RuntimePlatform.OSXPlayer:
				case UnityEngine.RuntimePlatform.WindowsPlayer:
				case UnityEngine.RuntimePlatform.OSXWebPlayer:
				case UnityEngine.RuntimePlatform.WindowsWebPlayer:
				case UnityEngine.RuntimePlatform.LinuxPlayer:
					return true;
				default:
					return false;
				}
			}
		}
		
		public static bool IsTouchSupported
		{
			get {
				return true;
			}
		}

		/// <summary>
		/// True in the editor and on the two mobile platforms only.
		/// </summary>
		public static bool IsTiltSupported	{
			get {
				if (UnityEngine.Application.isEditor)
					return true;

				switch (UnityEngine.Application.platform) {
					case UnityEngine.RuntimePlatform.Android:
					case UnityEngine.RuntimePlatform.IPhonePlayer:
						return true;
					default:
						return false;
				}
			}
		}
		
		/// <summary>
		/// Returns a newly constructed VersionNumber on each call, without querying the system.
		/// </summary>
		public static VersionNumber OSXVersion {
			get {
				return new VersionNumber();
			}
		}
	}
}
