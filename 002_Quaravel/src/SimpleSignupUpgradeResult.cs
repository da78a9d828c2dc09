/*
 * Outcome of upgrading a simple-signup account: succeeded, failed or cancelled.
 */
using UnityEngine;

namespace Quaravel
{
	public enum SimpleSignupUpgradeResult {
		Succeeded,
		Failed,
		Cancelled
	}
}
