/*
 * User is a lightweight handle holding only an ID and the UserManager, and forwards info and
 * avatar requests to it, so several handles for one ID share that manager's caches. UserInfo is
 * built from a backend JSON object, filling defaults for missing fields and deriving reputation
 * level and progress from one float. Its avatar is kept as a TextureContainer that UserManager
 * fills and clears.
 */
using System;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
    /// <summary>
    /// This class represents users of the app.
    /// It will be a logged in user of the app, or other Quaravel users.
    /// Clients can query information about the user.
    ///
    /// Only a small amount of information is available directly -
    /// most information is stored on the servers. Clients can query the
    /// backend for more user information.
    /// </summary>
	public class User
	{
	    private UserManager _userManager;
	    private string _userId;

		/// <summary>
		/// The manager is needed for every lookup; the ID is stored as given, unchecked.
		/// </summary>
		internal User(UserManager pUserManager, string pUserId)
		{
		    _userManager = pUserManager;
		    _userId = pUserId;
		}

		public Async<UserInfo> GetUserInfo()
		{
		    return _userManager.GetUserInfo(_userId);
		}

		public Async<TextureContainer> GetAvatar()
		{
		    return _userManager.GetUserAvatar(_userId);
		}

		public override string ToString()
		{
		   return String.Format("[UserId: {0}]", _userId);
		}
	}

	public enum UserAccountType
	{
		Unverified,
		Verified
	}

	public class UserInfo
	{
		private float _reputation = 0;
		private string _gameUniqueIdentifier;
	    private DateTime? _firstConnectedUTC;
	    private DateTime? _lastConnectedUTC;
		private TextureContainer _avatar;
        private UserAccountType _accountType;

		public UserInfo(JValue userData)
		{
			// A missing id becomes -1, which the check at the end turns into a null UserId with an
			// error logged.
			long userId = userData["id"].LongValue ?? -1;
			UserId = userId.ToString();
			Nickname = userData["nickname"].StringValue;
		    GameUniqueIdentifier = userData["hash"].StringValue ?? string.Empty;
			_reputation = userData["repLevel"].FloatValue ?? 0f;
			long firstConnected = userData["first_connection"].LongValue ?? -1;
			long lastConnected = userData["last_connection"].LongValue ?? -1;

            // -1 marks an absent timestamp, leaving the nullable date null.
            if (firstConnected != -1)
            {
                _firstConnectedUTC = firstConnected.JavaTimeStampToDateTime();
            }
            if (lastConnected != -1)
            {
                _lastConnectedUTC = lastConnected.JavaTimeStampToDateTime();
            }
            if (userData["account_type"].StringValue != null)
            {
                // Parsing ignores case, e.g. "verified" maps to Verified; a value that names no
                // member makes Enum.Parse throw.
                _accountType = (UserAccountType) System.Enum.Parse(typeof(UserAccountType),
                    userData["account_type"].StringValue, true);
            } else
            {

                Debug.LogError("UserInfo did not contain an account type. Setting to Unverified");
                _accountType = UserAccountType.Unverified;
            }
			if (UserId == "-1")
			{
				UserId = null;
				Debug.LogError("Bad user data");
			}
		}

		public string UserId { get; private set; }
		public string Nickname { get; private set; }

		public string GameUniqueIdentifier
		{
			get
			{
				return _gameUniqueIdentifier;
			}
			private set
			{
				_gameUniqueIdentifier = value;
			}
		}

		public int ReputationLevel
		{
			// E.g. a repLevel of 3.75 gives level 3 and ProgressToNextLevel 0.75.
			get { return (int)Mathf.Floor(_reputation); }
		}

		public float ProgressToNextLevel
		{
			get { return (_reputation - ReputationLevel); }
		}

		[Obsolete("Use User.GetAvatar()")]
		public Texture2D Avatar
		{
			get
			{
				return _avatar == null ? null : _avatar.Texture;
			}
			set
			{
				// A null texture is still wrapped, with 0 by 0 size, so _avatar is never reset to
				// null here.
				int width = 0;
				int height = 0;
				if (value != null)
				{
					width = value.width;
					height = value.height;
				}
				_avatar = new TextureContainer(value, width, height);
			}
		}

        public UserAccountType AccountType { get { return _accountType; } }

		public DateTime? FirstConnectedUTC { get { return _firstConnectedUTC; } }

		public override string ToString()
		{
		   // Nickname comes first, e.g. "[UserInfo: nick (#42), Reputation=3.75,
		   // GameUniqueIdentifier=abc]".
		   return String.Format("[UserInfo: {1} (#{0}), Reputation={2}, GameUniqueIdentifier={3}]",
		       UserId, Nickname, _reputation, GameUniqueIdentifier);
	    }
	}
}
