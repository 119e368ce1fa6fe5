using System;

namespace MelvoVel.Foundation
{
	/// <summary>
	/// Names a view in a scene. A struct, so Equals compares scene and view.
	/// </summary>
	[Serializable]
	public struct UiSceneView
	{
		public UiSceneName scene;
		public UiViewName view;
	}

	/// <summary>
	/// Each name must equal the Unity scene's name: UiManager loads and compares scenes by it.
	/// </summary>
	public enum UiSceneName
	{
		Gameplay
	}

	/// <summary>
	/// Stored as ints in each view's serialized name and in UiConfig.defaultView.
	/// </summary>
	public enum UiViewName
	{
		Menu,
		Hud,
		Tutorial,
		Stats,
		Purchase,
		FortuneWheel,
		none
	}
}
