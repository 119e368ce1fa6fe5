using MelvoVel.Foundation;
using UnityEngine;

/// <summary>
/// Opens its target view. Buttons and the views' back handlers call ChangeView.
/// </summary>
public class UiViewChanger : MonoBehaviour
{
    [SerializeField]
    private UiSceneView target;

    /// <summary>
    /// Ignored while a view change is running, so a second tap does not start another.
    /// </summary>
    public void ChangeView()
    {
        if (!UiManager.isViewOnTransition)
        {
            UiManager.ChangeUiView(target);
        }
    }
}
