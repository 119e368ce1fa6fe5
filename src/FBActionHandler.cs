/*
 * Runs the game's social leaderboard panel. One instance persists across scenes and passes the
 * serialized app id to FBManager.InitFB. Login, logout, share, invite and score calls are
 * forwarded to FBManager, and the results are read back from its scoresList and friendList to
 * build rows under FBScrollViewList. LoadScore nulls both lists before querying, so
 * WaitForLoadScorePanel can poll until new scores arrive. LoadScorePanel then rebuilds the rows
 * and records the player's rank, and LoadFriends appends friends whose ids are not yet in
 * scorePresent. State changes go out through FireFBEvent to subscribers of the static
 * fbEventHandler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Linq;
using Facebook.Unity;
using MelvoVel.Foundation;
using FBIntegration;

public class FBActionHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; any later copy destroys itself, so every static
    /// caller reaches that first object.
    /// </summary>
    public static FBActionHandler Instance;

    public GameObject FBScrollRow;
    public GameObject FBScrollViewList;
    public GameObject friendList;
    public GameObject connect;
    public GameObject backDrop;
    public GameObject fbButton;

    public FightPopup fightPopup;  
    public Sprite profileBar;
    public Sprite userProfileBar;
    /// <summary>
    /// 1-based row position of the player, set by LoadScorePanel; ShowFightUI, isFightAvailable and
    /// the centering maths all read it.
    /// </summary>
    private int userRank;
    /// <summary>
    /// Score held by PublishPermission so PublishAuthCallBack can send it after a login result.
    /// </summary>
    private int myScore;
    /// <summary>
    /// Rows built so far by LoadScorePanel plus LoadFriends; only LoadScorePanel resets it to zero.
    /// </summary>
    private int userCount;
    private int friendLoadedCount;
    [SerializeField]
    private string fbAppId = string.Empty;
    /// <summary>
    /// Ids that already have a row; LoadFriends skips them so a friend with a score is not listed
    /// twice.
    /// </summary>
    private Dictionary<string, bool> scorePresent = new Dictionary<string, bool>();
    /// <summary>
    /// Profile pictures keyed by user id; it is never cleared, so each id's picture is downloaded
    /// once per session.
    /// </summary>
    public Dictionary<string, Sprite> spriteList = new Dictionary<string, Sprite>();
    /// <summary>
    /// Closed-panel anchored position, captured in Start; ToggleFBBar slides back to it.
    /// </summary>
    private Vector3 initPos;
    [HideInInspector]
    public bool isOpen;

    public delegate void FBEventHandler(FB_EVENTS events);
    public static event FBEventHandler fbEventHandler;

    public delegate void TapInFightUI();
    public static event TapInFightUI tapInFightUI;

    /// <summary>
    /// The null check makes firing with no subscribers a no-op.
    /// </summary>
    public static void FireFBEvent(FB_EVENTS events)
    {
        if (fbEventHandler != null)
        {
            fbEventHandler(events);
        }
    }

    public bool IsLoggedIn
    {
        get
        { 
            return FBManager.Instance.IsLoggedIn;
        }
    }

    public int UserCount { get { return userCount; } }

    void Start()
    {
        // Start runs after Awake, so this records the layout position before any slide has moved
        // the panel.
        initPos = friendList.GetComponent<RectTransform>().anchoredPosition;
    }

    void Awake()
    {       
        if (Instance == null)
        {
            Instance = this;                     
            DontDestroyOnLoad(gameObject);
            FBManager.Instance.InitFB(fbAppId);
        }
        else
        {
            Destroy(gameObject);
        }               
    }

    /// <summary>
    /// Reads the start position once, then lerps toward the target each frame. For example, with
    /// duration 0.3 at 60 fps, t grows by about 0.056 per frame and passes 1 after about 18 frames.
    /// Vector3.Lerp clamps t, so the last step lands exactly on the target.
    /// </summary>
    public static IEnumerator MoveTo(GameObject go, Vector3 position, float duration)
    {
        Vector3 startPosition = go.GetComponent<RectTransform>().anchoredPosition;               
        var t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            go.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(startPosition, position, t);           
            yield return null;
        }

    }  

    /// <summary>
    /// The open state is read from the panel's x position. Above 600 counts as closed and slides
    /// the panel to x -100. From -100 to 600 counts as open and slides it back to initPos. Below
    /// -100, nothing happens.
    /// </summary>
    public void ToggleFBBar(Transform fbButton)
    {
        if (friendList.GetComponent<RectTransform>().anchoredPosition.x > 600)
        {
            RepositionFriendList();
            backDrop.SetActive(true);      
            isOpen = true;
            // While the panel is open, the button's animator is stopped and child 1 is shown
            // instead of child 0; the close branch reverses all three.
            fbButton.GetComponent<Animator>().enabled = false;
            fbButton.GetChild(0).gameObject.SetActive(false);
            fbButton.GetChild(1).gameObject.SetActive(true);
            StartCoroutine(MoveTo(friendList, new Vector3(-100, initPos.y, 0), 0.3f));         
        }
        else if(friendList.GetComponent<RectTransform>().anchoredPosition.x >= -100)
        {       
            backDrop.SetActive(false);
            isOpen = false;
            fbButton.GetComponent<Animator>().enabled = true;
            fbButton.GetChild(0).gameObject.SetActive(true);
            fbButton.GetChild(1).gameObject.SetActive(false);
            StartCoroutine(MoveTo(friendList, initPos, 0.3f));  
        }
    }
  
    public void StartPlay()
    {
        if (tapInFightUI != null)
            tapInFightUI();
    }

    public void GetFriends()
    {      
        FBManager.Instance.GetFriends();
        GetInvitableFriends();
    }

    public void GetRequests()
    {            
        // The response is handled by RequestResponse.
        FB.API("/me/apprequests?fields=data,from,to,id,object", HttpMethod.GET, RequestResponse);
    }

    public void CheckFBConnection()
    {
        FBManager.Instance.CheckNetConnection();
    }

    /// <summary>
    /// For each pending app request, a second Graph call reads its object. If the object has a
    /// type, the request is deleted, and then, whatever the delete returns, the sender's 128x128
    /// picture is fetched and a gift notification is shown. A request with no object is only
    /// deleted. A failed listing is just logged.
    /// </summary>
    public void RequestResponse(IGraphResult result)
    {        
        if (result.Error == null)
        {           
            var dict = Util.DeserializeJSONRequest(result.RawResult);
            // Assumes the response has a "data" list; each entry must have "from", "to" and "id".
            List<object> objects = dict["data"] as List<object>;

            for (int i = 0; i < objects.Count; i++)
            {
                var value = objects[i] as Dictionary<string, object>;

                var fromValue = value["from"] as Dictionary<string, object>;
                var toValue = value["to"] as Dictionary<string, object>;
                string fromName = fromValue["name"] as string;
                string fromID = fromValue["id"] as string;
                string requestID = value["id"] as string;

                //if there is a message
                if (value.ContainsKey("message"))
                {
                    string message = value["message"] as string;
                    Debug.Log("Sender message: " + message);
                }

                //to
                string toName = toValue["name"] as string;
                string toId = toValue["id"] as string;

                // confirm the object id
                FB.API(requestID + "?fields=object,from", HttpMethod.GET, delegate(IGraphResult graphResult)
                {                    
                    if (graphResult.ResultDictionary.ContainsKey("object"))
                    {
                        var data = graphResult.ResultDictionary["object"] as Dictionary<string, object>;
                        if (data.ContainsKey("type"))
                        {                          
                            // This count is passed to ShowGiftNotif.
                            int starCount = 25;
                            if (data["id"].ToString()=="1392415254105513")
                                starCount = 25;
                            
                            Debug.Log("you got " + starCount + " stars from " + fromName + " " + fromID);
                            FB.API(requestID, HttpMethod.DELETE, delegate(IGraphResult deleteResult)
                                {
                                    FB.API(Util.GetPictureURL(fromID.ToString(), 128, 128, null), HttpMethod.GET, delegate(IGraphResult pictureResult)
                                        {                                              
                                            if (pictureResult.Error != null)
                                            {
                                                Debug.Log(pictureResult.Error);
                                            }
                                            else
                                            {                                    
                                                // The rect matches the 128x128 size asked for in
                                                // GetPictureURL, with the pivot at the bottom-left
                                                // corner.
                                                Sprite sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                                                GiftNotification.Instance.ShowGiftNotif(fromName, sprite, starCount);
                                            }
                                        });
                                });
                        }
                    }
                    else
                    {                    
                        FB.API(requestID, HttpMethod.DELETE, delegate(IGraphResult deleteResult)
                        {                        
                        });       
                    }
                });
            }
        }
        else
        {
            Debug.Log("Something went wrong. " + result.Error);
        }
    }

    /// <summary>
    /// Static, so it can also be called from LoadScore and GetFriends; the callback stores the raw
    /// list on FBManager.
    /// </summary>
    public static void GetInvitableFriends()
    {
        string query = "/me/invitable_friends?fields=id,first_name";
        FB.API(query, HttpMethod.GET, GetInvitableFriendsCallback);
    }

    private static void GetInvitableFriendsCallback(IGraphResult result)
    {
        Debug.Log("GetInvitableFriendsCallback");
        // On error the previous invitableFriendList is left as it was.
        if (result.Error != null)
        {
            return;
        }

        object data;

        if (result.ResultDictionary.TryGetValue("data", out data))
        {
            FBManager.Instance.invitableFriendList = ((List<object>)data);
        }
    }
       
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {           
        }
    }

    public void FBLogin()
    {
        connect.SetActive(false);
        // A persistent flag recording that the login button was pressed.
        PlayerPrefs.SetInt("FBLoginPressed", 1);

        FBManager.Instance.LogInFB();       
    }

    public void FBLogout()
    {
        FB.LogOut();     
        // Clears the flag at once and fires LOGOUT, so FBEventReceiver shows the connect button
        // and hides the rows.
        FBManager.Instance.IsLoggedIn = false;
        FireFBEvent(FB_EVENTS.LOGOUT);    
    }

    /// <summary>
    /// Uses Android JNI wrappers to walk the package manager's installed-package list, and returns
    /// true on the first exact packageName match.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");      	
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int list_size = appList.Call<int>("size");

        for (int i = 0; i < list_size; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageName = appInfo.Get<string>("packageName");

            if (packageName.CompareTo(package) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public void FBLike()
    {
        Application.OpenURL(LinkManager.GetLink(LinkName.CyravanFBPage));
    }

    public void ShareHighScoreOnFB()
    {
        // The success flag is ignored; only the best score from ScoreManager is shared.
        FBManager.Instance.ShareScoreOnFB((success) =>
            {
            }, ScoreManager.GetBestScore());
    }

    public void ShareScoreOnFB(int score)
    {
        FBManager.Instance.ShareScoreOnFB((success) =>
            {
            }, score);
    }

    public void Invite()
    {
        Debug.Log("invite pressed");
        FBManager.Instance.InviteAppUsers();
    }

    public void InviteAppUsers()
    {       
        FBManager.Instance.InviteAppUsers();
    }

    /// <summary>
    /// Both lists are nulled before querying, so code polling scoresList, such as
    /// WaitForLoadScorePanel, waits for the new result instead of using old data.
    /// </summary>
    public void LoadScore()
    {       
        FBManager.Instance.scoresList = null;
        FBManager.Instance.friendList = null;
        FBManager.Instance.QueryScores();
        GetInvitableFriends();
    }

    public void SendScore(int score)
    {       
        PublishPermission(score);
    }

    /// <summary>
    /// Yields once a frame for as long as scoresList stays null, then builds the rows.
    /// </summary>
    IEnumerator WaitForLoadScorePanel()
    {      
        Debug.Log("wait for 1");
        while (FBManager.Instance.scoresList == null)
        {           
            yield return null;
        }
 
        Debug.Log("wait for 2");
        LoadScorePanel();
    }   

    public bool isFightAvailable()
    {
        Debug.Log("user rank " + userRank);
        // Rank 1 has nobody above the player to fight.
        return FB.IsLoggedIn && userRank > 1;
    }
      
    /// <summary>
    /// Rows are children in rank order, so child userRank-2 is the player just above, and child
    /// userRank-1 is the player. For example, with userRank 3, children 1 and 2 hold ranks 2 and 3.
    /// This needs userRank of at least 2, as isFightAvailable checks.
    /// </summary>
    public void ShowFightUI(bool value)
    {        
        fightPopup.gameObject.SetActive(value);
        DataFB rank1 = FBScrollViewList.transform.GetChild(userRank - 2).GetComponent<DataFB>();  
        DataFB rank2 = FBScrollViewList.transform.GetChild(userRank - 1).GetComponent<DataFB>(); 
 
        fightPopup.SetData(rank1, rank2);
    }

    public void ShowFriendListUI(bool value)
    {
        if (userCount > 0)
        {          
        }
    }

    /// <summary>
    /// Only hides the rows; userCount, scorePresent and userRank keep their values.
    /// </summary>
    public void DeleteInfo()
    {     
        for (int i = 0; i < FBScrollViewList.transform.childCount; i++)
            FBScrollViewList.transform.GetChild(i).gameObject.SetActive(false);
    }

    /// <summary>
    /// Rows whose score text was left empty, such as zero scores and friends added by LoadFriends,
    /// stay empty. The player's own row is relabelled with the translated "you".
    /// </summary>
    public void UpdateScoreLocalization()
    {
        connect.transform.GetChild(0).GetComponent<Text>().text = LocaleManager.Translate("connect");

        for (int i = 0; i < FBScrollViewList.transform.childCount; i++)
        {
            var dataFb = FBScrollViewList.transform.GetChild(i).GetComponent<DataFB>();
            if (dataFb.scoreText.text.ToString() != string.Empty)
                dataFb.scoreText.text = LocaleManager.Translate("score") + "    " + dataFb.score;


            if (dataFb.ID == FBManager.Instance.ID)
                dataFb.userName.text = LocaleManager.Translate("you");
        }
    }

    public void RepositionFriendList()
    {
        // Centers the list on the player's rank: each rank offset is 123*2*2 = 492 units. For
        // example, with userCount 6 and userRank 2, Buffer is 2 and x = (2-1)*492 = 492.
        float Buffer = (userCount - 1) / 2.5f;    
        float x = (Buffer - (userRank - 1)) * (123 * 2) * 2;   
        FBScrollViewList.transform.localPosition = new Vector3(x, FBScrollViewList.transform.localPosition.y, 0);
    }

    /// <summary>
    /// Appends one row per friend in FBManager.friendList that is not in scorePresent. Rank numbers
    /// continue after the score rows, and the score is stored as "0" with empty score text.
    /// friendList must not be null.
    /// </summary>
    public void LoadFriends()
    {
        foreach (object obj in FBManager.Instance.friendList)
        {       
            var entry = (Dictionary<string, object>)obj;            
            string score = "0";
            string userName = string.Empty;         
            string userID = string.Empty;        
            userName = entry["name"].ToString();          
            userID = entry["id"].ToString();

            if (scorePresent.ContainsKey(userID))
            {             
                continue;
            }

            scorePresent[userID] = true;
            userCount++;

            GameObject ScrollRow = Instantiate(FBScrollRow);
            ScrollRow.transform.SetParent(FBScrollViewList.transform);
            ScrollRow.transform.localScale = Vector3.one;
            ScrollRow.transform.localRotation = Quaternion.identity;
            ScrollRow.transform.localPosition = Vector3.zero;
            ScrollRow.transform.GetChild(0).GetComponent<Image>().sprite = profileBar;                    
                
            DataFB dataFB = ScrollRow.GetComponent<DataFB>();
            dataFB.userName.text = userName;         

            dataFB.rank.text = userCount.ToString();
            // This text is overwritten with empty on the next line, so friend rows show no score.
            dataFB.scoreText.text = LocaleManager.Translate("score") + "    " + score;
            dataFB.scoreText.text = string.Empty;
            dataFB.ID = userID;
            dataFB.score = score;
            Image UserAvatar = dataFB.userPic;

            // The same centering formula as RepositionFriendList, recomputed as userCount grows.
            float Buffer = (userCount - 1) / 2.5f;    
            float x = (Buffer - (userRank - 1)) * (123 * 2) * 2;  
                   
            // Movement is set to Unrestricted while the position is set directly; MakeElastic
            // restores Elastic 0.1 seconds later.
            friendList.transform.GetChild(2).GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;

            Invoke("MakeElastic", 0.1f);

            FBScrollViewList.transform.localPosition = new Vector3(x, FBScrollViewList.transform.localPosition.y, 0);

            // A cached sprite is applied at once; otherwise the picture is downloaded. The
            // callback tests UserAvatar because LoadScorePanel may have destroyed the row before
            // the response arrives, and a destroyed Unity object tests false.
            if (!spriteList.ContainsKey(userID))
            {
                FB.API(Util.GetPictureURL(userID.ToString(), 128, 128, null), HttpMethod.GET, delegate(IGraphResult pictureResult)
                       {                            
                    if (pictureResult.Error == null)
                    {                        
                        spriteList[userID] = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                        if (UserAvatar)                       
                            UserAvatar.sprite = spriteList[userID];                        
                    }
                });
            }
            else
            {
                UserAvatar.sprite = spriteList[userID];
            }
        } 
    }

    public void MakeElastic()
    {
        friendList.transform.GetChild(2).GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Elastic;    
    }

    /// <summary>
    /// Destroys the old rows, resets userCount and scorePresent, then builds one row per scoresList
    /// entry in list order. The rank is the entry's 1-based position. Each entry needs "score" plus
    /// a "user" dictionary holding "name" and "id".
    /// </summary>
    public void LoadScorePanel()
    {       
        foreach (Transform child in FBScrollViewList.transform)        
            Destroy(child.gameObject);     
       
        userCount = 0;
        scorePresent.Clear();     

        foreach (object obj in FBManager.Instance.scoresList)
        {
            userCount++;
            var entry = (Dictionary<string, object>)obj;           
            string score = string.Empty;
            string userName = string.Empty;
            string userID = string.Empty;

            var user = (Dictionary<string, object>)entry["user"];          
            score = entry["score"].ToString();
            userName = user["name"].ToString();        
            userID = user["id"].ToString();          

            GameObject ScrollRow = Instantiate(FBScrollRow);
            ScrollRow.transform.SetParent(FBScrollViewList.transform);
            ScrollRow.transform.localScale = Vector3.one;
            ScrollRow.transform.localRotation = Quaternion.identity;
            ScrollRow.transform.localPosition = Vector3.zero;
            ScrollRow.transform.GetChild(0).GetComponent<Image>().sprite = profileBar;         

            DataFB dataFB = ScrollRow.GetComponent<DataFB>();
            dataFB.userName.text = userName;          
            dataFB.rank.text = userCount.ToString();   
            dataFB.ID = userID;
            dataFB.scoreText.text = LocaleManager.Translate("score") + "    " + score;

            // int.Parse runs before the empty check; a zero score leaves the score text empty, as
            // friend rows do.
            if (int.Parse(score) == 0 || score == string.Empty)
            {
                dataFB.scoreText.text = string.Empty;
            }

            dataFB.score = score;
            scorePresent[userID] = true;             

            Image UserAvatar = dataFB.userPic;

            // On the player's own row: use the highlighted bar, store the rank, swap gift and
            // challenge buttons for invite and logout, and center the list on this row.
            if (dataFB.ID == FBManager.Instance.ID)
            {               
                ScrollRow.transform.GetChild(0).GetComponent<Image>().sprite = userProfileBar;               
                userRank = userCount;            
                dataFB.sendGiftButton.SetActive(false);
                dataFB.challengeButton.SetActive(false);
                dataFB.userName.text = LocaleManager.Translate("you");
                dataFB.inviteButton.SetActive(true);
                dataFB.logoutButton.SetActive(true);

                // Uses scoresList.Count because userCount is still partial while this loop runs.
                float Buffer = (FBManager.Instance.scoresList.Count - 1) / 2.5f;    
                float x = (Buffer - (userRank - 1)) * (123 * 2) * 2;  

                friendList.transform.GetChild(2).GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
                
                Invoke("MakeElastic", 0.1f);

                FBScrollViewList.transform.localPosition = new Vector3(x, FBScrollViewList.transform.localPosition.y, 0);
            }

            if (!spriteList.ContainsKey(userID))
            {
                FB.API(Util.GetPictureURL(userID.ToString(), 128, 128, null), HttpMethod.GET, delegate(IGraphResult pictureResult)
                      {     
                    if (pictureResult.Error == null)
                    {                       
                        spriteList[userID] = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
                        if (UserAvatar)                        
                            UserAvatar.sprite = spriteList[userID];                      
                    }
                });
            }
            else
            {
                UserAvatar.sprite = spriteList[userID];
            }
        }    
    }

    public void Challenges()
    {
        FBManager.Instance.RequestChallenge(null, 0);
    }

    /// <summary>
    /// Does nothing when logged out or when the score is 0. The score is sent only if the current
    /// token already holds publish_actions; myScore is stored either way for PublishAuthCallBack.
    /// </summary>
    public void PublishPermission(int score)
    {        
        if (!Instance.IsLoggedIn || score == 0)
            return;
        
        myScore = score;
                                                       
        if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {         
            FBManager.Instance.SendScore(score);
        }
    }
       
    void PublishAuthCallBack(ILoginResult result)
    {
        Debug.Log("publish " + result);

        // Sends the score stored by PublishPermission only when the login result has no error.
        if (result.Error == null)
        {
            FBManager.Instance.SendScore(myScore);
        }
    }
}
