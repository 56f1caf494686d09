// Stand-in for the Unity engine: Resources, asset bundles and the asset types. The game's prefabs,
// sprites, sounds and bundles were never part of this code: a prefab path loads a blank
// GameObject named after the path's last part, a sprite or atlas is a blank placeholder, and an
// asset bundle file that isn't there fails as the calling code already handles.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public sealed partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }

        internal static Sprite Blank(string name)
        {
            return new Sprite { name = name, texture = new Texture2D(2, 2) { name = name }, rect = new Rect(0, 0, 2, 2) };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class Font : Object { }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Any path gives a new blank object for the types listed here, so `Resources.Load` never
        /// returns null for them in this stub, unlike Unity, which returns null when no asset
        /// exists at the path.
        /// </summary>
        static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object)) return Prefabs.Fill(path, new GameObject(last, true));
            if (type == typeof(Sprite)) return Sprite.Blank(last);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = last };
            if (type == typeof(U2D.SpriteAtlas)) return new U2D.SpriteAtlas { name = last };
            if (type == typeof(AudioClip)) return new AudioClip { name = last };
            if (type == typeof(Material)) return new Material { name = last };
            if (type == typeof(Font)) return new Font { name = last };
            if (typeof(Component).IsAssignableFrom(type)) return new GameObject(last, true).GetComponent(type);
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object o) && o) return o;
            o = Make(path, systemTypeInstance);
            if (o != null) loaded[key] = o;
            return o;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is finished before it is returned, unlike Unity, where the load
            // completes over later frames.
            ResourceRequest r = new ResourceRequest { asset = Load(path, type) };
            r.Finish();
            return r;
        }

        public static void UnloadUnusedAssets() { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    /// <summary>No asset bundle is built for this code: loading one reads the file, and a bundle holds no assets.</summary>
    public sealed class AssetBundle : Object
    {
        internal static AssetBundle FromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
        }

        public static AssetBundle LoadFromFile(string path) { return FromFile(path); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest { assetBundle = FromFile(path) };
            r.Finish();
            return r;
        }

        /// <summary>
        /// In this stub this always gives null, unlike Unity, which returns the named asset when
        /// the bundle holds it.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object { return null; }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

    public sealed partial class Camera : Behaviour
    {
        /// <summary>
        /// This returns any camera in the scene, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; }
        public float depth { get; set; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            // An unknown name makes and keeps a blank sprite, unlike Unity, which returns null for
            // a sprite the atlas lacks.
            if (!sprites.TryGetValue(name, out Sprite s)) sprites[name] = s = Sprite.Blank(name);
            return s;
        }
    }
}
