/*
 * Grants HardCurrencyAmount through the hard-currency singleton, which also raises its
 * balance-changed event.
 */
using UnityEngine;

public class IAPItemHardCurrency : IAPItem {
	public int HardCurrencyAmount;
	public override void GiveItem ()
	{
		HardCurrencyManager.Instance.Earn( HardCurrencyAmount );
	}
}
