using System.Collections;
using System.IO;
using EVDAFEN;

/// <summary>
/// Reads a language file of one id=text a line (a line with no '=' or more than one is skipped);
/// lines starting with # are comments, text escapes (\n, \t, ...) are unescaped. Ids are kept as written.
/// </summary>
public static class DarkNebulaStringParser
{
	public static Hashtable Parse(string pText)
	{
		Hashtable table = new Hashtable();
		using (StringReader reader = new StringReader(pText))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}

				string[] parts = line.Split('=');
				if (parts.Length == 2)
				{
					table[parts[0]] = parts[1].Unescape();
				}
			}
		}

		return table;
	}
}
