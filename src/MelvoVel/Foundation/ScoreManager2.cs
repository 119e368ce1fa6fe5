using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace MelvoVel.Foundation
{
	/// <summary>
	/// Use this class to save and load score data
	/// </summary>
	public sealed class ScoreManager2
	{
		/// <summary>
		/// Postfix after the key
		/// </summary>
		private const string SCORE_DATA_KEY_POSTFIX = "_score_data";

		#region Events
		/// <summary>
		/// Fired when the score exceeds the best score
		/// </summary>
		public static event Action<int> OnExceededBestScore = (a) => { };

		/// <summary>
		/// Fired when the best score progress value changes
		/// </summary>
		public static event Action<int> OnBestScoreProgressValueChange = (a) => { };

		/// <summary>
		/// Fired when the best score progress enters a popup condition range
		/// </summary>
		public static event Action<int> OnTimeOfShowingProgressCompletionPopup = (a) => { };

		/// <summary>
		/// Fired when score updated
		/// </summary>
		public static event Action<int> OnScoreUpdated = (a) => { };

		/// <summary>
		/// Fired when score was loaded
		/// </summary>
		public static event Action OnScoreWasLoaded = () => { };
		#endregion

		/// <summary>
		/// Saved score data
		/// </summary>
		private static ScoreData _scoreData;

		/// <summary>
		/// Selected key id of the score data
		/// </summary>
		private static string selectedKey;

		/// <summary>
		/// Start point of the best score progress
		/// </summary>
		private static float bestScoreProgressPopupStartPosition;

		/// <summary>
		/// End point of the best score progress
		/// </summary>
		private static float bestScoreProgressPopupEndPosition;

		private static float bestScoreCompletionPopupCurrentPosition;

		/// <summary>
		/// Progress popup condition (animations to show in best score progress)
		/// </summary>
		private static ProgressPopupCondition[] popupCondition;

		private ScoreManager2()
		{
		}

		/// <summary>
		/// Current score
		/// </summary>
		private static int currentScore = 0;

		/// <summary>
		/// Current best score progress
		/// </summary>
		private static int _bestScoreProgress = 0;

		/// <summary>
		/// Current best score progress
		/// </summary>
		public static int bestScoreProgress { get { return _bestScoreProgress; } }

		/// <summary>
		/// Is the best score already exceeded in this session
		/// </summary>
		private static bool isBestScoreWasExceeded = false;

		/// <summary>
		/// Is score was loaded
		/// </summary>
		private static bool scoreDataWasLoaded = false;

		/// <summary>
		/// Save only when the score was modified
		/// </summary>
		private static bool scoreDataWasModified = true;

		/// <summary>
		/// Check if the score key was selected
		/// </summary>
		private static bool scoreDataKeyWasSelected = false;

		/// <summary>
		/// String formatter (StringBuilder)
		/// </summary>
		private static StringBuilder formattedString = new StringBuilder();

		/// <summary>
		/// Activate debug mode for clear ScoreManager console messages
		/// </summary>
		private static bool debug = false;

		/// <summary>
		/// Set key to be referred
		/// </summary>
		/// <param name="key">Score progress id name</param>
		/// <param name="loadScoreData">Load the score data after assigning the key</param>
		public static void SetKey(string key, bool loadScoreData = true)
		{
			// A different key drops the data held for the old one, so it is never saved under the
			// new key.
			if (key != selectedKey)
				scoreDataWasLoaded = false;
			selectedKey = key;
			if (loadScoreData)
				LoadScores();
		}

		/// <summary>
		/// Get the selected score progress key being assigned
		/// </summary>
		public static string GetKey()
		{
			return selectedKey;
		}

		/// <summary>
		/// Get the generated score progress key id name
		/// </summary>
		private static string GetKeyWithPostfix()
		{
			// Every key is stored under its own name with this postfix added.
			return selectedKey + SCORE_DATA_KEY_POSTFIX;
		}

		/// <summary>
		/// Check if the score key was selected
		/// </summary>
		public static bool KeyWasSelected()
		{
			// Only null counts as missing. An empty key is accepted.
			if (selectedKey == null)
			{
				Print("Key not found.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Load scores when empty score data or update score
		/// </summary>
		public static void LoadScores()
		{
			if (!KeyWasSelected())
			{
				return;
			}

			// Data is read only once per key; SetKey with a different key clears this flag.
			if (!scoreDataWasLoaded)
			{
				scoreDataWasLoaded = true;
				// A fresh load counts as unmodified, so SaveScores writes nothing until a change
				// is made.
				scoreDataWasModified = false;

				// A missing entry starts from all-zero totals.
				if (PlayerPrefs.HasKey(GetKeyWithPostfix()))
				{
					_scoreData = JsonUtility.FromJson<ScoreData>(PlayerPrefs.GetString(GetKeyWithPostfix()));
				}
				else
				{
					_scoreData = new ScoreData();
				}

				OnScoreWasLoaded();
				Print("Score was loaded successfully!");
			}
			else
				Print("Score was already loaded.");
		}

		/// <summary>
		/// Get current assigned key id
		/// </summary>
		public static string GetSelectedKey()
		{
			return selectedKey;
		}

		/// <summary>
		/// Set the specified progress popup range
		/// </summary>
		/// <param name="_popupCondition">The score value as a condition</param>
		public static void SetProgressPopupCondition(ProgressPopupCondition[] _popupCondition)
		{
			popupCondition = _popupCondition;
		}

		/// <summary>
		/// Set position of the score and stops at the score limited position
		/// </summary>
		/// <param name="startPos">Start limit position of the score</param>
		/// <param name="endPos">End limit position of the score</param>
		public static void SetProgressPopupPosition(float startPos, float endPos)
		{
			bestScoreProgressPopupStartPosition = startPos;
			bestScoreProgressPopupEndPosition = endPos;
		}

		/// <summary>
		/// Get position of the progress popup
		/// </summary>
		public static float GetProgressPopupPosition()
		{
			var range = bestScoreProgressPopupStartPosition - bestScoreProgressPopupEndPosition;
			// One percent of the span between the two positions, scaled by the current progress.
			var onePercent = range / 100.0f;
			return onePercent * _bestScoreProgress;
		}

		/// <summary>
		/// Check if the score was loaded
		/// </summary>
		private static bool IsScoreDataWasLoaded()
		{
			if (!scoreDataWasLoaded)
			{
				Print("Score was not loaded.");
			}
			return scoreDataWasLoaded;
		}

		/// <summary>
		/// Add score to current score
		/// </summary>
		public static int AddScore(int score)
		{
			// Before loading, nothing is added and 0 is returned.
			if (!IsScoreDataWasLoaded())
				return 0;

			scoreDataWasModified = true;
			currentScore += score;

			// The best must be updated before progress is measured against it.
			CalculateBestScore();
			CalculateBestScoreProgress();

			// The total takes the raw added value, negative values included.
			_scoreData.totalScore = _scoreData.totalScore + score;

			OnScoreUpdated(currentScore);
			return currentScore;
		}

		/// <summary>
		/// Total number of gaming sessions played
		/// </summary>
		/// <param name="value">Times</param>
		public static int AddTotalPlayed(int value)
		{
			if (IsScoreDataWasLoaded())
			{
				scoreDataWasModified = true;
				_scoreData.totalPlayed = _scoreData.totalPlayed + value;
				return _scoreData.totalPlayed;
			}

			return 0;
		}

		/// <summary>
		/// Get total number of gaming sessions played
		/// </summary>
		public static int GetTotalPlayed()
		{

			if (IsScoreDataWasLoaded())
			{
				return _scoreData.totalPlayed;
			}

			return 0;
		}

		/// <summary>
		/// Get total number of play time
		/// </summary>
		public static long GetTotalTimeSpent()
		{
			if (IsScoreDataWasLoaded())
			{
				return _scoreData.totalTimespent;
			}
			return 0;
		}

		/// <summary>
		/// Total number of time spent
		/// </summary>
		/// <param name="elapsedSeconds">Seconds</param>
		public static long AddTotalTimeSpent(float elapsedSeconds)
		{
			if (IsScoreDataWasLoaded())
			{
				scoreDataWasModified = true;
				// The fraction is dropped on each call, so 2.9 seconds adds 2. Many short calls
				// add less than their real sum.
				_scoreData.totalTimespent = _scoreData.totalTimespent + (long)elapsedSeconds;
				return _scoreData.totalTimespent;
			}

			return 0;
		}

		/// <summary>
		/// Get time format from the total time spent
		/// </summary>
		public static string GetFormattedTotalTimeSpent()
		{
			if (IsScoreDataWasLoaded())
			{
				return FormatSeconds(_scoreData.totalTimespent);
			}

			return FormatSeconds(0);
		}

		/// <summary>
		/// Get score average
		/// </summary>
		public static int GetAverage()
		{
			if (IsScoreDataWasLoaded() && _scoreData.totalPlayed != 0)
				return (int)(_scoreData.totalScore / _scoreData.totalPlayed);
			return 0;
		}

		/// <summary>
		/// Get current score
		/// </summary>
		public static int GetCurrentScore()
		{
			return currentScore;
		}

		/// <summary>
		/// Get last score
		/// </summary>
		public static int GetLastScore()
		{
			if (IsScoreDataWasLoaded())
				return _scoreData.lastScore;

			return 0;
		}

		/// <summary>
		/// Get total score
		/// </summary>
		public static long GetTotalScore()
		{
			if (IsScoreDataWasLoaded())
				return _scoreData.totalScore;

			return 0;
		}

		/// <summary>
		/// Get old best score
		/// </summary>
		public static int GetOldBestScore()
		{
			if (IsScoreDataWasLoaded())
				return _scoreData.oldBestScore;

			return 0;
		}

		/// <summary>
		/// Get best score
		/// </summary>
		public static int GetBestScore()
		{
			if (IsScoreDataWasLoaded())
				return _scoreData.bestScore;
			return 0;
		}

		/// <summary>
		/// Save scores
		/// </summary>
		public static void SaveScores()
		{
			if (scoreDataWasLoaded && scoreDataWasModified)
			{
				// The flag is cleared before writing, so repeated calls without changes skip the
				// write.
				scoreDataWasModified = false;
				PlayerPrefs.SetString(GetKeyWithPostfix(), JsonUtility.ToJson(_scoreData));
				Print("Score was saved!");
			}
		}

		/// <summary>
		/// Clear score after the session ended
		/// </summary>
		public static void Flush()
		{
			// The session score becomes the last score and the per-session state is reset. Stored
			// totals are kept.
			_scoreData.lastScore = currentScore;
			scoreDataWasModified = true;
			currentScore = 0;
			_bestScoreProgress = 0;
			isBestScoreWasExceeded = false;
			ClearProgressCompletionPopup();
			Print("Score was flushed");
		}

		/// <summary>
		/// Calculate the best score
		/// </summary>
		private static void CalculateBestScore()
		{
			if (IsScoreDataWasLoaded() && currentScore > _scoreData.bestScore)
			{
				if (!isBestScoreWasExceeded)
				{
					// The event fires once per session. Later gains keep raising the stored best
					// silently until Flush clears the flag. The best before this session is kept.
					isBestScoreWasExceeded = true;
					_scoreData.oldBestScore = _scoreData.bestScore;
					OnExceededBestScore(currentScore);
				}
				_scoreData.bestScore = currentScore;
			}
		}

		/// <summary>
		/// Calculate the best score progress
		/// </summary>
		private static void CalculateBestScoreProgress()
		{
			if (IsScoreDataWasLoaded() && _bestScoreProgress < 100)
			{
				// Whole percent of the stored best, truncated. A score of 45 against a best of 60
				// gives 75. A best of 0 always gives 0.
				var percentage = _scoreData.bestScore == 0 ? 0 : (int)((float)currentScore / _scoreData.bestScore * 100);

				// Progress is only recomputed while below 100. CalculateBestScore runs first, so
				// once the best is beaten the best equals the current score and this reaches 100
				// and then stays there until Flush.
				if (percentage != _bestScoreProgress)
				{
					_bestScoreProgress = percentage;
					OnBestScoreProgressValueChange(_bestScoreProgress);
				}

				CalculateProgressCompletionPopup();
			}
		}

		/// <summary>
		/// Calculate the progress completion popup
		/// </summary>
		private static void CalculateProgressCompletionPopup()
		{
			if (popupCondition != null)
			{
				for (int i = 0; i < popupCondition.Length; i++)
				{
					// Each condition fires once and is then marked completed, so it stays silent
					// until Flush clears it. Overlapping ranges can each fire on the same value.
					if (popupCondition[i].InRange(_bestScoreProgress) && !popupCondition[i].IsCompleted())
					{
						popupCondition[i].Complete(true);
						OnTimeOfShowingProgressCompletionPopup(_bestScoreProgress);
					}
				}
			}
		}

		/// <summary>
		/// Clear progress popup completion
		/// </summary>
		private static void ClearProgressCompletionPopup()
		{
			if (popupCondition != null)
				for (int i = 0; i < popupCondition.Length; i++)
				{
					// Re-arms every condition for the next session.
					popupCondition[i].Complete(false);
				}
		}

		/// <summary>
		/// Format seconds as time
		/// </summary>
		private static string FormatSeconds(double seconds)
		{
			// Zero or negative time is shown as a dash instead of an empty string.
			if (seconds <= 0)
			{
				return "-";
			}

			// Zero parts are skipped and each part ends with a space. 3725 seconds gives "1h 2m 5s
			// " and 3600 gives "1h ".
			var timeSpan = TimeSpan.FromSeconds(seconds);
			// The shared builder is reset for reuse, so the result must be taken as a string
			// before the next call.
			formattedString.Length = 0;

			if (timeSpan.Days > 0)
			{
				formattedString.Append(timeSpan.Days.ToString()).Append("d ");
			}

			if (timeSpan.Hours > 0)
			{
				formattedString.Append(timeSpan.Hours.ToString()).Append("h ");
			}

			if (timeSpan.Minutes > 0)
			{
				formattedString.Append(timeSpan.Minutes.ToString()).Append("m ");
			}

			if (timeSpan.Seconds > 0)
			{
				formattedString.Append(timeSpan.Seconds.ToString()).Append("s ");
			}

			return formattedString.ToString();
		}

		/// <summary>
		/// Internal score data structure
		/// </summary>
		internal class ScoreData
		{
			/// <summary>
			/// Old best score
			/// </summary>
			public int oldBestScore;

			/// <summary>
			/// Current best score
			/// </summary>
			public int bestScore;

			/// <summary>
			/// Last score
			/// </summary>
			public int lastScore;

			/// <summary>
			/// Total number of all scores acquired
			/// </summary>
			public long totalScore;

			/// <summary>
			/// Total number of sessions played
			/// </summary>
			public int totalPlayed;

			/// <summary>
			/// Total number of time played
			/// </summary>
			public long totalTimespent;
		}

		/// <summary>
		/// For debugging purpose only
		/// </summary>
		public static void Print(string @string)
		{
			if (debug)
				Debug.Log("ScoreManager : " + @string);
		}
	}

	/// <summary>
	/// Array of progress popup condition
	/// Include in ScoreManager2.cs
	/// </summary>
	public class ProgressPopupCondition
	{
		private int min;
		private int max;
		private bool completed;

		/// <summary>
		/// Create a new condition
		/// </summary>
		/// <param name="minValue">Set minimum value</param>
		/// <param name="maxValue">Set maximum value</param>
		/// <param name="completed">Check if it was completed</param>
		public ProgressPopupCondition(int minValue, int maxValue, bool completed)
		{
			// The range is stored as given. A min above max matches no value.
			SetRange(minValue, maxValue);
			Complete(completed);
		}

		/// <summary>
		/// Check if the value is in range
		/// </summary>
		/// <param name="value">A value to be checked</param>
		public bool InRange(int value)
		{
			// Both ends are inclusive.
			return value >= min && value <= max ? true : false;
		}

		/// <summary>
		/// Is the value in range is completed
		/// </summary>
		public bool IsCompleted()
		{
			return completed;
		}

		/// <summary>
		/// Set the minimum and maximum value
		/// </summary>
		/// <param name="minValue">The minimum value</param>
		/// <param name="maxValue">The maximum value</param>
		public void SetRange(int minValue, int maxValue)
		{
			min = minValue;
			max = maxValue;
		}

		/// <summary>
		/// Complete the specified value
		/// </summary>
		/// <param name="value">Completed or not</param>
		public void Complete(bool value)
		{
			completed = value;
		}
	}
}
