/*
 * A Quaravel login popup, loaded as a prefab from Resources and attached in front of the main
 * camera. Only one of three containers is shown at a time: login, waiting or success. Pressing
 * login switches to waiting and raises Accepted with the username and password. The caller then
 * answers with TryAgain or LoginSucceeded. Close raises PopupClosed and destroys the popup.
 */
using System;
using UnityEngine;
using EVDAFEN;

public class QuaravelLoginPopup : MonoBehaviour
{
	private const string PopupResourcePath = "Prefabs/UI/QuaravelLoginPopup";

	public event Action<string, string> Accepted;

	public event Action Canceled;

	/// <summary>
	/// Unlike Accepted and Canceled, this is a plain delegate field, so a caller can replace it by
	/// assignment.
	/// </summary>
	public Action PopupClosed;

	[SerializeField]
	private SimpleButton _backButton;

	[SerializeField]
	private SimpleButton _loginButton;

	[SerializeField]
	private SimpleButton _getQuaravelButton;

	[SerializeField]
	private SimpleButton _successContinueButton;

	[SerializeField]
	private InputBox _usernameBox;

	[SerializeField]
	private InputBox _passwordBox;

	[SerializeField]
	private DynamicFont _errorText;

	[SerializeField]
	private GameObject _loginContainer;
	
	[SerializeField]
	private GameObject _waitContainer;
	
	[SerializeField]
	private GameObject _successContainer;

	private void Awake()
	{
		_backButton.ButtonUpEvent += HandleBackButton;
		_loginButton.ButtonUpEvent += HandleLoginButton;
		_successContinueButton.ButtonUpEvent += HandleSuccessContinueButton;
		_getQuaravelButton.ButtonUpEvent += HandleQuaravelButton;
	}

	private void HandleQuaravelButton(SimpleButton source)
	{
		DarkNebulaQuaravel.Connect.OpenAppStore();
	}

	private void HandleSuccessContinueButton(SimpleButton source)
	{
		Close();
	}

	private void Start()
	{
		_successContinueButton.Text = "CONTINUE".Localize().ToUpper();
		_loginButton.Text = "LOG IN".Localize();
		_getQuaravelButton.Text = "GET QUARAVEL".Localize();

		_errorText.Text = string.Empty;

		Show(_loginContainer);
	}

	private void Show(GameObject pContainer)
	{
		DarkNebulaMetrics.QuaravelConnectTry();

		// Each container is compared with the argument, so exactly the matching one is active.
		_loginContainer.SetActive(_loginContainer == pContainer);
		_waitContainer.SetActive(_waitContainer == pContainer);
		_successContainer.SetActive(_successContainer == pContainer);
	}

	private void HandleBackButton(SimpleButton pButton)
	{
		// cancel
		if (Canceled != null) {
			Canceled();
		}

		DarkNebulaMetrics.QuaravelConnectCancel();

		Close();
	}

	private void HandleLoginButton(SimpleButton source)
	{
		Show(_waitContainer);

		// accept
		if (Accepted != null) {
			Accepted(_usernameBox.Text, _passwordBox.Text);
		}
	}

	public void Close()
	{
		if (PopupClosed != null) {
			PopupClosed();
		}

		Destroy(gameObject);
	}

	public void TryAgain(string pMessage)
	{
		_errorText.Text = pMessage;
		// Only the password is cleared; the username is kept for the retry.
		_passwordBox.Text = string.Empty;

		Show(_loginContainer);
	}

	public void LoginSucceeded()
	{
		DarkNebulaMetrics.QuaravelConnectSuccess();

		Show(_successContainer);
	}

	public static QuaravelLoginPopup Open()
	{
		QuaravelLoginPopup popup = (QuaravelLoginPopup)Instantiate(Resources.Load<QuaravelLoginPopup>(PopupResourcePath));
		// Open returns null if the instance is null, so callers must check the result.
		if (popup != null) {
			popup.transform.parent = Camera.main.transform;
			// The popup is placed 10 units past the camera's near clip plane, so it renders in
			// front of the camera.
			popup.transform.localPosition = new Vector3(0f, 0f, Camera.main.nearClipPlane + 10f);
		}
		return popup;
	}
}
