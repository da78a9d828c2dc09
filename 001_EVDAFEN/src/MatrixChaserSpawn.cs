/*
 * Spawns and recycles matrix chasers through lists shared by every spawner. The first spawner to
 * start in a frame becomes the control spawner and builds the shared lists with six pooled
 * chasers. Once a spawner's position is unfrozen and the start delay has passed, it checks once
 * per 4.266667-second window. The control spawner first returns chasers in frozen regions to the
 * pool; then any spawner adds a chaser unless one already lies within 380 units on z.
 */
using UnityEngine;
using System.Collections.Generic;
public class MatrixChaserSpawn : Entity {

  public GameObject MatrixChaserPrefab;

  private int lastSpawnTime = 0;
  
  bool _isControlSpawner=false;
  
  static int lastLevelLoad=-1;
  static List<MatrixChaser> _chasers;
  static List<MatrixChaser> _pool;
  static Vector3 offscreen = new Vector3(0,1000,0);
  void Start () {
    // Later spawners starting in the same frame return here, so the shared lists are built once.
    if(lastLevelLoad==Time.frameCount)
      return;
    _isControlSpawner=true;
    lastLevelLoad=Time.frameCount;
    _chasers = new List<MatrixChaser>();
    _pool = new List<MatrixChaser>();
    for(int i=0;i<6;i++){
      _pool.Add(CreateChaser());
    }
    
  }
  void OnDisable(){
    _chasers = new List<MatrixChaser>();
    _pool = new List<MatrixChaser>();
  }

  MatrixChaser GetChaserFromPool(){
    int lastIndex = _pool.Count-1;
    MatrixChaser result;
    if(lastIndex>=0){
      result=_pool[lastIndex];
      _pool.RemoveAt(lastIndex);
    }else{
      result = CreateChaser();
    }
    // Chasers appear 128 units to the right of the spawner, unfrozen.
    result.transform.position=transform.position + new Vector3(128f, 0, 0);
    result.IsFrozen=false;
    return result;
  }
  
  void ReturnToPool(MatrixChaser pObject){
    pObject.IsFrozen=true;
    // Parked at y 1000 and frozen, so pooled chasers neither move nor hit the player.
    pObject.transform.position=offscreen;
    _pool.Add(pObject);
  }
  
  MatrixChaser CreateChaser(){
    GameObject Chaser = Instantiate(MatrixChaserPrefab) as GameObject;
    Chaser.AddComponent<MeshDistortionParent>();
    MatrixChaser result = Chaser.GetComponent<MatrixChaser>();
    result.transform.position = offscreen;
    result.IsFrozen=true;
    return result;
  }
  
  void Update () {
    if(World.IsFrozen(transform.position.z))
      return;
      
    if(World.multipliedStartTime.Value/100000+ 7 > Time.time)
      return;

    // At Time.time 10 this gives floor(9.66 / 4.266667) = 2. The value changes once per window.
    int time = Mathf.FloorToInt((Time.time + 0.66f - 1.0f) / 4.266667f);
    
    if(time != lastSpawnTime) {
      lastSpawnTime = time;
      
      if(_isControlSpawner){
        // Iterating backwards keeps RemoveAt from skipping entries.
        for(int i=_chasers.Count-1;i>=0;i--){
          if(World.IsFrozen(_chasers[i].transform.position.z)){
            ReturnToPool(_chasers[i]);
            _chasers.RemoveAt(i);
          }
        }
      }
      
      foreach(MatrixChaser chaser in _chasers) {
        // Returning skips this window's spawn. lastSpawnTime is already updated, so the spawn is
        // not retried until the next window.
        if(Mathf.Abs(chaser.transform.position.z - transform.position.z) < 380f) {
            return;
        }
      }
      
      _chasers.Add(GetChaserFromPool());
    }
  }
}
