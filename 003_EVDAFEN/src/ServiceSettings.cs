/*
 * Settings lookups that ignore the key and always return empty or zero.
 */
namespace EVDAFEN
{
	public class ServiceSettings
	{
		public string GetString(string pKey)
		{
			return string.Empty;
		}

		public float GetFloat(string pKey)
		{
			return 0;
		}
		
		public int GetInt(string pKey)
		{
			return 0;
		}
	}
}
