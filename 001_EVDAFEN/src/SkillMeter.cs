using UnityEngine;

/// <summary>
/// Adaptive difficulty: deaths lower skill by 3, checkpoints raise it by 0.5, so six checkpoints
/// undo one death.
/// </summary>
public class SkillMeter
{
	// Values to tweak
	private const float	SKILL_INC = 0.5f; // kinda like when doing checkpoints amount to get
	private const float	SKILL_DEC = -3f;  // kinda like lives.

	// Values to iterate with
	private const int MIN_SKILL = -2;
	private const int MAX_SKILL = 5;
	private const int START_SKILL = 0;
		
	private const float NEGATIVE_DIFFICULTY = 0.35f;
    private const float POSITIVE_DIFFICULTY = 0.5f;

	// Values that represent Min,Max and current skill
	private int minSkill;
	private int maxSkill;
	private float skill;
	

	public void Init()
	{
        if (UserSettings.Instance.IsExpertMode)
        {
			// Expert mode pins skill at the top, so the minimum equals the maximum and
			// difficulty stays at 1.5.
			minSkill = MAX_SKILL;
            skill = MAX_SKILL;
        }
        else
        {
            minSkill = MIN_SKILL;
            skill = START_SKILL;    
        }

		maxSkill = MAX_SKILL;
		
		SetSkillOnWorld();
	}
	
	public void NotifyOfDeath()
	{
		skill += SKILL_DEC;
		
		if ( skill < minSkill )
			skill = minSkill;	
		
		SetSkillOnWorld();
	}
	
	public void NotifyOfCheckpoint()
	{
		skill += SKILL_INC;
		
		if ( skill > maxSkill )
			skill = maxSkill;
		
		SetSkillOnWorld();
	}
	
	private void SetSkillOnWorld()
	{
		float levelDifficulty;
		
		// Example: skill -2 with minSkill -2 gives 1 - 1*0.35 = 0.65; skill 5 gives 1 + 1*0.5 =
		// 1.5.
		if( skill <= 0 )
		{
			// Both values are negative or zero, so the ratio is 0..1; skill 0 gives 1, no change.
			levelDifficulty = skill / minSkill; // 0-1
			
			if( NEGATIVE_DIFFICULTY < 1f && NEGATIVE_DIFFICULTY > 0f )
				levelDifficulty = 1 - levelDifficulty * NEGATIVE_DIFFICULTY;	// Difficulty 1 means no difference.
		} else {
			levelDifficulty = skill / maxSkill; // 0-1
			
			if( POSITIVE_DIFFICULTY > 0f && POSITIVE_DIFFICULTY < 1f )
				levelDifficulty = 1 + levelDifficulty * POSITIVE_DIFFICULTY;	// Difficulty 1 means no difference.
		}
		
		World.SetDifficultyTo( levelDifficulty );
	}
}
