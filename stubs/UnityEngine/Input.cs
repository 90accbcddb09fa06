// Stand-in for Unity's Input: the host says which keys and mouse buttons are held and moves the mouse;
// each frame the scripts read them, with the presses and releases since the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> now = new HashSet<KeyCode>();
        private static HashSet<KeyCode> before = new HashSet<KeyCode>();
        private static Vector2 mouse;
        internal static Vector2 pendingMouse;

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(held);
            mouse = pendingMouse;
            pendingMouse = Vector2.zero;
        }

        internal static void Clear()
        {
            held.Clear();
            now.Clear();
            before.Clear();
            mouse = pendingMouse = Vector2.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return now.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return now.Contains(key) && !before.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !now.Contains(KeyCode.Mouse0 + button) && before.Contains(KeyCode.Mouse0 + button);
        }

        // Horizontal and Vertical from WASD, Mouse X and Mouse Y from this frame's mouse movement.
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return mouse.x;
                case "Mouse Y": return mouse.y;
                default: return 0;
            }
        }
    }
}
