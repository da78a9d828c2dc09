/*
 * Collects score submissions in the order they are added and serializes them as one JSON array.
 * Entries with the same leaderboard id are kept separately, not merged.
 */
using System.Collections.Generic;
using EVDAFEN.JSON;

namespace Quaravel
{
	public class ScoreBundle
	{
		public struct Entry
		{
			public string LeaderboardId;
			public int Score;
			public int SecondaryScore;
		}

		List<Entry> _entries = new List<Entry>();

		/// Gets the scores in the bundle.
		internal List<Entry> Entries
		{
			get {
				// Returns the live list, not a copy, so any change made through it shows up in
				// ToJson.
				return _entries;
			}
		}
		
		/// Adds a new score submission to the bundle.
		public void Add(string leaderboardId, int score, int secondaryScore)
		{
			_entries.Add(new Entry { LeaderboardId = leaderboardId, Score = score, SecondaryScore = secondaryScore });
		}

		public JValue ToJson()
		{
			var array = JValue.CreateArray();
			foreach(var e in _entries)
			{
				// For example, Add("a", 10, 2) gives
				// {"levelPath":"a","score":{"primary":10,"secondary":2}}.
				array.Add( new JValue()
				{
					{ "levelPath", e.LeaderboardId },
					{ "score", new JValue() {
						{ "primary", e.Score },
						{ "secondary", e.SecondaryScore }
					}}
				});
			}
			return array;
		}
	}
}
