/*
 * Extends the in-game options screen for the main menu. It adds a Normal/Expert flipper tied to
 * UserSettings.IsExpertMode, localizes the button labels and hides the restore-purchases button.
 */
using UnityEngine;
using EVDAFEN;

public class OptionScreen : IngameOptionScreen 
{
	[SerializeField]
	private SimpleButton _calibrateButton;

	[SerializeField]
	private SimpleButton _restorePurchaseButton;

	[SerializeField]
	private SimpleButton _backButton;

	public GameObject FlipperDifficulty;

	[SerializeField]
	private Alert _alertScreen;

	protected override void Start() 
	{
		base.Start();
		
		// Centers the screen at x and y zero but keeps its own depth.
		transform.position = new Vector3(0f, 0f, transform.position.z);
		FlipperDifficulty.GetComponent<FlipperButton>().Init(
			UserSettings.Instance.IsExpertMode, 
			"EXPERT", 
			"NORMAL", 
			"DIFFICULTY");
		// Each toggle writes straight to UserSettings, so the difficulty takes effect with no
		// confirm step.
		FlipperDifficulty.GetComponent<FlipperButton>().EventValueChanged += OnDifficultyValueChanged;

		_calibrateButton.Text = "CALIBRATE CONTROLS".Localize();
		_restorePurchaseButton.Text = "RESTORE PURCHASES".Localize();
		_backButton.Text = "GO BACK".Localize();

		_restorePurchaseButton.gameObject.SetActive(false);
	}

	protected override void UpdateSpheroButton()
	{
		base.UpdateSpheroButton();
	}

	private void HandleRestorPurchases(SimpleButton pButton)
	{
		IAPmanager.Instance.RestorePurchases(false);
	}

	void OnDisable()
	{
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public override void Update()
	{
		base.Update();
	}

	private static void OnDifficultyValueChanged(bool value)
	{
		UserSettings.Instance.IsExpertMode = value;
	}
}
