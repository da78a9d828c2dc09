/*
 * Splits a string into tokens for a hand-written parser: runs of letters, runs of digits, and
 * single punctuation characters, with whitespace skipped between them. Peek reads one token and
 * parks it in _putbackToken, which GetNextToken hands out before touching the reader again. The
 * raw character methods read straight from the underlying StringReader.
 */
using System;
using System.IO;
using System.Text;
namespace Quaravel
{
	internal class TokenStream : IDisposable
	{
		public enum TokenType {
			Identifier,
			Digits,
			Punctuation,
			Whitespace
		}

		public TokenStream(string pText)
		{
			_reader = new StringReader(pText);
		}

		public void Dispose() {
			if (_reader != null) {
				_reader.Dispose();
			}
		}

		public string NearContext { get { return Peek(); } }

		public string Read()
		{
			string token;
			TokenType type;
			if (GetNextToken(out token, out type))
			{
				return token;
			}
			else
			{
				return null;
			}
		}

		public bool TryRead(out string pToken)
		{
			TokenType type;
			return GetNextToken(out pToken, out type);
		}

		public string Peek()
		{
			string token = Read();
			// Only one token can be held; a second Peek returns the same token again, and a null
			// at end of input is not kept, so the next read goes to the reader.
			_putbackToken = token;
			return token;
		}

		public char ReadPunctuationToken()
		{
			SkipWhitespace();
			// ReadToken consumes the token even when its type differs, so a non-punctuation token
			// is lost and '\0' comes back.
			var token = ReadToken(TokenType.Punctuation);
			if (token != null)
			{
				return token[0];
			}
			else
			{
				return '\0';
			}
		}

		public string ReadToken(TokenType pExpectedType)
		{
			string token;
			TokenType type;
			GetNextToken(out token, out type);
			if (type != pExpectedType)
			{
				return null;
			}
			return token;
		}

		public bool ExpectToken(string pToken)
		{
			var token = Read();
			return token == pToken;
		}

		protected bool GetNextToken(out string pToken, out TokenType pType)
		{
			if (!string.IsNullOrEmpty(_putbackToken))
			{
				pToken = _putbackToken;
				// The type is recomputed from the first character; every token holds characters of
				// one type, so this matches the type it was read with.
				pType = GetTokenTypeOfCharacter(_putbackToken[0]);
				_putbackToken = null;
				return true;
			}

			SkipWhitespace();
			if (_isEof)
			{
				pToken = null;
				pType = TokenStream.TokenType.Digits;
				return false;
			}

			char newChar = (char)_reader.Read();
			pType = GetTokenTypeOfCharacter(newChar);

			if (pType == TokenType.Punctuation)
			{
				// always read one at a time
				pToken = newChar.ToString();
				return true;
			}

			_parsingToken.Length = 0;
			_parsingToken.Append(newChar);

			// Extends the token while the next character has the same type, e.g. "abc12," yields
			// "abc", then "12", then ","; underscores count as punctuation.
			while (!_isEof)
			{
				int peek = _reader.Peek();
				if (peek < 0)
				{
					_isEof = true;
					break;
				}
				newChar = (char)peek;
				var newTokenType = GetTokenTypeOfCharacter(newChar);
				if (newTokenType != pType)
				{
					break;
				}
				_parsingToken.Append(newChar);
				_reader.Read();
			}

			pToken = _parsingToken.ToString();
			return true;
		}

		public char ReadSingleCharacter()
		{
			// Bypasses any token held by Peek and does not skip whitespace.
			return (char)_reader.Read();
		}

		public string ReadCharacters(int pCount)
		{
			char[] buffer = new char[pCount];
			_reader.Read(buffer, 0, pCount);
			return new string(buffer);
		}

		protected TokenType GetTokenTypeOfCharacter(char pChar)
		{
			if (char.IsWhiteSpace(pChar)) return TokenType.Whitespace;
			if (char.IsDigit(pChar)) return TokenType.Digits;
			if (char.IsLetter(pChar)) return TokenType.Identifier;
			return TokenType.Punctuation;
		}

		protected void SkipWhitespace()
		{
			while (true)
			{
				int c = _reader.Peek();
				if (c < 0)
				{
					_isEof = true;
					break;
				} else if (!Char.IsWhiteSpace((char)c)) {
					break;
				}
				_reader.Read();
			}
		}

		TextReader _reader;
		StringBuilder _parsingToken = new StringBuilder(1024);
		string _putbackToken;
		bool _isEof = false;
	}
}
