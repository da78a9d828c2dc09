/*
 * The shop scene. Once the "IAPShop" ad call completes, StartProcedure starts the IAP service,
 * subscribes to every item's BuyClicked and the back button, and fades in. HandleBuy logs the
 * attempt, rejects offline purchases and shows the loading popup, then acts on the result. A
 * success grants the item and plays feedback, a failure shows fail text, and a cancel hides the
 * popup. The back button, Escape and the end of the unlock-all effect all leave through
 * LoadPreviousScene. That method unsubscribes, fades out, saves PlayerPrefs and loads
 * PreviousScene.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;
using Quaravel;

public class IAPShopScreen : MonoBehaviour {

	/// <summary>
	/// Static so another scene can set the return target before loading the shop. A null or empty
	/// value falls back to MainMenu.
	/// </summary>
	public static string PreviousScene = "MainMenu";

	[SerializeField] private MenuHeader _menuHeader;
	[SerializeField] private ParticleSystem _balanceChangeParticle;
	[SerializeField] private UnlockAllEffect _unlockAllEffectPrefab;
	[SerializeField] private HardCurrencyBalance _hcBalance;
	[SerializeField] private AudioClip _buySound;

	private IAPLoadingPopup _loadingPopup;
	[SerializeField] private System.Collections.Generic.List<IAPShopItem> _items = new System.Collections.Generic.List<IAPShopItem>();

	CameraFade fade;
	void Start () {
		DarkNebulaAdsManager.Instance.ShowAd("IAPShop").Wait(delegate(string obj) {
			StartProcedure();
		});
	}

	private void StartProcedure() {
		_menuHeader.SetTitleID("SHOP", false);
		Time.timeScale = 1.0f;

		IAPmanager.Instance.InitIAPService();
		foreach (IAPShopItem item in _items) {
			item.BuyClicked += HandleBuy;
		}
		_menuHeader.BackButton.ButtonUpEvent += HandleBackButton;
		fade = gameObject.AddComponent<CameraFade> ();
		fade.FadeIn ();

	}


	void PlayIWantItAllEffect() {
		// After the unlock-all purchase, the shop always returns to MainMenu, whichever scene
		// opened it.
		PreviousScene = "MainMenu";
		Audio.Play("buy",_buySound);
		UnlockAllEffect unlockAllEffectObject = (UnlockAllEffect)Instantiate(_unlockAllEffectPrefab);
		unlockAllEffectObject.transform.position = Camera.main.transform.position;
		// The scene change waits for the effect's completion event.
		unlockAllEffectObject.EffectComplete += () => {
			StartCoroutine(LoadPreviousScene());
		};
	}



	private void HandleBuy(IAPItem pItem) {
		DarkNebulaMetrics.PurchaseIAPTry (pItem.ID);
		// When offline, no purchase is attempted. The failure is logged, and Fail shows the
		// message and hides it after two seconds.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			DarkNebulaMetrics.PurchaseIAPFail (pItem.ID);
			IAPLoadingPopup.Fail("NO INTERNET".Localize());
			return;
		}
		_loadingPopup = IAPLoadingPopup.Show(string.Empty);
		IAPmanager.Instance.Purchase(pItem).Wait(delegate(InAppPurchaseResult pIAPResult) {
				if(pIAPResult.State == InAppPurchaseState.Successful) {
					// After a successful purchase, the flag is set before the item is granted and
					// the popup is hidden at the end.
					UserPurchases.Instance.HasPurchasedIAP = true;
					DarkNebulaMetrics.PurchaseIAPSuccess (pItem.ID);
					pItem.GiveItem();
					if (pItem is IAPItemHardCurrency) {
						_balanceChangeParticle.Play();
						Audio.Play("buy",_buySound);
					} else if (pItem is IAPItemIWantItAll) {
						PlayIWantItAllEffect();
					} else {
						Debug.LogError("Not a valid product");
					}
					IAPLoadingPopup.HidePopup();
				} else if(pIAPResult.State == InAppPurchaseState.Failed) {
					DarkNebulaMetrics.PurchaseIAPFail (pItem.ID);
					// The popup is reused: the fail text replaces the loading text, and the timer
					// hides it two seconds later.
					_loadingPopup.ShowFailText();
					Quaravel.Timer.Delay(2, delegate {
						IAPLoadingPopup.HidePopup();
					});
				} else if(pIAPResult.State == InAppPurchaseState.Cancelled) {
					DarkNebulaMetrics.PurchaseIAPCancel (pItem.ID);
					IAPLoadingPopup.HidePopup();
				}
		});
	}



	/// <summary>
	/// The back key is ignored until StartProcedure has added the fade and while the purchase popup
	/// is visible.
	/// </summary>
	void Update() {
		if (fade != null && Input.GetKeyUp (KeyCode.Escape)) {
			// A null _loadingPopup means no purchase has been started in this scene yet.
			if (_loadingPopup == null || !_loadingPopup.IsVisible) {
				StartCoroutine(LoadPreviousScene());
			}
		}
	}

	private void HandleBackButton(SimpleButton pButton) {
		StartCoroutine(LoadPreviousScene());
	}
	IEnumerator LoadPreviousScene() {
		// Unsubscribing first means item and back-button clicks do nothing during the fade-out.
		_menuHeader.BackButton.ButtonUpEvent -= HandleBackButton;
		foreach (IAPShopItem item in _items) {
			item.BuyClicked -= HandleBuy;
		}

		fade.FadeOut();
		yield return new WaitForSeconds(0.5f);

		string sceneToLoad = "MainMenu";
		if(!string.IsNullOrEmpty(PreviousScene)) {
			sceneToLoad = PreviousScene;
		} else {
			Debug.LogWarning("No previous scene set, going back to main menu");
		}
		// Writes any preference changes to disk before the scene is replaced.
		PlayerPrefs.Save();
		Application.LoadLevel(sceneToLoad);
	}
}
