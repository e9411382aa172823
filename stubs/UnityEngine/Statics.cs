// Stand-in for the game engine (UnityEngine): input, time, the display, the platform, the cursor,
// logging, maths, random numbers and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape, Tab, F1, Plus, Minus, KeypadPlus, KeypadMinus, LeftArrow, RightArrow, UpArrow, DownArrow, A, D, W, S }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        static bool mouseBefore, mouseDown;

        public static Vector3 mousePosition { get; set; }

        /// <summary>The host holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key); else held.Remove(key);
        }

        /// <summary>The host presses or releases the left mouse button.</summary>
        public static void SetMouseButton(bool pressed) => mouseHeld = pressed;

        internal static void Reset()
        {
            held.Clear(); before.Clear(); down.Clear();
            mouseHeld = mouseBefore = mouseDown = false;
            mousePosition = default;
        }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(held);
            down.ExceptWith(before);
            mouseDown = mouseHeld && !mouseBefore;
        }

        internal static void EndFrame()
        {
            before = new HashSet<KeyCode>(held);
            mouseBefore = mouseHeld;
        }

        /// <summary>
        /// Only button 0 is tracked in this stub. Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Here any name other than "Horizontal" reads the vertical keys. Unity throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            bool horizontal = axisName == "Horizontal";
            bool plus = GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) || GetKey(horizontal ? KeyCode.D : KeyCode.W);
            bool minus = GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) || GetKey(horizontal ? KeyCode.A : KeyCode.S);
            return (plus ? 1 : 0) - (minus ? 1 : 0);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 for every frame. In Unity it is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;

        public static float fixedDeltaTime => 0.02f;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    /// <summary>The display is a stand-in: a few modes, and a line printed when the mode changes.</summary>
    public static class Screen
    {
        static bool full;

        static Screen() => Reset();

        public static int width => currentResolution.width;

        public static int height => currentResolution.height;

        public static Resolution currentResolution { get; private set; }

        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };

        public static bool fullScreen
        {
            get => full;
            set { full = value; Console.WriteLine("[display] fullscreen " + (value ? "on" : "off")); }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            full = fullscreen;
            Console.WriteLine("[display] " + currentResolution + (fullscreen ? " fullscreen" : " windowed"));
        }

        internal static void Reset()
        {
            currentResolution = resolutions[2];
            full = true;
        }
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXEditor, OSXPlayer, LinuxEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer in this stub. Unity reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        /// <summary>
        /// Only prints a line, where Unity pauses the editor.
        /// </summary>
        public static void Break() => Console.WriteLine("[engine] Debug.Break: the engine would pause here");
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => minInclusive >= maxExclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent) => m_Type = requiredComponent;
    }
}
