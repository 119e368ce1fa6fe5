namespace MelvoVel.Foundation
{
    /// <summary>
    /// Saved under "auto_auth": a successful sign-in stores 0 (sign in again on boot), a failed one
    /// stores 1 (wait for the player to sign in).
    /// </summary>
    public enum AutoAuth
    {
        OnBoot = 0,
        Manual = 1
    }
}
