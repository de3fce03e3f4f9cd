// Stand-in for the Unity engine (not Unity's code): values, time, input, the screen, the camera and
// the application, with only the members the game calls. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min { get { return center - size * 0.5f; } }
        public Vector3 max { get { return center + size * 0.5f; } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        /// <summary>An int from min up to max - 1.</summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Debug
    {
        /// <summary>Goes to standard error, so that standard output holds what the player sees.</summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Screen
    {
        public static int width = 640, height = 960;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WP8Player }

    public static class Application
    {
        /// <summary>Set by the host: where the saves and screenshots go.</summary>
        public static string persistentDataPath = System.IO.Path.GetTempPath();
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>Every address the game asked to open; there is no browser here.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening " + url);
            openedURLs.Add(url);
        }

        public static void Quit()
        {
            Console.WriteLine("The game quits.");
            quitRequested = true;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        /// <summary>The host presses a key for the next frame (Escape is Android's back key).</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("The phone vibrates."); }
    }

    public enum TextureFormat { RGB24 }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public void Render() { }

        /// <summary>One world unit is one pixel, measured from the centre of the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
        }
    }
}
