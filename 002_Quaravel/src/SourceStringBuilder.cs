using System;
using System.Text;

namespace Quaravel
{
	/*!
		 * \brief Utility class used to build strings. Used instead of simply using StringBuilder directly to allow for
		 * automatic indenting of lines based on current indent level to give nice output.
		 */
	internal class SourceStringBuilder
	{
		private const char IndentCharacter = '\t';
		private StringBuilder _builder = new StringBuilder();
		private int _indentLevel = 0;
		/// <summary>
		/// Indents are deferred so blank lines and trailing newlines get no stray tabs.
		/// </summary>
		private int _pendingIndents = 0;	// Indents are written before the first non whitespace after a line ending.

		public SourceStringBuilder ()
		{
		}
		
		public SourceStringBuilder Indent()
		{
			++_indentLevel;
			// Raising the level also raises any deferred indent, so text after an Indent on the
			// same line is indented.
			if(_pendingIndents < _indentLevel)
			{
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		public SourceStringBuilder Unindent()
		{
			--_indentLevel;
			// Lowering the level caps the deferred indent, so an Unindent right after a newline
			// takes effect.
			if(_pendingIndents > _indentLevel)
			{
				_pendingIndents = _indentLevel;
			}

			return this;
		}
		
		
		private void AppendPendingIndents()
		{
			// Leaves _pendingIndents at -1; every path that sets it again assigns the indent
			// level.
			while(_pendingIndents-- > 0)
			{
				_builder.Append(IndentCharacter);
			}
		}
		
		/*!
		 * \brief Appends a newline, also automatically ensuring that indentation to the current indent level is added
		 * before the next input if required.
		 */
		public SourceStringBuilder AppendLine()
		{
			// Make sure that we have the correct prior indent.
			AppendPendingIndents();
			
			// INSERT text
			_builder.AppendLine();
			
			// Set the pending indents to the current level. We insert the required indents before the next non 
			// whitespace character is output.
			_pendingIndents = _indentLevel;
			
			return this;
		}
		
		public SourceStringBuilder Append(string txt)
		{
			// Make sure that we have the correct prior indent.
			AppendPendingIndents();
			
			// Only do something if there's actually text.
			if(!string.IsNullOrEmpty(txt))
			{
				// INSERT text
				_builder.Append(txt);
				
				// See if we have a newline in the contents and if so reset the pending indent.
				if(txt.IndexOf('\n') >= 0)
				{
					// Any newline inside the text, not only a trailing one, makes the next output
					// start indented; the text itself is not re-indented.
					_pendingIndents = _indentLevel;
				}
			}
			
			return this;
		}
		
		public SourceStringBuilder Append(char c)
		{
			// Make sure that we have the correct prior indent.
			AppendPendingIndents();
			
			_builder.Append(c);
			
			// If we have a newline, reset the pending indent.
			if(c == '\n')
			{
				_pendingIndents = _indentLevel;
			}
			
			return this;
		}
		
		public SourceStringBuilder Append(double txt)
		{
			AppendPendingIndents();
			_builder.Append (txt);
			return this;
		}
		
		public SourceStringBuilder AppendFormat(string txt, object arg0)
		{
			AppendPendingIndents();
			_builder.AppendFormat(txt, arg0);
			// Only the format string is checked for newlines; newlines inside arg0 do not reset
			// the indent.
			if(txt.IndexOf('\n') >= 0)
			{
				_pendingIndents = _indentLevel;
			}
			return this;
		}
		
		public override string ToString ()
		{
			return _builder.ToString ();
		}
	}
}
