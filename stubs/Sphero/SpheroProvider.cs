// Stands in for the Sphero SDK's SpheroProvider: the phone's view of the robots. FindRobots lists the
// paired robots in reach (PairedSpheros, GetRobotNames); Connect starts a connection to one of them,
// which ends a moment later with a ConnectionSuccess or ConnectionFail notification; DisconnectSpheros
// drops the connected robots (a Disconnect notification each). The robots are played by SpheroDevice.
using System.Collections.Generic;

public class SpheroProvider
{
	private static SpheroProvider _sharedProvider;
	private Sphero[] _pairedSpheros = new Sphero[0];

	public static SpheroProvider GetSharedProvider()
	{
		if (_sharedProvider == null)
		{
			_sharedProvider = new SpheroProvider();
		}
		return _sharedProvider;
	}

	/// <summary>
	/// The robots found by the last FindRobots, in the order of GetRobotNames.
	/// </summary>
	public Sphero[] PairedSpheros
	{
		get
		{
			return _pairedSpheros;
		}
	}

	public bool IsAdapterEnabled()
	{
		return SpheroDevice.AdapterEnabled;
	}

	public void FindRobots()
	{
		_pairedSpheros = SpheroDevice.FindRobots();
	}

	public string[] GetRobotNames()
	{
		List<string> names = new List<string>();
		foreach (Sphero sphero in _pairedSpheros)
		{
			names.Add(sphero.DeviceInfo.Name);
		}
		return names.ToArray();
	}

	public Sphero[] GetConnectedSpheros()
	{
		return SpheroDevice.RobotsIn(Sphero.Connection_State.Connected);
	}

	/// <summary>
	/// The robot with that id, or null when no robot has it.
	/// </summary>
	public Sphero GetSphero(string pRobotID)
	{
		return SpheroDevice.RobotWithId(pRobotID);
	}

	/// <summary>
	/// The robot a connection attempt is under way to, or null.
	/// </summary>
	public Sphero GetConnectingSphero()
	{
		Sphero[] connecting = SpheroDevice.RobotsIn(Sphero.Connection_State.Connecting);
		return connecting.Length > 0 ? connecting[0] : null;
	}

	/// <summary>
	/// Connects the robot at that index of PairedSpheros (an index out of range throws); a robot that
	/// is connected or connecting already is left as it is.
	/// </summary>
	public void Connect(int pIndex)
	{
		Sphero sphero = _pairedSpheros[pIndex];
		if (sphero.ConnectionState == Sphero.Connection_State.Disconnected)
		{
			SpheroDevice.BeginConnection(sphero);
		}
	}

	public void DisconnectSpheros()
	{
		foreach (Sphero sphero in SpheroDevice.RobotsIn(Sphero.Connection_State.Connected))
		{
			SpheroDevice.Drop(sphero);
		}
	}
}
