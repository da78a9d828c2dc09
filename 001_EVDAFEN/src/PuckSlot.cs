/*
 * A slot that captures pucks. While an unoccupied slot has a puck inside, it adds drag and pushes
 * the puck toward its center. Within 0.5 units in the x-z plane, it destroys the puck, shows the
 * filled sprite and raises its flag in the world. After 0.3 seconds it plays effects and a sound.
 */
using UnityEngine;

public class PuckSlot : Entity {

    public int flag = 0;

    public AudioClip Sfx;
    private static int audioIndex = 0;

    bool _occupied = false;
     tk2dSprite _sprite;

    void Awake(){
        _sprite = GetComponentInChildren<tk2dSprite>();
    }
    
    void OnTriggerStay(Collider other){
        
        if(_occupied)
            return;
        
        if(!other.CompareTag("Puck"))
            return;
            
        other.rigidbody.drag = 3;
        
        // Doubling the offset makes sqrMagnitude below 1 mean a distance under 0.5. An offset of
        // (0.3, 0.3) becomes (0.6, 0.6), giving 0.72, so the puck is captured.
        Vector2 diff = new Vector2(other.transform.position.x - transform.position.x, other.transform.position.z - transform.position.z) * 2;
        
        if(diff.sqrMagnitude < 1){
            _occupied = true;
            Destroy(other.gameObject);
            _sprite.spriteId = _sprite.GetSpriteIdByName("puck/1");

            Invoke("PlayEffects", 0.3f);
            World.TriggerFlag(flag);
        }else{
            // The impulse opposite the doubled offset pulls the puck harder the farther it is from
            // center.
            other.rigidbody.AddForce(new Vector3(-diff.x, 0, -diff.y), ForceMode.Impulse);
        }
        
    }

    void PlayEffects(){
        _sprite.spriteId = _sprite.GetSpriteIdByName("puck/2");

        ObjectPool.instance.GetObjectForType<Shockwave>().Play(string.Empty, transform.position, 0.6f, 15);
        ObjectPool.instance.GetObjectForType<Blast>().Play(transform.position, 0.6f, 3);

        EVDAFEN.Audio.Play("PuckSlot" + audioIndex, Sfx);

        audioIndex++;
        audioIndex = audioIndex % 5;
    }
}
