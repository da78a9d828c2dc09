using UnityEngine;

namespace Host
{
	/// <summary>
	/// Parts the menu screens share: the menu header with its back button (also level select's and
	/// the results'), the hard-currency balance with its "+" to the IAP shop, the button that shows
	/// the equipped vessel and opens the avatar shop, and the "HC NEEDED" dialog.
	/// </summary>
	public static class ShopParts
	{
		public static MenuHeader Header(GameObject pParent)
		{
			MenuHeader header = Make.Object<MenuHeader>("MenuHeader", pParent);
			Make.Text("TitleSingle", header.gameObject, 0f, 200f);
			Make.Text("Title", header.gameObject, 0f, 210f);
			Make.Text("Subtitle", header.gameObject, 0f, 185f);
			Make.Button<SimpleButton>("BackButton", header.gameObject, -120f, 200f, 60f, 40f);
			return Make.Wire(header);
		}

		/// <summary>
		/// HardCurrencyBalance: the amount, the background and the "+" button (hidden in the IAP shop itself).
		/// </summary>
		public static HardCurrencyBalance Balance(GameObject pParent, bool pHideAddButton)
		{
			HardCurrencyBalance balance = Make.Object<HardCurrencyBalance>("HCBalance", pParent, 90f, 150f);
			Make.Sprite("Background", balance.gameObject, 0f, 0f, "hc_balance");
			Make.Text("BalanceText", balance.gameObject, -10f, 0f);
			Make.Button<SimpleButton>("AddHCButton", balance.gameObject, 50f, 0f, 30f, 30f).Text = "+";
			Make.Set(balance, "_hideAddButton", pHideAddButton);
			return Make.Wire(balance);
		}

		/// <summary>
		/// AvatarSimpleButton: shows the equipped vessel's icon; a tap opens the avatar shop.
		/// </summary>
		public static AvatarSimpleButton Avatar(GameObject pParent)
		{
			AvatarSimpleButton button = Make.Object<AvatarSimpleButton>("AvatarButton", pParent, -90f, 150f);
			button.gameObject.AddComponent<BoxCollider>().size = new Vector3(60f, 40f, 10f);
			Make.Sprite("Avatar", button.gameObject, 0f, 0f);
			return Make.Wire(button);
		}

		/// <summary>
		/// The yes/no dialog, in front of the screen's buttons.
		/// </summary>
		public static Alert Alert(GameObject pParent)
		{
			Alert alert = MainMenuScene.Alert<Alert>(pParent);
			alert.transform.localPosition = new Vector3(0f, 0f, -20f);
			return alert;
		}
	}
}
