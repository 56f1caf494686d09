// Stand-in for the Unity engine: Texture2D.EncodeToJPG's encoder, a plain baseline JPEG
// (YCbCr 4:4:4, the standard tables of the JPEG specification, quality scaled as libjpeg does).
using System;
using System.IO;

namespace UnityEngine
{
    internal static class JpegEncoder
    {
        static readonly int[] ZigZag =
        {
            0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
            35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
        };

        static readonly int[] LumQuant =
        {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99
        };

        static readonly int[] ChromQuant =
        {
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99
        };

        static readonly byte[] DcLumBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        static readonly byte[] DcChromBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        static readonly byte[] DcValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        static readonly byte[] AcLumBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        static readonly byte[] AcChromBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
        static readonly byte[] AcLumValues = AcValues(new byte[]
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32,
            0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16,
            0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28, 0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a
        }, new byte[] { 0x43, 0x53, 0x63, 0x73, 0x83 }, new byte[] { 0x92, 0xa2, 0xb2, 0xc2, 0xd2 }, new byte[] { 0xe1, 0xf1 });
        static readonly byte[] AcChromValues = AcValues(new byte[]
        {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71, 0x13, 0x22, 0x32, 0x81,
            0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0, 0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34,
            0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26, 0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a
        }, new byte[] { 0x43, 0x53, 0x63, 0x73 }, new byte[] { 0x82, 0x92, 0xa2, 0xb2, 0xc2, 0xd2, 0xe2, 0xf2 }, new byte[0]);

        /// <summary>The listed values, then runs x..x|0xa of 8 (from x3) or 9 (from x2) or 10 (from x1) values.</summary>
        static byte[] AcValues(byte[] head, byte[] runsFrom3, byte[] runsFrom2, byte[] runsFrom1)
        {
            MemoryStream m = new MemoryStream();
            m.Write(head, 0, head.Length);
            foreach (byte[] runs in new[] { runsFrom3, runsFrom2, runsFrom1 })
                foreach (byte start in runs)
                    for (int v = start; v <= (start & 0xf0) + 0x0a; v++) m.WriteByte((byte)v);
            return m.ToArray();
        }

        static readonly double[,] Cos = MakeCos();

        static double[,] MakeCos()
        {
            double[,] c = new double[8, 8];
            for (int u = 0; u < 8; u++)
                for (int x = 0; x < 8; x++)
                    c[u, x] = (u == 0 ? Math.Sqrt(0.5) : 1.0) * Math.Cos((2 * x + 1) * u * Math.PI / 16) / 2;
            return c;
        }

        sealed class Huffman
        {
            public readonly int[] Code = new int[256];
            public readonly int[] Size = new int[256];

            public Huffman(byte[] bits, byte[] values)
            {
                int code = 0, k = 0;
                for (int len = 1; len <= 16; len++)
                {
                    for (int i = 0; i < bits[len - 1]; i++, k++, code++)
                    {
                        Code[values[k]] = code;
                        Size[values[k]] = len;
                    }
                    code <<= 1;
                }
            }
        }

        sealed class BitWriter
        {
            readonly Stream output;
            int buffer, count;

            public BitWriter(Stream output) { this.output = output; }

            public void Write(int bits, int length)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    buffer = (buffer << 1) | ((bits >> i) & 1);
                    if (++count == 8) Emit();
                }
            }

            void Emit()
            {
                output.WriteByte((byte)buffer);
                if (buffer == 0xff) output.WriteByte(0);
                buffer = 0;
                count = 0;
            }

            public void Flush()
            {
                while (count != 0) Write(1, 1);
            }
        }

        static int[] Scale(int[] table, int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            int[] r = new int[64];
            for (int i = 0; i < 64; i++) r[i] = Math.Clamp((table[i] * scale + 50) / 100, 1, 255);
            return r;
        }

        /// <summary>Encodes pixels laid out bottom row first (Unity's order).</summary>
        public static byte[] Encode(Color32[] pixels, int width, int height, int quality)
        {
            int[][] quant = { Scale(LumQuant, quality), Scale(ChromQuant, quality) };
            Huffman[] dc = { new Huffman(DcLumBits, DcValues), new Huffman(DcChromBits, DcValues) };
            Huffman[] ac = { new Huffman(AcLumBits, AcLumValues), new Huffman(AcChromBits, AcChromValues) };

            MemoryStream m = new MemoryStream();
            m.Write(new byte[] { 0xff, 0xd8, 0xff, 0xe0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            m.Write(new byte[] { 0xff, 0xdb, 0, 132 });
            for (int t = 0; t < 2; t++)
            {
                m.WriteByte((byte)t);
                for (int k = 0; k < 64; k++) m.WriteByte((byte)quant[t][ZigZag[k]]);
            }
            m.Write(new byte[] { 0xff, 0xc0, 0, 17, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
            byte[][] tables = { DcLumBits, DcValues, AcLumBits, AcLumValues, DcChromBits, DcValues, AcChromBits, AcChromValues };
            int length = 2;
            for (int t = 0; t < 8; t += 2) length += 17 + tables[t + 1].Length;
            m.Write(new byte[] { 0xff, 0xc4, (byte)(length >> 8), (byte)length });
            byte[] classes = { 0x00, 0x10, 0x01, 0x11 };
            for (int t = 0; t < 4; t++)
            {
                m.WriteByte(classes[t]);
                m.Write(tables[t * 2]);
                m.Write(tables[t * 2 + 1]);
            }
            m.Write(new byte[] { 0xff, 0xda, 0, 12, 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

            BitWriter bits = new BitWriter(m);
            int[] previousDc = new int[3];
            double[] block = new double[64];
            double[] rows = new double[64];
            for (int by = 0; by < height; by += 8)
            {
                for (int bx = 0; bx < width; bx += 8)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        for (int y = 0; y < 8; y++)
                        {
                            int py = Math.Min(by + y, height - 1);
                            for (int x = 0; x < 8; x++)
                            {
                                Color32 p = pixels[(height - 1 - py) * width + Math.Min(bx + x, width - 1)];
                                double v = c == 0 ? 0.299 * p.r + 0.587 * p.g + 0.114 * p.b
                                    : c == 1 ? -0.168736 * p.r - 0.331264 * p.g + 0.5 * p.b + 128
                                    : 0.5 * p.r - 0.418688 * p.g - 0.081312 * p.b + 128;
                                block[y * 8 + x] = v - 128;
                            }
                        }
                        int t = c == 0 ? 0 : 1;
                        EncodeBlock(block, rows, quant[t], dc[t], ac[t], ref previousDc[c], bits);
                    }
                }
            }
            bits.Flush();
            m.Write(new byte[] { 0xff, 0xd9 });
            return m.ToArray();
        }

        static void EncodeBlock(double[] block, double[] rows, int[] quant, Huffman dc, Huffman ac, ref int previousDc, BitWriter bits)
        {
            int[] q = new int[64];
            bool flat = true;
            for (int i = 1; i < 64 && flat; i++) flat = block[i] == block[0];
            // 纯色块只有直流分量
            if (flat) q[0] = (int)Math.Round(block[0] * 8 / quant[0]);
            // 二维 DCT：先行后列
            for (int y = 0; y < 8 && !flat; y++)
                for (int u = 0; u < 8; u++)
                {
                    double s = 0;
                    for (int x = 0; x < 8; x++) s += Cos[u, x] * block[y * 8 + x];
                    rows[y * 8 + u] = s;
                }
            for (int v = 0; v < 8 && !flat; v++)
                for (int u = 0; u < 8; u++)
                {
                    double s = 0;
                    for (int y = 0; y < 8; y++) s += Cos[v, y] * rows[y * 8 + u];
                    q[v * 8 + u] = (int)Math.Round(s / quant[v * 8 + u]);
                }

            int diff = q[0] - previousDc;
            previousDc = q[0];
            int size = Category(diff);
            bits.Write(dc.Code[size], dc.Size[size]);
            if (size > 0) bits.Write(diff < 0 ? diff - 1 : diff, size);

            int run = 0;
            for (int k = 1; k < 64; k++)
            {
                int value = q[ZigZag[k]];
                if (value == 0)
                {
                    run++;
                    continue;
                }
                while (run > 15)
                {
                    bits.Write(ac.Code[0xf0], ac.Size[0xf0]);
                    run -= 16;
                }
                size = Category(value);
                int symbol = (run << 4) | size;
                bits.Write(ac.Code[symbol], ac.Size[symbol]);
                bits.Write(value < 0 ? value - 1 : value, size);
                run = 0;
            }
            if (run > 0) bits.Write(ac.Code[0], ac.Size[0]);
        }

        static int Category(int value)
        {
            value = Math.Abs(value);
            int n = 0;
            while (value > 0) { n++; value >>= 1; }
            return n;
        }
    }
}
