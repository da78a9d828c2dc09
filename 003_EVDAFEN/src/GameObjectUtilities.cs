using UnityEngine;

namespace EVDAFEN
{
public static class GameObjectUtilities {

	/**
	 * Instantiates a copy of a game object and returns its TComponent.  If
	 * the copy has no such component, the copy is destroyed and null is
	 * returned.
	 */
	public static TComponent InstantiateAndGetComponent<TComponent>(this GameObject pPrefab)
		where TComponent : Component
	{
		// Returns the copy's component, or null after destroying a copy that lacks TComponent, so
		// no stray object is left in the scene.
		GameObject gObj = (GameObject)GameObject.Instantiate(pPrefab);
		if (gObj == null) {
			return null;
		}

		TComponent comp = gObj.GetComponent<TComponent>();
		if (comp == null) {
			GameObject.Destroy(gObj);
			return null;
		}
		return comp;
	}

	/**
	 * Instantiates a copy of a component's object and returns the copy's
	 * component.
	 */
	public static T Instantiate<T> (this T pPrefabComponent) where T : Component
	{
		return (T)GameObject.Instantiate(pPrefabComponent);
	}

	/**
	 * Same, at the given position and orientation.
	 */
	public static T Instantiate<T> (this T pPrefabComponent, Vector3 pPos, Quaternion pOrient) where T : Component
	{
		return (T)GameObject.Instantiate(pPrefabComponent, pPos, pOrient);
	}

	/**
	 * Recursively set game object's layers
	 */
	public static void SetLayerRecursively(this GameObject pObject, int pLayer) {
		pObject.layer = pLayer;
		// Enumerating a Transform yields its direct children; the recursion covers deeper levels.
		foreach (Transform child in pObject.transform) {
			SetLayerRecursively(child.gameObject, pLayer);
		}
	}

	/**
	 * Recursively enable or disable the renderers of a game object.
	 */
	public static void SetVisibleRecursively(this GameObject pRoot, bool pVisible) {
		if (pRoot == null) {
			return;
		}
		SetVisibleRecursively(pRoot.transform, pVisible);
	}

	public static void SetVisibleRecursively(this Transform pRoot, bool pVisible) {
		if (pRoot == null) {
			return;
		}
		Renderer rendererRoot = pRoot.GetComponent<Renderer>();
		if (rendererRoot != null) {
			rendererRoot.enabled = pVisible;
		}


		// Recursion continues below nodes with no Renderer, so children are still reached.
		foreach (Transform child in pRoot) {
			SetVisibleRecursively(child, pVisible);
		}
	}

	/**
	 * Recursively set game object's material render queue.
	 */
	public static void SetRenderQueueRecursively(this GameObject pObject, int pRenderQueue) {
		// Accessing .material instantiates a per-object material copy, so each renderer gets its
		// own queue value without touching the shared asset.
		Renderer renderer = pObject.renderer;
		if (renderer != null && renderer.material != null) {
			renderer.material.renderQueue = pRenderQueue;
		}
		foreach (Transform child in pObject.transform) {
			SetRenderQueueRecursively(child.gameObject, pRenderQueue);
		}
	}
}

}
