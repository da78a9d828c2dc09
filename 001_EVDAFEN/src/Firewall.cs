/*
 * Breaks when the player enters with energy exactly 1. It empties the energy, disables the
 * collider, plays two explosion sounds and sets world distortion to 30 above its starting value.
 * Update then eases the distortion down to start plus 5 while emitting red particles. Finally it
 * shows the numbered "FIREWALL DOWN!" message and destroys itself.
 */
using EVDAFEN;
using UnityEngine;

public class Firewall : Entity
{
    public int num = -1;
    public AudioClip SfxVesselExplode;
    public AudioClip SfxLaserDoorExplosion;

    private Transform _transform;
    private float _targetDistortion = -1;
    private float _startDistortion = -1;
    private float _nextParticleTime;

    void Awake()
    {
        _transform = transform;
    }

    void OnTriggerEnter(Collider pCollider)
    {
        if (!pCollider.gameObject.CompareTag("Player"))
            return;

        // Only an energy of exactly 1 passes. Any other value leaves the firewall intact.
        if (World.vessel.currentEnergy != 1)
            return;

        World.vessel.TriggerEnergy(0);
        collider.enabled = false;

        ObjectPool.instance.GetObjectForType<Particle>().Play("-red", _transform.position, 1.5f);
        
        EVDAFEN.Audio.Play("firewall_a", SfxLaserDoorExplosion, _transform.position);
		EVDAFEN.Audio.Play("firewall_b", SfxVesselExplode, _transform.position);

        // -1 means unset. Capturing the starting distortion once keeps the base from the first
        // hit.
        if (_startDistortion == -1)
        {
            _startDistortion = World.distortion;
            _targetDistortion = _startDistortion + 5;
        }

        World.distortion = _startDistortion + 30;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime * 30;

        if (_targetDistortion != -1)
        {
            // Each 30 fps frame closes 10% of the gap to the target. A gap of 25 shrinks to 22.5
            // after one frame. Once the gap is within 0.1 * deltaTime, the value snaps to the
            // target.
            if (World.distortion > _targetDistortion + 0.1 * deltaTime)
            {
                World.distortion += (_targetDistortion - World.distortion) * 0.1f * deltaTime;
            }
            else
            {
                World.distortion = _targetDistortion;
                World.hud.ShowMessage("FIREWALL DOWN!".Localize(num), false);
                Destroy(gameObject);
                return;
            }

            if (Time.time < _nextParticleTime)
                return;
            // Emits at most one particle per 0.033 seconds. Each is offset 0 to 359 units to the
            // right on x, because the integer Range excludes 360.
            _nextParticleTime = Time.time + 0.033f;

            Particle particle = ObjectPool.instance.GetObjectForType<Particle>();
            if (particle != null)
            {
                particle.Play("-red",
                              _transform.position + new Vector3(Random.Range(0, 360), 0, 0),
                              1.5f);
            }
        }
    }
}
