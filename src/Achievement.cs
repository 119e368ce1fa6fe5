/*
 * Pairs a score milestone with a platform id, keeping a local completion flag as a PlayerPrefs int
 * stored under that id.
 */
using System;
using UnityEngine;
[Serializable]
public class Achievement
{
    [SerializeField]
    private int milestone;

    [SerializeField]
    private Id id;
    public bool expanded;

    public string GetId()
    {
        return id.GetPlatformBasedId();
    }

	public Id GetID()
    {
        return id;
    }

    public int GetMilestone()
    {
        return milestone;
    }

    public void SetMilestone(int milestone)
    {
        this.milestone = milestone;
    }

    /// <summary>
    /// False only when the argument equals milestone and the stored flag is 0 or missing; with
    /// milestone 50, a score of 30 returns true.
    /// </summary>
    public bool IsCompleted(int milestone)
    {
        return this.milestone == milestone && PlayerPrefs.GetInt(GetId()) == 0 ? false : true;
    }

    public void Complete()
    {
        PlayerPrefs.SetInt(GetId(), 1);
    }
}
