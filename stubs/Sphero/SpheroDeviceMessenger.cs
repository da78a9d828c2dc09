// Stands in for the Sphero SDK's SpheroDeviceMessenger: hands the robots' messages to the game's
// handlers, on the main thread, during the frame loop (see SpheroDevice).
using System;

public class SpheroDeviceMessenger
{
	public class MessengerEventArgs : EventArgs
	{
		internal MessengerEventArgs(SpheroDeviceMessage pMessage)
		{
			Message = pMessage;
		}

		public SpheroDeviceMessage Message { get; private set; }
	}

	private static readonly SpheroDeviceMessenger _sharedInstance = new SpheroDeviceMessenger();

	public static SpheroDeviceMessenger SharedInstance
	{
		get
		{
			return _sharedInstance;
		}
	}

	public event EventHandler<MessengerEventArgs> NotificationReceived;
	public event EventHandler<MessengerEventArgs> AsyncDataReceived;

	internal void Deliver(SpheroDeviceNotification pNotification)
	{
		EventHandler<MessengerEventArgs> handler = NotificationReceived;
		if (handler != null)
		{
			handler(this, new MessengerEventArgs(pNotification));
		}
	}

	internal void Deliver(SpheroDeviceSensorsAsyncData pData)
	{
		EventHandler<MessengerEventArgs> handler = AsyncDataReceived;
		if (handler != null)
		{
			handler(this, new MessengerEventArgs(pData));
		}
	}
}
