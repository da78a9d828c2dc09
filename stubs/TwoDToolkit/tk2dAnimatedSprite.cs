// Stands in for 2D Toolkit's tk2dAnimatedSprite: the older animated sprite, playing clips like
// tk2dSpriteAnimator, with Play()/Stop()/Pause() and handler delegates for clip completion and frame events.
public class tk2dAnimatedSprite : tk2dSpriteAnimator
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	/// <summary>
	/// Resumes a paused clip; otherwise plays the current clip (the default clip if none has played)
	/// from its start.
	/// </summary>
	public void Play()
	{
		if (IsPaused)
		{
			SetPaused(false);
			return;
		}
		tk2dSpriteAnimationClip clip = CurrentClip != null ? CurrentClip : DefaultClip;
		if (clip != null)
		{
			PlayFromStart(clip);
		}
	}

	/// <summary>
	/// Stops on the frame shown; the next Play() starts the clip over.
	/// </summary>
	public void Stop()
	{
		StopPlaying();
	}

	public void Pause()
	{
		SetPaused(true);
	}

	protected override void OnFrameEvent(tk2dSpriteAnimationClip pClip, tk2dSpriteAnimationFrame pFrame, int pFrameNum)
	{
		if (animationEventDelegate != null)
		{
			animationEventDelegate(this, pClip, pFrame, pFrameNum);
		}
	}

	protected override void OnClipCompleted(tk2dSpriteAnimationClip pClip)
	{
		base.OnClipCompleted(pClip);
		if (animationCompleteDelegate != null)
		{
			animationCompleteDelegate(this, ClipId(pClip));
		}
	}
}
