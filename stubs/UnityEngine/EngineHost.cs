// Stand-in for Unity's player loop, not the engine: the host program steps frames here. It sends the
// script messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...) found by name
// through each script's class chain, runs coroutines and Invokes, destroys objects at the end of the
// frame, loads levels and feeds the input the host gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        private const float FrameTime = 1f / 60f;

        /// <summary>Every live component (Transforms too) in creation order.</summary>
        internal static readonly List<Component> components = new List<Component>();

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool loading;
        private static bool quitting;
        private static string levelToLoad;

        /// <summary>Set by the host: builds the named scene. Application.LoadLevel calls it.</summary>
        public static Action<string> LoadScene;

        /// <summary>True once Application.Quit() was called (and not cancelled).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>State of mouse button 0 (touch); GetMouseButtonDown/Up report the change in the next frame.</summary>
        public static bool MouseButton
        {
            get { return Input.GetMouseButton(0); }
            set { Input.SetMouse(value); }
        }

        /// <summary>The key is down in the next frame and up in the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>Until EndSceneLoad, added components get no Awake/OnEnable (the host sets their fields first).</summary>
        public static void BeginSceneLoad()
        {
            loading = true;
        }

        /// <summary>Runs Awake and OnEnable of every component on active objects, in creation order.</summary>
        public static void EndSceneLoad()
        {
            loading = false;
            foreach (Component component in components.ToArray())
            {
                Refresh(component);
            }
        }

        /// <summary>Builds the first scene (LoadScene between BeginSceneLoad and EndSceneLoad) and names it the loaded level.</summary>
        public static void LoadFirstScene(string name)
        {
            Application.loadedLevelName = name;
            BeginSceneLoad();
            LoadScene(name);
            EndSceneLoad();
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.NextFrame();
            Physics2D.Simulate(Time.deltaTime);
            foreach (MonoBehaviour script in Live())
            {
                if (!script.started)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            NativeMessages.Deliver();
            foreach (MonoBehaviour script in Live().Where(script => script.started))
            {
                Send(script, "Update");
            }
            Resume(false);
            foreach (PendingInvoke call in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                if (invokes.Remove(call))
                {
                    Send(call.owner, call.method);
                }
            }
            foreach (MonoBehaviour script in Live().Where(script => script.started))
            {
                Send(script, "LateUpdate");
            }
            Resume(true);
            while (doomed.Count > 0)
            {
                Object target = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(target);
            }
            if (levelToLoad != null)
            {
                LoadLevelNow();
            }
        }

        public static void ApplicationPause(bool paused)
        {
            SendAll("OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to all scripts; a Quit() inside it does not send it again.</summary>
        public static void ApplicationQuit()
        {
            if (!quitting)
            {
                quitting = true;
                SendAll("OnApplicationQuit");
                quitting = false;
            }
        }

        /// <summary>Scripts that get Start/Update/LateUpdate now: enabled, on an active object, not destroyed.</summary>
        private static IEnumerable<MonoBehaviour> Live()
        {
            return components.OfType<MonoBehaviour>().ToArray().Where(script => script.live);
        }

        /// <summary>
        /// Brings a component's messages up to date with its state: Awake the first time its object is
        /// active, then OnEnable/OnDisable when "enabled and active" changes; an inactive object's
        /// coroutines stop.
        /// </summary>
        internal static void Refresh(Component component)
        {
            if (loading || component.destroyed || !(component is MonoBehaviour script))
            {
                return;
            }
            if (!script.gameObject.activeInHierarchy)
            {
                StopCoroutines(script);
            }
            else if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            bool wanted = script.awoken && script.enabled && script.gameObject.activeInHierarchy && !script.destroyed;
            if (wanted != script.live)
            {
                script.live = wanted;
                Send(script, wanted ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Refresh(component);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>Calls the named method on a script, found through its class chain (private too, called virtually).</summary>
        internal static void Send(Component component, string name, params object[] args)
        {
            if (!(component is MonoBehaviour))
            {
                return;
            }
            MethodInfo method = Method(component.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        /// <summary>The most derived method of that name taking argCount parameters (or none, when one argument is offered).</summary>
        private static MethodInfo Method(Type type, string name, int argCount)
        {
            if (!methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                for (Type level = type; found == null && level != typeof(MonoBehaviour); level = level.BaseType)
                {
                    MethodInfo[] candidates = level.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                    found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount)
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                }
                methods[(type, name, argCount)] = found;
            }
            return found;
        }

        /// <summary>An exception in a script is printed and the frame goes on, as in Unity.</summary>
        private static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        internal static void SendMessage(GameObject gameObject, string name, object value)
        {
            if (gameObject.activeInHierarchy)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    Send(component, name, value == null ? new object[0] : new[] { value });
                }
            }
        }

        private static void SendAll(string name, params object[] args)
        {
            foreach (Component component in components.ToArray())
            {
                if (!component.destroyed && component.awoken && component.gameObject.activeInHierarchy)
                {
                    Send(component, name, args);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends.</summary>
        private static void Advance(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    break;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                }
                else
                {
                    coroutine.wait = top.Current;
                    coroutine.frame = Time.frameCount;
                    coroutine.until = Time.time + (top.Current is WaitForSeconds delay ? delay.seconds : 0f);
                    return;
                }
            }
            coroutine.stopped = true;
            coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Resumes waiting coroutines: in the frame phase those that yielded in an earlier frame (null,
        /// WaitForSeconds once its scaled time is up, WWW once done); at the end of the frame those
        /// waiting for WaitForEndOfFrame.
        /// </summary>
        private static void Resume(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.stopped || (coroutine.wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame && (coroutine.frame == Time.frameCount || Time.time < coroutine.until))
                {
                    continue;
                }
                if (coroutine.wait is WWW www)
                {
                    // The console host runs frames faster than real time: the frame waits for the download.
                    www.request.Wait();
                }
                Advance(coroutine);
            }
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner))
            {
                coroutine.stopped = true;
            }
            coroutines.RemoveAll(c => c.stopped);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        internal static void MarkForDestroy(Object target)
        {
            if (!doomed.Contains(target))
            {
                doomed.Add(target);
            }
        }

        /// <summary>OnDisable and OnDestroy of the scripts (children too for a GameObject), then fake-null.</summary>
        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                foreach (Component component in gameObject.components.Where(c => !(c is Transform)).ToArray())
                {
                    DestroyNow(component);
                }
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.Reparent(null, false);
                components.Remove(gameObject.transform);
                gameObject.transform.destroyed = true;
            }
            else if (target is Component component)
            {
                if (component.live)
                {
                    component.live = false;
                    Send(component, "OnDisable");
                }
                if (component.awoken)
                {
                    Send(component, "OnDestroy");
                }
                if (component is MonoBehaviour script)
                {
                    StopCoroutines(script);
                    CancelInvoke(script);
                }
                component.gameObject.components.Remove(component);
                components.Remove(component);
            }
            target.destroyed = true;
        }

        internal static void LoadLevel(string name)
        {
            levelToLoad = name;
        }

        /// <summary>At the end of the frame: destroys the scene's root objects (not DontDestroyOnLoad), builds the new one, sends OnLevelWasLoaded.</summary>
        private static void LoadLevelNow()
        {
            string name = levelToLoad;
            levelToLoad = null;
            foreach (Transform root in components.OfType<Transform>().Where(t => t.parent == null && !t.gameObject.keepOnLoad).ToArray())
            {
                DestroyNow(root.gameObject);
            }
            LoadFirstScene(name);
            SendAll("OnLevelWasLoaded");
        }
    }
}
