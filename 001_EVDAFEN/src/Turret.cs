/*
 * Fires bullets in one of eight directions on a fixed period. On enable, the turret reads its
 * speed, reload and start delay from the difficulty settings and subscribes to difficulty changes.
 * Update fires whenever floor((time + startdelay) / reloadtime) changes, unless the turret's z is
 * frozen. A shot spawns a pooled bullet 40 units out along the direction and a blast 30 units out,
 * and plays a sound keyed by position and frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Turret : Entity {

  public int direction = 0;
  public AudioClip Sfx;
  public float bulletSize = 20f;
  
  private float bulletSpeed = 5f;
  private float originalBulletSpeed = 5f;

  public List<float> bulletSpeedSetting = new List<float>();
  
  private float reloadtime = 30.0f;
  private float originalReloadtime = 30.0f;
    
  public List<float> reloadtimeSetting = new List<float>();
  
  private float startdelay;
  private float originalStartdelay;
  public List<float> startdelaySetting= new List<float>();
  
  private Vector3 bulletPosition;
  
  private Transform _transform;
  private float _z;
  
  private int _lastTimeFrame;
  
  static bool _inited =false;
  /// <summary>
  /// Direction i points at angle -π/2 + i·π/4. Direction 0 gives x 0 and z 1; direction 2 gives x 1
  /// and z 0.
  /// </summary>
  static float[] directionAngle = new float[8];
  static float[] directionX = new float[8];
  static float[] directionZ = new float[8];
  
  private Vector3 v = Vector3.zero;
  
  /// <summary>
  /// Maps a direction index to the sprite frame used by UpdateGfx, so direction 2 shows turret/3.
  /// </summary>
  private static int[] frames = new int[]{0,1,3,5,4,7,2,6};
  
  static void Init(){
    
    if(_inited)
      return;
  
    for(int i=0; i<8; i++){
      float angle = -Mathf.PI/2.0f + Mathf.PI/4.0f * i;
      directionAngle[i] = angle;
      directionX[i] = Mathf.Cos(angle);
      directionZ[i] = -Mathf.Sin(angle);
    }
  }
  
  void OnEnable(){
    Init();
    UpdateGfx();
    _transform = transform;
    _z = _transform.position.z;
    
    // Only logs the problem; the settings lookup below still runs.
    if(bulletSpeedSetting.Count==0)
      Debug.LogError("Turret has no speed setting");

    bulletSpeed = originalBulletSpeed = UserSettings.GetDifficultValue(bulletSpeedSetting.ToArray());
    reloadtime = originalReloadtime = UserSettings.GetDifficultValue(reloadtimeSetting.ToArray());
    if(startdelaySetting.Count != 0) {
      startdelay = originalStartdelay = UserSettings.GetDifficultValue(startdelaySetting.ToArray());
    } else {
      startdelay = 0.0f;
    }
    World.SignalDifficultyChanged += SetDifficultyTo;
  }
  
  void OnDisable(){
    World.SignalDifficultyChanged -= SetDifficultyTo;
  }

  
  /// <summary>
  /// Higher difficulty means faster bullets and shorter reload; difficulty 2 halves a 30 reload to 15.
  /// </summary>
  void SetDifficultyTo(float difficulty){
    bulletSpeed = originalBulletSpeed * difficulty; //distance per frame
    reloadtime = originalReloadtime / difficulty;
    startdelay = originalStartdelay / difficulty;
  }
  
  void Update () {
    
    // With reloadtime 1.5 and startdelay 0.5, time 2.9 gives floor(3.4 / 1.5) = 2. A shot fires
    // each time this integer changes.
    int time = Mathf.FloorToInt(((Time.time + startdelay) / reloadtime));
    
    if(time == _lastTimeFrame)
      return;

    // This is updated before the freeze check, so periods spent frozen are skipped rather than
    // fired later.
    _lastTimeFrame = time;
        
    if(World.IsFrozen(this._z))
      return;
    

    
    v.x = directionX[direction];
    v.z = directionZ[direction];
    
    bulletPosition = _transform.position;
    bulletPosition.x += v.x * 40f;
    bulletPosition.z += v.z * 40f;
    
    Bullet bullet = ObjectPool.instance.GetObjectForType<Bullet>();
    bullet.transform.position = bulletPosition;
    // The bullet is yawed to the same angle that produced the direction vector.
    bullet.transform.rotation = Quaternion.AngleAxis(directionAngle[direction]  * Mathf.Rad2Deg, Vector3.up);
    bullet.Init(v*bulletSpeed,  bulletSize, bulletPosition, Time.time);

    Blast blast = ObjectPool.instance.GetObjectForType<Blast>();
    bulletPosition = _transform.position;
    bulletPosition.x += v.x * 30f;
    bulletPosition.z += v.z * 30f;
    blast.Play(bulletPosition);


    //SFX
    int xIndex = (int)(bulletPosition.x/64.0f);
    int tIndex = (int)(Time.frameCount/3.0f);
    // The key groups shots by 64-unit x column and by 3-frame window.
    EVDAFEN.Audio.Play("bullet"+xIndex + " " + tIndex, Sfx, _transform.position);
  }
  
  private void UpdateGfx(){
    // Any exception during the lookup is caught and ignored, leaving the sprite unchanged.
    try{
      tk2dSprite _sprite = GetComponentInChildren<tk2dSprite>();
      if(_sprite != null){
        _sprite.spriteId = _sprite.GetSpriteIdByName("turret/"+frames[direction]);
      }
    }catch(Exception){}
  }
}
