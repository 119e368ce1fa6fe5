using System;
using System.Collections;
using com.ralvetro.services;
using MelvoVel.Foundation;
using PelravelHouseAd;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single persistent app object. It initializes the services on the first Awake, and every later
/// copy destroys itself.
/// </summary>
public class AppController : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler so that Invoke never meets a null delegate when there are no
    /// subscribers.
    /// </summary>
    public static event Action OnInitialized = () => { };
    
    #region Serialize Fields

    [SerializeField]
    private SimpleTimer gameTimer;

    [SerializeField]
    private Image fadeOverlay;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private bool clearCache;

    #endregion //Serialize Fields

    #region Public Fields

    public int targetFrameRate = 60;
    public UiView[] preloadedViews;

    #endregion //Public Fields

    #region Private Fields
    
    private static AppController self;
    private bool isInit;

    #endregion //Private Fields

    #region MonoBehaviour Implementation   
    
    /// <summary>
    /// This method is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = targetFrameRate;

        // When set, this wipes every saved preference, including scores and the auto-auth choice,
        // before any manager reads them.
        if (clearCache)
        {
            PlayerPrefs.DeleteAll();
        }
        gameObject.name = "app";

        /*
         * It is recommended that a singleton object should not be used if you
         * are designing your architecture to have multiple scenes.
         */
        if (self == null)
        {
            // self is assigned before InitializedApp runs, so WaitAction can already be used from
            // the handlers raised during initialization.
            self = this;
            InitializedApp();
            DontDestroyOnLoad(self);
        }
        else if (self != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    private void Start()
    {
        var uiConfig = AppConfig.GetUiConfig();
        uiConfig.fadeOverlay = fadeOverlay;
        
        UiManager.Initialize(this, uiConfig, preloadedViews,
                    com.ralvetro.services.PushNotificationService.PushNotificationHandler.Instance.Init);
    }

    /// <summary>
    /// Guarded by isInit, so a second call does nothing. RegisterEvents comes first so that
    /// state-change and inventory events raised during initialization are already handled here.
    /// </summary>
    public void InitializedApp()
    {
        if (!isInit)
        {
            RegisterEvents();
            isInit = true;
            
            LocaleManager.Initialize();
            
            // The last selected level must be restored before ScoreManager gets its key, so saved
            // scores load for that level.
            var key = LevelManager.GetLastSelectedLevelIndex();
            var levelKey = LevelManager.SelectLevel((LevelKey)key);
            ScoreManager.SetKey(levelKey, true);
            
            var soundConfig = AppConfig.GetSoundConfig();
            // Sets the recycle source on the config from this call, and passes a config from a
            // second GetSoundConfig call to SoundManager.
            soundConfig.sourceToRecycle = audioSource;
            SoundManager.Initialize(this, AppConfig.GetSoundConfig());
            
            GameCenterManager.Initialize(AppConfig.GetGameCenterConfig());
            GameManager.Initialize();
            ModalManager.Initialize(this);

            SchemeManager.Initialize(AppConfig.GetAdSchemeConfig());

            // Inventory.OnInitialize was subscribed in RegisterEvents, so the ad setup runs
            // alongside the OnInventoryInit callback passed here.
            Inventory.Initialize(OnInventoryInit, 0);

            // Without write permission, house ads are set up in restricted mode. They are set up
            // again once the permission callback arrives.
            bool allowWriteGranted = Helper.HasPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
            HouseAd.Initialize(allowWriteGranted);
            
            OnInitialized.Invoke();
        }
    }

    #endregion //MonoBehaviour Implementation
    
    /// <summary>
    /// Guarantees every player owns "char1" and has it selected. This also runs for returning
    /// users, so the selected character is reset to "char1" on each init.
    /// </summary>
    private void OnInventoryInit()
    {
        // Give 1st character for new users
        if (!Inventory.HasBought("char1"))
        {
            Inventory.GiveItem("char1", 1);
        }
        InventoryStore.SetLastUseItemId(InventoryItemType.Character, "char1");
    }

    /// <summary>
    /// Captures back button press event on android devices.
    /// </summary>
    private void Update()
    {
        // Escape is the Android back button. Back presses are ignored while a view is animating,
        // so no second transition starts part way through.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!UiManager.isViewOnTransition)
            {
                UiManager.OnBackButtonPressed.Invoke(UiManager.GetCurrentUiView());

                // The current view is fetched again because the back handler above may have
                // changed or closed it.
                if (UiManager.GetCurrentUiView() != null)
                {
                    UiManager.GetCurrentUiView().OnBackButtonPressed();
                }
            }
        }
    }

    #region Private Methods

    private void RegisterEvents()
    {
        Helper.OnAndroidPermissionGrantedCallback += OnAndroidPermissionGrantedCallback;

        GameManager.OnGameStateChange += OnGameStateChange;

        Inventory.OnInitialize += OnInventoryInitialize;
    }
    
    private void OnInventoryInitialize()
    {
        // Ads can only be set up after the inventory loads, because the remove-ads purchase
        // decides the mode.
        AdManager.Initialize(Inventory.HasBought("com.ralvetro.jetfly.removead2"));
    }
    
    #endregion //Private Methods

    private void OnAndroidPermissionGrantedCallback(string permissionString)
    {
        //If we have WRITE_EXTERNAL_PERMISSION we can directly load ads from HD.
        HouseAd.Initialize(true);
    }

    /// <summary>
    /// Called when the value of <see cref="M:MelvoVel.Foundation.GameManager.InvokeOnGameStateChange(MelvoVel.Foundation.GameState)" /> property has changed.
    /// </summary>
    /// <param name="gameState">Indicates Play, Pause, Resume, End state.</param>
    private void OnGameStateChange(GameState gameState)
    {
        // The timer only follows Play, Pause, Resume and End. Revive and the tutorial states leave
        // it untouched, so after a revive the timer stays stopped.
        switch (gameState)
        {
            case GameState.Play:
                gameTimer.Reset();
                gameTimer.StartTimer();
                break;
            case GameState.Pause:
                gameTimer.Pause();
                break;
            case GameState.Resume:
                gameTimer.Resume();
                break;
            case GameState.End:
                // The timer is stopped before scores are saved, so the elapsed time is stored for
                // this game.
                GameManager.SetElapsedTime(gameTimer.Stop());
                ScoreManager.SaveScores();
                break;
        }
    }

    /// <summary>
    /// Called when the application is quit or paused.
    /// Invoked by Unity3D.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        // Scores are saved before pausing so a suspended app that is later killed keeps its
        // progress. This only happens during active play.
        if (paused && GameManager.isPlay)
        {
            ScoreManager.SaveScores();
            GameManager.Pause();
        }
    }

    /// <summary>
    /// This function is called every time a new level is loaded.
    /// Invoked by Unity3D.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        UiManager.OnLevelWasLoaded();
    }

    /// <summary>
    /// Called when the applicaton quits.
    /// Invoked by Unity3D.
    /// </summary>
    private void OnApplicationQuit()
    {
        // Quit is cancelled so the scores can be saved, then the app quits again. The second Quit
        // call exits.
        Application.CancelQuit();
        ScoreManager.SaveScores();
        Application.Quit();
    }

    /**
     * Static helper methods
     */

    public static void WaitAction(Action action, float delay)
    {
        // Each call waits on its own, so a second call before the first delay ends keeps both
        // actions. Throws if no AppController has been through Awake, because self is still null.
        self.StartCoroutine(self._WaitAction(action, delay));
    }

    private IEnumerator _WaitAction(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
        {
            action();
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /**
     * Callbacks from native Android.
     */	
    private void OnAndroidPermissionGranted(string permission)
    {
        Helper.RaiseOnAndroidPermissionGrantedCallback(permission);
    }
    
    private void OnAndroidPermissionDeniedOnce(string permission)
    {
        Helper.RaiseOnAndroidPermissionDeniedOnceCallback(permission);
    }
    
    private void OnAndroidPermissionDeniedForever(string permission)
    {
        Helper.RaiseOnAndroidPermissionDeniedForeverCallback(permission);
    }
    
    private void OnClickedAndroidAlertDialogPositiveButton()
    {
        Helper.RaiseOnAndroidAlertDialogPositiveCallback();
    }
    
    private void OnClickedAndroidAlertDialogNegativeButton()
    {
        Helper.RaiseOnAndroidAlertDialogNegativeCallback();
    }
    
    /// <summary>
    /// Native code sends the state as a string. Only the exact text "true" counts as connected.
    /// </summary>
    private void OnAndroidNetworkStateChangeCallback(string isConnectedToInternet)
    {
        bool isConnected = isConnectedToInternet.Equals("true");
        
        Helper.RaiseOnAndroidNetworkStateChangeCallback(isConnected);
    }
}
