// Stands in for GoKit's tween: moves a transform from where it is when the tween starts (after its
// delay) to the config's end values over the duration, shaped by the ease, then calls the config's
// completion handler with itself.
using UnityEngine;

public class GoTween
{
	private readonly Transform _target;
	private readonly float _duration;
	private readonly GoTweenConfig _config;
	private float _delayLeft;
	private float _elapsed;
	private bool _started;
	private Vector3 _startScale;
	private Vector3 _startLocalPosition;

	internal GoTween(Transform pTarget, float pDuration, GoTweenConfig pConfig)
	{
		_target = pTarget;
		_duration = pDuration;
		_config = pConfig;
		_delayLeft = pConfig.Delay;
	}

	internal Transform Target
	{
		get
		{
			return _target;
		}
	}

	/// <summary>
	/// Runs the tween on by pDeltaTime seconds; true once it has completed or its target is gone.
	/// </summary>
	internal bool Advance(float pDeltaTime)
	{
		if (_target == null)
		{
			return true;
		}
		if (_delayLeft > 0f)
		{
			_delayLeft -= pDeltaTime;
			if (_delayLeft > 0f)
			{
				return false;
			}
			pDeltaTime = -_delayLeft;
		}
		if (!_started)
		{
			_started = true;
			_startScale = _target.localScale;
			_startLocalPosition = _target.localPosition;
		}
		_elapsed += pDeltaTime;
		float progress = _duration <= 0f ? 1f : Mathf.Min(1f, _elapsed / _duration);
		// The end values are met exactly, whatever rounding the ease leaves.
		float eased = progress >= 1f ? 1f : Ease(_config.EaseType, progress);
		if (_config.HasScale)
		{
			_target.localScale = _startScale + (_config.EndScale - _startScale) * eased;
		}
		if (_config.HasLocalPosition)
		{
			_target.localPosition = _startLocalPosition + (_config.EndLocalPosition - _startLocalPosition) * eased;
		}
		if (progress < 1f)
		{
			return false;
		}
		if (_config.CompleteHandler != null)
		{
			_config.CompleteHandler(this);
		}
		return true;
	}

	private static float Ease(GoEaseType pEaseType, float pProgress)
	{
		switch (pEaseType)
		{
		case GoEaseType.QuadOut:
			return 1f - (1f - pProgress) * (1f - pProgress);
		case GoEaseType.BounceOut:
			// Falls to the end and bounces three times, each bounce lower (quarter, sixteenth,
			// sixty-fourth of the drop).
			if (pProgress < 1f / 2.75f)
			{
				return 7.5625f * pProgress * pProgress;
			}
			if (pProgress < 2f / 2.75f)
			{
				pProgress -= 1.5f / 2.75f;
				return 7.5625f * pProgress * pProgress + 0.75f;
			}
			if (pProgress < 2.5f / 2.75f)
			{
				pProgress -= 2.25f / 2.75f;
				return 7.5625f * pProgress * pProgress + 0.9375f;
			}
			pProgress -= 2.625f / 2.75f;
			return 7.5625f * pProgress * pProgress + 0.984375f;
		default:
			return pProgress;
		}
	}
}
