/*
 * Base for a timed result section. It is hidden at Start, and StartAnimation shows it and records
 * the start time after 0.5 seconds. Update raises EventComplete once animationDuration has passed.
 * A startTime of 0 means the section has not started, and _sectionDone makes sure completion fires
 * only once.
 */
using UnityEngine;
using System;

public class LevelCompleteSection : MonoBehaviour {

	internal const float TickDuration = 1.66666666f;

	public DynamicFont Title;
	public DynamicFont Value;

	public GameObject Container;

	internal float animationDuration = 4;
	internal float starAnimationBeginTime = 2.5f;

	internal float startTime = 0;

	public Action EventComplete;
	public Action Tick;
	public Action<bool> StarSound;

	private bool _sectionDone = false;
	public virtual void Start()
	{
		Container.SetActive(false);
	}

	public virtual void SetComplete()
	{
		if (_sectionDone)
		{
			return;
		}
		if (startTime == 0)
		{
			StartAnimation();
		}
		// Moving the start 6000 seconds into the past makes the Update below see the duration as
		// exceeded.
		startTime = Time.time - 6000;

		Update();
	}

	public virtual void Update()
	{
		if (startTime == 0 || _sectionDone)
		{
			return;
		}

		float localTime = Time.time - startTime;

		if (localTime > animationDuration)
		{
			_sectionDone = true;
			EventComplete();
		}
	}

	private void SetupStartTime()
	{
		startTime = Time.time;
	}

	public void StartAnimation()
	{
		if (startTime != 0)
		{
			return;
		}

		Quaravel.Timer.Delay(0.5f, () =>
		{
			SetupStartTime(); 
		});
		
		Container.SetActive(true);
	}

	public static string ToTimeString(float time)
	{
		// Example: 125.24 gives seconds 5.24 and minutes 2, so the text is "02:05.240".
		float seconds = time % 60;
		int minutes = (int)((time - seconds) / 60);

		return minutes.ToString("D2") + ":" + seconds.ToString("00.000");
	}
}
