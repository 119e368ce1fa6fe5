/*
 * Serializable per-level record that ties a LevelKey to one leaderboard and an ordered achievement
 * list; GameCenterManager finds the record whose key matches and asks it for the ids to report.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameCenterInfo
{
    [SerializeField]
    private LevelKey levelKey; // For level identification only as level keys arrangement can be altered anytime.
    public bool expanded;
    public bool isLeaderboardExpanded;
    public bool isAchievementExpanded;
    
    [SerializeField] 
    private Leaderboard leaderboard = new Leaderboard();

    [SerializeField]
    private List<Achievement> achievements = new List<Achievement>();

    public LevelKey GetLevelKey()
    {
        return levelKey;
    }

    public void SetLevelKey(LevelKey levelKey)
    {
        this.levelKey = levelKey;
    }

    public Leaderboard GetLeaderboard()
    {
        return leaderboard;
    }

    public void SetLeaderboard(Leaderboard leaderboard)
    {
        this.leaderboard = leaderboard;
    }

    public List<Achievement> GetAchievements()
    {
        return achievements;
    }

    /// <summary>
    /// Appends, so calling twice with the same entry lists it twice.
    /// </summary>
    public void SetAchievement(Achievement achievement)
    {
        achievements.Add(achievement);
    }

    /// <summary>
    /// Returns the id of the first achievement whose IsCompleted(score) is false, or null for an
    /// empty list or when none qualifies; milestones [20, 50] with score 50 and no flags yield the
    /// second entry's id.
    /// </summary>
    public String GetAchievementId(int score)
    {
        int count = achievements.Count;
        for (int i = 0; i < count; i++)
        {
            if (!achievements[i].IsCompleted(score))
            {
                return achievements[i].GetId();
            }
        }

        return null;
    }
    
    public string GetLeaderboardId()
    {
        return leaderboard.GetId();
    }
}
