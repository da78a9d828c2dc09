using UnityEngine;

/// <summary>
/// Utility class extends unity GameObject
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Add a component to specified game object if it doesn't already have it, otherwise return current component T
	/// </summary>
	public static T GetOrAddComponent <T> (this GameObject pGO)
		where T:MonoBehaviour
	{
		// Returns the first existing T, so this call adds a component only when none is present.
		T lComponent = pGO.GetComponent<T>();

		if (lComponent == null)
		{
			lComponent = pGO.AddComponent<T>();
		}

		return lComponent;
	}

	/// <summary>
	/// Add a component to the game object of specified MonoBehaviour <see cref="GameObjectExtensions.GetOrAddComponent<T>(GameObject)"/>
	/// </summary>
	public static T GetOrAddComponent <T> (this MonoBehaviour pMonoBehaviour)
		where T:MonoBehaviour
	{
		// Uses the GameObject overload on the behaviour's own object, so the component is shared
		// with its siblings.
		return GetOrAddComponent<T>(pMonoBehaviour.gameObject);
	}
}
