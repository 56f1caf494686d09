// Stand-in for the Unity engine: TextAsset, a text file under Resources. No such asset ships with
// this code, so Resources.Load gives none and the callers take their other source.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }

        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
    }
}
