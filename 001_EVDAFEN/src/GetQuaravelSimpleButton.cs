using UnityEngine;
using System;
using static DarkNebulaQuaravel;
using Quaravel;

/// <summary>
/// Shows a button that connects to quaravel while the current client is not authorized.
/// </summary>
public class GetQuaravelSimpleButton : SimpleButton
{
	public Action ButtonUpdated;

	/// <summary>
	/// Called on load, because quaravel should initialize prior to this object.
	/// </summary>
	public override void Start()
	{
		base.Start();
		UpdateStatus();
	}

	/// <summary>
	/// Hides or shows the object according to whether the current client is authorized
	/// </summary>
	public void UpdateStatus()
	{
		// Visible only while not authorized, so a successful authorize hides this button.
		// ButtonUpdated fires after every update, including the one from Start.
		gameObject.SetActive(!DarkNebulaQuaravel.Connect.IsAuthorized);

		if (ButtonUpdated != null)
			ButtonUpdated();
	}

	/// <summary>
	/// Authorize and update status when done
	/// </summary>
	public override void OnButtonUp()
	{
		// The wait popup opened here is closed in the result callback for every outcome.
		GenericWaitPopup.Show();

		DarkNebulaMetrics.QuaravelConnectTry();

		// Each outcome is sent to metrics: approval, cancel, or failure tagged with the result
		// name.
		DarkNebulaQuaravel.Connect.Authorize().Wait(pResult =>
		{
			if (pResult == AuthorizationResult.Granted)
			{
				DarkNebulaMetrics.QuaravelConnectSuccess();
			}
			// No result means cancelled: Denied (given also for a refused password) is sent as the cancel.
			else if (pResult == AuthorizationResult.Denied)
			{
				DarkNebulaMetrics.QuaravelConnectCancel();
			}
			else
			{
				DarkNebulaMetrics.QuaravelConnectFail(pResult.ToString());
			}

			GenericWaitPopup.HidePopup();

			UpdateStatus();
		});


		// Base button handling runs on every press, whatever the result.
		base.OnButtonUp();
	}
}
