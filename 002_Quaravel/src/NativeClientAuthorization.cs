using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Authorization through the native Quaravel client app on a device. That client and its
	/// plugin are not part of this build, so every attempt fails at once with an error message
	/// saying so, and the app store and client cannot be opened.
	/// </summary>
	internal abstract class NativeClientAuthorization : IAuthorizationService
	{
		private const string NoClientMessage = "The native Quaravel client is not available in this build";

		public bool IsClientInstalled
		{
			get { return false; }
		}

		public void OpenAppStore()
		{
			Debug.LogWarning( NoClientMessage );
		}

		public void OpenQuaravel()
		{
			Debug.LogWarning( NoClientMessage );
		}

		public Async Authorize()
		{
			return Authorize( AuthorizeOptions.Default );
		}

		public Async Authorize( AuthorizeOptions pOptions )
		{
			Debug.LogWarning( NoClientMessage );
			return Async.MakePrecompleted();
		}

		public bool WasCancelledByUser()
		{
			return false;
		}

		public string ErrorMessage
		{
			get { return NoClientMessage; }
		}

		public AccessToken AccessToken
		{
			get { return AccessToken.EmptyToken; }
		}

		public float AuthorizationTimeout
		{
			get { return 0.0f; }
		}

		/// <summary>
		/// Releases the native side before the host changes; there is none here.
		/// </summary>
		internal void ClearForHostSwitch()
		{
		}
	}

	/// <summary>
	/// Android: would talk to the client app through a Java connector, which is not here (null).
	/// </summary>
	internal class AndroidAuthorization : NativeClientAuthorization
	{
		public AndroidAuthorization( string clientId, HostConfiguration authHost )
		{
		}

		internal object AndroidJavaConnector
		{
			get { return null; }
		}
	}

	/// <summary>
	/// iPhone: would switch to the client app and back through the URL scheme suffix.
	/// </summary>
	internal class IPhoneAuthorization : NativeClientAuthorization
	{
		public IPhoneAuthorization( HostConfiguration authHost, string clientId, string urlSuffix )
		{
		}
	}
}
