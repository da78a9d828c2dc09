/*
 * Drives the screen where the player connects a Sphero. Search checks Bluetooth, asks the provider
 * for paired robots, and either connects a single robot directly or shows up to five buttons for
 * the player to choose. ConnectSphero starts a connection and subscribes to notifications. The
 * handler only stores the latest notification, and HandleEvents, run each Update, acts on it.
 * Success sets the static HasConnectedRobot and raises the static SpheroConnected event. A failure
 * for the robot being connected stops listening and searches again without auto-connecting. Going
 * back, by button or Escape, clears the buttons and raises EventGoBack for the owner to handle.
 */
using EVDAFEN;
using System;
using System.Collections.Generic;
using UnityEngine;
public class SpheroConnectScreen : MonoBehaviour {
    public SimpleButton ButtonGoBack;
    /// <summary>
    /// A hidden template that robot buttons are cloned from; OnEnable keeps the template itself
    /// inactive.
    /// </summary>
    public SimpleButton ButtonSphero;
    public DynamicFont Title;
    public DynamicFont SubTitle;
    public DynamicFont Instructions;
    public List<SimpleButton> SpheroButtons;
    public Transform SpheroImage;
    private SpheroProvider spheroProvider;
    private string ConnectingRobotName;
    /// <summary>
    /// Static so other objects such as SpheroAccelerometer can check it after this screen is gone.
    /// </summary>
    public static bool HasConnectedRobot = false;
    /// <summary>
    /// Tracks the notification subscription so ListenToNotifications adds or removes the handler at
    /// most once.
    /// </summary>
    private bool isListeningToNotifications = false;
    /// <summary>
    /// Latest notification, set by ReceiveNotificationMessage and cleared by HandleEvents once
    /// handled.
    /// </summary>
    private SpheroDeviceNotification message;
    private bool IsTryingToConnect = false;
    /// <summary>
    /// Paired robot names from the last search, indexed the same way as the rows passed to
    /// ConnectSphero.
    /// </summary>
    public static string[] RobotNames = null;
    public static bool HasPairedRobots {
        get {
            return RobotNames != null && RobotNames.Length > 0;
        }
    }
    private void Start() {
        Title.Text = "CONNECT SPHERO".Localize();
        ButtonGoBack.Text = "GO BACK".Localize();
    }
    private void Awake() {
        // Moves the screen to the origin in x and y and keeps its depth.
        transform.position = new Vector3(0f, 0f, transform.position.z);
        spheroProvider = SpheroProvider.GetSharedProvider();
        ButtonGoBack.ButtonUpEvent += delegate (SimpleButton a) {
            OnGoBack();
        }
;
    }
    private void OnEnable() {
        ButtonSphero.gameObject.SetActive(false);
    }
    private void ClearSpheroButtons() {
        if (SpheroButtons != null) {
            foreach (SimpleButton spheroButton in SpheroButtons) {
                // Destroyed immediately rather than at end of frame, so new buttons can be created
                // in the same frame without the old ones still present.
                DestroyImmediate(spheroButton.gameObject);
            }
        }
        SpheroButtons = new List<SimpleButton>();
    }
    public void Search(bool AutoConnect = true) {
        ShowInstructions(false);
        ClearSpheroButtons();
        SetupAndroid(AutoConnect);
    }
    private void SetupAndroid(bool AutoConnect) {
        if (!spheroProvider.IsAdapterEnabled()) {
            SetFeedback("Bluetooth Not Enabled");
            return;
        }
        try {
            spheroProvider.FindRobots();
        } catch (Exception ex) {
            Debug.LogWarning("Exception when retrievin sphero robots: " + ex.Message);
            SetFeedback("Need to pair a Sphero");
            return;
        }
        RobotNames = spheroProvider.GetRobotNames();
        // A null result is replaced by an empty array so the count checks below and
        // HasPairedRobots never see null.
        if (RobotNames == null) {
            RobotNames = new string[0];
        }
        // Exactly one robot with AutoConnect connects it at once. Two or more always show buttons,
        // and so does one robot when AutoConnect is false, as in the retry after a failed connect.
        if (RobotNames.Length == 1 && AutoConnect) {
            ConnectSphero(0);
        } else if (RobotNames.Length == 0) {
            SetFeedback("Need to pair a Sphero");
        } else {
            SetFeedback("TAP A SPHERO TO CONNECT");
            CreateSpheroButtons(RobotNames);
        }
    }
    private void SetupIOS() {
        if (!spheroProvider.IsAdapterEnabled()) {
            SetFeedback("Bluetooth Not Enabled");
            return;
        }
        ConnectSphero(0);
        // Invoke calls the method by name after 1.5 seconds to check whether the connection took.
        Invoke("CheckForSpheroConnection", 1.5f);
    }
    private void CheckForSpheroConnection() {
        if (spheroProvider.GetConnectedSpheros().Length == 0) {
            Debug.Log("No spheroes connected");
            SetFeedback("Need to pair a Sphero");
        } else {
            ShowInstructions(true);
            ClearSpheroButtons();
        }
    }
    private void OnDestroy() {
        ListenToNotifications(false);
    }
    private void ListenToNotifications(bool pWantToListen) {
        // Repeated requests for the current state change nothing and only log.
        if (pWantToListen != isListeningToNotifications) {
            if (pWantToListen) {
                SpheroDeviceMessenger.SharedInstance.NotificationReceived += ReceiveNotificationMessage;
                isListeningToNotifications = true;
            } else {
                SpheroDeviceMessenger.SharedInstance.NotificationReceived -= ReceiveNotificationMessage;
                isListeningToNotifications = false;
            }
        } else {
            Debug.Log("Did not need to change ListenToNotifications(" + isListeningToNotifications + ") already was ");
        }
    }
    private void ShowInstructions(bool show) {
        Instructions.gameObject.SetActive(show);
        if (SpheroImage != null) {
            SpheroImage.gameObject.SetActive(show);
        }
    }
    private void HandleEvents() {
        // Runs from Update, so at most one stored notification is handled per frame.
        if (message != null) {
            Debug.Log("Handle message " + message.NotificationType);
            switch (message.NotificationType) {
            case SpheroDeviceNotification.SpheroNotificationType.ConnectionSuccess:
                SetFeedback("Connection Success");
                ListenToNotifications(false);
                ShowInstructions(true);
                ClearSpheroButtons();
                HasConnectedRobot = true;
                // SpheroAccelerometer subscribes to this static event in Awake and starts
                // streaming when it fires.
                if (SpheroConnected != null) {
                    SpheroConnected();
                }
                break;
            case SpheroDeviceNotification.SpheroNotificationType.ConnectionFail:
                Sphero sphero = spheroProvider.GetSphero(message.RobotID);
                if (sphero != null) {
                    sphero.ConnectionState = Sphero.Connection_State.Disconnected;
                    // A failure is acted on only when no robot name is recorded or the failure
                    // comes from the robot being connected. Failures from other paired robots just
                    // mark them disconnected.
                    if (ConnectingRobotName == null || ConnectingRobotName == sphero.DeviceInfo.Name) {
                        SetFeedback("Connection Failed");
                        ListenToNotifications(false);
                        ConnectingRobotName = null;
                        HasConnectedRobot = false;
                        // IsTryingToConnect makes the re-search happen once per attempt.
                        // Search(false) lists the robots instead of auto-connecting, which stops a
                        // lone failing robot from retrying forever.
                        if (IsTryingToConnect) {
                            IsTryingToConnect = false;
                            Search(false);
                        }
                    }
                }
                break;
            }
            message = null;
        }
    }
    private void ReceiveNotificationMessage(object sender, SpheroDeviceMessenger.MessengerEventArgs eventArgs) {
        message = ((SpheroDeviceNotification)eventArgs.Message);
    }
    private void Log(string msg) {
    }
    private void CreateSpheroButtons(string[] pRobotNames) {
        // At most five buttons are made, one 50 units below the other; names beyond the fifth get
        // no button.
        int num = Math.Min(5, pRobotNames.Length);
        Debug.Log("Spheros: " + string.Join(",", pRobotNames));
        for (int i = 0; i < num; i++) {
            // The loop variable is copied so each button's handler keeps its own row index;
            // capturing i would give every handler its final value.
            int spheroId = i;
            SimpleButton simpleButton = Instantiate(ButtonSphero) as SimpleButton;
            simpleButton.transform.parent = transform;
            simpleButton.transform.position = ButtonSphero.transform.position;
            simpleButton.transform.Translate(0f, -50 * i, 0f);
            simpleButton.ButtonPressedEvent += (SimpleButton x) => {
                ConnectSphero(spheroId);
            }
;
            string text = pRobotNames[i];
            if (text == null) {
                text = "Unkown";
            }
            simpleButton.gameObject.SetActive(true);
            simpleButton.Text = text.ToUpper();
            SpheroButtons.Add(simpleButton);
        }
    }
    /// <summary>
    /// Sets the text as given, while SetFeedback below treats its argument as a localisation key.
    /// </summary>
    private void SetFeedbackText(string text) {
        SubTitle.Text = text;
    }
    private void SetFeedback(string text) {
        SubTitle.Text = text.Localize();
    }
    private void ConnectSphero(int row) {
        ClearSpheroButtons();
        try {
            // Refuses while any robot is mid-connection or the chosen one is already connected. An
            // out-of-range row throws and ends in the catch below.
            if (spheroProvider.GetConnectingSphero() != null || spheroProvider.PairedSpheros[row].ConnectionState == Sphero.Connection_State.Connected) {
                SetFeedback("Already connected");
                return;
            }
            ConnectingRobotName = RobotNames[row];
            SetFeedbackText("connecting to sphero device".Localize(new object[]{
                        ConnectingRobotName
                    }));
            // Listening starts before Connect so the success or failure notification is not
            // missed.
            ListenToNotifications(true);
            IsTryingToConnect = true;
            spheroProvider.Connect(row);
        } catch (Exception) {
            SetFeedback("Failed to connect");
        }
    }
    public void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            OnGoBack();
        }
        HandleEvents();
    }

    public event Action EventGoBack;
    public static event Action SpheroConnected;

    private void OnGoBack() {
        ClearSpheroButtons();
        if (EventGoBack != null) {
            EventGoBack();
        }
    }
}
