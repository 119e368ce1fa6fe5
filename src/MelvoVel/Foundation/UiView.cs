using UnityEngine;

namespace MelvoVel.Foundation
{
	/// <summary>
	/// Defines all the functionalities that is required by any concrete classes
	/// </summary>
	public abstract class UiView : MonoBehaviour 
	{
		#region variable
		/// <summary>
		/// The serialized scene/view pair is what UiManager compares against for lookups and for
		/// scene matching.
		/// </summary>
		[SerializeField]
		private UiSceneView                 _name;
		/// <summary>The name.</summary>
		public UiSceneView name
		{
			get
			{
				return _name;
			}
		}

		private bool 						_isOpen;
		/// <summary>
		/// Gets a value indicating whether this <see cref="MelvoVel.Foundation.UiView"/> is open.
		/// </summary>
		/// <value><c>true</c> if is open; otherwise, <c>false</c>.</value>
		public bool isOpen
		{
			get
			{
				return _isOpen;
			}
		}
		#endregion

		/// <summary>
		/// Wake this instance.
		/// </summary>
		protected virtual void 		Awake()		{ UiManager.AddUiView(this); }
		/// <summary>
		/// Start this instance.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		protected virtual void 		Start()		{ }
		/// <summary>
		/// Raises the enable event.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		protected virtual void 		OnEnable()	{ }
		/// <summary>
		/// Raises the disable event.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		protected virtual void 		OnDisable()	{ }


		/// <summary>
		/// Raises the register events event.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		public virtual void OnRegisterEvents() { }
		/// <summary>
		/// Raises the deregister events event.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		public virtual void OnDeregisterEvents() { }
		
		/// <summary>
		/// Raises the back button pressed event.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		public virtual void OnBackButtonPressed() { }
		/// <summary>
		/// Sets the active.
		/// These methods are likely to be overriden in concrete class.
		/// </summary>
		/// <param name="value">If set to <c>true</c> value.</param>
		/// <param name="raiseEvent">If set to <c>true</c> raise event.</param>
		public virtual void SetActive(bool value, bool raiseEvent = true) 
		{ 
			// Also toggles the GameObject, which fires Unity's OnEnable/OnDisable on the view.
			gameObject.SetActive(value);
			_isOpen = value;
		}
		/// <summary>
		/// Raises the ui view opening event.
		/// </summary>
		public virtual void OnUiViewOpening()
		{
			// Event registration happens on opening; OnUiViewCloseFinish removes it. Overrides
			// that skip the base call leave the two unbalanced.
			OnRegisterEvents();
		}

		/// <summary>
		/// Raises the ui view open finish event.
		/// </summary>
		public virtual void OnUiViewOpenFinish()
		{
		}

		/// <summary>
		/// Raises the ui view closing event.
		/// </summary>
		public virtual void OnUiViewClosing()
		{
		}

		/// <summary>
		/// Raises the ui view close finish event.
		/// </summary>
		public virtual void OnUiViewCloseFinish()
		{
			OnDeregisterEvents();
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		public virtual void OnDestroy()
		{
			// Unregisters when the view is destroyed, for example on a scene change, so UiManager
			// does not keep destroyed views.
			UiManager.RemoveUiView(this);
		}
	}
}
