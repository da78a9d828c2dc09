/*
 * Leaderboard provider contract for Services, adding a settable local player name.
 */
namespace EVDAFEN
{
	public interface ILeaderboardService : IService
	{
		string LocalPlayerName { get; set; }
	}
}
