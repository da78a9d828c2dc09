using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The IAP shop: one row per IAP item of Resources/IAP (name, description, the billing price and
	/// BUY), the balance with the particles a currency purchase plays, and the unlock-all effect.
	/// </summary>
	public static class IAPShopScene
	{
		[Scene("IAPShop")]
		static void Build()
		{
			Make.Camera("Main Camera");
			GameObject screen = Make.Object("IAPShopScreen", null);
			ShopParts.Header(screen);
			ShopParts.Balance(screen, true);
			Make.Object<ParticleSystem>("BalanceChangeParticle", screen, 90f, 150f);
			List<IAPShopItem> items = new List<IAPShopItem>();
			// Rows stack in load order, 60 apart from y = 100: the third item sits at 100 - 60 * 2
			// = -20.
			foreach (IAPItem iap in Resources.LoadAll("IAP", typeof(IAPItem)))
			{
				IAPShopItem item = Make.Object<IAPShopItem>(iap.ID, screen, 0f, 100f - 60f * items.Count);
				Make.Object("Container", item.gameObject);
				Make.Text("ItemLabel", item.gameObject, -60f, 8f);
				Make.Text("ItemDescription", item.gameObject, -60f, -8f);
				Make.Text("PriceLabel", item.gameObject, 50f, 0f);
				Make.Button<SimpleButton>("BuyButton", item.gameObject, 115f, 0f, "BUY").GetComponent<BoxCollider>().size = new Vector3(70f, 40f, 10f);
				item.IAP = iap;
				items.Add(Make.Wire(item));
			}

			// Built once and handed to the shop below as _unlockAllEffectPrefab.
			UnlockAllEffect effect = Make.Prefab("UnlockAllEffect").AddComponent<UnlockAllEffect>();
			Make.Sprite("GlowSprite", effect.gameObject, 0f, 0f, "unlock_glow");
			Make.Object<MeshRenderer>("Spinner", effect.gameObject).sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			Make.Object<ParticleSystem>("UnlockParticle", effect.gameObject);
			effect.UnlockSound = new AudioClip { name = "unlock", length = 0.5f };
			Make.Wire(effect);

			IAPShopScreen shop = screen.AddComponent<IAPShopScreen>();
			// Fields are named by string, so renaming them in IAPShopScreen is not caught at
			// compile time.
			Make.Set(shop, "_items", items);
			Make.Set(shop, "_unlockAllEffectPrefab", effect);
			Make.Set(shop, "_buySound", new AudioClip { name = "buy", length = 0.5f });
			Make.Wire(shop);
		}
	}
}
