/*
 * A hard currency pickup that raises Collected when the player touches it. If the magnet booster
 * is on and a living vessel comes within the magnet distance, it plays one magnet sound. It then
 * flies at the vessel every FixedUpdate, spinning and accelerating. While homing, it subscribes to
 * VesselDied so a vessel death also collects it. CollectHC removes that subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomingHardCurrency : MonoBehaviour
{
    [SerializeField]
    private List<AudioClip> _magnetSfxs;
    public Action Collected;

    private float _currentSpeed = 50f;  // speed per second
    private float _magnetMaxSpeed;      // how fast hard curency can fly towards vessel
    private float _magnetDistance;      // max distance at which hard currency will start following player

    private bool _magnetTriggered;
    private bool _isTaken;
    private int _audioIndex;

    // Rotation Params
    private float _currentRotationSpeed;
    private float maxRotationSpeed = 5f;

    void Start()
    {
        _magnetMaxSpeed = BoosterManager.MagnetMaxSpeed;
        _magnetDistance = BoosterManager.MagnetDistance;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        CollectHC();
    }

    private void CollectHC()
    {
        World.vessel.VesselDied -= CollectHC;
        _isTaken = true;

        if (Collected != null)
            Collected();
    }

    void FixedUpdate()
    {
        // Once homing has started, it continues every step regardless of the booster or the
        // vessel's death.
        if (_magnetTriggered && !_isTaken)
        {
            MoveTowardsVessel();
            return;
        }

        if (_isTaken || !World.vessel.MagnetBooster || World.vessel.IsDead)
            return;

        if (Vector3.Distance(transform.position, World.vessel.transform.position) < _magnetDistance)
        {
            if (_magnetSfxs.Count > 0)
            {
                int randomSfxIndex = UnityEngine.Random.Range(0, _magnetSfxs.Count);
                // Adding 1 to 999 and taking modulo 15 picks a key from magnet0 to magnet14.
                _audioIndex = (_audioIndex + UnityEngine.Random.Range(1, 1000)) % 15;
                EVDAFEN.Audio.Play("magnet" + _audioIndex, _magnetSfxs[randomSfxIndex], transform.parent);
            }
            _magnetTriggered = true;
            World.vessel.VesselDied += CollectHC;
        }
    }

    private void MoveTowardsVessel()
    {
        if (_currentRotationSpeed <= maxRotationSpeed)
        {
            // Rotation speed rises by 10 per second up to 5 degrees per step, reaching the cap
            // after half a second.
            _currentRotationSpeed += 10f  * Time.deltaTime;
            if (_currentRotationSpeed > maxRotationSpeed)
                _currentRotationSpeed = maxRotationSpeed;
        }

        transform.Rotate(new Vector3(0f,
                                      _currentRotationSpeed,
                                      0f));

        // Moves the rigidbody position directly, limited to the current speed per step, so it
        // stops on the vessel rather than overshooting.
        rigidbody.position = Vector3.MoveTowards(rigidbody.position,
                                                 World.vessel.transform.position,
                                                 _currentSpeed * Time.deltaTime);

        // if hard currency speed is smaller than magnet booster max speed, increment it
        float maxSpeedFactor = World.vessel.CurrentMaxSpeed / 0.35f;
        // At a vessel max speed of 0.35 the factor is 1, so the cap equals the magnet max speed.
        // At 0.7 the cap doubles.
        float maxSpeed = _magnetMaxSpeed * maxSpeedFactor;
        if (_currentSpeed <= maxSpeed)
        {
            // Accelerates at 1010 units per second squared from the initial 50, clamped to the
            // cap.
            _currentSpeed += 1010f * Time.deltaTime;
            if (_currentSpeed > maxSpeed)
                _currentSpeed = maxSpeed;
        }
    }
}
