/*
 * Runs the final ending when the player enters the trigger: it freezes vessel control, empties its
 * energy, disables the chaser colliders and fades out. A timeline counted in 30 fps ticks drives
 * the rest. FixedUpdate pulls the vessel toward this object and bleeds off its drag. Update plays
 * random explosions. At tick 200, SetEndOfMatrix moves the vessel beside the broken mainframe,
 * destroys the chasers and fades in. At tick 250, Kill destroys this object. Start requires a
 * BrokenMainframeEntity in the scene.
 */
using UnityEngine;

public class EndOfGame : Entity
{
    public AudioClip Sfx;

    private bool _isActivated;
    private float _startTime;
    private int _soundCounter = 0;
    private int lastCounterActedUpon = -1;
    private CameraFade _fade;
    private Vector3 _brokenMainframePos;
    
    void Start()
    {
        Object obj = FindObjectOfType(typeof(BrokenMainframeEntity));
        // The mainframe position is cached once because both the teleport and the late explosions
        // use it.
        _brokenMainframePos = (obj as BrokenMainframeEntity).gameObject.transform.position;
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Player")) return;

        _startTime = Time.time;

        _isActivated = true;
        // Disabling the collider stops the sequence from starting twice.
        collider.enabled = false;

        World.vessel.AllowedToMove = false;
        World.vessel.TriggerEnergy(0);

        Object[] chasers = FindObjectsOfType(typeof (MatrixChaser));
        foreach (MatrixChaser chaser in chasers)
        {
            chaser.gameObject.collider.enabled = false;
        }

        _fade = gameObject.AddComponent<CameraFade>();
        // 100 ticks is about 3.33 seconds.
        _fade.FadeOut(100 / 30f);

        // 2 / 30 * 100 is about 6.67 seconds, which is tick 200. Kill follows at about 8.33
        // seconds, which is tick 250.
        Invoke("SetEndOfMatrix", 2 / 30f * 100);
        Invoke("Kill", 2.5f / 30f * 100);
    }

    void Kill()
    {
        Destroy(this.gameObject);
    }

    void SetEndOfMatrix()
    {
        World.isEndOfMatrix = true;
        World.distortion = 0;

        Vessel vessel = World.vessel;
        // The vessel keeps its height, is placed at x 158 and 54 units past the mainframe on z,
        // and the camera window jumps to that z.
        Vector3 pos = new Vector3(158, vessel.transform.position.y, _brokenMainframePos.z + 54);
        World.cameraFollow.windowPosZ = pos.z;
        vessel.transform.position = pos;
        vessel.AllowedToMove = true;
        vessel.rigidbody.velocity = Vector3.zero;
        vessel.ResetDrag();

        Object[] chasers = FindObjectsOfType(typeof(MatrixChaser));
        foreach (MatrixChaser chaser in chasers)
        {
            Destroy(chaser.gameObject);
        }

        MeshDistortion[] mds = vessel.gameObject.GetComponentsInChildren<MeshDistortion>();
        foreach (MeshDistortion md in mds)
        {
            md.Release();
        }

        vessel.UpdateVesselGfx();

        _fade.FadeIn(50 / 30f);
    }

    void FixedUpdate()
    {
        if (!_isActivated) return;

        // Measured in 30 fps ticks since activation.
        float timeSinceStart = (Time.time - _startTime) * 30;
        if (timeSinceStart < 200)
        {
            Vector3 pos = World.vessel.transform.position;
            // For the first 200 ticks, x eases toward 128 units right of this object at 20% of the
            // gap per tick, and z eases toward it at 8%.
            pos.x += (transform.position.x + 128 - pos.x) * 0.2f * Time.deltaTime * 30;
            pos.z += (transform.position.z - pos.z) * 0.08f * Time.deltaTime * 30;
            World.vessel.transform.position = pos;

            if (timeSinceStart < 100)
            {
                // Drag falls by 0.05 per tick for 100 ticks, floored at 0, for a total drop of up
                // to 5.
                float newDrag = World.vessel.rigidbody.drag - 0.05f * Time.deltaTime * 30;
                if (newDrag < 0)
                    newDrag = 0;
                World.vessel.rigidbody.drag = newDrag;
            }
        }
    }

    void Update()
    {
        if (!_isActivated) return;

        int counter = Mathf.FloorToInt((Time.time - _startTime) * 30);

        // Update can run several times within one tick. This check makes each tick number act only
        // once.
        if (lastCounterActedUpon == counter) return;
        lastCounterActedUpon = counter;


        // Each tick has a one in three chance of an explosion. Ticks 21 to 99 add red particles
        // near this object, 101 to 199 play sound only, and 202 to 250 add particles around the
        // mainframe after the teleport.
        if (counter > 100 && counter < 200)
        {
            if (GetRandom())
            {
                PlayExplosionSfx();
            }
        }

        if (counter > 20 && counter < 100)
        {
            if (GetRandom())
            {
                PlayExplosionSfx();

                Vector3 pos = transform.position;
                pos.x = 160;
                // Red particles land within 50 units of x 160 and of this object's z.
                pos.x += Random.value * 100 - 50;
                pos.z += Random.value * 100 - 50;

                ObjectPool.instance.GetObjectForType<Particle>().Play("-red", pos, 2.0f);
            }
        }

        if (counter >= 202 && counter <= 250)
        {
            if (GetRandom())
            {
                PlayExplosionSfx();

                Vector3 pos = _brokenMainframePos;
                pos.x = 160;
                pos.x += Random.value * 200 - 100;
                pos.z += Random.value * 200 - 100;

                ObjectPool.instance.GetObjectForType<Particle>().Play(string.Empty, pos, 2.0f);
            }
        }
    }

    private bool GetRandom()
    {
        // The integer Range excludes its upper bound, so it yields 0, 1 or 2, giving one chance in
        // three.
        return Random.Range(0, 3) == 0;
    }

    private void PlayExplosionSfx()
    {
        // Play sound every 2nd call
        if (_soundCounter % 2 == 0)
        {
            // Keys run explode0, explode2, explode4, explode6. The modulo then resets the count to
            // 0, and the increment makes it 1, so the keys repeat from explode2.
            EVDAFEN.Audio.Play("explode" + _soundCounter, Sfx);
            _soundCounter = _soundCounter % 6;
        }

        _soundCounter++;
    }
}
