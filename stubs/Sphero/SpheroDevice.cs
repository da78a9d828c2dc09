// Stands in for the robot balls and the phone's Bluetooth adapter behind the Sphero SDK. The host drives
// this side: SetAdapterEnabled switches the adapter, SetRobots names the paired robots in reach, and
// FeedAccelerometer sets the tilt the ball reads. A hidden object kept across scenes runs the devices
// every frame: connection attempts end ConnectionSeconds of real time after they start (success when
// the robot is in reach with the adapter on, else failure), notifications reach the game's handlers,
// and connected robots stream their samples.
using System.Collections.Generic;
using UnityEngine;

public static class SpheroDevice
{
	/// <summary>
	/// Real seconds a connection attempt takes.
	/// </summary>
	public const float ConnectionSeconds = 0.5f;

	private static bool _adapterEnabled = true;
	private static readonly List<string> _robotsInReach = new List<string>();
	/// <summary>
	/// Every robot found so far, one per name, so a robot stays the same Sphero across searches.
	/// </summary>
	private static readonly List<Sphero> _robots = new List<Sphero>();
	private static readonly Queue<SpheroDeviceNotification> _notifications = new Queue<SpheroDeviceNotification>();
	private static float _accelerometerX;
	private static float _accelerometerY;
	private static SpheroDeviceLoop _loop;
	private static float _lastTick;

	#region Host
	public static bool AdapterEnabled
	{
		get
		{
			return _adapterEnabled;
		}
	}

	/// <summary>
	/// Switches the phone's Bluetooth adapter (on at start); switched off, connected robots drop.
	/// </summary>
	public static void SetAdapterEnabled(bool pEnabled)
	{
		_adapterEnabled = pEnabled;
		DropUnreachable();
	}

	/// <summary>
	/// Names the paired robots in reach (none at start); a connected robot left out drops.
	/// </summary>
	public static void SetRobots(params string[] pNames)
	{
		_robotsInReach.Clear();
		_robotsInReach.AddRange(pNames);
		DropUnreachable();
	}

	/// <summary>
	/// Sets the ball's accelerometer reading in g (0, 0 when level), which streams until changed.
	/// </summary>
	public static void FeedAccelerometer(float pX, float pY)
	{
		_accelerometerX = pX;
		_accelerometerY = pY;
	}
	#endregion

	internal static Sphero[] FindRobots()
	{
		List<Sphero> found = new List<Sphero>();
		if (_adapterEnabled)
		{
			foreach (string name in _robotsInReach)
			{
				found.Add(RobotNamed(name));
			}
		}
		return found.ToArray();
	}

	internal static Sphero RobotWithId(string pRobotID)
	{
		return _robots.Find(robot => robot.RobotID == pRobotID);
	}

	internal static Sphero[] RobotsIn(Sphero.Connection_State pState)
	{
		return _robots.FindAll(robot => robot.ConnectionState == pState).ToArray();
	}

	internal static void BeginConnection(Sphero pRobot)
	{
		pRobot.ConnectionState = Sphero.Connection_State.Connecting;
		pRobot.ConnectionEndsAt = Time.realtimeSinceStartup + ConnectionSeconds;
		Wake();
	}

	internal static void Drop(Sphero pRobot)
	{
		pRobot.ConnectionState = Sphero.Connection_State.Disconnected;
		pRobot.DisableControllerStreaming();
		Notify(pRobot, SpheroDeviceNotification.SpheroNotificationType.Disconnect);
	}

	/// <summary>
	/// Makes sure the loop object runs (it is made again after a scene reset destroyed it).
	/// </summary>
	internal static void Wake()
	{
		if (_loop == null)
		{
			GameObject loopObject = new GameObject("SpheroDevice");
			loopObject.hideFlags = HideFlags.HideInHierarchy;
			Object.DontDestroyOnLoad(loopObject);
			_loop = loopObject.AddComponent<SpheroDeviceLoop>();
			_lastTick = Time.realtimeSinceStartup;
		}
	}

	internal static void Tick()
	{
		float now = Time.realtimeSinceStartup;
		float elapsed = now - _lastTick;
		_lastTick = now;
		foreach (Sphero robot in RobotsIn(Sphero.Connection_State.Connecting))
		{
			if (now >= robot.ConnectionEndsAt)
			{
				bool reached = IsReachable(robot);
				robot.ConnectionState = reached ? Sphero.Connection_State.Connected : Sphero.Connection_State.Disconnected;
				Notify(robot, reached ? SpheroDeviceNotification.SpheroNotificationType.ConnectionSuccess : SpheroDeviceNotification.SpheroNotificationType.ConnectionFail);
			}
		}
		while (_notifications.Count > 0)
		{
			SpheroDeviceMessenger.SharedInstance.Deliver(_notifications.Dequeue());
		}
		foreach (Sphero robot in RobotsIn(Sphero.Connection_State.Connected))
		{
			robot.Stream(elapsed, _accelerometerX, _accelerometerY);
		}
	}

	private static Sphero RobotNamed(string pName)
	{
		Sphero robot = _robots.Find(known => known.DeviceInfo.Name == pName);
		if (robot == null)
		{
			robot = new Sphero("sphero-" + (_robots.Count + 1), pName);
			_robots.Add(robot);
		}
		return robot;
	}

	private static bool IsReachable(Sphero pRobot)
	{
		return _adapterEnabled && _robotsInReach.Contains(pRobot.DeviceInfo.Name);
	}

	private static void DropUnreachable()
	{
		foreach (Sphero robot in RobotsIn(Sphero.Connection_State.Connected))
		{
			if (!IsReachable(robot))
			{
				Drop(robot);
			}
		}
	}

	private static void Notify(Sphero pRobot, SpheroDeviceNotification.SpheroNotificationType pNotificationType)
	{
		_notifications.Enqueue(new SpheroDeviceNotification(pRobot.RobotID, pNotificationType));
		Wake();
	}
}

/// <summary>
/// Runs SpheroDevice once a frame.
/// </summary>
internal class SpheroDeviceLoop : MonoBehaviour
{
	private void Update()
	{
		SpheroDevice.Tick();
	}
}
