namespace Quaravel.Marketing
{
    using System;

    /// <summary>
    /// Extended event arguments for the AppleIAPSucceeded event.
    /// </summary>
    internal class AppleIAPSucceededEventArgs : EventArgs
    {
        public bool IsRestore { get; }
        public string ProductId { get; }
        public string AppleTransactionId { get; }
        public string Receipt { get; }
        public string CurrencyCode { get; }
        public float Price { get; }
    }

    /// <summary>
    /// Extended event arguments for the GoogleIAPSucceeded event.
    /// </summary>
    internal class GoogleIAPSucceededEventArgs : EventArgs
    {
        public bool IsRestore { get; }
        public string ProductId { get; }
        public string OrderId { get; }
        public string Signature { get; }
        public string CurrencyCode { get; }
        public float Price { get; }
    }
}
