/*
 * Builds analytics events with context parameters and sends them through one Flurry manager
 * created in the static constructor. Public methods fill a dictionary with event-specific values
 * and call small Append helpers that write player state such as connection, purchase flag, balance
 * bucket and level progression. They then log either directly or via AppendReputationAndLogEvent,
 * which adds the Quaravel reputation level. The file also holds DarkNebulaQuaravel, the shared
 * lazily created Quaravel connection read here and by the achievements code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EVDAFEN;


public class DarkNebulaMetrics
{
    /// <summary>
    /// Assigned once in the static constructor and used by every LogEvent call.
    /// </summary>
    private static FlurryMetricsManager _flurry;

	/// <summary>
	/// Runs once before first use of any member, so every LogEvent call finds the manager
	/// initialized.
	/// </summary>
	static DarkNebulaMetrics()
	{
		_flurry = new FlurryMetricsManager();
	    _flurry.Initialize();
	}

    /// <summary>
    /// Member names are sent as event names via ToString, so renaming one changes the logged name;
    /// gate_ and level_completed_ get a number appended.
    /// </summary>
    private enum QuaravelEvents
    {
        quaravel_connect_try, 
        quaravel_connect_success, 
        quaravel_connect_fail, 
        quaravel_connect_cancel,
        level_progression_normal,
        level_progression_expert,
        gate_,
        iap_purchase_try,
        iap_purchase_success,
        iap_purchase_fail,
        iap_purchase_cancel,
        currency_purchase,
        ad_view,
        ad_click,
        level_upgrade,
        level_upgrade_speed, 
        level_upgrade_shield, 
        level_upgrade_magnet,
        level_completed_,
        hacked_score
    }

    /// <summary>
    /// Names used as dictionary keys via ToString.
    /// </summary>
    private enum QuaravelParameters
    {
        level_progression,
        quaravel_connected,
        quaravel_rep,
        have_purchased_iap,
        currency_balance,
        level_number,
        product,
        source
    }

    public enum PassGateReason
    {
        IAP,
        Quaravel
    }

	private static void PrintEvent(string pEvent, Dictionary<string, string> data)
	{
        Debug.Log("Logging metrics event " + pEvent + " with parameters ");
        foreach (var item in data)
        {
            Debug.Log("key: " + item.Key + " value: " + item.Value + "\n");
        }
	}

	/// <summary>
	/// All events built in this class reach Flurry through this overload.
	/// </summary>
	public static void LogEvent(string pEvent, Dictionary<string, string> data)
	{
        _flurry.LogEvent(pEvent, data);
	}

    /// <summary>
    /// Logs hacked_score with the given name under the variable key.
    /// </summary>
    public static void LogHack(string pHackedVariableName)
    {
        var data = new Dictionary<string, string>();
        data["variable"] = pHackedVariableName;
        LogEvent(QuaravelEvents.hacked_score.ToString(), data);
    }

    /// <summary>
    /// Sends an event with an empty parameter set.
    /// </summary>
    public static void LogEvent(string pEvent)
    {
        var data = new Dictionary<string, string>();
        LogEvent(pEvent, data);
    }

	// quaravel event
	public static void LevelCompleted(int levelNum, float pTime, bool pIsExpert, bool pIsFirstTime, string pCurrentVessel)
	{
        // Level 5 produces the event name level_completed_5.
        string eventName = QuaravelEvents.level_completed_.ToString() + levelNum;
        var data = new Dictionary<string, string>();

        // A negative time leaves the time key out; otherwise the value is truncated to int before
        // UserSettings formats it.
        if (pTime >= 0) {
            data["time"] = UserSettings.SpecialSegmentString((int) pTime);
        }

        data["is_first_time"] = pIsFirstTime ? "yes" : "no";
	    data["difficulty"] = pIsExpert ? "expert" : "normal";

		// Checks each booster type for this level and difficulty; only SPEED, SHIELD and MAGNET
		// have keys, so any other type adds nothing.
		var boosters = Enum.GetValues(typeof (Booster.BoosterType)).Cast<Booster.BoosterType>();
		foreach (var b in boosters)
		{
			bool have = BoosterManager.Have(Booster.GetIdForBooster(b, levelNum, pIsExpert));
            string str_have = have ? "yes" : "no";
		    if (b == Booster.BoosterType.SPEED)
		    {
                data["have_speed"] = str_have;
		    }
            else if (b == Booster.BoosterType.SHIELD)
		    {
                data["have_shield"] = str_have;
            }
            else if (b == Booster.BoosterType.MAGNET)
            {
                data["have_magnet"] = str_have;
            }
		}

	    data["vessel"] = pCurrentVessel;
		// Level completion adds connection state but neither balance nor purchase flag.
		AppendQuaravelConnected(ref data);

		AppendReputationAndLogEvent(eventName, data);
	}

    // quaravel event
    public static void LevelUpgradeSpeed(int pLevel)
    {
        LevelUpgradeX(QuaravelEvents.level_upgrade_speed, pLevel);
    }

    // quaravel event
    public static void LevelUpgradeShield(int pLevel)
    {
        LevelUpgradeX(QuaravelEvents.level_upgrade_shield, pLevel);
    }

    // quaravel event
    public static void LevelUpgradeMagnet(int pLevel)
    {
        LevelUpgradeX(QuaravelEvents.level_upgrade_magnet, pLevel);
    }

    /// <summary>
    /// Shared by the three upgrade events, which differ only in event name.
    /// </summary>
    private static void LevelUpgradeX(QuaravelEvents pEvent, int pLevel)
    {
        var data = new Dictionary<string, string>();
        data[QuaravelParameters.level_number.ToString()] = pLevel.ToString();
        AppendQuaravelConnected(ref data);
        AppendCurrencyBalance(ref data);
        AppendHavePurchasedIAP(ref data);
        AppendReputationAndLogEvent(pEvent.ToString(), data);
    }

    /// <summary>
    /// Quaravel event only
    /// </summary>
    public static void LevelUpgrade(string pUpgradeName, int pLevel)
    {
        // Unlike LevelUpgradeX, carries the upgrade name in product and omits quaravel_connected.
        var data = new Dictionary<string, string>();
        data[QuaravelParameters.product.ToString()] = pUpgradeName;
        data[QuaravelParameters.level_number.ToString()] = pLevel.ToString();
        AppendCurrencyBalance(ref data);
        AppendHavePurchasedIAP(ref data);
        AppendReputationAndLogEvent(QuaravelEvents.level_upgrade.ToString(), data);
    }

    //quaravel event
    public static void CurrencyPurchase(string pProductName)
    {
        var data = new Dictionary<string, string>();
        data[QuaravelParameters.product.ToString()] = pProductName;

        AppendQuaravelConnected(ref data);
        AppendHavePurchasedIAP(ref data);
        AppendCurrencyBalance(ref data);
        AppendLevelProgression(ref data);

        AppendReputationAndLogEvent(QuaravelEvents.currency_purchase.ToString(), data);
    }

    // quaravel event
    public static void UnlockGate(PassGateReason pReason, int pGate)
    {
        // Gate 3 gives gate_3; key records whether IAP or Quaravel opened it.
        string eventName = QuaravelEvents.gate_.ToString() + pGate;
        var data = new Dictionary<string, string>();
        AppendQuaravelConnected(ref data);
        AppendCurrencyBalance(ref data);
        AppendHavePurchasedIAP(ref data);
        data["key"] = pReason.ToString();
        AppendReputationAndLogEvent(eventName, data);
    }

    // quaravel event
    public static void PurchaseIAPTry(string pIAPID)
    {
        PurchaseIAP(QuaravelEvents.iap_purchase_try, pIAPID);
    }

    // quaravel event
    public static void PurchaseIAPSuccess(string pIAPID)
    {
        PurchaseIAP(QuaravelEvents.iap_purchase_success, pIAPID);
    }

    // quaravel event
    public static void PurchaseIAPFail(string pIAPID)
    {
        PurchaseIAP(QuaravelEvents.iap_purchase_fail, pIAPID);
    }

    // quaravel event
    public static void PurchaseIAPCancel(string pIAPID)
    {
        PurchaseIAP(QuaravelEvents.iap_purchase_cancel, pIAPID);
    }

    /// <summary>
    /// Shared by the four IAP stages so each carries the same context for the same product.
    /// </summary>
    private static void PurchaseIAP(QuaravelEvents pEvent, string pProductID)
    {
        var data = new Dictionary<string, string>();
        data[QuaravelParameters.product.ToString()] = pProductID;
        AppendQuaravelConnected(ref data);
        AppendHavePurchasedIAP(ref data);
        AppendCurrencyBalance(ref data);
        AppendLevelProgression(ref data);
        AppendReputationAndLogEvent(pEvent.ToString(), data);
    }

    /// <summary>
    /// quaravel_rep defaults to "0". When authorized, the event is logged only inside the user-info
    /// callback, so it is deferred, and pData is written after this method returns. If the user
    /// info is null, the event is logged with "0".
    /// </summary>
    private static void AppendReputationAndLogEvent(string pEvent, Dictionary<string, string> pData)
    {
        pData[QuaravelParameters.quaravel_rep.ToString()] = "0";
        if (DarkNebulaQuaravel.Connect.IsAuthorized)
        {
            DarkNebulaQuaravel.Connect.GetLocalUserInfo().Wait((pUserInfo) => 
                {
                    if (pUserInfo != null) {
                        pData[QuaravelParameters.quaravel_rep.ToString()] = pUserInfo.ReputationLevel.ToString();
                    }
                    LogEvent(pEvent, pData);
                });
        }
        else
        {
            LogEvent(pEvent, pData);
        }
    }

    // quaravel event
    public static void LevelProgression(int pUnlockedLevel, bool pIsExpert)
    {
        // Logs no reputation or connection context, only the unlocked level, under an event name
        // chosen by mode.
        var data = new Dictionary<string, string>();
        data[QuaravelParameters.level_progression.ToString()] = pUnlockedLevel.ToString();
        if (pIsExpert)
        {
            LogEvent(QuaravelEvents.level_progression_expert.ToString(), data);
        }
        else
        {
            LogEvent(QuaravelEvents.level_progression_normal.ToString(), data);
        }
    }

    // quaravel event
    public static void QuaravelConnectTry()
    {
        var data = new Dictionary<string, string>();
        // Try, cancel and fail log immediately, with only their own data plus source and
        // progression.
        QuaravelConnect(QuaravelEvents.quaravel_connect_try, data);
    }

    // quaravel event
    public static void QuaravelConnectSuccess()
    {
        var data = new Dictionary<string, string>();
        // The success event is logged only once user info arrives; without info it warns and sends
        // no quaravel_rep key, unlike the default "0" used by AppendReputationAndLogEvent.
        DarkNebulaQuaravel.Connect.GetLocalUserInfo().Wait((pUserInfo) => 
            {
                if (pUserInfo == null)
                {
                    Debug.LogWarning("No userinfo found");
                }
                else
                {
                    data[QuaravelParameters.quaravel_rep.ToString()] = pUserInfo.ReputationLevel.ToString();
                }
                QuaravelConnect(QuaravelEvents.quaravel_connect_success, data);
            });
    }

    // quaravel event
    public static void QuaravelConnectCancel()
    {
        var data = new Dictionary<string, string>();
        QuaravelConnect(QuaravelEvents.quaravel_connect_cancel, data);
    }

    // quaravel event
    public static void QuaravelConnectFail(string pReason)
    {
        var data = new Dictionary<string, string>();
        data["reason"] = pReason;
        QuaravelConnect(QuaravelEvents.quaravel_connect_fail, data);
    }

    /// <summary>
    /// Connection events add the scene name as source and current progression, and skip the
    /// reputation step.
    /// </summary>
    private static void QuaravelConnect(QuaravelEvents pEvent, Dictionary<string, string> pData)
    {
        AppendSource(ref pData);
        AppendLevelProgression(ref pData);
        LogEvent(pEvent.ToString(), pData);
    }

    private static void AppendSource(ref Dictionary<string, string> pData)
    {
        pData[QuaravelParameters.source.ToString()] = Application.loadedLevelName;
    }

    private static void AppendLevelProgression(ref Dictionary<string, string> pData)
    {
        // Uses the highest selectable level for whichever mode the settings currently hold.
        pData[QuaravelParameters.level_progression.ToString()] = UserProgress.Instance.GetMaxSelectableLevel(UserSettings.Instance.IsExpertMode).ToString();
    }
    
    private static void AppendQuaravelConnected(ref Dictionary<string, string> pData)
    {
        // Written as yes or no from IsAuthorized at call time.
        pData[QuaravelParameters.quaravel_connected.ToString()] = DarkNebulaQuaravel.Connect.IsAuthorized ? "yes" : "no";
    }

    private static void AppendHavePurchasedIAP(ref Dictionary<string, string> pData)
    {
        pData[QuaravelParameters.have_purchased_iap.ToString()] = UserPurchases.Instance.HasPurchasedIAP ? "yes" : "no";
    }

    private static void AppendCurrencyBalance(ref Dictionary<string, string> pData)
    {
        // Sends a bucket rather than the exact balance.
        pData[QuaravelParameters.currency_balance.ToString()] = GetSegmentedBalance(HardCurrencyManager.Instance.Amount);
	}

    /// <summary>
    /// Finds the first bound at or above the balance and returns the span ending there: 0 through 5
    /// give 0-5, 6 gives 5-10, 300 gives 100-300, and anything above 10000 keeps &gt;10000.
    /// </summary>
    private static string GetSegmentedBalance(int pBalance)
    {
        var segments = new []{0, 5, 10, 20, 50, 100, 300, 500, 1000, 1500, 2000, 3000, 10000};
        // Default used when the balance exceeds every bound.
        string result = ">" + segments[segments.Length-1];
        for (var i = 0; i < segments.Length; i++)
        {
            if (segments[i] >= pBalance)
            {
                // The first bound is 0, so this branch is reached only for balances of 0 or below,
                // which also give 0-5.
                if (i == 0)
                {
                    result = "" + segments[0] + "-" + segments[1];
                    break;
                }
                result = "" + segments[i-1] + "-" + segments[i];
                break;
            }
        }
        return result;
    }

}

/// <summary>
/// Holds the one Quaravel connection shared by metrics and achievements.
/// </summary>
public static class DarkNebulaQuaravel
{
    /// <summary>
    /// Created on first access. The host is chosen by the build variable at that moment, and both
    /// hosts use message authentication.
    /// </summary>
    public static Quaravel.Connect Connect
    {
        get
        {
            if (_connect == null)
            {
                // The build variable is read only on first access; later changes have no effect on
                // an existing connection.
                if (EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.QuaravelTargetDevEnvironment)
                {
                    _connect = new Quaravel.Connect(Quaravel.HostConfiguration.DevelopmentHost, Quaravel.Connect.Options.MessageAuthentication);
                }
                else {
                    _connect = new Quaravel.Connect(Quaravel.HostConfiguration.ProductionHost, Quaravel.Connect.Options.MessageAuthentication);
                }
            }
            return _connect;
        }
    }

    private static Quaravel.Connect _connect;
}
