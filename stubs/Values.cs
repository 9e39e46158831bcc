// Stand-in for the Unity engine's value types, attributes and static services, so the game's scripts can run here; not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 right => new Vector2(1, 0);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1, a = 1 };
        public static Color yellow => new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
    }

    public struct Rect
    {
        public float width, height;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SerializeField : Attribute { }

    public static class Time
    {
        public static float deltaTime => Engine.Step;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        // The max is excluded; with min above max the answer lies between them, min included.
        public static int Range(int min, int max) => min > max ? random.Next(max + 1, min + 1) : random.Next(min, max);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static HashSet<string> next = new HashSet<string>(), down = new HashSet<string>();

        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());

        // Host side: the button ("Submit", "Jump") or key ("Escape") is down in the next frame only.
        public static void Press(string name) => next.Add(name);

        internal static void NextFrame()
        {
            down = next;
            next = new HashSet<string>();
        }
    }

    public static class Application
    {
        // Host side: records that quitting was asked.
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }

    // The editor's drawing is not rebuilt: Gizmos draw nothing.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        internal static string active = "", pending;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Destroys every object and runs the scene's layout at the start of the next frame.
        public static void LoadScene(string sceneName) => pending = sceneName;

        // Host side: the method that makes a scene's objects.
        public static void Register(string sceneName, Action layout) => layouts[sceneName] = layout;

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            Engine.DestroyAll();
            active = pending;
            pending = null;
            if (layouts.TryGetValue(active, out Action layout))
            {
                layout();
            }
        }
    }
}
