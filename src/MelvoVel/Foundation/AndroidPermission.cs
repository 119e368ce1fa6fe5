namespace MelvoVel.Foundation
{
    /// <summary>
    /// Sent as "android.permission." + name, so each name is spelled as Android's constant.
    /// </summary>
    public enum AndroidPermission
    {
        WRITE_EXTERNAL_STORAGE
    }
}
