/*
 * Sets an orthographic camera's size once at Start from its aspect. Except for non-HUD cameras in
 * levels whose name contains "-", percent is floored at 0.8, so aspect 0.6666 gives
 * 240+20*0.8=256; screens wider than 0.8 then blend that toward 200 by q10Size and set y to
 * q10Offset.
 */
using UnityEngine;
using System;


public class CameraSize : MonoBehaviour {
	public bool IsHud;
	float _orgPercent;
	public float percent = 1.0f;
	[Range(0f, 1f)]
	public float q10Size = 0.5f;
	[Range(-50f, 200f)]
	public float q10Offset = 16f;
	
	void Start () {
		_orgPercent = camera.aspect;
		FixAspect();
	}
	

	void FixAspect() {
		float s1 = 0.5970874f;
		float s2 = 0.666666f;
		float s_range = s2 - s1;

		percent = (s2 - _orgPercent) / (s_range);

		if (Application.loadedLevelName.Contains("-") && !IsHud) {
			percent *= 0.8113949f;
		}
		else if (percent < 0.8f)
			percent = 0.8f;

		camera.orthographicSize = 240f + 20f * percent;

		if (Application.loadedLevelName.Contains("-") && !IsHud) {
			return;
		}

		if (Screen.width / (float)Screen.height > 0.8f) {
			camera.orthographicSize = camera.orthographicSize * q10Size + 200 * (1 - q10Size);
			Vector3 v = transform.position;
			v.y = q10Offset;
			transform.position = v;

		}
	}
}
