// Stand-in for the Unity engine: Texture, Texture2D (keeps image file bytes, reads PNG sizes,
// encodes blank PNGs) and Sprite.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            // Only the PNG width and height are read, no pixels are decoded, and JPG data gives
            // false, unlike Unity's LoadImage, which decodes both PNG and JPG.
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                png = data;
                return true;
            }
            return false;
        }

        // No screen to read: the texture stays blank.
        public void ReadPixels(Rect source, int destX, int destY) { png = null; }
        public void Apply() { }

        /// <summary>
        /// The loaded file bytes come back unchanged, or a black image of the current size, because
        /// no pixels are kept; Unity encodes the texture's current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => png ?? BlankPng(width, height);

        static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | b[at + i];
            return v;
        }

        // A black RGB image: signature, IHDR, one zlib IDAT of filter-0 rows, IEND.
        static byte[] BlankPng(int w, int h)
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            var ihdr = new byte[13];
            PutBigEndian(ihdr, 0, (uint)w);
            PutBigEndian(ihdr, 4, (uint)h);
            ihdr[8] = 8;   // bit depth
            ihdr[9] = 2;   // colour type RGB
            Chunk(output, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + 3 * w];
                for (int y = 0; y < h; y++) z.Write(row);
            }
            Chunk(output, "IDAT", raw.ToArray());
            Chunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        static void Chunk(Stream output, string type, byte[] data)
        {
            var head = new byte[8];
            PutBigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            output.Write(head);
            output.Write(data);
            uint crc = Crc32(Crc32(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
            var tail = new byte[4];
            PutBigEndian(tail, 0, crc);
            output.Write(tail);
        }

        static void PutBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint Crc32(uint crc, byte[] data, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return crc;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        internal Rect rect;
        internal Vector2 normalizedPivot;
        internal float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, normalizedPivot = pivot };
    }
}
