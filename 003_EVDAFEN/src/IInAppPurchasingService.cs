using System.Collections.Generic;
using Quaravel;

namespace EVDAFEN
{
	/// <summary>
	/// Outcome of a purchase request, carried in InAppPurchaseResult.State.
	/// </summary>
	public enum InAppPurchaseState
	{
		Successful,
		Failed,
		Cancelled
	}

	/// <summary>
	/// ProductSKU and OrderId are only set on a successful purchase and are null otherwise.
	/// </summary>
	public class InAppPurchaseResult
	{
		public InAppPurchaseState State;
		public string ProductSKU;
		public string OrderId;

		public InAppPurchaseResult(InAppPurchaseState pState)
		{
			State = pState;
		}
	}

	public interface IInAppPurchasingService : IService
	{
		/// Resource path (relative to "Resources") to a file containing product SKUs
		/// that should be allowed to be purchased.
		string ProductListResourcePath
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the price in local currency (such as "$3.99" or "¥129").
		/// </summary>
		/// <returns>string of price, empty if it cannot be retrieved</returns>
		/// <param name="pSKU">Pskuid.</param>
		string GetReadablePrice(string pSKU);

		/// <summary>
		/// The result tells whether the store is usable. Prices and purchases depend on it
		/// completing true.
		/// </summary>
		Async<bool> Initialize();

		/// <summary>
		/// At most one purchase may be pending at a time; an extra request completes at once as
		/// Failed.
		/// </summary>
		Async<InAppPurchaseResult> Purchase(string pSKU);
		ICollection<string> GetOwnedProducts();
		void Consume(string pSKU);

		Async RestorePurchases();
	}
}
