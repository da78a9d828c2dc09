/*
 * Holds a purchasable item's name, description, price and icon, and exposes localised text and an
 * ID.
 */
using EVDAFEN;
using UnityEngine;

public class Product : ScriptableObject
{
	public string Name;
	public string Description;	
	public int Price;
	public string IconID;
	public tk2dSpriteCollectionData SpriteCollection;
	
	public string LocalisedName { 
		get {
			return Name.Localize();
		} 
	}

	public string LocalisedDescription { 
		get {
			return Description.Localize();
		} 
	}
	
	/// <summary>
	/// Defaults to the unlocalised Name; subclasses may override it, and purchases and metrics use
	/// it as the key.
	/// </summary>
	public virtual string ID { 
		get {
			return Name;
		} 
	}
	
}
