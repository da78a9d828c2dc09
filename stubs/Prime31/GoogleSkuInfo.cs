// Stands in for Prime31's Google Play in-app billing plugin (GoogleSkuInfo): a product's price as
// the billing stand-in reports it.
public class GoogleSkuInfo
{
	public string productId;
	public string priceCurrencyCode;
	public string price;
}
