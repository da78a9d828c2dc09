/*
 * Tracks owned products (unlock-all, avatars, per-level boosters) and an in-app-purchase flag as
 * keys in a PersistentStore instance. On construction it copies these entries from the legacy
 * instance into its own store. Ownership is tested by whether a key is present, not by its value,
 * and an unlock-all key makes every product count as owned.
 */
using System;
using EVDAFEN;

public class UserPurchases
{
    private const string LegacyStorageInstanceKey = "DN1UserSettings";
	private const string StorageInstanceKey = "Dn1Purchases";
	
	private const string UnlockAllKey = "UnlockedAll";
    private const string PurchasedIAPKey = "PurchasedIAP";
	
	private static UserPurchases _instance;
    private PersistentStore _storage;

    public UserPurchases()
	{
        // Must be assigned before MigrateLegacyData, which writes into it.
        _storage = PersistentStore.GetInstance(LegacyStorageInstanceKey);
        this.MigrateLegacyData();
    }

    /// <summary>
    /// Singleton instance for user purchases.
    /// </summary>
	public static UserPurchases Instance
	{
		get
		{
			if (_instance == null) _instance = new UserPurchases();
			return _instance;
		}
	}

    public void Init()
    {
    }

    private void MigrateLegacyData()
    {
        var legacyStorage = EVDAFEN.PersistentStore.GetInstance(LegacyStorageInstanceKey);
        // The purchase flag is copied as a bool value, while the other entries below are copied
        // only when present and then stored as true.
        _storage.Set(PurchasedIAPKey, legacyStorage.GetBool(PurchasedIAPKey));

        if (legacyStorage.Get(UnlockAllKey) != null)
        {
            _storage.Set(UnlockAllKey, true);
        }

        // Avatar ownership is keyed by the avatar's ID, and boosters by the id
        // Booster.GetIdForBooster builds for each type, level 1 to 23 and difficulty.
        foreach (Avatar avatar in AvatarManager.Instance.AllAvatars)
        {
            if (legacyStorage.Get(avatar.ID) != null)
            {
                _storage.Set(avatar.ID, true);
            }
        }

        for (int i = 1; i <= 23; ++i)
        {
            foreach (Booster.BoosterType type in Enum.GetValues(typeof(Booster.BoosterType)))
            {
                string idForBooster = Booster.GetIdForBooster(type, i, false);
                string idForBoosterExpert = Booster.GetIdForBooster(type, i, true);
                if (legacyStorage.Get(idForBooster) != null)
                {
                    _storage.Set(idForBooster, true);
                }

                if (legacyStorage.Get(idForBoosterExpert) != null)
                {
                    _storage.Set(idForBoosterExpert, true);
                }
            }
        }
    }

    #region Get/Set

    public bool HasUnlockAll
	{
        get { return this.HasProduct(UnlockAllKey); }
        set
		{
			// Revoking removes the key instead of storing false, because HasProduct only checks
			// whether the key exists.
			if (value == true)
				this.GiveProduct(UnlockAllKey);
			else
				this.RemoveProduct(UnlockAllKey);
		}
	}

    public bool HasPurchasedIAP
    {
        // Unlike HasProduct, this reads the stored bool value.
        get { return _storage.GetBool(PurchasedIAPKey); }
        set { _storage.Set(PurchasedIAPKey, value); }
    }

    public bool HasProduct(string pID)
    {
        // Any value under the unlock-all key, even false, makes every product count as owned.
        return _storage.Get(UnlockAllKey) != null || _storage.Get(pID) != null;
    }

    public void GiveProduct(string pID)
    {
        _storage.Set(pID, true);
    }

    public void RemoveProduct(string pID)
    {
        _storage.Remove(pID);
    }

    #endregion
}
