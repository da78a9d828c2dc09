/*
 * A single shared purchase-progress popup. It is instantiated from the Resources prefab on the
 * first Show and kept in the static _activePopup, and later calls reuse it. Show displays the
 * loading text. Fail swaps in the fail text and hides the popup after two seconds. HidePopup only
 * deactivates the container, so the instance persists. IsVisible tracks the container's state for
 * callers such as the shop's back-key check.
 */
using UnityEngine;
using Quaravel;

public class IAPLoadingPopup : MonoBehaviour {

	[SerializeField] private DynamicFont _loadingText;
	[SerializeField] private DynamicFont _failText;
	[SerializeField] private GameObject _container;
	public bool IsVisible;

	static IAPLoadingPopup _activePopup;

	void Awake() {
		// Keeps a freshly instantiated popup hidden until Setup activates it.
		_container.SetActive(false);
	}


	static IAPLoadingPopup CreateInstance() {
		GameObject popupObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/IAPLoadingPopup"));
		IAPLoadingPopup popup = popupObject.GetComponent<IAPLoadingPopup>();
		popup.transform.position = Vector3.zero;
		_activePopup = popup;
		return popup;
	}

	public static IAPLoadingPopup Show(string pText = "") {
		if (_activePopup == null) {
			_activePopup = CreateInstance();
		}
		_activePopup.Setup(pText);
		return _activePopup;
	}

	public static IAPLoadingPopup Fail() {
		return Fail(string.Empty);
	}

	public static IAPLoadingPopup Fail(string pText) {
		// Calls Show first so the popup exists and its container is active, then replaces the
		// loading text with the fail text.
		IAPLoadingPopup popup = Show(string.Empty);
		popup.ShowFailText(pText);
		Quaravel.Timer.Delay(2, delegate {
			HidePopup();
		});
		return popup;
	}

	void Setup(string pText) {
		IsVisible = true;
		_container.SetActive(true);
		// An empty argument keeps whatever loading text was set before, so earlier text carries
		// over between calls.
		if (!string.IsNullOrEmpty(pText)) {
			_loadingText.Text = pText;
		}
		_loadingText.gameObject.SetActive(true);
		_failText.gameObject.SetActive(false);
	}


	public static void HidePopup() {
		// Does nothing if no popup has been created yet.
		if(_activePopup == null) return;
		_activePopup.Hide();
	}

	void Hide() {
		IsVisible = false;
		_container.SetActive(false);
	}

	public void ShowFailText(string pText = "") {
		if (!string.IsNullOrEmpty(pText)) {
			_failText.Text = pText;
		}
		_loadingText.gameObject.SetActive(false);
		_failText.gameObject.SetActive(true);
	}
}
