using UnityEngine;

namespace Host
{
	/// <summary>
	/// The avatar shop: the vessels of Resources/Avatars as tiles copied from the tile prefab onto a
	/// swipe selector, the shown vessel's name and price, BUY or EQUIP, the balance and the
	/// "HC NEEDED" dialog.
	/// </summary>
	public static class AvatarShopScene
	{
		[Scene("AvatarShop")]
		static void Build()
		{
			Make.Camera("Main Camera");
			GameObject screen = Make.Object("AvatarShopScreen", null);
			ShopParts.Header(screen);
			ShopParts.Balance(screen, false);
			SwipeSelector swiper = Make.Object<SwipeSelector>("Swiper", screen, 0f, 50f);
			GameObject avatars = Make.Object("Avatars", swiper.gameObject);
			BoxCollider touch = Make.Object<BoxCollider>("TouchArea", swiper.gameObject, 0f, 0f, 20f);
			touch.size = new Vector3(320f, 120f, 10f);
			Make.Set(swiper, "_touchCollider", touch);
			Make.Set(swiper, "_movingObject", avatars.transform);
			Make.Text("AvatarName", screen, 0f, -40f);
			GameObject priceInfo = Make.Object("PriceInfo", screen, 0f, -70f);
			Make.Text("Price", priceInfo, 0f, 0f);
			Make.Button<SimpleButton>("PurchaseButton", screen, 0f, -130f);
			Make.Button<SimpleButton>("EquipButton", screen, 0f, -130f);
			Alert alert = ShopParts.Alert(screen);

			AvatarButton tile = Make.Prefab("AvatarTile").AddComponent<AvatarButton>();
			Make.Sprite("AvatarIcon", tile.gameObject, 0f, 0f);
			Make.Sprite("LockedIcon", tile.gameObject, 0f, -30f, "lock");
			Make.Wire(tile);

			AvatarShopScreen shop = screen.AddComponent<AvatarShopScreen>();
			Make.Set(shop, "_avatarButtonPrefab", tile);
			Make.Set(shop, "_alertScreen", alert);
			Make.Set(shop, "_swapSound", new AudioClip { name = "swap", length = 0.3f });
			Make.Wire(shop);
		}
	}
}
