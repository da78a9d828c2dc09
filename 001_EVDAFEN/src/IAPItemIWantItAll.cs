/*
 * Grants everything at once: sets the unlock-all purchase flag, unlocks all avatars and boosters,
 * then unlocks gates 1 through 23 inclusive.
 */
using UnityEngine;

public class IAPItemIWantItAll : IAPItem {
    public override void GiveItem()
    {
        UserPurchases.Instance.HasUnlockAll = true;

        AvatarManager.Instance.UnlockAllAvatars();
        BoosterManager.UnlockAllBoosters();

        for (int i = 1; i <= 23; i++)
        {
            ContentGatingManager.Instance.UnlockGate(i);
        }
    }
}
