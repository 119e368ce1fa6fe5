// Start program: builds in code the UI objects a Unity scene would hold (blank art): the menu view
// (header, play buttons, gifts, footer, settings panel, what's new) and the in-game HUD view.
using MelvoVel.Foundation;
using PelravelHouseAd;
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

static partial class SceneUi
{
    /// <summary>
    /// Music sources go under a "Music" holder on the Canvas instead of under the menu view, so
    /// hiding the menu view does not take them with it; each clip is a blank 60-second loop that
    /// does not play on Awake.
    /// </summary>
    static MenuUi BuildMenu(Canvas mainCanvas)
    {
        // The music plays on into the HUD, so its sources sit outside the menu view.
        Transform music = Make("Music", canvas, true).transform;
        AudioSource normalMusic = Sound("MenuMusic", music, 60, true);
        AudioSource christmasMusic = Sound("ChristmasMusic", music, 60, true);

        // View names the object "Menu" and sets its _name, which Show prints as the current view
        // and which the Changer buttons target.
        MenuUi menu = View<MenuUi>(UiViewName.Menu);
        Transform view = menu.transform;
        // Each World call takes the last object of that type already in the scene and throws if
        // there is none, so Scene.Build must build the world before the UI.
        menu.themes = World<Themes>();
        menu.paltforms = World<Platforms>();
        menu.backgrounds = World<Backgrounds>();
        menu.foregrounds = World<Foregrounds>();
        // GameObject.Find looks objects up by name; these two are the world's, built earlier by
        // BuildWorld.
        menu.gameplay = GameObject.Find("Gameplay");
        menu.gameplayElement = GameObject.Find("GameplayElement");
        menu.mainCanvas = mainCanvas;
        menu.mainCamera = Camera.main;
        menu.bgSoundNormal = normalMusic;
        menu.bgSoundChristmas = christmasMusic;

        // Header: last and best score, balance; the best-score celebration above them.
        RectTransform header = Rect("Header", Rect("MenuTop", view, 0, 800));
        menu.header = header;
        // The celebration sits 155 above the header and 200 left of it, with its text at its own
        // origin.
        menu.bestScoreCelebrationRect = Rect("BestScoreCelebration", header, -200, 155);
        menu.bestScoreCelebrationText = Label("BestScoreCelebrationText", menu.bestScoreCelebrationRect, "", 0);
        // Best and last score share y -22; Show orders texts by y only, and its sort is stable, so
        // the two print in the engine's find order.
        menu.bestScore = Label("BestScore", header, "", -22);
        menu.scoreText = Label("LastScore", header, "", -22);
        menu.balance = Label("Balance", header, "", -160);
        menu.balanceRect = menu.balance.rectTransform;
        menu.bestScoreCelebrationParticles = Particles("BestScoreCelebrationParticles", view);

        // Play (mode 0) and the Christmas mode (1); the periodic revive offer below them.
        GameObject play = Button("PlayButton", view, 0, 100, () => menu.Play(0));
        menu.playButtonRect = (RectTransform)play.transform;
        Translated("tap_to_play", play.transform, -80);
        Button("ChristmasPlayButton", view, 0, -100, () => menu.Play(1));
        // Both revive icons sit at the button's origin, as overlapping children of it.
        menu.periodicRevivalButton = Button("PeriodicRevivalButton", view, 0, -250, menu.PeriodicRevival);
        menu.periodicCoinReviveIcon = Img("CoinReviveIcon", menu.periodicRevivalButton.transform).gameObject;
        menu.periodicVideoReviveIcon = Img("VideoReviveIcon", menu.periodicRevivalButton.transform).gameObject;
        menu.resumeText = Label("ResumeText", menu.periodicRevivalButton.transform, "", -50);

        // The gift row sits 400 below the centre: free gifts at x 300, the random character offer
        // at x -300.
        menu.giftButton = BuildGifts(menu, Rect("Gifts", view, 0, -400));

        // Footer: stats, shop, wheel and settings.
        RectTransform footer = Rect("Footer", Rect("MenuBottom", view, 0, -800));
        menu.footerButton = footer;
        // Stats, shop and wheel are UiViewChanger buttons targeting views in the Gameplay scene,
        // so `click StatsButton` runs ChangeView and opens the Stats view.
        menu.statText = Label("StatsText", Changer("StatsButton", footer, -300, 0, UiViewName.Stats).transform, "", -60);
        Translated("purchase", Changer("ShopButton", footer, -100, 0, UiViewName.Purchase).transform, -60);
        Translated("fortune_wheel", Changer("WheelButton", footer, 100, 0, UiViewName.FortuneWheel).transform, -60);

        // Settings: the button slides in a panel of buttons; tapping the backdrop closes it.
        SettingsButton settings = Make("Settings", view, true).AddComponent<SettingsButton>();
        menu.settingsMenu = settings;
        Translated("settings", Button("SettingsButton", footer, 300, 0, settings.Open).transform, -60);
        // The backdrop is the settings' buttonPanel, and clicking it calls Close.
        settings.buttonPanel = Button("SettingsBackdrop", settings.transform, 0, 0, settings.Close);
        RectTransform panel = Rect("SettingsPanel", settings.transform);
        settings.buttonParent = panel;
        menu.soundButton = Button("SoundButton", panel, 0, 300, menu.ToggleSound).GetComponent<Image>();
        menu.soundOnSprite = BlankSprite("SoundOn");
        menu.soundOffSprite = BlankSprite("SoundOff");
        menu.shareText = Label("ShareText", Button("ShareButton", panel, 0, 200, menu.ShareScreen).transform, "", 0);
        // The language button is made with Img rather than Button, so it carries no SceneButton,
        // and `click LanguageButton` finds no handler on it.
        menu.languageText = Label("LanguageText", Img("LanguageButton", panel, 0, 100).transform, "", 0);
        menu.tutorialText = Label("TutorialText", Changer("TutorialButton", panel, 0, 0, UiViewName.Tutorial).transform, "", 0);
        // LoadMoreGameScene is a static method on HouseAd, bound directly without any instance.
        menu.moreGamesText = Label("MoreGamesText", Button("MoreGamesButton", panel, 0, -100, HouseAd.LoadMoreGameScene).transform, "", 0);
        Translated("rate", Button("RateButton", panel, 0, -200, menu.Rate).transform, 0);
        Button("RemoveAdButton", panel, 0, -300, menu.RemoveAd);
        Button("LeaderboardButton", panel, -150, -400, menu.ShowLeaderboardUi);
        Button("AchievementsButton", panel, 150, -400, menu.ShowAchievementUi);

        // Facebook: the bar's button and panel are the Facebook part of the scene.
        FBActionHandler fb = World<FBActionHandler>();
        // fbButton's parent is the FacebookBar made in Scene.BuildFacebook, a UI object, so the
        // cast to RectTransform holds; the menu slides that bar as its Facebook panel.
        menu.fbButton = fb.fbButton.transform;
        menu.fbPanelRect = (RectTransform)fb.fbButton.transform.parent;
        // The Facebook bar is the menu's only extra object.
        menu.objects = new GameObject[] { menu.fbPanelRect.gameObject };

        menu.whatsNew = BuildWhatsNew(view);
        return menu;
    }

    /// <summary>The menu's free gifts (one shown at a time) and the random character offer.</summary>
    static GiftButton BuildGifts(MenuUi menu, Transform parent)
    {
        // GiftButton is created with new rather than AddComponent, so it is a plain holder of
        // references that the menu keeps.
        var gift = new GiftButton();
        // The background and the three gift buttons all sit at (300, 0) on top of one another.
        gift.freeGiftBtnBg = Img("FreeGiftBackground", parent, 300, 0).gameObject;
        Translated("free", gift.freeGiftBtnBg.transform, 60);
        gift.oneTimeGiftButton = Button("OneTimeGiftButton", parent, 300, 0, menu.GiveOneTimeGift).GetComponent<Image>();
        gift.periodicGiftButton = Button("PeriodicGiftButton", parent, 300, 0, menu.GivePeriodicCoinGift).GetComponent<Image>();
        gift.videoGiftButton = Button("VideoGiftButton", parent, 300, 0, menu.GiveVideoCoinGift).GetComponent<Image>();
        gift.freeGiftParticle = Particles("FreeGiftParticle", parent);
        gift.randomCharButton = Button("RandomCharButton", parent, -300, 0, menu.GiveRandomChar);
        gift.randomCharButtonImg = gift.randomCharButton.GetComponent<Image>();
        gift.randomCharImage = Img("RandomCharImage", gift.randomCharButton.transform);
        // This label and the what's-new title are both named "new", so Show prints them under the
        // same name.
        Translated("new", gift.randomCharButton.transform, 60);
        gift.randomCharParticle = Particles("RandomCharParticle", parent);
        gift.periodicGiftCoinSprite = BlankSprite("PeriodicGiftCoin");
        gift.oneTimeGiftCoinSprite = BlankSprite("OneTimeGiftCoin");
        gift.videoGiftButtonSprite = BlankSprite("VideoGift");
        gift.videoGiftCoinSprite = BlankSprite("VideoGiftCoin");
        gift.giftBoxSprite = BlankSprite("GiftBox");
        gift.oneTimeGiftBoxSprite = BlankSprite("OneTimeGiftBox");
        gift.randChargiftBoxSprite = BlankSprite("RandomCharGiftBox");
        gift.giftOpenSprite = BlankSprite("GiftOpen");
        // The thresholds are set directly, as the serialized values the scene would hold.
        gift.oneTimeFreeGiftThreshold = 2;
        gift.periodicFreeGiftThreshold = 6;
        gift.randomCharPurchaseThreshold = 25;
        return gift;
    }

    /// <summary>The what's-new popup, hidden until the menu shows it.</summary>
    static WhatsNew BuildWhatsNew(Transform parent)
    {
        GameObject go = Make("WhatsNew", parent, true);
        WhatsNew whatsNew = go.AddComponent<WhatsNew>();
        // WhatsNew's fields are set through Set by name, which also reaches private fields
        // declared on base classes.
        Set(whatsNew, "overlay", Img("WhatsNewOverlay", go.transform));
        // The overlay fades from 0.7 black to clear, the light from white to clear, and the body
        // scales from one to zero.
        Set(whatsNew, "overlayStartColor", new Color(0, 0, 0, 0.7f));
        Set(whatsNew, "overlayEndColor", new Color(0, 0, 0, 0));
        Set(whatsNew, "light", Img("WhatsNewLight", go.transform));
        Set(whatsNew, "lightStartColor", Color.white);
        Set(whatsNew, "lightEndColor", new Color(1, 1, 1, 0));
        Set(whatsNew, "lightRotateSpeed", 30f);
        Transform body = Make("WhatsNewBody", go.transform, true).transform;
        Set(whatsNew, "body", body);
        Set(whatsNew, "bodyStartScale", Vector3.one);
        Set(whatsNew, "bodyEndScale", Vector3.zero);
        Set(whatsNew, "newUpdateText", Label("NewUpdateText", body, "", 200));
        Set(whatsNew, "modeTitleText", Translated("new", body, 100));
        // The mode name is the only literal text here; the other labels start empty.
        Set(whatsNew, "modeNameText", Label("ModeName", body, "Christmas mode", 50));
        Set(whatsNew, "newCharacterText", Label("NewCharacterText", body, "", -50));
        Button("WhatsNewCloseButton", body, 0, -200, whatsNew.CloseUI);
        // Built active so its parts can be added, then hidden until the menu shows it.
        go.SetActive(false);
        return whatsNew;
    }

    static HudUi BuildHud()
    {
        // The HUD reads the same world objects as the menu, so both views drive one shared world.
        HudUi hud = View<HudUi>(UiViewName.Hud);
        Transform view = hud.transform;
        // The HUD gets the last Player built, whichever character that happens to be.
        hud.player = World<Player>();
        hud.parallaxer = World<Parallaxer>();
        hud.themes = World<Themes>();
        hud.paltforms = World<Platforms>();
        hud.backgrounds = World<Backgrounds>();
        hud.foregrounds = World<Foregrounds>();
        hud.gameplay = GameObject.Find("Gameplay");
        hud.gameplayElement = GameObject.Find("GameplayElement").transform;
        // An empty array, where the menu lists the Facebook bar.
        hud.objects = new GameObject[0];
        // A one-second blank clip that does not loop.
        hud.flySound = Sound("FlySound", view);
        hud.chrismasParticle = Particles("ChristmasParticle", view);

        // Header: balance, score, and the bar of progress toward the best score.
        RectTransform top = Rect("HudTop", view, 0, 800);
        RectTransform header = Rect("HudHeader", top);
        hud.headerRect = header;
        hud.balanceText = Label("HudBalance", header, "", -40);
        hud.currentScoreText = Label("CurrentScore", header, "", -80);
        // The fill and popup move between the start and end marks, at x -200 and x 200, along the
        // bar 200 below the header.
        Transform bar = Rect("BestScoreProgressBar", header, 0, -200);
        hud.bestScoreProgressBar = bar.gameObject;
        hud.bestScoreTitle = Label("BestScoreTitle", bar, "", 40);
        hud.bestScoreText = Label("HudBestScore", bar, "", 0);
        hud.bestScoreProgressFillImage = Img("ProgressFill", bar);
        hud.bestScoreProgressStartPosRect = Rect("ProgressStart", bar, -200, 0);
        hud.bestScoreProgressEndPosRect = Rect("ProgressEnd", bar, 200, 0);
        hud.bestScoreProgressPopupRect = Rect("ProgressPopup", bar, 0, -70);
        hud.bestScorePercentPopupBg = Img("ProgressPopupBg", hud.bestScoreProgressPopupRect);
        hud.bestScorePercentPopupText = Label("ProgressPercent", hud.bestScoreProgressPopupRect, "", 0);

        // The new-record banner drops in from above the header.
        hud.newRecordRect = Rect("NewRecord", top, 0, 75);
        hud.newRecordBg = Img("NewRecordBg", hud.newRecordRect);
        hud.newRecordText = Label("NewRecordText", hud.newRecordRect, "", 0);
        hud.newRecordRect.gameObject.SetActive(false);

        // The pause button sits inside the PlayMode object, so it shows only while that object is
        // active; the lambda calls the static GameManager.Pause.
        hud.playMode = Make("PlayMode", view, true);
        Button("PauseButton", hud.playMode.transform, -450, 750, () => GameManager.Pause());
        // The end-tutorial button hangs directly off the view, outside PlayMode.
        Button("EndTutorialButton", view, 0, -700, hud.EndTutorial);
        return hud;
    }
}
