/*
 * Drives the daily targets panel: a rewarded-ad button with a server-enforced cooldown, and a
 * scrolling list of daily challenge rows. OnEnable preloads an ad and asks the server for the ad
 * state through getAdmobRewardDaily. That call sets lastNum, receive, lastTime and subTime, and
 * toggles the buttons and the loading overlay. A finished ad sets sendMessage, so Update calls
 * receiveAdmobRewardDailyOwn, and its success triggers another state refresh; the diamonds tip
 * appears only once both adWatched and rewardRecorded are set. Update runs UpdateTargetInfo
 * whenever Global_Data.Instance.UpdateTarget is raised, which builds or refreshes the
 * Target_Prefor rows from the award list.
 */
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

using Soduko.Service;
using Soduko.Tool;
using LitJson;
using Soduko.Controller;
using System;

public class Target : MonoBehaviour
{
    /// <summary>
    /// Ad views left today, taken from the server's lastNum. onWatchBtn refuses to start an ad at
    /// zero or below, and Update runs the countdown only while this is non-zero.
    /// </summary>
    private int lastNum;
    /// <summary>
    /// Server timestamp of the latest recorded reward. OnDisable does not reset it, so after a
    /// reopen the next response is compared against the last value seen.
    /// </summary>
    private long lastTime;
    /// <summary>
    /// Cooldown length between views, from the server. It is set to 0 when the response has no
    /// subTime, which turns off both the judgeTime check in getAdmobRewardDaily and the countdown
    /// in Update.
    /// </summary>
    private long subTime;
    /// <summary>
    /// Diamonds per view as reported by the server; Update puts this value into the tip text.
    /// </summary>
    private long receive;
    /// <summary>
    /// Rows built from the award list, kept so that later refreshes reuse them instead of
    /// instantiating new ones.
    /// </summary>
    private List<Target_Prefor> TP_list = new List<Target_Prefor>();
    /// <summary>
    /// Row icon names, picked by (dailyAwardId - 1) % 12; for example, an id of 3 gives index 2,
    /// "image_target_rocket".
    /// </summary>
    string[] sprtieName = { "image_target_login", "image_target_share", "image_target_rocket", "image_target_null", "image_target_tips", "image_target_hour", "image_target_hour", "image_target_hour", "image_target_hour", "image_target_hour", "image_target_dan", "image_target_null", "image_target_null" };

    //====================广告观看按钮+滚动窗口====================
    public Button watchBtn;
    public Button MainAdBtn;
    ScrollRect PageScrollView;
    GameObject normalPage;
    Text remainNum;//剩余观看次数
    Text residualTimesTxt2;//奖励档次文字
    Image loading;
    private string USERID = "";

    void Awake()
    {
        PageScrollView = transform.Find("PageScrollView").GetComponent<ScrollRect>();
        normalPage = PageScrollView.transform.Find("Viewport/NormalLoad").gameObject;
        WatchADImg= UnityHelper.Find(transform, "WatchADImg").gameObject;
        remainNum = UnityHelper.Find(transform, "WatchADImg/RemainNum").GetComponent<Text>();
        watchBtn = UnityHelper.Find(transform, "WatchADImg/WatchBtn").GetComponent<Button>();
        residualTimesTxt2 = UnityHelper.Find(transform, "WatchADImg/ResidualTimesTxt2").GetComponent<Text>();
        loading= UnityHelper.Find(transform, "Loading").GetComponent<Image>();
        watchBtn.onClick.AddListener(onWatchBtn);
    }
    public void onWatchBtn()
    {
        if (lastNum <= 0)
        {
            UIManager.instance.ShowTips("广告次数为0", 0, 0, 0, true);
            return;
        }
        TalkingdataManager.Instance.Event("Target_movie");

        // Three ad paths are tried in order. This first test (non-iPhone, PlatformAD_Index 5,
        // isFullFull) is the same one OnEnable uses to choose which ad type to preload, so the two
        // must stay in step.
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
            AndroidPlatform.Instance.PlatformAD_Index ==5 &&
            ADManager.Instance.isFullFull)
        {
            ADManager.Instance.ShowExpressFullScreenVideoAd(
            (int what) =>
            {
                // Callback code 0 means the video finished and -1 means it failed; any other code
                // changes nothing.
                if (what == 0)
                {
                // 展示视频完成
                if (!flag)
                    {
                        flag = true;
                        countdown = 0.0f;
                    }

                    // sendMessage makes the next Update claim the reward. adWatched lets the diamonds
                    // tip show once the server reports a new lastTime.
                    adWatched = true;
                    sendMessage = true;
                    watchBtnFlag = true;
                }
                else if (what == -1)
                {
                    // A failed view clears the flags and re-reads the server state, so the buttons
                    // come back as the cooldown allows.
                    adWatched = false;
                    watchBtnFlag = false;
                    getAdmobRewardDaily();
                }
            });
        }
        else if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // Asks the Android activity's onAD method to play the ad, passing this GameObject's
            // name and 0. This branch sets none of the reward flags, so nothing is claimed by this
            // method itself.
            AndroidJavaClass gameClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject mCurrentActivity = gameClass.GetStatic<AndroidJavaObject>("currentActivity");
            mCurrentActivity.Call("onAD", name, 0);
        }
        else
        {

            // Default path: succ true is handled as a closed, completed view, and false as a
            // failure.
            ADManager.Instance.Play((bool succ) =>
            {

                if (succ)
                    onADClose("");
                else
                    onADFailed("");
            });
        }
}
     /// <summary>
     /// Locks both buttons until the next getAdmobRewardDaily response re-enables them. It also
     /// queues the claim for Update through sendMessage and preloads the next ad right away.
     /// </summary>
     void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        watchBtn.interactable = false;
    MainAdBtn.interactable = false;
    adWatched = true;
        sendMessage = true;
        watchBtnFlag = true;
        ADManager.Instance.LoadAD();
    }

    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// Re-enables both buttons and clears adWatched, so a failed view shows no diamonds tip.
    /// </summary>
    void onADFailed(String transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调", 0, 0, 0, true);
        Debuger.Log("rewardVideoAd error");
        watchBtn.interactable = true;
    MainAdBtn.interactable = true;
    adWatched = false;
        watchBtnFlag = false;
        getAdmobRewardDaily();
    }

    void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }

    /// <summary>
    /// Preloads the ad type that onWatchBtn will use, refreshes the ad state, lays out the panel,
    /// and records guide step 5 once.
    /// </summary>
    public void OnEnable()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
                AndroidPlatform.Instance.PlatformAD_Index == 5 &&
                ADManager.Instance.isFullFull)
        {
            ADManager.Instance.LoadExpressFullScreenVideoAd();
        }
        else
        {
            ADManager.Instance.LoadAD();//加载广告
        }
    
        getAdmobRewardDaily();
        Debuger.Log(AndroidPlatform.Instance.PlatfromName);
        // When the platform name equals one specific value, the ad area is hidden and the list
        // moves up to -200. Otherwise the ad area shows, and the list starts at -450 so it sits
        // below it.
        if (AndroidPlatform.Instance.PlatformAD_Index==5 && !string.IsNullOrEmpty(AndroidPlatform.Instance.PlatfromName) && AndroidPlatform.Instance.PlatfromName.Contains(".") && AndroidPlatform.Instance.PlatfromName == "1.3.21")
        {
            WatchADImg.SetActive(false);
            PageScrollView.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
        }
        else
        {
            WatchADImg.SetActive(true);
            PageScrollView.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -450);
        }
    //==============新手指引：每日目标==============
    if(Global_Data.Instance.FinishGuide != 3)
        {
            if (!Global_Data.Instance.GuideType.Exists(delegate (int a)
              {
                  return a == 5;
              }))
            {
                TalkingdataManager.Instance.Event("新手引导_" + (Global_Data.Instance.FinishGuide == 1 ? "新手" : "老手") + "_每日目标");
                Dictionary<string, object> last = new Dictionary<string, object>();
                last.Add("type", 5);
                UserService.saveGuideSchedule(this, last, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {

                        JsonData data2 = (JsonData)obj;
                        Debuger.Log("---------------" + data2.ToJson());

                        // Checked again inside the callback because GuideType may have gained 5
                        // while the request was in flight; this way 5 is never added twice.
                        if (!Global_Data.Instance.GuideType.Exists(delegate (int a)
                        {
                            return a == 5;
                        }))
                        {
                            Global_Data.Instance.GuideType.Add(5);
                        }
                        Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                    }
                });
            }
        }
}

    /// <summary>
    /// Clears the transient ad flags, so a view or reward that was pending when the panel hid
    /// cannot show a diamonds tip later. lastNum, lastTime and subTime are kept.
    /// </summary>
    public void OnDisable()
    {
        flag = false;
        adWatched = false;
        rewardRecorded = false;
        receive = 0;
        countdown = 0.0f;
        watchBtnFlag = false;
        watchCountDown = 0.0f;
    }

    /// <summary>
    /// Claims the reward for a finished view. On success it re-reads the ad state, whose new
    /// lastTime sets rewardRecorded and lets Update show the tip. On failure it shows a tip for
    /// each known status, re-enables both buttons, clears adWatched so no diamonds tip appears, and
    /// refreshes the state.
    /// </summary>
    void receiveAdmobRewardDailyOwn()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("transaction_id", Guid.NewGuid().ToString());
        AnswerService.receiveAdmobRewardDailyOwn(this, null, (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Debuger.Log("receiveAdmobRewardDailyOwnd调用成功");
                getAdmobRewardDaily();
            }
            else
            {
                // A null response skips the tip but still falls through to re-enable the buttons
                // below.
                if (obj != null)
                {
                    JsonData data = (JsonData)obj;
                    String status = "";
                
                    if(CommonUtil.hasKey(data, "status"))
                    {
                        status = data["status"].ToString();
                    }
                    if (status.Equals("code_autherror"))
                    {
                        UIManager.instance.ShowTips("超过每日允许次数", 0, 0, 0, true);
                    }else if (status.Equals("no_time_over"))
                    {
                        UIManager.instance.ShowTips("还没过间距时间", 0, 0, 0, true);
                    }else if (status.Equals("amount_error"))
                    {
                        UIManager.instance.ShowTips("订单重复处理", 0, 0, 0, true);
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败", 0, 0, 0, true);
                    }
                }
                watchBtn.interactable = true;
                MainAdBtn.interactable = true;
                adWatched = false;
                getAdmobRewardDaily();
            }
        });
    }
    /// <summary>
    /// Fetches the ad state and applies each key that is present: lastNum sets the count labels,
    /// receive sets the reward text, a changed lastTime arms rewardRecorded, and subTime falls back
    /// to 0 when absent. The button state then follows from judgeTime.
    /// </summary>
    void getAdmobRewardDaily()
    {
        Debug.Log("lalalallalaal");
        GameController.Instance.getAdmobRewardDaily(this, (JsonData data) =>
        {
            if (data != null)
            {
                
                if (CommonUtil.hasKey(data, "lastNum"))
                {
                    lastNum = int.Parse(data["lastNum"].ToString());
                    remainNum.text = data["lastNum"].ToString();
                    // MainAdBtn's label at child 1, child 0 mirrors the same count as remainNum.
                    MainAdBtn.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = remainNum.text;
                }
                if (CommonUtil.hasKey(data, "receive"))
                {
                    receive = int.Parse(data["receive"].ToString());
                    residualTimesTxt2.text = data["receive"].ToString();
                }
                if (CommonUtil.hasKey(data, "lastTime"))
                {
                    Debuger.Log("a");
                    // A changed lastTime means the server recorded a new reward, so rewardRecorded
                    // arms the diamonds tip in Update.
                    if (lastTime != long.Parse(data["lastTime"].ToString()))
                    {
                        Debuger.Log("b");
                        lastTime = long.Parse(data["lastTime"].ToString());
                        flag = false;
                        countdown = 0.0f;
                        rewardRecorded = true;
                    }
                }
                if (CommonUtil.hasKey(data, "subTime"))
                {
                    subTime = long.Parse(data["subTime"].ToString());
                }
                else
                {
                    Debuger.Log("subTime00000000");
                    subTime = 0;
                }
                Debuger.Log("lastTime2:" + lastTime);
                Debuger.Log("subTime2:" + subTime);
                // With no lastTime or no subTime there is no cooldown, so both buttons are enabled
                // and the overlay is hidden.
                if (lastTime != 0 && subTime != 0)
                {
                    Debuger.Log("dddddddddddd");
                    // Cooldown still running: if views remain, the loading overlay and MainAdBtn's
                    // countdown label (child 0) appear, and MainAdBtn stays locked until Update
                    // sees the time run out. At lastNum 0 the buttons are left as they were.
                    if (!judgeTime())
                    {
                        Debuger.Log("ttttttttttttt");
                        if (lastNum != 0)
                        {
                            Debuger.Log("yyyyyyyyyyy");
                            loading.gameObject.SetActive(true);
                            watchBtn.interactable = true;
                            watchBtnFlag = false;
                            watchCountDown = 0.0f;
                            MainAdBtn.interactable = false;
                            MainAdBtn.transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        // Cooldown over: both buttons are enabled, and the overlay and countdown
                        // label are hidden.
                        Debuger.Log("aaaaaaaaaaaaa");
                        watchBtn.interactable = true;
                        loading.gameObject.SetActive(false);

                        MainAdBtn.interactable = true;
                        MainAdBtn.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }else
                {
                    Debuger.Log("bbbbbbbbb");
                    watchBtn.interactable = true;
                    loading.gameObject.SetActive(false);

                    MainAdBtn.interactable = true;
                    MainAdBtn.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        });
    }

    /// <summary>
    /// Returns true once the cooldown has passed, and a lastTime of 0 counts as never watched. With
    /// lastTime 1000 and subTime 500, a now of 1600 gives 600 &gt; 500 and so true; 1400 gives 400
    /// and false; exactly 1500 is still false.
    /// </summary>
    bool judgeTime()
    {
        Debuger.Log("lastTime:" + lastTime);
        Debuger.Log("subTime:" + subTime);
        long  newTime= CommonUtil.toTimestamp(DateTime.Now);
        if (lastTime == 0)
            return true;
        if (newTime - lastTime > subTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requests the awards listed in dailyAwardIds and fills the rows. The last argument to
    /// getDailyAward is true only while no rows exist yet. Clearing UpdateTarget first keeps Update
    /// from starting a second request for the same raise.
    /// </summary>
    public void UpdateTargetInfo()
    {
        Global_Data.Instance.UpdateTarget = false;
        Dictionary<string, object> last = new Dictionary<string, object>();
        last.Add("dailyAwardIds", "1,2,3,4,5,10,11");
        AnswerService.getDailyAward(this, last, (object obj) =>
        {
            if (CommonUtil.getStatus(obj) == "success")
            {
                if (normalPage != null)
                {
                    // The NormalLoad placeholder page is destroyed on the first successful
                    // response; on later calls the field already compares equal to null.
                    Destroy(normalPage);
                }

                JsonData data = (JsonData)obj;
                Debuger.Log(data.ToJson());
                int Size = data["award"].Count;


                // When there are fewer rows than awards, every row is destroyed and all Size rows
                // are rebuilt. Otherwise the first Size rows are updated in place, and any extra
                // rows are left unchanged.
                if (TP_list.Count < Size)
                {
                    for (int i = 0; i < TP_list.Count; i++)
                    {
                        Destroy(TP_list[i].gameObject);
                    }
                    TP_list.Clear();
                    for (int i = 0; i < Size; i++)
                    {
                        var go = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/DailyChallengeImg"), PageScrollView.content);
                        var prefor = go.AddComponent<Target_Prefor>();
                        prefor.transform.localScale = Vector3.one;
                        string dailyChallengeTittle = data["award"][i]["name"].ToString();
                        string tips = "";
                        // Progress is capped at the target: finsihNum 5 with rewardNumber 3 gives
                        // 3/3, finsihNum 1 gives 1/3, and no finsihNum gives 0/3. The result
                        // replaces each * in the name.
                        if (CommonUtil.hasKey(data["award"][i], "finsihNum"))
                        {
                            if (int.Parse(data["award"][i]["finsihNum"].ToString()) >= int.Parse(data["award"][i]["rewardNumber"].ToString()))
                            {
                                tips = "<color=#ff8e5e> " + data["award"][i]["rewardNumber"].ToString() + "/" + data["award"][i]["rewardNumber"].ToString() + " </color>";
                            }
                            else
                            {
                                tips = "<color=#ff8e5e> " + data["award"][i]["finsihNum"].ToString() + "/" + data["award"][i]["rewardNumber"].ToString() + " </color>";
                            }
                        }
                        else
                        {
                            tips = "<color=#ff8e5e> " + 0 + "/" + data["award"][i]["rewardNumber"].ToString() + " </color>";
                        }
                        string dailyChallengeTips = dailyChallengeTittle.Replace("*", tips);
                        prefor.TipsText.text = dailyChallengeTips;

                        // For VIP users the reward text gains a doubling note; the number itself
                        // is not changed here.
                        if (Global_Data.Instance.getUserisVIP())
                        {
                            prefor.Money.text = data["award"][i]["reward"].ToString() + "x2（会员翻倍）";
                        }
                        else
                        {
                            prefor.Money.text = data["award"][i]["reward"].ToString();
                        }

                        if (CommonUtil.hasKey(data["award"][i], "dailyAwardId"))
                        {
                            prefor.dailyAwardId = int.Parse(data["award"][i]["dailyAwardId"].ToString());
                            prefor.DailyLogo.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", sprtieName[(prefor.dailyAwardId - 1) % 12]);
                        }
                        // A receiveDate means the reward is already claimed, so the claimed image
                        // shows. finsih 1 means it can be claimed, so the button shows; otherwise
                        // neither is visible.
                        if (CommonUtil.hasKey(data["award"][i], "receiveDate"))
                        {
                            prefor.DailyChallengeStatusYilingqu.gameObject.SetActive(true);
                            prefor.DailyChallengeStatusButton.gameObject.SetActive(false);
                        }
                        else if (data["award"][i]["finsih"].ToString() == "1")
                        {
                            prefor.DailyChallengeStatusYilingqu.gameObject.SetActive(false);
                            prefor.DailyChallengeStatusButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            prefor.DailyChallengeStatusButton.gameObject.SetActive(true);
                            prefor.DailyChallengeStatusButton.gameObject.SetActive(false);
                            prefor.DailyChallengeStatusYilingqu.gameObject.SetActive(false);
                        }
                        TP_list.Add(prefor);
                    }
                }
                else
                {
                    for (int i = 0; i < Size; i++)
                    {
                        string dailyChallengeTittle = data["award"][i]["name"].ToString();
                        string tips = "";
                        if (CommonUtil.hasKey(data["award"][i], "finsihNum"))
                        {
                            if (int.Parse(data["award"][i]["finsihNum"].ToString()) >= int.Parse(data["award"][i]["rewardNumber"].ToString()))
                            {
                                tips = "<color=#ff8e5e> " + data["award"][i]["rewardNumber"].ToString() + "/" + data["award"][i]["rewardNumber"].ToString() + " </color>";
                            }
                            else
                            {
                                tips = "<color=#ff8e5e> " + data["award"][i]["finsihNum"].ToString() + "/" + data["award"][i]["rewardNumber"].ToString() + " </color>";
                            }
                        }
                        else
                        {
                            tips = "<color=#ff8e5e> " + 0 + "/" + data["award"][i]["rewardNumber"].ToString() + " </color>";
                        }
                        string dailyChallengeTips = dailyChallengeTittle.Replace("*", tips);
                        TP_list[i].TipsText.text = dailyChallengeTips;

                        if (Global_Data.Instance.getUserisVIP())
                        {
                            TP_list[i].Money.text = data["award"][i]["reward"].ToString() + "x2（会员翻倍）";
                        }
                        else
                        {
                            TP_list[i].Money.text = data["award"][i]["reward"].ToString();
                        }

                        if (CommonUtil.hasKey(data["award"][i], "dailyAwardId"))
                        {
                            TP_list[i].dailyAwardId = int.Parse(data["award"][i]["dailyAwardId"].ToString());
                            TP_list[i].DailyLogo.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", sprtieName[(TP_list[i].dailyAwardId - 1) % 12]);
                        }
                        if (CommonUtil.hasKey(data["award"][i], "receiveDate"))
                        {
                            TP_list[i].DailyChallengeStatusYilingqu.gameObject.SetActive(true);
                            TP_list[i].DailyChallengeStatusButton.gameObject.SetActive(false);
                        }
                        else if (data["award"][i]["finsih"].ToString() == "1")
                        {
                            TP_list[i].DailyChallengeStatusYilingqu.gameObject.SetActive(false);
                            TP_list[i].DailyChallengeStatusButton.gameObject.SetActive(true);
                        }
                        else
                        {
                            TP_list[i].DailyChallengeStatusButton.gameObject.SetActive(true);
                            TP_list[i].DailyChallengeStatusButton.gameObject.SetActive(false);
                            TP_list[i].DailyChallengeStatusYilingqu.gameObject.SetActive(false);
                        }
                    }
                }
                // Content height is 20 + 230 per row + 200, so 7 awards give 1830.
                PageScrollView.content.sizeDelta = new Vector2(0, 20 + 230 * Size + 200);
            }
            else
            {
                Debuger.Log("加载失败");
            }
        }, TP_list.Count == 0);
    }
//====================进行判断，倒计时====================

    private float countdown = 0, countdown3 = 0;
    /// <summary>
    /// rewardRecorded and adWatched together gate the diamonds tip. sendMessage is a one-shot
    /// request consumed by Update. watchBtnFlag records whether the last view finished. flag and
    /// countdown are reset together wherever a view ends or the panel hides.
    /// </summary>
    bool flag = false, rewardRecorded = false, adWatched = false, sendMessage = false, watchBtnFlag = false;
    GameObject WatchADImg;
    float watchCountDown = 0f;
    public GameObject redBall;

    /// <summary>
    /// Runs each frame: handles a raised UpdateTarget, updates the cooldown labels, sends a queued
    /// claim, and shows the diamonds tip.
    /// </summary>
    void Update()
    {

        if (Global_Data.Instance.UpdateTarget) {
            Global_Data.Instance.UpdateTarget = false;
            UpdateTargetInfo();
        }
        
        if (lastNum != 0 && subTime != 0)
        {
            long newTime = CommonUtil.toTimestamp(DateTime.Now);
            // Time left is subTime minus the elapsed time. For example, subTime 60000, lastTime
            // 1000000 and now 1030000 give 30000, and 30000 / 1000 = 30 is passed to toTimeMS. At
            // zero or below, the overlay is hidden and MainAdBtn unlocked; watchBtn is not touched
            // here.
            long lostTime = subTime - newTime+lastTime;
            if (lostTime > 0)
            {
                loading.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = CommonUtil.toTimeMS(lostTime/1000);
                MainAdBtn.transform.GetChild(0).GetComponent<Text>().text = CommonUtil.toTimeMS(lostTime / 1000);
              
            }
            else
            {
                loading.gameObject.SetActive(false);
                MainAdBtn.interactable = true;
                MainAdBtn.transform.GetChild(0).gameObject.SetActive(false);

            }
        }

        if (sendMessage)
        {
            // Cleared before the call so the claim is sent only once per finished view, even
            // though Update runs every frame.
            sendMessage = false;
            receiveAdmobRewardDailyOwn();
        }

        // The tip needs both a finished view (adWatched) and a new lastTime from the server
        // (rewardRecorded), in either order.
        if (adWatched && rewardRecorded)
        {
            adWatched = false;
            rewardRecorded = false;
            UIManager.instance.ShowTips("钻石+" + receive, 0, 0, 0, true);
        }
        
    }
}
