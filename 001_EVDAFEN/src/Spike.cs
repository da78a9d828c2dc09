/*
 * Spikes the vessel on collision unless it is in the air, playing a sound at the spike.
 */
using UnityEngine;

public class Spike : Entity {
  public AudioClip Sfx;

  void OnCollisionEnter(Collision collision){
    if(!collision.gameObject.CompareTag("Player"))
      return;
      
    if(World.vessel.IsInAir)
      return;

    EVDAFEN.Audio.Play ("spike", Sfx, transform);
    World.vessel.TriggerSpike();
  }
}
