// Stand-in for Unity (UnityEngine core): keys and mouse as the host presses them, one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>
        /// A key sent by the host stays held for one frame only, so GetKey, GetKeyDown and then
        /// GetKeyUp follow one frame apart for each press; in Unity GetKey stays true for every
        /// frame the key is physically held.
        /// </summary>
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static Vector3? pendingClick;
        internal static Vector3? pendingMove;
        // The mouse held at a point this frame (a drag): pressed at the first such frame, released after the last.
        internal static Vector3? pendingHold;
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        internal static bool mouseDown;
        internal static bool mouseUp;
        private static Vector3 mousePos;
        private static Vector3 mouseDelta;

        public static Vector3 mousePosition
        {
            get { return mousePos; }
        }

        public static bool anyKey
        {
            get { return held.Count > 0 || mouseHeld; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0 || mouseDown; }
        }

        // The mouse axes: how far the mouse moved this frame.
        public static float GetAxis(string axisName)
        {
            // Any other axis name gives 0 here, including Unity's default "Horizontal" and
            // "Vertical" axes, which Unity fills from the arrow and WASD keys.
            return axisName == "Mouse X" ? mouseDelta.x : axisName == "Mouse Y" ? mouseDelta.y : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        /// <summary>
        /// Only button 0 can be pressed in this stub, so buttons 1 and 2 always read false; Unity
        /// reports the right and middle buttons on them.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        internal static void BeginFrame()
        {
            up = held;
            held = new HashSet<KeyCode>(pendingKeys);
            down = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
            bool stillHeld = mouseHeld && pendingHold.HasValue;
            mouseUp = mouseHeld && !stillHeld;
            mouseHeld = pendingClick.HasValue || pendingHold.HasValue;
            mouseDown = mouseHeld && !stillHeld;
            Vector3 last = mousePos;
            mousePos = pendingClick ?? pendingHold ?? pendingMove ?? mousePos;
            mouseDelta = mousePos - last;
            pendingClick = pendingHold = pendingMove = null;
        }

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = false;
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        L = 108,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F4 = 285,
        F5 = 286,
        RightShift = 303,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308
    }
}
