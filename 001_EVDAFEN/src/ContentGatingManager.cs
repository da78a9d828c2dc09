/// <summary>
/// Levels behind a gate that must be unlocked before they can be played. Nothing names a gated
/// level, so none is gated and every gate is open.
/// </summary>
public class ContentGatingManager
{
	private static ContentGatingManager _instance;

	public static ContentGatingManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ContentGatingManager();
			}

			return _instance;
		}
	}

	public bool IsLevelGated(int pLevel)
	{
		return false;
	}

	public bool IsGateUnlocked(int pLevel)
	{
		return true;
	}

	public void UnlockGate(int pLevel)
	{
	}
}
