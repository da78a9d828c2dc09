/*
 * Holds per-player settings (expert mode, tilt calibration, last selected level, vibration,
 * avatar, booster toggles) in Storage.persistent through a lazily created instance. The
 * constructor loads the saved calibration rotation into a public field that Calibrate later
 * replaces and saves. Static helpers turn a count into a bucket label, pick a difficulty-scaled
 * value from a pair, and map a level number to a scene name.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class UserSettings
{
	private const string SelectedAvatarKey = "SelectedAvatar";
	private const string LastSelectedLevelNormalKey = "LastSelectedLevelNormal";
	private const string LastSelectedLevelExpertKey = "LastSelectedLevelExpert";	
	
	private static UserSettings _instance;
	
	public Quaternion centerCalibration = Quaternion.LookRotation(Vector3.back, Vector3.up);
	
	private StorageUnit _settings;

	public UserSettings()
	{
		_settings = Storage.persistent;
		
		Load();
	}

	/// <summary>
	/// Singleton instance for game settings.
	/// </summary>
	public static UserSettings Instance
	{
		get
		{
			if (_instance == null) _instance = new UserSettings();
			return _instance;
		}
	}

	public bool IsExpertMode
	{
		get { _settings.Set("Expert", false, false); return _settings.GetBool("Expert"); }
		set { _settings.Set("Expert", value, true); }
	}

	#region Persistence

	/// <summary>
	/// Load data from persistent storage
	/// </summary>
	void Load()
	{
		// Now do calibrated reference
		_settings.SetTyped("centerCalibration", Quaternion.LookRotation(Vector3.back, Vector3.up), false);
		centerCalibration = _settings.GetQuaternion("centerCalibration");
	}

	#endregion

	public void Calibrate()
	{
		Vector3 vec = Input.acceleration;
		vec.Normalize();
		// A zero acceleration stays zero after Normalize, and LookRotation needs a non-zero
		// forward, so the default backward direction is used.
		if (vec.sqrMagnitude == 0)
		{
			vec = new Vector3(0, 0, -1);
		}

		centerCalibration = Quaternion.LookRotation(vec, Vector3.up);
		_settings.SetTyped("centerCalibration", centerCalibration, true);
	}

	public static string SpecialSegmentString(int num)
	{
		if ( num < 10 )
		{
			return num.ToString();
		}
	
		if ( num < 30 )
		{
			// num / 5 is integer division, so 17 gives 3 * 5 = 15 and the label "15-19".
			int val = (Mathf.RoundToInt(num / 5)) * 5;
			return val + "-" + (val + 4);
		}
	
		if ( num < 50 )
		{
			// Same bucketing by tens: 42 gives 40 and the label "40-49".
			int val = (Mathf.RoundToInt(num / 10)) * 10;
			return val + "-" + (val + 9);
		}
	
		if ( num < 100 )
		{
			return "50-99";
		}
	
		if ( num < 250 )
		{
			return "100-249";
		}
	
		if ( num < 500 )
		{
			return "250-499";
		}
	
		return "500+";
	}

	public int GetLastSelectedLevel(bool pIsExpert)
	{
		string key = pIsExpert ? LastSelectedLevelExpertKey : LastSelectedLevelNormalKey;
		// A stored value below 1 is reported as level 1.
		return Mathf.Max(1, _settings.GetInt(key));
	}

	public void SetLastSelectedLevel(int pLevel, bool pIsExpert)
	{
		string key = pIsExpert ? LastSelectedLevelExpertKey : LastSelectedLevelNormalKey;
		// Values are capped at 22 before saving.
		int val = Mathf.Min(pLevel, 22);
		_settings.Set(key, val, true);
	}
	
	public string GetUserName()
	{
	    return "Player".Localize();
	}

	public bool GetVibration()
	{
	    _settings.Set("Vibration", true, false);
		return _settings.GetBool("Vibration");
	}

	public void SetVibration(bool value)
	{
		_settings.Set("Vibration", value, true);
	}

    public static float GetDifficultValue(float[] pValue)
    {
        if (Instance.IsExpertMode)
        {
            // Expert takes three quarters of the way from the first value to the second: [2, 6]
            // gives 5; the array needs at least two entries here.
            return pValue[0] + (pValue[1] - pValue[0]) * 0.75f;
        }

        // Easy mode
        return pValue[0];
    }

    /// <summary>
    /// Converts level number to scene name.
    /// </summary>
    public string GetSceneName(int levelToLoad)
    {
        string sceneName = string.Empty;
        // Levels 1 to 11 map to "level1-N" and later levels restart the count, so 12 becomes
        // "level1b-1".
        if (levelToLoad > 11)
		{
            sceneName = "level1b-" + (levelToLoad - 11);
        } 
		else
		{
			sceneName = "level1-" + levelToLoad;
        }

        return sceneName;
    }
	
	public string ActiveAvatarId
	{
		get { return _settings.GetString(SelectedAvatarKey); }
		set { _settings.Set(SelectedAvatarKey, value, true); }
	}

    #region Boosters

    public void SetBoosterEnabled(string pID, bool pEnabled)
    {
        _settings.Set("BoosterEnabled." + pID, pEnabled, true);
    }

    public bool IsBoosterEnabled(string pID)
    {
        string key = "BoosterEnabled." + pID;
        // Without an explicit toggle, a booster counts as enabled exactly when the player owns it,
        // including through unlock-all.
        if (!_settings.Has(key))
        {
            return UserPurchases.Instance.HasProduct(pID);
        }
        
        return _settings.GetBool(key);
    }

	#endregion
}
