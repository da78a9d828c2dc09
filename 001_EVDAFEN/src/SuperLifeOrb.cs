/*
 * Ties a homing currency pickup to the vessel. When the pickup reports collection, the spawn
 * chance counter drops and the handler detaches. If the orb is still on, it turns off, gives the
 * vessel currency and shows a green particle. TurnOff is public and hides the pickup without
 * paying out.
 */
using UnityEngine;
public class SuperLifeOrb : Entity {

  public int[] maxlivesSetting = new int[2];
  
  [SerializeField]
  private tk2dSprite _hardCurrencyBoxEmpty;
  [SerializeField]
  private HomingHardCurrency _homingHC;
  
  private bool _isOn=true;

  void Start(){
    _homingHC.Collected += OnCollected;
    World.RegisterSuperLifeOrb(this);
  }

  void OnCollected(){
    // The counter drops on every collection, including when the orb is already off.
    UserProgress.Instance.HCSpawnChance--;
    _homingHC.Collected -= OnCollected;
    
    if(!_isOn)
      return;
      
    TurnOff();
    
    World.vessel.TriggerGainHC();
    SpawnParticle();
  }

  void SpawnParticle(){
    ObjectPool.instance.GetObjectForType<Particle>().Play("-green", World.vessel.transform.position, 2);
  }
  
  public void TurnOff(){
    _isOn=false;
    _homingHC.gameObject.SetActive(false);
  }
}
