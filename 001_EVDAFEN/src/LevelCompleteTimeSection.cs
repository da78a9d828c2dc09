/*
 * Shows the completion time with one second taken off per missing orb, then counts those seconds
 * back on over TickDuration. Each change raises Tick, and the penalty text shows how many orbs
 * remain. When the count finishes, SetDone plays a star sound, shows the previous best time and
 * calls SetComplete 0.5 seconds later, which completes the section.
 */
using UnityEngine;
using EVDAFEN;

public class LevelCompleteTimeSection : LevelCompleteSection {

	[SerializeField] private DynamicFont _penaltyText;
	public DynamicFont TitleBest;
	public DynamicFont TitleBestValue;

	public override void Start()
	{
		base.Start();
		Title.Text = "YOUR TIME".Localize();
		TitleBest.Text = "YOUR BEST TIME".Localize();
		TitleBestValue.Text = ToTimeString(LevelCompleteScreen.PreviousBestCompletionTime);

		TitleBest.gameObject.SetActive(false);
		TitleBestValue.gameObject.SetActive(false);
        
		// Orb penalty
		_penaltyText.gameObject.SetActive(false);

		// Example: 50 orbs with 40 collected leaves 10 missing, so 125.24 is first shown as
		// 115.24.
		totalMissingOrbs = LevelCompleteScreen.Result.OrbsOnLevel - LevelCompleteScreen.Result.OrbsCollected;
		Value.Text = ToTimeString(LevelCompleteScreen.Result.CompletionTime - totalMissingOrbs);
        
    }

	private void ShowBestTime()
	{	
		TitleBest.gameObject.SetActive(true);
		TitleBestValue.gameObject.SetActive(true);

		Quaravel.Timer.Delay(0.5f, () =>
		{
			SetComplete();
		});
	}

	private bool done = false;

	private int _previousOrbCount;
	private int totalMissingOrbs;

	public override void Update()
	{
		base.Update();

		// base.Update handles completion. The done flag stops the count from running again after
		// SetDone.
		if (startTime == 0 || done)
		{
			return;
		}

		// No orb penalty
		if (totalMissingOrbs == 0)
		{
			SetDone();
			return;
		}

		_penaltyText.gameObject.SetActive(true);

		float local = Time.time - startTime;

		float normalizedLocal = Mathf.Min(1, local / TickDuration);
		// Example: halfway through TickDuration with 10 missing, ticks is 5, the shown time is
		// 120.24 and 5 remain in the text.
		int ticks = Mathf.CeilToInt(totalMissingOrbs * normalizedLocal);
		int missing = totalMissingOrbs - ticks;

		if (ticks != _previousOrbCount)
		{
			_previousOrbCount = ticks;

			if (Tick != null)
			{
				Tick();
			}
		}
		float time = LevelCompleteScreen.Result.CompletionTime - totalMissingOrbs + ticks;


		Value.Text = ToTimeString(time);
		_penaltyText.Text = "PENALTY TEXT SMALL".Localize(missing);

		if (normalizedLocal >= 1)
		{// Done
			SetDone();
		}
	}

	void SetDone()
	{
		done = true;

		_penaltyText.gameObject.SetActive(false);

		StarSound(false);
		ShowBestTime();
	}
}
