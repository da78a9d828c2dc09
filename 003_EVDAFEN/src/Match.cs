namespace EVDAFEN {

/**
 * Functions for pattern-matching
 */
public static class Match
{
	/**
	 * Match a string against a glob pattern.
	 *
	 * Wildcards other than '*' and '?' are treated as characters to be matched
	 * literally.
	 */
	public static bool Glob(string pPattern, string pMatch) {
		// This shortcut skips the recursion for the common cases "*" and exact equality.
		if (pPattern == "*" || pPattern == pMatch) {
			return true;
		}

		return Glob(pPattern,0,pMatch,0);
	}

	private static bool Glob(string pPattern, int pPatternIdx, string pMatch, int pMatchIdx) {
		// If we've run through the match string; we match iff the pattern
		// only contains wildcards at the end
		if (pMatchIdx >= pMatch.Length) {
			// Only trailing '*' chars can match an empty remainder: "ab*" matches "ab", "ab?" does
			// not.
			return pPatternIdx >= pPattern.Length || (pPattern[pPatternIdx] == '*' && Glob(pPattern, pPatternIdx+1, pMatch, pMatchIdx));
		}

		// Matching rules.  '*' matches any string, '?' matches any single
		// character, everything else matches itself.

		// End of pattern but not match
		if (pPatternIdx >= pPattern.Length) {
			return pMatchIdx >= pMatch.Length;
		}

		// Figure out what char to match
		char chInPattern = pPattern[pPatternIdx];
		if (chInPattern == '*') {
			// Two ways, consume a character or don't.
			return Glob(pPattern, pPatternIdx, pMatch, pMatchIdx+1) || Glob(pPattern, pPatternIdx + 1, pMatch, pMatchIdx);
		

		}

		// Match this character, then the rest
		return (chInPattern == '?' || chInPattern == pMatch[pMatchIdx]) && Glob(pPattern,pPatternIdx+1,pMatch,pMatchIdx+1);
	}
}

}
