// Stands in for the ArabicSupport plugin (ArabicFixer). It does the part the callers rely on for
// rendering right-to-left text on a left-to-right renderer: each line is put in visual order
// (characters reversed, runs of digits and Latin letters kept left to right), harakat kept (the
// only caller asks for them), and digits become Arabic-Indic ones on request. Letters are not
// reshaped into their joined forms.
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string pString, bool pShowTashkeel, bool pUseHinduNumbers)
		{
			if (string.IsNullOrEmpty(pString))
			{
				return pString;
			}
			var lines = pString.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = ToVisualOrder(lines[i], pUseHinduNumbers);
			}
			return string.Join("\n", lines);
		}

		private static bool IsLeftToRight(char pChar)
		{
			return (pChar >= '0' && pChar <= '9') || (pChar < 0x0250 && char.IsLetter(pChar));
		}

		private static string ToVisualOrder(string pLine, bool pUseHinduNumbers)
		{
			var result = new StringBuilder(pLine.Length);
			int end = pLine.Length;
			while (end > 0)
			{
				if (IsLeftToRight(pLine[end - 1]))
				{
					int start = end - 1;
					while (start > 0 && IsLeftToRight(pLine[start - 1]))
					{
						start--;
					}
					for (int i = start; i < end; i++)
					{
						char c = pLine[i];
						result.Append(pUseHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + 0x0660) : c);
					}
					end = start;
				}
				else
				{
					result.Append(pLine[--end]);
				}
			}
			return result.ToString();
		}
	}
}
