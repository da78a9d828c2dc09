/*
 * Runs as one persistent singleton that connects to a paired Sphero robot, streams its
 * accelerometer and turns each sample into a smoothed 2D tilt in position. SpheroConnectScreen's
 * SpheroConnected event, a ConnectionSuccess notification or a resume from pause all lead to
 * TryConnect. TryConnect takes the first connected robot, enables streaming and subscribes to its
 * data. Incoming data only stores the latest message; HandleEvents, called from both Update and
 * FixedUpdate while the build variable SpheroEnabled is set, consumes it once. Pausing or quitting
 * stops streaming and disconnects, and resuming re-arms a retry loop in Update.
 */
using System;
using UnityEngine;
/// <summary>
/// Used through the Instance property, which builds its own GameObject.
/// </summary>
public class SpheroAccelerometer : MonoBehaviour {
    public static SpheroAccelerometer _instance;
    private bool ObservingDataStreaming = false;
    private bool CheckForSpheroConnection = false;
    /// <summary>
    /// The robot currently streaming to this object; a Disconnect notification for it sets it back
    /// to null.
    /// </summary>
    private Sphero connectedSphero;
    private static SpheroProvider spheroProvider;
    /// <summary>
    /// Counts retries of the every-30-frames polling in Update, which stops after ten attempts
    /// until reset.
    /// </summary>
    private int failedTries = 0;
    /// <summary>
    /// Latest sensor packet from ReceiveAsyncMessage, cleared once HandleEvents has read it, so
    /// packets arriving between frames replace one another.
    /// </summary>
    private SpheroDeviceSensorsAsyncData message;
    public Vector3 rawSphero = Vector3.zero;
    public Vector3 position = Vector3.zero;
    public static SpheroAccelerometer Instance {
        get {
            // Created on first access and kept across scene loads, so every scene shares one
            // instance and one provider reference.
            if (_instance == null) {
                spheroProvider = SpheroProvider.GetSharedProvider();
                GameObject gameobject = new GameObject("!SpheroAccelerometer");
                _instance = gameobject.AddComponent<SpheroAccelerometer>();
                DontDestroyOnLoad(gameobject);
            }
            return _instance;
        }
    }
    /// <summary>
    /// Reading Instance here creates the singleton if it does not exist yet.
    /// </summary>
    public static bool GetIsConnected() {
        return Instance.connectedSphero != null && Instance.connectedSphero.ConnectionState == Sphero.Connection_State.Connected;
    }
    public void Disconnect() {
        if (spheroProvider != null) {
            spheroProvider.DisconnectSpheros();
            CheckForSpheroConnection = false;
        }
    }
    private void Awake() {
        SpheroConnectScreen.SpheroConnected += OnSpheroConnected;
    }
    private void OnSpheroConnected() {
        // Removing before adding keeps the handler attached once even if the event fires several
        // times.
        SpheroDeviceMessenger.SharedInstance.NotificationReceived -= ReceiveNotificationMessage;
        SpheroDeviceMessenger.SharedInstance.NotificationReceived += ReceiveNotificationMessage;
        ObservingDataStreaming = true;
        TryConnect();
    }
    private void FixedUpdate() {
        if (!EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.SpheroEnabled) {
            return;
        }
        HandleEvents();
    }
    private void HandleEvents() {
        if (message != null) {
            // Only the first frame of a packet is used.
            SpheroDeviceSensorsData spheroDeviceSensorsData = message.Frames[0];
            message = null;
            rawSphero = new Vector3(spheroDeviceSensorsData.AccelerometerData.Normalized.X, spheroDeviceSensorsData.AccelerometerData.Normalized.Y, 0f);
            // Doubles the tilt length and caps it at 1. For example, (0.1, 0) becomes (0.2, 0),
            // while (0.3, 0.4), of length 0.5, becomes the unit vector (0.6, 0.8).
            rawSphero = rawSphero.normalized * Mathf.Min(1f, rawSphero.magnitude * 2f);
            // Moves position a fraction deltaTime*15 of the way toward the new sample, which is
            // about a quarter per frame at 60 fps. The target only changes when a packet arrives.
            position = Vector3.Lerp(position, rawSphero, Time.deltaTime * 15f);
        }
    }
    private void Update() {
        if (!EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.SpheroEnabled) {
            return;
        }
        // Re-subscribes to notifications after a resume once the connect screen has reported a
        // robot, and resets the retry count.
        if (!ObservingDataStreaming && SpheroConnectScreen.HasConnectedRobot) {
            SpheroDeviceMessenger.SharedInstance.NotificationReceived += ReceiveNotificationMessage;
            ObservingDataStreaming = true;
            failedTries = 0;
            Debug.Log(name + " ObservingDataStreaming");
        }
        // Polls TryConnect on every 30th frame, at most ten times, until a robot is found and
        // CheckForSpheroConnection is cleared.
        if (CheckForSpheroConnection && Time.frameCount % 30 == 0 && failedTries < 10) {
            TryConnect();
            failedTries++;
        }
        HandleEvents();
    }
    protected void TryConnect() {
        // Without an enabled Bluetooth adapter it returns and leaves the retry flag set.
        if (!spheroProvider.IsAdapterEnabled()) {
            return;
        }
        Sphero[] connectedSpheros = null;
        try {
            connectedSpheros = spheroProvider.GetConnectedSpheros();
        } catch (Exception ex) {
            Log("Failed trying to SpheroProvider.GetConnectedSpheros() " + ex.Message);
        }
        if (connectedSpheros != null && connectedSpheros.Length > 0) {
            Log(" Enable streaming sphero");
            // Only the first connected robot is used when several are connected.
            connectedSphero = connectedSpheros[0];
            if (connectedSphero != null) {
                connectedSphero.EnableControllerStreaming(20, 1, (SpheroDataStreamingMask.AccelerometerFilteredAll | SpheroDataStreamingMask.IMUAnglesFilteredAll | SpheroDataStreamingMask.QuaternionAll));
                connectedSphero.SetBackLED(1f);
                connectedSphero.SetRGBLED(0.5f, 0.5f, 0.5f);
                SpheroDeviceMessenger.SharedInstance.AsyncDataReceived -= ReceiveAsyncMessage;
                // Removing first keeps exactly one data handler attached across repeated connects.
                SpheroDeviceMessenger.SharedInstance.AsyncDataReceived += ReceiveAsyncMessage;
                CheckForSpheroConnection = false;
            } else {
                Log(" Enable streaming sphero Failed");
            }
        }
    }
    private void Log(string msg) {
    }
    private void OnApplicationPause(bool pause) {
        if (pause) {
            if (ObservingDataStreaming) {
                SpheroDeviceMessenger.SharedInstance.NotificationReceived -= ReceiveNotificationMessage;
                Debug.Log(" NOT ObservingDataStreaming");
            }
            if (connectedSphero != null) {
                connectedSphero.DisableControllerStreaming();
                connectedSphero.SetRGBLED(0f, 0f, 0f);
                SpheroDeviceMessenger.SharedInstance.AsyncDataReceived -= ReceiveAsyncMessage;
            }
            // Disconnects every robot through the provider. Streaming and the data handler were
            // already removed above, so no packets arrive while the app is paused.
            Instance.Disconnect();
        } else {
            if (EVDAFEN.CustomBuildVariables<CustomBuildVars>.Instance.SpheroEnabled) {
                spheroProvider.FindRobots();
            }
            // Resuming clears the observing flag so Update re-subscribes, re-arms the retry loop
            // and zeroes the tilt so no stale value lingers.
            ObservingDataStreaming = false;
            CheckForSpheroConnection = true;
            position = Vector3.zero;
            failedTries = 0;
        }
    }
    private void OnApplicationQuit() {
        // Quitting takes the same teardown path as pausing.
        OnApplicationPause(true);
    }
    private void ReceiveAsyncMessage(object sender, SpheroDeviceMessenger.MessengerEventArgs eventArgs) {
        message = ((SpheroDeviceSensorsAsyncData)eventArgs.Message);
    }
    private void ReceiveNotificationMessage(object sender, SpheroDeviceMessenger.MessengerEventArgs eventArgs) {
        SpheroDeviceNotification spheroDeviceNotification = (SpheroDeviceNotification)eventArgs.Message;
        switch (spheroDeviceNotification.NotificationType) {
        case SpheroDeviceNotification.SpheroNotificationType.ConnectionSuccess:
            Log(" Connection Success");
            CheckForSpheroConnection = true;
            failedTries = 0;
            TryConnect();
            break;
        case SpheroDeviceNotification.SpheroNotificationType.Disconnect:
            Log(" Sphero DISCONNECTED");
            failedTries = 0;
            Sphero sphero = spheroProvider.GetSphero(spheroDeviceNotification.RobotID);
            if (sphero != null) {
                sphero.ConnectionState = Sphero.Connection_State.Disconnected;
            }
            // Forgets the streaming robot only if it is the one that disconnected.
            if (connectedSphero == sphero) {
                connectedSphero = null;
            }
            break;
        }
    }
}
