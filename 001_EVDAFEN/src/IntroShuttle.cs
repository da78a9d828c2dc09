/*
 * Plays an intro animation on a shuttle that shows the vessel's avatar sprite. It also shows a
 * shield animator if the vessel has a shield. After six seconds it stops the animation and moves
 * the object to y 1000.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class IntroShuttle : Entity
{
    [SerializeField]
    private tk2dSprite _avatar;
    [SerializeField]
    private tk2dSpriteAnimator _shieldAnimator;

    void Start()
    {
        if (World.vessel == null)
        {
            Debug.Log("vessel null");
        }

        SetAvatar();
        SetShield();

        Invoke("Remove", DURATION);
        animation.Play(ANIMATION_NAME);
    }

    private void SetShield()
    {
        if (_shieldAnimator == null)
            return;

        // The shield object is active exactly when the vessel has a shield.
        if (World.vessel.HaveShield)
        {
            _shieldAnimator.gameObject.SetActive(true);
        }
        else
        {
            _shieldAnimator.gameObject.SetActive(false);
        }
    }


    private static string ANIMATION_NAME = "animation";
    /// <summary>
    /// Seconds before Remove stops the intro.
    /// </summary>
    private static float DURATION = 6f;

    void SetAvatar()
    {
        // Matrix sprite in the matrix before its end, expert sprite in expert mode, else the normal one.
        if (World.isInMatrixMode && !World.isEndOfMatrix)
            _avatar.SetSprite(World.vessel.VesselAvatar.SpriteCollection, Avatar.MatrixSpriteID);
        else if (UserSettings.Instance.IsExpertMode)
            _avatar.SetSprite(World.vessel.VesselAvatar.SpriteCollection, Avatar.ExpertSpriteID);
        else
            _avatar.SetSprite(World.vessel.VesselAvatar.SpriteCollection, Avatar.NormalSpriteID);
    }

    void Remove()
    {
        animation.Stop();
        transform.position = new Vector3(0, 1000, 0);
    }
}
