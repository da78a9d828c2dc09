/*
 * Moves a pooled bullet along a straight line computed from its fire time. It returns to the pool
 * when it leaves the x band from -20 to 340, or when it gets 600 units past the camera window in
 * its direction of travel. Init must run first; until then Update and collisions are ignored.
 * Hitting anything except a turret either notifies the vessel or pushes the other rigidbody. It
 * then spawns two particles and a blast, plays a sound and pools itself.
 */
using UnityEngine;

public class Bullet : Entity
{
    public AudioClip Sfx;
    public GameObject Gfx;

    private Vector3 _velocity;
    private bool _inited;

    private Transform _transform;
    private Transform _gfxTransform;
    private CameraFollow _cameraFollow;
    private Vector3 _startPosition;
    private float _timeOfFire;
    private float _scale = 1;

    Vector3 scaleVector = new Vector3(1, 1, 1);

    public void Init(Vector3 pVelocity, float bulletSize, Vector3 pStartPosition, float pTimeOfFire)
    {
        _timeOfFire = pTimeOfFire;
        _startPosition = pStartPosition;
        
        _inited = true;
        _cameraFollow = World.cameraFollow;
        _transform = transform;
        _velocity = pVelocity;
        // A bulletSize of 20 gives a scale of 1.
        _scale = bulletSize / 20;
        _gfxTransform = Gfx.transform;

        // The sprite is stretched along y with speed. A velocity of magnitude 5 gives 0.5 + 0.5 =
        // 1, so the y scale equals the x scale.
        float scale2 = 0.5f + _velocity.magnitude * 0.1f;
        
        scaleVector.x = _scale; 
        scaleVector.y = _scale * scale2;
        _gfxTransform.localScale = scaleVector;

    }


    void Update()
    {
        if (!_inited) return;

        float elapsed = Time.time - _timeOfFire;
        // Position is recomputed from elapsed time rather than accumulated, so a slow frame does
        // not bend the path. Velocity is expressed per 30 fps frame.
        _transform.position = _startPosition + _velocity * elapsed * 30;

        if (_transform.position.x < -20)
        {
            ReturnToPool();
            return;
        }

        if (_transform.position.x > 340)
        {
            ReturnToPool();
            return;
        }

        if (_velocity.z > 0)
        {
            // Forward bullets are removed 600 units beyond the top of the window. Backward bullets
            // are removed 600 units below its bottom.
            if (_transform.position.z > _cameraFollow.windowPosZ + Constants.VirtualScreenHeight + 600)
            {
                ReturnToPool();
                return;
            }
        }
        
        if (_velocity.z < 0)
        {
            if (_transform.position.z < _cameraFollow.windowPosZ - 600)
            {
                ReturnToPool();
                return;
            }
        }
    }

    private void ReturnToPool()
    {
        rigidbody.velocity = Vector3.zero;
        ObjectPool.instance.PoolObject(this);
        _inited = false;
    }

    private void Die()
    {
        // The sound key combines a 64-unit x lane with the frame count divided by 3. For example,
        // x 200 at frame 31 gives "bulletdie3 10".
        int posIndex = (int)(transform.position.x / 64);
        int frameIndex = (int)(Time.frameCount / 3f);
        
        EVDAFEN.Audio.Play("bulletdie" + posIndex + " " + frameIndex, Sfx, transform.position);

        ReturnToPool();
    }

    void OnCollisionEnter(Collision collision)
    {
        // This ignores collisions that arrive after the bullet has been pooled.
        if (!_inited) return;

        if (collision.gameObject.CompareTag("Turret"))
        {
            return;
        }

        if (collision.gameObject.CompareTag("Player"))
        {
            World.vessel.TriggerBulletCollision();
        }
        else
        {
            if (collision.rigidbody != null)
                collision.rigidbody.AddForce(collision.rigidbody.velocity + _velocity * 16, ForceMode.VelocityChange);
        }

        ObjectPool.instance.GetObjectForType<Particle>().Play("2", transform.position, 1.3f);
        ObjectPool.instance.GetObjectForType<Particle>().Play("2", transform.position, 1f);
        ObjectPool.instance.GetObjectForType<Blast>().Play(transform.position, 1.7f);

        Die();
    }
}
