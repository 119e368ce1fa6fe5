/*
 * Runs the main menu screen. On opening, it resets the camera, the theme layers, the balance, the
 * score labels and the social panel, then slides the header, footer and play button into place.
 * Pressing play runs that slide in reverse and switches to the gameplay HUD view. While
 * registered, it listens to game-state, inventory, ad and social-login events; when a game ends,
 * it asks SchemeManager which post-game offer to show. Most button handlers clear
 * UiManager.eligibleForClick on entry and set it again from a callback, so taps made meanwhile are
 * ignored.
 */
using UnityEngine;
using System.Collections;
using MelvoVel.Foundation;
using PelravelHouseAd.UserInterface;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using com.ralvetro.services.PushNotificationService;

/// <summary>
/// First screen with play button on middle of the screen, and header. It is called `MenuUi` because it works essentialy as a menu for the game.
/// </summary>
public class MenuUi : UiView
{
    /// <summary>
    /// Supplies the background and foreground for each theme; OnUiViewOpening always reads entry 0.
    /// </summary>
    public Themes themes;
    /// <summary>
    /// Reset on every opening of the menu, before the theme layers are rebuilt.
    /// </summary>
    public Platforms paltforms;
    public Backgrounds backgrounds;
    public Foregrounds foregrounds;
    /// <summary>
    /// Activated when the menu opens and deactivated only once the menu has finished closing.
    /// </summary>
    public GameObject gameplay;
    /// <summary>
    /// Turned off on every opening of the menu.
    /// </summary>
    public GameObject gameplayElement;

    /// <summary>
    /// Shown by ShowPeriodicRevivalButton. It is hidden again on opening, when pressed, and when a
    /// coin offer is showing but the balance falls below 25.
    /// </summary>
    public GameObject periodicRevivalButton;
    public GameObject periodicCoinReviveIcon;
    public GameObject periodicVideoReviveIcon;
    /// <summary>
    /// True only while the periodic button offers a coin revive. OnInventoryBalanceChanged reads it
    /// to hide the button once the player can no longer pay the 25 coins a coin revive takes.
    /// </summary>
    private bool isCoinPeriodicRevivalEnabled = false;

    /// <summary>
    /// The footer and header slide between their start and end constants, while the play button
    /// scales between zero and one.
    /// </summary>
    public RectTransform footerButton;
    public RectTransform header;
    public RectTransform playButtonRect;

    public Color startBgColor;

    /// <summary>
    /// Passed to ToggleFBBar when the back button closes the social bar.
    /// </summary>
    public Transform fbButton;
    public RectTransform fbPanelRect;

    public SettingsButton settingsMenu;

    public GiftButton giftButton;

    /// <summary>
    /// Slides from bestScoreCelebrationStart to bestScoreCelebrationEnd, but is only shown when
    /// ScoreManager reports a pending celebration.
    /// </summary>
    public RectTransform bestScoreCelebrationRect;
    public Text bestScoreCelebrationText;

    public ParticleSystem bestScoreCelebrationParticles;

    public Text bestScore;

    public Image soundButton;

    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    public AudioSource bgSoundChristmas;
    public AudioSource bgSoundNormal;

    public Text scoreText;
    public Text balance;

    public Text moreGamesText;
    public Text statText;
    public Text languageText;
    public Text shareText;
    public Text tutorialText;
    public Text resumeText;

    private int btnAnimatorHash = Animator.StringToHash("free_gift");

    //will be close while gameplay
    public GameObject[] objects;

    /// <summary>
    /// Its worldCamera is set to Camera.main on every opening.
    /// </summary>
    public Canvas mainCanvas;
    
    /// <summary>
    /// Overwritten with Camera.main in OnUiViewOpening, so a value assigned in the inspector does
    /// not last past the first opening.
    /// </summary>
    public Camera mainCamera;

    public WhatsNew whatsNew;

    public Animator[] btnAnimator;

    /// <summary>
    /// The click lock is released as soon as BuyItem has been called, without waiting for the
    /// purchase result. OnInventoryItemPurchased and OnInventoryError also release it. Only a
    /// successful result removes ads and hides the banner.
    /// </summary>
    public void RemoveAd()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Play(SoundName.Button, delegate
            {
                Inventory.BuyItem("com.ralvetro.jetfly.removead2", success =>
                {
                    if (success)
                    {
                        AnalyticsService.Report("Ad_Remove_Purchased");
                        //finish ads
                        AdManager.RemoveAd(true);
                        AdManager.HideBannerAd();
                    }
                });
                UiManager.eligibleForClick = true;
            });
        }
    }

    /// <summary>
    /// The rate is recorded in SchemeManager and reported before the store link opens; the lock is
    /// released inside the sound callback.
    /// </summary>
    public void Rate()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Play(SoundName.Button, delegate
            {
                SchemeManager.SetRateScheme();
                AnalyticsService.Report("Rated");
                Application.OpenURL(LinkManager.GetLink(LinkName.RateAppShort));
                UiManager.eligibleForClick = true;
            });
        }
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDeregisterEvents. Any handler added to
    /// one method must be removed in the other, or it keeps firing after the view is deregistered.
    /// </summary>
    public override void OnRegisterEvents()
    {
        base.OnRegisterEvents();

        GameManager.OnGameStateChange += OnGameStateChange;
        FBActionHandler.fbEventHandler += FBEventHandler;
        Inventory.OnPurchased += OnInventoryItemPurchased;
        Inventory.OnBalanceChanged += OnInventoryBalanceChanged;
        AdManager.OnAdClosed += OnCloseAd;
        Inventory.OnError += OnInventoryError;
    }

    public override void OnDeregisterEvents()
    {
        base.OnDeregisterEvents();

        GameManager.OnGameStateChange -= OnGameStateChange;
        FBActionHandler.fbEventHandler -= FBEventHandler;
        Inventory.OnPurchased -= OnInventoryItemPurchased;
        Inventory.OnBalanceChanged -= OnInventoryBalanceChanged;
        AdManager.OnAdClosed -= OnCloseAd;
        Inventory.OnError -= OnInventoryError;
    }

    /// <summary>
    /// Releases the click lock after a store error, so a failed purchase does not leave every menu
    /// button blocked.
    /// </summary>
    void OnInventoryError()
    {
        UiManager.eligibleForClick = true;
    }

    /// <summary>
    /// While the shake is running, repeated calls are ignored; BalanceTextAnimation clears the flag
    /// when it finishes.
    /// </summary>
    public void OnBalanceInsufficient()
    {
        if (!isBalanceTextAnimating)
        {
            this.isBalanceTextAnimating = true;
            SoundManager.Play(SoundName.NotEnoughCurrency, null);
            StartCoroutine(this.BalanceTextAnimation());
        }
    }

    /// <summary>
    /// Counts the displayed balance from its previous value to the new one over 0.15. The previous
    /// value is rebuilt by subtracting amountAdded. Example: a balance of 130 with 30 added counts
    /// up from 100. A spend of 25 leaving 20 counts down from 45.
    /// </summary>
    private void OnInventoryBalanceChanged(float balance, float amountAdded)
    {
        // Casting to int drops any fractional part from both ends of the count.
        int newBalance = (int)balance;
        int oldBalance = (int)(balance - amountAdded);


        Helper.Animate(this, 0.15f, delegate (float value)
        {
            this.balance.text = ((int)Mathf.Lerp(oldBalance, newBalance, value)).ToString();
        });

        // Refreshes the random-character button unless it has already been clicked.
        if (!giftButton.randomGiftButtonWasClicked) {
            giftButton.ShowRandomCharacterButton();
        }

        // A coin revive costs 25, as shown by TakeItem in OnGameStateChange, so a coin offer is
        // withdrawn once the balance drops below that.
        if (isCoinPeriodicRevivalEnabled && balance < 25) {
            periodicRevivalButton.SetActive(false);
        }
    }

    /// <summary>
    /// The purchase result and item id are ignored here; this handler only releases the click lock.
    /// </summary>
    private void OnInventoryItemPurchased(bool success, string id)
    {
        UiManager.eligibleForClick = true;
    }

    /// <summary>
    /// Closes only the topmost open layer per press, in this order: notification popup, what's new,
    /// featured ad, social bar, settings, modal. If none of these is open, it asks whether to quit.
    /// </summary>
    public override void OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        if (PushNotification.isNotificationPopUpOpen)
        {
            PushNotification.Instance.HideNotification();
        }
        else if (whatsNew.IsOpen())
        {
            whatsNew.CloseUI();
        }
        else if (FeaturedAdUi.isOpen)
        {
            FeaturedAdUi.Close();
        }
        else if (FBActionHandler.Instance.isOpen)
        {
            FBActionHandler.Instance.ToggleFBBar(fbButton);
        }
        else if (SettingsButton.isOn)
        {
            settingsMenu.Close();
        }
        else if (ModalManager.isOpenModal)
        {
            ModalManager.CloseModal();
        }
        else if (!ModalManager.isOpenModal)
        {
            // The positive button quits the application; the negative button only has text, so it
            // just dismisses the dialog.
            ButtonOptions buttonOptions = ButtonOptions.GetSharedInstance();
            buttonOptions.positiveButtonText = LocaleManager.Translate("yes");
            buttonOptions.positiveButtonAction = () =>
            {
                Application.Quit();


            };
            buttonOptions.negativeButtonText = LocaleManager.Translate("no");

            ModalOptions modalOptions = ModalOptions.GetSharedInstance();
            modalOptions.title = LocaleManager.Translate("exit");
            modalOptions.body = LocaleManager.Translate("quit_game");
            modalOptions.icon = ModalIconName.Fail;
            modalOptions.buttonOptions = buttonOptions;
            ModalManager.DisplayModal(modalOptions);


        };

    }

    /// <summary>
    /// Game states other than Revive and DidEnd are ignored by the menu.
    /// </summary>
    private void OnGameStateChange(GameState gameState)
    {
        switch (gameState)
        {
            case GameState.Revive:
                // While this flag is set, the next play through AfterPlayButtonClickAction skips
                // ScoreManager.Flush. DidEnd clears it.
                reviveWasAcceptedForMenuUi = true;
                // The outgoing slide runs first, and only its completion callback switches to the
                // HUD view.
                OnClickPlayButtonTransition(
						delegate
						{
							UiManager.ChangeUiView(gameplayView, null, null, null, true, true);
						}
				);
                break;
            case GameState.DidEnd:
                {
                    reviveWasAcceptedForMenuUi = false;
                    // Reports the score, then adds this run's elapsed time to the lifetime total
                    // before the stats for the ad scheme are collected.
                    int currentScore = ScoreManager.GetCurrentScore();
                    AnalyticsService.ReportScore(currentScore);
                    float elapsedTime = GameManager.GetCurrentGameElapsedTime();
                    long totalTimeSpent = ScoreManager.AddTotalTimeSpent(elapsedTime);
                    int totalPlay = ScoreManager.GetTotalPlayed();
                    int bestScore = ScoreManager.GetBestScore();
                    bool purchasedRemoveAds = Inventory.HasBought("com.ralvetro.jetfly.removead2");
                    int balance = Inventory.GetItemBalance("currency");
                    GameCenterManager.ReportScore(LevelManager.GetSelectedLevelIndex(), currentScore);
                    FBActionHandler.Instance.SendScore(bestScore);
                    PushNotificationHandler.Instance.SetPlayerExpertise(bestScore);

                    // With no revive pending, SchemeManager chooses one offer from the play count,
                    // time, scores, balance, ad-removal purchase and ad availability.
                    if (!GameManager.HasPendingRevive())
                    {
                        SchemeType schemeType = SchemeManager.PrepareAdScheme(totalPlay, elapsedTime, currentScore, bestScore, balance, purchasedRemoveAds, AdManager.IsAvailableRewardVideo(), AdManager.IsAvailableInterstitial(), false);
                        switch (schemeType)
                        {
                            
                            // The four Wow revive types show the share modal and also set up the
                            // periodic revive button.
                            case SchemeType.WowExpertCoinReviveScheme:
                            case SchemeType.WowExpertVideoReviveScheme:
                            case SchemeType.WowPeriodicCoinReviveScheme:
                            case SchemeType.WowPeriodicVideoReviveScheme:
                                ShowWowModal();
                                ShowPeriodicRevivalButton(schemeType);
                                break;

                            case SchemeType.WowScheme:
                                ShowWowModal();
                                break;
                            case SchemeType.RateAppScheme:
                                ShowRateAppModal();
                                break;
                            case SchemeType.InterstitialScheme:
                                AdManager.Show(AdType.Interstitial);
                                break;
                            // These four types go to ShowRevivalModal. It turns periodic types
                            // into the button and expert types into a timed modal.
                            case SchemeType.ExpertCoinReviveScheme:
                            case SchemeType.ExpertVideoReviveScheme:
                            case SchemeType.PeriodicCoinReviveScheme:
                            case SchemeType.PeriodicVideoReviveScheme:

                                ShowRevivalModal(schemeType);
                                break;
                        }
                    }
                    else
                    {
                        // With a revive pending, the share modal takes priority over the rate
                        // modal. Then the pending revive is consumed either way.
                        if (SchemeManager.WowScheme(bestScore) == SchemeType.WowScheme)
                        {
                            SchemeManager.SetWowScheme();
                            ShowWowModal();
                        }
                        else if (SchemeManager.RateScheme(totalPlay) == SchemeType.RateAppScheme)
                        {
                            ShowRateAppModal();
                        }
                        // Returns the revive type that was accepted; it decides below between a
                        // reward video and a coin payment.
                        SchemeType reviveSchemeType = GameManager.UsePendingRevive();

                        if(reviveSchemeType == SchemeType.ExpertVideoReviveScheme || reviveSchemeType == SchemeType.PeriodicVideoReviveScheme || reviveSchemeType == SchemeType.WowExpertVideoReviveScheme|| reviveSchemeType == SchemeType.WowPeriodicVideoReviveScheme) {
                            AdManager.Show(AdType.RewardVideo);
                        } else if (reviveSchemeType == SchemeType.ExpertCoinReviveScheme || reviveSchemeType == SchemeType.PeriodicCoinReviveScheme || reviveSchemeType == SchemeType.WowPeriodicCoinReviveScheme || reviveSchemeType == SchemeType.WowExpertCoinReviveScheme) {
                            // The lock is released before the 25 coins are taken. The resulting
                            // balance change triggers OnInventoryBalanceChanged.
                            UiManager.eligibleForClick = true;
                            Inventory.TakeItem("currency", 25);
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Reverses the opening slide over 0.2. The footer and header return to their off-screen
    /// starts, the play button shrinks from 1 to 0, and the social panel moves from x 430 to 600.
    /// The click lock is cleared here; releasing it is left to whatever runs after the callback.
    /// </summary>
    void OnClickPlayButtonTransition(Action callback = null)
    {
        UiManager.eligibleForClick = false;
         Helper.Animate(this, 0.2f, (float value) => {
             footerButton.anchoredPosition = Vector2.Lerp(footerEnd, footerStart, value);
             header.anchoredPosition = Vector2.Lerp(headerEnd, headerStart, value);
             playButtonRect.localScale = Vector2.Lerp(VECTOR.V2_1, VECTOR.V2_0, value);
            
             fbPanelRect.anchoredPosition = Vector2.Lerp(fbPanelStart, fbPanelEnd, value);
             bestScoreCelebrationRect.anchoredPosition = Vector2.Lerp(bestScoreCelebrationEnd, bestScoreCelebrationStart, value);
         }, callback);
    }

    /// <summary>
    /// Shows the share modal. Its share button acts only if the click lock is free, shares the best
    /// score, and then frees the lock.
    /// </summary>
    void ShowWowModal()
    {
        ButtonOptions buttonOptions = ButtonOptions.GetSharedInstance();
        buttonOptions.fbButtonText = LocaleManager.Translate("share");
        buttonOptions.fbButtonAction = delegate
        {
            if (UiManager.eligibleForClick)
            {
                SoundManager.Play(SoundName.Button, delegate
                {
                    FBActionHandler.Instance.ShareScoreOnFB(ScoreManager.GetBestScore());
                    UiManager.eligibleForClick = true;
                });
            }
        };
        buttonOptions.negativeButtonText = LocaleManager.Translate("no");

        ModalOptions modalOptions = ModalOptions.GetSharedInstance();
        modalOptions.title = LocaleManager.Translate("share");
        modalOptions.body = LocaleManager.Translate("wow_panda");
        modalOptions.icon = ModalIconName.Wow;
        modalOptions.buttonOptions = buttonOptions;
        ModalManager.DisplayModal(modalOptions);
    }

    /// <summary>
    /// The offer is reported before the modal opens. The positive action records the rate, opens
    /// the store link and reports "Rated".
    /// </summary>
    void ShowRateAppModal()
    {
        AnalyticsService.Report("Rate_Offered");
        ButtonOptions buttonOptions = ButtonOptions.GetSharedInstance();
        buttonOptions.positiveButtonText = LocaleManager.Translate("rate");
        buttonOptions.positiveButtonAction = delegate
        {
            SchemeManager.SetRateScheme();
            Application.OpenURL(LinkManager.GetLink(LinkName.RateAppShort));
            AnalyticsService.Report("Rated");
        };
        buttonOptions.negativeButtonText = LocaleManager.Translate("no");

        ModalOptions modalOptions = ModalOptions.GetSharedInstance();
        modalOptions.icon =  ModalIconName.Rate;
        modalOptions.title = LocaleManager.Translate("rate");
        modalOptions.body = LocaleManager.Translate("enjoying_the_game");
        modalOptions.buttonOptions = buttonOptions;
        ModalManager.DisplayModal(modalOptions);
    }

    /// <summary>
    /// The revive type currently on offer. It is set to None on opening and after PeriodicRevival
    /// uses it.
    /// </summary>
    private SchemeType reviveScheme;

    /// <summary>
    /// Periodic types become the menu button. Expert types get a modal, but only when no other
    /// modal is already open; otherwise that offer is not shown.
    /// </summary>
    void ShowRevivalModal(SchemeType schemeType)
    {
        reviveScheme = schemeType;
        if(schemeType == SchemeType.PeriodicVideoReviveScheme || schemeType == SchemeType.PeriodicCoinReviveScheme) {
            ShowPeriodicRevivalButton(schemeType);
        } else if(schemeType == SchemeType.ExpertVideoReviveScheme || schemeType == SchemeType.ExpertCoinReviveScheme) {
            if (!ModalManager.isOpenModal){
                if (schemeType == SchemeType.ExpertVideoReviveScheme) {
                    AnalyticsService.Report("Expert_Revival_Offered_By_Video");
                } else if (schemeType == SchemeType.ExpertCoinReviveScheme) {
                    AnalyticsService.Report("Expert_Revival_Offered_By_Coin");
                }
                
                ButtonOptions buttonOptions = ButtonOptions.GetSharedInstance();
                buttonOptions.positiveButtonText = LocaleManager.Translate("resume");
                buttonOptions.positiveButtonAction = delegate {
                    if (schemeType == SchemeType.ExpertVideoReviveScheme) {
                        AnalyticsService.Report("Expert_Revival_Took_By_Video");
                    } else if (schemeType == SchemeType.ExpertCoinReviveScheme) {
                        AnalyticsService.Report("Expert_Revival_Took_By_Coin");
                    }
                    GameManager.Revive(schemeType, true);
                };
                buttonOptions.negativeButtonText = LocaleManager.Translate("cancel");
                // Tapping the modal icon does the same as the resume button.
                buttonOptions.iconAction = buttonOptions.positiveButtonAction;
                
                ModalOptions modalOptions = ModalOptions.GetSharedInstance();
                modalOptions.icon = schemeType == SchemeType.ExpertVideoReviveScheme ? ModalIconName.VideoSave : ModalIconName.CoinSave;
                modalOptions.title = LocaleManager.Translate("resume_game");
                modalOptions.buttonOptions = buttonOptions;
                // The expert offer modal is given a timeToClose of 3.
                modalOptions.timeToClose = 3f;
                ModalManager.DisplayModal(modalOptions);
            }            
        }
    }

    /// <summary>
    /// Picks the coin or video icon and sets the coin flag. A type matching neither list leaves the
    /// icons and flag unchanged but still shows the button.
    /// </summary>
    void ShowPeriodicRevivalButton(SchemeType type) {
        reviveScheme = type;
        if (type == SchemeType.PeriodicCoinReviveScheme || type == SchemeType.WowPeriodicCoinReviveScheme || type == SchemeType.WowExpertCoinReviveScheme) {
            AnalyticsService.Report("Periodic_Revival_Offered_By_Coin");
            periodicCoinReviveIcon.SetActive(true);
            periodicVideoReviveIcon.SetActive(false);
            isCoinPeriodicRevivalEnabled = true;
        } else if (type == SchemeType.PeriodicVideoReviveScheme || type == SchemeType.WowExpertVideoReviveScheme || type == SchemeType.WowPeriodicVideoReviveScheme) {
            AnalyticsService.Report("Periodic_Revival_Offered_By_Video");
            periodicCoinReviveIcon.SetActive(false);
            periodicVideoReviveIcon.SetActive(true);
            isCoinPeriodicRevivalEnabled = false;
        }
        periodicRevivalButton.SetActive(true);
    }

    public override void OnUiViewOpening()
    {
        base.OnUiViewOpening();

        // The camera is looked up again on every opening rather than cached once.
        mainCamera = Camera.main;
        mainCamera.backgroundColor = Color.black;
        mainCanvas.worldCamera = mainCamera;
        // Puts the camera back at (0, 0, -10).
        mainCamera.transform.position = camResetPos;
        bestScoreCelebrationRect.gameObject.SetActive(false);

        //Themes
        paltforms.ResetPlatforms();
        // The theme index is fixed at 0, so the menu always rebuilds the layers of the first
        // theme.
        int currentTheme = 0;
        backgrounds.ResetBackgrounds(themes.themes[currentTheme].background);
        foregrounds.ResetForegrounds(themes.themes[currentTheme].foreground);

        gameplay.SetActive(true);
        gameplayElement.SetActive(false);



        // Makes the HUD refresh its theme as well.
        UiManager.GetUiView<HudUi>().ChangeTheme();

        //Friends
        if (FBActionHandler.Instance.IsLoggedIn)
        {
            FBActionHandler.Instance.LoadScore();
            FBActionHandler.Instance.ShowFriendListUI(true);
            FBActionHandler.Instance.GetRequests();
            FBActionHandler.Instance.RepositionFriendList();
            FBActionHandler.Instance.UpdateScoreLocalization();
        }
        else
        {
            FBActionHandler.Instance.ShowFriendListUI(false);
        }

        // Clears any revive offer and its button left over from the previous game.
        reviveScheme = SchemeType.None;
        balance.text = Inventory.GetItemBalance("currency").ToString();
        giftButton.ShowFreeGiftButton();
        giftButton.ShowRandomCharacterButton();
        periodicRevivalButton.SetActive(false);
        isCoinPeriodicRevivalEnabled = false;

        //Localization
        bestScoreCelebrationText.text = LocaleManager.Translate("best") + "\n" + LocaleManager.Translate("score");
        moreGamesText.text = LocaleManager.Translate("more_games");
        string score = LocaleManager.Translate("score");
        string best = LocaleManager.Translate("best");
        scoreText.text = score + "\n" + ScoreManager.GetLastScore();
        bestScore.text = best + "\n" + ScoreManager.GetBestScore();
        moreGamesText.text = LocaleManager.Translate("more_games");
        statText.text = LocaleManager.Translate("stats");
        languageText.text = LocaleManager.Translate("language");
        shareText.text = LocaleManager.Translate("share");
        tutorialText.text = LocaleManager.Translate("tutorial");
        resumeText.text = LocaleManager.Translate("resume");

        // Shifts the best-score label left according to the length of the translated "best" word.
        // At 13 or more characters x is -140, at 12 it is -120, at 9 to 11 it is -100, and
        // otherwise -86. Example: a 10-character word lands at -100.
        if (best.Length >= 13)
        {
            bestScore.rectTransform.anchoredPosition = new Vector2(-140, -22);
        }else if (best.Length >= 12){
            bestScore.rectTransform.anchoredPosition = new Vector2(-120, -22);
         } else if (best.Length >= 9) {
            bestScore.rectTransform.anchoredPosition = new Vector2(-100, -22);
        } else {
            bestScore.rectTransform.anchoredPosition = new Vector2(-86, -22);
        }

        // Translated "score" words of 8 characters or more push the score label to x 120; shorter
        // words use 95.
        if (score.Length >= 8) {
            scoreText.rectTransform.anchoredPosition = new Vector2(120, -22);
        } else {
            scoreText.rectTransform.anchoredPosition = new Vector2(95, -22);

        }




        // Snaps every element to its hidden pose before the slide-in. The social panel uses
        // fbPanelEnd here because its slide runs from end to start.
        footerButton.anchoredPosition = footerStart;
        header.anchoredPosition = headerStart;
        fbPanelRect.anchoredPosition = fbPanelEnd;
        playButtonRect.localScale = VECTOR.V2_0;

        // The celebration plays once: the sound, particles and banner start, and then the pending
        // flag is cleared so the next opening skips it.
        if (ScoreManager.IsTimeForBestScoreCelebration())
        {
            SoundManager.Play(SoundName.Celebration, null);
            bestScoreCelebrationParticles.gameObject.SetActive(true);
            bestScoreCelebrationParticles.Play();
            bestScoreCelebrationRect.gameObject.SetActive(true);
            ScoreManager.ClearBestScoreCelebration();
        }
        else
        {
            bestScoreCelebrationRect.gameObject.SetActive(false);
            bestScoreCelebrationParticles.gameObject.SetActive(false);
        }

        // Slides the elements into view over 0.2, mirroring OnClickPlayButtonTransition.
        Helper.Animate(this, 0.2f, (float value) =>
        {
            footerButton.anchoredPosition = Vector2.Lerp(footerStart, footerEnd, value);
            header.anchoredPosition = Vector2.Lerp(headerStart, headerEnd, value);
            playButtonRect.localScale = Vector2.Lerp(VECTOR.V2_0, VECTOR.V2_1, value);
            fbPanelRect.anchoredPosition = Vector2.Lerp(fbPanelEnd, fbPanelStart, value);

            bestScoreCelebrationRect.anchoredPosition = Vector2.Lerp(bestScoreCelebrationStart, bestScoreCelebrationEnd, value);
        });

        // Restarts the music if it is stopped. It also restarts when its volume is 0 in game mode
        // 1, which is what OnUiViewClosing's fade-out leaves behind.
        if (!bgSoundNormal.isPlaying || (bgSoundNormal.volume == 0 && HudUi.gameMode == 1))
        {
            SoundManager.PlayWithFade(bgSoundNormal, 1, 0, 0.5f);
        }

        // The what's-new panel is filled and shown only when it reports itself available.
        if (whatsNew.IsAvailableUI()) {
            whatsNew.SetWhatsNew();
            whatsNew.ShowUI();
        }

    }

    public void PurchaseRandomCharacter() {
        
    }


    /// <summary>
    /// These forward to giftButton, so its gift actions can be called through the menu view.
    /// </summary>
    public void GiveVideoCoinGift() {
        giftButton.GiveVideoCoinGift();
    }
    public void GivePeriodicCoinGift() {
        giftButton.GivePeriodicCoinGift();
    }
    public void GiveRandomChar() {
        giftButton.GiveRandomCharacter();
    }
    public void GiveOneTimeGift() {
        giftButton.GiveOneTimeGift();
    }

    /// <summary>
    /// Forwards ad-closed events to the gift button.
    /// </summary>
    private void OnCloseAd(AdNetwork network, AdType adType)
    {
        giftButton.OnCloseAd(network, adType);
    }

    /// <summary>
    /// Fades out the menu music only in game mode 1, and only when the view being switched to is
    /// the HUD.
    /// </summary>
    public override void OnUiViewClosing()
    {
        base.OnUiViewClosing();
        FBActionHandler.Instance.ShowFriendListUI(false);
        if (HudUi.gameMode == 1 && bgSoundNormal.isPlaying)
        {
            if (UiManager.GetTargetView().view == UiViewName.Hud)
            {
                SoundManager.StopWithFade(bgSoundNormal, 1f, 0.5f, 0f);
            }
        }
    }

    /// <summary>
    /// The gameplay root is hidden only after the close has finished.
    /// </summary>
    public override void OnUiViewCloseFinish()
    {
        base.OnUiViewCloseFinish();
        bestScoreCelebrationRect.gameObject.SetActive(false);
        FBActionHandler.Instance.ShowFriendListUI(false);

        gameplay.SetActive(false);
    }

    /// <summary>
    /// Only login success, login failure and challenge success get a reaction. Every event, listed
    /// or not, releases the click lock.
    /// </summary>
    void FBEventHandler(FB_EVENTS events)
    {
        switch (events)
        {
            case FB_EVENTS.LOGIN_SUCCESS:
                AnalyticsService.Report("Facebook_Logged_In");
                break;

            case FB_EVENTS.LOGIN_FAILED:
                ModalManager.DisplayOKModal(LocaleManager.Translate("ok"), 
                    LocaleManager.Translate("oops"), 
                    LocaleManager.Translate("there_was_a_problem_connection_to_the_network"), 
                    ModalIconName.Fail);
                break;
            
            case FB_EVENTS.CHALLENGE_SUCCESS:
                AnalyticsService.Report("Facebook_Challenged");
                break;
        }
        UiManager.eligibleForClick = true;
    }

    /// <summary>
    /// Hiding the view also closes the settings menu and refreshes the sound icon. The objects
    /// array always follows the view's active state.
    /// </summary>
    public override void SetActive(bool value, bool raiseEvent = true)
    {
        base.SetActive(value, raiseEvent);
        if (!value)
        {
            settingsMenu.SetActive(false);
            SetSoundButtonSprite();
        }
        SetActiveObjects(objects, value);
    }

    /// <summary>
    /// The button sound plays after the toggle, so it obeys the new mode. Unmuting fades the menu
    /// music back in; muting stops it at once.
    /// </summary>
    public void ToggleSound()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Toggle();
            SetSoundButtonSprite();

            SoundManager.Play(SoundName.Button);
            UiManager.eligibleForClick = true;
            if (SoundManager.soundMode == SoundMode.Unmuted)
            {
                SoundManager.PlayWithFade(bgSoundNormal, 1, 0, 0.5f);
            }
            else
            {
               bgSoundNormal.Stop();
            }
        }
    }

    void SetSoundButtonSprite()
    {
        // Shows the on or off sprite to match SoundManager.soundMode.
        soundButton.sprite = SoundManager.soundMode == SoundMode.Unmuted ? soundOnSprite : soundOffSprite;
    }

    /// <summary>
    /// Unity calls this after a scene load; it makes sure the settings menu starts closed.
    /// </summary>
    void OnLevelWasLoaded()
    {
        settingsMenu.SetActive(false);
    }

    /// <summary>
    /// Starting a game requires the tutorial to have been viewed at least once; otherwise the
    /// tutorial view in the gameplay scene opens instead. gameMode is stored before the lock check,
    /// so even a tap that is ignored updates it.
    /// </summary>
    public void Play(int gameMode)
    {
        if (TutorialUi.GetTutorialViewCount() > 0)
        {
            HudUi.gameMode = gameMode;
            if (UiManager.eligibleForClick)
            {
                UiManager.eligibleForClick = false;
                OnClickPlayButtonTransition(AfterPlayButtonClickAction);
                SoundManager.Play(SoundName.Button);
            }
        }
        else
        {
            UiSceneView uiSceneView = new UiSceneView
            {
                scene = UiSceneName.Gameplay,
                view = UiViewName.Tutorial
            };
            UiManager.ChangeUiView(uiSceneView, null, null, null, true, true);
        }
    }

    /// <summary>
    /// Runs after the play slide. Scores are flushed unless the last state change was an accepted
    /// revive, and the flag is then reset so the next play flushes normally.
    /// </summary>
    void AfterPlayButtonClickAction()
    {
        GameManager.Play(true);
        if (!reviveWasAcceptedForMenuUi)
        {
            ScoreManager.Flush();
        }
        reviveWasAcceptedForMenuUi = false;
        UiManager.ChangeUiView(gameplayView, null, null, null, true, true);
    }

    /// <summary>
    /// Target used both for a normal play and for a revive: the HUD view in the gameplay scene.
    /// </summary>
    private UiSceneView gameplayView = new UiSceneView
    {
        scene = UiSceneName.Gameplay,
        view = UiViewName.Hud
    };

    //Animations
    readonly Vector2 balanceAnimInitialPos = new Vector2(0, -160);
    /// <summary>
    /// The balance shakes between x -15 and x 15 at y -160, starting and ending at x 0.
    /// </summary>
    readonly Vector2 balanceAnimStartPos = new Vector2(-15, -160);
    readonly Vector2 balanceAnimEndPos = new Vector2(15, -160);
    /// <summary>
    /// The footer hides 1000 units below its shown position, and the header 450 units above.
    /// </summary>
    readonly Vector2 footerStart = new Vector2(0, -1000);
    readonly Vector2 footerEnd = new Vector2(0, 0);
    readonly Vector2 headerStart = new Vector2(0, 450);
    readonly Vector2 headerEnd = new Vector2(0, 0);

    /// <summary>
    /// The social panel is shown at x 430 and hidden at x 600.
    /// </summary>
    readonly Vector2 fbPanelStart = new Vector2(430, 675);
    readonly Vector2 fbPanelEnd = new Vector2(600, 675);

    readonly Vector2 jetEnd = new Vector2(-35, 15);
    readonly Vector2 jetStart = new Vector2(-35, -3000);

    readonly Vector2 bestScoreCelebrationStart = new Vector2(-200, 155);
    readonly Vector2 bestScoreCelebrationEnd = new Vector2(100, 155);

    /// <summary>
    /// Camera reset position.
    /// </summary>
    readonly Vector3 camResetPos = new Vector3(0, 0, -10);

    public RectTransform balanceRect;
    private bool isBalanceTextAnimating = false;

    private bool reviveWasAcceptedForMenuUi = false;
    private bool wasGamePlayedOnce = false;

    /// <summary>
    /// Reports which currency the revive used, hides the button, revives with the stored type, and
    /// clears it so the same offer cannot be used twice.
    /// </summary>
    public void PeriodicRevival() {
        
        if(reviveScheme == SchemeType.PeriodicCoinReviveScheme || reviveScheme == SchemeType.WowPeriodicCoinReviveScheme || reviveScheme == SchemeType.WowExpertCoinReviveScheme) {
            AnalyticsService.Report("Periodic_Revival_Took_By_Coin");
        } else if (reviveScheme == SchemeType.PeriodicVideoReviveScheme || reviveScheme == SchemeType.WowExpertVideoReviveScheme || reviveScheme == SchemeType.WowPeriodicVideoReviveScheme) {
            AnalyticsService.Report("Periodic_Revival_Took_By_Video");
        }
        periodicRevivalButton.SetActive(false);
        GameManager.Revive(reviveScheme, true);
        reviveScheme = SchemeType.None;
    }

    /// <summary>
    /// Ad shortcuts, each a direct call to AdManager.Show.
    /// </summary>
    public void ShowRewardVideo()
    {
        AdManager.Show(AdType.RewardVideo);
    }

    public void ShowInterstitial()
    {
        AdManager.Show(AdType.Interstitial);
    }


    /// <summary>
    /// Eight segments of about 0.08 each, driven by deltaTime: out to x -15, three round trips to x
    /// 15 and back, then home to x 0.
    /// </summary>
    private IEnumerator BalanceTextAnimation()
    {
        for (float i = 0; i <= 1f; i += Time.deltaTime / 0.08f)
        {
            balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimInitialPos, balanceAnimStartPos, i);
            yield return null;
        }
        for (int i = 0; i < 3; i++)
        {
            for (float j = 0; j <= 1f; j += Time.deltaTime / 0.08f)
            {
                balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimStartPos, balanceAnimEndPos, j);
                yield return null;
            }
            for (float j = 0; j <= 1f; j += Time.deltaTime / 0.08f)
            {
                balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimEndPos, balanceAnimStartPos, j);
                yield return null;
            }
        }
        for (float i = 0; i <= 1f; i += Time.deltaTime / 0.08f)
        {
            balanceRect.anchoredPosition = Vector2.Lerp(balanceAnimStartPos, balanceAnimInitialPos, i);
            yield return null;
        }
        // The loops can stop just short of 1, so the final position is set exactly before the
        // shake is unlocked.
        balanceRect.anchoredPosition = balanceAnimInitialPos;
        isBalanceTextAnimating = false;
    }

    /// <summary>
    /// The lock is freed right after the leaderboard request instead of in its callback. A failed
    /// request shows the network error modal.
    /// </summary>
    public void ShowLeaderboardUi()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Play(SoundName.Button, delegate
            {
                GameCenterManager.ShowLeaderboardUi(success =>
                {
                    if (!success)
                    {
                        ErrorModal();
                    }
                });
                UiManager.eligibleForClick = true;
            });
        }
    }

    private void ErrorModal()
    {
        ModalManager.DisplayOKModal(LocaleManager.Translate("ok"),
                    LocaleManager.Translate("oops"),
                    LocaleManager.Translate("there_was_a_problem_connection_to_the_network"),
                    ModalIconName.Fail);
    }

    /// <summary>
    /// Same flow as ShowLeaderboardUi, for achievements.
    /// </summary>
    public void ShowAchievementUi()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Play(SoundName.Button, delegate
            {
                GameCenterManager.ShowAchievementsUi(success =>
                {
                    if (!success)
                    {
                        ErrorModal();
                    }
                });
                UiManager.eligibleForClick = true;
            });
        }
    }

    /// <summary>
    /// Null entries are skipped, and an empty array does nothing.
    /// </summary>
    public static void SetActiveObjects(GameObject[] objects, bool value)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if(objects[i] != null)
            {
                objects[i].SetActive(value);
            }
        }
    }

    /// <summary>
    /// Calls ModalManager.DisplayLoader with true.
    /// </summary>
    public void SomethingWrongModal()
    {
        ModalManager.DisplayLoader(true);
    }

    /// <summary>
    /// The click lock stays cleared until the share finishes or the permission-denied path frees
    /// it.
    /// </summary>
    public void ShareScreen()
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            SoundManager.Play(SoundName.Button, delegate
            {
                if (Helper.HasPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                {
                    InternalShare();
                }
                else
                {
                    
                    InternalRequestPermission();
                }
            });
        }
    }

    /// <summary>
    /// Takes three callbacks. On grant it shares with a screenshot. On denial it frees the lock and
    /// shows a dialog that can ask again by calling this method once more, or share without the
    /// image. The third callback also shares without the image.
    /// </summary>
    private void InternalRequestPermission()
    {
        Helper.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE, delegate
        {
            InternalShare();
        }, delegate
        {
            UiManager.eligibleForClick = true;
            Helper.ShowAndroidAlertDialog(LocaleManager.Translate("access_permission"),
                                   LocaleManager.Translate("needs_read_write"),
                                   LocaleManager.Translate("accept"),
                                   LocaleManager.Translate("share_anyway"),
                                   InternalRequestPermission,
                                   delegate
                                   {
                                       InternalShare(false);
                                   });
        }, delegate
        {
            InternalShare(false);
        });
    }

    /// <summary>
    /// The message mentions the best score only when it is non-zero; a score of 0 sends the plain
    /// invitation text.
    /// </summary>
    private void InternalShare(bool shareWithScreen = true)
    {
        AnalyticsService.Report("Score_Shared");
        string subject = LocaleManager.Translate("shared_title");
        string body;
        int bestScore = ScoreManager.GetBestScore();
        if (bestScore == 0)
        {
            body = LocaleManager.Translate("download_this_amazing_game");
        }
        else
        {
            body = LocaleManager.Translate("just_managed_a_score", bestScore.ToString());
        }
        if (shareWithScreen)
        {
            // Screenshot sharing frees the click lock when it completes.
            Helper.ShareScreen(this, subject, body, () =>
            {
                UiManager.eligibleForClick = true;
            });
        }
        else
        {
            // Sharing without a screenshot passes no image, then closes the settings menu and
            // frees the lock.
            Helper.ShareImage(subject, body, null, delegate
            {
                settingsMenu.Close();
                UiManager.eligibleForClick = true;
            });
        }
    }
}
