using EVDAFEN.JSON;

namespace Quaravel
{
	/// <summary>
	/// The possible results of receipt verification.
	/// </summary>
	public enum ReceiptVerificationResult
	{
		/// <summary>
		/// Error is separate from Failed, so a failed check can be told apart from a verdict that
		/// the receipt is invalid.
		/// </summary>
		Succeeded,
		Failed,
		Error,
	}
}
