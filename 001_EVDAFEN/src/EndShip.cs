/*
 * When the player enters, this stops vessel control, parks the vessel at an offset from the ship
 * and pauses the music. Level 23 goes to the EndOfGame scene, level 11 to the chapter-one end
 * scene, and other levels to the normal end of level. It then submits the total score when it is
 * unlocked and reports completion metrics.
 */
using UnityEngine;

public class EndShip : Entity
{
    public AudioClip Sfx;

    void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Player"))
            return;

        EVDAFEN.Audio.Play("endlevel", Sfx);

        World.vessel.AllowedToMove = false;
        
        World.vessel.transform.position = transform.position + new Vector3(128, 0, -32);

        EVDAFEN.Audio.PauseMusic(100 / 30f);
        // True when this level has not been completed on the current difficulty. It gates the
        // progression metrics below.
        bool isFirstCompletion = !UserProgress.Instance.HaveCompletedLevel(World.levelNum, UserSettings.Instance.IsExpertMode);
        
        if (World.levelNum == 23)
        {
			if (isFirstCompletion)
				DarkNebulaMetrics.LevelProgression(Mathf.Min(23, World.levelNum + 1), UserSettings.Instance.IsExpertMode);
		
            UserProgress.Instance.SetLevelStar(World.levelNum, UserProgress.StarBronze, UserSettings.Instance.IsExpertMode);
            // The scene load uses a delay of 100 / 30, about 3.33 seconds, matching the music
            // pause.
            World.LoadLevel("EndOfGame", 100 / 30f);
        }
        // chapter one end level
        else if (World.levelNum == 11)
        {
            if (isFirstCompletion)
                DarkNebulaMetrics.LevelProgression(Mathf.Min(23, World.levelNum + 1), UserSettings.Instance.IsExpertMode);

            UserProgress.Instance.SetLevelStar(World.levelNum, UserProgress.StarBronze, UserSettings.Instance.IsExpertMode);
            UserSettings.Instance.SetLastSelectedLevel(World.levelNum, UserSettings.Instance.IsExpertMode);
            World.LoadLevel("EndOfChapterOne", 100 / 30f);
        }
        else
        {
			World.TriggerEndOfLevel();
        }
		
		// Runs after every branch, including the normal end-of-level path.
		if (UserProgress.Instance.IsTotalTimeUnlocked(UserSettings.Instance.IsExpertMode))
		{
			LevelCompleteScreen.SubmitTotalScoreToGlobalLeaderboard();
		}
		else
		{
			Debug.Log("User have not completed all levels on this difficulty. Will not submit total score to quaravel");
		}
		
		// The first-time flag was read before SetLevelStar recorded levels 11 and 23.
		DarkNebulaMetrics.LevelCompleted(World.levelNum, -1, UserSettings.Instance.IsExpertMode,
			isFirstCompletion,
			AvatarManager.Instance.ActiveAvatar.Name);
    }
}
