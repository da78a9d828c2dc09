/*
 * Pooled text that, after StartText, follows the vessel at a fixed offset each frame. It starts
 * shrinking after 3 seconds and returns to the pool after about 3.67 seconds.
 */
using UnityEngine;

public class TextAttachedEntity : SimpleText
{
    private float               _startTime;
    private bool                _initialized;
    private bool                _play;
    private Vector3             _originalCharScale = Vector3.one;

    private float _timeToLive = 3.6666667f;
    private float _timeToScale = 3f;
     
    private Vector3 offset = new Vector3(0,80f ,50f); 

    void Init()
    {
        if (_initialized)
            return;

        _initialized = true;
        // Stores the scale once, so each reuse from the pool starts at full size again.
        _originalCharScale = textMesh.scale;
    }

    void Start()
    {
        Init();
    }

    public void StartText()
    {
        Init();
        _startTime = Time.time;
        textMesh.scale = _originalCharScale;
        textMesh.Commit();

        _play = true;
    }

    private void Update()
    {
        if (!_play)
            return;

        transform.position = World.vessel.transform.position + offset;

        if (_startTime + _timeToScale < Time.time)
        {
            // Shrinks by 0.05 × 30 = 1.5 units per second on each axis until the entity is pooled.
            textMesh.scale -= Vector3.one * 0.05f * Time.deltaTime * 30;
            textMesh.Commit();
        }
        if (_startTime + _timeToLive < Time.time)
        {
            ObjectPool.instance.PoolObject<TextAttachedEntity>(this);
            _play = false;
        }
    }
}
