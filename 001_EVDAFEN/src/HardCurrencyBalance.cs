/*
 * Shows the hard-currency balance next to a button that opens the shop scene. When HasUnlockAll is
 * set, Start deactivates the object before subscribing to anything. Otherwise Start subscribes to
 * the button and to HardCurrencyManager's balance event and shows the current amount immediately.
 * OnDestroy uses _hidden to unsubscribe only when Start actually subscribed.
 */
using System.Collections;
using UnityEngine;

public class HardCurrencyBalance : MonoBehaviour 
{
    [SerializeField]    private bool _hideAddButton = false;

    [SerializeField]    private    DynamicFont    _balanceText;
    [SerializeField]    private    SimpleButton   _addHCButton;

    [SerializeField]	private	   Transform	  _background;

    private             bool                       _hidden = false;

    private void Awake()
    {
        // When the add button is hidden, the background moves 50 units left in local space.
        if(_hideAddButton)
        {
           _addHCButton.gameObject.SetActive(false);
            _background.localPosition = new Vector3(_background.localPosition.x - 50.0f, _background.localPosition.y, _background.localPosition.z);
        }
    }

    private void Start()
    {
        if(UserPurchases.Instance.HasUnlockAll)
        {
            HideAll();
            return;
        }

        _addHCButton.ButtonUpEvent += HandleButtonUpEvent;
        HardCurrencyManager.Instance.BalanceChangedEvent += HandleBalanceChanged;
        HandleBalanceChanged();
    }

    private void HideAll()
    {
        _hidden = true;
        gameObject.SetActive(false);
    }

    private void HandleBalanceChanged()
    {
        _balanceText.Text = HardCurrencyManager.Instance.Amount.ToString();
    }

    private void HandleButtonUpEvent(SimpleButton source)
    {
        IAPShopScreen.PreviousScene = Application.loadedLevelName;
        StartCoroutine(LoadStore());
    }

    private void OnDestroy()
    {
        if(_hidden)
        {
            return;
        }

        _addHCButton.ButtonUpEvent -= HandleButtonUpEvent;
        HardCurrencyManager.Instance.BalanceChangedEvent -= HandleBalanceChanged;
    }

    /// <summary>
    /// Fades the camera and waits 0.5 s before loading IAPShop. With no CameraFade in the scene, it
    /// logs a warning and loads immediately.
    /// </summary>
    private IEnumerator LoadStore()
    {
        CameraFade fade = FindObjectOfType<CameraFade>();
        if(fade != null)
        {
            fade.FadeOut();
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            Debug.LogWarning("Found no camera fade. There should be one...");
        }
        Application.LoadLevel("IAPShop");
    }
}
