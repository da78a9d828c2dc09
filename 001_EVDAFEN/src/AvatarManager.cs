/*
 * Lazily created singleton that loads the avatar assets from the Avatars resource folder, tracks
 * the chosen avatar and stores its ID in user settings. Ownership and unlocking go through the
 * shared purchase store. On first read, the active avatar is looked up from the saved ID, and if
 * that fails it falls back to the avatar flagged as default.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarManager {

	static AvatarManager _instance;
    Avatar _activeAvatar;
	List<Avatar> _allAvatars = new List<Avatar>();

	public static AvatarManager Instance {
		get {
			if(_instance == null) {
				_instance = new AvatarManager();
			}

			return _instance;
		}
	}

	public Avatar ActiveAvatar {
		get {
			if(_activeAvatar == null) {
				_activeAvatar = GetActiveAvatarFromPlayerPrefs();
                UserSettings.Instance.ActiveAvatarId = _activeAvatar.ID;
			}

			return _activeAvatar;
		}
		set {
			_activeAvatar = value;
            UserSettings.Instance.ActiveAvatarId = _activeAvatar.ID;
		}
	}

	public List<Avatar> AllAvatars {
		get {
			// The list is filled only while it is empty, so assets load on first access. If the
			// folder holds no avatars, the load is repeated on every call.
			if(_allAvatars.Count == 0) {
				var avatars = Resources.LoadAll("Avatars");
				foreach(var avatar in avatars) {
					_allAvatars.Add((Avatar)avatar); 
				}
			}

			return _allAvatars;
		}
	}
		
	public static void UnlockAvatar(Avatar pAvatar)
	{
        UserPurchases.Instance.GiveProduct(pAvatar.ID);
	}

	public void UnlockAllAvatars()
	{
		foreach(var avatar in AllAvatars)
		{
		    UnlockAvatar(avatar);
		}
	}

	public static bool Have(string pAvatarID)
	{
		return UserPurchases.Instance.HasProduct(pAvatarID);
	}

	Avatar GetActiveAvatarFromPlayerPrefs() {
     	foreach(var avatar in AllAvatars) {
			if(UserSettings.Instance.ActiveAvatarId == avatar.ID)
				return avatar;
		}

		return GetDefaultAvatar();
	}

    Avatar GetDefaultAvatar() {
        foreach(var avatar in AllAvatars) {
            if (avatar.DefaultAvatar)
                return avatar;
        }
        // Null when no avatar has the default flag.
        return null;
    }

}
