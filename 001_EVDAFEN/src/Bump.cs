/*
 * Makes the player vessel jump while it stays in the trigger, at most once per 0.66 seconds. Each
 * jump plays a sound, two shockwaves and a jump animation. The animation reverts to the idle clip
 * after the same interval.
 */
using UnityEngine;

public class Bump : Entity
{
    const float JUMP_INTERVAL = 0.66f;

    static int _audioIndex = 0;

    public AudioClip Sfx;

    private float _lastJump;
    private tk2dAnimatedSprite _sprite;

    void Awake()
    {
        _sprite = GetComponentInChildren<tk2dAnimatedSprite>();
    }

    void OnTriggerStay(Collider other)
    {
        if (!other.gameObject.CompareTag("Player"))
            return;

        // Cooldown check: a stay within 0.66 seconds of the last jump is ignored.
        if (_lastJump + JUMP_INTERVAL > Time.time)
            return;

        _lastJump = Time.time;

        World.vessel.TriggerJump();

        EVDAFEN.Audio.Play("bump" + _audioIndex, Sfx, World.vessel.transform.position);
        // This counter is static, so it is shared by every bump. It cycles the sound key from
        // bump0 to bump4.
        _audioIndex = (_audioIndex + 1) % 5;

        ObjectPool.instance.GetObjectForType<Shockwave>().Play(string.Empty, transform.position, 0.4f, 10);
        ObjectPool.instance.GetObjectForType<Shockwave>().Play(string.Empty, transform.position, 0.3f, 10);

        _sprite.Play("BumpJump");

        Invoke("PlayNormalAnimation", JUMP_INTERVAL);
    }

    private void PlayNormalAnimation()
    {
        _sprite.Play("Bump");
    }
}
