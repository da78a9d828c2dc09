using System;
using UnityEngine;

namespace Quaravel
{
	internal static class StringExtensions
	{
		/// <summary>
		/// Lowercase digits, so output such as {0x0A, 0xFF} becomes "0aff".
		/// </summary>
		private static readonly char[] _hexCharacters = "0123456789abcdef".ToCharArray();
		
		/// <summary>
		/// Public and mutable, so a change applies to every caller in the process.
		/// </summary>
		public static char DigitGroupSeparator = ',';
		public static int DigitGroupCount = 3;

		/// <summary>
		/// Parallel to _romanNumerals; both arrays must stay in the same order, largest value
		/// first.
		/// </summary>
		private static readonly int[] _romanNumeralValues =
		{
			1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1
		};

		private static readonly string[] _romanNumerals =
		{
			"M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I"
		};



		/*!
		 * \brief Given an array of bytes, returns a hex encoded string of those bytes.
		 * \param pBytes the array of bytes to encode
		 * \return a hex string containing the characters 0-9a-f of size `2 * pBytes.Length`
		 */
		public static string ToHexString(this byte[] pBytes)
		{
			char[] b = new char[pBytes.Length * 2];
			for (int i = 0; i < pBytes.Length; ++i)
			{
				// High nibble first, then low, giving two characters per byte.
				b[i * 2] = _hexCharacters[(pBytes[i] >> 4) & 0x0f];
				b[i * 2 + 1] = _hexCharacters[(pBytes[i]) & 0x0f];
			}

			return new string(b);
		}

		/*!
		 * \brief Checks whether the given string contains only digits.
		 * \return true if the string is greater than 0 characters in length and each of the characters is numeric, false otherwise.
		 */
		public static bool IsNumeric(this string pString)
		{
			if(string.IsNullOrEmpty(pString))
			{
				return false;
			}
			
			for(int i = 0; i < pString.Length; ++i)
			{
				// Char.IsDigit accepts Unicode decimal digits, not only 0-9.
				if(!Char.IsDigit(pString[i]))
				{
					return false;
				}
			}
			
			return true;
		}

		public static string Base64Encode(this byte[] pBytes)
		{
			return Convert.ToBase64String(pBytes);
		}

		public static byte[] Base64Decode(this string pString)
		{
			// Throws FormatException on input that is not valid Base64.
			return Convert.FromBase64String(pString);
		}
	}

}
