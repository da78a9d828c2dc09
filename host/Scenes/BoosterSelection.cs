using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Booster selection before a level: the balance, the equipped vessel's button, a toggle for each
	/// booster (speed, shield, magnet, as BoosterManager loads them from Resources/HardCurrencyItems)
	/// and PLAY.
	/// </summary>
	public static class BoosterSelectionScene
	{
		[Scene("BoosterSelection")]
		static void Build()
		{
			Make.Camera("Main Camera");
			GameObject screen = Make.Object("BoosterSelectionScreen", null);
			ShopParts.Header(screen);
			ShopParts.Balance(screen, false);
			ShopParts.Avatar(screen);
			List<BoosterButton> boosters = new List<BoosterButton>();
			foreach (string type in new[] { "Speed", "Shield", "Magnet" })
			{
				boosters.Add(Booster("Booster" + type, screen, 70f - 70f * boosters.Count));
			}
			Make.Button<SimpleButton>("StartButton", screen, 0f, -180f);
			BoosterSelectionScreen selection = screen.AddComponent<BoosterSelectionScreen>();
			Make.Set(selection, "_boosterButtons", boosters);
			Make.Wire(selection);
		}

		/// <summary>
		/// A booster toggle: its name, ON/OFF, the locked/enabled/disabled icons (sprites from the
		/// booster's collection) and the buy icon shown while it is not owned.
		/// </summary>
		static BoosterButton Booster(string pName, GameObject pParent, float pY)
		{
			BoosterButton button = Make.Object<BoosterButton>(pName, pParent, 0f, pY);
			button.gameObject.AddComponent<BoxCollider>().size = new Vector3(280f, 60f, 10f);
			Make.Sprite("IconLocked", button.gameObject, -110f, 0f);
			Make.Sprite("IconEnabled", button.gameObject, -110f, 0f);
			Make.Sprite("IconDisabled", button.gameObject, -110f, 0f);
			Make.Text("NameText", button.gameObject, -20f, 0f);
			Make.Text("OnOffText", button.gameObject, 100f, 0f);
			Make.Sprite("BuyIcon", button.gameObject, 100f, 0f, "buy_icon");
			Make.Set(button, "_booster", Resources.Load("HardCurrencyItems/" + pName));
			return Make.Wire(button);
		}
	}
}
