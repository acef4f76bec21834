// Stands in for the engine (Unity 4): Time, Input (set by the host each frame) and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Time
    {
        static float scale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * scale;
            time += deltaTime;
            // This value advances by the host's step rather than by wall-clock time as in Unity,
            // though, as in Unity, it ignores timeScale.
            realtimeSinceStartup += step;
        }

        internal static void Reset() { scale = 1f; time = deltaTime = realtimeSinceStartup = 0f; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase;
        }
        public int fingerId { get; private set; }
        public Vector2 position { get; private set; }
        public TouchPhase phase { get; private set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Escape = 27, Home = 278, Menu = 319 }

    public sealed class Input
    {
        public static Vector3 hostMousePosition;
        public static bool[] hostMouseButtons = new bool[3];
        public static List<Touch> hostTouches = new List<Touch>();
        public static HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
        static bool[] lastButtons = new bool[3];
        static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return hostMousePosition; } }
        public static bool GetMouseButton(int button) { return hostMouseButtons[button]; }
        public static bool GetMouseButtonDown(int button) { return hostMouseButtons[button] && !lastButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !hostMouseButtons[button] && lastButtons[button]; }
        public static int touchCount { get { return hostTouches.Count; } }
        public static Touch GetTouch(int index) { return hostTouches[index]; }
        public static bool GetKeyDown(KeyCode key) { return hostKeys.Contains(key) && !lastKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !hostKeys.Contains(key) && lastKeys.Contains(key); }

        internal static void Roll()
        {
            lastButtons = (bool[])hostMouseButtons.Clone();
            lastKeys = new HashSet<KeyCode>(hostKeys);
        }

        internal static void Reset()
        {
            hostMousePosition = Vector3.zero;
            hostMouseButtons = new bool[3];
            hostTouches = new List<Touch>();
            hostKeys = new HashSet<KeyCode>();
            Roll();
        }
    }

    public sealed class Screen
    {
        public static int hostWidth = 800, hostHeight = 480;
        public static int width { get { return hostWidth; } }
        public static int height { get { return hostHeight; } }
    }
}
