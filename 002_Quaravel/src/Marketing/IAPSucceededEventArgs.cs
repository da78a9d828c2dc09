namespace Quaravel.Marketing
{
    using System;

    /// <summary>
    /// Extended event arguments for the AppleIAPSucceeded event.
    /// </summary>
    internal class AppleIAPSucceededEventArgs : EventArgs
    {
        private bool _isRestore;
        private string _productId;
        private string _appleTransactionId;
        private string _receipt;
        private string _currencyCode;
        private float _price;

        public bool IsRestore { get { return this._isRestore; } }
        public string ProductId { get { return this._productId; } }
        public string AppleTransactionId { get { return this._appleTransactionId; } }
        public string Receipt { get { return this._receipt; } }
        public string CurrencyCode { get { return this._currencyCode; } }
        public float Price { get { return this._price; } }
    }

    /// <summary>
    /// Extended event arguments for the GoogleIAPSucceeded event.
    /// </summary>
    internal class GoogleIAPSucceededEventArgs : EventArgs
    {
        private bool _isRestore;
        private string _productId;
        private string _orderId;
        private string _signature;
        private string _currencyCode;
        private float _price;

        public bool IsRestore { get { return this._isRestore; } }
        public string ProductId { get { return this._productId; } }
        public string OrderId { get { return this._orderId; } }
        public string Signature { get { return this._signature; } }
        public string CurrencyCode { get { return this._currencyCode; } }
        public float Price { get { return this._price; } }
    }
}
