// Stand-in for the rest of the Unity API that the game's scripts call (Unity is not rebuilt):
// values, PlayerPrefs kept in a file, Resources, scene loading, audio, physics messages' data and
// a plain renderer that fills a camera's target with one colour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which clamps each channel to 0..1 before scaling, this stub rounds the channel
    /// times 255 without clamping, so a value outside 0..1 does not end at 0 or 255.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) =>
            new Color32((byte)Mathf.RoundToInt(c.r * 255), (byte)Mathf.RoundToInt(c.g * 255), (byte)Mathf.RoundToInt(c.b * 255), (byte)Mathf.RoundToInt(c.a * 255));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(F(), F(), F()); while (v.magnitude > 1);
                return v;
                float F() => (float)(random.NextDouble() * 2 - 1);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The save folder; the host or a test chooses it.</summary>
        public static string persistentDataPath { get; set; } = "save";
        /// <summary>
        /// Only prints "OpenURL " and the address, where Unity hands the address to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Kept as key=value lines in a file under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values => values ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>The project's assets by path; prefabs are the host's data.</summary>
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path, Type systemTypeInstance) =>
            assets.TryGetValue(path, out var o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
    }

    public class Collider : Component { }

    public struct ContactPoint
    {
        public Collider thisCollider { get; set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; set; }
        public Vector3 relativeVelocity { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : new Color(1, 1, 1);
    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        internal Color32 fill;
        /// <summary>
        /// Width, height and depth are ignored, unlike Unity, which sizes the texture from them.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }

    /// <summary>A renderer is not rebuilt: Render fills the target with the background colour.</summary>
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public void Render() { if (targetTexture != null) targetTexture.fill = backgroundColor; }
    }

    public class Texture2D : Object
    {
        readonly int width, height, channels;
        readonly byte[] data;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            channels = textureFormat == TextureFormat.ARGB32 ? 4 : 3;
            data = new byte[width * height * channels];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Throws when RenderTexture.active is null, where Unity reads the screen instead, and
            // ignores source.x and source.y, copying the one fill colour into every pixel of the
            // region.
            var c = RenderTexture.active.fill;
            var pixel = new[] { c.r, c.g, c.b, c.a };
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
                    Array.Copy(pixel, 0, data, (y * width + x) * channels, channels);
        }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height,
                channels == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string[] scenes = new string[0];
        static Action<string> builder;
        static Scene active;
        static (string name, AsyncOperation operation)? requested;

        /// <summary>The host's part: the build list and what builds a scene by name.</summary>
        public static void SetBuild(string[] buildList, Action<string> build) { scenes = buildList; builder = build; }

        public static Scene GetActiveScene() => active;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(scenes[sceneBuildIndex]);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Throws for a name missing from the list, where Unity logs an error and returns null;
            // the load waits for LoadRequested instead of running over frames.
            if (Array.IndexOf(scenes, sceneName) < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build list");
            requested = (sceneName, new AsyncOperation { progress = 0.9f });
            return requested.Value.operation;
        }

        internal static void LoadRequested()
        {
            if (requested is not var (name, operation)) return;
            requested = null;
            Engine.UnloadScene();
            active = new Scene { name = name };
            Engine.Build(() => builder(name));
            operation.progress = 1;
        }

        internal static void Reset() { active = default; requested = null; }
    }
}
