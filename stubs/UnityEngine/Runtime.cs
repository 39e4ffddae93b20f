// Stand-in for the Unity engine (not Unity's code): time, input, random numbers, logging, the
// application and layers. The host sets time steps and input through StandIn.Host. Written from the
// calls that src/ makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float realSeconds)
        {
            deltaTime = realSeconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += realSeconds;
        }

        internal static void Reset()
        {
            deltaTime = time = realtimeSinceStartup = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        Space = 32,
        R = 114,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    // Held keys and buttons stay as the host set them; a press or release shows on one frame only.
    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static bool[] buttons = new bool[3], lastButtons = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

        public static bool GetMouseButton(int button) => buttons[button];

        public static bool GetMouseButtonDown(int button) => buttons[button] && !lastButtons[button];

        public static bool GetMouseButtonUp(int button) => !buttons[button] && lastButtons[button];

        public static bool anyKeyDown => keys.Any(k => !lastKeys.Contains(k)) || Enumerable.Range(0, 3).Any(GetMouseButtonDown);

        /// <summary>
        /// An axis name that was never set gives 0 here, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        internal static void SetKey(KeyCode key, bool held)
        {
            if (held)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        internal static void SetButton(int button, bool held) => buttons[button] = held;

        // Axes such as the scroll wheel hold for the one frame they were set for.
        internal static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            lastKeys = new HashSet<KeyCode>(keys);
            lastButtons = (bool[])buttons.Clone();
            axes.Clear();
        }

        internal static void Reset()
        {
            keys.Clear();
            lastKeys.Clear();
            buttons = new bool[3];
            lastButtons = new bool[3];
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from seed 0, so each run draws the same sequence unless InitState
        /// is called; Unity seeds its generator differently on each launch.
        /// </summary>
        static System.Random generator = new System.Random(0);

        public static float value => (float)generator.NextDouble();

        public static void InitState(int seed) => generator = new System.Random(seed);
    }

    public static class Debug
    {
        internal static TextWriter output = Console.Out;

        public static void Log(object message) => output.WriteLine(message);
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Quit only passes the message name to Engine.SendToAll and leaves the process running,
        /// whereas a Unity player closes after sending OnApplicationQuit.
        /// </summary>
        public static void Quit() => Engine.SendToAll("OnApplicationQuit");
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };

        public static implicit operator int(LayerMask value) => value.mask;

        // Unity's built-in layers; a layer the project does not name gives -1.
        public static int NameToLayer(string layerName) =>
            Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }, layerName) is int i && i >= 0 && layerName != "" ? i : -1;
    }
}
