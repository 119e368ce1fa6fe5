// Start program: builds in code what the game's one Unity scene ("Gameplay") holds, with blank art:
// the app object, the camera and the world (SceneWorld.cs), the ad, house-ad, store, push, Facebook
// and gift objects, then the Canvas and the views (SceneUi.Build), each with the serialized field
// values a scene file would give them.
using System.Collections.Generic;
using com.ralvetro.services.PushNotificationService;
using MelvoVel.Foundation;
using PelravelHouseAd;
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

static partial class Scene
{
    public static void Build()
    {
        // The app object comes first: its Awake initialises the managers (locale, store, ads) that the
        // other objects' Awake and OnEnable use.
        GameObject app = Make("app");
        AppController controller = app.AddComponent<AppController>();
        Set(controller, "gameTimer", app.AddComponent<SimpleTimer>());
        Set(controller, "audioSource", app.AddComponent<AudioSource>());

        // Prefabs (Instantiate's originals) wait under an inactive holder, as assets outside the scene.
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        BuildCamera();
        Player[] characters = BuildWorld();
        BuildAds();
        BuildStore(characters);

        HouseAd houseAd = Make("HouseAd").AddComponent<HouseAd>();
        Set(houseAd, "buildId", "game");
        Set(houseAd, "delay", 5f);
        Set(houseAd, "debug", true);

        PushNotificationHandler push = Make("PushNotificationHandler").AddComponent<PushNotificationHandler>();
        Set(push, "oneSignalId_Android", "game-onesignal-app");
        Set(push, "googleAppId", "game-google-project");
        Set(push, "averageScoreThreshold", 20);
        Set(push, "expertScoreThreshold", 50);

        Make("SceneLoader").AddComponent<SceneLoader>();

        GameObject facebookBar = BuildFacebook(prefabs);
        GameObject gifts = BuildGiftNotification(prefabs);

        // The UI finds the world and the Facebook button built above.
        controller.preloadedViews = SceneUi.Build();
        Set(controller, "fadeOverlay", SceneUi.FadeOverlay);
        Transform canvas = GameObject.Find("Canvas").transform;
        facebookBar.transform.SetParent(canvas, false);
        gifts.transform.SetParent(canvas, false);
    }

    static void BuildAds()
    {
        GameObject go = Make("AdManager");
        AdManager manager = go.AddComponent<AdManager>();
        AdNetworks networks = go.AddComponent<AdNetworks>();
        AdPriorities priorities = go.AddComponent<AdPriorities>();

        AdMobAd admob = Make("AdMob", go.transform).AddComponent<AdMobAd>();
        Set(admob, "networkName", AdNetworkName.AdMob);
        Set(admob, "bannerAdId", Id("admob-banner"));
        Set(admob, "interstitialAdId", Id("admob-interstitial"));
        Set(admob, "rewardAdId", Id("admob-reward-video"));
        Set(admob, "customAdSize", new AdMobAd.CustomAdMobAdSize());
        Set(admob, "_interstitialRequestDelay", 5f);
        Set(admob, "_rewardVideoRequestDelay", 5f);

        AppLovinAd applovin = Make("AppLovin", go.transform).AddComponent<AppLovinAd>();
        Set(applovin, "id", Id("applovin-sdk-key"));
        Set(applovin, "_interstitialRequestDelay", 5f);
        Set(applovin, "_rewardVideoRequestDelay", 5f);

        Set(networks, "adNetworks", new List<AdNetwork> { admob, applovin });
        // AdMob first for the banner (AppLovin has none) and the interstitial, AppLovin first for videos.
        var admobFirst = new[] { AdNetworkName.AdMob, AdNetworkName.Applovin };
        var applovinFirst = new[] { AdNetworkName.Applovin, AdNetworkName.AdMob };
        foreach (string platform in new[] { "android", "ios" })
        {
            var priority = new AdPriority();
            Set(priority, "banner", admobFirst);
            Set(priority, "interstitial", admobFirst);
            Set(priority, "rewardVideo", applovinFirst);
            Set(priorities, platform, priority);
        }
        Set(manager, "adNetworks", networks);
        Set(manager, "adPriorities", priorities);
        // The ad flow's own log ("AdManager : ..."): which network showed what, and its events arriving.
        Set(manager, "_debugMode", true);
    }

    static Id Id(string id)
    {
        var value = new Id();
        value.SetAndroidId(id);
        value.SetiOSId(id);
        return value;
    }

    /// <summary>The character catalog: item ids are the store's goods (char1..char3) and the characters' names.</summary>
    static void BuildStore(Player[] characters)
    {
        InventoryStore store = Make("InventoryStore").AddComponent<InventoryStore>();
        var items = new InventoryItem[characters.Length];
        for (int i = 0; i < items.Length; i++)
        {
            GameObject character = characters[i].gameObject;
            items[i] = new InventoryItem { id = character.name, item = character, itemSprite = BlankSprite(character.name) };
        }
        Set(store, "items", new[] { new InventoryItems { type = InventoryItemType.Character, items = items } });
    }

    /// <summary>FBActionHandler, its event receiver and the Facebook bar (button, friends list, connect, fight popup).</summary>
    static GameObject BuildFacebook(Transform prefabs)
    {
        GameObject go = Make("Facebook");
        FBActionHandler fb = go.AddComponent<FBActionHandler>();
        go.AddComponent<FBEventReceiver>();
        Set(fb, "fbAppId", "game-facebook-app");
        fb.profileBar = BlankSprite("ProfileBar");
        fb.userProfileBar = BlankSprite("UserProfileBar");

        // The bar sits top right; the menu slides it in from (600, 675) to (430, 675) (MenuUi's
        // fbPanelEnd/Start), so its buttons sit near its origin to land on screen.
        GameObject bar = Make("FacebookBar", null, true, 600, 675);
        fb.fbButton = Make("FBButton", bar.transform, true, 50, 0);
        fb.fbButton.AddComponent<Image>();
        fb.fbButton.AddComponent<Animator>();
        Make("FBButtonClosed", fb.fbButton.transform, true).AddComponent<Image>();
        Make("FBButtonOpen", fb.fbButton.transform, true).SetActive(false);
        OnClick(fb.fbButton, fb, "ToggleFBBar", fb.fbButton.transform);

        fb.backDrop = Make("FBBackdrop", bar.transform, true);
        fb.backDrop.AddComponent<Image>();
        OnClick(fb.backDrop, fb, "ToggleFBBar", fb.fbButton.transform);
        fb.backDrop.SetActive(false);

        // Closed while parked right of x = 600; child 2 is the scroll view holding the rows.
        fb.friendList = Make("FriendList", bar.transform, true, 700, 0);
        Make("FriendListBg", fb.friendList.transform, true).AddComponent<Image>();
        Make("FriendListFrame", fb.friendList.transform, true).AddComponent<Image>();
        GameObject scroll = Make("FriendScroll", fb.friendList.transform, true);
        scroll.AddComponent<ScrollRect>();
        fb.FBScrollViewList = Make("FriendRows", scroll.transform, true);

        fb.connect = Make("ConnectButton", bar.transform, true, -150, 0);
        Translated("connect", fb.connect.transform, 0);
        OnClick(fb.connect, fb, "FBLogin");

        FightPopup fight = Make("FightPopup", bar.transform, true, 0, 400).AddComponent<FightPopup>();
        fight.rank1Icon = Make("Rank1Icon", fight.transform, true, -150, 50).AddComponent<Image>();
        fight.rank1Name = Label("Rank1Name", fight.transform, "", 0);
        fight.rank1Score = Label("Rank1Score", fight.transform, "", -30);
        fight.rank2Icon = Make("Rank2Icon", fight.transform, true, 150, 50).AddComponent<Image>();
        fight.rank2Name = Label("Rank2Name", fight.transform, "", -60);
        fight.rank2Score = Label("Rank2Score", fight.transform, "", -90);
        fight.gameObject.SetActive(false);
        fb.fightPopup = fight;

        // One friend's row; the own row shows invite and logout instead of gift and challenge.
        GameObject row = Make("FBScrollRow", prefabs, true);
        DataFB data = row.AddComponent<DataFB>();
        Make("RowBar", row.transform, true).AddComponent<Image>();
        data.userPic = Make("UserPic", row.transform, true, 0, 60).AddComponent<Image>();
        data.rank = Label("Rank", row.transform, "", 100);
        data.userName = Label("UserName", row.transform, "", 20);
        data.scoreText = Label("ScoreText", row.transform, "", -10);
        data.sendGiftButton = OnClick(Make("SendGiftButton", row.transform, true, -40, -50), data, "SendGift");
        data.challengeButton = OnClick(Make("ChallengeButton", row.transform, true, 40, -50), data, "Challenge");
        data.inviteButton = OnClick(Make("InviteButton", row.transform, true, -40, -50), fb, "Invite");
        data.logoutButton = OnClick(Make("LogoutButton", row.transform, true, 40, -50), fb, "FBLogout");
        Translated("send_gift", data.sendGiftButton.transform, 0);
        Translated("challenge", data.challengeButton.transform, 0);
        Translated("invite_your_friends", data.inviteButton.transform, 0);
        Translated("disconnect", data.logoutButton.transform, 0);
        data.inviteButton.SetActive(false);
        data.logoutButton.SetActive(false);
        fb.FBScrollRow = row;
        return bar;
    }

    /// <summary>GiftNotification and its popup prefab (hidden until its turn comes).</summary>
    static GameObject BuildGiftNotification(Transform prefabs)
    {
        GameObject go = Make("GiftNotification", null, true, 0, 300);
        GiftNotification notification = go.AddComponent<GiftNotification>();
        GameObject popup = Make("GiftPopup", prefabs, true);
        GiftPopup gift = popup.AddComponent<GiftPopup>();
        popup.AddComponent<Image>();
        gift.userPic = Make("GiftUserPic", popup.transform, true, 0, 100).AddComponent<Image>();
        gift.userName = Label("GiftUserName", popup.transform, "", 40);
        gift.giftStar = Label("GiftStars", popup.transform, "", -40);
        OnClick(Make("GiftPopupClose", popup.transform, true, 0, -120), gift, "DeleteSelf");
        popup.SetActive(false);
        notification.GiftPopup = popup;
        return go;
    }

    /// <summary>Makes go a button calling target's public method (with argument if given) when clicked.</summary>
    static GameObject OnClick(GameObject go, MonoBehaviour target, string method, Object argument = null)
    {
        if (go.GetComponent<Image>() == null)
        {
            go.AddComponent<Image>();
        }
        SceneButton call = go.AddComponent<SceneButton>();
        call.target = target;
        call.method = method;
        call.argument = argument;
        return go;
    }
}
