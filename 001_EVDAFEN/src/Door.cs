/*
 * Opens a door when the world flag it watches reaches its threshold, or at Start if the flag is 0.
 * Opening plays the animation and routes frame events to play a sound. It turns the collider off
 * after 0.667 seconds. The flag subscription lasts from OnEnable to OnDisable.
 */
using UnityEngine;

public class Door : Entity
{
	static int audioIndex = 0;

	public AudioClip Sfx;
	public int flag;
	public int threshold = 1;

	private bool _isOpen;

	private tk2dAnimatedSprite _sprite;
	
	void Awake()
    {
        _sprite = GetComponentInChildren<tk2dAnimatedSprite>();
	}
	
	void OnEnable()
	{
        World.SignalFlagChanged += HandleWorldSignalFlagChanged;
	}

    void OnDisable()
	{
        World.SignalFlagChanged -= HandleWorldSignalFlagChanged;
	}

	void Start()
	{
		if (this.flag == 0) Open();
	}

	void HandleWorldSignalFlagChanged (int pFlag, int newValue)
	{
		if (flag != pFlag) return;
		// A door that is already open ignores later flag changes.
		if (_isOpen) return;

		// With the default threshold of 1, the first value of 1 or more opens the door.
		if (newValue >= threshold)
			Open();
	}

	void Open ()
	{
		_isOpen = true;
		
		_sprite.Play("DoorOpen");
        _sprite.animationEventDelegate = OnAnimationEvent;
        
        Invoke("DisableCollider", 0.667f);
	}

    void DisableCollider()
	{
        collider.enabled = false;
	}


    public void OnAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        switch (clip.frames[frameNum].eventInfo)
        {
            case "collider":
                break;
            case "sound":
				EVDAFEN.Audio.Play("door" + audioIndex, Sfx, transform.position);
            	// This counter is static and shared by all doors. It cycles the key from door0 to
            	// door4.
            	audioIndex = (audioIndex + 1) % 5;
                break;        
        }
    }

}
