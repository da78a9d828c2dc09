using UnityEngine;

public static class MonoBehaviourExtensions 
{
	/// <summary>
	/// Keeps one InvokeRealtimeBehaviour per target and message. Calling again with the same pair
	/// restarts the delay instead of adding a second call.
	/// </summary>
	public static void InvokeRealtime(this MonoBehaviour pMonoBehaviour, string pMessage, float pSeconds)
	{
		if (pMonoBehaviour == null)
		{
			throw new System.ArgumentNullException("pMonoBehaviour");
		}
		if (pMessage == null)
		{
			throw new System.ArgumentNullException("pMessage");
		}
		
		InvokeRealtimeBehaviour lIRB = GetOrCreateBehaviour(pMonoBehaviour, pMessage);
		lIRB.InvokeRealtime(pMonoBehaviour, pMessage, pSeconds);
	}
	
	/// <summary>
	/// Cancels the invoke realtime.
	/// </summary>
	/// <param name='pMonoBehaviour'>
	/// P mono behaviour.
	/// </param>
	/// <param name='pMessage'>
	/// P message.
	/// </param>
	public static void CancelInvokeRealtime(this MonoBehaviour pMonoBehaviour, string pMessage)
	{
		if (pMonoBehaviour == null)
		{
			throw new System.ArgumentNullException("pMonoBehaviour");
		}
		if (pMessage == null)
		{
			throw new System.ArgumentNullException("pMessage");
		}
		
		// Cancelling when no call is pending does nothing.
		InvokeRealtimeBehaviour lIRB = GetBehaviour(pMonoBehaviour, pMessage);
		
		if(lIRB != null)
			lIRB.CancelInvokeRealtime();
	}
	
	/// <summary>
	/// Gets the or create behaviour.
	/// </summary>
	/// <returns>
	/// The or create behaviour.
	/// </returns>
	/// <param name='pMonoBehaviour'>
	/// P mono behaviour.
	/// </param>
	/// <param name='pMessage'>
	/// P message.
	/// </param>
	private static InvokeRealtimeBehaviour GetOrCreateBehaviour(MonoBehaviour pMonoBehaviour, string pMessage)
	{
		//Get an exsiting behavier instance
		InvokeRealtimeBehaviour[] lBehaviours = pMonoBehaviour.gameObject.GetComponents<InvokeRealtimeBehaviour>();
		foreach (InvokeRealtimeBehaviour lIRB in lBehaviours) {
			// TargetScript is set only by InvokeRealtime and cleared on dispose, so a component
			// that has fired or been cancelled never matches.
			if(lIRB.Message == pMessage && lIRB.TargetScript == pMonoBehaviour)
				return lIRB;
		}
		
		//Create a new one
		InvokeRealtimeBehaviour lNewIRB = pMonoBehaviour.gameObject.AddComponent<InvokeRealtimeBehaviour>();
		// TargetScript is filled in by the InvokeRealtime call that follows.
		lNewIRB.Message = pMessage;
		
		return lNewIRB;
	}
	
	private static InvokeRealtimeBehaviour GetBehaviour(MonoBehaviour pMonoBehaviour, string pMessage)
	{
		//Get an exsiting behavier instance
		InvokeRealtimeBehaviour[] lBehaviours = pMonoBehaviour.GetComponents<InvokeRealtimeBehaviour>();
		foreach (InvokeRealtimeBehaviour lIRB in lBehaviours) {
			if(lIRB.Message == pMessage && lIRB.TargetScript == pMonoBehaviour)
				return lIRB;
		}
		
		return null;
	}
}
