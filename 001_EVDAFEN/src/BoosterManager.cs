/*
 * Static helpers for boosters. Ownership goes through the shared purchase store, and each ID's
 * enabled flag is kept in user settings. The overloads that take a Booster first build the ID for
 * the given type, level and mode. Magnet and speed tuning values are read from the booster assets
 * in HardCurrencyItems on every access. The singleton instance only carries the booster chosen for
 * the shop.
 */
using System;
using EVDAFEN;
using UnityEngine;
using Object = UnityEngine.Object;

public class BoosterManager
{
    private static BoosterManager _instance;
	public static BoosterManager Instance {
		get {
			if(_instance == null) {
				_instance = new BoosterManager();
			}

			return _instance;
		}
	}
		
    /// <summary>
    /// Set by the booster selection screen just before it loads the BoosterShop scene.
    /// </summary>
    public Booster BoosterToBuy;

	public static void AwardStartupBoosters()
	{
		// New players get the normal-mode shield for level 1, whose ID is "SHIELD1".
		UnlockBooster(Booster.GetIdForBooster(Booster.BoosterType.SHIELD, 1, false));
	}

    public static float MagnetMaxSpeed
    {
        get {
            // The asset is loaded on every read rather than cached. The as-cast gives null if the
            // asset is not a Booster.
            var b = Resources.Load("HardCurrencyItems/BoosterMagnet") as Booster;
            return b.MagnetMaxSpeed;
        }
    }

    public static float MagnetDistance
    {
        get {
            var b = Resources.Load("HardCurrencyItems/BoosterMagnet") as Booster;
            return b.MagnetDistance;
        }
    }

    public static float SpeedBonus
    {
        get {
            var b = Resources.Load("HardCurrencyItems/BoosterSpeed") as Booster;
            return b.SpeedBonus;
        }
    }
	
   public static void DeleteAllBoosters()
   {
       for(var i = 0; i <= 23; i++) 
       {   
           foreach(Booster.BoosterType Type in Enum.GetValues(typeof(Booster.BoosterType)) ) 
           {               
               var id = Booster.GetIdForCurrentDifficulty (Type, i);       
           }
       }
   }

    public static void UnlockBooster(string pID, bool pAlsoEnable = true)
    {
        UserPurchases.Instance.GiveProduct(pID);
	}

	public static void UnlockAllBoosters() 
	{
        // Covers levels 1 to 23, each of the three types, in both modes: 23 × 3 × 2 = 138 product
        // IDs granted.
        for(var i = 1; i <= 23; i++) 
        {   
            foreach(Booster.BoosterType Type in Enum.GetValues(typeof(Booster.BoosterType)) ) 
            {               
                string id = Booster.GetIdForBooster (Type, i, false);       
                UnlockBooster (id, false);

                string idExpert = Booster.GetIdForBooster (Type, i, true);       
                UnlockBooster (idExpert, false);
            }
        }
	}
		
	public static bool Have(string pBoosterID)
	{
        return UserPurchases.Instance.HasProduct(pBoosterID);
	}

	public static bool Have(Booster pBooster) 
	{
		// Uses the booster's ID property, so the answer depends on the currently queued level and
		// mode.
		return Have (pBooster.ID);
	}

	public static bool IsEnabled(string pBoosterID)
	{
        return UserSettings.Instance.IsBoosterEnabled(pBoosterID);
	}

	public static bool IsEnabled(Booster pBooster, int pLevel, bool pExpert)
	{	
		return IsEnabled (Booster.GetIdForBooster (pBooster.Type, pLevel, pExpert));
	}

	public static void EnableBooster(string pBoosterID)
	{
        UserSettings.Instance.SetBoosterEnabled(pBoosterID, true);
	}

	public static void EnableBooster(Booster pBooster, int pLevel, bool pExpert) 
	{
		EnableBooster (Booster.GetIdForBooster (pBooster.Type, pLevel, pExpert));
	}

	public static void DisableBooster(string pBoosterID)
	{
        UserSettings.Instance.SetBoosterEnabled(pBoosterID, false);
	}

	public static void DisableBooster(Booster pBooster, int pLevel, bool pExpert) 
	{
		DisableBooster (Booster.GetIdForBooster (pBooster.Type, pLevel, pExpert));
	}
}
