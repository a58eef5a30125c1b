// Stand-in for UnityEngine's Input: mouse buttons and position, touches and keys as the host sets them
// for the next frame; "down" and "up" hold for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input comes from what the host has queued. Each BeginFrame moves the queued presses,
    /// releases and touches into this frame's sets, so a press counts as down for one frame and as
    /// held until it is released. Touches last one frame unless they are queued again.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only three of Unity's key codes exist here, and each has Unity's number.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Menu = 319 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // What the host asked for the next frame, and this frame's state.
        static readonly HashSet<int> nextDown = new HashSet<int>(), nextUp = new HashSet<int>();
        static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        static readonly HashSet<KeyCode> nextKeyDown = new HashSet<KeyCode>(), nextKeyUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysWanted = new HashSet<KeyCode>();
        static readonly List<Touch> nextTouches = new List<Touch>(), touches = new List<Touch>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) { return held.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(button); }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void MouseDown(int button) { nextDown.Add(button); nextUp.Remove(button); }
        internal static void MouseUp(int button) { nextUp.Add(button); }

        internal static void Key(KeyCode key, bool isHeld)
        {
            if (isHeld) { keysWanted.Add(key); nextKeyDown.Add(key); nextKeyUp.Remove(key); }
            else { keysWanted.Remove(key); nextKeyUp.Add(key); nextKeyDown.Remove(key); }
        }

        internal static void AddTouch(Vector2 position, TouchPhase phase)
        {
            // fingerId here is the touch's index among this frame's touches, whereas Unity keeps a
            // finger's id the same across frames.
            nextTouches.Add(new Touch { fingerId = nextTouches.Count, position = position, phase = phase });
        }

        internal static void BeginFrame()
        {
            Move(nextDown, down);
            Move(nextUp, up);
            down.ExceptWith(held);
            held.UnionWith(down);
            up.IntersectWith(held);
            held.ExceptWith(up);
            Move(nextKeyDown, keysDown);
            Move(nextKeyUp, keysUp);
            keysDown.ExceptWith(keysHeld);
            keysUp.IntersectWith(keysHeld);
            keysHeld.Clear();
            keysHeld.UnionWith(keysWanted);
            touches.Clear();
            touches.AddRange(nextTouches);
            nextTouches.Clear();
        }

        static void Move<T>(HashSet<T> from, HashSet<T> to)
        {
            to.Clear();
            to.UnionWith(from);
            from.Clear();
        }

        internal static void Reset()
        {
            foreach (HashSet<int> s in new[] { nextDown, nextUp, held, down, up }) s.Clear();
            foreach (HashSet<KeyCode> s in new[] { nextKeyDown, nextKeyUp, keysHeld, keysDown, keysUp, keysWanted }) s.Clear();
            nextTouches.Clear();
            touches.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
