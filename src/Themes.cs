/*
 * Holds sprite sets and applies one of them to platforms, backgrounds and foregrounds, covering
 * both the base objects and every pooled copy. GetThemeNo hands out indices in turn and wraps to
 * 0, so with three themes it returns 0, 1, 2, 0. The Platforms and Foregrounds recyclers are built
 * in their reset methods, so those resets need to run before Change.
 */
using UnityEngine;
using System;


[Serializable]
public class Theme {

	public Sprite background;
	public Sprite foreground;
	public Sprite platform;

}

public class Themes : MonoBehaviour {

	public Theme[] themes;
	private int currentTheme; 

	public int GetThemeNo(){

		int theme = currentTheme;
		currentTheme++;

		if (currentTheme >= themes.Length) {

			currentTheme = 0;

		}

		return theme;

	}

	public void Change(int theme, Platforms platforms, Backgrounds backgrounds, Foregrounds foregrounds){

		platforms.basePlatfrom.SetSprite (themes [theme].platform);
		backgrounds.baseBackground.SetSprite (themes [theme].background);
		foregrounds.baseForeground.SetSprite (themes [theme].foreground);

		for (int index = 0; index < platforms.platfromRecycler.GetObjectList ().Count; index++) {

			platforms.platfromRecycler.GetObjectList () [index].SetSprite (themes [theme].platform);

		}

		for (int index = 0; index < backgrounds.backgroundRecycler.GetObjectList ().Count; index++) {

			backgrounds.backgroundRecycler.GetObjectList () [index].SetSprite (themes [theme].background);

		}

		for (int index = 0; index < foregrounds.foregroundRecycler.GetObjectList ().Count; index++) {

			foregrounds.foregroundRecycler.GetObjectList () [index].SetSprite (themes [theme].foreground);

		}

	}

	public void Change(Platforms platforms, Backgrounds backgrounds, Foregrounds foregrounds){

		// This overload always applies theme 2, so at least three themes are needed.
		Change (2, platforms, backgrounds, foregrounds);

	}

}
