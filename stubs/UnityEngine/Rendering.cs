// Stand-in for the Unity engine: materials, line renderers and RectTransformUtility. Nothing is
// drawn; the values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader by name; none is compiled here.</summary>
    public sealed class Shader : Object
    {
        /// <summary>
        /// Always a new shader here, where Unity gives null for a name it does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Shader shader) { name = shader != null ? shader.name : ""; }

        /// <summary>The main colour (white until set).</summary>
        public Color color { get; set; } = Color.white;

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            color = source.color;
            foreach (KeyValuePair<string, Texture> kv in source.textures) textures[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.scales) scales[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.offsets) offsets[kv.Key] = kv.Value;
        }

        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }

    public sealed class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];

        public Material material { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i];
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>A point given in world space (the UI's), as a local point of the rect.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is ignored and the result is always true; Unity can give false when the point
            // misses the rect's plane.
            localPoint = rect == null ? screenPoint : (Vector2)rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
