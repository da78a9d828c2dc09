/*
 * Holds the inputs of one in-app purchase reconciliation attempt, with one class for Apple
 * receipts and one for Google purchase data. Each class copies its constructor arguments into
 * private fields. The constructors are internal, so only code in this assembly can create an
 * attempt.
 */
using EVDAFEN.JSON;

namespace Quaravel
{
	public class ReconcileAppleIAPProductAttempt
	{
		private ReceiptVerificationResult _result;
		private string _productId;
		private string _receipt;
		private string _currencyCode;
		private string _appleTransactionId;
		private float _price;
		private bool _isRestore;

		/// <summary>
		/// Takes the receipt text and the Apple transaction id, together with the price, currency
		/// code and restore flag.
		/// </summary>
		internal ReconcileAppleIAPProductAttempt(ReceiptVerificationResult pResult, string pProductID, string pReceipt, string pCurrencyCode, string pAppleTransactionID, float pPrice, bool pIsRestore)
		{
			_result = pResult;
			_productId = pProductID;
			_receipt = pReceipt;
			_currencyCode = pCurrencyCode;
			_appleTransactionId = pAppleTransactionID;
			_price = pPrice;
			_isRestore = pIsRestore;
		}
	}

	public class ReconcileGoogleIAPProductAttempt
	{
		private ReceiptVerificationResult _result;
		private string _JSONData;
		private string _signature;
		private string _googleBillingVersion;
		private string _currencyCode;
		private float _price;
		private bool _isRestore;

		/// <summary>
		/// Takes the Google purchase JSON, its signature and the billing version string instead of
		/// an Apple receipt.
		/// </summary>
		internal ReconcileGoogleIAPProductAttempt(ReceiptVerificationResult pResult, string pJSONData, string pSignature, string pGoogleBillingVersion, string pCurrencyCode, float pPrice, bool pIsRestore)
		{
			_result = pResult;
			_JSONData = pJSONData;
			_signature = pSignature;
			_googleBillingVersion = pGoogleBillingVersion;
			_currencyCode = pCurrencyCode;
			_price = pPrice;
			_isRestore = pIsRestore;
		}
	}
}
