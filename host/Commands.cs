using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The typed commands, one a line. Time moves only through them: a command that feeds input runs
	/// FramesAfterInput seconds of frames after it, so its effect shows, and `wait` runs frames.
	/// </summary>
	public static class Commands
	{
		public const float FramesAfterInput = 1f;

		public const string Help =
			"show              the scene and its active objects with their texts and sprites\n" +
			"tap NAME          press and release the mouse over that object (a name, a path end such as\n" +
			"                  FlipperMusic/ButtonRight, or a text shown on a button)\n" +
			"tap               press and release the mouse over the middle of the screen\n" +
			"swipe NAME DX     press over that object, drag DX screen units sideways, release\n" +
			"tilt X Y          the device's tilt (Input.acceleration, in g)\n" +
			"touch FINGERS     fingers on the screen for one frame (two recalibrate the tilt in a level)\n" +
			"key NAME          press a key for one frame (Escape, Menu)\n" +
			"type TEXT         type text (into the focused input box)\n" +
			"ball X Y          the robot ball's accelerometer reading (in g)\n" +
			"ball robots NAME...  the paired robots in reach (none at start)\n" +
			"ball adapter on|off  the Bluetooth adapter (on at start)\n" +
			"wait SECONDS      run frames\n" +
			"quit              quit (as does the end of input)\n" +
			"# ...             a comment";

		/// <summary>
		/// Runs one command line and returns what it prints (nothing for most).
		/// </summary>
		public static string Run(string pLine)
		{
			string line = pLine.Trim();
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
			string[] numbers = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (line.Length == 0 || line[0] == '#')
			{
				return string.Empty;
			}
			switch (command.ToLowerInvariant())
			{
				case "show":
					return Show.Screen();
				case "tap":
					return argument.Length == 0 ? Press(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), 0f) : Tap(argument, 0f);
				case "swipe":
					int last = argument.LastIndexOf(' ');
					return last < 0 ? "swipe NAME DX\n" : Tap(argument.Substring(0, last), Number(new[] { argument.Substring(last + 1) }, 0));
				case "tilt":
					float x = Number(numbers, 0), y = Number(numbers, 1);
					EngineHost.SetAcceleration(new Vector3(x, y, -(float)Math.Sqrt(Math.Max(0f, 1f - x * x - y * y))));
					break;
				case "touch":
					EngineHost.SetTouches((int)Number(numbers, 0));
					EngineHost.Step();
					EngineHost.SetTouches(0);
					break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(argument, true, out key))
					{
						return "no key named " + argument + "\n";
					}
					EngineHost.PressKey(key);
					break;
				case "type":
					EngineHost.TypeText(argument);
					break;
				case "ball":
					return Ball(numbers);
				case "wait":
					EngineHost.Run(Number(numbers, 0));
					return string.Empty;
				case "quit":
					Application.Quit();
					return string.Empty;
				default:
					return "unknown command: " + command + "\n" + Help + "\n";
			}
			EngineHost.Run(FramesAfterInput);
			return string.Empty;
		}

		static string Ball(string[] pWords)
		{
			if (pWords.Length > 0 && pWords[0] == "robots")
			{
				string[] names = new string[pWords.Length - 1];
				Array.Copy(pWords, 1, names, 0, names.Length);
				SpheroDevice.SetRobots(names);
			}
			else if (pWords.Length > 0 && pWords[0] == "adapter")
			{
				SpheroDevice.SetAdapterEnabled(pWords.Length < 2 || pWords[1] != "off");
			}
			else
			{
				SpheroDevice.FeedAccelerometer(Number(pWords, 0), Number(pWords, 1));
			}
			EngineHost.Run(FramesAfterInput);
			return string.Empty;
		}

		/// <summary>
		/// Mouse down over the object's collider, held a frame, then up, at the screen point where
		/// the camera that views it shows the collider's centre; a swipe moves pDragX sideways while held.
		/// </summary>
		static string Tap(string pName, float pDragX)
		{
			Collider target = Find(pName);
			if (target == null)
			{
				return "nothing to tap named " + pName + "\n";
			}
			Camera camera = ViewCamera(target.transform);
			if (camera == null)
			{
				return "no camera shows " + pName + "\n";
			}
			Vector3 point = camera.WorldToScreenPoint(target.bounds.center);
			point.z = 0f;
			return Press(point, pDragX);
		}

		/// <summary>
		/// Mouse down at that screen point, held a frame, then up; a swipe moves pDragX sideways while held.
		/// </summary>
		static string Press(Vector3 pPoint, float pDragX)
		{
			// Down on one frame, still held on the next (buttons that act while pressed see it
			// there), up on the third: a quick tap as a finger makes it.
			EngineHost.SetMouse(pPoint, true);
			EngineHost.Step();
			pPoint.x += pDragX;
			EngineHost.SetMouse(pPoint, true);
			EngineHost.Step();
			EngineHost.SetMouse(pPoint, false);
			EngineHost.Run(FramesAfterInput);
			return string.Empty;
		}

		/// <summary>
		/// The first active collider, in tree order, on an object with that name or path end, else on
		/// a button showing that text.
		/// </summary>
		static Collider Find(string pName)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject root in EngineHost.RootObjects())
			{
				if (root.activeSelf)
				{
					colliders.AddRange(root.GetComponentsInChildren<Collider>());
				}
			}
			foreach (Collider collider in colliders)
			{
				string path = collider.name;
				for (Transform parent = collider.transform.parent; parent != null; parent = parent.parent)
				{
					path = parent.name + "/" + path;
				}
				if (collider.enabled && (path == pName || path.EndsWith("/" + pName, StringComparison.Ordinal)))
				{
					return collider;
				}
			}
			foreach (Collider collider in colliders)
			{
				foreach (Transform part in collider.GetComponentsInChildren<Transform>())
				{
					if (collider.enabled && string.Equals(Show.Written(part.gameObject), pName, StringComparison.OrdinalIgnoreCase))
					{
						return collider;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// As the game's buttons pick theirs: the button's own view camera, else a camera above it,
		/// else "Hud Camera", else Camera.main.
		/// </summary>
		static Camera ViewCamera(Transform pObject)
		{
			SimpleButton button = pObject.GetComponent<SimpleButton>();
			if (button != null && button.viewCamera != null)
			{
				return button.viewCamera;
			}
			ToggleButton toggle = pObject.GetComponent<ToggleButton>();
			if (toggle != null && toggle.viewCamera != null)
			{
				return toggle.viewCamera;
			}
			for (Transform parent = pObject; parent != null; parent = parent.parent)
			{
				if (parent.GetComponent<Camera>() != null)
				{
					return parent.GetComponent<Camera>();
				}
			}
			GameObject hudCamera = GameObject.Find("Hud Camera");
			return hudCamera != null && hudCamera.GetComponent<Camera>() != null ? hudCamera.GetComponent<Camera>() : Camera.main;
		}

		static float Number(string[] pWords, int pIndex)
		{
			float value;
			return pWords.Length > pIndex && float.TryParse(pWords[pIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}
	}
}
