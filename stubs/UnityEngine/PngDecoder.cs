// Stand-in for the Unity engine: reads a PNG file into Color32 pixels (bottom row first, as
// Unity lays them out) for the camera stand-in. Non-interlaced PNGs of any colour type; 16-bit
// samples keep their high byte.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngDecoder
    {
        /// <summary>The pixels of a PNG, or null if the data is not a PNG this reads.</summary>
        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return null;

            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = BigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (start + length > data.Length) return null;
                if (type == "IHDR")
                {
                    width = BigEndian(data, start);
                    height = BigEndian(data, start + 4);
                    depth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE") palette = Slice(data, start, length);
                else if (type == "tRNS") paletteAlpha = Slice(data, start, length);
                else if (type == "IDAT") idat.Write(data, start, length);
                else if (type == "IEND") break;
                pos = start + length + 4;
            }
            // Interlaced images give null here, whereas Unity's image loading reads them.
            if (width <= 0 || height <= 0 || interlace != 0) return null;

            int channels = colorType == 0 || colorType == 3 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (channels == 0 || (colorType == 3 && palette == null)) return null;
            int bitsPerPixel = channels * depth;
            int stride = (width * bitsPerPixel + 7) / 8;
            int bpp = Math.Max(1, bitsPerPixel / 8);

            byte[] raw;
            idat.Position = 0;
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            using (MemoryStream o = new MemoryStream())
            {
                z.CopyTo(o);
                raw = o.ToArray();
            }
            if (raw.Length < (stride + 1) * height) return null;

            Color32[] pixels = new Color32[width * height];
            byte[] previous = new byte[stride];
            byte[] line = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = previous[i], c = i >= bpp ? previous[i - bpp] : 0;
                    int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    line[i] = (byte)(line[i] + add);
                }
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                    pixels[row + x] = Pixel(line, x, depth, colorType, channels, palette, paletteAlpha);
                byte[] t = previous; previous = line; line = t;
            }
            return pixels;
        }

        static Color32 Pixel(byte[] line, int x, int depth, int colorType, int channels, byte[] palette, byte[] paletteAlpha)
        {
            int[] s = new int[channels];
            for (int ch = 0; ch < channels; ch++)
            {
                if (depth == 8) s[ch] = line[x * channels + ch];
                else if (depth == 16) s[ch] = line[(x * channels + ch) * 2];
                else
                {
                    int bit = x * depth;
                    int v = (line[bit / 8] >> (8 - depth - bit % 8)) & ((1 << depth) - 1);
                    s[ch] = colorType == 3 ? v : v * 255 / ((1 << depth) - 1);
                }
            }
            switch (colorType)
            {
                case 0: return new Color32((byte)s[0], (byte)s[0], (byte)s[0], 255);
                case 2: return new Color32((byte)s[0], (byte)s[1], (byte)s[2], 255);
                case 3:
                    int i = s[0];
                    byte alpha = paletteAlpha != null && i < paletteAlpha.Length ? paletteAlpha[i] : (byte)255;
                    return i * 3 + 2 < palette.Length ? new Color32(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2], alpha) : new Color32(0, 0, 0, 255);
                case 4: return new Color32((byte)s[0], (byte)s[0], (byte)s[0], (byte)s[1]);
                default: return new Color32((byte)s[0], (byte)s[1], (byte)s[2], (byte)s[3]);
            }
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

        static byte[] Slice(byte[] d, int start, int length)
        {
            byte[] r = new byte[length];
            Array.Copy(d, start, r, 0, length);
            return r;
        }
    }
}
