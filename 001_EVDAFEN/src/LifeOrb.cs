/*
 * A collectible orb that adds to the vessel's lives. While the vessel has the magnet booster and
 * is alive, coming within the magnet distance latches the orb: it plays a random magnet sound and
 * subscribes to the vessel's death event. From then on it flies toward the vessel every frame at
 * rising speed. Collection happens on trigger contact with the player or, once latched, when the
 * vessel dies. Either path unsubscribes, plays effects, hides the sprite and marks the orb taken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LifeOrb : Entity {

  public AudioClip Sfx;
  
  private static int _audioIndex=0;

  [SerializeField]
  private List<AudioClip> _magnetSfxs;
  
  private Transform _transform;
  
  private bool _magnetTriggered;
  private tk2dAnimatedSprite _sprite;
  
  private bool _isTaken;
  private float _magnetMaxSpeed; //The maximum speed of attraction towards the ship in game units per second.
  private float _magnetDistance;
  /// <summary>
  /// Starting pull speed. It grows by 1010 per second while latched, up to the cap computed in
  /// MoveTowardsVessel.
  /// </summary>
  private float _currentSpeed = 50f;

  tk2dAnimatedSprite sprite{
    get{
      if(_sprite == null)
        _sprite = GetComponentInChildren<tk2dAnimatedSprite>();
      return _sprite;
    }
  }
  
  void Start(){
    _magnetMaxSpeed = BoosterManager.MagnetMaxSpeed;
    _magnetDistance = BoosterManager.MagnetDistance;
    
    _transform = transform;
    World.RegisterLifeOrb();
    if(!enabled)
      OnDisable();
  }
  
  void OnEnable(){
    sprite.enabled=!_isTaken;
    sprite.Play();
  }

  void OnDisable(){
    if(sprite != null)
      _sprite.enabled=false;
  }

  void Update(){
    // Once latched, the orb keeps homing even if the booster runs out or the vessel dies.
    if(_magnetTriggered && !_isTaken){
      MoveTowardsVessel();
      return;
    }
    
    if(_isTaken || !World.vessel.MagnetBooster || World.vessel.IsDead) 
      return;
    
    if(Vector3.Distance(transform.position, World.vessel.transform.position) < _magnetDistance){
      
      if(_magnetSfxs.Count > 0){
        int index = UnityEngine.Random.Range(0, _magnetSfxs.Count);
        EVDAFEN.Audio.Play("magnet" + _audioIndex, _magnetSfxs[index], transform);
      }
      
      _magnetTriggered=true;
      World.vessel.VesselDied += CollectOrb;
    }
  }
  
  void MoveTowardsVessel(){
    rigidbody.position = Vector3.MoveTowards(rigidbody.position, World.vessel.transform.position, _currentSpeed * Time.deltaTime);
    // The cap scales with the vessel's current max speed relative to 0.35. At 0.7, with a magnet
    // max speed of 300, the cap is 600.
    float speedFactor = World.vessel.CurrentMaxSpeed / 0.35f;
    float maxSpeed = _magnetMaxSpeed * speedFactor;
    if(_currentSpeed <= maxSpeed){
      _currentSpeed += 1010f * Time.deltaTime;
      if(_currentSpeed > maxSpeed){
        _currentSpeed = maxSpeed;
      }
    }
    
  }

  void OnTriggerEnter(Collider other) {
    if(_isTaken)
      return;
      
    if(!other.CompareTag("Player"))
      return;
      
    CollectOrb();
  }
  
  
  void CollectOrb(){
    // Removing the handler here covers both collection paths. If the orb never latched, the
    // removal does nothing.
    World.vessel.VesselDied -= CollectOrb;
    // The sound and the index advance only when the vessel accepts the orb. Effects and hiding
    // happen either way.
    if(World.vessel.TriggerLifeOrb(_transform.position)){
      EVDAFEN.Audio.Play("lifeorb" + _audioIndex, Sfx, World.vessel.transform.position);
      _audioIndex++;
      _audioIndex = _audioIndex % 15;
    }
    
    SpawnShockwave();
    SpawnParticle();
    DisableRenderer();
    _isTaken=true;
  }
  
  void DisableRenderer(){
    sprite.renderer.enabled=false;
    _sprite.enabled=false;
  }
  
  public void SpawnParticle(){
    ObjectPool.instance.GetObjectForType<Particle>().Play(string.Empty, _transform.position);
  }
  
  public void SpawnShockwave(){
    ObjectPool.instance.GetObjectForType<Shockwave>().Play(string.Empty, _transform.position);
  }
}
