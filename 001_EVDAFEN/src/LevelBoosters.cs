/*
 * Shows which boosters the player owns for one level and gives that level's background a locked,
 * unlocked or selected look. Start takes the level number from the GameObject's name, sets the
 * booster icons and works out whether the level is unlocked. It then subscribes SetBackgroundState
 * to the parent LevelSelectScreen's LevelSelectedEvent, so the background updates on each
 * selection. With no parent screen, it applies LoadLevelScreen.LevelToLoad once instead. OnDestroy
 * removes the subscription.
 */
using System;
using UnityEngine;

public class LevelBoosters : MonoBehaviour
{
    private int _level;
    [SerializeField]
    private tk2dSprite _speed;
    [SerializeField]
    private tk2dSprite _shield;
    [SerializeField]
    private tk2dSprite _magnet;
    [SerializeField]
    private tk2dSprite _backgroundLocked;
    [SerializeField]
    private tk2dSprite _backgroundUnlocked;
    [SerializeField]
    private tk2dSprite _backgroundSelected;
    
    private bool _isUnlocked;
    private LevelSelectScreen _levelSelectScreen;

    void Start()
    {
        // The name must be "LevelBoosters" followed by digits. For example, "LevelBoosters7"
        // leaves "7", so _level becomes 7. Any other name fails to parse.
        var levelString = gameObject.name.Replace("LevelBoosters", string.Empty);

        if (Int32.TryParse(levelString, out _level))
        {
            SetBoosterStates();
        }
        else
        {
            Debug.LogWarning("Couldnt parse name. Disabling all boosters. LevelBoosters Prefab needs to be placed in a separate gamobject under the LevelCircle");

            _speed.gameObject.SetActive(false);
            _shield.gameObject.SetActive(false);
            _magnet.gameObject.SetActive(false);
            _backgroundSelected.gameObject.SetActive(false);
            _backgroundLocked.gameObject.SetActive(false);
            _backgroundUnlocked.gameObject.SetActive(false);
            // Returning here skips the event subscription as well, so a misnamed object never
            // reacts to selections.
            return;
        }

        var maxLevel = UserProgress.Instance.GetMaxSelectableLevel(UserSettings.Instance.IsExpertMode);
        
        // The highest selectable level itself counts as unlocked.
        if (_level <= maxLevel)
        {
            _isUnlocked = true;
        }

        _levelSelectScreen = transform.GetComponentInParent<LevelSelectScreen>();

        if (_levelSelectScreen != null)
        {
            _levelSelectScreen.LevelSelectedEvent += SetBackgroundState;
        }
        else
        {
            SetBackgroundState(LoadLevelScreen.LevelToLoad);
        }
    }

    void OnDestroy()
    {
        if (_levelSelectScreen != null)
        {
            _levelSelectScreen.LevelSelectedEvent -= SetBackgroundState;
        }
    }

    private void SetBoosterStates()
    {
        var hasSpeedUnlocked = BoosterManager.Have(Booster.GetIdForCurrentDifficulty(Booster.BoosterType.SPEED, _level));
        var hasShieldUnlocked = BoosterManager.Have(Booster.GetIdForCurrentDifficulty(Booster.BoosterType.SHIELD, _level));
        var hasMagnetUnlocked = BoosterManager.Have(Booster.GetIdForCurrentDifficulty(Booster.BoosterType.MAGNET, _level));

        _speed.gameObject.SetActive(hasSpeedUnlocked);
        _shield.gameObject.SetActive(hasShieldUnlocked);
        _magnet.gameObject.SetActive(hasMagnetUnlocked);
    }

    /// <summary>
    /// For an unlocked level, the selected background replaces the unlocked one. A locked level
    /// keeps its locked background even when it is selected.
    /// </summary>
    private void SetBackgroundState(int pLevel)
    {
        var selected = pLevel == _level;

        _backgroundSelected.gameObject.SetActive(selected);
        _backgroundLocked.gameObject.SetActive(!_isUnlocked);
        _backgroundUnlocked.gameObject.SetActive(_isUnlocked && !selected);
    }
}
