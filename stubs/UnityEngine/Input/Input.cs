// Stand-in for Unity, written for this project: Input. A host or a test sets keys, mouse buttons, the mouse position
// and touches between frames; scripts read them per frame as in Unity: a change is seen from the next frame on, and
// GetKeyDown/GetKeyUp (and a touch's Began/Ended phase) hold only in the frame that first sees it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        struct KeyState
        {
            public bool held;
            public int down, up;
        }

        class Finger
        {
            public int id, down, moved, up = int.MaxValue;
            public Vector2 position;
        }

        static readonly Dictionary<KeyCode, KeyState> s_Keys = new Dictionary<KeyCode, KeyState>();
        static readonly List<Finger> s_Fingers = new List<Finger>();
        static readonly List<Finger> s_Seen = new List<Finger>();

        static Input()
        {
            Reset();
            EngineLoop.ResetStatics += Reset;
        }

        public static bool mousePresent { get; set; }
        public static bool touchSupported { get; set; }
        /// <summary>Kept as set; touches are not turned into mouse events here.</summary>
        public static bool simulateMouseWithTouches { get; set; }
        public static Vector3 mousePosition { get; set; }

        static int NextFrame { get { return Time.frameCount + 1; } }

        /// <summary>Host side: presses or releases a key (mouse buttons are KeyCode.Mouse0 and on).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            s_Keys.TryGetValue(key, out var s);
            if (s.held == pressed) return;
            s.held = pressed;
            if (pressed) s.down = NextFrame;
            else s.up = NextFrame;
            s_Keys[key] = s;
        }

        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

        public static bool GetKey(KeyCode key)
        {
            int f = Time.frameCount;
            return s_Keys.TryGetValue(key, out var s) && s.down <= f && (s.held || s.up > f);
        }

        public static bool GetKeyDown(KeyCode key) { return s_Keys.TryGetValue(key, out var s) && s.down == Time.frameCount; }

        public static bool GetKeyUp(KeyCode key) { return s_Keys.TryGetValue(key, out var s) && s.up == Time.frameCount; }

        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>Host side: puts a finger down, or moves one that is down.</summary>
        public static void SetTouch(int fingerId, Vector2 position)
        {
            var finger = s_Fingers.Find(x => x.id == fingerId && x.up == int.MaxValue);
            if (finger == null)
            {
                finger = new Finger { id = fingerId, down = NextFrame };
                s_Fingers.Add(finger);
            }
            else if (finger.position != position)
            {
                finger.moved = NextFrame;
            }
            finger.position = position;
        }

        /// <summary>Host side: lifts a finger; the next frame reports it Ended, the one after no longer.</summary>
        public static void EndTouch(int fingerId)
        {
            var finger = s_Fingers.Find(x => x.id == fingerId && x.up == int.MaxValue);
            if (finger != null) finger.up = NextFrame;
        }

        public static int touchCount { get { return Seen().Count; } }

        public static Touch GetTouch(int index)
        {
            var finger = Seen()[index];
            int f = Time.frameCount;
            var phase = finger.up == f ? TouchPhase.Ended : finger.down == f ? TouchPhase.Began : finger.moved == f ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = finger.id, position = finger.position, phase = phase };
        }

        /// <summary>The fingers this frame sees: down by now and not lifted before it.</summary>
        static List<Finger> Seen()
        {
            int f = Time.frameCount;
            s_Fingers.RemoveAll(x => x.up < f);
            s_Seen.Clear();
            foreach (var finger in s_Fingers)
            {
                if (finger.down <= f) s_Seen.Add(finger);
            }
            return s_Seen;
        }

        static void Reset()
        {
            s_Keys.Clear();
            s_Fingers.Clear();
            mousePresent = true;
            touchSupported = false;
            simulateMouseWithTouches = true;
            mousePosition = Vector3.zero;
        }
    }
}
