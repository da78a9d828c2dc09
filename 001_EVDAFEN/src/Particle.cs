/*
 * A pooled one-shot sprite animation. Play places it 40 units above the given position, starts the
 * clip named Particle plus the type suffix at 30 fps, scales it by twice the given scale and gives
 * it a random rotation. When the clip completes, the particle stops and returns itself to the
 * object pool.
 */
using System;
using UnityEngine;

public class Particle : Entity {

  private tk2dAnimatedSprite _sprite;
  private Transform _transform;
  
  void Awake(){
    _sprite = GetComponentInChildren<tk2dAnimatedSprite>();
    _transform = transform;
    _sprite.Stop();
  }
  
  public void Play(string type, Vector3 pos, float scale=1.5f){
    
    float size = scale*2;
    
    _transform.position = pos + new Vector3(0,40,0);
    _sprite.Play("Particle" + type);
    _sprite.CurrentClip.fps = 30;
    _sprite.animationCompleteDelegate += OnAnimationCompleted;
    _transform.localScale = new Vector3(size, size, 1);
    
    
    float rotation = UnityEngine.Random.value * 360 * Mathf.Rad2Deg;
    _transform.Rotate(Vector3.back, rotation);
  }

  void OnAnimationCompleted (tk2dAnimatedSprite sprite, int clipId){
    // The handler removes itself, so a reused particle does not pile up subscriptions.
    sprite.animationCompleteDelegate -= OnAnimationCompleted;
    _sprite.Stop();
    ObjectPool.instance.PoolObject(this);
  }
}
