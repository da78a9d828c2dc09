/*
 * Extends the confirm dialog with a body label, an optional title decoration and show/hide helpers
 * for each button, so one alert object can be reused for different messages. Reset shows both
 * buttons again with their localized yes/no labels and hides the decoration, which undoes anything
 * a previous use changed.
 */
using UnityEngine;
using EVDAFEN;

public class Alert : ConfirmScreen {
	public GameObject lblBody;
    [SerializeField]
    private GameObject _titleEnhancer;

    private void Awake()
    {
        this.transform.position = new Vector3(0, 0, this.transform.position.z);
    }

    public void SetBody(string stringID) {
		// SetBody treats its argument as a string ID and shows the upper-cased translation, while
		// SetBodyText shows its text unchanged.
		lblBody.GetComponent<DynamicFont> ().Text = stringID.Localize ().ToUpper ();
	}

    public void Reset() {
        _titleEnhancer.gameObject.SetActive(false);

        this.btn0.gameObject.SetActive(true);
        this.btn1.gameObject.SetActive(true);
        this.btn0.GetComponentInChildren<DynamicFont>().Text = YesID.Localize();
        this.btn1.GetComponentInChildren<DynamicFont>().Text = NoID.Localize();
    }

    public void ShowTitleEnhancer() {
        _titleEnhancer.gameObject.SetActive(true);
    }

    public void HideYes() {
        this.btn0.gameObject.SetActive(false);
    }

    public void HideNo()
    {
        this.btn1.gameObject.SetActive(false);
    }

    public void SetBodyText(string str)
    {
        lblBody.GetComponent<DynamicFont>().Text = str; 
    }
}
