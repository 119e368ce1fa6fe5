using System;

namespace MelvoVel.Foundation
{
	/// <summary>
	/// Saved scores of one level, kept by ScoreManager as JSON in PlayerPrefs.
	/// </summary>
	[Serializable]
	public class ScoreData
	{
		public int bestScore;
		public int lastScore;
		public int totalPlayed;
		public long totalScore;
		public long totalTimespent;

		/// <summary>
		/// Worked out from the totals on each read, so it is never stale and is not saved.
		/// </summary>
		public int average
		{
			get { return totalPlayed == 0 ? 0 : (int)(totalScore / totalPlayed); }
		}
	}
}
