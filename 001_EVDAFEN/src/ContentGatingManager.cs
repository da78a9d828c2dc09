using EVDAFEN;

/// <summary>
/// Levels behind a gate that must be unlocked before they can be played. Nothing names a gated
/// level, so none is gated; unlocked gates are kept in a PersistentStore.
/// </summary>
public class ContentGatingManager
{
	private const string StorageInstanceKey = "ContentGates";

	private static ContentGatingManager _instance;
	private PersistentStore _storage;

	public ContentGatingManager()
	{
		_storage = PersistentStore.GetInstance(StorageInstanceKey);
	}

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
		return _storage.GetBool(GetGateKey(pLevel));
	}

	public void UnlockGate(int pLevel)
	{
		_storage.Set(GetGateKey(pLevel), true);
	}

	private string GetGateKey(int pLevel)
	{
		return "Gate" + pLevel;
	}
}
