// Part of the plugin stand-ins (billing, ads): the native plugins call back into Unity on a later
// frame, so their stand-ins post their events here, and a kept GameObject's Update raises them.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	private static PluginCallbacks _instance;
	private static List<Action> _pending = new List<Action>();

	public static void Post(Action pRaise)
	{
		if (_instance == null)
		{
			var go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<PluginCallbacks>();
		}
		_pending.Add(pRaise);
	}

	void Update()
	{
		var raising = new List<Action>(_pending);
		_pending.Clear();
		foreach (var raise in raising)
		{
			raise();
		}
	}
}
