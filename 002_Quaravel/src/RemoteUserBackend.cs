/*
 * Builds subscriber URLs from the host configuration, sends them through IRemote and turns the
 * responses into user info, a contact list or an avatar texture. Failures produce a null result
 * instead of throwing.
 */
using System.Collections.Generic;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
	internal class RemoteUserBackend : IUserBackend
	{
		private IRemote _remote;
		private HostConfiguration _hostConfig;


		public RemoteUserBackend(IRemote pRemote, HostConfiguration pHostConfig)
		{
			_remote = pRemote;
			_hostConfig = pHostConfig;
		}


		public Async<UserInfo> FetchUserInformation(string userIdOrToken)
		{
			var path = string.Format("{0}/{1}", _hostConfig.SubscriberPath, userIdOrToken);

			// Profile and contact requests are authenticated. The avatar request below uses plain
			// Fetch.
			var remoteRequest = _remote.FetchAuthenticated(path);

			return remoteRequest.Then(infoResponse =>
			{
				// A non-success status and a body that is not JSON both produce null.
				if(!infoResponse.IsSuccessful || !infoResponse.IsJson)
				{
					return null;
				}

				return new UserInfo(infoResponse.Payload);
			});
		}


		public Async<List<UserInfo>> FetchUserContacts(string pUserIdOrToken)
		{
			var path = string.Format("{0}/{1}/contacts", _hostConfig.SubscriberPath, pUserIdOrToken);

			var remoteRequest = _remote.FetchAuthenticated(path);

			return remoteRequest.Then(infoResponse =>
			{
				if(!infoResponse.IsSuccessful || !infoResponse.IsJson)
				{
					return null;
				}

				List<UserInfo> infoList = new List<UserInfo>();

				// Expects the payload to be a collection and builds one UserInfo per element, in
				// response order.
				foreach (JValue j in infoResponse.Payload)
				{
					infoList.Add(new UserInfo(j));
				}


				return infoList;
			});
		}


		public Async<TextureContainer> FetchUserAvatar(string userId)
		{
			// Request an 64x64 avatar
			var path = string.Format("{0}/avatar/{1}", _hostConfig.SubscriberPath, userId);

			// The "size" form field selects the avatar size.
			var remoteRequest = _remote.Fetch(path, new Dictionary<string, string>()
			{
				{"size", "64"}
			});

			return remoteRequest.Then(avatarResponse =>
			{
				// A successful response that carries no texture still yields null.
				if(avatarResponse.IsSuccessful && avatarResponse.IsTexture)
				{
					return avatarResponse.TextureContainer;
				}

				return null;
			});
		}
	}
}
