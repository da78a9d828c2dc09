/*
 * Asset data for a purchasable item: ID, name, description and consumable flag. The localised
 * getters translate on every read, and subclasses override GiveItem to grant the purchase.
 */
using EVDAFEN;
using UnityEngine;

public class IAPItem : ScriptableObject {
	public string ID;
    public string Name;
    public string Description;
    public bool IsConsumable;

    public string LocalisedName
    {
        get { return Name.Localize(); }
    }

    public string LocalisedDescription
    {
        get {  return Description.Localize();}
    }

    public virtual void GiveItem()
    {
        Debug.Log("Implement this in child");
    }
}
