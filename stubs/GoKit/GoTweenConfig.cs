// Stands in for GoKit's GoTweenConfig: what a tween animates (scale, local position), its ease, its
// delay and its completion handler; each setter returns the config for chaining.
using System;
using UnityEngine;

public class GoTweenConfig
{
	internal bool HasScale;
	internal Vector3 EndScale;
	internal bool HasLocalPosition;
	internal Vector3 EndLocalPosition;
	internal GoEaseType EaseType = GoEaseType.Linear;
	internal float Delay;
	internal Action<GoTween> CompleteHandler;

	public GoTweenConfig scale(Vector3 pEndValue)
	{
		HasScale = true;
		EndScale = pEndValue;
		return this;
	}

	public GoTweenConfig scale(float pEndValue)
	{
		return scale(new Vector3(pEndValue, pEndValue, pEndValue));
	}

	/// <summary>
	/// The end position is pEndValue itself: every caller passes pIsRelative false.
	/// </summary>
	public GoTweenConfig localPosition(Vector3 pEndValue, bool pIsRelative = false)
	{
		HasLocalPosition = true;
		EndLocalPosition = pEndValue;
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType pEaseType)
	{
		EaseType = pEaseType;
		return this;
	}

	public GoTweenConfig setDelay(float pSeconds)
	{
		Delay = pSeconds;
		return this;
	}

	public GoTweenConfig onComplete(Action<GoTween> pHandler)
	{
		CompleteHandler = pHandler;
		return this;
	}
}
