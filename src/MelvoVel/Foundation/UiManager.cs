using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace MelvoVel.Foundation
{
	/// <summary>
	/// Static screen registry and transition driver; all state is static, so there is one set of
	/// views and one transition in flight per app.
	/// </summary>
	public sealed class UiManager
	{
		public UiManager () { }

		#region variable
		/// <summary>
		/// Event which will occur whenever the back button is pressed.
        /// </summary>
        public static Action<UiView> OnBackButtonPressed = a => { };
        /// <summary>
		/// Event which will occur whenever a View is openning.
		/// </summary>
		public static event Action<UiView> OnUiViewOpening  = a => { };
        /// <summary>
		/// Event which will occur whenever a View is openned.
		/// </summary>
		public static event Action<UiView> OnUiViewOpenFinish  = a => { };
        /// <summary>
		/// Event which will occur whenever a View is closing.
		/// </summary>
		public static event Action<UiView> OnUiViewClosing  = a => { };
        /// <summary>
		/// Event which will occur whenever a View is closed.
		/// </summary>
		public static event Action<UiView> OnUiViewCloseFinish  = a => { };


		private static MonoBehaviour 		mono;
		private static UiConfig             config;

		public static bool eligibleForClick = false;

		public static UiSceneView GetTargetView()
		{
			return targetView;
		}

		public static bool isViewOnTransition
		{
			get
			{
				return _isViewOnTransition;
			}
		}

		private static List<UiView> views = new List <UiView>();
		#endregion

		#region initialization
		/// <summary>
		/// Initialize the specified _mono, _config, _views and callback. This method will get called automatically by foundation pipeline
		/// </summary>
		/// <param name="_mono">Mono.</param>
		/// <param name="_config">Config.</param>
		/// <param name="_views">Views.</param>
		/// <param name="callback">Callback.</param>
		public static void Initialize(MonoBehaviour _mono, UiConfig _config, UiView[] _views, Action callback = null)
		{
			// Runs once; later calls are ignored, including their callback.
			if (!init)
			{
				init = true;
				mono = _mono;
				config = _config;

				for (int i = 0; i < _views.Length; i++)
				{
					views.Add(_views[i]);
				}

				WalkThroughUiView(
					delegate(UiView view)
					{
						// Every registered view starts hidden, so only the default view ends up
						// active after the first change.
						view.SetActive(false, false);
					}
				);

				// init is already true here, so the default view's scene is compared against the
				// loaded scene rather than assumed to match.
				ChangeViewWithOutTransition(config.defaultView, callback);
			}
		}
		#endregion

		#region helper
		/// <summary>
		/// Gets the current view.
		/// </summary>
		/// <returns>The current view.</returns>
		public static UiView GetCurrentUiView()
		{
			return currentView;
		}
		/// <summary>
		/// Checks whether current view is a certain scene and View.
		/// </summary>
		/// <returns>The current view.</returns>
		/// <param name="scene">Scene.</param>
		/// <param name="view">View.</param>
		public static bool IsCurrentView(UiSceneName scene, UiViewName view)
		{
			if (currentView.name.view == view)
			{
				if (currentView.name.scene == scene)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks whether current view is a certain UiSceneView.
		/// </summary>
		/// <returns>The current view.</returns>
		/// <param name="sceneView">Scene view.</param>
		public static bool IsCurrentView(UiSceneView sceneView)
		{
			// Null-guarded, unlike the UiSceneName/UiViewName overload, which needs a current view
			// to exist.
			if(currentView!=null && currentView.name.Equals(sceneView))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Gets the default view.
		/// </summary>
		/// <returns>The default view.</returns>
		public static UiSceneView GetDefaultView()
		{
			// Reads the default view from AppConfig, not from the config passed to Initialize.
			return AppConfig.GetUiConfig().defaultView;
		}
		/// <summary>
		/// Adds the UiView into views.
		/// </summary>
		/// <param name="view">View.</param>
		public static void AddUiView(UiView view)
		{
			if (!Exists(view))
			{
				views.Add(view);
			}
		}
		/// <summary>
		/// Removes the UiView from views.
		/// </summary>
		/// <param name="view">View.</param>
		public static void RemoveUiView(UiView view)
		{
			if (Exists(view))
			{
				views.Remove(view);
			}
		}
		/// <summary>
		/// Gets a UiView.
		/// /// </summary>
		public static T GetUiView<T> () where T : UiView 
		{
			// Returns the first view of type T in registration order; with two views of the same
			// type, later ones are never found here.
			for (int i = 0; i < views.Count; i++)
			{
				if (views[i] is T)
				{
					return views[i] as T;
				}
			}
			return null;
		}
		/// <summary>
		/// Gets a UiView by using UiViewName.
		/// /// </summary>
		public static UiView GetUiView (UiViewName viewName)  
		{
			for (int i = 0; i < views.Count; i++)
			{
				// Matches on the view name only, ignoring scene, so views with equal view names in
				// different scenes shadow one another.
				if (views[i].name.view == viewName)
				{
					return views[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Checks specified UiView whether it exists or not.
		/// /// </summary>
		public static bool Exists(UiView view)
		{
			if((views != null))
			{
				return views.Contains(view);
			}
			return false;
		}
		/// <summary>
		/// Gets all UiViews.
		/// /// </summary>
		/// <returns>The ui views.</returns>
		public static List<UiView> GetUiViews()
		{
			return views;
		}
		

		public static bool SetActiveUiView<T>(bool value) where T : UiView
		{
			UiView view = GetUiView<T>();
			if (view != null)
			{
				// Makes the view current even when value is false, which moves the old current
				// view into previousUi.
				SetCurrentUiView(view);
				view.SetActive(value);
				return true;
			}
			return false;
		}

		public static void SetCurrentUiView(UiView view)
		{
			previousUi = currentView;
			currentView = view;
		}

		public static void WalkThroughUiView(Action<UiView> action)
		{
			for(int i = 0; i < views.Count; i++)
			{
				action(views[i]);
			}
		}
		#endregion

		#region ui change method
		/// <summary>
		/// Changes the UI view without transition.
		/// </summary>
		/// <param name="sceneView">Scene view.</param>
		/// <param name="endAction">End action.</param>
		public static void ChangeViewWithOutTransition(UiSceneView sceneView, Action endAction = null)
		{
			_ChangeUiView(sceneView, null, null, endAction, transition: false);
		}
		
		/// <summary>
		/// Changes the UI view.
		/// </summary>
		/// <param name="sceneView">Scene view.</param>
		/// <param name="_startAction">Start action.</param>
		/// <param name="_middleAction">Middle action.</param>
		/// <param name="_endAction">End action.</param>
		/// <param name="transition">Transition.</param>
		/// <param name="_raiseEvent">Raise event.</param>
		public static void ChangeUiView(UiSceneView sceneView, Action _startAction = null, Action _middleAction = null, Action _endAction = null, bool transition = true, bool raiseEvent = true)
		{
			_ChangeUiView(sceneView, _startAction, _middleAction, _endAction, transition: transition, raiseEvent: raiseEvent);
		}
		/// <summary>
		/// Changes the UI view.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="_startAction">Start action.</param>
		/// <param name="_middleAction">Middle action.</param>
		/// <param name="_endAction">End action.</param>
		/// <param name="_raiseEvent">Raise event.</param>
		public static void ChangeUiView(UiView view, Action _startAction, Action _middleAction, Action _endAction, bool raiseEvent = true)
		{
			_ChangeUiView(view.name, _startAction, _middleAction, _endAction, raiseEvent: raiseEvent);
		}

		private static void _ChangeUiView(UiSceneView target, Action _startAction, Action _middleAction, Action _endAction, bool transition = true, bool raiseEvent = true)
		{
			// Clicks stay blocked and isViewOnTransition stays true until the end callback of the
			// last fade runs.
			eligibleForClick = false;
			_isViewOnTransition = true;
			alreadySceneWasLoaded = false;
			targetView = target;
			// The target's scene enum name must equal the Unity scene name for this comparison to
			// treat the view as local.
			string scene = Application.loadedLevelName;
			
			// Before Initialize finishes there is no scene to compare against, so the target is
			// taken to be in the loaded scene.
			if (!init)
				viewIsInSameScene = true;
			else
				viewIsInSameScene = scene.Equals(target.scene.ToString()) ? true : false;
			
			if(raiseEvent && currentView != null)
				currentView.OnUiViewClosing();

			if (transition)
			{
				// Both colours keep the overlay's RGB; only alpha changes, 0 for clear and 1 for
				// opaque.
				startColor = new Color(config.fadeOverlay.color.r, config.fadeOverlay.color.g, config.fadeOverlay.color.b, 0);
				endColor = new Color(config.fadeOverlay.color.r, config.fadeOverlay.color.g, config.fadeOverlay.color.b, 1);
				config.fadeOverlay.gameObject.SetActive(true);
			}
			
			if(viewIsInSameScene)
			{
				UiView _target = null;
				if(transition)
				{
					// Two chained fades: clear to opaque, then opaque back to clear. The view swap
					// happens in the second fade's start action, so it happens at full opacity.
					mono.StartCoroutine
					(
						Fade(startColor, endColor, _startAction,
							delegate
							{
								mono.StartCoroutine
								(
									Fade(endColor, startColor, 
										delegate 
										{
											if (_middleAction != null)
											{
												_middleAction();
											}
											if (currentView != null)
											{
												currentView.SetActive(false, raiseEvent);
												if (raiseEvent)
												{
													currentView.OnUiViewCloseFinish();
												}
											}
											_target = GetUiView(target.view);
											if (_target != null)
											{
												SetCurrentUiView(_target);
												_target.SetActive(true, raiseEvent);
												if(raiseEvent)
												{
													_target.OnUiViewOpening();
												}
											}
										},
										delegate
										{
											if (_endAction != null)
											{
												_endAction();
											}
											// The overlay is hidden only when a target view was
											// found; if the name matches no view, the overlay
											// stays active but clear.
											if(_target!=null)
											{
												config.fadeOverlay.gameObject.SetActive(false);
												_target.OnUiViewOpenFinish();
												OnUiViewOpenFinish(_target);
											}
											eligibleForClick = true;
											_isViewOnTransition = false;
										}
									)
								);
							}
						)
					);
				}
				else
				{
					// Same order as the faded path: start, middle, close old, open new, end.
					if (_startAction != null)
					{
						_startAction();
					}
					if (_middleAction != null)
					{
						_middleAction();
					}
					if (currentView != null)
					{
						currentView.SetActive(false, raiseEvent);
						if (raiseEvent)
						{
							currentView.OnUiViewCloseFinish();
						}
					}
					_target = GetUiView(target.view);
					if (_target != null)
					{
						SetCurrentUiView(_target);
						_target.SetActive(true, raiseEvent);
						if(raiseEvent)
						{
							_target.OnUiViewOpening();
						}
					}
					if (_endAction != null)
					{
						_endAction();
					}
					if(_target!=null)
					{
						config.fadeOverlay.gameObject.SetActive(false);
						_target.OnUiViewOpenFinish();
						OnUiViewOpenFinish(_target);
					}
					eligibleForClick = true;
					_isViewOnTransition = false;
				}
			}
			else
			{
				// Statics carry the callbacks across the scene load, because OnLevelWasLoaded runs
				// after the new scene is up.
				onLevelWasLoadedMiddleAction = _middleAction;
				onLevelWasLoadedEndAction = _endAction;
				onLevelWasLoadedRaiseEvent = raiseEvent;
				onLevelWasLoadedTarget = target;
				
				mono.StartCoroutine
				(
					Fade(startColor, endColor, _startAction, 
						delegate
						{
							// The old view is hidden only after LoadLevel is called; anything that
							// runs in the same frame still sees it as current.
							Application.LoadLevel(target.scene.ToString());

							if (currentView != null)
							{
								currentView.SetActive(false, onLevelWasLoadedRaiseEvent);
								if(onLevelWasLoadedRaiseEvent)
								{
									currentView.OnUiViewCloseFinish();
								}
							}
						}
					)
				);
			}
		}

		/// <summary>
		/// Must be called from a scene-load hook; it only acts after a cross-scene change, and only
		/// once per change.
		/// </summary>
		public static void OnLevelWasLoaded()
		{
			if (!viewIsInSameScene && !alreadySceneWasLoaded)
			{
				alreadySceneWasLoaded = true;
				config.fadeOverlay.gameObject.SetActive(true);

				UiView target = null;
				// Fades opaque to clear in the new scene; the target view must have registered
				// (UiView.Awake) before this start action looks it up.
				mono.StartCoroutine
				(
					Fade(endColor, startColor, 
						delegate 
						{
							
							if(onLevelWasLoadedMiddleAction != null)
							{
								onLevelWasLoadedMiddleAction();
							}
							target = GetUiView(onLevelWasLoadedTarget.view);
							if (target != null)
							{
								SetCurrentUiView(target);
								target.SetActive(true, onLevelWasLoadedRaiseEvent);

								if(onLevelWasLoadedRaiseEvent)
								{
									target.OnUiViewOpening();
								}
							}
						},
						delegate
						{
							if(onLevelWasLoadedEndAction != null)
							{
								onLevelWasLoadedEndAction();
							}

							if(target!=null)
							{
								config.fadeOverlay.gameObject.SetActive(false);
								target.OnUiViewOpenFinish();
								OnUiViewOpenFinish(target);
							}
							eligibleForClick = true;
							_isViewOnTransition = false;
						}
					)
				);
			}
		}
		#endregion
		#region transition
		/// <summary>
		/// t rises by deltaTime / fadeDuration each frame; for example, a duration of 1 at 60 fps
		/// takes about 60 frames. A fadeDuration of zero or less makes the step infinite or
		/// negative, so it is not supported.
		/// </summary>
		private static IEnumerator Fade(Color _startColor, Color _endColor, Action _startAction, Action _endAction)
		{
			if (_startAction != null)
			{
				_startAction();
			}

			for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / config.fadeDuration)
			{
				config.fadeOverlay.color = Color.Lerp(_startColor, _endColor, t);
				yield return null;
			}
			// Snaps to the exact end colour, because t usually passes 1 partway through a frame.
			config.fadeOverlay.color = _endColor;

			if (_endAction != null)
			{
				_endAction();
			}
		}
		#endregion
		
		private static Color endColor, middleColor, startColor;
		private static UiView previousUi, currentView;
		
		private static bool _isViewOnTransition	= false;
		private static bool viewIsInSameScene 	= false;
		private static bool alreadySceneWasLoaded = false;

		private static bool init		 		= false;
		
		private static bool onLevelWasLoadedRaiseEvent	= false;
		
		private static System.Action onLevelWasLoadedEndAction, onLevelWasLoadedMiddleAction;

		private static UiSceneView onLevelWasLoadedTarget,targetView;
	}
}
