// Stand-in for Unity's UnityEngine.Object, not the engine: the base of engine objects with Unity's
// "fake null" for destroyed objects, Destroy at the end of the frame, DontDestroyOnLoad,
// FindObjectOfType(s) over active objects, and Instantiate as a deep copy of a GameObject hierarchy
// whose references into the copied hierarchy are re-pointed to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName = "";

        /// <summary>A component's name is its GameObject's name, as in Unity.</summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists.destroyed;
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            EngineHost.MarkForDestroy(obj);
        }

        /// <summary>Keeps the object's GameObject when Application.LoadLevel replaces the scene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            (target is Component c ? c.gameObject : (GameObject)target).keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>Components of type T on active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.components.Where(c => c is T && c.gameObject.activeInHierarchy).Cast<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Copies the GameObject (or the GameObject of the given component) with its children and
        /// components; returns the copy of original. Awake/OnEnable run on the copy if it is active.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            GameObject copy = CloneTree(source, parent, map, made);
            copy.objectName = source.objectName + "(Clone)";
            if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            foreach (Component from in made)
            {
                object to = map[from];
                for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // The engine's own components keep all their state; a script keeps what Unity saves.
                    bool engine = type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (engine || Saved(field))
                        {
                            field.SetValue(to, CopyValue(field.GetValue(from), field.GetValue(to), map, 0));
                        }
                    }
                }
            }
            foreach (Component from in made)
            {
                EngineHost.Refresh((Component)map[from]);
            }
            return (T)map[original];
        }

        /// <summary>What Unity saves of a script: public fields that are not [NonSerialized], and [SerializeField] ones.</summary>
        private static bool Saved(FieldInfo field)
        {
            return field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute), false) : field.IsDefined(typeof(SerializeField), false);
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
        {
            var copy = new GameObject(source.objectName, source.transform is RectTransform);
            copy.active = source.active;
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.Reparent(parent, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Attach(component.GetType());
                made.Add(component);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map, made);
            }
            return copy;
        }

        /// <summary>
        /// Engine objects inside the copied hierarchy become their copies, arrays and lists are new,
        /// the game's [Serializable] classes are copied field by field; what Unity would not copy
        /// (delegates, other classes) keeps the copy's own value.
        /// </summary>
        private static object CopyValue(object value, object own, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object engineObject:
                    return map.TryGetValue(engineObject, out Object mapped) ? mapped : engineObject;
                case string _:
                    return value;
                case Delegate _:
                    return own;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), null, map, depth + 1), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, null, map, depth + 1));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (type.Assembly != typeof(Object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false) || depth > 10)
            {
                return own;
            }
            object copy = Activator.CreateInstance(type, true);
            for (Type level = type; level != null; level = level.BaseType)
            {
                foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Saved))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(value), field.GetValue(copy), map, depth + 1));
                }
            }
            return copy;
        }
    }
}
