// Stands in for Prime31's Google Play in-app billing plugin (GooglePurchase): a purchase the
// billing stand-in has made.
public class GooglePurchase
{
	public string productId;
	public string orderId;
}
