using Quaravel;

namespace Quaravel
{
	/// <summary>
	/// Provides simple group information.
	/// </summary>
	public class GroupInfo
	{
		private string _groupID = null;
		private string _groupName = null;
		private int _numberOfSubscribers = 0;
		private bool _isDiscoverable = false;

		private bool _isNumberOfSubscribersSet = false;

		/// <summary>
		/// Gets the group ID.
		/// </summary>
		public string GroupID {
			get {
				return _groupID;
			}
		}

		/// <summary>
		/// Gets the name of the group.
		/// </summary>
		public string GroupName {
			get {
				return _groupName;
			}
		}

		/// <summary>
		/// Gets the number of subscribers.
		/// </summary>
		internal int NumberOfSubscribers {
			// Returns 0 both for a stored zero and when no count was stored.
			get {
				return _numberOfSubscribers;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the group can be found in a newbie sweep or if the group has
		/// been deliberately left out by the group owner.
		/// </summary>
		public bool IsDiscoverable {
			get {
				return _isDiscoverable;
			}
		}
		/// <summary>
		/// Includes the internal subscriber count, so log output shows it even though it is not
		/// public.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[GroupInfo: GroupID={0}, GroupName={1}, NumberOfSubscribers={2}, IsDiscoverable={3}]", GroupID, GroupName, NumberOfSubscribers, IsDiscoverable);
		}
	}
}
