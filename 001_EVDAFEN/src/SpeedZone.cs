/*
 * A trigger that sets the camera's target scroll speed. It uses the second setting in expert mode
 * and the first otherwise, and ignores a falling vessel and non-finite speeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedZone : Entity {

  public AudioClip Sfx;
  private float speed;
  
  [SerializeField]
  private List<float> speedSetting = new List<float>();
  
  void Awake(){
    speed = speedSetting[UserSettings.Instance.IsExpertMode ? 1 : 0];
  }

  void OnTriggerEnter(Collider other){
    
    if(!other.CompareTag("Player"))
      return;

    if(World.vessel.IsFalling)
      return;

    if(float.IsInfinity(speed))
      return;
      
    if(float.IsNaN(speed))
      return;

    // The sound and message play only when a nonzero speed starts from a standstill. Speed 0 stops
    // scrolling silently.
    if(speed != 0 && World.cameraFollow.targetScrollSpeed == 0){
      EVDAFEN.Audio.Play ("speedzone", Sfx);
      World.hud.ShowMessage(EVDAFEN.LocalizationExtensions.Localize("SPEED ZONE!"));
    }
      
    World.cameraFollow.targetScrollSpeed = speed;
  }
}
