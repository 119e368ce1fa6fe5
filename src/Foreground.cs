/*
 * When the player lands on a platform, a strip wholly left of the camera hides itself and is
 * replaced.
 */
using UnityEngine;

public class Foreground : RendererObject {

	void OnEnable(){

		Player.OnStandPlatform += OnPlayerStandOnPlatform;

	}

	void OnDisable(){

		Player.OnStandPlatform -= OnPlayerStandOnPlatform;

	}

	void OnPlayerStandOnPlatform(Platform platform){

		if (IsRendRXLessThanCamLX()) {

			SetActive (false);
			Foregrounds.OnDestroyForeground (this);

		}

	}

}
