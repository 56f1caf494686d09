using UnityEngine;

/// <summary>
/// 广告管理: asks the ad network of this store channel for its ads.
/// </summary>
public class ADManager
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
    /// 开屏广告: the channel's app id and splash slot come from AndroidPlatform.PlatformAD_Data.
    /// </summary>
    public void LoadSplashAd()
    {
        int index = AndroidPlatform.Instance.PlatformAD_Index;
        string appId = AndroidPlatform.Instance.PlatformAD_Data[index, 1];
        string slotId = AndroidPlatform.Instance.PlatformAD_Data[index, 2];
        AdNetwork.LoadSplashAd(appId, slotId);
    }
}
