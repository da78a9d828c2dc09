/*
 * Gives lazy singleton access to ScriptableObject settings types. The first read of Instance loads
 * the redirector asset from Resources and takes its RedirectedObject if that object is a T.
 * Otherwise it creates a blank in-memory T, and later reads return the same object.
 */
using UnityEngine;

namespace EVDAFEN
{
	public abstract class CustomBuildVariables<T> : ScriptableObject where T : CustomBuildVariables<T>, new()
	{
		private static T _instance;

		protected CustomBuildVariables() {}

		public static T Instance
		{
			get
			{
				if (object.ReferenceEquals(_instance, null)) {
					var res = Resources.Load(CustomBuildVariablesRedirector.ResourcePath, typeof(CustomBuildVariablesRedirector)) as CustomBuildVariablesRedirector;
					if (res != null) {
						// The "as T" cast gives null when the redirected object is of another
						// settings type, which falls through to CreateInstance.
						_instance = res.RedirectedObject as T;
					}
					if (_instance == null) {
						_instance = CreateInstance<T>();
					}
				}
				return _instance;
			}
		}
	}
	
	public class CustomBuildVariablesRedirector : ScriptableObject
	{
		/// <summary>
		/// A path relative to a Resources folder, for Resources.Load; AssetPath is the same asset
		/// under Assets/Resources with the .asset extension.
		/// </summary>
		public static string ResourcePath = "uFuga2/ActiveBuildVariables";
		public static string AssetPath = "Assets/Resources/" + ResourcePath + ".asset";
		public ScriptableObject RedirectedObject;
	}
}
