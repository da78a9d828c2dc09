/*
 * A shield pickup that starts hidden and gives the vessel a shield on player contact, playing a
 * sound if the vessel accepted it. Hiding moves the renderer 1000 units aside instead of disabling
 * it. Show restores the recorded position unless the pickup was already taken.
 */
using UnityEngine;

public class Shield : Entity {
  
  public AudioClip sfx;
  
  private bool _isTaken;
  private Renderer _renderer;
  private Vector3 _orgRendererPosition;
  private bool _isActive = true;
  
  void Awake() {
    _renderer = GetComponentInChildren<Renderer>();
    _orgRendererPosition = _renderer.transform.localPosition;
    // Hide takes effect here because _isActive starts true.
    Hide();
  }
  
  void OnTriggerEnter(Collider other) {
    if(!_isActive)
      return;
      
    if(!other.gameObject.CompareTag("Player"))
      return;
      
    if(World.vessel.TriggerGiveShield()){
      EVDAFEN.Audio.Play("shieldup", sfx, World.vessel.transform);
    }
    
    Hide();
    _isTaken = true;
  }
  
  public void Show() {
    if(_isActive)
      return;
      
    if(_isTaken)
      return;
      
    _isActive = true;
    _renderer.transform.localPosition = _orgRendererPosition;
  }
  
  public void Hide() {
    if(!_isActive)
        return;
          
    _isActive = false;
    // The collider is left in place, so OnTriggerEnter relies on _isActive to ignore hidden
    // pickups.
    _renderer.transform.localPosition = Vector3.right * 1000f;
  }
}
