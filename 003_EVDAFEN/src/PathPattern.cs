using System;
using System.IO;

namespace EVDAFEN {
public class PathPattern {
	private string[] _patternPieces;

	public PathPattern(string pPattern) {
		// Split into pieces
		_patternPieces = SplitPath(pPattern,true);
	}

	private string[] SplitPath(string pPath, bool pIsPattern) {
		if (Path.DirectorySeparatorChar != '/') {
			pPath = pPath.Replace(Path.DirectorySeparatorChar, '/');
		}

		if (pIsPattern && pPath[pPath.Length-1] == '/') {
			pPath += "**";
		}

		// Empty pieces are dropped, so "a//b" and "/a/b" both split into {a, b}.
		return pPath.Split('/').FilterRemove(string.IsNullOrEmpty).ToArray();
	}

	/**
	 * Check if a given path matches this pattern.  The platform's directory
	 * separator is normalized to '/' first.
	 */
	public bool Matches(string pPath) {
		return RecursiveCheckMatch(0, SplitPath(pPath,false), 0);
	}

	/**
	 * Convenience method for testing if a pattern matches a given string.
	 */
	public static bool Matches(string pPattern, string pPath) {
		return new PathPattern(pPattern).Matches(pPath);
	}

	private bool RecursiveCheckMatch(int pPatternIdx, string[] pMatch, int pMatchIdx) {

		// Pattern exhausted; matches iff match also has no more after this
		if (pPatternIdx >= _patternPieces.Length) {
			return pMatchIdx >= pMatch.Length;
		}

		// Out of path pieces; only a trailing '**' still matches
		if (pMatchIdx >= pMatch.Length) {
			return pPatternIdx == _patternPieces.Length-1 && _patternPieces[pPatternIdx] == "**";
		}

		// Match **?
		if (_patternPieces[pPatternIdx] == "**") {
			// Yes: consume a piece of path, or don't.
			return RecursiveCheckMatch(pPatternIdx,pMatch,pMatchIdx+1) || RecursiveCheckMatch(pPatternIdx+1,pMatch,pMatchIdx);
		} else {
			// No: match the glob pattern against the path
			return Match.Glob(_patternPieces[pPatternIdx],pMatch[pMatchIdx]) && RecursiveCheckMatch(pPatternIdx+1,pMatch,pMatchIdx+1);
		}
	}
}

}
