/*
 * Two-button on/off selector. Either side button inverts a single bool, shows the matching
 * localized label, raises EventValueChanged and records in LastTapWasLeft which side was tapped.
 * Init seeds the value, the label string IDs and the title without raising the event. Enabled
 * turns both buttons' SimpleButton components on or off and shows Overlay while disabled. Start
 * re-applies Enabled after wiring the handlers and snapping the child sprites to a half-unit grid.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class FlipperButton : MonoBehaviour {
	public DynamicFont Title;
	public DynamicFont Value;
	public GameObject ButtonLeft;
	public GameObject ButtonRight;
	public GameObject Overlay;
	private bool _value;

	public delegate void HandlerDelegate(bool value);
	public event HandlerDelegate EventValueChanged;

	private string _on = "ON";
	private string _off = "OFF";
	private bool _enabled = true;

	public bool LastTapWasLeft = false;

	void Start() {
		ButtonLeft.GetComponent<SimpleButton>().ButtonUpEvent += OnToggleLeft;
		ButtonRight.GetComponent<SimpleButton>().ButtonUpEvent += OnToggleRight;
		foreach(var it in GetComponentsInChildren<tk2dSprite>()) {
			Align(it.gameObject);
		}
		Enabled = _enabled;
	}

	/// <summary>
	/// Snaps world x and y to the nearest multiple of 0.5. For example, x = 3.3 gives Round(6.6) ×
	/// 0.5 = 3.5.
	/// </summary>
	private void Align(GameObject go)
	{
		var p = go.transform.position;
		p.x = Mathf.Round(p.x*2)*0.5f;
		p.y = Mathf.Round(p.y*2)*0.5f;
		go.transform.position = p;
	}

	/// <summary>
	/// Collapses the control to a static label: it hides both buttons, every child sprite renderer
	/// and the value text, then lowers the title by 20 units.
	/// </summary>
	public void UseTitleOnly()
	{
		ButtonLeft.SetActive(false);
		ButtonRight.SetActive(false);
		foreach(var it in GetComponentsInChildren<tk2dSprite>()) {
			it.gameObject.renderer.enabled = false;
		}
		Value.gameObject.SetActive(false);
		Title.renderer.enabled = true;
		Title.transform.Translate(Vector3.down*20);
	}

	public bool Enabled {
		get {
			return _enabled;;
		}
		set {
			_enabled = value;
			ButtonLeft.GetComponent<SimpleButton>().enabled = value;
			ButtonRight.GetComponent<SimpleButton>().enabled = value;
			Overlay.renderer.enabled = !value;
		}
	}

	/// <summary>
	/// The on and off arguments are string IDs, not display text; they are localized each time the
	/// label changes.
	/// </summary>
	public void Init(bool value, string onStringID, string offStringID, string titleStringID) {
		this._value = value;
		this._on = onStringID;
		this._off = offStringID;
		Title.Text = titleStringID.Localize();
		if (_value) {
			Value.Text = _on.Localize();
		} else {
			Value.Text = _off.Localize();
		}
	}

	private void OnToggleLeft(SimpleButton source) {
		this.OnToggle(true);
	}

	private void OnToggleRight(SimpleButton source) {
		this.OnToggle(false);
	}

	/// <summary>
	/// Both sides invert the value rather than selecting a fixed side, so the control behaves as a
	/// plain toggle whichever arrow is tapped.
	/// </summary>
	private void OnToggle(bool isLeft) {
		_value = !_value;
		this.LastTapWasLeft = isLeft;
		if (_value) {
			Value.Text = _on.Localize();
		} else {
			Value.Text = _off.Localize();
		}
		if (EventValueChanged != null) {
			EventValueChanged(_value);
		}
	}

	private const float zeroSpacing = - 7f - 12f;
	private const float originalSpacing = -7f;

	private IEnumerator AnimateSpacing()
	{
		var begin = Time.realtimeSinceStartup;
		var duration = 0.2f;
		while(begin+duration > Time.realtimeSinceStartup)
		{
			var elapsed = Time.realtimeSinceStartup - begin;
			var percent = elapsed/duration;
			Value.GetComponent<SimpleText>().Spacing = zeroSpacing + 12f*percent;
			yield return null;
		}
		Value.GetComponent<SimpleText>().Spacing = originalSpacing;
	}
}
