using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a message to a target after a delay in real time, so it still fires while Time.timeScale
/// is 0. The component removes itself after firing or cancelling.
/// </summary>
public class InvokeRealtimeBehaviour : MonoBehaviour
{
	public string Message;
	public MonoBehaviour TargetScript;

	public void InvokeRealtime(MonoBehaviour pTargetScript, string pMessage, float pSeconds)
	{
		Message = pMessage;
		TargetScript = pTargetScript;
		
		StopCoroutine("InvokeCoroutine");
		StartCoroutine("InvokeCoroutine", pSeconds);
	}

	//Invoke message coroutine - if object is disabled then invoke will be blocked
	private IEnumerator InvokeCoroutine(float pSeconds)
	{
		// If realtime is 12.0 and pSeconds is 0.5, the message goes on the first frame at or after
		// 12.5. With pSeconds of 0 or less, the loop is skipped and the message is sent straight
		// away.
		float timeToCall = Time.realtimeSinceStartup + pSeconds;
		
		while (timeToCall > Time.realtimeSinceStartup)
			yield return 0;
		
		// A target destroyed during the wait is skipped, but the component is still removed.
		if (TargetScript != null)
			TargetScript.SendMessage(Message);

		// Clearing TargetScript stops lookups from matching this instance during the frame before
		// Destroy takes effect.
		Dispose();
	}

	/// <summary>
	/// Cancels the invoke realtime.
	/// </summary>
	public void CancelInvokeRealtime()
	{
		StopCoroutine("InvokeCoroutine");
		Dispose();
	}

	private void Dispose()
	{
		TargetScript = null;
		Destroy(this);
	}
}
