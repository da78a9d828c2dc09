/*
 * Rotating hazard. Update spins Arms at a speed taken from the difficulty setting, and the
 * windmill freezes itself through World when its z is frozen. While the player stays in its
 * trigger, a sphere cast along each arm checks layer 9 (mask 512 = 1 << 9), and a hit goes through
 * the vessel's bullet collision.
 */
using AssemblyCSharp;
using EVDAFEN;
using UnityEngine;

public class Windmill : Entity, IFreezable {
    public GameObject Arms;
    /// <summary>
    /// Per-difficulty speeds, resolved by UserSettings.GetDifficultValue.
    /// </summary>
    public float[] rotationSpeedSetting = new float[] {1f, 1f};
    public float rotationOffset = 0;
    public int numberOfRods = 3;
    public int numberOfBullets = 7;
    public float bulletSpacing = 20;
    public AudioClip Sfx;
    private Transform _armsTransform;
    private Transform _transform;
    private float _z;
    private float rotationSpeed = 1f;
    private float originalRotationSpeed = 1f;

    private bool _isActive = true;

    /// <summary>
    /// Subscribes to difficulty changes and unsubscribes in OnDestroy. Both the current and
    /// original speed start at the resolved setting, so later changes scale from it.
    /// </summary>
    private void Awake()
    {
        World.SignalDifficultyChanged += SetDifficultyTo;

        rotationSpeed = originalRotationSpeed = UserSettings.GetDifficultValue(rotationSpeedSetting);

        _transform = transform;
        _armsTransform = Arms.transform;
        _z = transform.position.z;
    }

    void OnDestroy()
    {
        World.SignalDifficultyChanged -= SetDifficultyTo;
    }

	// Update is called once per frame
    void Update()
    {
        if (!_isActive) return;

        // The angle comes from absolute Time.time rather than accumulating, so a speed change
        // rescales the whole angle at once. For example, speed 1 at 2 s gives 1 × 2 × 30 × -3.275
        // = -196.5 degrees.
        _armsTransform.localRotation = Quaternion.AngleAxis(rotationSpeed * Time.time * 30 * -3.275f, Vector3.forward);

        // Once its z is frozen, the windmill registers with World and stops updating until
        // Defrost.
        if (World.IsFrozen(_z))
        {
            World.AddToFrozenObjects(this);
            _isActive = false;
        }
    }

    /// <summary>
    /// Difficulty multiplies the original speed, so repeated changes do not compound; for example,
    /// 1.5 on a base of 2 gives 3.
    /// </summary>
    private void SetDifficultyTo(float difficulty)
    {
       rotationSpeed = originalRotationSpeed * difficulty;
    }

    void OnTriggerStay(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

		if (World.vessel.IsFalling) {
			return;
		}

        // Each cast starts 48 units out along an arm and runs bulletSpacing × (numberOfBullets -
        // 1) - 8; the defaults give 20 × 6 - 8 = 112, with radius 16.
        float startRadius = 48;
        float endRadius = bulletSpacing * (numberOfBullets - 1) - 8;

        Ray ray = new Ray(Vector3.zero, Vector3.right);
        int mask = 512;
        Vector3 pos = _transform.position;

        int num = _armsTransform.childCount;

        // Iterates the actual children of Arms and stops at the first hit, so one stay event deals
        // at most one hit. The sound plays only when damage was taken.
        for (var i = 0; i < num; i++)
        {
            Transform arm = _armsTransform.GetChild(i);

            ray.direction = arm.right;
            ray.origin = pos +ray.direction * startRadius;

            if (Physics.SphereCast(ray, 16, endRadius, mask))
            {
                if (World.vessel.TriggerBulletCollision())
                {
                    Audio.Play("windmill", Sfx, pos);                    
                }

                return;
            }
        }
    }

    /// <summary>
    /// Editor preview of the casts over numberOfRods children of Arms. Its end radius adds 40,
    /// which is 152 with the defaults.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        float startRadius = 48;
        float endRadius = 40 + bulletSpacing * (numberOfBullets - 1) - 8;
        
        for (int i = 0; i < numberOfRods; i++)
        {
            Transform arm = Arms.transform.GetChild(i);

            Vector3 pos = gameObject.transform.position;

            Gizmos.DrawWireSphere(pos + arm.right * startRadius, 16);
            Gizmos.DrawWireSphere(pos + arm.right * endRadius, 16);
            Gizmos.DrawLine(pos + arm.right * startRadius, pos + arm.right * endRadius);
        }
    }

    /// <summary>
    /// Reactivates Update after World releases the freeze.
    /// </summary>
    public void Defrost()
    {
        _isActive = true;
    }
}
