/*
 * Calibration screen that reports through EventGoBack when it should close. After Calibrate is
 * pressed, it hides the buttons and body text, shows a confirmation title and schedules a go-back
 * two real seconds later. Show restores the screen for another use.
 */
using UnityEngine;
using EVDAFEN;

public class CalibrateScreen : MonoBehaviour
{
    public SimpleButton ButtonCalibrate;
    public SimpleButton ButtonGoBack;
    public DynamicFont TitleText;
    public DynamicFont Text;

    private float _triggerGoBackAtTime = 0f; // if 0, wait

    private void Start()
    {
        this.transform.localPosition = new Vector3(0f, 0f, this.transform.localPosition.z);
        this.Text.Text = "CALIBRATE TEXT".Localize();

        this.ButtonCalibrate.Text = "CALIBRATE CONTROLS".Localize();
        this.ButtonCalibrate.ButtonUpEvent += delegate
        {
            UserSettings.Instance.Calibrate();
            Text.renderer.enabled = false;
            TitleText.Text = "CALIBRATED!".Localize();
            ButtonGoBack.gameObject.SetActive(false);
            ButtonCalibrate.gameObject.SetActive(false);
            // Uses real time since startup, so the two-second delay still passes when the time
            // scale is zero.
            this._triggerGoBackAtTime = Time.realtimeSinceStartup + 2f;
        };
        this.ButtonGoBack.Text = "GO BACK".Localize();
        this.ButtonGoBack.ButtonUpEvent += delegate
        {
            this.OnGoBack();
        };
    }

    public void Show()
    {
        _triggerGoBackAtTime = 0f;
        Text.renderer.enabled = true;
        TitleText.Text = "CALIBRATE".Localize();
        ButtonGoBack.gameObject.SetActive(true);
        ButtonCalibrate.gameObject.SetActive(true);
    }

    private void OnGoBack()
    {
        if (this.EventGoBack != null)
        {
            this.EventGoBack();
        }
    }

    public virtual void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            this.OnGoBack();
        }

        // Zero means no go-back is pending. Once the time has passed, the event fires on every
        // frame until Show sets the field back to zero.
        if (this._triggerGoBackAtTime != 0f && this._triggerGoBackAtTime <= Time.realtimeSinceStartup)
        {
            this.OnGoBack();
        }
    }

    public event HandlerDelegate EventGoBack;

    public delegate void HandlerDelegate();
}
