/*
 * Abstract base whose RegisterServices hook does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace EVDAFEN
{
	internal abstract class BaseSystemConfiguration
	{
		public virtual void RegisterServices()
		{
		}
	}
}
