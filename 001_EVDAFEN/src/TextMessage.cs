/*
 * A pooled banner message. SetMessage places it a quarter of the virtual screen height up, sets
 * the text, restores its scale, and with red set switches the flare and glow to red clips. Update
 * then moves the flare and glow in opposite directions by elapsed time, shrinks the text after 2.5
 * seconds, and pools itself after 3 seconds. Update does nothing until SetMessage has run.
 */
using UnityEngine;

public class TextMessage : Entity
{
    private const float ANIMATION_TIME = 1;
	
    public tk2dAnimatedSprite GfxFlare;
    public tk2dAnimatedSprite GfxGlow;
    public DynamicFont _textMesh;
    private float animationTimer;
	private float glowEffectScale = 0.75f;
    private float _originalSpacing;
    private Vector3 _originalCharScale;
    private bool _inited;

    void Awake()
    {
        // The prefab text scale is captured once, so each reuse starts at full size.
        _originalCharScale = _textMesh.transform.localScale;
    }

    private void Init()
    {
        if(_inited)
            return;
        _inited = true;
    }

    public void SetMessage(string message, bool red = false)
    {
        Init();
        animationTimer = 0.0f;
        transform.localPosition = new Vector3(0f, Constants.VirtualScreenHeight * 0.25f, 0f);
        _textMesh.Text = message;
        _textMesh.transform.localScale = _originalCharScale;

        if (red)
        {
            GfxFlare.Play("TextFlareRed");
            GfxGlow.Play("TextGlowRed");
        }
    }

    void Update()
    {
        if (!_inited)
            return;

        animationTimer += Time.deltaTime;
        // ANIMATION_TIME is 1, so animationPos equals the elapsed seconds.
        float animationPos = (animationTimer / ANIMATION_TIME);
        
        // The flare x is 620t − 310: −310 at t = 0 and 310 at t = 1, and it keeps moving right
        // after that.
        float newPosX = (animationPos * 620) - 150;
        GfxFlare.transform.localPosition = new Vector3(newPosX - 160, 0, 0);
		GfxFlare.transform.localScale = Vector3.one * 10.0f * glowEffectScale;
		
        // The glow x is 460 − 920t: 460 at t = 0 and −460 at t = 1, moving against the flare.
        newPosX = (animationPos * 920) - 300;
        GfxGlow.transform.localPosition = new Vector3(160 - newPosX, 0, 0);
		GfxGlow.transform.localScale = Vector3.one * 5.0f * glowEffectScale;
        if (animationPos > 2.5f)
        {
            // The scale is (3 − t) × 1.8: 0.9 at t = 2.5 and 0 at t = 3, so the text shrinks to
            // nothing just before the message is pooled.
            _textMesh.transform.localScale = Vector3.one * (3 - animationPos) * 1.8f;
        }

        if (animationTimer > 3)
        {
            // Resetting both the timer and _inited stops updates until SetMessage runs again.
            animationTimer = 0f;
            _inited= false;
            ObjectPool.instance.PoolObject<TextMessage>(this);
        }
    }
}
