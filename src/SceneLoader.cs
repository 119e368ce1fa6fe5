using UnityEngine;

/// <summary>
/// Custom implementation for loading scene
/// </summary>
public class SceneLoader : MonoBehaviour 
{
    /// <summary>
    /// Attach as Event Trigger's event handler
    /// </summary>
    /// <param name="name">Name of the scene</param>
    public void LoadScene(string name)
    {
        Application.LoadLevel(name);
    }
}
