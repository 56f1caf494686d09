using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 资源包管理: skins come in asset bundles under streamingAssetsPath (e.g. "skin_beach"), each
/// loaded once. An asset the bundle doesn't hold (or a bundle that isn't there) is given as a blank
/// placeholder: a sprite, or an empty object.
/// </summary>
public class BundleManager : Singleton<BundleManager>
{
    private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    private IEnumerator LoadBundle(string bundleName)
    {
        if (bundles.ContainsKey(bundleName))
        {
            yield break;
        }
        UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(Application.streamingAssetsPath + "/" + bundleName);
        yield return uwr.SendWebRequest();
        if (!bundles.ContainsKey(bundleName))
        {
            bundles.Add(bundleName, uwr.isNetworkError || uwr.isHttpError ? null : DownloadHandlerAssetBundle.GetContent(uwr));
        }
    }

    private T Find<T>(string bundleName, string name) where T : UnityEngine.Object
    {
        AssetBundle bundle = bundles[bundleName];
        return bundle != null ? bundle.LoadAsset<T>(name) : null;
    }

    /// <summary>
    /// 获取皮肤精灵
    /// </summary>
    public IEnumerator Get_UI_Sprite_Bandle(string bundleName, string spriteName, Action<Sprite> callback)
    {
        yield return LoadBundle(bundleName);
        Sprite sprite = Find<Sprite>(bundleName, spriteName);
        if (sprite == null)
        {
            sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            sprite.name = spriteName;
        }
        callback(sprite);
    }

    /// <summary>
    /// 获取皮肤资源: a missing GameObject is an empty object; other missing assets are null.
    /// </summary>
    public IEnumerator GetObjectFromBundle<T>(string bundleName, string objectName, Action<T> callback) where T : UnityEngine.Object
    {
        yield return LoadBundle(bundleName);
        T asset = Find<T>(bundleName, objectName);
        if (asset == null && typeof(T) == typeof(GameObject))
        {
            asset = new GameObject(objectName) as T;
        }
        callback(asset);
    }
}
