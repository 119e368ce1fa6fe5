using System.Collections.Generic;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the Facebook friends bar (the FBScrollRow prefab); FBActionHandler fills it.
/// </summary>
public class DataFB : MonoBehaviour
{
    public Image userPic;
    public Text userName;
    public string score;
    public Text scoreText;
    public Text rank;
    public string ID;
    public GameObject sendGiftButton;
    public GameObject challengeButton;
    public GameObject inviteButton;
    public GameObject logoutButton;

    /// <summary>
    /// The row's gift button: sends this friend a gift request.
    /// </summary>
    public void SendGift()
    {
        FBManager.Instance.SendGift(new List<string> { ID });
    }

    /// <summary>
    /// The row's challenge button: challenges this friend to beat the best score.
    /// </summary>
    public void Challenge()
    {
        FBManager.Instance.RequestChallenge(new List<string> { ID }, ScoreManager.GetBestScore());
    }
}
