using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace MelvoVel.Foundation
{
	/// <summary>
	/// Ui config.
	/// </summary>
	[Serializable]
	public class UiConfig
	{
		/// <summary>
		/// The fade overlay.
		/// </summary>
	  	[HideInInspector] public Image						fadeOverlay;
		/// <summary>
		/// The duration of fade.
		/// </summary>
		public float										fadeDuration	= 1;

		/// <summary>
		/// Whether the scene names are expanded.
		/// </summary>
		[HideInInspector] public bool						sceneNameExpanded;
		/// <summary>
		/// Whether the view names are expanded.
		/// </summary>
		[HideInInspector] public bool						viewNameExpanded;
		/// <summary>
		/// The scene names.
		/// </summary>
		[HideInInspector] public List<string>				sceneNames;
		/// <summary>
		/// The view names.
		/// </summary>
		[HideInInspector] public List<string>				viewNames;
		/// <summary>
		/// The default view.
		/// </summary>
		public UiSceneView 									defaultView;
	}
}
