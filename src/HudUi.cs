/*
 * Drives the in-game heads-up display: score, best score, currency balance, a best-score progress
 * bar with a percentage popup, and a "new record" banner. It subscribes to ScoreManager, Inventory
 * and GameManager events in OnRegisterEvents and must drop the same handlers in
 * OnDeregisterEvents. When the view opens, it fetches the last-used character as the active
 * Player, refreshes every text and slides the header in. State changes route to pausing (a modal
 * plus timeScale 0) or to switching back to the menu view. The two popups run as coroutines, each
 * guarded by a running flag so a new trigger does not start an overlapping animation.
 */
using System.Collections;
using MelvoVel.Foundation;
using PelravelHouseAd.UserInterface;
using UnityEngine;
using UnityEngine.UI;

public class HudUi : UiView
{
    /// <summary>
    /// Best score from which the progress bar is flagged to show; e.g. best 9 leaves the flag off,
    /// best 10 sets it.
    /// </summary>
    private const int bestScoreProgressThreshold = 10;

    public RectTransform headerRect;

    public GameObject playMode;

    public GameObject[] objects;

    public Text balanceText;

    public GameObject gameplay;

    public Transform gameplayElement;

    public RectTransform newRecordRect;

    public Image newRecordBg;

    public Text newRecordText;

    private bool isNewRecordAnimRunning;

    public Text currentScoreText;

    public GameObject bestScoreProgressBar;

    public Text bestScoreTitle;

    public Text bestScoreText;

    public Image bestScoreProgressFillImage;

    public RectTransform bestScoreProgressStartPosRect;

    public RectTransform bestScoreProgressEndPosRect;

    public RectTransform bestScoreProgressPopupRect;

    public Image bestScorePercentPopupBg;

    public Text bestScorePercentPopupText;

    public ParticleSystem chrismasParticle;

    private bool bestScoreProgressBarShouldShow;

    private bool isBestScoreProgressPopupAnimRunning;

    private Vector2 bestScoreProgressStartPos;

    private Vector2 bestScoreProgressMiddlePos;

    private Vector2 bestScoreProgressEndPos;

    /// <summary>
    /// Single 2-second hold shared by both popup animations.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(2f);

    /// <summary>
    /// The banner slides in from y 75 to -85, then settles back to -80, a 5-unit overshoot.
    /// </summary>
    private Vector2 newRecordStartPos = new Vector2(0f, 75f);

    private Vector2 newRecordMiddlePos = new Vector2(0f, -85f);

    private Vector2 newRecordEndPos = new Vector2(0f, -80f);

    /// <summary>
    /// Seconds per phase of the new-record animation.
    /// </summary>
    private float speed = 0.15f;

    private Vector2 headerStart = VECTOR.V2_0;

    /// <summary>
    /// The header starts 300 units up and slides down to its resting offset when the view opens.
    /// </summary>
    private Vector2 headerEnd = new Vector2(0f, 300f);

    private Vector3 gameplayElementStart = VECTOR.V3_0;

    private Vector3 gameplayElementEnd = new Vector3(0f, -5f, 0f);

    public Player player;

    public AudioSource flySound;

    public Parallaxer parallaxer;

    public Themes themes;

    public Platforms paltforms;

    public Backgrounds backgrounds;

    public Foregrounds foregrounds;

    private InventoryItem playerInfo;

    /// <summary>
    /// Value 1 turns on the Christmas music and the player's follow particles when the view opens.
    /// </summary>
    public static int gameMode;

    private static System.Action vs;

    private static System.Action vt;

    protected override void Awake()
    {
        base.Awake();
        // Hands ScoreManager the x range of the bar so it can place the percentage popup along it.
        ScoreManager.SetBestScoreProgressPopupXPosition(bestScoreProgressStartPosRect.anchoredPosition.x, bestScoreProgressEndPosRect.anchoredPosition.x);
    }

    public override void OnRegisterEvents()
    {
        base.OnRegisterEvents();
        ScoreManager.OnBestScoreExceed += OnBestScoreExceed;
        ScoreManager.OnScoreUpdated += OnScoreUpdated;
        ScoreManager.OnBestScoreProgressValueChange += OnBestScoreProgressValueChange;
        ScoreManager.OnBestScoreUpdate += OnBestScoreUpdate;
        ScoreManager.OnShowBestScoreProgressCompletionPopup += OnShowBestScoreProgressCompletionPopup;
        Inventory.OnBalanceChanged += OnBalanceChanged;
        GameManager.OnGameStateChange += OnGameStateChange;
    }

    /// <summary>
    /// Percent is 0–100: 45 gives fill 0.45 and text "45%", and the popup snaps to the x that
    /// ScoreManager returns, at y -70.
    /// </summary>
    private void OnBestScoreProgressValueChange(int percent)
    {
        bestScoreProgressFillImage.fillAmount = percent / 100f;
        bestScorePercentPopupText.text = percent + "%";
        bestScoreProgressEndPos = new Vector2(ScoreManager.GetBestScoreProgressPopupXPosition(), -70f);
        bestScoreProgressPopupRect.anchoredPosition = bestScoreProgressEndPos;
    }

    private void OnBalanceChanged(float balance, float amountAdded)
    {
        // The float balance is truncated for display: 12.7 shows as "12".
        balanceText.text = ((int)balance).ToString();
    }

    private void OnShowBestScoreProgressCompletionPopup(int percent)
    {
        // The percent argument is not used; only the guard flag decides whether the popup
        // animation starts.
        if (!isBestScoreProgressPopupAnimRunning)
        {
            StartCoroutine(BestScoreProgressPopupAnim());
        }
    }

    public override void OnDeregisterEvents()
    {
        base.OnDeregisterEvents();
        ScoreManager.OnBestScoreExceed -= OnBestScoreExceed;
        ScoreManager.OnScoreUpdated -= OnScoreUpdated;
        ScoreManager.OnBestScoreProgressValueChange -= OnBestScoreProgressValueChange;
        ScoreManager.OnBestScoreUpdate -= OnBestScoreUpdate;
        ScoreManager.OnShowBestScoreProgressCompletionPopup -= OnShowBestScoreProgressCompletionPopup;
        Inventory.OnBalanceChanged -= OnBalanceChanged;
        GameManager.OnGameStateChange -= OnGameStateChange;
    }

    private void OnScoreUpdated(int currentScore)
    {
        currentScoreText.text = currentScore.ToString();
        // Every score change is also reported to GameCenterManager under the selected level's
        // index.
        GameCenterManager.ReportProgress(LevelManager.GetSelectedLevelIndex(), currentScore);
    }

    private void OnBestScoreUpdate(int bestScore)
    {
        bestScoreText.text = bestScore.ToString();
        // Once set, the flag stays true until OnUiViewClosing clears it.
        if (!bestScoreProgressBarShouldShow && bestScore >= bestScoreProgressThreshold)
        {
            bestScoreProgressBarShouldShow = true;
        }
    }

    public void EndTutorial()
    {
        if (UiManager.eligibleForClick)
        {
            GameManager.EndTutorial();
        }
    }

    private void Update()
    {
        // Escape acts only while paused: it undoes PauseModal's timeScale 0, and closes the modal
        // and resumes only while GameManager.isPlay holds.
        if (Input.GetKeyDown(KeyCode.Escape) && GameManager.isPause)
        {
            Time.timeScale = 1f;
            if (GameManager.isPlay)
            {
                ModalManager.CloseModal();
                GameManager.Resume();
            }
        }
    }

    private void OnGameStateChange(GameState gameState)
    {
        switch (gameState)
        {
            case GameState.DidPlay:
                // Starting a run points the player upward, adds one to the total-played count and
                // shows the play-mode UI.
                Player.currentPlayer.isUpward = true;
                ScoreManager.AddTotalPlayed(1);
                playMode.SetActive(GameManager.isPlay);
                break;
            case GameState.Pause:
                // No pause modal is shown once the game has ended.
                if (!GameManager.isEnd)
                {
                    PauseModal();
                }
                break;
            case GameState.EndTutorial:
            case GameState.End:
                // Clicks stay locked while the UI switches to the Menu view of the Gameplay scene.
                UiManager.eligibleForClick = false;
                UiManager.ChangeUiView(new UiSceneView
                {
                    scene = UiSceneName.Gameplay,
                    view = UiViewName.Menu
                }, null, null, null, true, true);
                break;
        }
    }

    public override void OnBackButtonPressed()
    {
        base.OnBackButtonPressed();
        // Back closes, in order of precedence: the featured ad, then an open modal (resuming the
        // game), and otherwise pauses a running game.
        if (FeaturedAdUi.isOpen)
        {
            FeaturedAdUi.Close();
            return;
        }
        if (ModalManager.isOpenModal && !FeaturedAdUi.isOpen)
        {
            ModalManager.CloseModal(delegate
            {
                GameManager.Resume();
            });
            return;
        }
        if (GameManager.isPlay)
        {
            GameManager.Pause();
        }
    }

    public override void OnUiViewOpening()
    {
        base.OnUiViewOpening();
        // The active player is the last-used character item's Player component; it is reset, given
        // the fly sound and made the camera parallax target before play.
        player = InventoryStore.GetLastUseItem(InventoryItemType.Character).item.GetComponent<Player>();
        player.flySound = flySound;
        player.ResetPlayer();
        Player.currentPlayer = player;
        parallaxer.ResetTarget(player.transform);
        gameplay.SetActive(value: true);
        balanceText.text = Inventory.GetItemBalance("currency").ToString();
        currentScoreText.text = ScoreManager.GetCurrentScore().ToString();
        bestScoreProgressBarShouldShow = ScoreManager.GetBestScore() >= bestScoreProgressThreshold;
        // The percentage popup stays visible only while best-score progress is below 100.
        bestScoreProgressPopupRect.gameObject.SetActive(ScoreManager.bestScoreProgress < 100);
        bestScoreTitle.text = LocaleManager.Translate("best");
        bestScoreText.text = ScoreManager.GetBestScore().ToString();
        // Seeds the bar and popup from the current and best scores so they are right before any
        // score event arrives.
        OnBestScoreProgressValueChange(ScoreManager.GetBestScoreProgress(ScoreManager.GetCurrentScore(), ScoreManager.GetBestScore()));
        Camera.main.backgroundColor = Color.white;
        newRecordText.text = LocaleManager.Translate("new_record");
        newRecordRect.anchoredPosition = newRecordStartPos;
        newRecordRect.gameObject.SetActive(value: false);
        isNewRecordAnimRunning = false;
        if (gameMode == 1)
        {
            // Invoke finds PlaySound by its string name, so renaming that method silently stops
            // the music.
            Invoke("PlaySound", 0.7f);
            player.smoothFollow.SetActiveParticle(value: true);
        }
        else
        {
            player.smoothFollow.SetActiveParticle(value: false);
        }
    }

    public void ChangeTheme()
    {
        themes.Change(themes.GetThemeNo(), paltforms, backgrounds, foregrounds);
    }

    private void PlaySound()
    {
        SoundManager.PlayWithFade(UiManager.GetUiView<MenuUi>().bgSoundChristmas, 1f, 0f, 0.5f, null);
    }

    public override void OnUiViewOpenFinish()
    {
        base.OnUiViewOpenFinish();
        gameplayElement.gameObject.SetActive(value: true);
        // Over 0.2 seconds the header slides from its raised offset to rest and the gameplay
        // elements rise from y -5 to the origin.
        Helper.Animate(this, 0.2f, delegate(float value)
        {
            headerRect.anchoredPosition = Vector2.Lerp(headerEnd, headerStart, value);
            gameplayElement.transform.position = Vector3.Lerp(gameplayElementEnd, gameplayElementStart, value);
        });
    }

    public override void OnUiViewCloseFinish()
    {
        base.OnUiViewCloseFinish();
        gameplay.SetActive(value: false);
        gameplayElement.gameObject.SetActive(value: false);
        player.smoothFollow.SetActiveParticle(value: false);
    }

    public override void OnUiViewClosing()
    {
        base.OnUiViewClosing();
        bestScoreProgressBarShouldShow = false;
        // Stops the follow camera and snaps the header up so the next opening slides it in again.
        player.smoothFollow.Follow(false);
        headerRect.anchoredPosition = headerEnd;
        AudioSource bgSoundChristmas = UiManager.GetUiView<MenuUi>().bgSoundChristmas;
        // The Christmas music fades out only in mode 1, only if it is playing and sound is on.
        if (gameMode == 1 && bgSoundChristmas.isPlaying && SoundManager.soundMode == SoundMode.SoundOn)
        {
            SoundManager.StopWithFade(bgSoundChristmas, 1f, 0.5f, 0f, null);
        }
    }

    private void PauseModal()
    {
        // Skips when a modal is already open so pause modals do not stack. The button and modal
        // options are shared instances whose fields are overwritten here, and the icon runs the
        // same resume action.
        if (!ModalManager.isOpenModal)
        {
            ButtonOptions buttonOptions = ButtonOptions.GetSharedInstance();
            buttonOptions.positiveButtonText = LocaleManager.Translate("resume");
            buttonOptions.positiveButtonAction = delegate
            {
                Time.timeScale = 1f;
                GameManager.Resume();
            };
            buttonOptions.iconAction = buttonOptions.positiveButtonAction;
            ModalOptions modalOptions = ModalOptions.GetSharedInstance();
            modalOptions.title = LocaleManager.Translate("paused");
            modalOptions.body = LocaleManager.Translate("resume_game");
            modalOptions.icon = ModalIconName.Pause;
            modalOptions.buttonOptions = buttonOptions;
            ModalManager.DisplayModal(modalOptions);
            // timeScale 0 freezes gameplay and any deltaTime-driven animation until the resume
            // action or Escape sets it back to 1.
            Time.timeScale = 0f;
        }
    }

    public override void SetActive(bool active, bool raiseEvent = true)
    {
        base.SetActive(active, raiseEvent);
        // The extra objects are shown and hidden along with this view.
        MenuUi.SetActiveObjects(objects, active);
    }

    public void UpdateUi(int currentScore, int bestScore)
    {
        // currentScore is not used; outside the tutorial a best of 10 or more turns the bar flag
        // on.
        if (!GameManager.isTutorial && bestScore >= bestScoreProgressThreshold && !bestScoreProgressBarShouldShow)
        {
            bestScoreProgressBarShouldShow = true;
        }
    }

    private void OnBestScoreExceed(int bestScore)
    {
        // Once the best score is beaten, the progress popup is hidden and the new-record banner
        // runs at most once at a time.
        bestScoreProgressPopupRect.gameObject.SetActive(value: false);
        if (!isNewRecordAnimRunning)
        {
            StartCoroutine(NewRecordAnim());
        }
    }

    private IEnumerator BestScoreProgressPopupAnim()
    {
        isBestScoreProgressPopupAnimRunning = true;
        bestScoreProgressPopupRect.gameObject.SetActive(value: true);
        // Four 0.15-second phases around the 2-second hold: fade in while moving start to middle,
        // then middle to end; after the hold, end to middle, then fade out back to start, about
        // 2.6 seconds in all.
        for (float i = 0f; i < 1f; i += Time.deltaTime / 0.15f)
        {
            Color color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, i));
            bestScorePercentPopupBg.color = color;
            bestScorePercentPopupText.color = color;
            bestScoreProgressPopupRect.anchoredPosition = Vector2.Lerp(bestScoreProgressStartPos, bestScoreProgressMiddlePos, i);
            yield return null;
        }
        for (float i = 0f; i < 1f; i += Time.deltaTime / 0.15f)
        {
            bestScoreProgressPopupRect.anchoredPosition = Vector2.Lerp(bestScoreProgressMiddlePos, bestScoreProgressEndPos, i);
            yield return null;
        }
        yield return wait;
        for (float i = 0f; i < 1f; i += Time.deltaTime / 0.15f)
        {
            bestScoreProgressPopupRect.anchoredPosition = Vector2.Lerp(bestScoreProgressEndPos, bestScoreProgressMiddlePos, i);
            yield return null;
        }
        for (float i = 0f; i < 1f; i += Time.deltaTime / 0.15f)
        {
            Color color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, i));
            bestScorePercentPopupBg.color = color;
            bestScorePercentPopupText.color = color;
            bestScoreProgressPopupRect.anchoredPosition = Vector2.Lerp(bestScoreProgressMiddlePos, bestScoreProgressStartPos, i);
            yield return null;
        }
        isBestScoreProgressPopupAnimRunning = false;
        bestScoreProgressPopupRect.gameObject.SetActive(value: false);
    }

    private IEnumerator NewRecordAnim()
    {
        isNewRecordAnimRunning = true;
        newRecordRect.gameObject.SetActive(value: true);
        // Same four-phase shape as the progress popup, each phase lasting speed seconds; the
        // background fades in black and the text in white.
        for (float i = 0f; i < 1f; i += Time.deltaTime / speed)
        {
            newRecordBg.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, i));
            newRecordText.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, i));
            newRecordRect.anchoredPosition = Vector2.Lerp(newRecordStartPos, newRecordMiddlePos, i);
            yield return null;
        }
        for (float i = 0f; i < 1f; i += Time.deltaTime / speed)
        {
            newRecordRect.anchoredPosition = Vector2.Lerp(newRecordMiddlePos, newRecordEndPos, i);
            yield return null;
        }
        // Pins the banner at its end position, since the loop stops just short of i reaching 1.
        newRecordRect.anchoredPosition = newRecordEndPos;
        yield return wait;
        for (float i = 0f; i < 1f; i += Time.deltaTime / speed)
        {
            newRecordRect.anchoredPosition = Vector2.Lerp(newRecordEndPos, newRecordMiddlePos, i);
            yield return null;
        }
        for (float i = 0f; i < 1f; i += Time.deltaTime / speed)
        {
            newRecordBg.color = new Color(0f, 0f, 0f, Mathf.Lerp(1f, 0f, i));
            newRecordText.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, i));
            newRecordRect.anchoredPosition = Vector2.Lerp(newRecordMiddlePos, newRecordStartPos, i);
            yield return null;
        }
        isNewRecordAnimRunning = false;
        newRecordRect.gameObject.SetActive(value: false);
    }
}
