// Stands in for Prime31's Google Play in-app billing plugin (GoogleIAB). Nothing is charged: a
// purchase fails as unpaid unless a test has set TestPaysPurchases. Prices come from the text
// resource "ProductPrices" ("SKU CURRENCYCODE PRICE" per line, beside the product list); owned
// purchases are kept while the process runs, until TestPaysPurchases is set back to false.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	private const string PricesResourcePath = "ProductPrices";

	/// <summary>
	/// Only a test's own code sets this; with it a purchase of a listed product succeeds. Setting it
	/// back to false drops what was bought, so no later test owns it unpaid.
	/// </summary>
	public static bool TestPaysPurchases
	{
		get { return _testPaysPurchases; }
		set
		{
			_testPaysPurchases = value;
			if (!value)
			{
				_owned.Clear();
			}
		}
	}

	private static bool _testPaysPurchases;

	private static List<GooglePurchase> _owned = new List<GooglePurchase>();
	private static int _orderCount;

	public static void init(string pPublicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void queryInventory(string[] pSkus)
	{
		var prices = LoadPrices();
		var skus = new List<GoogleSkuInfo>();
		foreach (var sku in pSkus)
		{
			if (prices.ContainsKey(sku))
			{
				skus.Add(prices[sku]);
			}
		}
		var owned = _owned.FindAll(p => Array.IndexOf(pSkus, p.productId) >= 0);
		GoogleIABManager.RaiseQueryInventorySucceeded(owned, skus);
	}

	public static void purchaseProduct(string pSku)
	{
		if (!LoadPrices().ContainsKey(pSku))
		{
			GoogleIABManager.RaisePurchaseFailed("Item unavailable: " + pSku);
		}
		else if (_owned.Exists(p => p.productId == pSku))
		{
			GoogleIABManager.RaisePurchaseFailed("Item already owned: " + pSku);
		}
		else if (!TestPaysPurchases)
		{
			GoogleIABManager.RaisePurchaseFailed("Payment declined: " + pSku + " was not paid");
		}
		else
		{
			var purchase = new GooglePurchase { productId = pSku, orderId = "order." + (++_orderCount) };
			_owned.Add(purchase);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}
	}

	public static void consumeProduct(string pSku)
	{
		_owned.RemoveAll(p => p.productId == pSku);
	}

	private static Dictionary<string, GoogleSkuInfo> LoadPrices()
	{
		var prices = new Dictionary<string, GoogleSkuInfo>();
		var asset = Resources.Load(PricesResourcePath, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("GoogleIAB: no " + PricesResourcePath + " resource, so no product has a price");
			return prices;
		}
		foreach (var line in asset.text.Split('\n'))
		{
			var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 3)
			{
				prices[parts[0]] = new GoogleSkuInfo { productId = parts[0], priceCurrencyCode = parts[1], price = parts[2] };
			}
		}
		return prices;
	}
}
