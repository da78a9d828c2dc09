// Stands in for Prime31's Google Play in-app billing plugin (GoogleIABManager): the events the
// billing stand-in raises. Like the plugin, they are raised on a later frame, through a kept
// GameObject whose Update hands them on.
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

	private static GoogleIABManager _instance;
	private static List<Action> _pending = new List<Action>();

	private static void Post(Action pRaise)
	{
		if (_instance == null)
		{
			var go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<GoogleIABManager>();
		}
		_pending.Add(pRaise);
	}

	void Update()
	{
		var raising = new List<Action>(_pending);
		_pending.Clear();
		foreach (var raise in raising)
		{
			raise();
		}
	}

	internal static void RaiseBillingSupported()
	{
		Post(() => { if (billingSupportedEvent != null) billingSupportedEvent(); });
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> pPurchases, List<GoogleSkuInfo> pSkus)
	{
		Post(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(pPurchases, pSkus); });
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase pPurchase)
	{
		Post(() => { if (purchaseSucceededEvent != null) purchaseSucceededEvent(pPurchase); });
	}

	internal static void RaisePurchaseFailed(string pError)
	{
		Post(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(pError); });
	}
}
