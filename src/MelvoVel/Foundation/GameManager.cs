/*
 * Static game-state machine: Play, Pause, Resume, Stop, End and Revive flip a set of static flags
 * under guards and then raise OnGameStateChange, which AppController uses to drive its timer and
 * save scores. Each method takes raiseEvent so state can change silently. The did-flags set by
 * Play, End and Revive become DidPlay, DidEnd and DidRevive events the next time UiManager reports
 * a view has finished opening, which needs Initialize to have run first.
 */
using System;

namespace MelvoVel.Foundation
{
    public sealed class GameManager
    {
        /// <summary>
        /// Starts with an empty handler so invoking it never hits a null delegate.
        /// </summary>
        public static event Action<GameState> OnGameStateChange = (a) => { };
        
        #region Private Fields

        private static bool isInitialized;
        /// <summary>
        /// Counts Play calls that pass the guard since launch; Revive and Resume do not add to it,
        /// and it is not saved.
        /// </summary>
        private static int gameplayCounter = 0;

        private static bool _isPlay = false;
        private static bool _didPlay = false;
        private static bool _isPause = false;
        /// <summary>
        /// Starts true, as does _isEnd, so Stop or End called before the first Play does nothing.
        /// </summary>
        private static bool _isStop = true;
        private static bool _isTutorial = false;
        private static bool _isEnd = true;
        private static bool _didEnd = false;

        private static bool _isRevive = false;
        private static bool _didRevive = false;
        /// <summary>
        /// Set by Revive and consumed once by UsePendingRevive, together with _reviveSchemeType.
        /// </summary>
        private static bool _hasPendingRevive = false;

        /// <summary>
        /// Not a live clock: holds whatever SetElapsedTime last stored, which AppController fills
        /// from its timer on End.
        /// </summary>
        private static float lastGameElapsedTime = 0f;
        private static GameState currentState = GameState.None;
        
        private static SchemeType _reviveSchemeType = SchemeType.None;

        #endregion //Private Fields

        #region Private Methods

        private GameManager() { }

        public static int CurrentSessionGameplayCount()
        {
            return gameplayCounter;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Same flag as isPlay, so it turns false while paused and after Stop or End.
        /// </summary>
        public static bool isStart
        {
            get { return _isPlay; }
        }

        public static bool isEnd
        {
            get { return _isEnd; }
        }

        public static bool isPause
        {
            get { return _isPause; }
        }

        public static bool isPlay
        {
            get { return _isPlay; }
        }

        public static bool isTutorial
        {
            get { return _isTutorial; }
        }

        public static bool didPlay
        {
            get { return _didPlay; }
        }

        public static bool didEnd
        {
            get { return _didEnd; }
        }

        public static bool isRevive
        {
            get { return _isRevive; }
        }

        public static bool didRevive
        {
            get { return _didRevive; }
        }

        public static SchemeType reviveAdSchemeType
        {
            get { return _reviveSchemeType; }
        }

        public static bool HasPendingRevive()
        {
            return _hasPendingRevive;
        }

        #endregion //Public Properties

        #region Public Methods

        /// <summary>
        /// Initialize the Game Manager.
        /// </summary>
        public static void Initialize()
        {
            // The guard keeps the view-open handler subscribed once, so Did* events are not raised
            // twice per view.
            if (!isInitialized)
            {
                isInitialized = true;
                UiManager.OnUiViewOpenFinish += OnUiViewOpenFinish;
            }
        }

        /// <summary>
        /// DidPlay and DidEnd clear their flag before invoking, so a handler that opens another
        /// view at once does not see them again; DidRevive is cleared after invoking. With Play
        /// then End before a view opens, both fire, DidPlay first.
        /// </summary>
        private static void OnUiViewOpenFinish(UiView view)
        {
            if (_didPlay)
            {
                _didPlay = false;
                OnGameStateChange.Invoke(GameState.DidPlay);
            }
            if (_didEnd)
            {
                _didEnd = false;
                OnGameStateChange.Invoke(GameState.DidEnd);
            }
            if (_didRevive)
            {
                OnGameStateChange.Invoke(GameState.DidRevive);
                _didRevive = false;
            }
        }
        
        /// <summary>
        /// Returns the revive scheme and resets it, so a second call without another Revive returns
        /// None.
        /// </summary>
        public static SchemeType UsePendingRevive()
        {
            var schemeType = SchemeType.None;
            if (_hasPendingRevive)
            {
                _hasPendingRevive = false;
                schemeType = _reviveSchemeType;
                _reviveSchemeType = SchemeType.None;
            }
            return schemeType;
        }

        public static float GetCurrentGameElapsedTime()
        {
            return lastGameElapsedTime;
        }

        public static void SetElapsedTime(float seconds)
        {
            lastGameElapsedTime = seconds;
        }

        /// <summary>
        /// Play current instance of the Game.
        /// </summary>
        public static void Play(bool raiseEvent = true)
        {
            // Runs whenever _isPlay is false, so calling Play while paused also goes through,
            // counts a new gameplay and raises Play rather than Resume.
            if (!_isPlay)
            {
                _isPause = false;
                _isPlay = true;
                _isStop = false;
                _isEnd = false;
                _didPlay = true;
                currentState = GameState.Play;
                gameplayCounter++;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }
        
        /// <summary>
        /// No guard, so repeated calls raise Revive again each time. This also reopens a game that
        /// has ended by clearing _isEnd and _isStop.
        /// </summary>
        public static void Revive(SchemeType schemeType, bool raiseEvent = true)
        {
            _isEnd = false;
            _isPlay = true;
            _isStop = false;
            _isRevive = true;
            _didRevive = true;
            _hasPendingRevive = true;
            _reviveSchemeType = schemeType;
            currentState = GameState.Revive;
            if (raiseEvent)
            {
                OnGameStateChange(currentState);
            }
        }

        /// <summary>
        /// Play tutorial only. This will not start the main game.
        /// </summary>
        public static void PlayTutorial(bool raiseEvent = true)
        {
            // Tutorial state is separate from _isPlay, so this neither starts the game nor blocks
            // Play.
            if (!_isTutorial)
            {
                _isTutorial = true;
                currentState = GameState.PlayTutorial;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }

        public static void EndTutorial(bool raiseEvent = true)
        {
            if (_isTutorial)
            {
                _isTutorial = false;
                currentState = GameState.EndTutorial;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }

        public static void Replay(bool raiseEvent = true)
        {
            // No guard and no flag changes; only currentState is set and the event raised.
            currentState = GameState.Replay;
            if (raiseEvent)
            {
                OnGameStateChange(currentState);
            }
        }

        public static void ReplayTutorial(bool raiseEvent = true)
        {
            currentState = GameState.ReplayTutorial;
            if (raiseEvent)
            {
                OnGameStateChange(currentState);
            }
        }

        /// <summary>
        /// Pause Game Event.
        /// </summary>
        public static void Pause(bool raiseEvent = true)
        {
            // Guarded only by _isPause, so it also sets the flag when no game is running;
            // AppController calls it on app pause only while isPlay is true.
            if (!_isPause)
            {
                _isPause = true;
                _isPlay = false;
                currentState = GameState.Pause;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }

        /// <summary>
        /// Resume Game Event.
        /// </summary>
        public static void Resume(bool raiseEvent = true)
        {
            // Only undoes a pause; after Stop or End it does nothing, since both clear _isPause.
            if (_isPause)
            {
                _isPause = false;
                _isPlay = true;
                currentState = GameState.Resume;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }

        /// <summary>
        /// Stop Current Game.
        /// </summary>
        public static void Stop(bool raiseEvent = true)
        {
            // Clears playing and paused but leaves _isEnd alone, so a stopped game can still be
            // ended.
            if (!_isStop)
            {
                _isPlay = false;
                _isStop = true;
                _isPause = false;
                currentState = GameState.Stop;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }

        /// <summary>
        /// End Current Game.
        /// </summary>
        public static void End(bool raiseEvent = true)
        {
            // Guarded by _isEnd, so only the first End after Play or Revive takes effect.
            if (!_isEnd)
            {
                _isRevive = false;
                _isEnd = true;
                _isPause = false;
                _didEnd = true;

                _isPlay = false; // Ensure playmode sounds are stopped. (For Tutorial) //
                // When the game was not already stopped, listeners see Stop and then End; with
                // raiseEvent false both stay silent. _isPlay is already false here, but Stop's own
                // guard is _isStop.
                Stop(raiseEvent);
                // Set after Stop so the final state is End, not Stop.
                currentState = GameState.End;
                if (raiseEvent)
                {
                    OnGameStateChange(currentState);
                }
            }
        }

        #endregion //Public Methods
    }
}
