/*
 * Keeps the current round's score and a persistent ScoreData record per key (best, last, total
 * score, games played, time spent). The record is stored as JSON in PlayerPrefs under key +
 * "_score_data". SetKey must be called first, since it selects and loads the record; until then
 * the getters return 0 and the adders do nothing. AddScore updates the round score, the best
 * score, the percentage progress toward the best and any popup conditions, raising events as it
 * goes. Flush ends a round, and SaveScores writes the record only when it has changed.
 */
using UnityEngine;
using System.Text;
using System;

namespace MelvoVel.Foundation
{
	public sealed class ScoreManager
	{
		private ScoreManager()
		{

		}

		/// <summary>
		/// For example, the key "level1" is stored under "level1_score_data".
		/// </summary>
		private const string SCORE_DATA_KEY_POSTFIX = "_score_data";

		public static event Action<int> OnBestScoreExceed = delegate {};
		public static event Action<int> OnBestScoreProgressValueChange = delegate {};
		public static event Action<int> OnShowBestScoreProgressCompletionPopup = delegate {};
		public static event Action<int> OnScoreUpdated = delegate {};
		public static event Action<int> OnBestScoreUpdate = delegate {};
		public static event Action OnScoreWasLoaded = delegate {};

		private static ScoreData _scoreData;
		private static int currentScore = 0;
		private static int _bestScoreProgress = 0;
		private static bool isBestScoreWasExceeded = false;
		private static bool isTimeForBestScoreCelebration = false;
		private static bool scoreDataWasLoaded = false;
		/// <summary>
		/// This starts as true, but nothing is saved before a load, and the load sets it to false.
		/// </summary>
		private static bool scoreDataWasModified = true;
		private static bool scoreDataKeyWasSelected = false;
		private static bool scoreWasFlushed = false;
		private static string selectedKey;
		private static float bestScoreProgressPopupStartXPosition;
		private static float bestScoreProgressPopupEndXPosition;
		private static float bestScoreCompletionPopupCurrentPosition;
		private static BestScoreProgressPopupCondition[] bestScoreProgressPopupCondition;
		/// <summary>
		/// A shared builder that FormatSeconds clears and reuses on each call.
		/// </summary>
		private static StringBuilder formattedString = new StringBuilder();
		/// <summary>
		/// While this is false, Print writes nothing.
		/// </summary>
		private static bool debug = false;

		/// <summary>
		/// Once it reaches 100 it stays frozen until Flush, because CalculateBestScoreProgress
		/// stops at 100.
		/// </summary>
		public static int bestScoreProgress { get { return _bestScoreProgress; } }

		/// <summary>
		/// Loading happens once per key: a different key drops the data held for the old one, so it
		/// is never saved under the new key.
		/// </summary>
		public static void SetKey(string key, bool loadScoreData = true)
		{
			// Calling again with the same key keeps the loaded data and does not read PlayerPrefs
			// again.
			if (key != selectedKey)
			{
				scoreDataWasLoaded = false;
			}
			selectedKey = key;
			if (loadScoreData)
			{
				LoadScore();
			}
		}

		public static string GetKey()
		{
			return selectedKey;
		}

		static string GetKeyWithPostfix(string key)
		{
			return key + SCORE_DATA_KEY_POSTFIX;
		}

		public static bool KeyWasSelected()
		{
			// Only null counts as unselected; an empty string is accepted as a key.
			if (selectedKey == null)
			{
				Print("Key not found.");
				return false;
			}
			return true;
		}

		public static void LoadScore()
		{
			if(!KeyWasSelected())
			{
				return;
			}
			// Loads only once per key; a missing entry gives a fresh ScoreData.
			if (!scoreDataWasLoaded)
			{
				scoreDataWasLoaded = true;
				scoreDataWasModified = false;
				_scoreData = LoadScore(selectedKey);
				OnScoreWasLoaded();
				Print("Score was loaded successfully!");
			}
			else
			{
				Print("Score was already loaded.");
			}
		}

		/// <summary>
		/// Reads a record for any key without changing the selected key or the loaded state.
		/// </summary>
		public static ScoreData LoadScore(string key)
		{
			string completeKey = GetKeyWithPostfix(key);
			if (PlayerPrefs.HasKey(completeKey))
			{
				return JsonUtility.FromJson<ScoreData>(PlayerPrefs.GetString(completeKey));
			}
			return new ScoreData();	
		}

		public static string GetSelectedKey()
		{
			return selectedKey;
		}

		public static void SetBestScoreProgressPopupCondition(BestScoreProgressPopupCondition[] _popupCondition)
		{
			bestScoreProgressPopupCondition = _popupCondition;
		}

		public static void SetBestScoreProgressPopupXPosition(float startXPos, float endXPos)
		{
			bestScoreProgressPopupStartXPosition = startXPos;
			bestScoreProgressPopupEndXPosition = endXPos;
		}

		public static float GetBestScoreProgressPopupXPosition()
		{ 
			// Maps progress 0–100 onto the span between the two positions. For example, start 10
			// and end 110 give a span of 100 and a step of 1, so progress 40 places the popup at
			// 50.
			float span = Mathf.Abs(bestScoreProgressPopupStartXPosition - bestScoreProgressPopupEndXPosition);
			float normalized = span / 100f;
			return bestScoreProgressPopupStartXPosition + (normalized * _bestScoreProgress);
		}

		public static bool IsTimeForBestScoreCelebration()
		{
			return isTimeForBestScoreCelebration;
		}

		public static void ClearBestScoreCelebration()
		{
			isTimeForBestScoreCelebration = false;
		}

		private static bool IsScoreDataWasLoaded()
		{
			if (!scoreDataWasLoaded)
			{
				Print("Score was not loaded.");
			}
			return scoreDataWasLoaded;
		}

		/// <summary>
		/// The best score is updated before progress, so a new best makes progress exactly 100. For
		/// example, with best 50 and current 40, adding 20 gives current 60, best 60 and progress
		/// 100.
		/// </summary>
		public static int AddScore(int score)
		{
			if (IsScoreDataWasLoaded())
			{
				scoreDataWasModified = true;
				scoreWasFlushed = false;
				currentScore += score;
				CalculateBestScore();
				CalculateBestScoreProgress();
				// The total keeps adding up across rounds and is not reset by Flush.
				_scoreData.totalScore += score;
				OnScoreUpdated(currentScore);
				return currentScore;
			}
			return 0;
		}

		public static int AddTotalPlayed(int value)
		{
			if (IsScoreDataWasLoaded())
			{
				scoreDataWasModified = true;
				scoreWasFlushed = false;
				_scoreData.totalPlayed += value;
				return _scoreData.totalPlayed;
			}
			return 0;
		}

		public static int GetTotalPlayed()
		{
			if (IsScoreDataWasLoaded())
			{
				return _scoreData.totalPlayed;
			}
			return 0;
		}

		public static long GetTotalTimeSpent()
		{
			if(IsScoreDataWasLoaded())
			{
				return _scoreData.totalTimespent;
			}
			return 0;
		}

		/// <summary>
		/// The fraction is cut off on each call, so repeated 0.9-second calls add 0. Unlike the
		/// other adders, this one leaves scoreWasFlushed as it is.
		/// </summary>
		public static long AddTotalTimeSpent(float elapsedSeconds)
		{
			if (IsScoreDataWasLoaded())
			{
				scoreDataWasModified = true;
				_scoreData.totalTimespent += (long)elapsedSeconds;
				return _scoreData.totalTimespent;
			}
			return 0;
		}

		public static string GetFormattedTotalTimeSpent()
		{
			if (IsScoreDataWasLoaded())
			{
				return FormatSeconds(_scoreData.totalTimespent);
			}
			return FormatSeconds(0);
		}

		/// <summary>
		/// Returned as stored; no method in this class changes the average.
		/// </summary>
		public static int GetAverage()
		{
			if (IsScoreDataWasLoaded())
			{
				return _scoreData.average;
			}
			return 0;
		}

		public static int GetCurrentScore()
		{
			return currentScore;
		}

		public static int GetLastScore()
		{
			if (IsScoreDataWasLoaded())
			{
				return _scoreData.lastScore;
			}
			return 0;
		}

		public static long GetTotalScore()
		{
			if (IsScoreDataWasLoaded())
			{
				return _scoreData.totalScore;
			}
			return 0;
		}

		public static int GetBestScore()
		{
			if (IsScoreDataWasLoaded())
			{
				return _scoreData.bestScore;
			}
			return 0;
		}

		public static void SaveScores()
		{
			// Writes only after a change since the last load or save, and only once data has been
			// loaded. After Flush, the last score it set is kept until a new round scores or is
			// counted.
			if (scoreDataWasLoaded && scoreDataWasModified)
			{
				scoreDataWasModified = false;
				if (!scoreWasFlushed)
				{
					_scoreData.lastScore = currentScore;
				}
				// Saves under the selected key, so the record goes back where SetKey loaded it
				// from.
				PlayerPrefs.SetString(GetKeyWithPostfix(GetKey()), JsonUtility.ToJson(_scoreData));
				Print("Score was saved!");
			}
		}

		/// <summary>
		/// This needs loaded data, because it writes to _scoreData without checking. It also resets
		/// the popup conditions so they can fire again in the next round.
		/// </summary>
		public static void Flush()
		{
			_scoreData.lastScore = currentScore;
			currentScore = 0;
			scoreWasFlushed = true;
			_bestScoreProgress = 0;
			isBestScoreWasExceeded = false;
			ClearProgressCompletionPopup();
			Print("Score was flushed");
		}

		private static void CalculateBestScore()
		{
			if (IsScoreDataWasLoaded()
				&& currentScore > _scoreData.bestScore)
			{
				// The exceed event and the celebration flag fire once per round; OnBestScoreUpdate
				// fires on every increase.
				if(!isBestScoreWasExceeded)
				{
					isBestScoreWasExceeded = true;
					isTimeForBestScoreCelebration = true;
					OnBestScoreExceed(currentScore);
				}
				_scoreData.bestScore = currentScore;
				OnBestScoreUpdate(currentScore);
			}
		}

		private static void CalculateBestScoreProgress()
		{
			if (_bestScoreProgress < 100
			    && IsScoreDataWasLoaded())
			{
				// The result is cut to a whole percent: best 80 and current 79 give 98 (98.75
				// truncated). Best 0 gives 0 and avoids dividing by zero.
				int progress = _scoreData.bestScore == 0 ? 0 : (int)(((float)currentScore / _scoreData.bestScore) * 100f);
				if (progress != _bestScoreProgress)
				{
					_bestScoreProgress = progress;
					OnBestScoreProgressValueChange(_bestScoreProgress);
				}
				CalculateProgressCompletionPopup();
			}
		}

		/// <summary>
		/// Uses the same formula as the stored progress but reads no state, so it works for any
		/// pair of scores.
		/// </summary>
		public static int GetBestScoreProgress(int _currentScore, int _bestScore)
		{
			return _bestScore == 0 ? 0 : (int)(((float)_currentScore / _bestScore) * 100f);
		}

		/// <summary>
		/// Each condition fires once per round until Flush clears it. Several conditions can fire
		/// in one call, each raising the event with the same progress.
		/// </summary>
		private static void CalculateProgressCompletionPopup()
		{
			if (bestScoreProgressPopupCondition != null)
			{
				for (int i = 0; i < bestScoreProgressPopupCondition.Length; i++)
				{
					if (bestScoreProgressPopupCondition[i].IsConditionMeetWithValue(_bestScoreProgress)
						&& !bestScoreProgressPopupCondition[i].WasPoppedUp())
					{
						bestScoreProgressPopupCondition[i].SetPoppedUp(true);
						OnShowBestScoreProgressCompletionPopup(_bestScoreProgress);
					}
				}
			}
		}

		private static void ClearProgressCompletionPopup()
		{
			if (bestScoreProgressPopupCondition != null)
			{
				for (int i = 0; i < bestScoreProgressPopupCondition.Length; i++)
				{
					bestScoreProgressPopupCondition[i].SetPoppedUp(false);
				}
			}
		}

		/// <summary>
		/// Parts that are zero are left out and each part ends with a space: 3725 gives "1h 2m 5s
		/// ". Zero or less gives "-".
		/// </summary>
		private static string FormatSeconds(double seconds)
		{
			if (seconds <= 0)
			{
				return "-";
			}
			var t = TimeSpan.FromSeconds(seconds);
			formattedString.Length = 0;
			if (t.Days > 0) formattedString.Append(t.Days.ToString()).Append("d ");
			if (t.Hours > 0) formattedString.Append(t.Hours.ToString()).Append("h ");
			if (t.Minutes > 0) formattedString.Append(t.Minutes.ToString()).Append("m ");
			if (t.Seconds > 0) formattedString.Append(t.Seconds.ToString()).Append("s ");
			return formattedString.ToString();
		}

		public static void Print(string @string)
		{
			if (debug)
			{
				Debug.Log("ScoreManager : " + @string);
			}
		}
	}
}
