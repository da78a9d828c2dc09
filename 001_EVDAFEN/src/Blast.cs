/*
 * Shows a pooled blast sprite that shrinks every frame after Play places it. It returns itself to
 * the object pool 0.1 seconds later, or sooner if it is disabled.
 */
using UnityEngine;

public class Blast : Entity
{
    private Transform _transform;
    private tk2dSprite _sprite;
    
    private const float ScaleSpeed = -0.3f;
    
    private float _scale = 1;
    private bool _isPlaying;
    
    void Update()
    {
        if (!_isPlaying) return;
        
        // The blast shrinks by 0.3 scale units per 30 fps frame. For example, a blast played at
        // 1.7 is about 0.8 when the 0.1 second removal fires, since 1.7 - 0.3 * 30 * 0.1 = 0.8.
        _scale += ScaleSpeed * Time.deltaTime * 30;
        scaleVector.x = _scale;
        scaleVector.y = _scale;
        _transform.localScale = scaleVector;
    }
    
    void Awake()
    {
        _transform = transform;
        _sprite = GetComponentInChildren<tk2dSprite>();
    }
    
    Vector3 scaleVector = Vector3.one; 
    public void Play(Vector3 pos, float scale = 1, int type = 3)
    {
        _scale = scale;
        scaleVector.x = _scale;
        scaleVector.y = _scale;
        gameObject.transform.localScale = scaleVector;
        
        _isPlaying = true;
        // The sprite is placed 80 units above the given position on y.
        _transform.position = pos + new Vector3(0, 80, 0);
        _sprite.spriteId = _sprite.GetSpriteIdByName("blast/" + type);
        
        Invoke("Remove", 0.1f);
    }
    
    void OnDisable()
    {
        Remove();   
    }
    
    private void Remove()
    {
        CancelInvoke("Remove");
        // Because of this guard, a second call does nothing, such as OnDisable running after the
        // timed call. The object is therefore pooled once per Play.
        if (!_isPlaying) return;
        
        _isPlaying = false;
        ObjectPool.instance.PoolObject(this);
    }
}
