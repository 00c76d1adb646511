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
                            e.key = KeyFor(ch);
                            e.character = ch;
                            break;
                    }
                    queue.Enqueue(e);
                }
        }

        // Pressed for one frame (GetKeyDown and GetKey), released the next (GetKeyUp). Keys that type a
        // character (letters, digits, Space, Return, Backspace) add it to inputString.
        public static void QueueKey(KeyCode key)
        {
            lock (gate) queue.Enqueue(new Event { key = key, character = CharFor(key) });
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

        static KeyCode KeyFor(char ch)
        {
            if (ch >= 'A' && ch <= 'Z') return (KeyCode)(ch + 32);
            if (ch < 128 && Enum.IsDefined(typeof(KeyCode), (int)ch)) return (KeyCode)ch;
            return KeyCode.None;
        }

        static char CharFor(KeyCode key)
        {
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter) return '\n';
            if (key == KeyCode.Backspace) return '\b';
            int code = (int)key;
            return code >= 32 && code < 127 ? (char)code : '\0';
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

    // Unity's key codes (the same numbers as Unity; ASCII keys use their character code).
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
