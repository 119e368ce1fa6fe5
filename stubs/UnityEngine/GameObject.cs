// Stand-in for Unity's GameObject, not the engine: a named object holding a Transform and components,
// with AddComponent/GetComponent lookups, SetActive (which drives Awake/OnEnable/OnDisable through
// EngineHost), layer, SendMessage by method name and Find by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;

        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>typeof(RectTransform) among the types makes the object's transform a RectTransform.</summary>
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect)
        {
            objectName = name;
            transform = (Transform)Attach(rect ? typeof(RectTransform) : typeof(Transform));
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                EngineHost.RefreshTree(this);
            }
        }

        /// <summary>Creates the component (non-public constructors too) and adds it without messages.</summary>
        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            EngineHost.components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component; on an active object Awake and OnEnable run at once (not during a scene load).</summary>
        public Component AddComponent(Type componentType)
        {
            Component component = Attach(componentType);
            EngineHost.Refresh(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Calls the named method (private too) on every script of this active object; no error without receiver.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            EngineHost.SendMessage(this, methodName, value);
        }

        /// <summary>The first active GameObject of that name.</summary>
        public static GameObject Find(string name)
        {
            return EngineHost.components.OfType<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(g => g.objectName == name && g.activeInHierarchy);
        }
    }
}
