/*
 * Runs delays and waits as coroutines on one TimerSurrogate MonoBehaviour, fetched from
 * GameObjectManager on each use, and forwards Unity's pause, resume and quit messages to delegates
 * stored on it. Each Async returned here is completed from inside its coroutine.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Quaravel
{

public static class Timer
{
	#region Private members

	private static TimerSurrogate GetSurrogate()
	{
		return GameObjectManager.Get<TimerSurrogate>();
	}

	#endregion

#region Public members

	public static Action ApplicationPaused
	{
		get { return GetSurrogate().ApplicationPaused; }
		set { GetSurrogate().ApplicationPaused = value; }
	}

	public static Action ApplicationUnpaused
	{
		get { return GetSurrogate().ApplicationUnpaused; }
		set { GetSurrogate().ApplicationUnpaused= value; }
	}

	public static Action ApplicationQuit
	{
		get { return GetSurrogate().ApplicationQuit; }
		set { GetSurrogate().ApplicationQuit = value; }
	}

	/// <summary>
	/// With a null action no coroutine starts, and the returned operation is never completed by
	/// this method.
	/// </summary>
	public static Async Delay(float pDelaySeconds, Action pAction)
	{
		Async operation = new Async();
		if (pAction != null)
		{
			GetSurrogate().StartCoroutine(DelayCoroutine(pAction, operation, pDelaySeconds));
		};

		return operation;
	}

	/// <summary>
	/// Completes with the function's value once the delay has passed.
	/// </summary>
	public static Async<T> Delay<T>(float pDelaySeconds, Func<T> pFunction)
	{
		Async<T> operation = new Async<T>();
		// The function runs inside the delayed action, so its value is computed after the wait,
		// not when Delay is called.
		Delay(pDelaySeconds, delegate { operation.Complete(pFunction()); });
		return operation;
	}

	private static IEnumerator DelayCoroutine(Action pAction, Async pAsync, float pDelay)
	{
		yield return new WaitForSeconds(pDelay);
		pAction();
		pAsync.Complete();
	}

	/// <summary>
	/// Suspends coroutint to wait on an asynch AsynchOperation
	/// </summary>
	/// <param name="pOperation">An operation, typically a WWW download</param>
	public static Async<T> WaitFor<T>(T pOperation) where T:class
	{
		Async<T> operation = new Async<T>();
		GetSurrogate().StartCoroutine(WaitForCoroutine<T>(pOperation, operation));
		return operation;
	}

	private static IEnumerator WaitForCoroutine<T>(T pOperation, Async<T> pAsync) where T:class
	{
		// For a yield instruction such as a WWW download, Unity resumes this coroutine once it is
		// done; the same object is then handed to the Async.
		yield return pOperation;
		pAsync.Complete(pOperation);
	}
	#endregion
}

internal class TimerSurrogate : MonoBehaviour
{
	/// <summary>
	/// Assigning through Timer's setters replaces the whole delegate; use += to add a handler
	/// alongside existing ones.
	/// </summary>
	public Action ApplicationPaused;
	public Action ApplicationUnpaused;
	public Action ApplicationQuit;

	void OnApplicationQuit()
	{
		if (ApplicationQuit != null)
		{
			ApplicationQuit();
		}
	}

	void OnApplicationPause(bool pOnPause)
	{
		if (pOnPause)
		{
			if (ApplicationPaused != null)
			{
				ApplicationPaused();
			}
		}
		else
		{
			if (ApplicationUnpaused != null)
			{
				ApplicationUnpaused();
			}
		}
	}
}
}
