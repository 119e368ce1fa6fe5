// Start program: builds in code the UI objects a Unity scene would hold (blank art): the tutorial,
// stats, shop and fortune-wheel views, the modal dialog and the push and featured-ad popups.
using System;
using com.ralvetro.services.PushNotificationService;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

static partial class SceneUi
{
    /// <summary>
    /// Builds the tutorial view and fills TutorialUi's header, text, OK button and OK label fields,
    /// then returns the component.
    /// </summary>
    static TutorialUi BuildTutorial()
    {
        TutorialUi tutorial = View<TutorialUi>(UiViewName.Tutorial);
        Transform view = tutorial.transform;
        // The header is nested two rects deep: TutorialTop sits 800 above the view's centre and
        // the header 40 below it. Moving TutorialTop therefore moves both.
        tutorial.header = Rect("TutorialHeader", Rect("TutorialTop", view, 0, 800), 0, -40);
        tutorial.tutorialText = Label("TutorialText", tutorial.header, "", 0);
        // The "tap" caption is made from a translation key, not literal text, and no field on the
        // component keeps it.
        Translated("tap", view, 0);
        // OK goes back to the menu, where Play now starts a game.
        tutorial.menuView = Changer("TutorialOkButton", view, 0, -600, UiViewName.Menu);
        // The OK label is a child of the changer's own transform, so it moves with the button.
        tutorial.okText = Label("OkText", tutorial.menuView.transform, "", 0);
        return tutorial;
    }

    /// <summary>
    /// Several StatsUi fields are filled through Set by string name. These strings, spelled as here
    /// including "bestSocre", have to match the field names, and the compiler does not check them.
    /// </summary>
    static StatsUi BuildStats()
    {
        StatsUi stats = View<StatsUi>(UiViewName.Stats);
        Transform view = stats.transform;
        // The stat labels stack down the view in 150-unit steps, from 450 to -150, with the title
        // higher at 750.
        Set(stats, "title", Label("StatsTitle", view, "", 750));
        Set(stats, "bestSocre", Label("StatsBestScore", view, "", 450));
        Set(stats, "gamePlayed", Label("GamesPlayed", view, "", 300));
        Set(stats, "totalScore", Label("TotalScore", view, "", 150));
        Set(stats, "average", Label("AverageScore", view, "", 0));
        Set(stats, "timeSpent", Label("TimeSpent", view, "", -150));
        // The share button calls stats.ShareScreen, and its caption is a translated "share" label
        // placed on the button itself.
        Translated("share", Button("StatsShareButton", view, 0, -450, stats.ShareScreen).transform, 0);
        // This back button sits at (-450, 850), the same corner the shop and the wheel use for
        // theirs.
        Set(stats, "viewChanger", Changer("StatsBackButton", view, -450, 850, UiViewName.Menu));
        return stats;
    }

    /// <summary>The shop: one tile per character (named by its store id), the buy and restore buttons.</summary>
    static PurchaseUi BuildPurchase()
    {
        PurchaseUi shop = View<PurchaseUi>(UiViewName.Purchase);
        Transform view = shop.transform;
        // The shop is fixed to characters, the one InventoryItemType member.
        shop.type = InventoryItemType.Character;
        shop.selectSprite = BlankSprite("Selected");
        shop.deselectSprite = BlankSprite("Deselected");
        shop.lockSprite = BlankSprite("Locked");
        shop.unlockSprite = BlankSprite("Unlocked");
        shop.unlockItemColor = Color.white;
        // Unlocked tiles show white, and locked ones are tinted to 30% grey at full alpha.
        shop.lockItemColor = new Color(0.3f, 0.3f, 0.3f, 1);
        shop.title = Label("ShopTitle", view, "", 750);
        shop.balanceText = Label("ShopBalance", Rect("ShopHeader", view, 0, 650), "", 5);
        shop.balanceRect = shop.balanceText.rectTransform;
        // Label first places the balance at (0, 5) inside ShopHeader. This line then moves it to x
        // = -280 at the same y.
        shop.balanceRect.anchoredPosition = new Vector2(-280, 5);
        shop.viewChanger = Changer("ShopBackButton", view, -450, 850, UiViewName.Menu);

        // The tiles sit under an Items rect 200 above centre, and a translated names label sits
        // 150 above them.
        Transform items = Rect("Items", view, 0, 200);
        Translated("char_names", items, 150);
        string[] ids = { "char1", "char2", "char3" };
        for (int i = 0; i < ids.Length; i++)
        {
            // (i - 1) * 300 puts the three tiles at x = -300, 0 and 300. The row is centred only
            // while there are exactly three ids.
            GameObject tile = Img(ids[i], items, (i - 1) * 300, 0).gameObject;
            InventoryUiItem item = tile.AddComponent<InventoryUiItem>();
            item.id = ids[i];
            // The tile's own Image, made by Img, doubles as its selection image. The icon is a
            // separate child image.
            item.selectionImage = tile.GetComponent<Image>();
            item.itemImage = Img(ids[i] + "Icon", tile.transform);
            // Each price reads "25" and is kept as a GameObject rather than as its Text.
            item.priceInfo = Label(ids[i] + "Price", tile.transform, "25", -100).gameObject;
        }
        // The cast to RectTransform throws unless Button built the object with one. The button
        // starts inactive.
        shop.videoPurchaseRect = (RectTransform)Button("VideoPurchaseButton", view, 0, 0, shop.OnClickVideoPurchaseButton).transform;
        Translated("free", shop.videoPurchaseRect, 0);
        shop.videoPurchaseRect.gameObject.SetActive(false);

        // The remove-ads, buy-1000 and restore buttons stack downward in 150-unit steps from -300.
        // Only the buy button is not kept on the shop.
        shop.adRemoveButton = Button("ShopRemoveAdButton", view, 0, -300, shop.OnClickAdRemoveButton);
        Button("Buy1000Button", view, 0, -450, shop.OnClick1000Button);
        shop.restoreButton = Button("RestoreButton", view, 0, -600, shop.OnClickRestoreButton);
        return shop;
    }

    /// <summary>
    /// The wheel: slices named by their prize at radius 250 round its centre, each with a trigger box
    /// child (the needle takes its parent as the winner) and a CircleSlice sprite; the needle's box
    /// sits on the rim at the top, where each slice passes as the wheel turns.
    /// </summary>
    static FortuneWheelUi BuildFortuneWheel()
    {
        FortuneWheelUi wheelUi = View<FortuneWheelUi>(UiViewName.FortuneWheel);
        Transform view = wheelUi.transform;
        wheelUi.title = Label("WheelTitle", view, "", 750);
        wheelUi.balanceText = Label("WheelBalance", Rect("WheelHeader", view, 0, 800), "", -170);
        wheelUi.balanceRect = wheelUi.balanceText.rectTransform;
        // As in the shop, the balance is moved after creation, here to x = 30 at the same y of
        // -170.
        wheelUi.balanceRect.anchoredPosition = new Vector2(30, -170);
        wheelUi.blinkColor = Color.green;
        wheelUi.viewChanger = Changer("WheelBackButton", view, -450, 850, UiViewName.Menu);

        const float radius = 250;
        // The wheel is centred 100 above the view's centre, and slice positions are relative to
        // it.
        GameObject wheel = Make("Wheel", view, true, 0, 100);
        wheelUi.wheel = wheel;
        wheelUi.center = Make("WheelCenter", wheel.transform, true).transform;
        // Prize strings repeat (25, 50 and 100 each appear twice), so slice names are not unique.
        string[] prizes = { "25", "50", "100", "200", "25", "50", "100", "500" };
        for (int i = 0; i < prizes.Length; i++)
        {
            // Angles start at 90 degrees, straight up, and step 360 / 8 = 45 degrees. Slice 0
            // ("25") sits at (0, 250) and slice 2 ("100") at 180 degrees, (-250, 0).
            float angle = (90 + i * 360f / prizes.Length) * Mathf.Deg2Rad;
            Transform slice = Make(prizes[i], wheel.transform, true, radius * Mathf.Cos(angle), radius * Mathf.Sin(angle)).transform;
            BoxCollider2D box = Make("Collider", slice, true).AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(100, 100);
            Make("CircleSlice", slice, true).AddComponent<SpriteRenderer>().sprite = BlankSprite("CircleSlice");
        }

        // The needle is at y = 100 + 250 = 350 in the view. That is where slice 0's centre sits
        // while the wheel is unturned: the wheel's 100 plus slice 0's local 250.
        GameObject needle = Make("Needle", view, true, 0, 100 + radius);
        BoxCollider2D tip = needle.AddComponent<BoxCollider2D>();
        tip.isTrigger = true;
        // Neighbouring slice centres are about 191 units apart, more than twice the 85-unit reach
        // of a 100-wide box plus this 20-wide box. So the needle overlaps at most one slice box at
        // a time.
        tip.size = new Vector2(20, 20);
        needle.AddComponent<Niddle>().spinTick = Sound("NeedleTick", view, 0.05f);

        GameObject youWin = Make("YouWin", view, true, 0, 100);
        wheelUi.youWinComponent = youWin;
        wheelUi.youWon = Label("YouWonText", youWin.transform, "", 100);
        // There is one hidden label per distinct prize value, named by that value, covering all
        // five values in prizes. A new prize value needs an entry here too.
        foreach (string prize in new[] { "25", "50", "100", "200", "500" })
        {
            Label(prize, youWin.transform, prize, 0).gameObject.SetActive(false);
        }
        youWin.SetActive(false);

        // The spin button slides out to the left as the not-enough message slides in from the right.
        Transform spinArea = Rect("SpinArea", view, 0, -450);
        wheelUi.spinButtonRect = (RectTransform)Button("SpinButton", spinArea, 0, 0, wheelUi.SpinStart).transform;
        wheelUi.spinText = Label("SpinText", wheelUi.spinButtonRect, "", 0);
        // The panel starts 1200 units right of the spin button inside the same SpinArea, so both
        // move against one origin.
        wheelUi.notSufficientRect = Rect("NotEnoughPanel", spinArea, 1200, 0);
        wheelUi.noSufficientText = Label("NotEnoughText", wheelUi.notSufficientRect, "", 0);
        wheelUi.videoButton = Button("WheelVideoButton", view, 0, -650, wheelUi.OnClickVideoButton);
        Translated("free", wheelUi.videoButton.transform, 0);
        wheelUi.spinRunning = Sound("SpinRunningSound", view, 1, true);
        wheelUi.spinStop = Sound("SpinStopSound", view);
        wheelUi.youWin = Sound("YouWinSound", view);
        return wheelUi;
    }

    /// <summary>The one dialog ModalManager shows: panel (title, icon, body, three buttons) and loader.</summary>
    static void BuildModal()
    {
        // The dialog is made directly under canvas, not through View<T> like the four views above.
        GameObject go = Make("ModalDialog", canvas, true);
        ModalDialog dialog = go.AddComponent<ModalDialog>();
        dialog.panel = Img("ModalPanel", go.transform).gameObject;
        Transform panel = dialog.panel.transform;
        Set(dialog, "title", Label("ModalTitle", panel, "", 250));
        // The icon is a button so that clicks reach dialog.OnClickIcon, but only its Image is
        // stored.
        Set(dialog, "icon", Button("ModalIcon", panel, 0, 150, dialog.OnClickIcon).GetComponent<Image>());
        Set(dialog, "body", Label("ModalBody", panel, "", 50));
        // There is one sprite per ModalIconName member, in the enum's value order. icons[i]
        // matches the member with value i only while the values run 0, 1, 2 and on.
        string[] iconNames = Enum.GetNames(typeof(ModalIconName));
        Sprite[] icons = new Sprite[iconNames.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = BlankSprite(iconNames[i]);
        }
        Set(dialog, "icons", icons);
        // The three buttons stack at -100, -200 and -300 in the panel, each with its text label as
        // a child.
        GameObject positive = Button("PositiveButton", panel, 0, -100, dialog.OnClickPositive);
        Set(dialog, "positiveButton", positive);
        Set(dialog, "positiveText", Label("PositiveText", positive.transform, "", 0));
        GameObject negative = Button("NegativeButton", panel, 0, -200, dialog.OnClickNegative);
        Set(dialog, "negativeButton", negative);
        Set(dialog, "negativeText", Label("NegativeText", negative.transform, "", 0));
        GameObject fb = Button("FbButton", panel, 0, -300, dialog.OnClickFb);
        Set(dialog, "fbButton", fb);
        Set(dialog, "fbText", Label("FbText", fb.transform, "", 0));
        // The loader is the panel's sibling, not its child, so showing it does not depend on the
        // panel being active. Both start inactive.
        dialog.loader = Img("ModalLoader", go.transform).gameObject;
        dialog.panel.SetActive(false);
        dialog.loader.SetActive(false);
    }

    /// <summary>The popup showing a currency grant that came by push notification.</summary>
    static void BuildPushNotification()
    {
        GameObject go = Make("PushNotification", canvas, true);
        PushNotification push = go.AddComponent<PushNotification>();
        GameObject panel = Img("PushPanel", go.transform).gameObject;
        Set(push, "panel", panel);
        Set(push, "title", Label("PushTitle", panel.transform, "", 250));
        Set(push, "message", Label("PushMessage", panel.transform, "", 150));
        Translated("these_rubies_are", panel.transform, 50);
        Set(push, "amount", Label("PushAmount", panel.transform, "", 0));
        Button("PushCloseButton", panel.transform, 0, -200, push.HideNotification);
        // Only the panel is deactivated, so the outer object and its PushNotification component
        // stay active.
        panel.SetActive(false);
    }

    /// <summary>The featured house ad: background, ad image (opens its link) and close button.</summary>
    static void BuildFeaturedAd()
    {
        // Unlike the modal and push popups, nothing here is deactivated at build time.
        GameObject go = Make("FeaturedAd", canvas, true);
        FeaturedAdUi ad = go.AddComponent<FeaturedAdUi>();
        GameObject panel = Make("FeaturedAdPanel", go.transform, true);
        Set(ad, "parent", panel);
        Set(ad, "firstTimeAutoLoad", true);
        Set(ad, "featuredAdBg", Img("FeaturedAdBg", panel.transform));
        // The ad image is a RawImage with a SceneButton added directly, not something made by
        // Button, and its click goes to OnClickAdImage.
        GameObject image = Make("FeaturedAdImage", panel.transform, true);
        Set(ad, "featuredAd", image.AddComponent<RawImage>());
        image.AddComponent<SceneButton>().onClick = ad.OnClickAdImage;
        // The close button sits at (400, 600), up and to the right in the panel, and only its
        // Image is kept.
        Set(ad, "closeImage", Button("FeaturedAdClose", panel.transform, 400, 600, ad.OnClickCloseButton).GetComponent<Image>());
    }
}
