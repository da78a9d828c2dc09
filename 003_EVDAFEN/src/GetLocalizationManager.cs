/*
 * Lazily creates one GameObject named GetLocalization with the GetLocalization component on first
 * access, and caches both. CleanUp destroys it, and Unity's overloaded null check then makes the
 * next access create it again.
 */
using System;
using UnityEngine;

namespace EVDAFEN
{
	public class GetLocalizationManager
	{
		static GameObject _getLocalizationGameObject;
		static GetLocalization _getLocalization;
		
		public static GetLocalization GetLocalization
		{
			get {
				if(_getLocalizationGameObject == null)
				{
					_getLocalizationGameObject = new GameObject("GetLocalization");
					_getLocalization = _getLocalizationGameObject.AddComponent<GetLocalization>();
				}
				
				return _getLocalization;
			}
		}

		public static void CleanUp()
		{
			if(_getLocalizationGameObject != null)
			{
				UnityEngine.Object.DestroyImmediate(_getLocalizationGameObject);
			}
		}
	}
}
