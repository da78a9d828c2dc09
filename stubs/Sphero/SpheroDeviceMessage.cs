// Stands in for the Sphero SDK's messages from a robot: notifications about its connection and the
// sensor data it streams, each naming the robot by its id.
public class SpheroDeviceMessage
{
	internal SpheroDeviceMessage(string pRobotID)
	{
		RobotID = pRobotID;
	}

	public string RobotID { get; private set; }
}

public class SpheroDeviceNotification : SpheroDeviceMessage
{
	public enum SpheroNotificationType
	{
		ConnectionSuccess,
		ConnectionFail,
		Disconnect
	}

	internal SpheroDeviceNotification(string pRobotID, SpheroNotificationType pNotificationType) : base(pRobotID)
	{
		NotificationType = pNotificationType;
	}

	public SpheroNotificationType NotificationType { get; private set; }
}

/// <summary>
/// One packet of streamed sensor data: the samples taken since the last packet, oldest first.
/// </summary>
public class SpheroDeviceSensorsAsyncData : SpheroDeviceMessage
{
	internal SpheroDeviceSensorsAsyncData(string pRobotID, SpheroDeviceSensorsData[] pFrames) : base(pRobotID)
	{
		Frames = pFrames;
	}

	public SpheroDeviceSensorsData[] Frames { get; private set; }
}

/// <summary>
/// One sample; AccelerometerData is null when the streaming mask leaves the accelerometer out.
/// </summary>
public class SpheroDeviceSensorsData
{
	internal SpheroDeviceSensorsData(SpheroAccelerometerData pAccelerometerData)
	{
		AccelerometerData = pAccelerometerData;
	}

	public SpheroAccelerometerData AccelerometerData { get; private set; }
}

public class SpheroAccelerometerData
{
	internal SpheroAccelerometerData(float pX, float pY)
	{
		Normalized = new SpheroAcceleration(pX, pY);
	}

	/// <summary>
	/// Acceleration in g along the robot's axes (resting level, gravity gives 0 on both).
	/// </summary>
	public SpheroAcceleration Normalized { get; private set; }
}

public struct SpheroAcceleration
{
	internal SpheroAcceleration(float pX, float pY)
	{
		X = pX;
		Y = pY;
	}

	public float X { get; private set; }
	public float Y { get; private set; }
}
