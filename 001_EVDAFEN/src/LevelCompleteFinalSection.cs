/*
 * Final level-complete section that reveals the earned star. After the base Start it hides the
 * star, value and sub container and rebases the star animation timing to zero. Once the base class
 * sets startTime, Update runs the reveal once: it sets the result text and tweens the large star
 * in, then shows the rest when the tween completes. For results below gold, the next star and the
 * time needed for it appear after a short delay.
 */
using EVDAFEN;
using UnityEngine;

public class LevelCompleteFinalSection : LevelCompleteSection
{
	[SerializeField]
	private tk2dSprite _star;

	[SerializeField]
	private DynamicFont _nextStarText;

	[SerializeField]
	private tk2dSprite _nextStarIcon;

	[SerializeField]
	private GameObject _subContainer;

	private bool done;

	public override void Start()
	{
		_nextStarIcon.gameObject.SetActive(false);
		_nextStarText.gameObject.SetActive(false);
		_star.transform.localScale = new Vector3(3f, 3f, 3f);
		base.Start();
		// Removes the star delay from the animation length so this section's timing starts at
		// zero.
		animationDuration -= starAnimationBeginTime;
		starAnimationBeginTime = 0f;
		_star.gameObject.SetActive(false);
		Value.gameObject.SetActive(false);
		_subContainer.SetActive(false);
	}

	public override void Update()
	{
		base.Update();
		// The done flag makes the reveal run only once after the base class sets startTime.
		if (startTime != 0f && !done)
		{
			done = true;
			Debug.Log("LevelCompleteScreen.Result.Star " + LevelCompleteScreen.Result.Star);
			Value.Text = GetResultText();
			if (LevelCompleteScreen.Result.Star != StarValue.Gold)
			{
				// Gold has no next star, so the hint is scheduled only for lower results.
				Quaravel.Timer.Delay(0.4f, delegate
				{
					ShowNextStarTime();
				});
			}
			ShowStar();
		}
	}

	private void ShowNextStarTime()
	{
		// The next star's sprite index is the current star value plus one; the expert sprite set
		// is chosen from the result's Expert flag.
		string spriteName = $"Skillstars{((!LevelCompleteScreen.Result.Expert) ? string.Empty : "Expert")}/{(int)(LevelCompleteScreen.Result.Star + 1)}";
		_nextStarIcon.SetSprite(spriteName);
		_nextStarIcon.gameObject.SetActive(true);
		_nextStarText.gameObject.SetActive(true);
		float timeToNextStar = LevelCompleteScreen.GetTimeToNextStar(LevelCompleteScreen.Result.CompletionTime, LevelCompleteScreen.Result.LevelNum, LevelCompleteScreen.Result.Expert);
		_nextStarText.Text = "TIME TO NEXT".Localize(ToTimeString(timeToNextStar));
	}

	private void ShowStar()
	{
		string spriteName = $"Skillstars{((!LevelCompleteScreen.Result.Expert) ? string.Empty : "Expert")}Large/{(int)LevelCompleteScreen.Result.Star}";
		_star.SetSprite(spriteName);
		_star.gameObject.SetActive(true);
		// The star starts at scale 3, set in Start, and shrinks to 0.7 over 0.3 seconds; the sound
		// and remaining elements appear only when the tween completes.
		Go.to(_star.transform, 0.3f, new GoTweenConfig().scale(0.7f).onComplete(delegate
		{
			StarSound(true);
			Value.gameObject.SetActive(true);
			_subContainer.SetActive(true);
		}));
	}

	private string GetResultText()
	{
		// The prefix comes from the current user setting, not from the result's Expert flag.
		string expertPrefix = ((!UserSettings.Instance.IsExpertMode) ? string.Empty : "EXPERT ");
		switch (LevelCompleteScreen.Result.Star)
		{
		case StarValue.Silver:
			return (expertPrefix + "SILVER STAR!").Localize();
		case StarValue.Gold:
			return (expertPrefix + "GOLD STAR!").Localize();
		// Any star value other than silver or gold is shown as bronze.
		default:
			return (expertPrefix + "BRONZE STAR!").Localize();
		}
	}
}
