/*
 * Draws BackgroundTexture over the full screen on every GUI pass, scaled to fit while keeping its
 * aspect ratio.
 */
using UnityEngine;

public class FullScreenGUIBackground : MonoBehaviour 
{
	public Texture2D BackgroundTexture;

	private void OnGUI()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BackgroundTexture, ScaleMode.ScaleToFit);
	}
}
