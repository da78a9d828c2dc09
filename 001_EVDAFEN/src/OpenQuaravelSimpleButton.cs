using UnityEngine;
using System;
using static DarkNebulaQuaravel;

/// <summary>
/// Showhs the given link if the quaravel app is installed, and the link to install it otherwise.
/// </summary>
public class OpenQuaravelSimpleButton : SimpleButton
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
		// The reverse of GetQuaravelSimpleButton: visible only while authorized.
		gameObject.SetActive(DarkNebulaQuaravel.Connect.IsAuthorized);

		if (ButtonUpdated != null)
			ButtonUpdated();
	}
	/// <summary>
	/// Open quaravel if installed, or app store
	/// </summary>
	public override void OnButtonUp()
	{
		// Without the client installed, the store page is opened instead.
		if (DarkNebulaQuaravel.Connect.IsClientInstalled)
			DarkNebulaQuaravel.Connect.OpenQuaravel();
		else
			DarkNebulaQuaravel.Connect.OpenAppStore();

		base.OnButtonUp();
	}
}
