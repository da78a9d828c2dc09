using System;
using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// A native way of upgrading a simple sign-up user (IOSSimpleSignupUpgrade, AndroidSimpleSignupUpgrade).
	/// </summary>
	internal interface ISimpleSignupUpgrade
	{
	}

	/// <summary>
	/// Android: would run the upgrade through the client app's Java connector, which is not part of
	/// this build, so it holds nothing to release.
	/// </summary>
	internal class AndroidSimpleSignupUpgrade : ISimpleSignupUpgrade
	{
		public AndroidSimpleSignupUpgrade( HostConfiguration pHostConfiguration, object pAndroidJavaConnector )
		{
		}

		internal void Clear()
		{
		}
	}

	/// <summary>
	/// Lives on the SDK's "_SoldeNo" object, where the native iOS plugin sends its messages.
	/// </summary>
	internal class IPhoneMessageHandler : MonoBehaviour
	{
		public event Action<SimpleSignupUpgradeResult> UpgradeResult;
	}
}
