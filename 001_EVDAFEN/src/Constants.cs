/// <summary>
/// Screen sizes in world units. The game is laid out for a 320 x 480 virtual screen (Hud maps a
/// tap to 320 across and VirtualScreenHeight up; CameraSize gives a 240 orthographic size, 480
/// tall, at that aspect).
/// </summary>
public static class Constants
{
	/// <summary>
	/// Height of the visible window: the camera window runs from CameraFollow.windowPosZ to
	/// windowPosZ plus this.
	/// </summary>
	public const float VirtualScreenHeight = 480;

	/// <summary>
	/// Height of the original 320 x 480 screen; the vessel is held still beyond half of it from
	/// the camera.
	/// </summary>
	public const float OriginalScreenHeight = 480;
}
