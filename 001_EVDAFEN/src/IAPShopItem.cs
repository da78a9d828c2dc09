/*
 * One row in the shop. Start fills in the name, an optional description and the price, which comes
 * from IAPmanager. A buy click passes this row's IAP to BuyClicked. IAP must be assigned before
 * Start runs.
 */
using UnityEngine;
using Quaravel;
using System;
using EVDAFEN;

public class IAPShopItem : MonoBehaviour {
	[SerializeField] private SimpleButton _buyButton;

	[SerializeField] private DynamicFont _itemLabel;
	[SerializeField] private DynamicFont _itemDescription;
	[SerializeField] private Transform _container;
	public System.Action<IAPItem> BuyClicked;
	public IAPItem IAP;

	[SerializeField] private DynamicFont _priceLabel;

	void Start() {
		// The price stays hidden unless the manager returns a non-empty price string.
		_priceLabel.gameObject.SetActive(false);
		_buyButton.ButtonUpEvent += HandleButtonUpEvent;
		if(IAP is IAPItemHardCurrency) {
			IAPItemHardCurrency iap = (IAPItemHardCurrency) IAP;
			// Hard-currency items use their name as a key and localize it with the amount as an
			// argument.
			_itemLabel.Text = IAP.Name.Localize(iap.HardCurrencyAmount);
		} else {
			_itemLabel.Text = IAP.LocalisedName;
		}
		if (!string.IsNullOrEmpty(IAP.LocalisedDescription)) {
			_itemDescription.gameObject.SetActive(true);
			_itemDescription.Text = IAP.LocalisedDescription;
		} else {
			_itemDescription.gameObject.SetActive(false);
		}

		string price = IAPmanager.Instance.GetPrice(IAP.ID);
		if (!string.IsNullOrEmpty(price)) {
			price = price.ToUpper();
			_priceLabel.gameObject.SetActive(true);
			_priceLabel.Text = price;
		}

	}

	private void HandleButtonUpEvent(SimpleButton pButton) {
		// With no subscriber, clicking does nothing.
		if(BuyClicked != null) {
			BuyClicked(IAP);
		}
	}
}
