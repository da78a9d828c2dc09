/*
 * Shows a shop screen for the booster held in BoosterManager.Instance.BoosterToBuy, and only after
 * the "BoosterShop" ad call completes does it run StartProcedure to label, wire and fade in the
 * screen. A purchase tries to spend hard currency for the product's price; on success it records
 * metrics, unlocks the booster and fades back to the booster selection scene. On failure it opens
 * an alert whose yes handler fades to the IAP shop scene and whose no handler just closes it. The
 * back button and Escape both take the same fade-out-and-load path.
 */
using System;
using System.Collections;

using EVDAFEN;
using UnityEngine;

public class BoosterShopScreen : MonoBehaviour
{
	[SerializeField]
	private SimpleButton	_purchaseButton;
	[SerializeField]
	private MenuHeader 		_menuHeader;
	[SerializeField]
	private tk2dSprite		_icon;
	[SerializeField]
	private DynamicFont		_description;
	[SerializeField]
	private DynamicFont		_name;
	[SerializeField]
	private DynamicFont		_price;		
	[SerializeField]
	private Alert			_alertScreen;
	
	/// <summary>
	/// Created in StartProcedure, so it is null until the ad call completes; GotoPreviousScene
	/// relies on it.
	/// </summary>
	private CameraFade	fade;
	private Product _currentProduct;
	/// <summary>
	/// Gates Escape handling in Update: false until setup finishes and set false again once a scene
	/// change begins.
	/// </summary>
	private bool 		_isEnabled = false;
	private string 		_previousScene = "BoosterSelection";
	
	void Start()
	{
		// All setup is deferred to the Wait callback, so until the ad finishes the buttons have no
		// handlers and Escape is ignored.
		DarkNebulaAdsManager.Instance.ShowAd("BoosterShop")
			.Wait(_ => { StartProcedure(); });
	}
	
	private void StartProcedure()
	{
		_purchaseButton.Text = "BUY".Localize();
		_menuHeader.SetTitleID("PURCHASE HEADER", false);
		
		_alertScreen.gameObject.SetActive(false);
		_isEnabled = true;
		fade = gameObject.AddComponent<CameraFade>();
		fade.FadeIn();
		
		_purchaseButton.ButtonUpEvent+=HandlePurchaseEvent;
		_menuHeader.BackButton.ButtonUpEvent+=HandleBackEvent;
		
		// With no booster to buy, the labels stay as authored and _currentProduct stays null.
		if(BoosterManager.Instance.BoosterToBuy != null)
		{
			SetupBooster(BoosterManager.Instance.BoosterToBuy);
		}
	}
	
	private void SetupBooster(Booster pBooster)
	{
		_icon.SetSprite(pBooster.SpriteCollection, pBooster.IconID);
		_description.Text 	= pBooster.LocalisedDescription;
		_name.Text			= pBooster.LocalisedName;
		_price.Text			= pBooster.Price.ToString();
		
		// Kept as a Product for price and ID, and cast back to Booster when its type is needed.
		_currentProduct = pBooster;
	}
	
	
	/// <summary>
	/// Each call adds the alert handlers and HideConfirmBuyHCScreen removes them, so a show/hide
	/// pair leaves none attached.
	/// </summary>
	private void ShowConfirmBuyHCScreen()
	{
		_alertScreen.gameObject.SetActive(true);
		_alertScreen.SetTitle("HC NEEDED");
		_alertScreen.SetBody("HC NEEDED TEXT");
		
		_alertScreen.EventYES += GotoHCShop;
		_alertScreen.EventNO += HideConfirmBuyHCScreen;
	}
	
	private void HideConfirmBuyHCScreen()
	{
		_alertScreen.gameObject.SetActive(false);
		_alertScreen.EventYES -= GotoHCShop;
		_alertScreen.EventNO -= HideConfirmBuyHCScreen;
	}
	
	private void GotoHCShop()
	{
		HideConfirmBuyHCScreen();
		StartCoroutine(LoadStore());
	}	

	IEnumerator LoadStore()
	{
		// Records this scene's name so the IAP shop knows where it was entered from.
		IAPShopScreen.PreviousScene = Application.loadedLevelName;
		
		// This local shadows the field; the lookup normally finds the CameraFade added in
		// StartProcedure.
		CameraFade fade = FindObjectOfType<CameraFade>();
		
		if (fade != null)
		{
			fade.FadeOut();
			yield return new WaitForSeconds(0.5f);
		} else
			Debug.LogWarning("Found no camera fade. There should be one...");
		
        Application.LoadLevel("IAPShop");
	}

	/// <summary>
	/// Picks one per-type metric call from the booster's type; a type other than the three listed
	/// records nothing here.
	/// </summary>
	private void NotifyFlurryOfCurrentBooster()
	{
		Booster booster = (Booster)_currentProduct;
		
		if(booster.Type == Booster.BoosterType.SPEED)
		{
			DarkNebulaMetrics.LevelUpgradeSpeed(LoadLevelScreen.LevelToLoad);	
		}
		else if(booster.Type == Booster.BoosterType.SHIELD)
		{
			DarkNebulaMetrics.LevelUpgradeShield(LoadLevelScreen.LevelToLoad);	
		}
		else if(booster.Type == Booster.BoosterType.MAGNET)
		{
			DarkNebulaMetrics.LevelUpgradeMagnet(LoadLevelScreen.LevelToLoad);	
		}
	}
	
	private void HandlePurchaseEvent(SimpleButton pButton)
	{
		// Spend returning false means the price could not be paid, which leads to the offer to buy
		// more currency instead.
		if(HardCurrencyManager.Instance.Spend(_currentProduct.Price))
		{
			NotifyFlurryOfCurrentBooster();
			
			DarkNebulaMetrics.LevelUpgrade(_currentProduct.ID, LoadLevelScreen.LevelToLoad);
			DarkNebulaMetrics.CurrencyPurchase(_currentProduct.ID);
			BoosterManager.UnlockBooster(_currentProduct.ID, true);
			StartCoroutine(GotoPreviousScene());
		}
		else
		{
			ShowConfirmBuyHCScreen();
		}
	}
	
	private void HandleBackEvent(SimpleButton pButton)
	{
		StartCoroutine(GotoPreviousScene());	
	}

	void Update()
	{
		if(_isEnabled && Input.GetKeyUp(KeyCode.Escape))
		{
			StartCoroutine(GotoPreviousScene());
		}	
	}
	
	private IEnumerator GotoPreviousScene()
	{
		// Handlers are removed and _isEnabled cleared before the half-second fade, so further
		// button presses or Escape cannot start a second transition.
		_purchaseButton.ButtonUpEvent-=HandlePurchaseEvent;
		_menuHeader.BackButton.ButtonUpEvent-=HandleBackEvent;
		_isEnabled = false;

		fade.FadeOut();
		yield return new WaitForSeconds(0.5f);
		// The return scene is always "BoosterSelection"; nothing in this class changes
		// _previousScene.
		Application.LoadLevel(_previousScene);
	}
}
