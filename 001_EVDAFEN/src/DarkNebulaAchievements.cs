/*
 * Grants gold-star achievements from the total gold stars across normal and expert levels. A sync
 * counts stars and sends an award for every threshold reached. It then compares the count with the
 * one saved in the achievements store to pick one newly crossed threshold for a popup, and
 * replaces the saved count. Callers reach it through the lazily created Instance singleton.
 */
using EVDAFEN;
using UnityEngine;

public class DarkNebulaAchievements
{
    /// <summary>
    /// Achievement ids are this base plus the table index, so the first entry is 11 and the last is
    /// 24; reordering the table changes ids.
    /// </summary>
    private const int GoldStarAchievementBaseId = 11;

    private struct GoldStarAchievement
    {
        public int StarsRequired;
        public int IconIndex;

        public GoldStarAchievement(int pStars, int pIcon)
        {
            this.StarsRequired = pStars;
            this.IconIndex = pIcon;
        }

        public string IconId
        {
            get
            {
                return "achievement-icon" + this.IconIndex;
            }
        }
    };
    
    /// <summary>
    /// Thresholds ascend, and an entry's index also forms its localization key.
    /// </summary>
    private static readonly GoldStarAchievement[] GoldStarAchievements = new []
    {
        new GoldStarAchievement(1, 1),
        new GoldStarAchievement(4, 1),
        new GoldStarAchievement(7, 1),
        new GoldStarAchievement(10, 1),
        new GoldStarAchievement(13, 2),
        new GoldStarAchievement(16, 2),
        new GoldStarAchievement(19, 2),
        new GoldStarAchievement(22, 2),
        new GoldStarAchievement(25, 2),
        new GoldStarAchievement(28, 3),
        new GoldStarAchievement(31, 3),
        new GoldStarAchievement(34, 3),
        new GoldStarAchievement(37, 3),
        new GoldStarAchievement(40, 4)
    };

    private const string SyncedGoldStarCountStoreKey = "syncedGoldStarCount";

    private static PersistentStore Store { get { return PersistentStore.GetInstance("achievements"); } }

    private int LastSyncedGoldStarCount 
    {
        get { return Store.GetInt(SyncedGoldStarCountStoreKey); }
        set { Store.Set(SyncedGoldStarCountStoreKey, value); }
    }

    public void EraseProgress()
    {
        LastSyncedGoldStarCount = 0;
    }

    private int GetGoldStarsCount()
    {
        // Levels 1 to 23 are each checked in both modes, so the count ranges from 0 to 46.
        var numLevels = 23;
        var count = 0;

        for (var i = 1; i <= numLevels; ++i)
        {
            if (UserProgress.Instance.IsLevelStarGold(i, false))
            {
                ++count;
            }

            if (UserProgress.Instance.IsLevelStarGold(i, true))
            {
                ++count;
            }
        }

        return count;
    }

    public void SyncAchievements()
    {
        SyncGoldStarAchievements();
    }

    private void SyncGoldStarAchievements()
    {
        // Stays -1 when nothing is new; the loop overwrites it, so the highest newly crossed
        // threshold wins. With a saved count of 5 and 11 stars now, indices 2 and 3 are new and 3
        // is shown, while awards go out for indices 0 to 3.
        var achievementIndexToShowPopupFor = -1;
        var goldStarCount = GetGoldStarsCount();

        for (var i = 0; i < GoldStarAchievements.Length; ++i)
        {
            if (goldStarCount >= GoldStarAchievements[i].StarsRequired)
            {
                // Try granting the achievement to make sure it gets saved in a queue - since we may be offline
                DarkNebulaQuaravel.Connect.AwardAchievement(GoldStarAchievementBaseId + i);

                // Check if we already saw this achievement before - if we didn't, show the popup
                if (LastSyncedGoldStarCount < GoldStarAchievements[i].StarsRequired) {
                    achievementIndexToShowPopupFor = i;
                }
            }
        }

        // Saved after the loop so thresholds already seen don't open a popup again; EraseProgress
        // resets it to 0, so all reached thresholds count as new on the next sync.
        LastSyncedGoldStarCount = goldStarCount;

        // Only show one achievement at a time - even if we got many right now
        if (achievementIndexToShowPopupFor >= 0)
        {
            Debug.Log("Would show achievement window for reaching level " + achievementIndexToShowPopupFor + " gold star level achievement!");
            AchievementPopup.Open(GoldStarAchievements[achievementIndexToShowPopupFor].IconId, ("ACHIEVEMENT.GOLDSTARS." + achievementIndexToShowPopupFor).Localize());
        }
        else
        {
            Debug.Log("No new achievements granted this time");
        }
    }

    private static DarkNebulaAchievements _instance;
    public static DarkNebulaAchievements Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DarkNebulaAchievements();
            }
            return _instance;
        }
    }
}
