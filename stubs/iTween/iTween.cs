// Stands in for iTween: ScaleTo scales a GameObject to "scale" and ValueTo sends a float going from
// "from" to "to" to the GameObject's "onupdate" method (by SendMessage) every frame, each over "time"
// seconds after "delay", shaped by "easetype", in scaled time. Each tween is a component on the
// GameObject that removes itself when done; a new tween takes over from a running one that drives the
// same thing (the scale, or the same onupdate method) on that GameObject.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInSine,
		easeOutSine
	}

	private enum Kind
	{
		Scale,
		Value
	}

	private Kind _kind;
	private float _time;
	private float _delayLeft;
	private EaseType? _easeType;
	private Vector3 _startScale;
	private Vector3 _endScale;
	private float _from;
	private float _to;
	private string _onUpdate;
	private float _elapsed;
	private bool _started;
	private bool _stopped;

	public static Hashtable Hash(params object[] pKeysAndValues)
	{
		Hashtable arguments = new Hashtable();
		for (int i = 0; i + 1 < pKeysAndValues.Length; i += 2)
		{
			arguments[pKeysAndValues[i]] = pKeysAndValues[i + 1];
		}
		return arguments;
	}

	public static void ScaleTo(GameObject pTarget, Hashtable pArguments)
	{
		iTween tween = Launch(pTarget, Kind.Scale, pArguments);
		tween._endScale = (Vector3)pArguments["scale"];
	}

	public static void ValueTo(GameObject pTarget, Hashtable pArguments)
	{
		iTween tween = Launch(pTarget, Kind.Value, pArguments);
		tween._from = Convert.ToSingle(pArguments["from"]);
		tween._to = Convert.ToSingle(pArguments["to"]);
	}

	private static iTween Launch(GameObject pTarget, Kind pKind, Hashtable pArguments)
	{
		string onUpdate = (string)pArguments["onupdate"];
		foreach (iTween running in pTarget.GetComponents<iTween>())
		{
			if (running._kind == pKind && running._onUpdate == onUpdate)
			{
				running._stopped = true;
				Destroy(running);
			}
		}
		iTween tween = pTarget.AddComponent<iTween>();
		tween._kind = pKind;
		tween._onUpdate = onUpdate;
		tween._time = Convert.ToSingle(pArguments["time"]);
		tween._delayLeft = Convert.ToSingle(pArguments["delay"]);
		if (pArguments.ContainsKey("easetype"))
		{
			tween._easeType = (EaseType)pArguments["easetype"];
		}
		return tween;
	}

	private void Update()
	{
		if (_stopped)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		if (_delayLeft > 0f)
		{
			_delayLeft -= deltaTime;
			if (_delayLeft > 0f)
			{
				return;
			}
			deltaTime = -_delayLeft;
		}
		if (!_started)
		{
			_started = true;
			_startScale = transform.localScale;
		}
		_elapsed += deltaTime;
		float progress = _time <= 0f ? 1f : Mathf.Min(1f, _elapsed / _time);
		// The end value is met exactly, whatever rounding the ease leaves.
		float eased = progress >= 1f ? 1f : Ease(progress);
		if (_kind == Kind.Scale)
		{
			transform.localScale = _startScale + (_endScale - _startScale) * eased;
		}
		else if (_onUpdate != null)
		{
			SendMessage(_onUpdate, _from + (_to - _from) * eased);
		}
		if (progress >= 1f)
		{
			_stopped = true;
			Destroy(this);
		}
	}

	private float Ease(float pProgress)
	{
		if (_easeType == EaseType.easeInSine)
		{
			return 1f - Mathf.Cos(pProgress * Mathf.PI * 0.5f);
		}
		if (_easeType == EaseType.easeOutSine)
		{
			return Mathf.Sin(pProgress * Mathf.PI * 0.5f);
		}
		return pProgress;
	}
}
