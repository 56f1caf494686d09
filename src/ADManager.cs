using System;
using Soduko.Const;
using UnityEngine;

/// <summary>
/// 广告管理: asks the ad network of this store channel for its ads (banner, rewarded video,
/// splash) and keeps the banner's state for the play screens.
/// </summary>
public partial class ADManager
{
    private static readonly ADManager _instance = new ADManager();
    public static ADManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 渠道广告开关, set from the server's installation settings (AdType, BannerAdType).
    /// </summary>
    public bool isShanhu = false;
    public bool isShanhuBanner = false;
    /// <summary>
    /// 全屏视频广告: the channel plays full-screen videos instead of rewarded ones (installation
    /// VivoAd); with AddDownloadTask the channel's app-download ads are allowed.
    /// </summary>
    public bool isFullFull = false;
    public bool isAddDownloadTask = false;
    /// <summary>
    /// A banner has loaded and waits to be shown.
    /// </summary>
    public bool canShowBanner = false;
    /// <summary>
    /// A banner is on screen.
    /// </summary>
    public bool isShowing = false;
    /// <summary>
    /// 刷新计时: seconds the banner has been shown, and after how many it is refreshed.
    /// </summary>
    public float renderTime = 0;
    public float RePlayTime = 30;
    private int bannerHeight;

    /// <summary>
    /// 插屏计数: won games count toward a full-screen video, each by its level's weight
    /// (fullIndex_Add[level - 1]); at fullIndex_gameResults_Max one plays and the count starts
    /// again. Kept in PlayerPrefs (SaveFullADIndex).
    /// </summary>
    public int fullIndex_gameResults = PlayerPrefs.GetInt(Constant.KeyValueDB + KeyValuName.FullAdIndex, 0);
    public int[] fullIndex_Add = new int[] { 1, 1, 2, 2, 3, 3 };
    public int fullIndex_gameResults_Max = 6;
    /// <summary>
    /// 每日挑战插屏: 1 once today's daily challenge was started (its win then plays a video at
    /// once), 2 after that video, 0 none.
    /// </summary>
    public int fullIndex_DailyChallenge = 0;

    /// <summary>
    /// 保存插屏计数
    /// </summary>
    public void SaveFullADIndex()
    {
        PlayerPrefs.SetInt(Constant.KeyValueDB + KeyValuName.FullAdIndex, fullIndex_gameResults);
        PlayerPrefs.Save();
    }

    private string AppId
    {
        get { return AndroidPlatform.Instance.PlatformAD_Data[AndroidPlatform.Instance.PlatformAD_Index, 1]; }
    }

    private string Slot(int column)
    {
        return AndroidPlatform.Instance.PlatformAD_Data[AndroidPlatform.Instance.PlatformAD_Index, column];
    }

    /// <summary>
    /// 开屏广告: the channel's app id and splash slot come from AndroidPlatform.PlatformAD_Data.
    /// </summary>
    public void LoadSplashAd()
    {
        AdNetwork.LoadSplashAd(AppId, Slot(2));
    }

    /// <summary>
    /// 加载banner: height is the banner's height in the layout (0: the default).
    /// </summary>
    public void LoadExpressBannerAd(int height = 0)
    {
        bannerHeight = height;
        canShowBanner = AdNetwork.LoadBanner(AppId, Slot(3));
    }

    /// <summary>
    /// 显示banner: callback(0) when it shows, callback(1) when it closes.
    /// </summary>
    public void ShowExpressBannerAd(Action<int> callback)
    {
        isShowing = true;
        renderTime = 0;
        callback(0);
    }

    /// <summary>
    /// 刷新banner
    /// </summary>
    public void RePlayBanner()
    {
        LoadExpressBannerAd(bannerHeight);
    }

    public void DisposeBanner()
    {
        isShowing = false;
        canShowBanner = false;
    }

    /// <summary>
    /// 预加载激励视频
    /// </summary>
    public void LoadAD()
    {
        AdNetwork.LoadRewardedVideo(AppId, Slot(5));
    }

    /// <summary>
    /// 播放激励视频: callback(true) when it was watched to the end.
    /// </summary>
    public void Play(Action<bool> callback)
    {
        callback(AdNetwork.ShowRewardedVideo(AppId, Slot(5)));
    }

    /// <summary>
    /// 预加载全屏视频
    /// </summary>
    public void LoadExpressFullScreenVideoAd()
    {
        AdNetwork.LoadFullScreenVideo(AppId, Slot(6));
    }

    /// <summary>
    /// 播放全屏视频: callback(0) when it was watched to the end, callback(-1) when it failed.
    /// </summary>
    public void ShowExpressFullScreenVideoAd(Action<int> callback)
    {
        callback(AdNetwork.ShowFullScreenVideo(AppId, Slot(6)) ? 0 : -1);
    }

    /// <summary>
    /// 刘海屏: the iPhone X family's layout.
    /// </summary>
    public bool isIphoneX()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer && (float)Screen.height / Screen.width > 2f;
    }
}
