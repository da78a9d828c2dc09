/*
 * Player vessel controller. Each physics step it turns steering input into a clamped rigidbody
 * velocity and simulates a hop height (_z) that drives sprite scale and collision solidity. Hazard
 * triggers go through TakeDamage, which spends the shield or calls Die. Die plays effects and
 * schedules DieComplete, which respawns at the last checkpoint or shows game over when lives run
 * out. Reset restores shield, energy, height and graphics after each spawn. Start reads
 * World.cameraFollow and World.hud, so both must already be set.
 */
using System;
using UnityEngine;
using AssemblyCSharp;
using EVDAFEN;
using Quaravel;

public class Vessel : Entity {
    /// <summary>
    /// Raised at the start of Die. Because Die returns early while _isDead is set, it fires once
    /// per death.
    /// </summary>
    public System.Action VesselDied;

    private const string jumpClipAnimation = "VesselJump";
    
    /// <summary>
    /// Local z depths for the graphics: Z_Jump while jumping, Z_Normal at rest and Z_Below while
    /// falling. Z_Below is also used as the y offset for the orb count text.
    /// </summary>
    private const float Z_Jump = -128;
    private const float Z_Normal = -90;
    private const float Z_Below = 80;
    
    /// <summary>
    /// Base forward limit for the input clamp, before the speed-booster or scroll-speed scaling in
    /// FixedUpdate.
    /// </summary>
    public const float ORIGINAL_MAX_SPEED = 0.35f;
    
    /// <summary>
    /// Tamper-checked counter; DieComplete checks IsConsistent right after decrementing it.
    /// </summary>
    private SecureInt _lives;
    [SerializeField]
    private tk2dSpriteAnimator _shieldAnimator;
    [SerializeField]
    private tk2dSpriteAnimator _vesselAnimator;
    [SerializeField]
    private tk2dSprite _vesselEnergy;
    public Avatar VesselAvatar;
    public GameObject Gfx;
    public AudioClip SfxExtraLife;
    public AudioClip SfxExplode;
    /// <summary>
    /// Energy level set by TriggerEnergy. Values 1 to 3 pick a coloured sprite, and any other value
    /// hides it.
    /// </summary>
    public int currentEnergy;
    
    [SerializeField]
    private ParticleSystem _speedParticles;
    [SerializeField]
    private ParticleSystem _magnetParticles;
    private float _speedBonus;
    private bool _speedBoosterEnabled;
    private bool _shieldBoosterEnabled;
    private bool _magnetBoosterEnabled;
    private bool _haveShield;
    /// <summary>
    /// Seconds of post-hit invulnerability. TakeDamage and matrix respawn set it to 10/3, and
    /// Update counts it down. While it is positive, hits and spikes are ignored and the vessel
    /// blinks.
    /// </summary>
    private float _invincibleTimer;
    private bool _isDead;
    /// <summary>
    /// Hop height above the ground, in the units used by FixedUpdate; _dz is its rate of change per
    /// scaled time unit.
    /// </summary>
    private float _z;
    private float _dz;
    private bool _isPlayingJumpAnimation;
    private Vector3 _startPosition;
    private bool _isFalling;
    private Rigidbody _rigidbody;
    private Transform _transform;
    private Transform _gfxTransform;
    private Renderer _gfxPuckRenderer;
    private Transform _cameraTransform;
    private CameraFollow _cameraFollow;
    private bool _allowedToMove = true;
    private bool _invincible = false;
    public bool Spin = false;
    private float rotation = 0;
    private float rotationScale = 17;
    public float Acceleration = 75;
    /// <summary>
    /// Last steering vector (input times 10), or zero inside the dead zone. SetRelaxedAccelleration
    /// overwrites it while the vessel is stopped.
    /// </summary>
    public Vector2 lastFilteredAccelerometerPosition = Vector2.zero;
    private float y;
    private float x;
    private Vector3 acc;
    private float _currentMaxSpeed = ORIGINAL_MAX_SPEED;
    /// <summary>
    /// Scratch values rewritten on every FixedUpdate; they carry no state between steps.
    /// </summary>
    private float sideWaysLimit;
    private float backupLimit;
    private float factor;
    private float scaledDeltaTime;
    /// <summary>
    /// Turning movement off also stops the booster particles. Turning it back on does not restart
    /// them; EnableParticles does that after a respawn.
    /// </summary>
    public bool AllowedToMove {
        get { return _allowedToMove ; } 
        set {
            if (value == false)
            {
                DisableParticles();
            }

            _allowedToMove = value;
        } 
    }
    public float CurrentMaxSpeed
    {
        get { return _currentMaxSpeed; }
    }
    public bool HaveShield
    {
        get { return _haveShield; }
    }
    public bool IsDead
    {
        get { return _isDead; }
    }

    void OnDisable()
    {
        Gfx = null;
        SfxExtraLife = null;
    }

    public SecureInt Lives
    {
        get { return _lives; }
    }

    private SecureInt _lifeOrbsCollectedOnThisLevel = 0;

    public SecureInt OrbsCollectedOnThisLevel
    {
        get { return _lifeOrbsCollectedOnThisLevel; }
    }

    public bool IsFalling
    {
        get { return _isFalling; }
    }

    public bool IsInAir
    {
        // Counts as airborne above height 45 (-Z_Normal / 2 = 90 / 2) or while falling.
        get { return _z > -Z_Normal / 2 || _isFalling; }
    }

    /// <summary>
    /// SetAvatar runs first so the animator holds the active avatar's sprite. Gfx and
    /// _vesselAnimator must be assigned in the inspector before Awake.
    /// </summary>
    void Awake()
    {
        SetAvatar();

        _rigidbody = rigidbody;
        _transform = transform;
        _gfxTransform = Gfx.transform;
        _gfxPuckRenderer = _vesselAnimator.gameObject.GetComponent<Renderer>();
    }

    /// <summary>
    /// Repoints every frame of the jump clip at the avatar's sprite collection, so the jump
    /// animation uses the same avatar as the idle sprite.
    /// </summary>
    public void SetAvatar()
    {
        VesselAvatar = AvatarManager.Instance.ActiveAvatar;

        _vesselAnimator.SetSprite(VesselAvatar.SpriteCollection, Avatar.NormalSpriteID);

        tk2dSpriteAnimationClip jumpAnimationClip = _vesselAnimator.GetClipByName(jumpClipAnimation);

        foreach (tk2dSpriteAnimationFrame jumpAnimationFrame in jumpAnimationClip.frames) {
            jumpAnimationFrame.spriteCollection = VesselAvatar.SpriteCollection;
        }
    }

    /// <summary>
    /// Enabling grants a shield at once and disabling removes the current one. Reset also restores
    /// _haveShield from this flag.
    /// </summary>
    public bool ShieldBooster
    {
        get { return _shieldBoosterEnabled; }
        set
        {
            _shieldBoosterEnabled = value;

            _haveShield = _shieldBoosterEnabled;
        }
    }

    public bool SpeedBooster
    {
        get { return _speedBoosterEnabled; }
        set
        {
            _speedBoosterEnabled = value;
            // Play is skipped when the system is already playing, so re-enabling does not restart
            // the effect.
            if (_speedBoosterEnabled == true && !_speedParticles.isPlaying)
            {
                _speedParticles.Play();
            }
            else if (_speedBoosterEnabled == false)
            {
                _speedParticles.Stop();
            }
        }
    }

    public bool MagnetBooster
    {
        get { return _magnetBoosterEnabled; }
        set
        {
            _magnetBoosterEnabled = value;
            // Magnet particles are optional; the flag is still stored when none are assigned.
            if (_magnetParticles == null)
            {
                return;
            }

            if (_magnetBoosterEnabled == true && !_magnetParticles.isPlaying)
            {
                _magnetParticles.Play();
            }
            else if (_magnetBoosterEnabled == false)
            {
                _magnetParticles.Stop();
            }
        }
    }

    /// <summary>
    /// Resting steering vector whose y depends on the camera aspect; for example, aspect 1.5 gives
    /// (0, 0.9).
    /// </summary>
    public void SetRelaxedAccelleration()
    {
        lastFilteredAccelerometerPosition = new Vector2(0, 2.4f - World.cameraFollow.camera.aspect); 
    }
    public void RestoreAllLives()
    {
        _lives = EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.Lives;

        World.hud.UpdateLives();
    }

    /// <summary>
    /// _lastCheckpoint starts at the spawn z, so a death before any checkpoint respawns here. Lives
    /// are filled before Reset and the HUD update.
    /// </summary>
    void Start()
    {
        _speedBonus = BoosterManager.SpeedBonus;

        _cameraFollow = World.cameraFollow;
        _cameraTransform = _cameraFollow.camera.transform;

        _startPosition = _transform.position;

        _vesselAnimator.AnimationCompleted += OnAnimationComplete;

        _lastCheckpoint = _transform.position.z;

        _lifeOrbsCollectedOnThisLevel = 0;
        _lives = EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.Lives;

        Reset();

        World.hud.UpdateLives();
        World.hud.UpdateOrbs();
    }

    /// <summary>
    /// Restores the alive state on spawn and respawn. The shield comes from the booster flag, scale
    /// returns to 1, energy is cleared, height and vertical speed go to zero, and the invincibility
    /// timer is zeroed.
    /// </summary>
    private void Reset()
    {
        _haveShield = _shieldBoosterEnabled;
        _scale = 1;

        if (World.isInMatrixMode)
        {
            _vesselEnergy.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        } else
        {
            _vesselEnergy.transform.localScale = Vector3.one;
        }

        TriggerEnergy(0);
        
        _invincibleTimer = 0;

        _isFalling = false;

        _z = _dz = 0;
        // Calls the animation handler directly to set the graphics depth, end any jump scaling and
        // pick the sprite for the current mode.
        OnAnimationComplete(null, null);

        _isDead = false;
        Gfx.SetActive(true);
        _gfxTransform.localPosition = new Vector3(_gfxTransform.localPosition.x, _gfxTransform.localPosition.y, Z_Normal);

        // Forcing the call reapplies the layer collision settings even when _isSolid already reads
        // true.
        SetSolid(true, true);
        SetGfxActive(true);

        World.hud.Reset();
    }
    private Vector3 targetVelocity = Vector3.zero;
    private Vector2 scaledInput = Vector2.zero;

    private bool _isSolid = true;

    private float _scale = 1;
    void Update()
    {
        if (Spin)
        {

            // The angle falls 7 per second and is scaled by 17, which is about 119 degrees per
            // second about Vector3.back.
            rotation -= 7 * Time.deltaTime;

            _vesselAnimator.transform.localRotation = Quaternion.AngleAxis(rotation * rotationScale, Vector3.back);
        }
        
        _gfxTransform.localScale = new Vector3(_scale, _scale, 1);

        // Blinks while invincible. Time.time * 15 floored changes parity every 1/15 s, so the puck
        // shows on even steps and hides on odd ones. The shield is shown only when present and
        // alive.
        if (_invincibleTimer <= 0 || Mathf.FloorToInt(Time.time * 30f / 2f) % 2 == 0)
        {

            _gfxPuckRenderer.enabled = true;

            _shieldAnimator.gameObject.SetActive(_haveShield && !_isDead);
        }
        else
        {
            _gfxPuckRenderer.enabled = false;

            _shieldAnimator.gameObject.SetActive(false);
        }

        // The timer keeps running below zero; only its sign is tested.
        _invincibleTimer -= Time.deltaTime;
    }

    /// <summary>
    /// Debug jump that puts the vessel 256 units past (Left Shift held) or before the end object's
    /// z and moves the camera window there. It tries two other object names in turn, and the last
    /// adds an 800 offset.
    /// </summary>
    public void GotoEndCheat(){
        Vector3 tmpPos = transform.position;
        float addOrSubtract = Input.GetKey(KeyCode.LeftShift)?1:-1;
        
        GameObject endObject = GameObject.Find("OutroShuttleEntity");
        
        float offset = 0;
        if (endObject == null)
        {
            endObject = GameObject.Find("MainframeEntity");
        }
        
        if (endObject == null)
        {
            Debug.Log("it happened!");
            endObject = GameObject.Find("BrokenMainframeEntity");
            offset = 800f;
        }

        tmpPos.z = endObject.transform.position.z + 256 * addOrSubtract + offset;
        transform.position = tmpPos;
        _cameraFollow.windowPosZ = tmpPos.z;
    }

    /// <summary>
    /// First runs the hop or fall simulation, then sets the velocity from input. It skips the input
    /// step when movement is blocked or the vessel is more than half a screen from the camera along
    /// z.
    /// </summary>
    void FixedUpdate()
    {
        // Physics time scaled by 28; for example, a 0.02 s step gives 0.56 scaled units.
        scaledDeltaTime =Time.deltaTime * 28;

        // Falling shrinks the sprite, faster while still above height 10. Die fires once scale
        // drops below 0.05, which takes about 22 steps at 0.02 s near the ground (0.08 × 0.56 ≈
        // 0.045 per step).
        if (_isFalling)
        {
            if (_z > 10)
            {
                _scale -= 0.22f * scaledDeltaTime;                
            }
            else 
            {
                _scale -= 0.08f * scaledDeltaTime;                            
            }
            
            if (_scale < 0.05f)
            {
                Die();
            }
        }
        else
        {
            // Landing clamps the height to 0 and reverses the vertical speed at 40%, so hitting at
            // -20 bounces up at 8. While airborne, gravity removes 1.5 per scaled unit.
            _z += _dz * scaledDeltaTime;
            if (_z < 0)
            {
                _dz = _dz * -0.4f;
                _z = 0;
                SetSolid(true);
            }
            if (_z > 0) { _dz -= 1.5f * scaledDeltaTime; }

            if (_z < 45 && _z < 0)
            {
                SetSolid(true);
            }

            // The sprite grows with height; for example, height 50 gives scale 1 + 50 × 0.0135 =
            // 1.675.
            _scale = 1 + (_z * 0.0135f);
        }
        
        // A VelocityChange equal to minus the current velocity stops the rigidbody this step.
        if (!AllowedToMove)
        {
			_rigidbody.AddForce(-_rigidbody.velocity, ForceMode.VelocityChange);
            SetRelaxedAccelleration();
            return;
        }

        // Leaving the camera window by more than half the screen height, behind or ahead, also
        // stops the vessel.
        if (_transform.position.z < _cameraTransform.position.z - Constants.OriginalScreenHeight / 2)
        {
			_rigidbody.AddForce(-_rigidbody.velocity, ForceMode.VelocityChange);
            SetRelaxedAccelleration();
            return;
        }

        if (_transform.position.z > _cameraTransform.position.z + Constants.OriginalScreenHeight / 2)
        {
			_rigidbody.AddForce(-_rigidbody.velocity, ForceMode.VelocityChange);
            SetRelaxedAccelleration();
            return;
        }
        

        y = 0f;
        x = 0f;

        Vector2 input = DarkNebulaInput.GetInput();

        x = input.x;
        y = input.y;
        
        // The limit is rebuilt every step: the base value, times the booster bonus unless the jump
        // animation is playing.
        _currentMaxSpeed = ORIGINAL_MAX_SPEED;
        if (_speedBoosterEnabled && !_isPlayingJumpAnimation)
        {
            _currentMaxSpeed *= _speedBonus;
        }

        sideWaysLimit = _currentMaxSpeed;
        backupLimit = -_currentMaxSpeed;
        // Above scroll speed 5 the forward limit is recomputed from the base, and the reverse
        // limit equals it. With scrollSpeed 10: factor 2, forward limit 0.7, and y is clamped to
        // exactly 0.7 whatever the input. Without a booster the sideways limit becomes 0.35 × 1.6
        // = 0.56.
        if (_cameraFollow.scrollSpeed > 5)
        {
            factor = _cameraFollow.scrollSpeed / 5;
            _currentMaxSpeed = ORIGINAL_MAX_SPEED * factor;
            backupLimit = _currentMaxSpeed;
            sideWaysLimit *= 1 + (factor * 0.3f);
            if (_speedBoosterEnabled)
            {
                sideWaysLimit *= _speedBonus;
            }
        }

        // clamp the values to sensible values
        if (x < -sideWaysLimit) x = -sideWaysLimit;
        else if (x >  sideWaysLimit) x =  sideWaysLimit;
        if (y > _currentMaxSpeed) y = _currentMaxSpeed;
        else if (y < backupLimit) y = backupLimit;
        
        // The dead zone only affects the stored steering vector: input below magnitude 0.5 (0.25
        // squared) stores zero, but the velocity still uses the scaled input.
        scaledInput.x = x * 10;
        scaledInput.y = y * 10;
        
        if (scaledInput.sqrMagnitude > 0.25f) {
          lastFilteredAccelerometerPosition = scaledInput; 
        } else {
          lastFilteredAccelerometerPosition = Vector2.zero;
        }
        
        // Example: scaledInput.x 3.5, Acceleration 75 and deltaTime 0.02 give 3.5 × 75 × 100 ×
        // 0.02 = 525 units per second.
        targetVelocity.x = scaledInput.x * Acceleration * 100 * Time.deltaTime;
        targetVelocity.y = 0;
        targetVelocity.z = scaledInput.y * Acceleration * 100 * Time.deltaTime;
		
		// Subtracting the current velocity makes the rigidbody's velocity exactly targetVelocity.
		_rigidbody.AddForce(targetVelocity - _rigidbody.velocity, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Toggles collision between layer 9 and layers 0 and 10. The call is skipped when the state is
    /// unchanged, unless forced.
    /// </summary>
    private void SetSolid(bool on, bool pForceSet = false)
    {
        if (_isSolid == on && !pForceSet) return;

        _isSolid = on;

        Physics.IgnoreLayerCollision(9, 0, !on);
        Physics.IgnoreLayerCollision(9, 10, !on);
    }

    /// <summary>
    /// True while lives are at most maxlives + 1; for example, maxlives 3 accepts up to 4 lives.
    /// </summary>
    public bool WantsSuperLifeOrbWithMaxLives(int maxlives)
    {
        return _lives <= maxlives + 1;
    }

    public void TriggerGainHC()
    {
        HardCurrencyManager.Instance.Earn(EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.InGameHCValue);
        Audio.Play("extralife", SfxExtraLife, _transform);
    }

    /// <summary>
    /// Increments the per-level orb count and resets it to 0 if the SecureInt check fails. It then
    /// shows the count as pooled floating text and notifies the HUD. It always returns true.
    /// </summary>
    public bool TriggerLifeOrb(Vector3 position)
    {
        _lifeOrbsCollectedOnThisLevel++;
        if (!_lifeOrbsCollectedOnThisLevel.IsConsistent)
        {
            Debug.Log("SecureInt warning: life orbs has been tampered with, setting 0. Tough luck");
            DarkNebulaMetrics.LogHack("_lifeOrbsCollectedOnThisLevel");
            _lifeOrbsCollectedOnThisLevel = 0;
        }

        TextEntity text = ObjectPool.instance.GetObjectForType<TextEntity>();
        text.gameObject.transform.position = position + new Vector3(0, Z_Below, 0);
        text.SetText(_lifeOrbsCollectedOnThisLevel.ToString());
        text.gameObject.SetActive(true);

        World.hud.AddOrb();

        return true;
    }

    /// <summary>
    /// Launches with vertical speed 25 and turns collisions off; the landing in FixedUpdate makes
    /// the vessel solid again. The animator shrinks to 0.65 while the jump clip plays, and
    /// OnAnimationComplete undoes this.
    /// </summary>
    public void TriggerJump()
    {
        _dz = 25;

        SetSolid(false);

        _gfxTransform.localPosition = new Vector3(_gfxTransform.localPosition.x, _gfxTransform.localPosition.y, Z_Jump);

        _isPlayingJumpAnimation = true;
        _vesselAnimator.Play(jumpClipAnimation);
        _vesselAnimator.CurrentClip.fps = 22.5f;
        _vesselAnimator.gameObject.transform.localScale = Vector3.one * 0.65f;
    }

    /// <summary>
    /// Reset also calls this directly with nulls; the arguments are not used.
    /// </summary>
    void OnAnimationComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
    {
        if (_isFalling)
        {
            _gfxTransform.localPosition = new Vector3(_gfxTransform.localPosition.x, _gfxTransform.localPosition.y, Z_Below);
        }
        else
        {
            _gfxTransform.localPosition = new Vector3(_gfxTransform.localPosition.x, _gfxTransform.localPosition.y, Z_Normal);
        }

        if (_isPlayingJumpAnimation)
        {
            _isPlayingJumpAnimation = false;
            _vesselAnimator.gameObject.transform.localScale = Vector3.one;
        }

        UpdateVesselGfx(); 
        
         
    }

    /// <summary>
    /// Sprite priority: matrix mode (except at its end), then expert mode, then normal.
    /// </summary>
    public void UpdateVesselGfx()
    {
        if (World.isInMatrixMode && ! World.isEndOfMatrix)
        {
            _vesselAnimator.SetSprite(VesselAvatar.SpriteCollection, Avatar.MatrixSpriteID);
        }
        else if (UserSettings.Instance.IsExpertMode)
        {
            _vesselAnimator.SetSprite(VesselAvatar.SpriteCollection, Avatar.ExpertSpriteID);
        }
        else 
        {
            _vesselAnimator.SetSprite(VesselAvatar.SpriteCollection, Avatar.NormalSpriteID);
        }
    }

    /// <summary>
    /// Respawn z for DieComplete; Start replaces the initial -1 with the spawn z.
    /// </summary>
    private float _lastCheckpoint = -1;

    /// <summary>
    /// Only moves forward: a checkpoint at a lower or equal z is ignored, and none count while
    /// falling. Each advance notifies the skill meter.
    /// </summary>
    public void TriggerCheckpoint(float z)
    {
        if (_isFalling)
        {
            return;
        }

        if (_lastCheckpoint == -1 || _lastCheckpoint < z)
        {
            _lastCheckpoint = z;
            World.skillMeter.NotifyOfCheckpoint();
        }
    }

    /// <summary>
    /// Returns false with no change if a shield is already up. Messages appear only outside matrix
    /// mode.
    /// </summary>
    public bool TriggerGiveShield()
    {
        if (_haveShield) return false;

        _haveShield = true;

        if (!World.isInMatrixMode && !World.isEndOfMatrix)
        {
            if (World.IsBeginningOfLevel1)
            {
                World.hud.ShowShieldFound();
            }
            else 
            {
                World.hud.ShowShieldRestored();
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when a non-zero level different from the current one is set. For example, going
    /// from 1 to 2 returns true, setting 2 again returns false, and 0 returns false and hides the
    /// sprite.
    /// </summary>
    public bool TriggerEnergy(int energy)
    {
        bool supershield = false;
        if (currentEnergy != energy && energy != 0) supershield = true;

        currentEnergy = energy;

        _vesselEnergy.gameObject.SetActive(true);

        switch (currentEnergy)
        {
            case 1:
                _vesselEnergy.SetSprite(VesselAvatar.SpriteCollection, Avatar.EnergyRedSpriteID);
                break;
            case 2:
                _vesselEnergy.SetSprite(VesselAvatar.SpriteCollection, Avatar.EnergyBlueSpriteID);
                break;
            case 3:
                _vesselEnergy.SetSprite(VesselAvatar.SpriteCollection, Avatar.EnergyGreenSpriteID);
                break;
            default:
                _vesselEnergy.gameObject.SetActive(false);
                break;
        }
        return supershield;
    }

    /// <summary>
    /// Ignored while _invincible is set. Otherwise it drops the graphics below, stops the particles
    /// and makes the vessel non-solid, and FixedUpdate then shrinks it until Die.
    /// </summary>
    public void TriggerFall()
    {
        if (_invincible) return;

        DisableParticles();

        _gfxTransform.localPosition = new Vector3(_gfxTransform.localPosition.x, _gfxTransform.localPosition.y, Z_Below);

        _isFalling = true;

        SetSolid(false);
    }

    /// <summary>
    /// Acts only on boosters that are on: it turns off speed emission and deactivates the magnet
    /// object.
    /// </summary>
    private void DisableParticles()
    {
        if (_speedBoosterEnabled)
        {
            _speedParticles.enableEmission = false;
        }

        if (_magnetBoosterEnabled)
        {
            _magnetParticles.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-enables the effects after 0.01 s. The booster flags are read when the delayed callback
    /// runs, not when it is scheduled.
    /// </summary>
    private void EnableParticles()
    {
        Timer.Delay(
            0.01f,
            () => 
            {
                if (_speedBoosterEnabled)
                {
                    _speedParticles.enableEmission = true;
                }

                if (_magnetBoosterEnabled)
                {
                    _magnetParticles.gameObject.SetActive(true);
                    _magnetParticles.Play();
                }
            }
        );
    }

    /// <summary>
    /// Damages only above speed 3, by comparing the squared magnitude with 9.
    /// </summary>
    public void TriggerDeathCollision()
    {
        if (_rigidbody.velocity.sqrMagnitude > 3*3)
        {
            TakeDamage();
        }
    }

    /// <summary>
    /// Kills outright, bypassing the shield, unless the post-hit timer is running.
    /// </summary>
    public void TriggerSpike()
    {
        if (_invincibleTimer > 0) return;

        Die();
    }

    /// <summary>
    /// Returns false during invincibility. Otherwise it removes the shield (with a message except
    /// at the start of level 1, in matrix mode or in expert mode) or kills the vessel. It then
    /// starts 10/3 s (about 3.33 s) of invincibility, plus shockwave, sound and vibration.
    /// </summary>
    private bool TakeDamage()
    {
        if (_invincibleTimer > 0)
        {
            return false;
        }

        if (!_haveShield)
        {
            Die();
        }
        else 
        {
            _haveShield = false;
            if (!World.IsBeginningOfLevel1 && !World.isInMatrixMode && !UserSettings.Instance.IsExpertMode)
            {
                World.hud.ShowShieldDownMessage();
            }
        }

        _invincibleTimer = 10f / 3f;
 
        ObjectPool.instance.GetObjectForType<Shockwave>().Play("Big", _transform.position, 0.5f, 20);
        Audio.Play("explode", SfxExplode, _transform);
        Vibrate();
        return true;
    }

    private void Vibrate()
    {
        if (!UserSettings.Instance.GetVibration()) return;
        Handheld.Vibrate();             
    }

    /// <summary>
    /// Guarded by _isDead so repeated hits during one death do nothing more. It stops camera
    /// scrolling, hides the graphics and schedules DieComplete 0.75 s later by method name, so
    /// renaming that method breaks the respawn.
    /// </summary>
    private void Die()
    {
        if (_isDead || _invincible) {
          return;
        }

        if (VesselDied != null) 
        {
            VesselDied();
        }

        DisableParticles();

        _isDead = true;
        SetSolid(false);
        World.skillMeter.NotifyOfDeath();

        if (World.isInMatrixMode)
        {
            ObjectPool.instance.GetObjectForType<Shockwave>().Play("Blue", _gfxTransform.position, 0.5f, 20);
            ObjectPool.instance.GetObjectForType<Particle>().Play("-blue", _gfxTransform.position, 1);
            World.distortion = 0;
        }
        else
        {
            Vibrate();
            ObjectPool.instance.GetObjectForType<Shockwave>().Play("Big", _gfxTransform.position, 0.5f, 20);
            ObjectPool.instance.GetObjectForType<Particle>().Play("-deathexplosion", _gfxTransform.position, 1);
        }
        
        SetGfxActive(false);
        _cameraFollow.targetScrollSpeed = 0;
        _cameraFollow.scrollSpeed = 0;
        Audio.Play("explode", SfxExplode, _transform);

        Invoke("DieComplete", 3/4f);
    }

    /// <summary>
    /// In matrix mode the vessel respawns at the last checkpoint without losing a life.
    /// Invincibility is set after Reset because Reset zeroes it. Otherwise a life is spent, the
    /// vessel moves to the checkpoint, and game over follows when no lives remain.
    /// </summary>
    private void DieComplete()
    {
        if (World.isInMatrixMode)
        {
            _transform.position = new Vector3(_startPosition.x, _transform.position.y, _lastCheckpoint);

            EnableParticles();
            Reset();
            _invincibleTimer = 10f / 3f;
        }
        else
        {
            _lives--;
            _transform.position = new Vector3(_startPosition.x, _transform.position.y, _lastCheckpoint);

            if (!_lives.IsConsistent)
            {
                Debug.Log("SecureInt warning: _lives is inconsistent, setting 0 lives.");
                DarkNebulaMetrics.LogHack("_lives");
                _lives = 0;
            }

            if (_lives > 0)
            {
                World.hud.UpdateLives();

                // The message shows _lives - 1; for example, 2 remaining lives shows 1 with the
                // singular text.
                if (_lives - 1 == 1) 
                {
                    World.hud.ShowMessage("LIFE LEFT".Localize(_lives - 1), false);
                }
                else 
                {
                    World.hud.ShowMessage("LIVES LEFT".Localize(_lives - 1), false);
                }

                EnableParticles();
                Reset();
            }
            else
            {
                Hud.ShowGameOverScreen();
            }
        }
    }

    /// <summary>
    /// Energy and shield sprites are changed only when present, so showing the graphics again does
    /// not reveal a missing shield.
    /// </summary>
    private void SetGfxActive(bool on)
    {
        if (currentEnergy != 0) _vesselEnergy.gameObject.SetActive(on);
        if (_haveShield) _shieldAnimator.gameObject.SetActive(on);
        _vesselAnimator.gameObject.SetActive(on);
    }

    public bool TriggerBulletCollision()
    {
        return TakeDamage();
    }

    public void ResetDrag()
    {
        _rigidbody.drag = 1;
    }
}
