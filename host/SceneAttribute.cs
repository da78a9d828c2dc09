using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Marks a static method without parameters that builds the named scene, as the scene file would
	/// in Unity. Any file of the host may hold builders; the host registers them all at its start. A
	/// method may carry several names; it reads the one being loaded from Application.loadedLevelName.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class SceneAttribute : Attribute
	{
		public SceneAttribute(string pName)
		{
			Name = pName;
		}

		public string Name { get; private set; }

		/// <summary>
		/// Registers every [Scene] method of the assembly with the engine.
		/// </summary>
		public static void RegisterAll(Assembly pAssembly)
		{
			foreach (Type type in pAssembly.GetTypes())
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					foreach (SceneAttribute scene in method.GetCustomAttributes<SceneAttribute>())
					{
						EngineHost.RegisterScene(scene.Name, (Action)Delegate.CreateDelegate(typeof(Action), method));
					}
				}
			}
		}
	}
}
