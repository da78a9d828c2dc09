using UnityEngine;

namespace Quaravel
{
	internal class IOSSimpleSignupUpgrade : ISimpleSignupUpgrade
	{
		/// <summary>
		/// One handler is shared by all instances. Each instance subscribes in Initialize and stays
		/// subscribed until Clear is called.
		/// </summary>
		private static IPhoneMessageHandler _msgHandler;

		private HostConfiguration _hostConfiguration;

		private Async<SimpleSignupUpgradeResult> _resultAsync;

		public IOSSimpleSignupUpgrade( HostConfiguration pHostConfiguration )
		{
			Initialize( pHostConfiguration );
		}

		/// <summary>
		/// Gets the message handler to handle async messages from the native plugin,
		/// Creates a handler if none exists.
		/// </summary>
		private static IPhoneMessageHandler GetMessageHandler()
		{
			if ( _msgHandler == null )
			{
				_msgHandler = GameObjectManager.Get<IPhoneMessageHandler>();
			}

			return _msgHandler;
		}

		/// <summary>
		/// Initialize the instance.
		/// </summary>
		/// <param name="pHostConfiguration">P host configuration.</param>
		private void Initialize( HostConfiguration pHostConfiguration )
		{
			_hostConfiguration = pHostConfiguration;

			IPhoneMessageHandler handler = GetMessageHandler();
			handler.UpgradeResult += OnUpgradeResult;
		}

		internal void Clear()
		{
			if ( _msgHandler != null )
			{
				_msgHandler.UpgradeResult -= OnUpgradeResult;
			}
		}

		private void OnUpgradeResult( SimpleSignupUpgradeResult pResult )
		{
			if ( _resultAsync != null )
			{
				// Cleared before Complete, so a repeated result is ignored and a continuation may
				// set a new pending request.
				var async = _resultAsync;
				_resultAsync = null;

				async.Complete( pResult );
			}
		}
	}
}
