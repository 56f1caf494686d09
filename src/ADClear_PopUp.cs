using System;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 免广告提示: shown once a day before a game starts (Answer_Button, Answer_Select_Panel,
/// DailyChallenge_Panel open it, then send DESTROY_Banner with what to do next). Sure plays a
/// rewarded ad, which buys a banner-free period; Exit (or the back key) declines. Either way the
/// popup closes and the game goes on through the callback. Showing it keeps today's date in
/// PlayerPrefs "ADClear", so it waits for the next day.
/// </summary>
public class ADClear_PopUp : BaseUI
{
    public Button ExitBtn;
    public Button SureBtn;
    /// <summary>
    /// The caller's continuation from DESTROY_Banner: 1 after the ad, 0 declined.
    /// </summary>
    private Action<int> next;

    private void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        ExitBtn = transform.Find("WriteBG/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(() => { Close(0); });
        SureBtn = transform.Find("WriteBG/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onSure);
    }

    private void OnEnable()
    {
        next = null;
        PlayerPrefs.SetString("ADClear", DateTime.Now.ToString());
        PlayerPrefs.Save();
        EventCenter.AddListener<Action<int>>(eEventType.DESTROY_Banner, onNext);
        ADManager.Instance.LoadAD();
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<Action<int>>(eEventType.DESTROY_Banner, onNext);
    }

    private void onNext(Action<int> callback)
    {
        next = callback;
    }

    private void onSure()
    {
        ADManager.Instance.Play((bool succ) =>
        {
            if (succ)
            {
                Global_Data.Instance.SaveRemoveBannerTime();
                ADManager.Instance.DisposeBanner();
                UIManager.instance.ShowTips("成功去除底部广告" + (Global_Data.Instance.ShieldBannerAdsSeconds / 60) + "分钟");
                Close(1);
            }
            else
            {
                UIManager.instance.ShowTips("收到Failed回调");
            }
        });
    }

    private void Close(int what)
    {
        Action<int> callback = next;
        next = null;
        CloseUI();
        if (callback != null)
        {
            callback(what);
        }
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Close(0);
        }
    }
}
