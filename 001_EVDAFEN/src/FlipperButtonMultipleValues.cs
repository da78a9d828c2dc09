/*
 * Left and right arrows step an index through a caller-supplied list of names, wrapping at both
 * ends and skipping ForbiddenIndex. After each step the control shows the name and raises
 * EventValueChanged with the index. Init seeds the index, the names and the localized title
 * without raising the event. Names are shown exactly as given, and Enabled gates only the two
 * SimpleButton components.
 */
using UnityEngine;
using System.Collections;
using EVDAFEN;

public class FlipperButtonMultipleValues : MonoBehaviour {

	public DynamicFont Title;
	public DynamicFont Value;
	public GameObject ButtonLeft;
	public GameObject ButtonRight;
	public GameObject Overlay;
	private string[] _names;
	
	public delegate void HandlerDelegate(int value);
	public event HandlerDelegate EventValueChanged;
	private int _currentIndex;

	public int ForbiddenIndex = -1;

	private bool _enabled = true;

	public int CurrentIndex { 
		get {
			return _currentIndex;
		}
	}

	void Start() {
		Overlay.gameObject.SetActive(false);
		ButtonLeft.GetComponent<SimpleButton>().ButtonUpEvent += OnLeft;
		ButtonRight.GetComponent<SimpleButton>().ButtonUpEvent += OnRight;
		foreach(var it in GetComponentsInChildren<tk2dSprite>()) {
			Align(it.gameObject);
		}
		Enabled = _enabled;
	}

	private void Align(GameObject go)
	{
		var p = go.transform.position;
		p.x = Mathf.Round(p.x*2)*0.5f;
		p.y = Mathf.Round(p.y*2)*0.5f;
		go.transform.position = p;
	}

	public bool Enabled {
		get {
			return _enabled;;
		}
		set {
			_enabled = value;
			ButtonLeft.GetComponent<SimpleButton>().enabled = value;
			ButtonRight.GetComponent<SimpleButton>().enabled = value;
		}
	}

	/// <summary>
	/// pCurrentKeyValue must be a valid index into pNames, because it is used for a lookup straight
	/// away.
	/// </summary>
	public void Init(int pCurrentKeyValue, string[] pNames, string titleStringID) {
		this._currentIndex = pCurrentKeyValue;
		this._names = pNames;
		Title.Text = titleStringID.Localize();
		Value.Text = pNames[_currentIndex];
	}

	/// <summary>
	/// ForbiddenIndex is checked both before and after the wrap. With 4 names, ForbiddenIndex 3 and
	/// index 0, the step gives -1, wraps to 3, then skips to 2. With the default -1, stepping down
	/// from 0 hits the forbidden value and goes to -2, which then wraps to the last name.
	/// </summary>
	private void OnLeft(SimpleButton source) {
		_currentIndex--;
		if (_currentIndex == ForbiddenIndex) {
			_currentIndex--;
		}
		if (_currentIndex < 0) {
			_currentIndex = _names.Length - 1;
		}
		if (_currentIndex == ForbiddenIndex) {
			_currentIndex--;
		}
		UpdateValue();
	}

	/// <summary>
	/// Mirror of OnLeft. With ForbiddenIndex 0 and the last name selected, the step reaches Length,
	/// wraps to 0 and then skips to 1.
	/// </summary>
	private void OnRight(SimpleButton source) {
		_currentIndex++;
		if (_currentIndex == ForbiddenIndex) {
			_currentIndex++;
		}
		if (_currentIndex >= _names.Length) {
			_currentIndex = 0;
		}
		if (_currentIndex == ForbiddenIndex) {
			_currentIndex++;
		}
		UpdateValue();
	}

	private void UpdateValue() {
		Value.Text = _names[_currentIndex];
		if (EventValueChanged != null) {
			EventValueChanged(_currentIndex);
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
