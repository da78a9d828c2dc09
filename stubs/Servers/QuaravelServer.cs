// Stands in for the Quaravel game server that the Quaravel SDK (002_Quaravel) talks to: token grants,
// message nonces and MACs, subscribers and avatars, leaderboards, achievements. HTTP on loopback;
// users are whoever signs in, and all data lives in memory while the server runs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Servers
{
	/// <summary>
	/// The SDK's endpoints (paths below the host, every request with ?client_id=..., and
	/// access_token=... once signed in):
	/// auth/token (password and refresh_token grants), security (a nonce),
	/// resource/subscriber/{id or token}[/contacts], resource/subscriber/avatar/{id} (a GIF),
	/// v2/resource/leaderboard/{client}[/{board}], v2/resource/achievement/{client}[/{id}],
	/// .../achievement/batch/{client}, .../achievement/flexi/{client}/{id}, .../achievement/desc/{id}.
	/// A signed request carries "X-Quaravel-Mac: {nonce}:{mac}", where the nonce is one this server
	/// issued for the same access token (used once) and mac is the hex HMAC-SHA256, keyed with the
	/// application key, of "{token}\n{nonce}" (GET) or "{token}\n{nonce}\n{body}" (POST). The reply
	/// to a signed request (and to security) carries "X-Quaravel-Mac: {next nonce}:{mac of
	/// token, next nonce, reply body}". Times on the leaderboards are scores: lower is better.
	/// </summary>
	public class QuaravelServer : LoopbackServer
	{
		private const string MacHeader = "X-Quaravel-Mac";
		private const int TokenLifetimeSeconds = 3600;
		private const int DefaultScoreLimit = 50;
		private static readonly string[] ViewTypes = { "alltime", "daily", "weekly", "contacts", "weeklycontacts", "dailycontacts" };

		private class User
		{
			public long Id;
			public string Name;
			public string PasswordHash;
			public string GameUniqueIdentifier;
			public DateTime FirstConnection;
			public DateTime LastConnection;
			public Dictionary<int, int> AchievementLevels = new Dictionary<int, int>();
		}

		private class Grant
		{
			public User User;
			public DateTime ExpiresAt;
		}

		private class Score
		{
			public string Board;
			public User User;
			public int Primary;
			public int Secondary;
			public DateTime At;
		}

		private readonly string _clientId;
		private readonly string _applicationKey;
		private readonly List<User> _users = new List<User>();
		private readonly Dictionary<string, Grant> _accessTokens = new Dictionary<string, Grant>();
		private readonly Dictionary<string, User> _refreshTokens = new Dictionary<string, User>();
		private readonly Dictionary<string, string> _nonces = new Dictionary<string, string>();
		private readonly List<Score> _scores = new List<Score>();

		public QuaravelServer(string pClientId, string pApplicationKey)
		{
			_clientId = pClientId;
			_applicationKey = pApplicationKey;
		}

		/// <summary>
		/// Client id and key from the game's SoldeNoSettings.json (ApplicationIdentifier, ApplicationKey).
		/// </summary>
		public static QuaravelServer FromSettingsFile(string pPath)
		{
			JsonNode settings = JsonNode.Parse(File.ReadAllText(pPath));
			return new QuaravelServer((string)settings["ApplicationIdentifier"], (string)settings["ApplicationKey"]);
		}

		protected override void ReplyFailure(HttpListenerContext pContext, Exception pException)
		{
			Log("500 " + pContext.Request.Url.AbsolutePath + ": " + pException.Message);
			Reply(pContext, 500, Error("server_error", pException.Message), null);
		}

		protected override void Handle(HttpListenerContext pContext)
		{
			HttpListenerRequest request = pContext.Request;
			string path = request.Url.AbsolutePath.Trim('/');
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			bool isPost = request.HttpMethod == "POST";
			NameValueCollection query = request.QueryString;

			if (path == "auth/token")
			{
				GrantToken(pContext, isPost ? HttpUtility.ParseQueryString(body) : query);
				return;
			}
			if (query["client_id"] != _clientId)
			{
				Refuse(pContext, 401, "invalid_client", "unknown client id");
				return;
			}

			string token = query["access_token"] ?? string.Empty;
			if (path == "security")
			{
				Reply(pContext, 200, "{}", token);
				return;
			}

			string[] parts = path.Split('/');
			if (path.StartsWith("resource/subscriber/avatar/") && parts.Length == 4)
			{
				Avatar(pContext, parts[3], query["size"]);
				return;
			}

			// A signed request is checked here; where a request must be signed, an unsigned one is refused below.
			Grant grant;
			_accessTokens.TryGetValue(token, out grant);
			if (grant != null && grant.ExpiresAt <= DateTime.UtcNow)
			{
				grant = null;
			}
			string mac = request.Headers[MacHeader];
			if (mac != null && (grant == null || !CheckMac(mac, token, isPost ? body : null)))
			{
				Refuse(pContext, 401, "invalid_mac", "message authentication failed");
				return;
			}
			User user = mac == null ? null : grant.User;
			string signFor = mac == null ? null : token;

			if (path.StartsWith("resource/subscriber/") && (parts.Length == 3 || (parts.Length == 4 && parts[3] == "contacts")) && !isPost)
			{
				if (RequireSigned(pContext, user))
				{
					Subscriber(pContext, parts[2], parts.Length == 4, signFor);
				}
			}
			else if (path.StartsWith("v2/resource/achievement/") && parts.Length >= 4)
			{
				if (RequireSigned(pContext, user))
				{
					Achievements(pContext, parts, isPost, body, user, signFor);
				}
			}
			else if (path.StartsWith("v2/resource/leaderboard/") && parts.Length >= 4 && parts[3] == _clientId)
			{
				Leaderboards(pContext, string.Join("/", parts.Skip(4)), isPost, body, query, grant == null ? null : grant.User, user, signFor);
			}
			else
			{
				Refuse(pContext, 404, "not_found", path);
			}
		}

		#region Tokens and message authentication

		private void GrantToken(HttpListenerContext pContext, NameValueCollection pForm)
		{
			if (pForm["client_id"] != _clientId)
			{
				Refuse(pContext, 401, "invalid_client", "unknown client id");
				return;
			}

			User user;
			switch (pForm["grant_type"])
			{
				case "password":
					string name = pForm["username"];
					string passwordHash = pForm["password"];
					if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(passwordHash))
					{
						Refuse(pContext, 400, "invalid_request", "user name and password hash are required");
						return;
					}
					user = _users.Find(x => x.Name == name);
					if (user == null)
					{
						user = new User
						{
							Id = _users.Count + 1,
							Name = name,
							PasswordHash = passwordHash,
							GameUniqueIdentifier = RandomHex(16),
							FirstConnection = DateTime.UtcNow
						};
						_users.Add(user);
					}
					else if (user.PasswordHash != passwordHash)
					{
						Refuse(pContext, 401, "invalid_grant", "wrong password for " + name);
						return;
					}
					break;
				case "refresh_token":
					string refreshToken = pForm["refresh_token"] ?? string.Empty;
					if (!_refreshTokens.TryGetValue(refreshToken, out user))
					{
						Refuse(pContext, 401, "invalid_grant", "unknown refresh token");
						return;
					}
					_refreshTokens.Remove(refreshToken);
					break;
				default:
					Refuse(pContext, 400, "unsupported_grant_type", pForm["grant_type"]);
					return;
			}

			string accessToken = RandomHex(16);
			string newRefreshToken = RandomHex(16);
			_accessTokens[accessToken] = new Grant { User = user, ExpiresAt = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds) };
			_refreshTokens[newRefreshToken] = user;
			user.LastConnection = DateTime.UtcNow;
			JsonObject reply = new JsonObject
			{
				["access_token"] = accessToken,
				["token_type"] = "bearer",
				["expires_in"] = TokenLifetimeSeconds,
				["refresh_token"] = newRefreshToken
			};
			Reply(pContext, 200, reply.ToJsonString(), null);
		}

		private string Mac(params string[] pParts)
		{
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(_applicationKey)))
			{
				return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", pParts)))).ToLowerInvariant();
			}
		}

		/// <summary>
		/// The nonce must be one issued for this token; it is used up even when the MAC is wrong.
		/// </summary>
		private bool CheckMac(string pHeader, string pToken, string pBody)
		{
			int separator = pHeader.IndexOf(':');
			string nonce = separator < 0 ? pHeader : pHeader.Substring(0, separator);
			string issuedFor;
			if (separator < 0 || !_nonces.TryGetValue(nonce, out issuedFor) || issuedFor != pToken)
			{
				return false;
			}
			_nonces.Remove(nonce);
			string expected = pBody == null ? Mac(pToken, nonce) : Mac(pToken, nonce, pBody);
			return pHeader.Substring(separator + 1) == expected;
		}

		private bool RequireSigned(HttpListenerContext pContext, User pUser)
		{
			if (pUser == null)
			{
				Refuse(pContext, 401, "unauthorized", "a signed request with a valid access token is required");
			}
			return pUser != null;
		}

		#endregion

		#region Subscribers

		private JsonObject UserJson(User pUser)
		{
			return new JsonObject
			{
				["id"] = pUser.Id,
				["nickname"] = pUser.Name,
				["hash"] = pUser.GameUniqueIdentifier,
				["first_connection"] = JavaTimeStamp(pUser.FirstConnection),
				["last_connection"] = JavaTimeStamp(pUser.LastConnection),
				["account_type"] = "Verified"
			};
		}

		/// <summary>
		/// Nobody has contacts here, so the contact list is empty.
		/// </summary>
		private void Subscriber(HttpListenerContext pContext, string pIdOrToken, bool pContacts, string pSignFor)
		{
			Grant grant;
			long id;
			User user = _accessTokens.TryGetValue(pIdOrToken, out grant) ? grant.User
				: long.TryParse(pIdOrToken, out id) ? _users.Find(x => x.Id == id) : null;
			if (user == null)
			{
				Refuse(pContext, 404, "not_found", "no subscriber " + pIdOrToken);
				return;
			}
			Reply(pContext, 200, pContacts ? "[]" : UserJson(user).ToJsonString(), pSignFor);
		}

		/// <summary>
		/// A square GIF (size from the query, 64 by default) in a colour of the user's own.
		/// </summary>
		private void Avatar(HttpListenerContext pContext, string pUserId, string pSize)
		{
			long id;
			User user = long.TryParse(pUserId, out id) ? _users.Find(x => x.Id == id) : null;
			if (user == null)
			{
				Refuse(pContext, 404, "not_found", "no subscriber " + pUserId);
				return;
			}
			int size;
			size = int.TryParse(pSize, out size) ? Math.Clamp(size, 1, 256) : 64;
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(user.Name));
			using (Image<Rgba32> image = new Image<Rgba32>(size, size, new Rgba32(hash[0], hash[1], hash[2])))
			using (MemoryStream gif = new MemoryStream())
			{
				image.SaveAsGif(gif);
				Reply(pContext, 200, gif.ToArray(), "image/gif");
			}
		}

		#endregion

		#region Achievements

		private void Achievements(HttpListenerContext pContext, string[] pParts, bool pIsPost, string pBody, User pUser, string pSignFor)
		{
			int id;
			if (pParts[3] == "desc" && pParts.Length == 5 && !pIsPost && int.TryParse(pParts[4], out id))
			{
				int level;
				pUser.AchievementLevels.TryGetValue(id, out level);
				Reply(pContext, 200, new JsonObject { ["id"] = id, ["awarded"] = level > 0, ["level"] = level }.ToJsonString(), pSignFor);
			}
			else if (pParts[3] == "batch" && pParts.Length == 5 && pParts[4] == _clientId && pIsPost)
			{
				foreach (JsonNode achievement in JsonNode.Parse(pBody)["achievements"].AsArray())
				{
					Award(pUser, (int)achievement.GetValue<double>(), false);
				}
				Reply(pContext, 200, "{}", pSignFor);
			}
			else if (pParts[3] == "flexi" && pParts.Length == 6 && pParts[4] == _clientId && pIsPost && int.TryParse(pParts[5], out id))
			{
				Award(pUser, id, true);
				Reply(pContext, 200, "{}", pSignFor);
			}
			else if (pParts[3] == _clientId && pParts.Length == 5 && pIsPost && int.TryParse(pParts[4], out id))
			{
				Award(pUser, id, false);
				Reply(pContext, 200, "{}", pSignFor);
			}
			else if (pParts[3] == _clientId && pParts.Length == 4 && !pIsPost)
			{
				JsonArray list = new JsonArray();
				foreach (KeyValuePair<int, int> achievement in pUser.AchievementLevels)
				{
					list.Add(new JsonObject { ["id"] = achievement.Key, ["level"] = achievement.Value });
				}
				Reply(pContext, 200, list.ToJsonString(), pSignFor);
			}
			else
			{
				Refuse(pContext, 404, "not_found", string.Join("/", pParts));
			}
		}

		/// <summary>
		/// An award gives level 1 once; a flexi award goes up one level each time.
		/// </summary>
		private void Award(User pUser, int pId, bool pFlexi)
		{
			int level;
			pUser.AchievementLevels.TryGetValue(pId, out level);
			pUser.AchievementLevels[pId] = pFlexi ? level + 1 : Math.Max(level, 1);
		}

		#endregion

		#region Leaderboards

		/// <summary>
		/// pViewer is whoever the access token names, which the contacts views need; pSignedUser is
		/// set only for a signed request, which submissions and the user's own ranks require.
		/// </summary>
		private void Leaderboards(HttpListenerContext pContext, string pBoard, bool pIsPost, string pBody, NameValueCollection pQuery, User pViewer, User pSignedUser, string pSignFor)
		{
			if (pBoard.Length == 0)
			{
				if (!RequireSigned(pContext, pSignedUser))
				{
					return;
				}
				List<string> boards = new List<string>();
				if (pIsPost)
				{
					foreach (JsonNode submission in JsonNode.Parse(pBody)["scores"].AsArray())
					{
						boards.Add(AddScore((string)submission["levelPath"], pSignedUser, submission["score"]));
					}
				}
				else
				{
					boards.AddRange(_scores.Where(x => x.User == pSignedUser).Select(x => x.Board));
				}
				JsonArray levels = new JsonArray();
				foreach (string board in boards.Distinct())
				{
					levels.Add(new JsonObject { ["levelPath"] = board, ["ranks"] = RanksOf(board, pSignedUser) });
				}
				Reply(pContext, 200, new JsonObject { ["levels"] = levels }.ToJsonString(), pSignFor);
			}
			else if (pIsPost)
			{
				if (RequireSigned(pContext, pSignedUser))
				{
					JsonNode score = JsonNode.Parse(pBody)["score"];
					Reply(pContext, 200, new JsonObject { ["ranks"] = RanksOf(AddScore(pBoard, pSignedUser, score), pSignedUser) }.ToJsonString(), pSignFor);
				}
			}
			else
			{
				string view = pQuery["type"] ?? "alltime";
				if (!ViewTypes.Contains(view))
				{
					Refuse(pContext, 400, "invalid_request", "unknown view type " + view);
					return;
				}
				if (view.EndsWith("contacts") && pViewer == null)
				{
					Refuse(pContext, 401, "unauthorized", "a contacts view needs a valid access token");
					return;
				}
				int start, limit;
				start = int.TryParse(pQuery["start"], out start) ? Math.Max(start, 0) : 0;
				limit = int.TryParse(pQuery["limit"], out limit) ? Math.Max(limit, 0) : DefaultScoreLimit;
				List<Score> standing = Standing(pBoard, view, pViewer);
				JsonArray scores = new JsonArray();
				for (int index = start; index < standing.Count && index < start + limit; index++)
				{
					scores.Add(RankJson(view, index + 1, standing[index]));
				}
				Reply(pContext, 200, new JsonObject { ["scores"] = scores }.ToJsonString(), pSignFor);
			}
		}

		private string AddScore(string pBoard, User pUser, JsonNode pScore)
		{
			_scores.Add(new Score
			{
				Board = pBoard,
				User = pUser,
				Primary = (int)pScore["primary"].GetValue<double>(),
				Secondary = pScore["secondary"] == null ? 0 : (int)pScore["secondary"].GetValue<double>(),
				At = DateTime.UtcNow
			});
			return pBoard;
		}

		/// <summary>
		/// Each user's best score on the board within the view's time window (daily: one day,
		/// weekly: seven days), best first: the lower primary score, then the earlier. Nobody has
		/// contacts, so a contacts view holds the viewer alone.
		/// </summary>
		private List<Score> Standing(string pBoard, string pView, User pViewer)
		{
			DateTime since = pView.StartsWith("daily") ? DateTime.UtcNow.AddDays(-1) : pView.StartsWith("weekly") ? DateTime.UtcNow.AddDays(-7) : DateTime.MinValue;
			bool contactsOnly = pView.EndsWith("contacts");
			return _scores
				.Where(x => x.Board == pBoard && x.At >= since && (!contactsOnly || x.User == pViewer))
				.OrderBy(x => x.Primary).ThenBy(x => x.At)
				.GroupBy(x => x.User).Select(x => x.First())
				.ToList();
		}

		private JsonArray RanksOf(string pBoard, User pUser)
		{
			JsonArray ranks = new JsonArray();
			foreach (string view in ViewTypes)
			{
				List<Score> standing = Standing(pBoard, view, pUser);
				int index = standing.FindIndex(x => x.User == pUser);
				if (index >= 0)
				{
					ranks.Add(RankJson(view, index + 1, standing[index]));
				}
			}
			return ranks;
		}

		private JsonObject RankJson(string pView, int pRank, Score pScore)
		{
			return new JsonObject
			{
				["type"] = pView,
				["rank"] = pRank,
				["score"] = new JsonObject { ["primary"] = pScore.Primary, ["secondary"] = pScore.Secondary },
				["user"] = UserJson(pScore.User)
			};
		}

		#endregion

		#region Replies

		private static string Error(string pError, string pDescription)
		{
			return new JsonObject { ["error"] = pError, ["error_description"] = pDescription }.ToJsonString();
		}

		private void Refuse(HttpListenerContext pContext, int pStatus, string pError, string pDescription)
		{
			Log(pStatus + " " + pContext.Request.Url.AbsolutePath + ": " + pDescription);
			Reply(pContext, pStatus, Error(pError, pDescription), null);
		}

		/// <summary>
		/// With pSignFor (the request's access token) the reply hands on a new nonce and its MAC.
		/// </summary>
		private void Reply(HttpListenerContext pContext, int pStatus, string pJson, string pSignFor)
		{
			if (pSignFor != null)
			{
				string nonce = RandomHex(16);
				_nonces[nonce] = pSignFor;
				pContext.Response.Headers[MacHeader] = nonce + ":" + Mac(pSignFor, nonce, pJson);
			}
			Reply(pContext, pStatus, Encoding.UTF8.GetBytes(pJson), "application/json");
		}

		private static string RandomHex(int pBytes)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(pBytes)).ToLowerInvariant();
		}

		private static long JavaTimeStamp(DateTime pTimeUTC)
		{
			return (long)(pTimeUTC - DateTime.UnixEpoch).TotalMilliseconds;
		}

		#endregion
	}
}
