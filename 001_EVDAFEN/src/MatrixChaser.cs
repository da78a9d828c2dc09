/*
 * A chaser that, unless frozen, slides forward on z at 120 units per second through its rigidbody
 * and spikes the player on trigger contact. The frozen flag is toggled by the spawner's pooling,
 * which keeps parked chasers still and harmless.
 */
using UnityEngine;

public class MatrixChaser : Entity {

  private bool _isFrozen = false;

  public bool IsFrozen{
    get{
      return _isFrozen;
    }
    set{
      _isFrozen = value;
    }
  }

  private Transform _transform;
  private Rigidbody _rigidbody;

  void Start(){
    _transform = transform;
    _rigidbody = rigidbody;
  }

  void FixedUpdate () {
    if(_isFrozen)
      return;
      
    _rigidbody.MovePosition(_transform.position + new Vector3(0, 0, 120f * Time.deltaTime));
  }

  void OnTriggerEnter(Collider pCollider){
    if(_isFrozen)
      return;
      
    if(!pCollider.CompareTag("Player"))
      return;

    World.vessel.TriggerSpike();
  }
}
