// Stands in for the Sphero SDK's Sphero: one robot ball, its connection state, its LEDs and its sensor
// streaming. While connected and streaming it samples its accelerometer (the reading the host feeds,
// see SpheroDevice) at 400 / divisor samples a second and sends a packet of samples through
// SpheroDeviceMessenger.AsyncDataReceived each time the packet is full.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Sphero
{
	public enum Connection_State
	{
		Disconnected,
		Connecting,
		Connected
	}

	/// <summary>
	/// Sensor samples a second at streaming divisor 1.
	/// </summary>
	private const float MaxSampleRate = 400f;

	private bool _streaming;
	private float _samplePeriod;
	private int _framesPerPacket;
	private SpheroDataStreamingMask _mask;
	private float _sinceSample;
	private readonly List<SpheroDeviceSensorsData> _packet = new List<SpheroDeviceSensorsData>();

	internal Sphero(string pRobotID, string pName)
	{
		RobotID = pRobotID;
		DeviceInfo = new SpheroDeviceInfo(pName);
	}

	internal string RobotID { get; private set; }

	/// <summary>
	/// Real time (Time.realtimeSinceStartup) at which a connection attempt ends.
	/// </summary>
	internal float ConnectionEndsAt { get; set; }

	public Connection_State ConnectionState { get; set; }

	public SpheroDeviceInfo DeviceInfo { get; private set; }

	public void EnableControllerStreaming(ushort pDivisor, ushort pFramesPerPacket, SpheroDataStreamingMask pMask)
	{
		_streaming = true;
		_samplePeriod = Math.Max(1, (int)pDivisor) / MaxSampleRate;
		_framesPerPacket = Math.Max(1, (int)pFramesPerPacket);
		_mask = pMask;
		_sinceSample = 0f;
		_packet.Clear();
		SpheroDevice.Wake();
	}

	public void DisableControllerStreaming()
	{
		_streaming = false;
		_packet.Clear();
	}

	public void SetBackLED(float pBrightness)
	{
		Debug.Log("Sphero " + DeviceInfo.Name + ": back LED at " + pBrightness);
	}

	public void SetRGBLED(float pRed, float pGreen, float pBlue)
	{
		Debug.Log("Sphero " + DeviceInfo.Name + ": main LED at " + pRed + ", " + pGreen + ", " + pBlue);
	}

	/// <summary>
	/// Takes the samples due in pSeconds of real time, reading (pX, pY), and sends each full packet.
	/// </summary>
	internal void Stream(float pSeconds, float pX, float pY)
	{
		if (!_streaming)
		{
			return;
		}
		_sinceSample += pSeconds;
		while (_streaming && _sinceSample >= _samplePeriod)
		{
			_sinceSample -= _samplePeriod;
			bool withAccelerometer = (_mask & SpheroDataStreamingMask.AccelerometerFilteredAll) != 0;
			_packet.Add(new SpheroDeviceSensorsData(withAccelerometer ? new SpheroAccelerometerData(pX, pY) : null));
			if (_packet.Count >= _framesPerPacket)
			{
				SpheroDeviceSensorsAsyncData data = new SpheroDeviceSensorsAsyncData(RobotID, _packet.ToArray());
				_packet.Clear();
				SpheroDeviceMessenger.SharedInstance.Deliver(data);
			}
		}
	}
}

public class SpheroDeviceInfo
{
	internal SpheroDeviceInfo(string pName)
	{
		Name = pName;
	}

	public string Name { get; private set; }
}
