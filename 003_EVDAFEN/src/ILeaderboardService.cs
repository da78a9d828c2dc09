using System.Collections.Generic;
using Quaravel;

namespace EVDAFEN
{
	public interface ILeaderboardService : IService
	{
		Async<List<LeaderboardEntry>> GetScores(string pBoardId, int pCount);

		Async<List<LeaderboardEntry>> GetScores(string pBoardId, int pOffset, int pCount);

		Async<List<LeaderboardEntry>> GetScoresForLevel(string pBoardId, int pLevel, int pCount);

		Async<List<LeaderboardEntry>> GetScoresForLevel(string pBoardId, int pLevel, int pOffset, int pCount);

		bool SupportsPerScoreNames { get; }

		string LocalPlayerName { get; set; }

		void OpenExternalDialog();

		void OpenExternalDialog(string pBoardId);

		bool SupportsExternalDialog { get; }

		/// <summary>
		/// Completes with the zero-based position of the submitted score.
		/// </summary>
		Async<int> SubmitScore(string pBoardId, int pScore);

		Async<int> SubmitScoreForLevel(string pBoardId, int pLevel, int pScore);

		/// <summary>
		/// Completes with the local player's best zero-based position, or -1 without an entry.
		/// </summary>
		Async<int> GetLocalPlayerBestPosition(string pBoardId);

		Async<int> GetLocalPlayerBestPositionForLevel(string pBoardId, int pLevel);

		bool SupportsPerLevelLeaderboards { get; }
	}
}
