// Stand-in for Unity's textures and materials (UnityEngine core module): Texture2D keeps real
// pixels (row 0 at the bottom, as in Unity), RenderTexture holds what the camera or Graphics.Blit
// put in it, ImageConversion encodes and decodes PNG and JPEG for real through SkiaSharp.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14
    }

    public class Texture : Object
    {
        internal int _width;
        internal int _height;
        internal Color[] _pixels = Array.Empty<Color>();

        public virtual int width { get => _width; set => _width = value; }
        public virtual int height { get => _height; set => _height = value; }

        internal override Object CloneObject()
        {
            var copy = (Texture)base.CloneObject();
            copy._pixels = (Color[])_pixels.Clone();
            return copy;
        }

        internal void Allocate(int w, int h)
        {
            _width = Math.Max(0, w);
            _height = Math.Max(0, h);
            _pixels = new Color[_width * _height];
        }

        internal Color Sample(float u, float v)
        {
            if (_width == 0 || _height == 0) return Color.clear;
            // Sampling takes the nearest texel and clamps at the edges, so Blit scales without
            // filtering, unlike Unity, whose default filtering blends neighbouring texels.
            int x = Mathf.Clamp((int)(u * _width), 0, _width - 1);
            int y = Mathf.Clamp((int)(v * _height), 0, _height - 1);
            return _pixels[y * _width + x];
        }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored and no mip levels are kept, unlike Unity, which builds
        /// a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = new Color(0.804f, 0.804f, 0.804f, 1f);
        }

        Texture2D() { }

        bool In(int x, int y) => x >= 0 && y >= 0 && x < _width && y < _height;

        public Color GetPixel(int x, int y)
        {
            // Coordinates outside the texture are always clamped here, while Unity clamps or
            // repeats them according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, Math.Max(0, _width - 1));
            y = Mathf.Clamp(y, 0, Math.Max(0, _height - 1));
            return _pixels.Length == 0 ? Color.clear : _pixels[y * _width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (In(x, y)) _pixels[y * _width + x] = color;
        }

        public Color[] GetPixels() => (Color[])_pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, _pixels, colors.Length);
        }

        /// <summary>
        /// Apply does nothing here, since pixels live only in this array, whereas Unity uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies pixels of the active render texture (black where there is none) into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            int w = (int)source.width, sx = (int)source.x;
            for (int j = 0; j < (int)source.height; j++)
            {
                int sy = (int)source.y + j, dy = destY + j;
                if (dy < 0 || dy >= _height) continue;
                for (int i = 0; i < w; i++)
                {
                    int x = sx + i, dx = destX + i;
                    if (dx < 0 || dx >= _width) continue;
                    bool inside = src != null && x >= 0 && sy >= 0 && x < src._width && sy < src._height;
                    var c = inside ? src._pixels[sy * src._width + x] : Color.black;
                    if (format == TextureFormat.RGB24) c.a = 1f; // no alpha channel
                    _pixels[dy * _width + dx] = c;
                }
            }
        }

        internal static Texture2D FromBitmap(SKBitmap bmp)
        {
            var t = new Texture2D();
            t.format = TextureFormat.RGBA32;
            t.CopyFrom(bmp);
            return t;
        }

        // Rows are stored bottom-up, as in Unity; bitmaps are top-down RGBA.
        internal void CopyFrom(SKBitmap bmp)
        {
            Allocate(bmp.Width, bmp.Height);
            var bytes = new byte[bmp.RowBytes * bmp.Height];
            System.Runtime.InteropServices.Marshal.Copy(bmp.GetPixels(), bytes, 0, bytes.Length);
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * bmp.RowBytes;
                for (int x = 0; x < _width; x++)
                {
                    int i = row + x * 4;
                    _pixels[y * _width + x] = new Color(bytes[i] / 255f, bytes[i + 1] / 255f, bytes[i + 2] / 255f, bytes[i + 3] / 255f);
                }
            }
        }

        internal SKBitmap ToBitmap()
        {
            var bmp = new SKBitmap(Math.Max(1, _width), Math.Max(1, _height), SKColorType.Rgba8888, SKAlphaType.Unpremul);
            var bytes = new byte[bmp.RowBytes * bmp.Height];
            for (int y = 0; y < _height; y++)
            {
                int row = (_height - 1 - y) * bmp.RowBytes;
                for (int x = 0; x < _width; x++)
                {
                    Color32 c = _pixels[y * _width + x];
                    int i = row + x * 4;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                    bytes[i + 3] = c.a;
                }
            }
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, bmp.GetPixels(), bytes.Length);
            return bmp;
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_pool = new List<RenderTexture>();

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
            this.depth = depth;
        }

        public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0);

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            // A pooled texture is reused on width and height alone, ignoring the depth argument,
            // unlike Unity, which also matches depth and format.
            var rt = s_pool.Find(r => r.width == width && r.height == height && !r._destroyed);
            if (rt != null)
            {
                s_pool.Remove(rt);
                return rt;
            }
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_pool.Contains(temp)) s_pool.Add(temp);
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = c;
        }
    }

    public static class Graphics
    {
        /// <summary>Copies a texture into a render texture, scaled to its size.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            var target = dest ?? RenderTexture.active;
            if (target == null || source == null) return;
            for (int y = 0; y < target._height; y++)
            {
                for (int x = 0; x < target._width; x++)
                {
                    target._pixels[y * target._width + x] = source.Sample((x + 0.5f) / target._width, (y + 0.5f) / target._height);
                }
            }
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) => Encode(tex, SKEncodedImageFormat.Png, 100);

        public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);

        public static byte[] EncodeToJPG(this Texture2D tex, int quality) => Encode(tex, SKEncodedImageFormat.Jpeg, Mathf.Clamp(quality, 1, 100));

        static byte[] Encode(Texture2D tex, SKEncodedImageFormat format, int quality)
        {
            using var bmp = tex.ToBitmap();
            using var image = SKImage.FromBitmap(bmp);
            using var data = image.Encode(format, quality);
            return data.ToArray();
        }

        /// <summary>Decodes PNG or JPEG bytes into the texture, which takes the image's size.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            // Bytes that are no image give no codec (SKBitmap.Decode would throw on them).
            using var codec = SKCodec.Create(new SKMemoryStream(data));
            if (codec == null) return false;
            using var bmp = SKBitmap.Decode(codec, codec.Info.WithColorType(SKColorType.Rgba8888).WithAlphaType(SKAlphaType.Unpremul));
            if (bmp == null) return false;
            tex.CopyFrom(bmp);
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name, even one of no existing shader, gives a new shader here, unlike Unity, which
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "Material";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source._properties) _properties[kv.Key] = kv.Value;
        }

        internal override Object CloneObject() => new Material(this);

        public void SetVector(string n, Vector4 v) => _properties[n] = v;
        public Vector4 GetVector(string n) => _properties.TryGetValue(n, out var v) && v is Vector4 x ? x : Vector4.zero;
    }
}
