/*
 * Google Play store service. Initialize loads the product list, subscribes to the GoogleIABManager
 * events and calls GoogleIAB.init. If billing is supported, the inventory is queried; the prices
 * and owned purchases it returns are recorded, and _initAsr completes with true. If billing is
 * unsupported or the query fails, _initAsr completes with false. Only one purchase may be pending
 * at a time; the success and failure events complete it and clear it. Consume calls the store and
 * removes the SKU from the local owned list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quaravel;

namespace EVDAFEN
{
	[Service("Google Play Store", Description = "Google Play in-app purchasing.", AvailablePlatforms = "Android")]
	public class GooglePlayInAppPurchasing : AbstractInAppPurchasingService, IInAppPurchasingService
	{
		[ServiceConfigurable]
		public string APIKey
		{
			set;
			get;
		}

		public Async<bool> Initialize()
		{
			_initAsr = new Async<bool>();

			LoadProductList();

			GoogleIABManager.purchaseSucceededEvent += HandlePurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += HandlePurchaseFailed;

			GoogleIABManager.billingSupportedEvent += HandleBillingSupported;

			// Unsupported billing ends initialization with false.
			GoogleIABManager.billingNotSupportedEvent += (error) =>
			{
				_initAsr.Complete(false);
			};

			// The handlers are attached before init so that the billing events it leads to have a
			// listener.
			GoogleIAB.init(APIKey);

			return _initAsr;
		}

		private void HandlePurchaseSucceeded(GooglePurchase pPurchase)
		{
			// A success event with no pending purchase is only logged.
			if (!HasPendingPurchase)
			{
				Debug.Log("Purchase succeeded unexpectedly");
				return;
			}

			// The field is cleared before Complete runs, so code reacting to the result can start
			// a new purchase without it being rejected as pending.
			var pendingAsr = _pendingPurchaseAsr;
			_pendingPurchaseAsr = null;

			pendingAsr.Complete(new InAppPurchaseResult(InAppPurchaseState.Successful)
			{
				ProductSKU = pPurchase.productId,
				OrderId = pPurchase.orderId
			});
		}

		private void HandlePurchaseFailed(string pError)
		{
			Debug.LogError("Purchase failed: " + pError);
			var pendingAsr = _pendingPurchaseAsr;
			_pendingPurchaseAsr = null;
			// A failure event with no pending purchase completes nothing.
			if (pendingAsr != null)
			{
				pendingAsr.Complete(new InAppPurchaseResult(InAppPurchaseState.Failed));
			}
		}

		private void HandleBillingSupported()
		{
			// Inventory handlers are registered only once billing is known to be supported.
			GoogleIABManager.queryInventorySucceededEvent += HandleQueryInventory;
			GoogleIABManager.queryInventoryFailedEvent += (error) =>
			{
				_initAsr.Complete(false);
			};

			GoogleIAB.queryInventory(ProductSKUs);
		}

		private void HandleQueryInventory(List<GooglePurchase> pPurchases, List<GoogleSkuInfo> pSkus)
		{
			// Store prices are copied onto the matching product records. SKUs the store returns
			// that are not in the local list are only logged.
			foreach (var sku in pSkus)
			{
				var p = GetProductWithSKU(sku.productId);
				if (p != null)
				{
					p.CurrencyCode = sku.priceCurrencyCode;
					p.ReadablePrice = sku.price;
				}
				else
				{
					Debug.LogWarning("Got info about nonexistent SKU " + sku.productId);
				}
			}

			foreach (var purchase in pPurchases)
			{
				//compare with local list
				if (!_ownedProducts.Contains(purchase.productId))
				{
					_ownedProducts.Add(purchase.productId);
					Debug.Log("Product we already own: " + purchase.productId);
				}
			}

			_initAsr.Complete(true);
		}

		private bool HasPendingPurchase
		{
			get
			{
				return _pendingPurchaseAsr != null;
			}
		}

		public Async<InAppPurchaseResult> Purchase(string pSKU)
		{
			// An unknown SKU or an already pending purchase gives an already completed Failed
			// result, and the store is not called.
			if (!HasProductWithSKU(pSKU))
			{
				Debug.LogError(string.Format("No such SKU \"{0}\" (did you forget to add it to the list?)", pSKU));
				return Async.MakePrecompleted(new InAppPurchaseResult(InAppPurchaseState.Failed));
			}

			if (HasPendingPurchase)
			{
				Debug.Log("A purchase is already pending completion");
				return Async.MakePrecompleted(new InAppPurchaseResult(InAppPurchaseState.Failed));
			}

			_pendingPurchaseAsr = new Async<InAppPurchaseResult>();

			GoogleIAB.purchaseProduct(pSKU);

			return _pendingPurchaseAsr;
		}

		public ICollection<string> GetOwnedProducts()
		{
			// The live list is returned, so a later Consume is visible through it.
			return _ownedProducts;
		}

		public void Consume(string pSKU)
		{
			GoogleIAB.consumeProduct(pSKU);
			// The SKU is removed locally right after the store call, whatever the store later
			// reports.
			_ownedProducts.Remove(pSKU);
		}

		public Async RestorePurchases()
		{
			return Async.MakePrecompleted();
		}

		/// <summary>
		/// The explicit interface member forwards to the base class lookup.
		/// </summary>
		string IInAppPurchasingService.GetReadablePrice(string pSKU) { return GetReadablePrice(pSKU); }

		private Async<bool> _initAsr;
		private List<string> _ownedProducts = new List<string>();
		private Async<InAppPurchaseResult> _pendingPurchaseAsr;
	}
}
