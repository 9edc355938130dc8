// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// Time (simulated, advanced by PlayerLoop.RunFrame) and Input (simulated by the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static double gameTime;
        private static double realTime;

        public static float time => (float)gameTime;
        public static double timeAsDouble => gameTime;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            realTime += delta;
            gameTime += (double)delta * timeScale;
        }

        internal static void Reset()
        {
            gameTime = 0;
            realTime = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        private static readonly List<(int button, bool pressed)> queuedMouse = new List<(int, bool)>();
        private static readonly bool[] held = new bool[3];
        private static readonly bool[] down = new bool[3];
        private static readonly bool[] up = new bool[3];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);
        /// <summary>
        /// GetKey is true only in the one frame after SimulateKeyDown, exactly like GetKeyDown,
        /// unlike Unity, where GetKey stays true on every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => frameKeys.Contains(key);

        public static bool GetMouseButton(int button) => Valid(button) && held[button];
        public static bool GetMouseButtonDown(int button) => Valid(button) && down[button];
        public static bool GetMouseButtonUp(int button) => Valid(button) && up[button];

        private static bool Valid(int button) => button >= 0 && button < 3;

        // ---- Host API ----

        /// <summary>The key is down (GetKeyDown and GetKey true) during the next frame only.</summary>
        public static void SimulateKeyDown(KeyCode key) => queuedKeys.Add(key);

        /// <summary>Queues a press or a release; each frame applies at most one queued change per button:
        /// GetMouseButtonDown is true in the frame after a press, GetMouseButtonUp in the frame after a release,
        /// GetMouseButton while held.</summary>
        public static void SimulateMouseButton(int button, bool pressed)
        {
            if (Valid(button))
            {
                queuedMouse.Add((button, pressed));
            }
        }

        public static void SimulateMousePosition(Vector3 position) => mousePosition = position;

        internal static void BeginFrame()
        {
            frameKeys.UnionWith(queuedKeys);
            queuedKeys.Clear();
            var applied = new bool[3];
            for (int i = 0; i < queuedMouse.Count; i++)
            {
                (int button, bool pressed) = queuedMouse[i];
                if (applied[button])
                {
                    continue;
                }
                applied[button] = true;
                queuedMouse.RemoveAt(i);
                i--;
                if (pressed != held[button])
                {
                    held[button] = pressed;
                    down[button] = pressed;
                    up[button] = !pressed;
                }
            }
        }

        internal static void EndFrame()
        {
            frameKeys.Clear();
            for (int i = 0; i < 3; i++)
            {
                down[i] = false;
                up[i] = false;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            queuedKeys.Clear();
            queuedMouse.Clear();
            for (int i = 0; i < 3; i++)
            {
                held[i] = false;
            }
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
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
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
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
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
