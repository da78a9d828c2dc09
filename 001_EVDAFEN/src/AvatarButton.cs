/*
 * Shows one avatar as a button icon. Assigning Avatar swaps the icon sprite, and UpdateLockStatus
 * shows the lock icon and tints the icon grey until the avatar is owned. Bounce briefly enlarges
 * the icon, and Start records the icon's scale so Bounce can return to it.
 */
using UnityEngine;

public class AvatarButton : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite _lockedIcon;
	
	[SerializeField]
    private Avatar _avatar;

	[SerializeField]
    private tk2dSprite _avatarIcon;

	private Vector3 _defaultScale = Vector3.one;

	void Start()
	{
		_defaultScale = _avatarIcon.transform.localScale;
		UpdateLockStatus();
	}

    public void Bounce()
    {
        // The shrink back is started from the grow step's completion callback, so the two steps
        // play one after the other.
        Go.to(_avatarIcon.transform, 0.02f, new GoTweenConfig().scale(_defaultScale + Vector3.one).onComplete( a => 
        {
            Go.to(_avatarIcon.transform, 0.3f, new GoTweenConfig().scale(_defaultScale).setEaseType(GoEaseType.BounceOut));
        }));
    }
	
	public Avatar Avatar
	{
        get
        {
            return _avatar;
        }
        
        set
        {
            _avatar = value;
			_avatarIcon.SetSprite(_avatar.SpriteCollection, _avatar.IconID);
        }
	}
	
	public void UpdateLockStatus()
	{
		_lockedIcon.gameObject.SetActive(!_avatar.Owned);
		if(_avatar.Owned)
			_avatarIcon.color = Color.white;
		else
			_avatarIcon.color = Color.grey;
	}
}
