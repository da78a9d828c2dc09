using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Manages a single GameObject and its associated components.
	/// This is neccessary because iOS games call the Connect library from
	/// a separate C++ binder, which doesn't have access to Unity's
	/// native UI thread. Hence we can't provide our own classes that
	/// inherit from something like MonoBehaviour. Instead, we attach our
	/// own internal MonoBehaviour hooks to a single GameObject, and let
	/// that GameObject handle iOS ⇒ Unity communication via its own component.
	/// </summary>
	internal static class GameObjectManager
	{
		private static GameObject _gameObject;

		/// <summary>
		/// Retrieve the GameObject without requiring a specific Component.
		/// </summary>
		/// <returns>Our game object</returns>
		private static GameObject GetGameObject()
		{
			// Unity's overloaded == also treats a destroyed object as null, so a destroyed holder
			// is replaced by a new one.
			if ( _gameObject == null )
			{
				// Created on first request. DontDestroyOnLoad keeps it and its components alive
				// across scene loads.
				_gameObject = new GameObject( "_SoldeNo" );
				GameObject.DontDestroyOnLoad( _gameObject );
			}

			return _gameObject;
		}

		/// <summary>
		/// Retrieve a component attached to our GameObject.
		/// </summary>
		/// <typeparam name="TComponent">The component class</typeparam>
		/// <returns>The attached component instance</returns>
		public static TComponent Get<TComponent>() where TComponent : Component
		{
			var gameObject = GetGameObject();
			var component = gameObject.GetComponent<TComponent>();

			// At most one component per type is added; later calls return that same instance.
			if ( component == null )
			{
				component = gameObject.AddComponent<TComponent>();
			}

			return component;
		}
	}
}
