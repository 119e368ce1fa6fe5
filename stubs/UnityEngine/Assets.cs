// Stand-in for Unity's asset types (Resources, TextAsset, Texture, Texture2D, Sprite), not the engine:
// Resources.Load reads files under Resources/ next to the built assembly; a Texture2D keeps its size
// and RGBA pixels (nothing is drawn, so the screen reads as the camera's background colour) and
// writes a real PNG; LoadImage takes the size from a PNG header and keeps the file's bytes.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Resources/&lt;path&gt;.&lt;ext&gt;: a .png becomes a Texture2D, a text file a TextAsset; null when absent.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                : null;
            if (file == null)
            {
                return null;
            }
            if (Path.GetExtension(file).ToLowerInvariant() == ".png")
            {
                var texture = new Texture2D(1, 1) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                return texture;
            }
            return new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = name };
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text, byte[] bytes)
        {
            this.text = text;
            this.bytes = bytes;
        }

        public string text { get; }
        public byte[] bytes { get; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] pixels;
        private byte[] png;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new byte[newWidth * newHeight * 4];
            png = null;
        }

        /// <summary>Takes the size from a PNG's header and keeps the file (EncodeToPNG gives it back); false if not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            Resize(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)));
            png = data;
            return true;
        }

        /// <summary>Copies the screen's rect to (destX, destY): nothing is drawn, so it is the main camera's background.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color color = Camera.main != null ? Camera.main.backgroundColor : new Color(0f, 0f, 0f, 1f);
            byte[] rgba = { ToByte(color.r), ToByte(color.g), ToByte(color.b), 255 };
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, height); y++)
            {
                for (int x = Math.Max(destX, 0); x < Math.Min(destX + (int)source.width, width); x++)
                {
                    rgba.CopyTo(pixels, (y * width + x) * 4);
                }
            }
            png = null;
        }

        /// <summary>Unity uploads the pixels to the GPU here; with no GPU there is nothing to upload.</summary>
        public void Apply()
        {
        }

        /// <summary>An RGBA PNG of the pixels (rows stored bottom-up, as Unity does), or the loaded file.</summary>
        public byte[] EncodeToPNG()
        {
            if (png != null)
            {
                return png;
            }
            var packed = new MemoryStream();
            using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, y * width * 4, width * 4);
                }
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            var file = new MemoryStream();
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(file, "IHDR", header);
            WriteChunk(file, "IDAT", packed.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        private static void WriteChunk(Stream file, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            file.Write(number);
            file.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            file.Write(number);
        }

        private static byte ToByte(float channel)
        {
            return (byte)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }
}
