using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What `show` prints: the scene's name (and the time) and the active objects as an indented
	/// tree, each with what a player would see of it: "text", &lt;sprite&gt;, (button) to tap, and
	/// the clip an audio source is playing. Objects that show nothing (no renderer that is on, an
	/// empty text, no collider, no sound) and have nothing under them that does are left out; a
	/// subtree that lies wholly outside every camera's view prints as one "(off screen)" line.
	/// Objects hidden in the hierarchy (the stand-ins' runners) are skipped.
	/// </summary>
	public static class Show
	{
		public static string Screen()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("== " + Application.loadedLevelName + " (" + Time.realtimeSinceStartup.ToString("0.00", CultureInfo.InvariantCulture) + " s) ==");
			List<Camera> cameras = new List<Camera>();
			foreach (GameObject root in EngineHost.RootObjects())
			{
				foreach (Camera camera in root.GetComponentsInChildren<Camera>())
				{
					if (camera.enabled)
					{
						cameras.Add(camera);
					}
				}
			}
			foreach (GameObject root in EngineHost.RootObjects())
			{
				Node(root.transform, 0, cameras, text);
			}
			return text.ToString();
		}

		static void Node(Transform pNode, int pDepth, List<Camera> pCameras, StringBuilder pText)
		{
			GameObject node = pNode.gameObject;
			if (!node.activeSelf || (node.hideFlags & HideFlags.HideInHierarchy) != 0 || !HasContent(pNode))
			{
				return;
			}
			string indent = new string(' ', pDepth * 2);
			if (!OnScreen(pNode, pCameras))
			{
				pText.AppendLine(indent + node.name + " (off screen)");
				return;
			}
			pText.AppendLine(indent + node.name + Describe(node));
			for (int i = 0; i < pNode.childCount; i++)
			{
				Node(pNode.GetChild(i), pDepth + 1, pCameras, pText);
			}
		}

		static string Describe(GameObject pObject)
		{
			StringBuilder text = new StringBuilder();
			Renderer renderer = pObject.GetComponent<Renderer>();
			if (renderer != null && renderer.enabled)
			{
				string shown = Written(pObject);
				if (!string.IsNullOrEmpty(shown))
				{
					text.Append(" \"" + shown.Replace("\n", "\\n") + "\"");
				}
				tk2dBaseSprite sprite = pObject.GetComponent<tk2dBaseSprite>();
				if (sprite != null && sprite.CurrentSpriteName != null)
				{
					text.Append(" <" + sprite.CurrentSpriteName + ">");
				}
			}
			Behaviour button = (Behaviour)pObject.GetComponent<SimpleButton>() ?? pObject.GetComponent<ToggleButton>();
			if (button != null && pObject.GetComponent<Collider>() != null)
			{
				text.Append(button.enabled ? " (button)" : " (button, off)");
			}
			if (pObject.GetComponent<InputBox>() != null)
			{
				text.Append(" (input box)");
			}
			AudioSource audio = pObject.GetComponent<AudioSource>();
			if (audio != null && audio.isPlaying)
			{
				text.Append(" (playing " + audio.clip.name + (audio.loop ? ", looped" : "") + ", volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture) + ")");
			}
			return text.ToString();
		}

		/// <summary>
		/// The text the object shows (DynamicFont, tk2dTextMesh or SysFontText), or null.
		/// </summary>
		public static string Written(GameObject pObject)
		{
			DynamicFont dynamicFont = pObject.GetComponent<DynamicFont>();
			if (dynamicFont != null)
			{
				return dynamicFont.Text;
			}
			tk2dTextMesh textMesh = pObject.GetComponent<tk2dTextMesh>();
			if (textMesh != null)
			{
				return textMesh.text;
			}
			SysFontText sysFont = pObject.GetComponent<SysFontText>();
			return sysFont != null ? sysFont.Text : null;
		}

		/// <summary>
		/// Whether the object shows anything of its own (see Describe).
		/// </summary>
		static bool Shows(GameObject pObject)
		{
			AudioSource audio = pObject.GetComponent<AudioSource>();
			Renderer renderer = pObject.GetComponent<Renderer>();
			string written = Written(pObject);
			bool drawn = renderer != null && renderer.enabled && (written == null || written.Length > 0);
			return drawn || pObject.GetComponent<Collider>() != null || (audio != null && audio.isPlaying);
		}

		static bool HasContent(Transform pNode)
		{
			if (Shows(pNode.gameObject))
			{
				return true;
			}
			for (int i = 0; i < pNode.childCount; i++)
			{
				Transform child = pNode.GetChild(i);
				if (child.gameObject.activeSelf && HasContent(child))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// False when the node or some active object under it is drawn, and all of them lie outside
		/// every camera's view; sounds count as on screen.
		/// </summary>
		static bool OnScreen(Transform pNode, List<Camera> pCameras)
		{
			GameObject node = pNode.gameObject;
			if (node.GetComponent<AudioSource>() != null || node.GetComponent<Camera>() != null || pCameras.Count == 0)
			{
				return true;
			}
			if (node.GetComponent<Renderer>() != null || node.GetComponent<Collider>() != null)
			{
				foreach (Camera camera in pCameras)
				{
					Vector3 view = camera.WorldToViewportPoint(pNode.position);
					if (view.x >= -0.05f && view.x <= 1.05f && view.y >= -0.05f && view.y <= 1.05f && view.z >= camera.nearClipPlane && view.z <= camera.farClipPlane)
					{
						return true;
					}
				}
			}
			for (int i = 0; i < pNode.childCount; i++)
			{
				Transform child = pNode.GetChild(i);
				if (child.gameObject.activeSelf && HasContent(child) && OnScreen(child, pCameras))
				{
					return true;
				}
			}
			return false;
		}
	}
}
