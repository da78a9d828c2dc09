/// <summary>
/// A purchasable power-up of one of three kinds, with tuning values for the magnet and speed
/// effects. Its purchase ID is an optional "Expert" prefix, then the type name, then a level
/// number.
/// </summary>
public class Booster : Product 
{
	public enum BoosterType {
		SPEED,
		SHIELD,
		MAGNET
	}

	public BoosterType Type;
		
	public string EnabledIconID;
	public string DisabledIconID;
	public string LockedIconID;

	public float MagnetMaxSpeed = 400;
	public float MagnetDistance = 160;
	public float SpeedBonus = 1.28f;	

	public override string ID
	{
		get {
            string modeId = string.Empty;
			if (UserSettings.Instance.IsExpertMode) {
				modeId = "Expert";
			}

            // Example: a SHIELD booster read in expert mode while level 5 is queued gives
            // "ExpertSHIELD5". The ID therefore changes with the current level and mode.
            var id = modeId + Type + LoadLevelScreen.LevelToLoad;
            return id;
		}
	}
		
	public static string GetIdForBooster(Booster.BoosterType pType, int pLevel, bool pExpert) 
	{
		string modeId = string.Empty;
		if (pExpert) {
			modeId = "Expert";
		}
			
		var id = modeId + pType + pLevel.ToString();
		return id;
	}

    public static string GetIdForCurrentDifficulty(Booster.BoosterType pType, int pLevel) 
    {
        string modeId = string.Empty;
        if (UserSettings.Instance.IsExpertMode) {
            modeId = "Expert";
        }

        var id = modeId + pType + pLevel.ToString();
        return id;
    }
}
