/*
 * Keeps a list of product records read from a text resource holding one SKU per line, and lets
 * store subclasses look records up by SKU and fill in their price data. LoadProductList must run
 * before any lookup finds anything. Until a subclass sets a price, GetReadablePrice returns null
 * for a known SKU and an empty string for an unknown one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	public abstract class AbstractInAppPurchasingService
	{
		protected AbstractInAppPurchasingService()
		{
		}

		[ServiceConfigurable]
		public string ProductListResourcePath
		{
			get;
			set;
		}

		protected string[] ProductSKUs
		{
			get
			{
				return _knownProducts.Map(p => p.SKU).ToArray();
			}
		}

		protected bool HasProductWithSKU(string pSKU)
		{
			return _knownProducts.Any(p => p.SKU == pSKU);
		}

		protected ProductInfo GetProductWithSKU(string pSKU)
		{
			return _knownProducts.Find(p => p.SKU == pSKU);
		}

		/// <summary>
		/// Gets the price in local currency (such as "$3.99" or "¥129").
		/// </summary>
		/// <returns>string of price, empty if it cannot be retrieved</returns>
		/// <param name="pSKU">Pskuid.</param>
		public string GetReadablePrice(string pSKU)
		{
			var result = string.Empty;
			// List.Find returns null when nothing matches, which selects the logging branch.
			var product = _knownProducts.Find(p => p.SKU == pSKU);
			if (product != null)
			{
				result = product.ReadablePrice;
			}
			else
			{
				Debug.Log("Found no product with SKU " + pSKU);
			}
			return result;
		}

		protected void LoadProductList()
		{
			// Clearing first makes a reload replace the list rather than append to it.
			_knownProducts.Clear();

			var asset = Resources.Load(ProductListResourcePath, typeof(TextAsset)) as TextAsset;
			if (asset != null)
			{
				// Lines are trimmed and empty ones are dropped, so a line such as "gems_100\r"
				// becomes "gems_100" and blank lines add no product.
				var skus = asset.text.Split('\n').Map(s => s.Trim()).FilterRemove(string.IsNullOrEmpty);
				foreach (var sku in skus)
				{
					_knownProducts.Add(new ProductInfo
					{
						SKU = sku
					});
				}
			}
			else
			{
				Debug.LogWarning("No product list could be loaded; making in-app purchases will not be possible");
			}
		}

		/// <summary>
		/// Only SKU is set at load time; CurrencyCode and ReadablePrice stay null until a subclass
		/// copies store data in.
		/// </summary>
		protected class ProductInfo
		{
			public string SKU;
			public string CurrencyCode;
			public string ReadablePrice;
		}

		private List<ProductInfo> _knownProducts = new List<ProductInfo>();
	}
}
