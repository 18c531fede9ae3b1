// Stand-in for the Unity engine's value types and components (vectors, colours, physics, camera, sprites,
// animator, audio, textures, the Java bridge object): only what the game's scripts call; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// This stub's Quaternion holds no components, so identity carries no rotation at all.
        /// Unity's identity has x, y and z at 0 and w at 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1f, 0f, 0f);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// The seed drives System.Random here, so a seed yields other numbers than the same seed
        /// gives in Unity.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>The upper bound is left out.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are a fixed list in this stub, while Unity takes them from the project's
        /// layer settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "PadLayer", "SlotLayer" };
        public int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box here is centred on the transform's position and ignores any collider offset and
        /// the transform's rotation and scale, all of which Unity applies.
        /// </summary>
        internal bool Holds(Vector2 p) =>
            Math.Abs(p.x - transform.position.x) <= size.x / 2 && Math.Abs(p.y - transform.position.y) <= size.y / 2;
    }

    public static class Physics2D
    {
        /// <summary>An enabled box collider of an active object on a layer of the mask whose box holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
            Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
                .Select(o => o.GetComponent<BoxCollider2D>()).FirstOrDefault(c => c && c.enabled && c.Holds(point));
    }

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main =>
            Engine.objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
            transform.position.y + (p.y / Screen.height * 2 - 1) * orthographicSize, transform.position.z + p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
            ((p.x - transform.position.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
            ((p.y - transform.position.y) / orthographicSize + 1) / 2 * Screen.height, p.z - transform.position.z);
    }

    /// <summary>A named blank placeholder.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    /// <summary>
    /// Bools stand in for the animation states. The start gives each bool's clip events: methods sent to the
    /// scripts on this object a set time after the bool takes that value, while it keeps it. Events of the
    /// bool "" belong to the clip that plays once the object is active.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<(string parameter, bool value, float time, string method)> clipEvents = new List<(string, bool, float, string)>();

        internal override void Cloned()
        {
            base.Cloned();
            bools = new Dictionary<string, bool>(bools);
        }

        public bool GetBool(string parameter) => bools.TryGetValue(parameter, out bool v) && v;

        public IEnumerable<string> BoolsOn => bools.Where(b => b.Value).Select(b => b.Key);

        public void SetBool(string parameter, bool value)
        {
            if (GetBool(parameter) == value) return;
            bools[parameter] = value;
            Play(parameter, value);
        }

        internal void Play(string parameter = "", bool value = true)
        {
            foreach (var e in clipEvents.Where(e => e.parameter == parameter && e.value == value))
                Engine.Schedule(this, Time.time + e.time, () =>
                {
                    if (parameter == "" || GetBool(parameter) == value) Engine.Send(gameObject, e.method);
                });
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Prints the clip it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float endTime = -1f;
        /// <summary>
        /// Playing is judged here only by the clip's length since Play, with no looping or pitch.
        /// Unity reports the real playback state.
        /// </summary>
        public bool isPlaying => enabled && Time.time < endTime;

        public void Play()
        {
            if (!enabled || clip is null) return;
            endTime = Time.time + clip.length;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() => endTime = -1f;
    }

    public enum TextureFormat { RGB24 }

    /// <summary>Nothing is rendered, so what ReadPixels reads is blank; EncodeToPNG writes a real PNG of that size.</summary>
    public class Texture2D : Object
    {
        readonly int width, height;

        /// <summary>
        /// Format and mipChain are ignored in this stub. Unity uses them to choose the pixel layout
        /// and whether mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int row = 0; row < height; row++) z.Write(new byte[1 + width * 3]);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian(data.Length));
            png.Write(body);
            png.Write(BigEndian((int)~crc));
        }
    }

    /// <summary>A Java object of the bridge; no Java runs here, so it only holds its pointer.</summary>
    public class AndroidJavaObject
    {
        readonly IntPtr rawObject;
        public AndroidJavaObject(IntPtr rawObject) { this.rawObject = rawObject; }
        public IntPtr GetRawObject() => rawObject;
    }
}
