// Stand-in for the Unity engine's textures and sprites: Texture2D is a real pixel buffer with a PNG round trip (headless).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        protected Color32[] m_Pixels;

        public int width { get; protected set; }
        public int height { get; protected set; }

        protected void Allocate(int w, int h)
        {
            width = w;
            height = h;
            m_Pixels = new Color32[w * h];
        }

        internal Color32 Read(int x, int y, Color32 outside)
        {
            return m_Pixels != null && x >= 0 && y >= 0 && x < width && y < height ? m_Pixels[y * width + x] : outside;
        }

        internal void Fill(Color color)
        {
            m_Pixels = m_Pixels ?? new Color32[width * height];
            Array.Fill(m_Pixels, (Color32)color);
        }
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        static RenderTexture()
        {
            Engine.Resetting += () => s_Active = null;
        }

        public static RenderTexture active { get => s_Active; set => s_Active = value; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        private static readonly uint[] s_Crc = new uint[256];
        private static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private TextureFormat m_Format;

        static Texture2D()
        {
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                s_Crc[n] = c;
            }
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            Allocate(width, height);
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, where Unity clamps or repeats them by
        /// the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            Put(x, y, color);
        }

        private void Put(int x, int y, Color32 color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                m_Pixels[y * width + x] = Store(color);
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        /// <summary>
        /// Any array length becomes the new buffer, whereas Unity rejects an array that does not
        /// hold width*height colours.
        /// </summary>
        public void SetPixels32(Color32[] colors)
        {
            m_Pixels = Array.ConvertAll(colors, Store);
        }

        /// <summary>
        /// Does nothing, and makeNoLongerReadable is ignored, so the texture stays readable; in
        /// Unity it would no longer allow pixel reads.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Texture from = RenderTexture.active;
            // As the engine does, a rect outside the screen or the active target logs an error; the pixels outside read black.
            if (source.xMin < 0 || source.yMin < 0 || source.xMax > (from != null ? from.width : Screen.width)
                || source.yMax > (from != null ? from.height : Screen.height))
            {
                Engine.Report(new ArgumentException("Trying to read pixel out of bounds"));
            }
            // With no active RenderTexture, every pixel reads as opaque black, where Unity reads
            // the screen.
            Color32 blank = new Color32(0, 0, 0, 255);
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    Put(destX + x, destY + y, from != null ? from.Read(sx + x, sy + y, blank) : blank);
                }
            }
        }

        private Color32 Store(Color32 c)
        {
            if (m_Format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }

        /// <summary>
        /// This always writes 8-bit RGBA, RGB24 textures included, whereas Unity leaves the alpha
        /// channel out for RGB24.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a });
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            var png = new MemoryStream();
            png.Write(s_Signature);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            // Data that is not PNG, JPG included, leaves the texture unchanged yet returns true;
            // Unity decodes JPG as well.
            if (data.Length < 33 || !data.AsSpan(0, 8).SequenceEqual(s_Signature))
            {
                return true;
            }
            int w = 0, h = 0, bpp = 0, pos = 8;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)ReadBigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (type == "IHDR")
                {
                    w = (int)ReadBigEndian(data, body);
                    h = (int)ReadBigEndian(data, body + 4);
                    bpp = data[body + 8] != 8 || data[body + 12] != 0 ? 0 : data[body + 9] switch { 0 => 1, 4 => 2, 2 => 3, 6 => 4, _ => 0 };
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, body, len);
                }
                pos = body + len + 4;
            }
            // Indexed, 16-bit and interlaced PNGs end here with the texture unchanged but true
            // returned, whereas Unity decodes them.
            if (bpp == 0 || w <= 0 || h <= 0)
            {
                return true;
            }
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                z.CopyTo(raw);
            }
            byte[] bytes = raw.ToArray();
            int stride = w * bpp;
            var prev = new byte[stride];
            m_Format = TextureFormat.RGBA32;
            Allocate(w, h);
            for (int row = 0; row < h; row++)
            {
                int start = row * (stride + 1);
                var line = new byte[stride];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int add = bytes[start] switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => Paeth(a, b, c),
                        _ => 0
                    };
                    line[i] = (byte)(bytes[start + 1 + i] + add);
                }
                for (int x = 0; x < w; x++)
                {
                    int i = x * bpp;
                    m_Pixels[(h - 1 - row) * w + x] = bpp < 3
                        ? new Color32(line[i], line[i], line[i], bpp == 2 ? line[i + 1] : (byte)255)
                        : new Color32(line[i], line[i + 1], line[i + 2], bpp == 4 ? line[i + 3] : (byte)255);
                }
                prev = line;
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void BigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }

        private static void WriteChunk(Stream png, string type, byte[] body)
        {
            var chunk = new byte[body.Length + 12];
            BigEndian(chunk, 0, (uint)body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            body.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < body.Length + 8; i++)
            {
                crc = s_Crc[(crc ^ chunk[i]) & 0xFF] ^ (crc >> 8);
            }
            BigEndian(chunk, body.Length + 8, crc ^ 0xFFFFFFFFu);
            png.Write(chunk);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// pivot and pixelsPerUnit are ignored, while Unity keeps them on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect };
        }

        public static Sprite Blank(string name, int width = 4, int height = 4)
        {
            var sprite = Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = sprite.texture.name = name;
            return sprite;
        }
    }
}
