// Stands in for Android.Graphics (+ .Drawables) of Mono.Android: colours, typefaces, paint flags, and a
// Bitmap/Canvas that really hold pixels and encode them as PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace Android.Graphics
{
    /// <summary>
    /// Gives a minimal drawing model: colours are four bytes, and a canvas fills every pixel of its
    /// bitmap from a colour or from a paint's shader. Bitmap.Compress writes those pixels as an
    /// 8-bit RGBA PNG.
    /// </summary>
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Orange => new Color(255, 165, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0, 0, 0, 0);

        internal static Color Mix(Color a, Color b, double t) => new Color(
            (int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t), (int)(a.A + (b.A - a.A) * t));
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcAtop = 9,
        }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
    }

    [Flags]
    public enum PaintFlags
    {
        UnderlineText = 8,
        StrikeThruText = 16,
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string source)
        {
            Source = source;
        }

        internal string Source { get; }

        public static Typeface Default { get; } = new Typeface("default");

        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path)
        {
            var file = mgr.Find(path);
            if (file == null)
                throw new Java.Lang.Exception("Font asset not found " + path);
            return new Typeface(file);
        }

        public static Typeface CreateFromFile(string path)
        {
            if (!File.Exists(path))
                throw new Java.Lang.Exception("Font not found " + path);
            return new Typeface(path);
        }

        internal static Typeface FromResource(int id) => new Typeface("res:" + id);
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp = 0,
            Repeat = 1,
            Mirror = 2,
        }

        internal virtual Color ColorAt(int x, int y) => Color.Transparent;
    }

    public class LinearGradient : Shader
    {
        readonly float _x0, _y0, _x1, _y1;
        readonly Color _c0, _c1;

        /// <summary>
        /// The tile mode is ignored, so colours always clamp at the ends; the library repeats or
        /// mirrors the gradient for Repeat and Mirror.
        /// </summary>
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
            _x0 = x0; _y0 = y0; _x1 = x1; _y1 = y1;
            _c0 = color0; _c1 = color1;
        }

        internal override Color ColorAt(int x, int y)
        {
            double dx = _x1 - _x0, dy = _y1 - _y0, len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : ((x - _x0) * dx + (y - _y0) * dy) / len;
            return Color.Mix(_c0, _c1, Math.Clamp(t, 0, 1));
        }
    }

    public class Paint : Java.Lang.Object
    {
        public bool Dither { get; set; }
        public Color Color { get; set; }
        internal Shader Shader { get; private set; }

        public Shader SetShader(Shader shader)
        {
            Shader = shader;
            return shader;
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class Bitmap : Java.Lang.Object
    {
        public sealed class Config : Java.Lang.Object
        {
            Config() { }
            public static Config Argb8888 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat() { }
            public static CompressFormat Png { get; } = new CompressFormat();
        }

        Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new Color[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        internal Color[] Pixels { get; }

        /// <summary>
        /// The config is ignored; every bitmap holds 8-bit RGBA.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
                throw new Java.Lang.Exception("width and height must be > 0");
            return new Bitmap(width, height);
        }

        /// <summary>Writes the pixels as a PNG (RGBA, 8 bits); the quality has no effect on PNG.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // The format is ignored too: the output is always PNG, where the library writes JPEG
            // or WEBP when asked.
            var raw = new MemoryStream();
            for (int y = 0; y < Height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < Width; x++)
                {
                    var c = Pixels[y * Width + x];
                    raw.WriteByte(c.R); raw.WriteByte(c.G); raw.WriteByte(c.B); raw.WriteByte(c.A);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
                raw.WriteTo(z);

            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, Width);
            WriteInt(header, 4, Height);
            header[8] = 8; header[9] = 6;
            WriteChunk(stream, "IHDR", header);
            WriteChunk(stream, "IDAT", packed.ToArray());
            WriteChunk(stream, "IEND", new byte[0]);
            return true;
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(body));
            s.Write(crc, 0, 4);
        }

        static uint Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; }

        /// <summary>
        /// Pixels are replaced outright, while the library blends the colour over them (SrcOver),
        /// so a half-transparent colour gives a different result.
        /// </summary>
        public void DrawColor(Color color)
        {
            for (int i = 0; i < Bitmap.Pixels.Length; i++)
                Bitmap.Pixels[i] = color;
        }

        public void DrawPaint(Paint paint)
        {
            for (int y = 0; y < Bitmap.Height; y++)
                for (int x = 0; x < Bitmap.Width; x++)
                    Bitmap.Pixels[y * Bitmap.Width + x] = paint.Shader != null ? paint.Shader.ColorAt(x, y) : paint.Color;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(int resourceId, int size)
        {
            ResourceId = resourceId;
            Bounds = new Rect(0, 0, size, size);
        }

        internal int ResourceId { get; }
        internal Color? Tint { get; private set; }

        public Rect Bounds { get; }

        /// <summary>
        /// The mode is ignored and the colour only recorded; nothing is drawn tinted.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => Tint = color;
    }
}
