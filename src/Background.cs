/*
 * While enabled, listens for the player standing on a platform; then, if IsRendRXLessThanCamLX
 * holds, the background hides itself and tells Backgrounds to place another.
 */
using UnityEngine;
using MelvoVel.Foundation;

public class Background : RendererObject {
    void OnEnable()
    {
        Player.OnStandPlatform += OnPlayerStandOnPlatform;
    }

    void OnDisable()
    {
        Player.OnStandPlatform -= OnPlayerStandOnPlatform;
    }

    void OnPlayerStandOnPlatform(Platform platform)
    {
        if (IsRendRXLessThanCamLX())
        {
            SetActive(false);
            Backgrounds.OnDestroyBackground(this);
        }
    }
}
