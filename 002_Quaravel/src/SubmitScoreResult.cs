/*
 * Reports the status of a score submission, optionally with a copy of the rank entries it
 * produced.
 */
using System.Collections.Generic;

namespace Quaravel
{
	public class SubmitScoreResult
	{
		public enum ResultStatus
		{
			Failed,
			Completed,
			Pending
		}
		
		private readonly ResultStatus _status;
		private List<LeaderboardEntry> _ranks;

		internal SubmitScoreResult(ResultStatus status)
		{
			_status = status;
		}

		internal SubmitScoreResult(ResultStatus status, IEnumerable<LeaderboardEntry> ranks) : this(status)
		{
			// Copies the ranks into a new list. A null ranks argument makes the List constructor
			// throw.
			_ranks = new List<LeaderboardEntry>(ranks);
		}

		public ResultStatus Status
		{
			get { return _status; }
		}
	}
}
