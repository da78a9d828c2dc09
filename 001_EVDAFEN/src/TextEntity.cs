/*
 * Pooled floating text: each SetText or SetStringID restarts the effect and records the
 * camera-to-text offset. Each LateUpdate then keeps the text's z tied to the camera while drifting
 * it, shrinks it after 1.3 seconds, and pools and deactivates it after 1.5 seconds.
 */
using UnityEngine;

public class TextEntity : SimpleText
{
    private float               _startTime;
    private Vector3             _screenPos; 
    private bool                _inited;
    /// <summary>
    /// Never reassigned from the mesh, so each restart sets the scale back to Vector3.one.
    /// </summary>
    private Vector3             _originalCharScale = Vector3.one;

    private float _timeToLive = 1.5f;
    private float _timeToScale = 1.3f;
    
    void Init()
    {
        if (_inited)
            return;
        
        _inited = true;
    }

    private void StartText()
    {
        Init();
        _startTime = Time.time;
        // This offset lets LateUpdate place the text relative to the camera even after the camera
        // moves.
        _screenPos = World.cameraFollow.camera.transform.position - gameObject.transform.position; 
        textMesh.text = textMesh.text; //nie diese zeile entfernen, sonst charScale wird falsch! 
        textMesh.scale = _originalCharScale;
        textMesh.Commit();
    }

    public override void SetText(string text)
    {
        base.SetText(text);
        StartText();
    }

    public override void SetStringID( string stringID )
    {
        base.SetStringID( stringID );
        StartText();
    }

    private void LateUpdate()
    {
        if (!_inited)
            return;
        
        if (_startTime + _timeToLive < Time.time)
        {
            // recycle
            ObjectPool.instance.PoolObject<TextEntity>(this);
            // Cleared so LateUpdate stops until the next SetText or SetStringID starts the effect
            // again.
            _inited = false;
            gameObject.SetActive(false);
            return;
		}
        // The stored z offset falls by 0.85 × 30 = 25.5 units per second, so the text moves that
        // fast along +z relative to the camera; x and y are not changed.
        _screenPos = _screenPos + new Vector3(0, 0, -0.85f * Time.deltaTime * 30);
        transform.position = new Vector3(transform.position.x, transform.position.y,
                                                -_screenPos.z + World.cameraFollow.camera.transform.position.z);

        if (_startTime + _timeToScale < Time.time)
        {
            // Shrinks by 0.1 × 30 = 3 units per second on each axis.
            textMesh.scale -= new Vector3(0.1f, 0.1f, 0.1f) * Time.deltaTime * 30;
            textMesh.Commit();
        }
    }
}
