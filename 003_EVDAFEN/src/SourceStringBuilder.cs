using System;
using System.Globalization;
using System.Text;

namespace EVDAFEN
{
	/// <summary>
	// Builder class for creating source code. Indents are automatically kept track of.
	/// </summary>
	public class SourceStringBuilder
	{
		private const char IndentCharacter = '\t';
		
		private StringBuilder _builder = new StringBuilder();
		private int _indentLevel = 0;
		/// <summary>
		/// This counts the indent characters still owed before the next text on the current line.
		/// It is raised by Indent only while nothing has been written on that line.
		/// </summary>
		private int _pendingIndents = 0;
		
		public SourceStringBuilder Indent() {
			_indentLevel++;
			if (_pendingIndents >= 0 && _pendingIndents < _indentLevel) {
				_pendingIndents = _indentLevel;
			}
			return this;
		}
		
		public SourceStringBuilder Unindent() {
			_indentLevel--;
			// Unindent before writing on a fresh line lowers that line's pending indent, so
			// CloseBlock puts "}" at the outer level.
			if (_pendingIndents > _indentLevel) {
				_pendingIndents = _indentLevel;
			}
			return this;
		}
		
		public SourceStringBuilder OpenBlock() {
			// The brace is appended to the current line, so call this after writing a header
			// without a newline.
			return AppendLine (" {").Indent ();
		}
		
		public SourceStringBuilder CloseBlock() {
			return Unindent().AppendLine ("}");
		}
		
		private void AppendPendingIndents() {
			// This leaves the counter at -1 after the loop, marking the line as written on, until
			// a newline resets it.
			while (_pendingIndents-- > 0) {
				_builder.Append (IndentCharacter);
			}
		}
		
		public SourceStringBuilder AppendLine() {
			AppendPendingIndents ();
			_builder.AppendLine ();
			_pendingIndents = _indentLevel;
			return this;
		}
		
		public SourceStringBuilder AppendLine(string line) {
			AppendPendingIndents ();
			_builder.AppendLine (line);
			_pendingIndents = _indentLevel;
			return this;
		}
		
		public SourceStringBuilder Append(string txt) {
			// Text after a newline is appended as a line of its own, so it is indented too.
			int newline = txt == null ? -1 : txt.IndexOf ('\n');
			if (newline >= 0 && newline < txt.Length - 1) {
				return Append (txt.Substring (0, newline + 1)).Append (txt.Substring (newline + 1));
			}
			AppendPendingIndents ();
			if (!string.IsNullOrEmpty (txt)) {
				_builder.Append (txt);
				// After text that ends with a newline, indentation is re-armed for the next line.
				if (txt.IndexOf ('\n') >= 0) {
					_pendingIndents = _indentLevel;
				}
			}
			return this;
		}

		public SourceStringBuilder Append(char c)
		{
			AppendPendingIndents ();
			_builder.Append (c);
			if ('\n' == c) {
				_pendingIndents = _indentLevel;
			}
			return this;
		}

		public SourceStringBuilder Append(int txt)
		{
			AppendPendingIndents ();
			_builder.Append (txt);
			return this;
		}
		
		public SourceStringBuilder Append(double txt)
		{
			AppendPendingIndents ();
			_builder.Append (txt.ToString (CultureInfo.InvariantCulture));
			return this;
		}
		
		public SourceStringBuilder AppendFormat(string txt, params object[] args)
		{
			AppendPendingIndents ();
			_builder.AppendFormat (txt, args);
			if (txt.IndexOf ('\n') >= 0) {
				_pendingIndents = _indentLevel;
			}
			return this;
		}
		
		public SourceStringBuilder AppendFormat(string txt, object arg0)
		{
			AppendPendingIndents();
			_builder.AppendFormat (txt, arg0);
			if (txt.IndexOf ('\n') >= 0) {
				_pendingIndents = _indentLevel;
			}
			return this;
		}

		public override string ToString()
		{
			return _builder.ToString();
		}
	}
}
