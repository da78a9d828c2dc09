using System.Collections.Generic;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
/// <summary>
/// Interface allowing Connect to fetch user information and not know about the details of
/// how the user information is fetched from the backend.
/// </summary>
public interface IUserBackend
{
	/// <summary>
	/// Fetches the user information.
	/// </summary>
	/// <returns>
	/// An async operation that will be called with a UserInfo. </returns>
	/// <param name="userIdOrToken">
	/// The ID or token of the user to fetch. </param>
	Async<UserInfo> FetchUserInformation (string userIdOrToken);

	/// <summary>
	/// Fetches the user contacts.
	/// </summary>
	/// <returns>
	/// An async operation. </returns>
	/// <param name="pUserIdOrToken">
	/// The ID or token of the user whose contacts should be fetched.
	/// </param>
	Async<List<UserInfo>> FetchUserContacts (string pUserIdOrToken);

	/// <summary>
	/// Fetches the user avatar, given the user ID.
	/// </summary>
	Async<TextureContainer> FetchUserAvatar (string userId);
}
}
