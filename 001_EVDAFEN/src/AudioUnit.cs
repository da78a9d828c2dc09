/*
 * Wraps one AudioSource as a reusable voice that can be played, faded out, paused, faded back in
 * and finally handed back through the Removed event. Stop and Pause only record a fade-out target;
 * Update applies the fade each frame and then either pauses the source or removes the unit. Resume
 * sets up an optional fade-in that Update also drives. Fades run on Time.realtimeSinceStartup, so
 * they are unaffected by Time.timeScale. Muting overrides both Volume and FadeVolume while keeping
 * the requested volume, so unmuting restores it.
 */
using UnityEngine;
using System;

public class AudioUnit : MonoBehaviour
{
    #region Enums

    public enum AudioType
    {
        SoundEffect,
        Music
    }

    #endregion Enums

    #region Members

    public AudioSource AudioSource;
    public AudioType Type;

    public string Id = string.Empty;

    /// <summary>
    /// Starts true, so Remove on a unit that has never been played raises nothing; Play clears it
    /// and Remove sets it again, so Removed fires at most once per play.
    /// </summary>
    private bool _isRemoved = true;
    private bool _isMute = false;
    private bool _pause = false;
    private bool _isPaused = false;
    private bool _stop = false;
    /// <summary>
    /// Fade-out state set by Stop and consumed by Update; the starting volume is captured so the
    /// ramp scales down from whatever the source had.
    /// </summary>
    private float _fadeOutCompleteTime = 0f;
    private float _fadeOutDuration = 0f;
    private float _fadeOutFromVolume = 0f;

    private float _volume = 1f;

    private bool _fadeIn = false;
    private float _fadeInCompleteTime = 0f;
    private float _fadeInDuration = 0f;

    /// <summary>
    /// Playback position used by Resume; refreshed every fade-out frame, so it ends at the point
    /// where the fade finished.
    /// </summary>
    private float _pausedAt = 0f;

    #endregion Members

    #region Events

    public event Action<AudioUnit> Removed;

    #endregion Events

    #region Interface Functions

    /// <summary>
    /// Only resets state flags; the caller is expected to have started AudioSource itself, as
    /// Audio.Play does just before calling this.
    /// </summary>
    public void Play()
    {
        _isRemoved = false;
        // A pooled unit may have been removed with a stop or pause still pending.
        _stop = false;
        _pause = false;
        _isPaused = false;
    }
    
    /// <summary>
    /// Reuses the fade-out path, with _pause telling Update to call AudioSource.Pause at the end
    /// instead of Remove.
    /// </summary>
    public void Pause (float pFadeTime = 0f)
    {
        _pause = true;
        _pausedAt = AudioSource.time;
        Stop(pFadeTime);
    }
    
    public void Resume(float pFadeTime = 0f)
    {
        _stop = false;
        _pause = false;
        _isPaused = false;
        // With no fade, the full stored volume is applied at once; otherwise volume starts at 0
        // and Update ramps it up.
        if (pFadeTime <= 0f)
        {
            _fadeIn = false;
            FadeVolume = _volume;
        }
        else
        {
            _fadeInDuration = pFadeTime;
            _fadeInCompleteTime = Time.realtimeSinceStartup + _fadeInDuration;
            _fadeIn = true;
            FadeVolume = 0f;
        }
        
        // AudioSource.Play is called before seeking, so playback continues from the recorded
        // position instead of the clip start.
        AudioSource.Play();
        AudioSource.time = _pausedAt;
    }

    private void Update()
    {
        if(_stop)
        {
            // Linear ramp to zero: from volume 0.8 with a 2 s fade and 0.5 s left, volume is 0.8 *
            // 0.25 = 0.2.
            float timeLeft = Mathf.Max(0f, _fadeOutCompleteTime - Time.realtimeSinceStartup);
            FadeVolume = _fadeOutFromVolume * (timeLeft / _fadeOutDuration);
            _pausedAt = AudioSource.time;
            
            if (timeLeft <= 0f)
            {
                // A pending pause keeps the unit (and its id) active for Resume; a plain stop
                // returns it through Remove.
                if (_pause)
                {
                    _pause = false;
                    _isPaused = true;
                    AudioSource.Pause();
                }
                else
                {
                    Remove();
                }
                
                _stop = false;
            }
        }
        else if (_fadeIn)
        {
            // Linear ramp up: with a 2 s fade and 1.5 s left, volume is _volume * 0.25; a stop in
            // progress takes precedence over this.
            float timeLeft = Mathf.Max(0f, _fadeInCompleteTime - Time.realtimeSinceStartup);
            FadeVolume = _volume * (1f - timeLeft / _fadeInDuration);
            if (timeLeft <= 0f)
            {
                _fadeIn = false;
            }
        }

        // Without a source or clip there is nothing to play, so the unit is returned right away.
        if (AudioSource == null || AudioSource.clip == null)
        {
            Remove();
        }
        else if (!_isPaused && (AudioSource.time >= AudioSource.clip.length || !AudioSource.isPlaying))
	    {
	        // Looping clips are rewound, and other clips are removed once finished. A paused unit
	        // is kept for Resume.
	        if (AudioSource.loop)
	        {
	            AudioSource.time = 0f;
	        }
	        else
	        {
	            Remove();
	        }
	    }
	}

    public void Stop(float pFadeTime)
    {
        _stop = true;
        _fadeOutDuration = pFadeTime;
        _fadeOutCompleteTime = Time.realtimeSinceStartup + _fadeOutDuration;
        _fadeOutFromVolume = AudioSource.volume;
        // A source already at zero, such as a muted unit, has nothing to fade, so it is removed
        // immediately.
        if (_fadeOutFromVolume == 0)
        {
            Remove();
        }
    }

    #endregion Interface Functions

    #region Properties
    
    public float Volume
    {
        set 
        {
            // The value is stored even while muted, so IsMute = false can restore it later.
            _volume = value;
            if (_isMute)
            {
                return;
            }

            AudioSource.volume = _volume;
        }
    }

    public float FadeVolume
    {
        set
        {
            // Fades never override mute, so a muted unit stays silent during a fade-in.
            if (_isMute)
            {
                return;
            }

            AudioSource.volume = value;
        }
    }

    public bool IsMute
    {
        get
        {
            return _isMute;
        }

        set
        {
            // Muting zeroes the source directly; unmuting restores the last value given to Volume,
            // not a mid-fade level.
            if (value)
            {
                _isMute = true;
                if (AudioSource != null)
                {
                    AudioSource.volume = 0f;
                }
            }
            else
            {
                _isMute = false;
                if (AudioSource != null)
                {
                    AudioSource.volume = _volume;
                }
            }
        }
    }

    #endregion Properties

    #region Core Functionality

    internal void Remove()
    {
        if (_isRemoved)
        {
            return;
        }

        // Subscribers run before the flag is set; in Audio they move the unit back into the pool
        // and drop it from the active set.
        if (Removed != null)
        {
            Removed(this);
        }

        _isRemoved = true;
    }

    #endregion Core Functionality
}
