/*
 * Drives the loading screen. It may load a splash ad, starts two asset-bundle downloads from
 * streaming assets, asks UIManager to preload Answer_Panel and animates a progress bar. Update
 * moves the bar toward the music bundle's download progress. Once the bar reaches 100, it waits
 * until both downloads are done or flagged as failed and the preload is done, then sets
 * LoadingFinish and shows LoginUI. Awake also derives SceenC from the screen's shape against a
 * 1080x1920 layout.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UIFrameWork;

public class LoadingUI : BaseUI
{
    /// <summary>
    /// ReadData stores this bundle as ResourcesMgr.MusicAb, and ReadUIData stores the ui bundle as
    /// UIAb.
    /// </summary>
    string MusicPath = Application.streamingAssetsPath+"/coursetalk";
    string uiPath = Application.streamingAssetsPath + "/ui";
    private Image LiadingTiao;
    private Text LiadingText;

    AssetBundleCreateRequest LoadingMusicRequest;
    /// <summary>
    /// Stays 1 on a 1080x1920 screen. On a screen narrower than 9:16 it equals OQuerB divided by
    /// the aspect: 1080x2400 gives 0.5625/0.45 = 1.25. On a wider screen it is the width ratio over
    /// the height ratio: 1536x2048 gives 1.4222/1.0667, about 1.33.
    /// </summary>
    private float SceenC = 1;
    public void Awake()
    {
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        LiadingTiao = UnityHelper.Find(transform, "loading/loading_filled").GetComponent<Image>();
        LiadingText = UnityHelper.Find(transform, "loading/Num").GetComponent<Text>();


        float OQB = 0;
        float OQuerB = 0.5625f;

        float keepSceenB = (float)Screen.width / Screen.height;
        if (keepSceenB < OQuerB)
        {
            //按比例放大值
            OQB = OQuerB / keepSceenB;
        }

        if (OQB == 0)
        {
            float Width = Screen.width / 1080f;
            float Height = Screen.height / 1920f;
            SceenC = Width / Height;
        }
        else
        {
            float Width = Screen.width / 1080f;
            float Height = Screen.height / 1920f;
            SceenC = Height / Width;
        }
    }
    void Start()
    {
        // With index 5 the splash ad loads only when the LoadSplashAd preference is 1, and the
        // default of 0 keeps it off; any other index always loads it.
        if (AndroidPlatform.Instance.PlatformAD_Index == 5)//该广告平台由开关决定是否加载开屏广告
        {
            if (PlayerPrefs.GetInt("LoadSplashAd", 0) == 1)
            {
                ADManager.Instance.LoadSplashAd();
            }
        }
        else {
            ADManager.Instance.LoadSplashAd();
        }
        // StartCoroutine runs ReadData up to its first yield, so uwr is assigned before the first
        // Update reads its downloadProgress.
        StartCoroutine(ReadData(MusicPath));
        StartCoroutine(ReadUIData(uiPath));//加载UIbundle

        //加载不需要业务逻辑的UI
        UIManager.instance.BeforeLoadUI(new string[] { "Answer_Panel"});
    }

    public IEnumerator LoadFileAsync(string path)
    {
        // Loads the file at path with LoadFromFileAsync, keeps the request in LoadingMusicRequest
        // and yields until it completes.
        LoadingMusicRequest = AssetBundle.LoadFromFileAsync(path);
        yield return LoadingMusicRequest;
    }


    private bool noMusicFile;
    UnityWebRequest uwr;

    /// <summary>
    /// Mark: 异步加载Bundle文件
    /// </summary>
    /// <param name="path">加载具体 bundle 的 URL 路径.</param>
    /// <returns></returns>
    IEnumerator ReadData(string path)
    {
        // 下载内容(AB包)
        uwr = UnityWebRequestAssetBundle.GetAssetBundle(path);
        yield return uwr.SendWebRequest();
        // On failure MusicAb is left unset, and LoadError lets Update stop waiting on this request
        // and keep the bar rising.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            LoadError = true;
            Debuger.Log("没有资源" + uwr.error);
        }
        else if (uwr.isDone)
        {
                ResourcesMgr.GetInstance().MusicAb = DownloadHandlerAssetBundle.GetContent(uwr);
        }
    }

    UnityWebRequest uwr_ui;
    private bool LoadError;
    private bool LoadError_ui;


    /// <summary>
    /// Mark: 异步加载Bundle文件
    /// </summary>
    /// <param name="path">加载具体 bundle 的 URL 路径.</param>
    /// <returns></returns>
    IEnumerator ReadUIData(string path)
    {
        // 下载内容(AB包)
        uwr_ui = UnityWebRequestAssetBundle.GetAssetBundle(path);
        yield return uwr_ui.SendWebRequest();
        if (uwr_ui.isNetworkError || uwr_ui.isHttpError)
        {
            LoadError = true;
            Debuger.Log("没有资源" + uwr_ui.error);
        }
        else if (uwr_ui.isDone)
        {
            ResourcesMgr.GetInstance().UIAb = DownloadHandlerAssetBundle.GetContent(uwr_ui);
        }
    }
    private float curProgressValue;

    void Update()
    {
        // From here on the bar is no longer redrawn; this branch only waits for the conditions
        // below.
        if(curProgressValue>=100) //加载进度满之后
        {
            //背景资源加载完成
            //UI资源加载完成
            //UI界面加载完成（比如init界面，主页界面）
            if ((uwr != null && uwr.isDone || LoadError) && (uwr_ui != null && uwr_ui.isDone || LoadError_ui)
                && UIManager.instance.BeforeLoadIsDone)
            {
                // A failed music download only adds a log line, and loading still finishes.
                if (LoadError)  {   Debuger.Log("资源获取失败，路径" + MusicPath);  }

                Global_Data.Instance.LoadingFinish = true;
                UIManager.instance.ShowUI("LoginUI");
            }
        }
        else
        {
            //资源加载完成
            if(LoadError || curProgressValue/100f < uwr.downloadProgress)
            {
                // The bar rises 200 points per second, so a full run takes at least 0.5 s. It only
                // rises while it is behind the music request or once that request has failed, so
                // at 40% downloaded it stops near 40.
                curProgressValue += 200f*Time.deltaTime;
            }
            // Clamps overshoot, e.g. 99 + 200 * 0.016 = 102.2 becomes 100, so the bar and the text
            // stop at 100%.
            if(curProgressValue>=100)
            {
                curProgressValue = 100;
            }
            LiadingTiao.fillAmount = curProgressValue/100f;
            LiadingText.text = (int)curProgressValue + "%";
        }
    }
}
