/*
 * A pushable puck that resolves being squeezed between the vessel and something else.
 * OnCollisionStay records contacts, and each FixedUpdate consumes and clears them. Only when the
 * vessel and another contact occur in the same step is the puck pushed out along the last other
 * contact's normal. Contacts with layer 8 also add an immediate impulse of 10 along the normal.
 */
using UnityEngine;

public class Puck : Entity {
    
    private bool _collisionWithVessel;
    private bool _collisionWithOther;
    
    private Rigidbody _rigidbody;
    private Vector3 _repulse = Vector3.zero;

    void Start(){
        _rigidbody = rigidbody;
    }

    void OnCollisionStay(Collision pCollision){

        if(pCollision.gameObject.layer == 8 && pCollision.contacts.Length > 0){
            _rigidbody.AddForce(pCollision.contacts[0].normal * 10, ForceMode.Impulse);
        }
        
        if(pCollision.gameObject.CompareTag("Player")){
            _collisionWithVessel = true;
            return;
        }
        
        if(pCollision.contacts.Length > 0){
            _collisionWithOther = true;
            _repulse = pCollision.contacts[0].normal * 20;
        }
    }

    void FixedUpdate(){
    
        if(_collisionWithVessel && _collisionWithOther){
            _rigidbody.AddForce(_repulse, ForceMode.Impulse);
        }
        
        // Clearing every step means the flags only reflect contacts since the last physics step.
        _collisionWithVessel = _collisionWithOther = false;
    }
}
