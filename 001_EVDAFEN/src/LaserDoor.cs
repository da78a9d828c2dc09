/*
 * Opens a colored barrier when the player collides with it while the vessel's current energy
 * equals the door's color. Opening resets the vessel's energy to 0 and plays colored particles and
 * a shockwave along the door. It also plays a sound, removes the collider and switches the sprite
 * to color 0. Orientation decides whether the effects spread along z or x, and which sprite set is
 * used.
 */
using UnityEngine;

public class LaserDoor : Entity {

public bool isVertical = false;

public AudioClip Sfx;
/// <summary>
/// Shared by every door and cycled through 0 to 4, so successive door sounds use the keys
/// laserdoor0 to laserdoor4 in turn.
/// </summary>
private static int _audioIndex = 0;

protected bool _isOpen = false;
protected tk2dSprite _sprite;

/// <summary>
/// Door color: 2 picks blue particles, 3 picks green, and any other value red. It is set to 0 once
/// the door opens.
/// </summary>
public int color = 1;

void Awake() {
   _sprite = GetComponentInChildren<tk2dSprite>();
}

void OnCollisionEnter(Collision collision){
  if(!collision.gameObject.CompareTag("Player"))
    return;

  if(World.vessel.currentEnergy != color)
    return;
  
  Open();
}

private void Open(){
  // Later collisions after opening return here, so the effects and the energy reset happen once
  // per door.
  if(_isOpen)
    return;
    
  _isOpen = true;
  
  World.vessel.TriggerEnergy(0);

  string particleType = "-red";
  
  switch(color){
    case 2:
      particleType = "-blue";
    break;
    case 3:
     particleType = "-green";
    break;
  }
  
  ObjectPool.instance.GetObjectForType<Particle>().Play(particleType, transform.position, 1.5f);
  if(isVertical){
    ObjectPool.instance.GetObjectForType<Particle>().Play(particleType, transform.position + new Vector3(0, 0, 25), 1.5f);
    ObjectPool.instance.GetObjectForType<Particle>().Play(particleType, transform.position + new Vector3(0, 0, -25), 1.5f);
    ObjectPool.instance.GetObjectForType<Shockwave>().Play("Big", transform.position + new Vector3(0, 0, -32), 0.7f, 8);
  }else{
    ObjectPool.instance.GetObjectForType<Particle>().Play(particleType, transform.position + new Vector3(25, 0, 0), 1.5f);
    ObjectPool.instance.GetObjectForType<Particle>().Play(particleType, transform.position + new Vector3(50, 0, 0), 1.5f);
    ObjectPool.instance.GetObjectForType<Shockwave>().Play("Big", transform.position + new Vector3(32, 0, 0), 0.7f, 8);
  }

  EVDAFEN.Audio.Play("laserdoor"+_audioIndex, Sfx, transform);

  _audioIndex++;
  _audioIndex = _audioIndex % 5;

  // Removing the collider lets the vessel pass. Color 0 then selects the opened sprite, for
  // example laserDoorVertical/0.
  Destroy(collider);
  
  color = 0;
  SetDoorColor();
}

void SetDoorColor(){
  string spriteId = "laserDoor";

  if(isVertical)
    spriteId += "Vertical";

  spriteId += "/" + color;
  
  _sprite.SetSprite(spriteId);
}

void UpdateGfx(){
  if(_isOpen || _sprite == null)
    return;

  SetDoorColor();
}

}
