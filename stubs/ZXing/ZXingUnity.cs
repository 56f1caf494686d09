// Stand-in for the Unity build of ZXing.Net: the NuGet package (ZXing.Net) does the coding and
// decoding, but its .NET build has no BarcodeWriter/BarcodeReader for Unity's Color32 pixels.
// These two small classes are that adapter: the writer renders a code to Color32[] laid out as
// Texture2D.SetPixels32 takes it (bottom row first), the reader is the generic reader.
using ZXing.Common;
using ZXing.Rendering;
using UnityEngine;

namespace ZXing
{
    /// <summary>Writes a barcode as Color32 pixels, bottom row first (Unity's pixel order).</summary>
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    /// <summary>Reads barcodes (the generic reader of the package).</summary>
    public class BarcodeReader : BarcodeReaderGeneric
    {
    }
}

namespace ZXing.Rendering
{
    /// <summary>Renders a bit matrix to Color32 pixels: set modules black, the rest white.</summary>
    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        public Color32 Foreground { get; set; } = new Color32(0, 0, 0, 255);
        public Color32 Background { get; set; } = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            Color32[] result = new Color32[matrix.Width * matrix.Height];
            // 矩阵第 0 行在上，Unity 像素第 0 行在下
            for (int y = 0; y < matrix.Height; y++)
            {
                int row = (matrix.Height - 1 - y) * matrix.Width;
                for (int x = 0; x < matrix.Width; x++)
                {
                    result[row + x] = matrix[x, y] ? Foreground : Background;
                }
            }
            return result;
        }
    }
}
