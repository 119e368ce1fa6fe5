using UnityEngine;

/// <summary>
/// Counts seconds of play in scaled time, so a pause that sets Time.timeScale to 0 also stops it.
/// </summary>
public class SimpleTimer : MonoBehaviour
{
    private float elapsed;
    private bool running;
    private bool paused;

    /// <summary>
    /// Clears the count and leaves the timer stopped.
    /// </summary>
    public void Reset()
    {
        elapsed = 0f;
        running = false;
        paused = false;
    }

    public void StartTimer()
    {
        running = true;
        paused = false;
    }

    public void Pause()
    {
        if (running)
        {
            running = false;
            paused = true;
        }
    }

    /// <summary>
    /// Only a paused timer goes on; a stopped one stays stopped.
    /// </summary>
    public void Resume()
    {
        if (paused)
        {
            running = true;
            paused = false;
        }
    }

    /// <summary>
    /// Stops the timer and returns the seconds counted since it started. A repeated Stop returns
    /// 0: a revived round does not restart the timer, so when it ends again its first segment,
    /// already returned, is not counted twice.
    /// </summary>
    public float Stop()
    {
        float seconds = elapsed;
        Reset();
        return seconds;
    }

    private void Update()
    {
        if (running)
        {
            elapsed += Time.deltaTime;
        }
    }
}
