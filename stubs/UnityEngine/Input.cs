// Stands in for the Unity engine: Input, fed by the host through EngineHost (Down/Up last exactly one frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly Queue<KeyValuePair<Vector3, bool>> _mouseQueue = new Queue<KeyValuePair<Vector3, bool>>();
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
		static readonly List<KeyCode> _pressQueue = new List<KeyCode>();
		static readonly List<KeyCode> _releaseNext = new List<KeyCode>();
		static string _typed = "";
		static string _inputString = "";
		static Vector3 _mousePosition;
		static bool _mouseHeld;
		static bool _mouseDown;
		static bool _mouseUp;
		static int _touchCount;

		public static Vector3 acceleration { get; internal set; }
		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static string inputString { get { return _inputString; } }
		public static int touchCount { get { return _touchCount; } }

		/// <summary>
		/// Only button 0 is tracked, so any other button reads false here, while Unity also reports
		/// the right and middle buttons (1 and 2).
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }
		/// <summary>
		/// A queued key reads as held only for the frame in which BeginFrame takes it and reads as
		/// up on the next frame, while Unity keeps GetKey true for as long as the key stays down.
		/// </summary>
		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

		internal static void QueueMouse(Vector3 position, bool down)
		{
			_mouseQueue.Enqueue(new KeyValuePair<Vector3, bool>(position, down));
		}

		internal static void QueueKey(KeyCode key)
		{
			_pressQueue.Add(key);
		}

		internal static void QueueText(string text)
		{
			_typed += text;
		}

		internal static void SetTouches(int count)
		{
			_touchCount = count;
		}

		// A button change per frame: a press and a release queued together land on two frames.
		internal static void BeginFrame()
		{
			_mouseDown = _mouseUp = false;
			while (_mouseQueue.Count > 0)
			{
				KeyValuePair<Vector3, bool> next = _mouseQueue.Dequeue();
				_mousePosition = next.Key;
				if (next.Value != _mouseHeld)
				{
					_mouseHeld = next.Value;
					_mouseDown = next.Value;
					_mouseUp = !next.Value;
					break;
				}
			}
			_up.Clear();
			foreach (KeyCode key in _releaseNext)
			{
				_held.Remove(key);
				_up.Add(key);
			}
			_releaseNext.Clear();
			foreach (KeyCode key in _pressQueue)
			{
				_held.Add(key);
				_releaseNext.Add(key);
			}
			_pressQueue.Clear();
			_inputString = _typed;
			_typed = "";
		}

		internal static void EndFrame()
		{
			_inputString = "";
		}

		internal static void Reset()
		{
			_mouseQueue.Clear();
			_held.Clear();
			_up.Clear();
			_pressQueue.Clear();
			_releaseNext.Clear();
			_typed = _inputString = "";
			_mousePosition = Vector3.zero;
			_mouseHeld = _mouseDown = _mouseUp = false;
			_touchCount = 0;
			acceleration = Vector3.zero;
		}
	}

}
