// Stands in for the Unity engine: audio, legacy animation, animation curves and particles, without sound or drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// The clip's length in seconds when known (0 when not).
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		[NonSerialized]
		bool _playing;
		[NonSerialized]
		bool _paused;
		[NonSerialized]
		double _startedAt;
		[NonSerialized]
		float _offset;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public int priority { get; set; } = 128;

		// Playing lasts the clip's length (in unscaled time, as audio does), or until Stop when the length is unknown.
		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused)
					return false;
				if (!loop && clip != null && clip.length > 0 && Elapsed >= clip.length)
					_playing = false;
				return _playing;
			}
		}

		float Elapsed { get { return _offset + (float)(Time._realtime - _startedAt); } }

		public float time
		{
			get
			{
				if (!_playing)
					return _offset;
				float t = _paused ? _offset : Elapsed;
				return clip != null && clip.length > 0 ? (loop ? t % clip.length : Math.Min(t, clip.length)) : t;
			}
			set
			{
				_offset = value;
				_startedAt = Time._realtime;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			_playing = true;
			_paused = false;
			_offset = 0;
			_startedAt = Time._realtime;
		}

		public void Pause()
		{
			if (!_playing || _paused)
				return;
			_offset = Elapsed;
			_paused = true;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_offset = 0;
		}

		internal override void OnEngineEnable()
		{
			if (playOnAwake && !_playing)
				Play();
		}

		internal override void OnEngineDisable()
		{
			Stop();
		}
	}

	public sealed class Animation : Behaviour
	{
		[NonSerialized]
		string _playing;

		public bool isPlaying { get { return _playing != null; } }

		// Clips are names only: a played clip stays playing until Stop.
		public bool Play(string animation)
		{
			_playing = animation;
			return true;
		}

		public void Stop()
		{
			_playing = null;
		}

	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0, 0)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		public Keyframe[] keys { get; set; }

		// Hermite between keys, clamped outside the first and last key.
		public float Evaluate(float time)
		{
			Keyframe[] k = keys;
			if (k.Length == 0)
				return 0;
			if (time <= k[0].time)
				return k[0].value;
			if (time >= k[k.Length - 1].time)
				return k[k.Length - 1].value;
			int i = 0;
			while (time > k[i + 1].time)
				i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}

	}

	public sealed class ParticleSystem : Component
	{
		[NonSerialized]
		bool _playing;

		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get { return _playing; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			_playing = true;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
					p._playing = true;
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			_playing = false;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
					p._playing = false;
		}
	}
}
