// Stand-in for the Unity engine's runtime services: Time, Screen, Application, PlayerPrefs
// (kept in a file under Application.persistentDataPath), Input (fed by the start program), Debug,
// Gizmos (nothing to draw), the Camera (orthographic), the Animator (plays clips that the start
// program defines and calls their events) and the plain assets and renderers, which hold state
// only: there is no renderer and no sound. Not Unity's code; only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = ".";
        public static int targetFrameRate { get; set; } = -1;
        internal static bool quitRequested;
        /// <summary>
        /// Only a flag is raised; in a built Unity player, Quit closes the application.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return values;
            }
        }

        static string Get(string key, string type) => Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        public static void SetInt(string key, int value) => Values[key] = new[] { "int", value.ToString() };
        public static void SetFloat(string key, float value) => Values[key] = new[] { "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) };
        public static void SetString(string key, string value) => Values[key] = new[] { "string", value };
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "float") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Values reach the file only here, while Unity also writes PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // The start program sets what the player does this frame.
    public static class Input
    {
        internal static Touch[] currentTouches = new Touch[0];
        internal static Vector3 mouse;
        internal static bool mouseDown, mouseUp;
        internal static KeyCode keyUp;
        public static Touch[] touches => currentTouches;
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyUp(KeyCode key) => key == keyUp;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 960f;
        public RenderTexture targetTexture;

        public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera");
        public static Camera[] allCameras => Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToArray();

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    // An event of a clip: at `time` seconds it calls `functionName` on the object's scripts.
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public AnimationEvent(float time, string functionName) { this.time = time; this.functionName = functionName; }
    }

    // A clip of the stand-in has no curves: a length and its events. `startedBy` names the trigger
    // or bool that starts it; an empty one starts when the Animator is enabled.
    public class AnimationClip : Object
    {
        public string startedBy = "";
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] AnimationClip current;
        [NonSerialized] float clipTime;
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        internal override void EngineEnable() => Play("");
        internal override void EngineDisable() { current = null; Engine.playing.Remove(this); }

        void Play(string startedBy)
        {
            var clip = clips.FirstOrDefault(c => c.startedBy == startedBy);
            if (clip == null || !activeAndEnabled) return;
            current = clip;
            clipTime = -1e-6f;
            if (!Engine.playing.Contains(this)) Engine.playing.Add(this);
        }

        internal void Advance(float dt)
        {
            if (current == null || !activeAndEnabled) { Engine.playing.Remove(this); return; }
            var clip = current;
            float from = clipTime;
            clipTime += dt;
            foreach (var e in clip.events.ToList())
                if (e.time > from && e.time <= clipTime)
                {
                    Engine.SendToObject(gameObject, e.functionName);
                    if (current != clip) return;
                }
            if (clipTime >= clip.length) { current = null; Engine.playing.Remove(this); }
        }

        public void SetTrigger(string name) => Play(name);
        /// <summary>
        /// Empty: a trigger starts its clip at once in Play, so nothing is left pending to clear,
        /// whereas Unity's ResetTrigger clears a trigger that no transition has consumed yet.
        /// </summary>
        public void ResetTrigger(string name) { }
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value) Play(name);
        }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Does nothing here, since nothing is compiled; in Unity it prepares every shader variant.
        /// </summary>
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        public Shader shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name; color = source.color; mainTextureScale = source.mainTextureScale; shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
        }
        public Material(Shader shader) { this.shader = shader; }
        internal override Object CloneAsset() => new Material(this);
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material((Material)null) { name = "Default-Material" };
        // The size of the art at scale one: the stand-in has no meshes to measure.
        public Vector3 size = Vector3.one;
        [NonSerialized] bool ownMaterial;
        public Material material
        {
            get { if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; } return sharedMaterial; }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, size));
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        [NonSerialized] public Vector3[] positions = new Vector3[2];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// The format and mip chain are ignored: pixels are always kept as Colors, and EncodeToPNG
        /// always writes 8-bit RGBA.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels.Clone(); return t; }

        public bool Resize(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; return true; }
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        /// <summary>
        /// Empty: Unity uploads the pixels to the GPU here, but in this stub the pixel array is
        /// already the texture.
        /// </summary>
        public void Apply() { }

        // Reads the active render texture (what the camera drew) into this texture at (x, y).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active render texture, the copied area turns black; Unity would read from
            // the screen instead.
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel((int)source.x + x, (int)source.y + y) : Color.black);
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    // What the camera drew: the stand-in has no renderer, so its pixels stay as they are made.
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        readonly Texture2D image;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; image = new Texture2D(width, height); }
        internal Color GetPixel(int x, int y) => image.GetPixel(x, y);
    }

    public class Canvas : Behaviour, IRectLayout { }

    public class CanvasGroup : Component, IRectLayout
    {
        public float alpha = 1f;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public AudioClip clip;
        public bool ignoreListenerVolume;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] bool playing;
        /// <summary>
        /// Stays true until Stop, even after a clip without loop ends, unlike Unity, where
        /// isPlaying turns false when playback finishes.
        /// </summary>
        public bool isPlaying => playing;
        public void Play() => playing = true;
        /// <summary>
        /// The delay is ignored: playback is marked as started at once.
        /// </summary>
        public void PlayDelayed(float delay) => playing = true;
        public void Stop() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always returns true, while Unity returns false for a parameter that the mixer does not
        /// expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
