/*
 * Serializable leaderboard entry whose stored Id is resolved to a platform-specific string on each
 * GetId call.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


[Serializable]
public class Leaderboard
{
    public bool expanded;
    [SerializeField] 
    private Id id = new Id();

    public string GetId()
    {
        return id.GetPlatformBasedId();
    }

    public Id GetID()
    {
        return id;
    }
}
