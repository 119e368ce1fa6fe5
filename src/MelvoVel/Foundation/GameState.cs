namespace MelvoVel.Foundation
{
    /// <summary>
    /// States raised by GameManager.OnGameStateChange; the Did* states follow once the view opened
    /// or closed.
    /// </summary>
    public enum GameState
    {
        None,
        Play,
        Pause,
        Resume,
        Stop,
        End,
        Revive,
        PlayTutorial,
        EndTutorial,
        Replay,
        ReplayTutorial,
        DidPlay,
        DidEnd,
        DidRevive
    }
}
