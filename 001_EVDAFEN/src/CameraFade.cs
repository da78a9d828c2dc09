using UnityEngine;
using EVDAFEN;
using Quaravel;

/// <summary>
/// Fades the screen between two colors for transitioning between scenes.
/// </summary>
/// <remarks>
/// This is a self-sufficient component that doesn't require any objects in the
/// scene, but you must call FadeOut or FadeIn via script to start the fade. 
/// Fades between transparent and black by default, but you can change this
/// by calling SetScreenOverlayColor or use StartFade to do both at once.
/// </remarks>
public class CameraFade : MonoBehaviour
{

	/// <summary>
	/// Subscribers are called from Update once the end time set by the latest StartFade has passed.
	/// </summary>
	public delegate void CompleteHandler ();

	public event CompleteHandler FadeComplete;

	// Background texture, created at runtime
	private Texture2D	m_FadeTexture;

	/// <summary>
	/// Real time of the previous OnGUI call, used to step the fade by elapsed seconds.
	/// </summary>
	private float		lastFrameTime;

	/// <summary>
	/// End time of the current fade; NaN until the first fade, and set to NaN after FadeComplete is
	/// raised so it fires only once per fade.
	/// </summary>
	private float		fadeCompleteTime = float.NaN;

	// Style for background texture
	private GUIStyle	m_BackgroundStyle = new GUIStyle();

	// Current Screen Overlay Color
	private Color		m_CurrentScreenOverlayColor = new Color(0.0f, 0.0f, 0.0f, 0.0f); // default starting color: black and fully transparent

	// Default Screen Overlay Color
	private Color		m_TargetScreenOverlayColor = new Color(0.0f, 0.0f, 0.0f, 0.0f); // default target color: black and fully transparent

	// Delta-Color - the color delta to go from start to target
	private Color		m_DeltaColor 	= new Color(0.0f, 0.0f, 0.0f, 0.0f); // default delta to black

	/// <summary>
	/// Lower GUI.depth draws later, so -1000 keeps the overlay above other OnGUI content.
	/// </summary>
	private int		m_FadeGUIDepth = -1000; // make sure this texture is drawn on top of everything



	void Awake() {
		// create background texture
		m_FadeTexture = new Texture2D(1, 1);

		m_BackgroundStyle.normal.background = m_FadeTexture;

		// apply init overlay color
		SetScreenOverlayColor (m_CurrentScreenOverlayColor);
	}
	
	void OnGUI() {
		// Real time is used so fades keep running while Time.timeScale is zero.
		float deltaTime = Time.realtimeSinceStartup - lastFrameTime;
		lastFrameTime = Time.realtimeSinceStartup;
		if(m_CurrentScreenOverlayColor != m_TargetScreenOverlayColor)
		{
			// Only alpha is compared. If the remaining gap is smaller than this frame's step, it
			// snaps to the target rather than overshooting. For example, at -2 alpha per second
			// and a 0.016 s frame, the step is 0.032.
			if (Mathf.Abs(m_CurrentScreenOverlayColor.a - m_TargetScreenOverlayColor.a) < Mathf.Abs(m_DeltaColor.a) * deltaTime) {
				m_CurrentScreenOverlayColor = m_TargetScreenOverlayColor;
				SetScreenOverlayColor(m_CurrentScreenOverlayColor);
				m_DeltaColor = new Color(0.0f,0.0f,0.0f,0.0f);
			} else {
				SetScreenOverlayColor (m_CurrentScreenOverlayColor + m_DeltaColor * deltaTime);
			}
		}

		// only for performance savings
		if (m_CurrentScreenOverlayColor.a > 0.0f)
		{
			// make a background box
			GUI.depth = m_FadeGUIDepth;
			// The rect starts 10 px off-screen to the left and top and ends exactly at the right
			// and bottom edges.
			GUI.Label (new Rect (-10,-10,Screen.width+10,Screen.height+10), m_FadeTexture, m_BackgroundStyle);
		}
	}

	/// <summary>
	/// Sets the color of the screen overlay.
	/// </summary>
	/// <param name = "newScreenOverlayColor">
	/// New screen overlay color.
	/// </param>
	public void SetScreenOverlayColor(Color newScreenOverlayColor) {
		m_CurrentScreenOverlayColor = newScreenOverlayColor;
		// The texture is 1x1, so this one pixel is the whole overlay. Apply is needed for the
		// change to show.
		m_FadeTexture.SetPixel( 0, 0, m_CurrentScreenOverlayColor);
		m_FadeTexture.Apply();
	}

	/// <summary>
	/// Starts the fade effect.
	/// </summary>
	/// <param name = "newScreenOverlayColor">
	/// New screen overlay color.
	/// </param>
	/// <param name = "fadeDuration">
	/// Fade duration.
	/// </param>
	public void StartFade(Color newScreenOverlayColor, float fadeDuration)
	{
		// Resetting this keeps the first fade step from including time spent before the fade
		// started.
		lastFrameTime = Time.realtimeSinceStartup;

		fadeCompleteTime = lastFrameTime + fadeDuration;
		
		// A zero or negative duration sets the color at once, which also avoids dividing by zero
		// below.
		if (fadeDuration <= 0.0f)
		{
			SetScreenOverlayColor (newScreenOverlayColor);
		} else {
			// Per-second delta, for example alpha 1 to 0 over 0.5 s gives -2 per second.
			m_TargetScreenOverlayColor = newScreenOverlayColor; 

			// calculate delta per second
			m_DeltaColor = (m_TargetScreenOverlayColor - m_CurrentScreenOverlayColor)/fadeDuration;
		}

	}

	private void Update()
	{
		if (!float.IsNaN(fadeCompleteTime) && fadeCompleteTime < Time.realtimeSinceStartup) {
			fadeCompleteTime = float.NaN;
			if (FadeComplete != null)
			{
				FadeComplete();
			}
		}
	}

	/// <summary>
	/// Fades to black.
	/// </summary>
	public void FadeOut()
	{
		StartFade (Color.black, 0.5f);
	}

	/// <summary>
	/// Fades to black.
	/// </summary>
	/// <param name="time">
	/// Time in seconds it takes to get there.
	/// </param>
	public void FadeOut(float time)
	{
		StartFade (Color.black, time);
	}

	/// <summary>
	/// Fades from black.
	/// </summary>
	public void FadeIn()
	{
		FadeIn (0.5f);
	}

	/// <summary>
	/// Fades from black.
	/// </summary>
	/// <param name="time">
	/// Time in seconds it takes to get to target.
	/// </param>
	public void FadeIn(float time)
	{
		// Forces opaque black first, so a fade-in always starts fully covered.
		SetScreenOverlayColor (new Color (0.0f, 0.0f, 0.0f, 1.0f));
		StartFade (new Color (0.0f, 0.0f, 0.0f, 0.0f), time);
	}
}
