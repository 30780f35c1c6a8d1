// Stand-in for the Unity engine (not the engine itself): input, as the host sets it for a frame.
// The host says what is held (keys, named buttons, mouse button 0, touches) and where; the frame
// works out what went down and up since the last one. A scroll is one GUI event of its frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Escape,
        A, D, S, W,
        LeftArrow, RightArrow, UpArrow, DownArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum EventType { ScrollWheel, Repaint }

    public class Event
    {
        public static Event current;

        public EventType type;
        public Vector2 delta;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static Event nextScroll;

        internal static Event scroll;

        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }

        /// <summary>No joystick or remote is attached here: every axis rests at 0.</summary>
        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetMouseButton(int button) { return held.Contains("mouse" + button); }

        public static bool GetMouseButtonDown(int button) { return down.Contains("mouse" + button); }

        public static bool GetMouseButtonUp(int button) { return up.Contains("mouse" + button); }

        // The host's side.

        /// <summary>Holds or releases a key (a KeyCode name), a named button such as "Pause", or "mouse0".</summary>
        public static void SetHeld(string name, bool isHeld)
        {
            if (isHeld) held.Add(name);
            else held.Remove(name);
        }

        public static void SetMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0); }

        public static void SetTouches(params Touch[] current) { touches = current; }

        public static void Scroll(float dx, float dy) { nextScroll = new Event { type = EventType.ScrollWheel, delta = new Vector2(dx, dy) }; }

        internal static void BeginFrame()
        {
            down = new HashSet<string>(held.Except(last));
            up = new HashSet<string>(last.Except(held));
            last.Clear();
            last.UnionWith(held);
            scroll = nextScroll;
            nextScroll = null;
        }

        internal static void Clear()
        {
            held.Clear();
            last.Clear();
            down.Clear();
            up.Clear();
            touches = new Touch[0];
            nextScroll = scroll = null;
        }
    }
}
