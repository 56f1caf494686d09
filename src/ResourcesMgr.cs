/*
 * Loads Unity assets from Resources folders and from two asset bundles, caching results so repeat
 * requests skip loading. Static helpers keep one dictionary per kind of asset, keyed by full path.
 * The singleton instance keeps its own Hashtable, which fills only when the caller asks for
 * caching. GetInstance creates the instance on demand, and its Awake builds that Hashtable, so
 * instance loads should go through GetInstance. Bundle lookups return null until UIAb or MusicAb
 * is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class ResourcesMgr : MonoBehaviour
{
    /// <summary>
    /// Set only by GetInstance, and holds the one shared instance it creates.
    /// </summary>
    private static ResourcesMgr _Instance;
    Hashtable ht;

    public enum UILanguage
    {
        CHS,
        EN,
        JPN,
    }

    #region 路径
    private static string[] Language_Head = { "Chinese", "English", "Japanese" };
    //AnswerAnalyse等公用图集路径
    public const string Atlas_Answe = "UIAtlas/Answer";
    /// <summary>
    /// Several names here share one path, so different screens load the same atlas and share one
    /// cache entry.
    /// </summary>
    public const string Atlas_Analyse = "UIAtlas/Answer";
    public const string Atlas_Course = "UIAtlas/Answer";
    public const string Atlas_CourseExercises = "UIAtlas/Answer";
    public const string Atlas_Customs = "UIAtlas/Answer";
    public const string Atlas_Exercise = "UIAtlas/Answer";
    public const string Atlas_NormalSudoku = "UIAtlas/Answer";
    public const string Atlas_Sound = "UIAtlas/Answer";
    //Common新图集路径
    public const string Atlas_Common = "UIAtlas/Common";
    public const string Atlas_HomePage = "UIAtlas/Common";
    public const string Atlas_Login = "UIAtlas/Common";
    public const string Atlas_Setting = "UIAtlas/Common";
    public const string Atlas_Target = "UIAtlas/Common";
    public const string Atlas_Loading = "UIAtlas/Common";
    public const string Atlas_Share = "UIAtlas/Common";
    //DailyChallenge 每日挑战新图集路径
    public const string Atlas_DailyChallenges = "UIAtlas/DailyChallenges";
    public const string Atlas_TheTarget = "UIAtlas/DailyChallenges";
    public const string Atlas_SuperStore = "UIAtlas/DailyChallenges";
    //GameResults游戏结束新图集路径
    public const string Atlas_GameResults = "UIAtlas/GameResults";
    public const string Atlas_Language = "UIAtlas/GameResults";
    //Mine我的页新图集路径
    public const string Atlas_Badge = "UIAtlas/Mine";
    public const string Atlas_VIP = "UIAtlas/Mine";
    public const string Atlas_Mine = "UIAtlas/Mine";
    public const string Atlas_Shop = "UIAtlas/Mine";
    public const string Atlas_SpecialtySudoku = "UIAtlas/SpecialtySudoku";
    //有效期一小时挑战关卡图集
    public const string Atlas_HourChallengesg = "UIAtlas/DailyChallenges";
    public const string Atlas_CouresAdvertising = "UIAtlas/CouresAdvertising";
    public const string Atlas_HeightPhoto = "UIAtlas/HeightPhoto";
    public const string Atlas_Training = "UIAtlas/Training";
    //CommonAtlas 图集图片
    private static Dictionary<string, Object> Atlas_res = new Dictionary<string, Object>();
    //不在图集内的路径
    private static Dictionary<string, Object> CannotAtlas_res = new Dictionary<string, Object>();
    //预设路径
    static string build_prefabs = "";
    /// <summary>
    /// Because build_prefabs is empty, the name passed to Get_Prefab is used as the whole Resources
    /// path.
    /// </summary>
    private static Dictionary<string, Object> prefabs_res = new Dictionary<string, Object>();
    #endregion
    #region 获取图片

    public AssetBundle UIAb;
    public AssetBundle MusicAb;

    #region 获取预制体
    public static GameObject Get_Prefab(string name)
    {
        return load<GameObject>(prefabs_res, build_prefabs, name);
    }
    #endregion
    #region 获取精灵
    /// <summary>
    /// 获取UI精灵
    /// </summary>
    /// <param name="AtlasPathAndName">图集Path和图片名 如"UIAtlas/HomePage/newFrog_AtLeast"</param>
    /// <param name="spriteName">部件名称</param>
    /// <returns></returns>
    public static Sprite Get_UI_Sprite(string AtlasPathAndName,string spriteName) {
        // The atlas is cached by its path, but the sprite is fetched from it again on every call.
        SpriteAtlas SA = load<SpriteAtlas>(Atlas_res, "", AtlasPathAndName);
        return SA.GetSprite(spriteName);
    }
    /// <summary>
    /// 获取UI精灵，不在Atlas内的图片
    /// </summary>
    /// <param name="PathAndName">图片名 如"UIAtlas/HomePage/newFrog_AtLeast"</param>
    /// <returns></returns>
    public static Sprite Get_UI_NoAtlasSprite(string PathAndName) {
        return load<Sprite>(CannotAtlas_res, "", PathAndName);
    }
    #endregion
    public Sprite getSpriteByAb(string name) {
        if (UIAb == null)
        {
            return null;
        }
        // Bundle entries are looked up by name plus a .png extension, so "icon" becomes
        // "icon.png".
        return this.UIAb.LoadAsset<Sprite>(name + ".png");
    }
    public AudioClip getMusicByName(string name) {
        if (MusicAb == null)
        {
            return null;
        }
        // Music clips are looked up by the name exactly as given, with no extension added.
        return this.MusicAb.LoadAsset<AudioClip>(name);
    }
    #endregion

    #region GetInstance() 单例模式
    public static ResourcesMgr GetInstance()
    {
        if (_Instance == null)
        {
            // AddComponent runs Awake at once on this active object, so ht exists before the
            // instance is returned.
            _Instance = new GameObject("_ResourceMgr").AddComponent<ResourcesMgr>();
        }

        return _Instance;
    }
    #endregion

    private void Awake()
    {
        ht = new Hashtable();
    }

    #region LoadResource() 同步加载Resources文件夹下资源
    public T LoadResource<T>(string path, bool isCatch) where T : UnityEngine.Object
    {
        // A cached hit is cast with as, so asking for a different type under the same path yields
        // null rather than a fresh load.
        if (ht.Contains(path))
        {
            return ht[path] as T;
        }

        T t = Resources.Load<T>(path);

        if (t == null)
        {
            Debuger.LogError(this.GetType() + "/GetInstance()/TResource 提取的资源找不到，请检查。 path=" + path);
        }
        else
        {
            // An asset is stored only when it was found and isCatch is true, so otherwise each
            // call goes back to Resources.Load.
            if (isCatch)
            {
                ht.Add(path, t);
            }
        }

        return t;
    }
    #endregion

    #region LoadAsset() 同步加载Resources文件夹下资源并实例化
    public GameObject LoadAsset(string path, bool isCatch)
    {
        // This makes a new copy on each call, even when the prefab came from the cache.
        GameObject rsGameObject = GameObject.Instantiate(LoadResource<GameObject>(path, isCatch));
        if (rsGameObject == null)
        {
            Debuger.LogError(this.GetType() + "/LoadAsset()/克隆资源不成功，请检查。 path=" + path);
        }
        return rsGameObject;
    }
    #endregion
    #region 缓存方法 load
    private static T load<T>(Dictionary<string, Object> res_set, string path, string name) where T : Object
    {
        // The cache key is path plus name, so "" + "UIAtlas/Common" gives "UIAtlas/Common".
        name = path + name;
        if (res_set.ContainsKey(name))
        {
            return (T)res_set[name];
        }
        else
        {
            T o = Resources.Load<T>(name);
            // This uses Unity's object truth test, so a missing asset is not cached and is tried
            // again on the next request.
            if (o)
            {
                res_set.Add(name, o);
                return o;
            }
        }
        return null;
    }
    #endregion
}
