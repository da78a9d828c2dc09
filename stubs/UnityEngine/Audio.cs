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

	// Clips are names only: nothing plays.
	public sealed class Animation : Behaviour
	{
		public bool Play(string animation)
		{
			return true;
		}

		public void Stop()
		{
		}
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}

		public float time { get; }
		public float value { get; }
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		readonly Keyframe[] _keys;

		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			_keys = keys ?? new Keyframe[0];
		}

		// Hermite between keys with the flat tangents that keys made from a time and a value have
		// (a smooth ease from one key to the next), clamped outside the first and last key.
		public float Evaluate(float time)
		{
			Keyframe[] k = _keys;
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
			float t = (time - a.time) / (b.time - a.time);
			return a.value + (b.value - a.value) * t * t * (3 - 2 * t);
		}
	}

	public sealed class ParticleSystem : Component
	{
		[NonSerialized]
		bool _playing;

		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get { return _playing; } }

		// With the systems under it, as Unity's Play() and Stop() do.
		public void Play()
		{
			SetPlaying(true);
		}

		public void Stop()
		{
			SetPlaying(false);
		}

		void SetPlaying(bool playing)
		{
			_playing = playing;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				p._playing = playing;
		}
	}
}
