using EVDAFEN;

/// <summary>
/// Values that differ per build. They are read from the asset that
/// Resources/uFuga2/ActiveBuildVariables redirects to.
/// </summary>
public class CustomBuildVars : CustomBuildVariables<CustomBuildVars>
{
	/// <summary>
	/// Lives at the start of a level.
	/// </summary>
	public int Lives;

	/// <summary>
	/// Hard currency granted once, on the player's first start.
	/// </summary>
	public int StartupHC;

	/// <summary>
	/// Hard currency earned by collecting the hard currency orb in a level.
	/// </summary>
	public int InGameHCValue;

	/// <summary>
	/// Percent chance that a level shows its hard currency orb, until a chance is stored.
	/// </summary>
	public int HCSpawnChancePercent;

	/// <summary>
	/// The stored spawn chance never drops to or below this.
	/// </summary>
	public int HCSpawnChancePercentMinimum;

	public bool SpheroEnabled;

	/// <summary>
	/// Connects to the development Quaravel host instead of the production one.
	/// </summary>
	public bool QuaravelTargetDevEnvironment;

	public string FlurryAPIKey;
}
