using EVDAFEN.JSON;

namespace Quaravel
{
	/// <summary>
	/// What the server says of one achievement for the signed-in user.
	/// </summary>
	public class AchievementInfo
	{
		public AchievementInfo(JValue pInfo)
		{
		}
	}
}
