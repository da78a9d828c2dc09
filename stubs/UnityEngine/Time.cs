// Stands in for the Unity engine: Time (advanced only by EngineHost.Step), coroutine handles and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Time
	{
		internal static double _time;
		internal static double _realtime;
		static float _deltaTime;
		static float _timeScale = 1f;
		static int _frameCount;

		public static float time { get { return (float)_time; } }
		public static float deltaTime { get { return Engine.InFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// realtimeSinceStartup here advances only by the unscaled step passed to BeginFrame, not
		/// by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)_realtime; } }
		public static int frameCount { get { return _frameCount; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0 ? 0 : value; }
		}

		internal static void BeginFrame(float dt)
		{
			if (dt < 0)
				dt = 0;
			_frameCount++;
			_realtime += dt;
			_deltaTime = dt * _timeScale;
			_time += _deltaTime;
		}

		internal static void Reset()
		{
			_time = _realtime = 0;
			_deltaTime = 0;
			_timeScale = 1f;
			_frameCount = 0;
			fixedDeltaTime = 0.02f;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal readonly string _name;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal object _wait;
		internal int _frame;
		internal double _wakeTime;
		internal bool _done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			_owner = owner;
			_routine = routine;
			_name = name;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		bool _isDone;

		public bool isDone { get { return _isDone; } }

		internal void Complete()
		{
			_isDone = true;
		}
	}
}
