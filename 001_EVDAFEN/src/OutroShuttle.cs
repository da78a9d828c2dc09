/*
 * Plays the end-of-level capture of the vessel by a shuttle. On first player contact, the vessel
 * is made kinematic and stops taking input. LateUpdate then eases it toward the shuttle until it
 * is within 5 units, which starts catchCounter at 0. The counter advances by 30 per second: the
 * claws close as clamps rises to 97, at 4 the vessel is parented to the shuttle's origin, and past
 * 40 the fly-away sound and animation start once.
 */
using UnityEngine;

public class OutroShuttle : Entity {

  public GameObject GfxShuttle;
  public GameObject GfxShuttleLeft;
  public GameObject GfxShuttleRight;
  
  public AudioClip SfxClaws;
  public AudioClip SfxFlyAway;
  public AudioClip SfxVesselStop;
  
  /// <summary>
  /// -1000 means not yet caught. The exact equality checks depend on the value staying at -1000
  /// until the catch sets it to 0.
  /// </summary>
  private float catchCounter = -1000f;
  private float clamps=0;
  
  private static string ANIMATION_NAME = "animation";
  
  private bool _hasPlayedEndLevelFlyAway;
  private bool _hasPlayedEndLevelClaws;

  private Transform _transform;
  private Transform _vesselTransform;
  
  private bool _hasTouchedShuttle =false;

  void OnEnable() {
    _transform = transform;
  }

  void OnDisable() {
    GfxShuttle=null;
    GfxShuttleLeft=null;
    GfxShuttleRight=null;
  }
  
  void OnTriggerEnter(Collider other){
    if(!other.CompareTag("Player"))
      return;

    // Vessel setup runs only on the first contact, because _vesselTransform stays set afterwards.
    if(_vesselTransform == null){
      _vesselTransform = World.vessel.transform;
  
      World.vessel.AllowedToMove = false;
      World.vessel.rigidbody.isKinematic = true;
      World.vessel.rigidbody.interpolation = RigidbodyInterpolation.None;
      World.vessel.SetRelaxedAccelleration();
    }
    
    _hasTouchedShuttle = true;
  }

  void MoveVesselTowardsShuttle(){
    Vector3 vesselPosition = _vesselTransform.position;

    vesselPosition += new Vector3(
      (_transform.position.x - vesselPosition.x) * 0.2f,
      0,
      (_transform.position.z - vesselPosition.z) * 0.08f) * Time.deltaTime * 30;
    
    _vesselTransform.position = vesselPosition;

    if(vesselPosition.z > _transform.position.z){
      _vesselTransform.position = new Vector3(vesselPosition.x, 0,_transform.position.z);
    }

    // Reaching within 5 units starts the counter and plays the stop sound once.
    if((_vesselTransform.position - _transform.position).magnitude < 5.0f && catchCounter==-1000f){
      catchCounter = 0.0f; 
      EVDAFEN.Audio.Play ("vesselstop", SfxVesselStop);

    }
  }
  
  void LateUpdate(){
    // Skips paused frames, where deltaTime is 0, and every frame before the player arrives.
    if(Time.deltaTime == 0 || !_hasTouchedShuttle)
      return;
      
    if(catchCounter==-1000f){
      MoveVesselTowardsShuttle();
      return;
    }

    if (catchCounter >= 4.0f) {
      
      if(!_hasPlayedEndLevelClaws){
        _hasPlayedEndLevelClaws=true;
        EVDAFEN.Audio.Play("claws", SfxClaws);

        // Parenting makes the vessel follow the shuttle's fly-away animation.
        _vesselTransform.parent = _transform;
        _vesselTransform.localPosition = new Vector3(0, 0, 0);
      }
      
      _vesselTransform.localPosition = new Vector3(0, 0, 0);
    }
    
    if (catchCounter >= 0.0f) {
      //CLAW OPEN:
      clamps += 5.0f * Time.deltaTime * 30;
  
      // clamps grows by 150 per second and stops at 97, about 0.65 seconds after the catch.
      if (clamps >= 97.0f) {
        clamps = 97.0f;
      } 
    }

    if (catchCounter > 40.0f && !_hasPlayedEndLevelFlyAway) {
      _hasPlayedEndLevelFlyAway=true;
      EVDAFEN.Audio.Play("flyaway", SfxFlyAway);
      animation.Play(ANIMATION_NAME);
    }
    
    catchCounter += Time.deltaTime * 30;

    // At clamps 97, the left claw sits at x -71 and the right claw at x 3.
    GfxShuttleLeft.transform.localPosition = new Vector3(-168.0f + clamps, 64.0f, 0);
    GfxShuttleRight.transform.localPosition = new Vector3(100.0f - clamps, 64.0f, 0);
  }
}
