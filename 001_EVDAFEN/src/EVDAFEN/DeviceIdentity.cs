using UnityEngine;
using utils;

namespace EVDAFEN
{
	/// <summary>
	/// Class used to return device identity.
	/// </summary>
	public static class DeviceIdentity
	{
		/// <summary>
		/// Null means not fetched yet. Empty means fetched but unavailable, so a failed lookup is
		/// never retried.
		/// </summary>
		private static string _macAddress = null;
		private static string _imei = null;
		private static string _androidId = null;

		private static AndroidJavaObject _currentActivity;

		/// <summary>
		/// Get the Unique Unity ID.
		/// </summary>
		public static string UniqueIdentifier
		{
			get
			{
				// The ID is made once and kept in PlayerPrefs. Later reads return the stored value
				// until the prefs are cleared.
				if (PlayerPrefs.HasKey("UniqueDeviceIdentifier"))
					return PlayerPrefs.GetString("UniqueDeviceIdentifier");

				// The first digit comes from 1 + Random.value * 9, so the ID never starts with 0.
				// For example, 0.42 gives (int)4.78, which is 4, followed by eight digits of
				// (int)(Random.value * 10).
				string lRetVal = ((int)(Random.value * 9 + 1)).ToString();
				for (int i = 0; i < 8; i++)
					lRetVal += ((int)(Random.value * 10)).ToString();

				PlayerPrefs.SetString("UniqueDeviceIdentifier", lRetVal);

				return lRetVal;
			}
		}

		/// <summary>
		/// Returns device MAC Address.
		/// </summary>
		public static string MACAddress
		{
			get
			{
				if (_macAddress == null)
				{
					// Set to empty before the Java call, so an exception leaves an empty value and
					// the device is not queried again.
					_macAddress = string.Empty;

					try
					{
						using (AndroidJavaObject service = GetAndroidService("wifi"))
						{
							if (service != null)
								_macAddress = service.Call<AndroidJavaObject>("getConnectionInfo").Call<string>("getMacAddress");
						}
					}
					catch (System.Exception e)
					{
						Debug.LogError("Failed to fetch MAC address: " + e.Message);
					}
				}

				// The Java call can return null. Callers always get a non-null string.
				if (_macAddress == null) _macAddress = string.Empty;

				return _macAddress;
			}
		}

		/// <summary>
		/// Returns device IMEI. Requires permission in AndroidManifest: "READ_PHONE_STATE"
		/// </summary>
		public static string IMEI
		{
			get
			{
				if (_imei == null)
				{
					// Same pattern as the MAC address: empty first, so a failure is cached as
					// empty.
					_imei = string.Empty;

					try
					{
						using (AndroidJavaObject service = GetAndroidService("phone"))
						{
							if (service != null)
								_imei = service.Call<string>("getDeviceId");
						}
					}
					catch (System.Exception e)
					{
						Debug.LogError("Failed to fetch IMEI: " + e.Message);
					}
				}

				if (_imei == null) _imei = string.Empty;

				return _imei;
			}
		}

		/// <summary>
		/// Returns device AndroidId. 
		/// A 64-bit number (expressed as a hexadecimal string), unique to each combination of app-signing key, 
		/// user, and device. Values of ANDROID_ID are scoped by signing key and user.
		/// The value may change if a factory reset is performed on the device. 
		/// Instant apps preserve the same ID when the user transitions from instant to installed application.
		/// </summary>
		public static string AndroidId
		{
			get
			{
				if (_androidId == null)
				{
					_androidId = string.Empty;

					try
					{
						using (AndroidJavaClass settingsSecure = new AndroidJavaClass("android.provider.Settings$Secure"))
						{
							AndroidJavaObject context = GetAndroidContext();

							// Reads Settings.Secure.getString(contentResolver, ANDROID_ID).
							// Without an activity the value stays empty.
							if (context != null && settingsSecure != null)
								_androidId = settingsSecure.CallStatic<string>("getString", context.Call<AndroidJavaObject>("getContentResolver"), settingsSecure.GetStatic<string>("ANDROID_ID"));
						}
					}
					catch (System.Exception e)
					{
						Debug.LogError("Failed to fetch Android ID: " + e.Message);
					}
				}

				if (_androidId == null) _androidId = string.Empty;

				return _androidId;
			}
		}

		private static AndroidJavaObject GetAndroidContext()
		{
			// The editor has no Android activity. Every identifier except UniqueIdentifier stays
			// empty there.
			if (Application.isEditor) return null;

			// The activity is looked up once and cached for all later service calls.
			if (_currentActivity == null)
			{
				AndroidJavaClass lPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				if (lPlayerClass != null)
					_currentActivity = lPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
				else
					return _currentActivity;
			}

			return _currentActivity;
		}

		/// <summary>
		/// Returns null in the editor or without an activity. Otherwise it returns
		/// Context.getSystemService for the given name, such as "wifi" or "phone".
		/// </summary>
		private static AndroidJavaObject GetAndroidService(string pId)
		{
			if (Application.isEditor) return null;

			AndroidJavaObject lContextObject = GetAndroidContext();

			if (lContextObject != null)
				return lContextObject.Call<AndroidJavaObject>("getSystemService", pId);
			else
				return null;
		}
	}
}
