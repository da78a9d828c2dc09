using System;

namespace Quaravel
{
	/// <summary>
	/// This is a simple structure used to represent a version number
	/// </summary>
	/// <description>
	/// The version number is assumed to be a major release number
	/// a minor release number, and a revision number, which is an
	/// integer in a string. The expectation is that revision numbers
	/// will either be "999" with no alphabetical prefix, "r999" (for
	/// a release candidate), or "final".
	/// </description>
	public struct VersionNumber
	{
		private int _major;
		private int _minor;
		private string _revision;

		/// <summary>
		/// Constructor, allows specification of the various version parts.
		/// Deprecated - kept in for backwards compatibility.
		/// </summary>
		/// <param name="pMajor">Major version number. Missing parts are padded with 0.</param>
		/// <param name="pMinor">Minor.</param>
		/// <param name="pRevision">Revision , an integer, optionally with an alphabetical prefix.</param>
		public VersionNumber(int pMajor, int pMinor, string pRevision)
		{
			_major = pMajor;
			_minor = pMinor;
			_revision = pRevision;
		}

		public int Major { get { return _major; } }
		public int Minor { get { return _minor; } }

		/// <summary>
		/// Maps the revision to a comparable number: empty gives -1, "final" gives int.MaxValue,
		/// "rN" gives N+1 (e.g. "r4" gives 5) and a bad "r" value gives 0. A plain number gives
		/// itself, or 0 if it cannot be parsed.
		/// </summary>
		internal int GetRevisionNumber()
		{
			if (String.IsNullOrEmpty(_revision)) return -1;

			int number = 0;
			if (_revision.Trim () == "final") {
				return int.MaxValue;
			} else if (_revision.Trim ().ToLower ().StartsWith ("r")) {
				string revision = _revision.Trim ().Substring (1);
				if (int.TryParse (revision, out number)) {
					return number + 1;
				} else {
					return 0;
				}
			} else {
				int.TryParse (_revision, out number);
				return number;
			}
		}

		public override bool Equals (object obj)
		{
			if (obj is VersionNumber) {
				VersionNumber ver = (VersionNumber)obj;

				// Compares mapped revision numbers, so "final" equals no "rN".
				if (!Major.Equals (ver.Major) 
					|| !Minor.Equals (ver.Minor)
					|| !GetRevisionNumber().Equals (ver.GetRevisionNumber())) {
					return false;
				} else {
					return true;
				}
			} else {
				return false;
			}
		}

		public override int GetHashCode ()
		{
			// XOR of the parts, matching Equals. Versions with the same parts in another order,
			// e.g. 1.2 and 2.1, share a hash.
			return Major ^ Minor ^ GetRevisionNumber();
		}

		public override string ToString()
		{
			string ver = Major.ToString();
			// A negative minor leaves only the major. A revision that maps to -1 prints only
			// major.minor.
			if (Minor >= 0) {
				ver += "." + Minor.ToString();
				if (GetRevisionNumber() >= 0) {
					ver += "." + _revision;
				}
			}
			return ver;
		}
	}
}
