/*
 * Turns Sphero or device-accelerometer readings into a 2D input, scaling y by 1.05. The
 * accelerometer path negates x and, together with its z, is multiplied by the user's center
 * calibration before z is dropped.
 */
using static Sphero;
using UnityEngine;

public class DarkNebulaInput
{
	public static bool UseSphero
	{
        get { return SpheroAccelerometer.GetIsConnected(); }
	}

	public static Vector2 GetInput()
	{
		var pos = Vector2.zero;

		if (UseSphero)
		{
			pos.x += SpheroAccelerometer.Instance.position.x;
			pos.y += SpheroAccelerometer.Instance.position.y * 1.05f;
		}
		else
		{
			pos.x += -Input.acceleration.x;
			pos.y += Input.acceleration.y * 1.05f;
		}

		var curAccel = Vector3.zero;
		curAccel.x = pos.x;
		curAccel.y = pos.y;
		if (!UseSphero)
		{
			curAccel.z = Input.acceleration.z;
		} 

		if (!UseSphero)
		{
			curAccel = UserSettings.Instance.centerCalibration * curAccel;
		}

		pos.x = curAccel.x;
		pos.y = curAccel.y;

		return pos;
	}

}
