// Stand-in for the Unity engine: keyboard and mouse input. The host or a test queues key presses, typed text
// and clicks; each queued event is delivered in one frame (Engine.Step), read back through Unity's Input API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        struct Event
        {
            public KeyCode key;
            public char character;   // '\0' when the press types nothing
            public bool click;
            public Vector3 position;
        }

        static readonly object gate = new object();
        static readonly Queue<Event> queue = new Queue<Event>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static string typed = "";
        static Vector3 mouse;
        internal static bool clickedThisFrame;

        #region Queue side (host and tests)

        // Each character is one key press, one frame each: '\n' (or '\r') = Return, '\t' = Tab,
        // '\b' = Backspace, '\x1b' = Escape; printable characters (and Return's '\n', Backspace's '\b') go to inputString.
        public static void QueueText(string s)
        {
            lock (gate)
                foreach (char ch in s)
                {
                    Event e = new Event();
                    switch (ch)
                    {
                        case '\r':
                        case '\n': e.key = KeyCode.Return; e.character = '\n'; break;
                        case '\t': e.key = KeyCode.Tab; break;
                        case '\b': e.key = KeyCode.Backspace; e.character = '\b'; break;
                        case '\x1b': e.key = KeyCode.Escape; break;
                        default:
                            if (char.IsControl(ch)) continue;
                            e.character = ch;
                            break;
                    }
                    queue.Enqueue(e);
                }
        }

        // Pressed for one frame (GetKeyDown and GetKey), released the next (GetKeyUp).
        public static void QueueKey(KeyCode key)
        {
            lock (gate) queue.Enqueue(new Event { key = key });
        }

        // GetKey is true while held; GetKeyDown on the first frame, GetKeyUp on the frame after release.
        public static void SetHeld(KeyCode key, bool isHeld)
        {
            lock (gate)
            {
                if (isHeld) held.Add(key);
                else held.Remove(key);
            }
        }

        // A click of the left button at a screen point (pixels, origin bottom left), delivered in one frame.
        public static void QueueClick(Vector3 screenPos)
        {
            lock (gate) queue.Enqueue(new Event { click = true, position = screenPos });
        }

        #endregion

        // Called by Engine.Step: takes the next queued event and works out this frame's key states.
        internal static void NextFrame()
        {
            lock (gate)
            {
                HashSet<KeyCode> previous = current;
                current = new HashSet<KeyCode>(held);
                down.Clear();
                up.Clear();
                typed = "";
                clickedThisFrame = false;
                if (queue.Count > 0)
                {
                    Event e = queue.Dequeue();
                    if (e.click)
                    {
                        mouse = e.position;
                        clickedThisFrame = true;
                    }
                    else
                    {
                        if (e.key != KeyCode.None)
                        {
                            if (previous.Contains(e.key)) up.Add(e.key);
                            current.Add(e.key);
                            down.Add(e.key);
                        }
                        if (e.character != '\0') typed += e.character;
                    }
                }
                foreach (KeyCode k in current)
                    if (!previous.Contains(k)) down.Add(k);
                foreach (KeyCode k in previous)
                    if (!current.Contains(k)) up.Add(k);
            }
        }

        public static bool GetKey(KeyCode key) { return current.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static string inputString { get { return typed; } }

        public static bool anyKeyDown { get { return down.Count > 0 || typed.Length > 0 || clickedThisFrame; } }

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && clickedThisFrame; }
    }

    // Unity's key codes that the game and the host use (the same numbers as Unity).
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27,
        F12 = 293,
    }
}
