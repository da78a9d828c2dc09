/*
 * A pooled expanding ring. Play resets the scale to 0.1, places the ring 30 units up and schedules
 * its return to the pool after framesToLive/30 seconds. It also sets the clip's fps so all frames
 * fit in that time. Meanwhile, Update grows the scale by scaleSpeed per 1/30 second.
 */
using UnityEngine;

public class Shockwave : Entity {
  
  private tk2dAnimatedSprite _sprite;
  
  private Transform _transform;
  
  private float _scaleSpeed;
  private float _scale = 0.1f;
  private bool _isPlaying;
  
  void Awake(){
    _sprite = GetComponentInChildren<tk2dAnimatedSprite>();
    _transform = transform;
    _sprite.Stop();
  }
  
  void Update(){
    if(!_isPlaying)
      return;
      
    _scale += _scaleSpeed * Time.deltaTime * 30;
    _transform.localScale = new Vector3(_scale,_scale,1);
  }
  
  public void Play(string type, Vector3 pos, float scaleSpeed=0.3f, int framesToLive=10){
    _scale = 0.1f;
    _isPlaying = true;
    float time = framesToLive / 30.0f;
    Invoke("Remove", time);
    _scaleSpeed = scaleSpeed;
    _transform.position = pos + new Vector3(0,30,0);
    _sprite.Play("Shockwave" + type);
    // With 8 frames to live the lifetime is about 0.267 seconds, so a 16-frame clip runs at 60
    // fps.
    _sprite.CurrentClip.fps = _sprite.CurrentClip.frames.Length/time;
  }
  
  void Remove(){
    ObjectPool.instance.PoolObject(this);
    _sprite.Stop();
    _isPlaying=false;
  }
}
