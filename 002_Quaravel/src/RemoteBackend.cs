using System;
using System.Collections.Generic;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
	/// <summary>
	/// Backend that turns each game-service call into a request on the remote; ClientId and
	/// AccessToken must be set before the calls that embed or send them.
	/// </summary>
	public class RemoteBackend : IBackend
	{
		IRemote _remote;
		AccessToken _accessToken;
		string _clientId;
		HostConfiguration _hostConfig;

		public RemoteBackend(HostConfiguration configuration, IRemote remote)
		{
			_hostConfig = configuration;
			_remote = remote;
		}

		#region IBackend interface

		/// <summary>
		/// Write-only; the value is pushed to the remote as well so later requests carry the same
		/// client id.
		/// </summary>
		public string ClientId
		{
			set 
			{
				_clientId = value;
				if(_remote != null)
				{
					_remote.ClientId = _clientId;
				}
			}
		}
		
		/// <summary>
		/// Write-only; the remote gets the same token so authenticated requests use it.
		/// </summary>
		public AccessToken AccessToken
		{
			set 
			{ 
				_accessToken = value;
				if(_remote != null)
				{
					_remote.AccessToken = _accessToken;
				}
			}
		}
		
		
		/// Refreshes the current access token (as stored internally by the backend).
		/// 
		/// Note: before trying to refresh the access token, the backend must have an AccessToken 
		/// set to be passed to the API endpoint - which it uses to create a new token with the same
		/// or an extended lease time.
		public Async<AccessToken> RefreshAccessToken()
		{
			// Check validity of AccessToken
			if(!_accessToken.IsValid)
			{
				// Returns a completed empty token instead of sending a request that could only
				// fail.
				Debug.LogError("need a valid existing access token before it can be refreshed");
				return Async<AccessToken>.MakePrecompleted(AccessToken.EmptyToken);
			}

			// Only the refresh token is sent; the server issues the replacement access token from
			// it.
			var formData = new Dictionary<string, string>
			{
				{"grant_type", "refresh_token"},
				{"refresh_token", _accessToken.RefreshTokenString}
			};

			return _remote.Fetch(_hostConfig.AuthPath + "/token", formData).Then(arg => 
			{
				if(!arg.IsSuccessful) 
				{
					Debug.LogError("failed to refresh access token");
					return AccessToken.EmptyToken;
				}

				// The whole response payload is handed to AccessToken to parse.
				return new AccessToken(arg.Payload);
			});
		}

		
		/// Gets the list of achievement ids relevant to the current client
		public Async<List<int>> GetAchievements()
		{
			string path = string.Format("{0}/{1}", _hostConfig.AchievementPath, _clientId);
			return _remote.FetchAuthenticated(path).Then( arg => {
				List<int> achievementIds = new List<int>();
				// A failed or non-JSON response yields an empty list, not null, so callers cannot
				// tell failure from no achievements.
				if(arg.IsSuccessful && arg.IsJson)
				{
					foreach(JValue achievement in arg.Payload)
					{
						int? achievementId = achievement["id"].IntValue;
						if (achievementId != null)
						{
							achievementIds.Add(achievementId.Value);						
						}
						else
						{
							int id;

							// Ids that arrive as strings are parsed from their text form; entries
							// whose id parses neither way are silently dropped.
							if (Int32.TryParse(achievement["id"].ToString(), out id))
							{
								achievementIds.Add(id);
							}
						}
					}
				}

				return achievementIds;
			});
		}
		
		
		/// Gets info about the specified achievement id
		public Async<AchievementInfo> GetAchievementInfo(int pAchievementID)
		{
			string path = string.Format("{0}/desc/{1}", _hostConfig.AchievementPath, pAchievementID);
			return _remote.FetchAuthenticated(path).Then(delegate(RemoteResponse pResponse) {
				if(pResponse.IsSuccessful)
				{
					return new AchievementInfo(pResponse.Payload);
				}
				else
				{
					// Null signals failure here, unlike GetAchievements which returns an empty
					// list.
					return null;
				}
			});
		}

		
		/// Awards the user the specified achievement id
		public Async<bool> AwardAchievement(int achievementId)
		{
			var path = string.Format("{0}/{1}/{2}", _hostConfig.AchievementPath, _clientId, achievementId);
			return
				_remote.SubmitAuthenticated(path, JValue.CreateObject()).Then(arg => {
					return arg.IsSuccessful;
			});
		}


		/// Awards the user multiple achievements.
		/// Note that this method is transactional: if we can't award any of the
		/// specified achievements for any reason, then none will be awarded.
		public Async<bool> BatchAwardAchievements(List<int> pAchievements)
		{
			// Fast path empty case
			if (pAchievements == null || pAchievements.Count == 0)
			{
				//short circuit return
				return Async<bool>.MakePrecompleted(false);
			}

			// Null and empty lists have already returned false, so every request here carries at
			// least one id.
			string path = string.Format("{0}/batch/{1}", _hostConfig.AchievementPath, _clientId);

			JValue postData = new JValue()
			{
				{ "achievements", new JValue(pAchievements) }
			};

			return _remote.SubmitAuthenticated(path, postData).Then(obj => 
			{
				return obj.IsSuccessful;
			});
		}


		/// Awards the user a "flexi" achievement.
		/// These are achievements which have multiple levels; each time the user calls this method
		/// the level increments by 1 until the maximum level is reached.
		public Async<bool> AwardFlexiAchievement(int achievementId)
		{
			var path = string.Format("{0}/flexi/{1}/{2}", _hostConfig.AchievementPath, _clientId, achievementId);
			return
				_remote.SubmitAuthenticated(path, JValue.CreateObject()).Then(arg => {
					return arg.IsSuccessful;
				});
		}

		#endregion

		#region Leaderboards

		/// Gets the list of leaderboards that the user has a qualifying rank for on the backend.
		public Async<List<LeaderboardEntry>> GetLeaderboardRanks()
		{
			string path = string.Format("{0}/{1}", _hostConfig.LeaderboardPath, _clientId);
			return _remote.FetchAuthenticated(path).Then( response =>
			{
				if(response.IsSuccessful && response.IsJson)
				{
					var levels = response.Payload["levels"];
					var entries = new List<LeaderboardEntry>();
					// A payload without an enumerable "levels" value gives an empty list; a failed
					// request gives null.
					if(levels.IsEnumerable)
					{
						foreach(var levelObj in response.Payload["levels"])
						{
							string levelPath = levelObj["levelPath"].StringValue;
							foreach(var rankObj in levelObj["ranks"])
							{
								entries.Add(LeaderboardEntry.FromRankInfo(levelPath, rankObj));
							}
						}
					}
					return entries;
				}
				else
				{
					return null;
				}
			});
		}

		/// Gets a set of scores for a leaderboard in a specific view context.
		/// 
		/// start/limit are used to determine a position in the list of results to retrieve.
		public Async<LeaderboardScoresResult> GetLeaderboardScores(string leaderboardId, LeaderboardViewType view, int start, int limit)
		{
			string path = string.Format("{0}/{1}/{2}", _hostConfig.LeaderboardPath, _clientId, leaderboardId);
			var formData = new Dictionary<string, string>
			{
				{ "type", Leaderboard.ViewTypeToString(view) }
			};

			// Negative start or limit leaves the parameter out, so the server default applies.
			if(start >= 0)
			{
				formData.Add("start", start.ToString());
			}

			if(limit >= 0)
			{

				formData.Add("limit", limit.ToString());
			}

			Async<RemoteResponse> request;
			// Only the contacts view needs the user's identity, so other views are fetched without
			// authentication.
			if(view == LeaderboardViewType.Contacts)
			{
				request = _remote.FetchAuthenticated(path, formData);
			}
			else
			{
				request = _remote.Fetch(path, formData);
			}

			return request.Then( r => { 
				if (r.IsSuccessful)
				{
					return new LeaderboardScoresResult(leaderboardId, view, r.Payload);
				}
				else
				{ 
					// Failure still yields a result object rather than null.
					return new LeaderboardScoresResult();
				}
			} );
		}

		/// Submits a score to the specified leaderboard.
		/// 
		/// Note that score submissions are subject to the following constraints:
		/// - The app must be set up with a corresponding leaderboard with a matching `leaderboardId`
		/// - The leaderboard must have a sort order of "increasing"
		/// - The primary score must be higher than user's current primary score (if any).
		/// - The primary (but not secondary) score is used by the leaderboard sort.
		public Async<List<LeaderboardEntry>> SubmitLeaderboardScore(string leaderboardId, int score, int secondaryScore)
		{
			string path = string.Format("{0}/{1}/{2}", _hostConfig.LeaderboardPath, _clientId, leaderboardId);
			var postData = new JValue() {
				{ "score", new JValue() {
					{ "primary", score },
					{ "secondary", secondaryScore }
				}}
			};


			return _remote.SubmitAuthenticated(path, postData).Then(response => {
				if(response.IsSuccessful && response.IsJson)
				{
					var entries = new List<LeaderboardEntry>();
					// Every returned rank is filed under the submitted leaderboardId.
					foreach(var rankObj in (response.Payload["ranks"]))
					{
						entries.Add(LeaderboardEntry.FromRankInfo(leaderboardId, rankObj));
					}
					return entries;
				}
				else
				{
					return null;
				}
			});
		}


		/// Submits multiple scores to their respective leaderboards in a single batch.
		/// ScoreBundle provides methods for separate the work of building a new leaderboard entries, 
		/// and conveniently batching those submissions.
		public Async<List<LeaderboardEntry>> SubmitLeaderboardScores(ScoreBundle scores)
		{
			// Short circuit empty collection
			if (scores == null)
			{
				// Only a null bundle short-circuits; an empty bundle is still sent as an empty
				// "scores" array.
				return Async<List<LeaderboardEntry>>.MakePrecompleted(null);
			}

			string path = string.Format("{0}/{1}", _hostConfig.LeaderboardPath, _clientId);

			var postData = new JValue()
			{
				{ "scores", scores.ToJson() }
			};
			
			// The full request body is logged only when debug logging is on.
			if (Connect.EnableDebugLogging)
			{
				UnityEngine.Debug.Log(string.Format("Submitting to {0}: {1}", path, postData.Format()));
			}

			return _remote.SubmitAuthenticated(path, postData).Then(arg =>
			{
				if (arg.IsSuccessful && arg.IsJson)
				{
					var entries = new List<LeaderboardEntry>();

					foreach (var level in arg.Payload["levels"])
					{
						string levelPath = level["levelPath"].StringValue;
						foreach (var rank in level["ranks"])
						{
							entries.Add(LeaderboardEntry.FromRankInfo(levelPath, rank));
						}
					}
					return entries;
				}
				else
				{
					return null;
				}
			});
		}

		#endregion
	}
}
