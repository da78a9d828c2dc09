/// <summary>
/// Outcome of a finished level, filled in place by World.TriggerEndOfLevel and read by the level
/// complete screens. A struct, so the static fields holding it need no creation and a LevelNum of
/// 0 means unset.
/// </summary>
public struct LevelCompleteResult
{
	public int LevelNum;
	public float CompletionTime;
	public int OrbsOnLevel;
	public int OrbsCollected;
	public bool Expert;
	public StarValue Star;
}
