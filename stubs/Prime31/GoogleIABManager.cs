// Stands in for Prime31's Google Play in-app billing plugin (GoogleIABManager): the events the
// billing stand-in raises. Like the plugin, they are raised on a later frame (PluginCallbacks).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void RaiseBillingSupported()
	{
		PluginCallbacks.Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> pPurchases, List<GoogleSkuInfo> pSkus)
	{
		PluginCallbacks.Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(pPurchases, pSkus); });
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase pPurchase)
	{
		PluginCallbacks.Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(pPurchase); });
	}

	internal static void RaisePurchaseFailed(string pError)
	{
		PluginCallbacks.Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(pError); });
	}
}
