namespace Quaravel
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Quaravel.DeltaDNA;
	using Quaravel.Marketing;

    /// <summary>
    /// Manages all payments related functionality for the SoldeNo API.
    /// </summary>
    /// <remarks>
    /// To purchase products with virtual currency, first list the products sold in this application, get the balance
    /// of the user, and purchase a product made available by this application. To purchase products with real currency,
    /// Connect supports Google IAB v3, and Apple IAP, as described below.
    /// To purchase products via Google IAB v3, Android Studio opens INTENTs to purchase products. See ConnectGoogleIAB.java
    /// for an example implementation of Google IAB v3. Basic installation guidelines for ConnectGoogleIAB.java are listed below.
    /// This only needs to be done once for the application, and should not be changed per version:
    ///     1. Copy ConnectGoogleIAB.java and any dependencies into your project from the
    ///        Google IAB v3 Sample application. Update the Package Name to your application.
    ///     2. Add a Base-64 Google encoded Public key to your application, and update 
    ///        the Public key as a class variable in onCreate (members.GOOGLE_PUBLIC_KEY),
    ///        do not hardcode the key, as it can be stolen via hack attacks.
    ///         2a. TO get the public key from Google Play:
    ///              1. Log into your developer account in the Play Developer Console.
    ///              2. Select the Settings tab and click Licensing & in-app billing.
    ///              3. Copy the public key from the Your license key for this application section.
    ///     3. [Optional] Take a javadoc of the packages:
    ///         com.android.vending.billing
    ///         com.android.vending.billing.IInAppBillingService.stub
    ///         myPackage
    ///     4. In the android manifest add:
		/// 	<activity android:name="myPackage.ConnectGoogleIAB" android:configChanges="orientation|screenSize" android:theme="@android:style/Theme.Translucent" />
    /// </remarks>
    public class PaymentManager
    {
        #region Fields

        /// <summary>
        /// The Connect framework.
        /// </summary>
        private Connect _connect;

        /// <summary>
        /// The payment backend.
        /// </summary>
        private IPaymentBackend _paymentBackend;

        /// <summary>
        /// The unreconciled Google In-App Purchases.
        /// </summary>
        private List<ReconcileGoogleIAPProductAttempt> _unreconciledGoogleIAPProducts = new List<ReconcileGoogleIAPProductAttempt>();

        /// <summary>
        /// The unreconciled Apple In-App Purchases.
        /// </summary>
        private List<ReconcileAppleIAPProductAttempt> _unreconciledAppleIAPProducts = new List<ReconcileAppleIAPProductAttempt>();
        
        /// <summary>
        /// The cache for payment products.
        /// </summary>
        private Cache<List<Product>> _productCache = new Cache<List<Product>>();

        /// <summary>
        /// Held for use by this manager; the constructor does not subscribe it to anything.
        /// </summary>
        private MarketingEventDispatcher _marketingDispatcher;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentManager"/> class.
        /// </summary>
        /// <param name="pConnect">The Connect framework.</param>
        /// <param name="pPaymentBackend">The payment backend to use.</param>
        internal PaymentManager(Connect pConnect, IPaymentBackend pPaymentBackend, MarketingEventDispatcher pMarketingDispatcher)
        {
            this._connect = pConnect;
            this._paymentBackend = pPaymentBackend;
            this._marketingDispatcher = pMarketingDispatcher;
            
            // Purchases saved on the device are reloaded at construction, so they are waiting
            // before any new purchase is made.
            LoadUnreconciledPayments();
        }
        #endregion

        #region Constants
        
        /// <summary>
        /// Storage key fore storing a byte array of unreconciled Google In-App Purchases.
        /// </summary>
        private const string UnreconciledGoogleIAPPaymentsStorageKey = "UnreconciledGoogleIAPPayments";
        
        /// <summary>
        /// Storage key for an array of unreconciled Apple In-App Purchases.
        /// </summary>
        private const string UnreconciledAppleIAPPaymentsStorageKey = "UnreconciledAppleIAPPayments";

        /// <summary>
        /// The product cache lifespan in hours.
        /// </summary>
        private const double ProductCacheLifespanInHours = 24d;
        #endregion
        
        #region Methods

        /// <summary>
        /// Loads the unreconciled payments from storage.
        /// </summary>
        private void LoadUnreconciledPayments()
        {
            // Clearing first makes a reload replace the list instead of adding duplicate entries.
            this._unreconciledGoogleIAPProducts.Clear();

            if (this._connect.UserData.Storage.Has(UnreconciledGoogleIAPPaymentsStorageKey) == true)
            {
                // The stored layout is an Int32 count followed by one record per purchase: sku,
                // productId, receipt, price as Single, signature, and isRestore. The writer must
                // keep this exact order.
                using (var memoryStream = new MemoryStream(this._connect.UserData.Storage.GetBytes(UnreconciledGoogleIAPPaymentsStorageKey)))
                using (var reader = new BinaryReader(memoryStream))
                {
                    // A count of zero or less gives an empty list; data shorter than the count
                    // makes BinaryReader throw EndOfStreamException.
                    int size = reader.ReadInt32();

                    while (size-- > 0)
                    {
                        var sku = reader.ReadString();
                        var productId = reader.ReadString();
                        var iapReceipt = reader.ReadString();
                        var googlePrice = reader.ReadSingle();
                        var iapSignature = reader.ReadString();
                        var isRestore = reader.ReadBoolean();
                        // Every reloaded purchase starts as Error, so it is treated as not yet
                        // verified.
                        var iAP  = new ReconcileGoogleIAPProductAttempt(ReceiptVerificationResult.Error, iapReceipt, iapSignature, productId, sku, googlePrice, isRestore);
                        this._unreconciledGoogleIAPProducts.Add(iAP);
                    }
                }
            }

            this._unreconciledAppleIAPProducts.Clear();

            if (this._connect.UserData.Storage.Has(UnreconciledAppleIAPPaymentsStorageKey) == true)
            {
                using (var memoryStream = new MemoryStream(this._connect.UserData.Storage.GetBytes(UnreconciledAppleIAPPaymentsStorageKey)))
                using (var reader = new BinaryReader(memoryStream))
                {
                    // This count prefixes the Apple records in the same way as the Google list.
                    int size = reader.ReadInt32();

                    while (size-- > 0)
                    {
                        // Apple records are stored in a different order from Google: sku,
                        // productId, price, receipt, transactionId, isRestore. The price comes
                        // before the receipt here.
                        var sku = reader.ReadString();
                        var productId = reader.ReadString();
                        var applePrice = reader.ReadSingle();
                        var iapReceipt = reader.ReadString();
                        var transactionId = reader.ReadString();
                        var isRestore = reader.ReadBoolean();
                        var iAP = new ReconcileAppleIAPProductAttempt(ReceiptVerificationResult.Error, iapReceipt, transactionId, productId, sku, applePrice, isRestore);
                        this._unreconciledAppleIAPProducts.Add(iAP);
                    }
                }
            }
        }
        #endregion
    }
}
