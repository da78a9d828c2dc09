namespace Quaravel
{
	/// <summary>
	/// This class handles all group related communication that is not
	/// done by the GroupChannels which implement this functionality internally.
	/// </summary>
	internal class GroupManager
	{
		private Connect _connectObject;

		/// <summary>
		/// Holds the Connect instance that created it.
		/// </summary>
		internal GroupManager (Connect pConnectObject)
		{
			_connectObject = pConnectObject;
		}
	}
}
