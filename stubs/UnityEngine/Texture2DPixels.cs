// Stand-in for the Unity engine: the pixels of a Texture2D, the screen read into one and its JPEG
// and PNG encodings, and the wrap mode and formats of textures. Nothing is drawn here, so the
// screen reads as opaque black.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public partial class Texture
    {
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed partial class Texture2D
    {
        Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>The pixels, bottom row first.</summary>
        Color32[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != width * height) pixels = new Color32[width * height];
                return pixels;
            }
        }

        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }

        public Color[] GetPixels() { return Array.ConvertAll(Pixels, c => (Color)c); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != width * height)
                throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than the size of the texture");
            Array.Copy(colors, Pixels, colors.Length);
        }

        /// <summary>Uploads to the GPU in Unity; nothing to do here.</summary>
        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        /// <summary>Reads a rectangle of the screen (nothing drawn: opaque black) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Color32[] p = Pixels;
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h && destY + y < height; y++)
                for (int x = 0; x < w && destX + x < width; x++)
                    p[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality) { return JpegEncoder.Encode(Pixels, width, height, quality); }

        public byte[] EncodeToPNG() { return PngEncoder.Encode(Pixels, width, height); }
    }
}
