// Stands in for 2D Toolkit's tk2dSpriteAnimator: a sprite that plays clips of its animation library in
// scaled time, frame by frame (the clip's fps is read every frame, so a change takes effect at once),
// and reports when a clip that plays once has completed.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : tk2dSprite
{
	[SerializeField] private tk2dSpriteAnimation _library;
	[SerializeField] private int _defaultClipId;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip _currentClip;
	/// <summary>
	/// Frames played since the clip started, counting past the end of a looping clip.
	/// </summary>
	private float _clipTime;
	private int _framesShown;
	private bool _playing;
	private bool _paused;

	public tk2dSpriteAnimationClip CurrentClip
	{
		get
		{
			return _currentClip;
		}
	}

	public tk2dSpriteAnimationClip GetClipByName(string pName)
	{
		if (_library == null)
		{
			return null;
		}
		foreach (tk2dSpriteAnimationClip clip in _library.clips)
		{
			if (clip.name == pName)
			{
				return clip;
			}
		}
		return null;
	}

	public void Play(string pName)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(pName);
		if (clip == null)
		{
			Debug.LogWarning("tk2d: no clip named '" + pName + "' in the animation library of " + name);
			return;
		}
		PlayFromStart(clip);
	}

	protected bool IsPaused
	{
		get
		{
			return _playing && _paused;
		}
	}

	protected tk2dSpriteAnimationClip DefaultClip
	{
		get
		{
			if (_library == null || _defaultClipId < 0 || _defaultClipId >= _library.clips.Length)
			{
				return null;
			}
			return _library.clips[_defaultClipId];
		}
	}

	protected int ClipId(tk2dSpriteAnimationClip pClip)
	{
		return _library == null ? -1 : Array.IndexOf(_library.clips, pClip);
	}

	/// <summary>
	/// Shows the clip's first frame at once (raising its event, if any) and plays on from there.
	/// </summary>
	protected void PlayFromStart(tk2dSpriteAnimationClip pClip)
	{
		_currentClip = pClip;
		_clipTime = 0f;
		_framesShown = 0;
		_playing = pClip.frames.Length > 0;
		_paused = false;
		if (_playing)
		{
			ShowFrame(0);
		}
	}

	protected void StopPlaying()
	{
		_playing = false;
		_paused = false;
	}

	protected void SetPaused(bool pPaused)
	{
		_paused = pPaused;
	}

	protected void Update()
	{
		if (!_playing || _paused)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = _currentClip;
		int frameCount = clip.frames.Length;
		_clipTime += Time.deltaTime * clip.fps;
		int target = Mathf.FloorToInt(_clipTime);
		bool completed = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && target >= frameCount;
		if (completed)
		{
			target = frameCount - 1;
		}
		// Every frame passed is shown in turn so that no frame event is skipped; a handler that plays
		// or stops a clip ends this run.
		while (_framesShown < target && _playing && _currentClip == clip)
		{
			_framesShown++;
			ShowFrame(_framesShown % frameCount);
		}
		if (completed && _playing && _currentClip == clip)
		{
			_playing = false;
			OnClipCompleted(clip);
		}
	}

	private void ShowFrame(int pFrame)
	{
		tk2dSpriteAnimationFrame frame = _currentClip.frames[pFrame];
		SetSprite(frame.spriteCollection, frame.spriteId);
		if (!string.IsNullOrEmpty(frame.eventInfo))
		{
			OnFrameEvent(_currentClip, frame, pFrame);
		}
	}

	protected virtual void OnFrameEvent(tk2dSpriteAnimationClip pClip, tk2dSpriteAnimationFrame pFrame, int pFrameNum)
	{
	}

	protected virtual void OnClipCompleted(tk2dSpriteAnimationClip pClip)
	{
		if (AnimationCompleted != null)
		{
			AnimationCompleted(this, pClip);
		}
	}
}
