/*
 * Runs the avatar shop scene. Once the ad request for this screen reports back, it wires the
 * buttons and lays out one AvatarButton per avatar in a swipe selector. It then keeps the price,
 * the name and the buy or equip button in step with the selected avatar. Buying spends hard
 * currency and unlocks the avatar; if spending fails, an alert offers a trip to the in-app store.
 * Equip, Back and Escape all fade out and load the scene held in PreviousScene, which
 * AvatarSimpleButton sets before opening the shop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVDAFEN;

public class AvatarShopScreen : MonoBehaviour
{	
	[SerializeField]
	private AvatarButton _avatarButtonPrefab;
	[SerializeField]
	private SimpleButton _purchaseButton;
	[SerializeField]
	private SimpleButton _equipButton;
	[SerializeField]
	private SimpleButton _backButton;
	[SerializeField]
    private Alert _alertScreen;
    [SerializeField]
    private DynamicFont _price;
	[SerializeField]
    private GameObject _priceInfo;
	[SerializeField]
    private DynamicFont _avatarName;
	[SerializeField]
    private AudioClip _swapSound;
	[SerializeField]
    private MenuHeader _menuHeader;

    [SerializeField]
    private SwipeSelector _swiper;

    /// <summary>
    /// Scene loaded when leaving the shop; it stays BoosterSelection unless a caller sets it first.
    /// </summary>
    public static string PreviousScene = "BoosterSelection";

    private List<AvatarButton> _avatarButtons = new List<AvatarButton>();

    private CameraFade fade;

	private Avatar _visibleAvatar;

	void Start()
    {
		// StartProcedure runs only inside the callback passed to Wait, so no button, avatar or
		// fade exists until the ad result arrives.
		DarkNebulaAdsManager.Instance.ShowAd("AvatarSelect").Wait(new Action<string> (result =>
		{
			StartProcedure();
		}));
    }

	void StartProcedure()
	{
		_equipButton.Text = "EQUIP VESSEL BUTTON".Localize();
		_purchaseButton.Text = "BUY".Localize();
		_menuHeader.SetTitleID("AVATAR HEADER");
		_alertScreen.gameObject.SetActive(false);
		
		_isEnabled = true;
		
		// GotoPreviousScene calls FadeOut on this field, so it must be created before any leave
		// handler can fire.
		fade = gameObject.AddComponent<CameraFade>();
        fade.FadeIn();
		
		_purchaseButton.ButtonUpEvent += HandlePurchaseEvent;
        _menuHeader.BackButton.ButtonUpEvent += HandleBackEvent;
		_equipButton.ButtonUpEvent += HandleEquipEvent;

		InitAvatars();	//Instantiate avatars

        // Hooked up only after InitAvatars, which has already set the first selection and
        // refreshed the text itself.
        _swiper.SelectedIndexChanged += (a) => { UpdateInfoText(); };
	}
	
	void InitAvatars()
	{
        // The difference of the two corners is the full width.
        Vector3 topRight = Camera.main.ViewportToWorldPoint(Vector3.one);
        Vector3 bottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        // Buttons are spaced half a screen apart: with a world width of 10, avatar 0 sits at x 0,
        // avatar 1 at 5 and avatar 2 at 10.
        float halfScreenWidth = (topRight.x - bottomLeft.x) / 2;

        List<string> titleStringsIDs = new List<string>();

		int n = 0;
		foreach(Avatar avatar in AvatarManager.Instance.AllAvatars)
		{
			var avatarButton = (AvatarButton)Instantiate(_avatarButtonPrefab);
			_avatarButtons.Add(avatarButton);
			
			avatarButton.Avatar = avatar;
			avatarButton.name = avatar.name;
			avatarButton.transform.parent = this.transform;

            titleStringsIDs.Add(avatar.LocalisedName);

            _swiper.Add(avatarButton.transform, new Vector3(n * halfScreenWidth, 0, 0));
			n++;
		}
        // Starts the selector on the button whose avatar is the currently active one.
        _swiper.SelectedIndex = _avatarButtons.FindIndex(x => x.Avatar == AvatarManager.Instance.ActiveAvatar);

        UpdateInfoText();
    }
	
	void UpdateInfoText()
	{
		Audio.Play("swap" + Time.realtimeSinceStartup, _swapSound);
		// Caches the selected avatar; the purchase, equip and bounce handlers all act on
		// _visibleAvatar rather than reading the selector again.
		_visibleAvatar = _avatarButtons[_swiper.SelectedIndex].Avatar;
		_price.Text = _visibleAvatar.Price.ToString();
		
		_avatarName.Text = _visibleAvatar.LocalisedName;

		UpdateButtonsAndPrice();
	}
	
	void BounceActiveButton()
	{
		foreach (AvatarButton currentAvatar in _avatarButtons)
		{
			if(currentAvatar.Avatar == _visibleAvatar)
			{
				currentAvatar.Bounce();
			}
		}
	}
	
	void UpdateButtonsAndPrice()
	{
		// Owned avatars show Equip; unowned ones show the price and Buy. Every button's lock state
		// is refreshed too, so a purchase updates its icon in the strip.
		var unlocked = _visibleAvatar.Owned;
		
		_priceInfo.SetActive(!unlocked);
		_purchaseButton.gameObject.SetActive(!unlocked);
		_equipButton.gameObject.SetActive(unlocked);
		foreach (AvatarButton currentAvatar in _avatarButtons)
		{
			currentAvatar.UpdateLockStatus();
		}
	}
	
	void MoveButtonToPosition(AvatarButton pAvatarButton, Vector3 pNewPosition, bool pSnap)
    {
        if (pSnap)
        {
            pAvatarButton.transform.localPosition = pNewPosition;
        }
        else
        {
            Go.to(pAvatarButton.transform, 0.2f, new GoTweenConfig().localPosition(pNewPosition).onComplete(a =>
            {

            }));
        }
    }
	
	void ShowConfirmBuyHCScreen()
    {
		// Both alert handlers are added each time the alert opens; HideConfirmBuyHCScreen removes
		// them so they do not pile up across repeated failed purchases.
		_alertScreen.gameObject.SetActive(true);
        _alertScreen.SetTitle("HC NEEDED");
        _alertScreen.SetBody("HC NEEDED TEXT");
		_alertScreen.EventYES += GotoHCShop;
		_alertScreen.EventNO += HideConfirmBuyHCScreen;
    }
	
	void HideConfirmBuyHCScreen()
	{
		_alertScreen.gameObject.SetActive(false);
		_alertScreen.EventYES -= GotoHCShop;
		_alertScreen.EventNO -= HideConfirmBuyHCScreen;
	}
	
	void GotoHCShop()
	{
		HideConfirmBuyHCScreen();
		StartCoroutine(LoadStore());
	}

    IEnumerator LoadStore()
    {
        IAPShopScreen.PreviousScene = Application.loadedLevelName;
        // Looks up the CameraFade added in StartProcedure; if none is found, the store loads at
        // once and a warning is logged.
        CameraFade fade = FindObjectOfType<CameraFade>();
        if (fade != null)
        {
            fade.FadeOut();
            yield return new WaitForSeconds(0.5f);
        }
        else
            Debug.LogWarning("Found no camera fade. There should be one...");
		
        Application.LoadLevel("IAPShop");
    }
	
	private void HandlePurchaseEvent(SimpleButton pButton)
    {
		// When Spend returns true, the avatar is unlocked, the buttons refresh and its icon
		// bounces; otherwise the HC alert opens.
		if(HardCurrencyManager.Instance.Spend(_visibleAvatar.Price))
		{		
			DarkNebulaMetrics.CurrencyPurchase(_visibleAvatar.ID);
			AvatarManager.UnlockAvatar(_visibleAvatar);
	        UpdateButtonsAndPrice();
	        BounceActiveButton();
        } 
		else 
		{	
			ShowConfirmBuyHCScreen();
        }
    }
	
	private void HandleEquipEvent(SimpleButton source)
    {
		AvatarManager.Instance.ActiveAvatar = _visibleAvatar;
		StartCoroutine(GotoPreviousScene());
    }
	
	void HandleBackEvent(SimpleButton pButton)
    {
        StartCoroutine(GotoPreviousScene());
    }

    private bool _isEnabled = false;

	void Update()
	{
		if(_isEnabled)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
				StartCoroutine(GotoPreviousScene());
		}
	}
	
    IEnumerator GotoPreviousScene()
    {
		// Unhooks Purchase and Back and stops Escape handling before the half-second fade, then
		// loads PreviousScene.
		_purchaseButton.ButtonUpEvent -= HandlePurchaseEvent;
		_menuHeader.BackButton.ButtonUpEvent -= HandleBackEvent;
		_isEnabled = false;
		
		fade.FadeOut();
		yield return new WaitForSeconds(0.5f);
		
        Application.LoadLevel(PreviousScene);
    }
}
