/*
 * Answers user-info, contact and avatar requests for Connect, returning precompleted results from
 * two caches where it can and otherwise fetching through IUserBackend. Most queries answer null at
 * once when Connect is not authorized. User handles made by GetUser call back into GetUserInfo and
 * GetUserAvatar, so all of them share the caches here. Fetched infos are cached under their own
 * UserId with any cached avatar attached, and a newly fetched avatar is pushed into a cached info
 * for that user. Clear drops the local user and both caches and destroys the avatar textures.
 */
using System;
using System.Collections.Generic;

using EVDAFEN.JSON;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quaravel
{
	/// <summary>
	/// Strategy class that handles requests for user information.
	/// Connect dispatches queries to this class, as it will handle
	/// the various caches used.
	///
	/// </summary>
	public class UserManager
	{
        /// <summary>
        /// Cache every user info that we request.
        /// </summary>
        private Cache<UserInfo> _userInfoCache = new Cache<UserInfo>();

        /// <summary>
        /// Cache every (unique) avatar that we request.
        /// </summary>
        private Cache<TextureContainer, string> _avatarCache = new Cache<TextureContainer, string>();

        /// <summary>
        /// Provides an interface to login backend.
        /// </summary>
	    private IUserBackend _userBackend;

        /// <summary>
        /// Target of any queries to local user info.
        /// </summary>
	    private Connect _connect;

        /// <summary>
        /// The local user - if null, it means it hasn't been requested yet.
        /// </summary>
	    private UserInfo _localUser;

	    private ISimpleSignupUpgrade _simpleSignupUpgrade;
		private Marketing.MarketingEventDispatcher _marketingEventDispatcher;

		internal UserManager(Connect pConnect, IUserBackend pUserBackend, ISimpleSignupUpgrade pSimpleSignupUpgrade, Marketing.MarketingEventDispatcher pMarketingDispatcher)
	    {
	        _userBackend = pUserBackend;
	        _connect = pConnect;
	        _simpleSignupUpgrade = pSimpleSignupUpgrade;
			_marketingEventDispatcher = pMarketingDispatcher;
	    }

        /// <summary>
        /// Is there a user currently logged into the Connect SDK?
        /// </summary>
	    private bool IsAuthorized {
	        get
	        {
	            return _connect.IsAuthorized;
	        }
	    }

	    internal bool HasLocalUserInfo
	    {
	        get
	        {
	            return _localUser != null;
	        }
	    }

        /// <summary>
        /// Get the local user's info.
        /// </summary>
        /// <value>The local user's info.</value>
        public Async<User> GetLocalUser()
        {
            // A stored local user is returned even if Connect has since lost authorization, until
            // ClearLocalUser runs.
            if (HasLocalUserInfo)
            {
                return Async.MakePrecompleted<User>(GetUser(_localUser.UserId));
            }
            if (IsAuthorized)
            {
                // The access token string stands in for a user ID here; the backend accepts
                // either.
                return GetUserInfo(_connect.AccessToken.TokenString).
                                    Then<User>(delegate(UserInfo userInfo) {
                    if (userInfo == null)
                    {
                        Debug.LogError("Null user info");
                        return null;
                    }
                    _localUser = userInfo;
                    // Connect switches to the data of this user's GameUniqueIdentifier before the
                    // handle is returned.
                    _connect.SwitchUserData(userInfo.GameUniqueIdentifier);
                    return GetUser(_localUser.UserId);
                });
            }
            else
            {
                return Async<User>.MakePrecompleted(null);
            }
        }

		public Async<List<User>> GetLocalUserContacts()
		{
			if (!IsAuthorized)
			{
				return Async<List<User>>.MakePrecompleted(null);
			}

			return GetUserContacts(_connect.AccessToken.TokenString);
		}

		public Async<List<User>> GetUserContacts(string pUserId)
		{
			if (!IsAuthorized)
			{
				return Async<List<User>>.MakePrecompleted(null);
			}

			return _userBackend.FetchUserContacts(pUserId).Then<List<User>>(delegate(List<UserInfo> pContacts)
			{
				if(pContacts == null) {
					return null;
				}

				var result = new List<User>();
				// Each contact's info is cached under its UserId so later GetUserInfo calls for it
				// need no request; handles keep the backend's order.
				for(int idx = 0; idx < pContacts.Count; ++idx) {
					_userInfoCache.Update(pContacts[idx].UserId, pContacts[idx]);
					result.Add(GetUser(pContacts[idx].UserId));
				}

				return result;
			});
		}

		public User GetUser(string pUserId)
        {
            // Makes a new handle each call; no request is sent and the ID is not checked.
            return new User(this, pUserId);
        }

		internal Async<UserInfo> GetUserInfo(string userId)
		{
		    if (!IsAuthorized)
		    {
		        return Async<UserInfo>.MakePrecompleted(null);
		    }
            UserInfo cachedInfo = _userInfoCache.Get(userId);
		    if (cachedInfo != null)
            {
                // Fills in an avatar that arrived after this info was cached.
                if (cachedInfo.Avatar == null)
                {
                    TextureContainer avatar = _avatarCache.Get(userId);
                    if (avatar != null)
                    {
                        cachedInfo.Avatar = avatar.Texture;
                    }
                }
                return Async<UserInfo>.MakePrecompleted(cachedInfo);
            }

            return _userBackend.FetchUserInformation(userId).Then<UserInfo>(delegate(UserInfo info)
            {
                if (info != null)
                {
                    var avatar = _avatarCache.Get(userId);
                    if (avatar != null)
                    {
                        info.Avatar = avatar.Texture;
                    }
                    // Cached under the UserId from the response, which can differ from the key
                    // asked for, e.g. when a token was passed.
                    _userInfoCache.Update(info.UserId, info);
                }
				return info;
            });
		}

        internal Async<TextureContainer> GetUserAvatar(string pUserId)
        {
            if (!IsAuthorized)
            {
                return Async<TextureContainer>.MakePrecompleted(null);
            }
            TextureContainer cachedAvatar = _avatarCache.Get(pUserId);
            if (cachedAvatar != null)
            {
                return Async<TextureContainer>.MakePrecompleted(cachedAvatar);
            }
            return _userBackend.FetchUserAvatar(pUserId).Then<TextureContainer>(delegate(TextureContainer pAvatar)
            {
                var avatar = pAvatar;
                if (avatar != null)
                {
                    // Checks the cache again: another request for the same user may have finished
                    // while this one was in flight. The later copy's textures are destroyed and
                    // the cached one returned, so one texture set per user stays alive.
                    var cached = _avatarCache.Get(pUserId);
                    if (cached == null)
                    {
                        _avatarCache.Update(pUserId, avatar);
                    }
                    else
                    {
                        pAvatar.DestroyTextures();
                        avatar = cached;
                    }

                    //update the avatar for the user info if necessary
                    var existingInfo = _userInfoCache.Get(pUserId);
                    if (existingInfo != null)
                    {
                        // UpdateUserInfo's own GetUserAvatar call now hits the cache, since the
                        // avatar is stored there by this point.
                        UpdateUserInfo(existingInfo);
                    }
                }
                return avatar;
            });
        }

        internal void UpdateUserInfo(UserInfo info)
        {
            // Fills a missing avatar before re-caching; with an avatar already present the info is
            // cached as is.
            if (info.Avatar == null)
            {
                GetUserAvatar(info.UserId).Wait(delegate(TextureContainer avatar)
                {
                    if (avatar != null)
                    {
                        info.Avatar = avatar.Texture;
                    }
                    // The info is cached even when no avatar could be fetched.
                    _userInfoCache.Update(info.UserId, info);
                });
            }
            else
            {
                _userInfoCache.Update(info.UserId, info);
            }
        }

	    internal void Clear()
	    {
	        // Avatar references on infos are dropped before ClearAvatarCache destroys the
	        // textures, so no cached or local info still points at a destroyed texture.
	        ClearLocalUserCache();
	        ClearLocalUser();
	        ClearAvatarCache();
	    }

        /// <summary>
        /// De-authorizes local user from caches.
        /// </summary>
        internal void ClearLocalUser()
        {
            if (_localUser != null)
            {
                // Textures belong to the avatar cache and are destroyed in ClearAvatarCache, not
                // here.
                _localUser.Avatar = null;
            }
	        _localUser = null;
	    }

        /// <summary>
        /// Clears the cache of user information.
        /// </summary>
        internal void ClearLocalUserCache()
        {
            foreach (var info in _userInfoCache)
            {
                info.Avatar = null;
            }
            _userInfoCache.Clear();
        }

        /// <summary>
        /// Clears the cache of user avatars.
        /// </summary>
        internal void ClearAvatarCache()
        {
            foreach (var avatar in _avatarCache)
            {
                // DestroyTextures runs before the entries are removed, since after Clear the cache
                // no longer lists them.
                avatar.DestroyTextures();
            }
            _avatarCache.Clear();
        }
    }
}
