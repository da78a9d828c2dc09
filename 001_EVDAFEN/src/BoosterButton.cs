/*
 * Drives one booster toggle tile. Start fills in its name and three icon variants from the
 * serialized Booster, then RefreshIcon picks which of them to show from BoosterManager's ownership
 * and enabled flags. The enabled flag is keyed on LoadLevelScreen.LevelToLoad and the expert-mode
 * setting, so the same booster can be on for one level and off for another. A press on an owned
 * booster flips that flag, and a press on an unowned one raises BuyClicked so a listener can
 * handle the purchase.
 */
using UnityEngine;
using EVDAFEN;

public class BoosterButton : SimpleButton 
{
    #region Variables
    [SerializeField]
    private GameObject _buyIcon;

    [SerializeField]	private DynamicFont	_nameText;
    [SerializeField]	private DynamicFont	_onOffText;

    [SerializeField]	private tk2dSprite _iconLocked;
    [SerializeField]	private tk2dSprite _iconEnabled;
    [SerializeField]	private tk2dSprite _iconDisabled;

    [SerializeField]	private Booster	_booster;

    public System.Action<Booster> BuyClicked;
    #endregion

    #region Unity
    private void Start ()
    {
        _nameText.Text = _booster.LocalisedName;

        _iconLocked.SetSprite(_booster.SpriteCollection, _booster.LockedIconID); 
		_iconEnabled.SetSprite(_booster.SpriteCollection, _booster.EnabledIconID); 
		_iconDisabled.SetSprite(_booster.SpriteCollection, _booster.DisabledIconID); 
		
        RefreshIcon();
		base.Start();
    }
    #endregion

    /// <summary>
    /// An unowned booster shows the locked and buy icons with no on/off label. An owned booster
    /// shows the enabled or disabled icon plus the ON or OFF label.
    /// </summary>
    private void RefreshIcon()
	{
	    bool aHaveBooster = BoosterManager.Have(_booster);
	    bool aEnabled = BoosterManager.IsEnabled(_booster, LoadLevelScreen.LevelToLoad, UserSettings.Instance.IsExpertMode);

		_iconDisabled.gameObject.SetActive(aHaveBooster && !aEnabled);
		_iconEnabled.gameObject.SetActive(aEnabled);
		_iconLocked.gameObject.SetActive(!aHaveBooster);
		_buyIcon.SetActive(!aHaveBooster);
		_onOffText.gameObject.SetActive(aHaveBooster);

		_onOffText.Text = aEnabled ? "ON".Localize() : "OFF".Localize();
	}

    private void EnableBooster(bool pEnable)
    {
        if(pEnable)
        {
            BoosterManager.EnableBooster(_booster, LoadLevelScreen.LevelToLoad, UserSettings.Instance.IsExpertMode);
        }
        else
        {
            BoosterManager.DisableBooster(_booster, LoadLevelScreen.LevelToLoad, UserSettings.Instance.IsExpertMode);
        }
        RefreshIcon();
    }
    
    public override void OnButtonUp()
    {
        if(BoosterManager.Have(_booster))
        {
            EnableBooster(!BoosterManager.IsEnabled(_booster, LoadLevelScreen.LevelToLoad, UserSettings.Instance.IsExpertMode));
        }
        else if(BuyClicked != null)
        {
            BuyClicked(_booster);    
        }
        
        // Refreshing after BuyClicked picks up any ownership change a listener made during that
        // call.
        RefreshIcon();
        base.OnButtonUp();
    }
}
