using UnityEngine;

namespace Host
{
	/// <summary>
	/// The booster shop: the booster chosen on the selection screen, its price and BUY, the balance,
	/// and the dialog that offers the IAP shop when the balance is too low.
	/// </summary>
	public static class BoosterShopScene
	{
		[Scene("BoosterShop")]
		static void Build()
		{
			Make.Camera("Main Camera");
			GameObject screen = Make.Object("BoosterShopScreen", null);
			ShopParts.Header(screen);
			ShopParts.Balance(screen, false);
			Make.Sprite("Icon", screen, 0f, 80f);
			Make.Text("Name", screen, 0f, 40f);
			Make.Text("Description", screen, 0f, 10f);
			Make.Text("Price", screen, 0f, -20f);
			Make.Button<SimpleButton>("PurchaseButton", screen, 0f, -130f);
			Alert alert = ShopParts.Alert(screen);
			BoosterShopScreen shop = screen.AddComponent<BoosterShopScreen>();
			Make.Set(shop, "_alertScreen", alert);
			Make.Wire(shop);
		}
	}
}
