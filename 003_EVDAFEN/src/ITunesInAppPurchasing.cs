/*
 * Placeholder store service. Initialize reports false, Purchase always fails, no products are
 * owned and Consume does nothing. The product list is never loaded here, so GetReadablePrice
 * returns an empty string and logs the unknown SKU.
 */
using System.Collections.Generic;
using Quaravel;

namespace EVDAFEN
{
	[Service("iTunes App Store", Description = "iTunes App Store in-app purchasing.", AvailablePlatforms = "iPhone")]
	public class ITunesInAppPurchasing : AbstractInAppPurchasingService, IInAppPurchasingService
	{
		public Async<bool> Initialize()
		{
			return Async<bool>.MakePrecompleted(false);
		}
		
		public Async<InAppPurchaseResult> Purchase(string pSKU)
		{
			return Async.MakePrecompleted(new InAppPurchaseResult(InAppPurchaseState.Failed));
		}
		
		public ICollection<string> GetOwnedProducts()
		{
			return new List<string>();
		}
		
		public void Consume(string pSKU)
		{
		}

		public Async RestorePurchases()
		{
			return Async.MakePrecompleted();
		}

		string IInAppPurchasingService.GetReadablePrice(string pSKU) { return GetReadablePrice(pSKU); }
	}
}
