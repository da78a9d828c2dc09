/*
 * Keeps the remote transport, host configuration and client id given at construction, for use by
 * payment operations.
 */
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
	public class RemotePaymentBackend : IPaymentBackend
	{
		private IRemote _remote;
		private HostConfiguration _hostConfig;
		private string _clientId;


		public RemotePaymentBackend(IRemote pRemote, HostConfiguration pConfiguration, string pClientId)
		{
			_remote = pRemote;
			_hostConfig = pConfiguration;
			_clientId = pClientId;
		}
		
	}
}
