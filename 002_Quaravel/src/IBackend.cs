using System.Collections.Generic;
using System.Linq;
using EVDAFEN.JSON;
using UnityEngine;

namespace Quaravel
{
/// <summary>
/// Interface specifying all the parts of Connect that
/// need to connect to the backend via HTTP.
/// </summary>
public interface IBackend
{
	/// <summary>
	/// Initializes the backend with the ID of the client application.
	/// </summary>
	string ClientId { set; }

	/// <summary>
	/// Sets the access token to use in all requests.
	/// </summary>
	AccessToken AccessToken { set; }

	/// <summary>
	/// Refreshes the access token with the backend.
	/// </summary>
	/// <returns>
	/// An Async delivering the refreshed access token. If the returned
	/// access token is null, the local user is not authorized.
	/// </returns>
	Async<AccessToken> RefreshAccessToken ();

	/// <summary>
	/// Queries the backend for a list of earned achievements.
	/// </summary>
	/// <returns>
	/// An Async that returns a list of achievement IDs.
	/// </returns>
	Async<List<int>> GetAchievements ();

	/// <summary>
	/// Queries the backend for information about an Achievement. </summary>
	/// <param name="pAchievementID">
	/// The achievement ID. </param>
	/// <returns>
	/// An Async that returns an achievement information object. </returns>
	Async<AchievementInfo> GetAchievementInfo (int pAchievementID);

	/// <summary>
	/// Posts the achievement earned back to the backend. </summary>
	/// <param name="achievementId">
	/// The achievement ID.
	/// </param>
	Async<bool> AwardAchievement (int achievementId);

	/// <summary>
	/// Batch award achievements. </summary>
	/// <param name="pAchievements">
	/// The achievement IDs.
	/// </param>
	Async<bool> BatchAwardAchievements (List<int> pAchievements);

	/// <summary>
	/// Tells the backend about an achievement that was achieved in offline mode.</summary>
	/// <param name="achievementID">
	/// The achievement ID.
	/// </param>
	Async<bool> AwardFlexiAchievement (int achievementID);

	/// <summary>
	/// Queries for all the Leaderboard information and ranking for the current use.
	/// </summary>
	/// <returns>
	/// An Async which returns a list of leaderboard entries.
	/// </returns>
	Async<List<LeaderboardEntry>> GetLeaderboardRanks ();

	/// <summary>
	/// Queries for a range of scores on a given leaderboard.
	/// </summary>
	/// <param name="id">
	/// The ID of the leaderboard to query.
	/// </param>
	/// <param name="view">
	/// The type of leaderboard to query against.
	/// </param>
	/// <param name="start">
	/// The rank to start querying from.
	/// </param>
	/// <param name="limit">
	/// The number of results to retrieve.
	/// </param>
	/// <returns>
	/// An Async that returns a LeaderboardScoresResult.
	/// </returns>
	Async<LeaderboardScoresResult> GetLeaderboardScores (
	        string id,
			LeaderboardViewType view,
	        int start,
	        int limit
	);

	/// <summary>
	/// Submits a score to the backend.
	/// </summary>
	Async<List<LeaderboardEntry>> SubmitLeaderboardScore (
	        string leaderboardId,
	        int score,
	        int secondaryScore
	);

	/// <summary>
	/// Sends several scores in one ScoreBundle in a single request instead of one submit per score.
	/// </summary>
	Async<List<LeaderboardEntry>> SubmitLeaderboardScores (
			ScoreBundle scores
	);

}
}
