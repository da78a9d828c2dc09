using UnityEngine;

/// <summary>
/// The scrolling window of a level, on "Main Camera". windowPosZ is the bottom of the visible window
/// in world z and the window is Constants.VirtualScreenHeight tall; the camera sits at its centre.
/// The window scrolls on by itself at scrollSpeed, which eases towards targetScrollSpeed (set by
/// speed zones, 0 stands still), and follows the vessel: it is pushed on as soon as the vessel
/// passes a third of the window's height, and eases back when the vessel drops below a sixth of
/// it, e.g. after a respawn at an earlier checkpoint.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	/// <summary>
	/// Per second, the share of the remaining difference that the speed and the window close.
	/// </summary>
	private const float SpeedEasing = 2f;
	private const float FollowEasing = 5f;

	public float windowPosZ;

	/// <summary>
	/// World units per 1/30 s, like the game's other per-frame values.
	/// </summary>
	public float scrollSpeed;
	public float targetScrollSpeed;

	void Awake()
	{
		windowPosZ = transform.position.z - Constants.VirtualScreenHeight / 2;
	}

	void LateUpdate()
	{
		float deltaTime = Time.deltaTime;

		scrollSpeed += (targetScrollSpeed - scrollSpeed) * Mathf.Min(1f, SpeedEasing * deltaTime);
		windowPosZ += scrollSpeed * deltaTime * 30;

		if (World.vessel != null)
		{
			float vesselZ = World.vessel.transform.position.z;
			if (vesselZ > windowPosZ + Constants.VirtualScreenHeight / 3)
			{
				windowPosZ = vesselZ - Constants.VirtualScreenHeight / 3;
			}
			else if (vesselZ < windowPosZ + Constants.VirtualScreenHeight / 6)
			{
				float wantedPosZ = vesselZ - Constants.VirtualScreenHeight / 3;
				windowPosZ += (wantedPosZ - windowPosZ) * Mathf.Min(1f, FollowEasing * deltaTime);
			}
		}

		Vector3 position = transform.position;
		position.z = windowPosZ + Constants.VirtualScreenHeight / 2;
		transform.position = position;
	}
}
