// Stand-in for Unity's Time, Input and KeyCode, not the engine: the clock that EngineHost.Step advances
// by a fixed frame (scaled by timeScale), and the mouse button 0 and key presses the host feeds in.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        private static bool held, down, up, pendingDown, pendingUp;
        private static HashSet<KeyCode> queued = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        internal static void SetMouse(bool value)
        {
            if (value != held)
            {
                pendingDown |= value;
                pendingUp |= !value;
                held = value;
            }
        }

        internal static void Press(KeyCode key)
        {
            queued.Add(key);
        }

        /// <summary>Changes since the last frame become this frame's Down/Up; a pressed key goes up a frame later.</summary>
        internal static void NextFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
            keysUp = keysDown;
            keysDown = queued;
            queued = new HashSet<KeyCode>();
        }
    }
}
