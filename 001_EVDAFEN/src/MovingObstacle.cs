/*
 * Oscillates an obstacle along x, or along z when vertical, around its start position as a sine of
 * time. Its speed comes from the difficulty settings and is rescaled whenever a difficulty change
 * is signaled. Once its z enters a frozen region, it registers with the world's frozen objects and
 * stops until Defrost is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using Random = UnityEngine.Random;

public class MovingObstacle : Entity, IFreezable {

  public float phase;
  public float amplitude=2;
  public bool isVertical=false;
  

  public List<float> speedSetting = new List<float>();
  private float speed;
  private float originalSpeed;

  private Vector3 tmp = Vector3.zero;
  
  private Transform _transform;
  private Rigidbody _rigidbody;
  private bool _isFrozen = false;

  float startpos;
  
  void Awake(){
    // This subscription is undone in OnDestroy. The new speed is always the factor times the
    // original, not times the current speed.
    World.SignalDifficultyChanged += SetDifficultyTo;
    speed = originalSpeed = UserSettings.GetDifficultValue(speedSetting.ToArray());
    
    _transform = transform;
    _rigidbody = rigidbody;
  }
  
  void SetDifficultyTo(float difficulty){
    speed = difficulty * originalSpeed;
  }
  
  void OnDestroy(){
    World.SignalDifficultyChanged -= SetDifficultyTo;
  }
  
  // Use this for initialization
  void Start () {
    if(isVertical){
      startpos = _transform.position.z;
    }else{
      startpos = _transform.position.x;
    }
    // tmp keeps the other axes at their start values, and FixedUpdate overwrites only one axis.
    tmp = _transform.position;
  }	
	void Update () {
    
    if(_isFrozen)
      return;
      
    if(World.IsFrozen(_transform.position.z)){
      World.AddToFrozenObjects(this);
      _isFrozen=true;
    }
  }
  
  void FixedUpdate () {
    if(_isFrozen)
      return;
      
    // Speed 1 gives one full cycle per 10 seconds. A phase of 0.25 shifts the wave by a quarter
    // cycle.
    float s = 2*Mathf.PI/10f*speed;
    float current = startpos+Mathf.Sin(Time.time * s + phase * Mathf.PI * 2)*amplitude;
    
    if(isVertical){
      tmp.z = current;
    }else{
      tmp.x = current;
    }
    
    
    _rigidbody.MovePosition(tmp);
  }
  
  public void Defrost(){
    _isFrozen=false;
  }
}
