/*
 * Lazily created singleton that connects the game to the in-app purchase service. InitIAPService
 * starts setting up the service. When setup completes, each owned product that matches an IAP
 * asset is granted, consumables are consumed, and the first successful connection also runs a
 * background restore. Purchases, prices, ownership checks and restores all go through the service
 * once it exists. Catalogue items are loaded from the IAP resource folder on every lookup.
 */
using EVDAFEN;
using EVDAFEN.JSON;
using Quaravel;
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPmanager
{
    static IAPmanager _instance;
    IInAppPurchasingService _iAppService;
    /// <summary>
    /// Stays true until the first successful connection, so the automatic background restore runs
    /// only once.
    /// </summary>
    bool _firstConnect = true;

    // Static singleton property
    public static IAPmanager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IAPmanager();
            }

            return _instance;
        }
    }

    public IInAppPurchasingService AppService
    {
        get { return _iAppService; }
    }

    public void InitIAPService()
    {
        Services.Initialize().Wait(HandleServicesInitialised);
    }

    void HandleServicesInitialised()
    {
        _iAppService = Services.GetService<IInAppPurchasingService>();
        if (_iAppService == null)
        {
            Debug.LogWarning("Failed to initialise InAppPurchasingService");
        }
        else
        {
            var ownedProducts = new List<string>();
            ownedProducts.AddRange(_iAppService.GetOwnedProducts());
            foreach (var productId in ownedProducts)
            {
                var iapItem = GetIAP(productId);
                if (iapItem != null)
                    iapItem.GiveItem();
                // A consumable that is still owned is granted here and then released from
                // ownership. A non-consumable is only granted.
                if (iapItem != null && iapItem.IsConsumable)
                {
                    _iAppService.Consume(productId);
                }
            }

            if (_firstConnect)
            {
                RestorePurchases(true);
            }

            _firstConnect = false;
        }
    }
        
    public Async<InAppPurchaseResult> Purchase(IAPItem pItem)
    {
        // With no service, this starts initialisation and fails at once with Failed. The
        // caller has to retry once the service is up.
        if (_iAppService == null)
        {
            InitIAPService();
            return Async<InAppPurchaseResult>.MakePrecompleted(new InAppPurchaseResult(InAppPurchaseState.Failed));
        }

        // wrap the purchase result to consume anything thay is consumable
        return _iAppService.Purchase(pItem.ID).Then((pInAppPurchaseResult) =>
        {
            // Only successful purchases of consumables are consumed. The result is passed on
            // unchanged, and granting the item is left to the caller.
            if (pInAppPurchaseResult.State == InAppPurchaseState.Successful && pItem.IsConsumable)
            {
                _iAppService.Consume(pItem.ID);
            }
                
            return pInAppPurchaseResult;
        });
    }

    public string GetPrice(string pID)
    {
        if (_iAppService != null)
        {
            var readablePrice = _iAppService.GetReadablePrice(pID);

            if (!string.IsNullOrEmpty(readablePrice))
            {
                var str = readablePrice;
                // Keeps only printable ASCII, codes 32 to 126, so a price such as "€1,99" becomes
                // "1,99".
                return new string(str.FilterRemove(IsntASCIIChar).ToArray());
            }

            // An empty string means there is no service or no price is known for that ID.
            return string.Empty;
        }

        return string.Empty;
    }
        
    public void RestorePurchases(bool pBackground = false)
    {
        if (_iAppService == null)
        {
            // With no service, the loading popup is told to fail, even for a background restore.
            IAPLoadingPopup.Fail();
            return;
        }

        if (!pBackground)
            IAPLoadingPopup.Show("RESTORING PURCHASES".Localize());

        _iAppService.RestorePurchases().Wait(
            () => 
            {
                // Once the service has finished restoring, the owned products are matched against
                // the IAP assets and granted, and then the popup is hidden.
                RestoreOwnedProducts();
                return;
            }
        );
    }

    public bool OwnProduct(string pKey)
    {
        var hasProduct = false;

        if (_iAppService != null)
        {
            hasProduct = _iAppService.GetOwnedProducts().Contains(pKey);
        }
            
        return hasProduct;
    }

    void RestoreOwnedProducts()
    {
        Debug.Log("restoring products. There are " + _iAppService.GetOwnedProducts().Count + " products");
        foreach (var ownedProduct in _iAppService.GetOwnedProducts())
        {
            Debug.Log("Found owned product " + ownedProduct);
            // The IAP folder is reloaded for each owned product, so the cost grows with the number
            // owned times the catalogue size.
            foreach (var item in GetIAPItems())
            {
                if (item.ID == ownedProduct)
                {
                    Debug.Log("Found matching item and will award this to player " + item.ID);
                    item.GiveItem();
                }
            }
        }

        IAPLoadingPopup.HidePopup();
    }
        
    public IAPItem GetIAP(string pSKU)
    {
        // Null when no asset has that ID.
        return GetIAPItems().Find(p => p.ID == pSKU);
    }

    public List<IAPItem> GetIAPItems()
    {
        var items = Resources.LoadAll("IAP");
        var jsonItems = new List<IAPItem>();
        foreach (var item in items)
        {
            jsonItems.Add((IAPItem) item);
        }

        return jsonItems;
    }

    static bool IsntASCIIChar(char c)
    {
        return c < ' ' || c >= 127;
    }
}
