/*
 * Purchase item whose GiveItem override only logs the item ID.
 */
using UnityEngine;

public class IAPGateKey : IAPItem
{
	public override void GiveItem ()
	{
		Debug.Log ("Implement unlock gate mechanism here for item "+ID);
	}
}
