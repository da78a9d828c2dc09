/*
 * Plays a timed unlock effect made of a sound, a glowing disk that scales and fades, a rotating
 * spinner that fades in and out, and a particle burst. Afterwards it raises EffectComplete and
 * destroys its own GameObject. Start makes the glow and spinner transparent and, with AutoStart
 * on, starts the animation one second later.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class UnlockAllEffect : MonoBehaviour {

	public GameObject	GlowSprite;			// glowing disk
	public GameObject	Spinner;			// rotating planet icon
	public GameObject	UnlockParticle;		// white particle at the end
	public AudioClip	UnlockSound;		// "POP!"
	
	/// <summary>
	/// Raised once, just before the object destroys itself.
	/// </summary>
	public System.Action EffectComplete;
	
	// These are initialized from the above game objects.
	private tk2dSprite		_glowSprite;
	/// <summary>
	/// The shared material, so alpha changes reach every renderer that uses it, not only this
	/// spinner.
	/// </summary>
	private Material 		_spinner;
	private ParticleSystem	_unlockParticle;
	
	public bool AutoStart = true;

	// Use this for initialization
	void Start () {
		_glowSprite = GlowSprite.GetComponent<tk2dSprite>();
		_spinner = Spinner.GetComponentInChildren<MeshRenderer>().sharedMaterial;
		_unlockParticle = UnlockParticle.GetComponent<ParticleSystem>();
		
		_glowSprite.transform.localScale = 1f * Vector3.one;
		SetGlowAlpha(0);
		SetSpinnerAlpha(0);

        if ( AutoStart )
            Invoke( "StartAnimation", 1 );
	}
	
	public void StartAnimation () {
		StartCoroutine("Animate");
	}
	
	/// <summary>
	/// Fixed value; nothing in this class reads it.
	/// </summary>
	public float UnlockDelay { get { return 1.6600001f; } }

	/// <summary>
	/// Timeline from start: sound at 0. Glow scales up and fades in from 0.25 and starts fading out
	/// at 0.91. Spinner fades in from 0.58 to 1.38 and then fades out. Particles fire at 0.58, and
	/// the object is destroyed at 2.58 seconds.
	/// </summary>
	IEnumerator Animate ()
	{
		Audio.Play( "Unlock", UnlockSound );
		yield return new WaitForSeconds(0.25f);
		
		iTween.ScaleTo( _glowSprite.gameObject, iTween.Hash( "scale", 1.3f * Vector3.one, "time", 0.65f, "easetype", iTween.EaseType.easeOutSine));
		// iTween calls SetGlowAlpha on this GameObject with each value from 0 to 1 over 0.8
		// seconds.
		iTween.ValueTo( this.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.8f, "easetype", iTween.EaseType.easeOutSine, "onupdate", "SetGlowAlpha"));
		Invoke( "FadeOutGlow", 0.66f);
		
		iTween.ValueTo( this.gameObject, iTween.Hash ("from", 0f, "to", 1f, "delay", 0.33f, "time", 0.8f, "easetype", iTween.EaseType.easeOutSine, "onupdate", "SetSpinnerAlpha"));
		Invoke( "FadeOutSpinner", 1.13f);
		
		yield return new WaitForSeconds(0.33f);
		
		_unlockParticle.Play();
		
		yield return new WaitForSeconds(2f);
		if ( EffectComplete != null )
			EffectComplete();
        Destroy( this.gameObject );
    }
	
	private void FadeOutGlow () {
		iTween.ScaleTo( _glowSprite.gameObject, iTween.Hash( "scale", 1f * Vector3.one, "time", 0.8f, "easetype", iTween.EaseType.easeInSine));
		iTween.ValueTo( this.gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.8f, "easetype", iTween.EaseType.easeInSine, "onupdate", "SetGlowAlpha"));
	}
	private void FadeOutSpinner () {
		iTween.ValueTo( this.gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.8f, "easetype", iTween.EaseType.easeInSine, "onupdate", "SetSpinnerAlpha"));
	}
	
	void Update () {
		if ( Spinner == null )
			return;
		
		// Turns the spinner 10 degrees per second about its z axis, independent of the fade
		// timeline.
		Spinner.transform.Rotate( Vector3.forward * 10 * Time.deltaTime );
	}
	
	private void SetGlowAlpha ( float pAlpha )
	{	
		// Only alpha changes; the sprite keeps its own RGB.
		_glowSprite.color = new Color( _glowSprite.color.r, _glowSprite.color.g, _glowSprite.color.b, pAlpha);
	}
	private void SetSpinnerAlpha ( float pAlpha )
	{	
		_spinner.color = new Color( _spinner.color.r, _spinner.color.g, _spinner.color.b, pAlpha);
	}
}
