/*
 * Yes/no dialog built on the simple screen. Start gives the two buttons localized YES and NO
 * labels and raises EventYES or EventNO when they are released; Escape also raises EventNO. The
 * setters replace the title or button labels, either from a string ID or as raw text.
 */
using UnityEngine;
using EVDAFEN;

public class ConfirmScreen : SimpleScreen {
	protected const string YesID = "YES";
	protected const string NoID = "NO";

    public event SimpleScreen.HandlerDelegate EventYES;
    public event SimpleScreen.HandlerDelegate EventNO;

   private void Start()
	{
        this.btn0.GetComponentInChildren<DynamicFont>().Text = YesID.Localize();
        // btn0 is always the Yes button and btn1 always the No button; Alert.Reset relies on the
        // same pairing.
        this.btn0.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate(SimpleButton a)
		{
            EventYES();
		};
        this.btn1.GetComponentInChildren<DynamicFont>().Text = NoID.Localize();
        this.btn1.GetComponentInChildren<SimpleButton>().ButtonUpEvent += delegate(SimpleButton a)
		{
            EventNO();
		};
    }

	public void SetTitle(string stringID) {
		lblTitle.GetComponentInChildren<DynamicFont> ().Text = stringID.Localize();
	}

    public void SetTitleText(string str) {
        lblTitle.GetComponentInChildren<DynamicFont>().Text = str;
    }

    public void SetYes(string stringID) {
        btn0.GetComponentInChildren<DynamicFont>().Text = stringID.Localize();
    }

    public void SetNo(string stringID) {
        btn1.GetComponentInChildren<DynamicFont>().Text = stringID.Localize();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            EventNO();
        }
    }
}
