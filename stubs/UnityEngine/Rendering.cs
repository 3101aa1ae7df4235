// Stand-in for Unity's rendering side: Renderer, SpriteRenderer, Sprite, Texture, Texture2D, RenderTexture,
// Camera, Animator, TextMesh (the engine can't be had here). Nothing is drawn: cameras render blank pixels,
// Texture2D keeps real pixels and EncodeToPNG writes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
        /// <summary>A blank 4x4 sprite (stands in for art that isn't here).</summary>
        public static Sprite Blank(string name)
        {
            var s = Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width; h = height; format = textureFormat;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1, 1, 1, 1);
        }

        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        /// <summary>Bilinear sample at normalized (u, v), clamped at the edges.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = Mathf.Clamp(u * w - 0.5f, 0, w - 1), fy = Mathf.Clamp(v * h - 0.5f, 0, h - 1);
            int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, w - 1), y1 = Math.Min(y0 + 1, h - 1);
            float tx = fx - x0, ty = fy - y0;
            var top = GetPixel(x0, y0) * (1 - tx) + GetPixel(x1, y0) * tx;
            var bottom = GetPixel(x0, y1) * (1 - tx) + GetPixel(x1, y1) * tx;
            return top * (1 - ty) + bottom * ty;
        }
        /// <summary>Copies from RenderTexture.active, whose pixels are blank (opaque black) here.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        /// <summary>
        /// The body is empty because pixels are read straight from the array, so changes show at
        /// once; Unity's Apply uploads pixel changes to the GPU, and without it, rendering does not
        /// see them.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG: RGB for RGB24, RGBA otherwise; rows top first (Unity's row 0 is the bottom).</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            var raw = new byte[h * (1 + w * bpp)];
            int k = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < w; x++)
                {
                    var c = pixels[y * w + x];
                    raw[k++] = B(c.r); raw[k++] = B(c.g); raw[k++] = B(c.b);
                    if (alpha) raw[k++] = B(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }
        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            var crcInput = new byte[4 + data.Length];
            Array.Copy(head, 4, crcInput, 0, 4);
            Array.Copy(data, 0, crcInput, 4, data.Length);
            var crc = new byte[4];
            BigEndian(crc, 0, (int)Crc32.Of(crcInput));
            s.Write(crc, 0, 4);
        }
    }

    internal static class Crc32
    {
        static readonly uint[] table = Build();
        static uint[] Build()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
        internal static uint Of(byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (var b in data) c = table[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public void DiscardContents() { }
        public void Release() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        /// <summary>The first active, enabled camera tagged "MainCamera" (else the first active camera).</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                {
                    if (!c.enabled) continue;
                    if (c.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // Unity gives null when no enabled camera is tagged "MainCamera"; this stub falls
                // back to the first enabled camera it finds.
                return first;
            }
        }
        public float aspect { get { return targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// The camera is always treated as orthographic and its rotation is ignored: x and y map
        /// linearly around the camera position, and p.z is simply added to its z. Unity's version
        /// uses the camera's full rotation and its projection, perspective or orthographic.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float hh = orthographicSize, hw = hh * aspect;
            var c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth * 2 - 1) * hw, c.y + (p.y / pixelHeight * 2 - 1) * hh, c.z + p.z);
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
    }

    /// <summary>Parameters are kept and read back; states and animation events don't exist.</summary>
    public class Animator : Behaviour
    {
        [NoCopy] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;

        public static int StringToHash(string name) { return (int)Crc32.Of(System.Text.Encoding.UTF8.GetBytes(name)); }
        T Get<T>(int id) { return parameters.TryGetValue(id, out var v) && v is T t ? t : default(T); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// Triggers are ignored here and never stored; Unity sets the trigger parameter, which the
        /// controller's transitions then consume.
        /// </summary>
        public void SetTrigger(int id) { }
        public void SetTrigger(string name) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
