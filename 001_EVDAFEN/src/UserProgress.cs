/*
 * Stores per-level progress (star rating and best time, separately for normal and expert) and a
 * hard-currency spawn chance in the UserData custom-data store. Values are keyed by strings built
 * from a prefix, the level number and the difficulty flag, and the game covers levels 1 through
 * 23. On construction, values found in the older PersistentStore instance are copied into the new
 * store and deleted from the old one. Derived queries such as highest finished level, completion,
 * all-gold and total time are all computed by re-reading individual level stars or times.
 */
using System;
using EVDAFEN;
using Quaravel;

public class UserProgress
{
    #region Legacy

    private const string LegacyStorageInstanceKey = "DN1UserSettings";

    #endregion

    #region Constants

    /// <summary>
    /// Star ratings a level can hold; 0, returned for missing or unreadable data, means the level
    /// is not completed.
    /// </summary>
    public const int StarBronze = 1;
    public const int StarSilver = 2;
    public const int StarGold = 3;

    private const string LevelStarStorageKey = "LevelStar";
    private const string BestTimeStorageKey = "BestTime";
    private const string SpawnHardCurrencyStorageKey = "HCSpawnChance";

    #endregion

    #region Interface

    private static UserProgress _instance;

    /// <summary>
    /// Migration runs on every construction; the Instance property constructs only once per run.
    /// </summary>
    public UserProgress()
    {
        MigrateLegacyData();
    }

    /// <summary>
    /// Singleton instance for you.
    /// </summary>
    public static UserProgress Instance
    {
        get
        {
            if (_instance == null) _instance = new UserProgress();
            return _instance;
        }
    }

    public void Init()
    {
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Moves stars, best times and the spawn chance for both difficulties; each key is removed from
    /// the legacy store after copying, so a later run finds nothing left to move.
    /// </summary>
    private void MigrateLegacyData()
    {
        var legacyStorage = EVDAFEN.PersistentStore.GetInstance(LegacyStorageInstanceKey);
        var storage = DarkNebulaQuaravel.Connect.UserData;
        for (int i = 1; i <= 23; ++i)
        {
            string levelStarKey = this.GetStarLevelStorageKey(i, false);
            if (legacyStorage.Get(levelStarKey) != null)
            {
                UnityEngine.Debug.Log("Migrating " + levelStarKey);
                // Stars are stored as the string form of the int, which is what GetLevelStar
                // parses back.
                storage.StoreCustomData(levelStarKey, legacyStorage.GetInt(levelStarKey).ToString());
                legacyStorage.Remove(levelStarKey);
            }

            levelStarKey = this.GetStarLevelStorageKey(i, true);
            if (legacyStorage.Get(levelStarKey) != null)
            {
                UnityEngine.Debug.Log("Migrating " + levelStarKey);
                storage.StoreCustomData(levelStarKey, legacyStorage.GetInt(levelStarKey).ToString());
                legacyStorage.Remove(levelStarKey);
            }
        }

        for (int i = 1; i <= 23; ++i)
        {
            string bestTimeKey = GetBestTimeStorageKey(i, false);
            if (legacyStorage.Get(bestTimeKey) != null)
            {
                // Best times are stored as floats so GetBestTime can read them with
                // GetCustomFloat.
                storage.StoreCustomData(bestTimeKey, legacyStorage.GetFloat(bestTimeKey));
                legacyStorage.Remove(bestTimeKey);
            }

            bestTimeKey = GetBestTimeStorageKey(i, true);
            if (legacyStorage.Get(bestTimeKey) != null)
            {
                storage.StoreCustomData(bestTimeKey, legacyStorage.GetFloat(bestTimeKey));
                legacyStorage.Remove(bestTimeKey);
            }
        }

        if (legacyStorage.Get(SpawnHardCurrencyStorageKey) != null)
        {
            storage.StoreCustomData(SpawnHardCurrencyStorageKey, legacyStorage.GetInt(SpawnHardCurrencyStorageKey));
            legacyStorage.Remove(SpawnHardCurrencyStorageKey);
        }
    }

    #region HC Trigger Chance

    public int HCSpawnChance
    {
        get
        {
            // A missing or zero stored value falls back to the build's configured percent, so 0
            // can never be returned unless that default is 0.
            int result = DarkNebulaQuaravel.Connect.UserData.GetCustomInteger(SpawnHardCurrencyStorageKey) ?? 0;
            if (result == 0)
            {
                result = CustomBuildVariables<CustomBuildVars>.Instance.HCSpawnChancePercent;
            }
            return result;
        }

        set
        {
            // Values at or below the build minimum are ignored, leaving the stored chance
            // unchanged; with a minimum of 5, setting 5 only logs.
            if (value > CustomBuildVariables<CustomBuildVars>.Instance.HCSpawnChancePercentMinimum)
            {
                UnityEngine.Debug.Log("setting spawn chance to " + value);
                DarkNebulaQuaravel.Connect.UserData.StoreCustomData(SpawnHardCurrencyStorageKey, value);
            }
            else
            {
                UnityEngine.Debug.Log("Spawn chance at bottom");
            }

        }
    }

    #endregion

    /// <summary>
    /// Has the last level been passed in easy/expert.
    /// </summary>
    public bool IsTotalTimeUnlocked(bool pExpert)
    {
        // Level 23 is the last level, so a star there stands for having finished the game in that
        // difficulty.
        return GetLevelStar(23, pExpert) > 0;
    }

    /// <summary>
    /// Checks if all levels were completed in either normal or expert.
    /// </summary>
    public bool HasCompletedAllLevelsInAnyDifficulty()
    {
        if (IsTotalTimeUnlocked(false))
        {
            return true;
        }

        if (IsTotalTimeUnlocked(true))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Deletes stars and best times for all 23 levels in both difficulties plus the spawn chance;
    /// the legacy store is not touched.
    /// </summary>
    public void ResetProgress()
    {
        for (int i = 1; i <= 23; ++i)
        {
            DarkNebulaQuaravel.Connect.UserData.DeleteCustomData(GetStarLevelStorageKey(i, false));
            DarkNebulaQuaravel.Connect.UserData.DeleteCustomData(GetStarLevelStorageKey(i, true));
            DarkNebulaQuaravel.Connect.UserData.DeleteCustomData(GetBestTimeStorageKey(i, false));
            DarkNebulaQuaravel.Connect.UserData.DeleteCustomData(GetBestTimeStorageKey(i, true));
        }

        DarkNebulaQuaravel.Connect.UserData.DeleteCustomData(SpawnHardCurrencyStorageKey);
    }

    #region stars

    /// <summary>
    /// Gets star value for a given levelNum.
    /// </summary>
    public int GetLevelStar(int levelNum, bool expert)
    {
        string starKey = GetStarLevelStorageKey(levelNum, expert);
        int value;
        // Returns 0 both when the key is absent and when the stored string is not an integer.
        if (DarkNebulaQuaravel.Connect.UserData.HasCustomData(starKey) == true
            && int.TryParse(DarkNebulaQuaravel.Connect.UserData.GetCustomData(starKey), out value) == true)
        {
            return value;
        }

        return 0;
    }

    /// <summary>
    /// Checks if level star is gold.
    /// </summary>
    public bool IsLevelStarGold(int levelNum, bool expert)
    {
        return GetLevelStar(levelNum, expert) == StarGold;
    }
    
    /// <summary>
    /// Sets star value for a given levelNum.
    /// </summary>
    public void SetLevelStar(int levelNum, int starValue, bool expert)
    {
        DarkNebulaQuaravel.Connect.UserData.StoreCustomData(GetStarLevelStorageKey(levelNum, expert), starValue.ToString());
    }

    /// <summary>
    /// Checks if all levels are gold.
    /// </summary>
    public bool GetIsAllGold(int pFirstLevel, int pLastLevel, bool pExpert)
    {
        // Inclusive range; if pFirstLevel is greater than pLastLevel the loop never runs and the
        // result is true.
        for (int i = pFirstLevel; i <= pLastLevel; i++)
        {
            if (GetLevelStar(i, pExpert) != StarGold)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks if level has been completed.
    /// </summary>
    public bool HaveCompletedLevel(int pLevel, bool pIsExpert)
    {
        return GetLevelStar(pLevel, pIsExpert) > 0;
    }

    /// <summary>
    /// Gets maximum selectable level.
    /// </summary>
    public int GetMaxSelectableLevel(bool pIsExpert)
    {
        // One past the highest finished level, so 1 for a new player and 24 once all 23 levels are
        // finished.
        return GetHighestFinishedLevel(pIsExpert) + 1;
    }

    private string GetStarLevelStorageKey(int pLevel, bool pIsExpert)
    {
        // For level 5 in expert this gives "LevelStar5-True"; the bool is formatted as True or
        // False.
        return String.Format("{0}{1}-{2}", LevelStarStorageKey, pLevel, pIsExpert);
    }

    private string GetBestTimeStorageKey(int pLevel, bool pIsExpert)
    {
        return String.Format("{0}{1}-{2}", BestTimeStorageKey, pLevel, pIsExpert);
    }

    /// <summary>
    /// Gets highest level that user has finished.
    /// </summary>
    public int GetHighestFinishedLevel(bool pIsExpert)
    {
        // Stops at the first level without a star: stars on 1 and 2 but not 3 give 2, even if
        // later levels have stars.
        for (int i = 1; i <= 23; i++)
        {
            if (GetLevelStar(i, pIsExpert) == 0)
            {
                return i - 1;
            }
        }

        return 23;
    }
    #endregion

    /// <summary>
    /// Gets best time on a given level num.
    /// </summary>
    public float GetBestTime(int levelNum, bool expert)
    {
        var time = DarkNebulaQuaravel.Connect.UserData.GetCustomFloat(GetBestTimeStorageKey(levelNum, expert));
        // A missing time reads as 0, which GetTotalTime then adds as zero.
        return time != null ? (float) time : 0;
    }

    /// <summary>
    /// Sets the best time on a given level num.
    /// </summary>
    public void SetBestTime(float time, int levelNum, bool expert)
    {
        DarkNebulaQuaravel.Connect.UserData.StoreCustomData(GetBestTimeStorageKey(levelNum, expert), time);
    }

    /// <summary>
    /// Removes the best time without touching the level progress.
    /// </summary>
    public void RemoveBestTime(int levelNum, bool expert)
    {
        DarkNebulaQuaravel.Connect.UserData.DeleteCustomData(GetBestTimeStorageKey(levelNum, expert));
    }

    /// <summary>
    /// Gets the total finish time for solely the normal/expert scores.
    /// </summary>
    public float GetTotalTime(bool pIsExpert)
    {
        float totalTime = 0;
        // Sums best times for all 23 levels of one difficulty; unplayed levels add 0.
        for (int i = 1; i <= 23; ++i)
        {
            float currentLevelTime = GetBestTime(i, pIsExpert);
            totalTime = totalTime + currentLevelTime;
        }

        return totalTime;
    }

    public void SetRawLocalLeaderboard(string pName, string value)
    {
    }

    public string GetRawLocalLeaderboard(string pName, string pDefault = null)
    {
        return "FIXME";
    }

    /// <summary>
    /// Checks if any level has a star in normal or expert.
    /// </summary>
    public bool GetHasAnyProgress()
    {
        // True as soon as any level has a non-zero star in either difficulty.
        for (int i = 1; i <= 23; ++i)
        {
            if (GetLevelStar(i, false) != 0)
            {
                return true;
            }

            if (GetLevelStar(i, true) != 0)
            {
                return true;
            }
        }

        return false;
    }

    #endregion
}
