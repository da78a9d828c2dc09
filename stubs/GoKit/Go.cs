// Stands in for GoKit's Go: starts tweens on transforms and runs them every frame in scaled time, on a
// hidden runner object kept across scenes. A tween whose target is destroyed is dropped.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go _runner;
	private static readonly List<GoTween> _tweens = new List<GoTween>();

	public static void to(Transform pTarget, float pDuration, GoTweenConfig pConfig)
	{
		_tweens.Add(new GoTween(pTarget, pDuration, pConfig));
		if (_runner == null)
		{
			GameObject runnerObject = new GameObject("GoKit");
			runnerObject.hideFlags = HideFlags.HideInHierarchy;
			DontDestroyOnLoad(runnerObject);
			_runner = runnerObject.AddComponent<Go>();
		}
	}

	/// <summary>
	/// Stops the target's tweens where they are, without completing them.
	/// </summary>
	public static void killAllTweensWithTarget(Transform pTarget)
	{
		_tweens.RemoveAll(tween => tween.Target == pTarget);
	}

	private void Update()
	{
		// Tweens started by a completion handler begin next frame; tweens killed by one stop now.
		foreach (GoTween tween in _tweens.ToArray())
		{
			if (_tweens.Contains(tween) && tween.Advance(Time.deltaTime))
			{
				_tweens.Remove(tween);
			}
		}
	}
}
