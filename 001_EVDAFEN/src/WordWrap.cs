using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Wraps text at spaces, tabs and hyphens, measuring width in characters.
/// </summary>
public class WordWrap
{
    private static char[] splitChars  = new char[] { ' ', '-', '\t' };
    private const char NewLine = '\n';

    public static string Wrap(string str, int width)
    {
        // Separators are kept as entries: spaces and tabs stand alone, a hyphen stays on its word.
        // E.g. "well-known text" gives "well-", "known", " ", "text".
        string[] words = Explode(str, splitChars);
        int curLineLength = 0;
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            // If adding the new word to the current line would be too long,
            // then put it on a new line (and split it up if it's too long).
            if (curLineLength + word.Length > width)
            {
                // Only move down to a new line if we have text on the current line.
                // Avoids situation where wrapped whitespace causes emptylines in text.
                if (curLineLength > 0)
                {
                    strBuilder.Append(NewLine);
                    curLineLength = 0;
                }
                // If the current word is too big to fit on a line (even on its own),
                // then split the word up.
                while (word.Length > width)
                {
                    // Over-long words are cut into pieces of width - 1 characters, each followed
                    // by a newline. E.g. width 5, "abcdefgh" gives "abcd\nefgh".
                    strBuilder.Append(word.Substring(0, width - 1));
                    word = word.Substring(width - 1);
                    strBuilder.Append(NewLine);
                }
                // Remove leading whitespace from the word so the new line starts flush to the left.
                word = word.TrimStart(new char[0]);
            }
            strBuilder.Append(word);
            curLineLength += word.Length;
        }
        return strBuilder.ToString();
    }

    private static string[] Explode(string str, char[] splitChars)
    {
        List<string> parts = new List<string>();
        int startIndex = 0;
        while (true)
        {
            int index = str.IndexOfAny(splitChars, startIndex);
            if (index == -1)
            {
                // The remainder after the last separator is always added, even if empty, so the
                // result is never an empty array.
                parts.Add(str.Substring(startIndex));
                return parts.ToArray();
            }
            string word = str.Substring(startIndex, index - startIndex);
            char nextChar = str.Substring(index, 1)[0];
            if (Char.IsWhiteSpace(nextChar))
            {
                parts.Add(word);
                parts.Add(nextChar.ToString());
            }
            else
            {
                parts.Add(word + nextChar);
            }
            startIndex = index + 1;
        }
    }
}
