/*
 * Level-complete section for collected cells. Start writes the collected and total counts. Once
 * startTime is set, Update counts missed cells up from zero over TickDuration, showing the penalty
 * text and raising Tick when the shown count changes. A perfect run shows the excellent text at
 * once. Either way, SetDone plays the star sound and calls SetComplete one second later.
 */
using EVDAFEN;
using UnityEngine;

public class LevelCompleteOrbsSection : LevelCompleteSection
{
	[SerializeField]
	private DynamicFont _penaltyText;

	[SerializeField]
	private DynamicFont _excellentText;

	private int _previousOrbCount;

	private bool done;

	public override void Start()
	{
		base.Start();
		Title.Text = "CELLS COLLECTED".Localize();
		Value.Text = "CELLS".Localize(LevelCompleteScreen.Result.OrbsCollected, LevelCompleteScreen.Result.OrbsOnLevel);
		_penaltyText.gameObject.SetActive(false);
		_excellentText.gameObject.SetActive(false);
	}

	private void SetDone()
	{
		StarSound(false);
		done = true;
		Quaravel.Timer.Delay(1f, delegate
		{
			SetComplete();
		});
	}

	public override void Update()
	{
		base.Update();
		if (startTime == 0f || done)
		{
			return;
		}
		float elapsed = Time.time - startTime;
		float progress = Mathf.Min(1f, elapsed / TickDuration);
		int missedOrbs = LevelCompleteScreen.Result.OrbsOnLevel - LevelCompleteScreen.Result.OrbsCollected;
		// Nothing is missed, so the counting animation is skipped entirely.
		if (missedOrbs == 0)
		{
			_excellentText.gameObject.SetActive(true);
			SetDone();
			return;
		}
		// Counts up with progress and rounds up; for example, 5 missed cells at progress 0.3 show
		// ceil(1.5) = 2.
		missedOrbs = Mathf.CeilToInt(missedOrbs * progress);
		if (missedOrbs != _previousOrbCount)
		{
			_previousOrbCount = missedOrbs;
			if (this.Tick != null)
			{
				this.Tick();
			}
		}
		_penaltyText.gameObject.SetActive(true);
		_penaltyText.Text = "PENALTY TEXT".Localize(missedOrbs);
		// Progress is capped at 1 above, so this check is reached once TickDuration has passed.
		if (progress == 1f)
		{
			SetDone();
		}
	}
}
