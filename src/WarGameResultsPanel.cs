/*
 * Shows the outcome of a map-battle round and lets the player claim a cell reward by watching an
 * ad. Awake caches child widgets by path and child index, and it wires the Box and Close buttons.
 * OnEnable hides the banner, subscribes onWin_Lose to WIN_LOSE and preloads an ad; OnDisable
 * unsubscribes. onWin_Lose resets the widgets, stores cellId and posts the round through
 * War_Service.saveOrUpdateGameLog, then builds the view from the reply's cellInfo. That stored
 * cellId is what onADClose later sends to War_Service.receiveCellReward once an ad ends.
 */
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Soduko.Tool;
using LitJson;
using Soduko.Sql;
using UIFrameWork;

public class WarGameResultsPanel : UIFrameWork.BaseUI
{
    /// <summary>
    /// Win and Lose are sibling groups; once a result arrives, one of them is active and the other
    /// hidden.
    /// </summary>
    Transform Win;
    Image WinL;
    Image WinR;
    Image WinCup;
    Image WinName;

    Transform Lose;
    Image LoseL;
    Image LoseR;
    Image LoseCup;
    Image LoseName;


    GameObject AllKuang;
    Image MyHead;
    Text MyTime;
    Text WinLoseTips;

    Image BestHead;
    Text BestName;
    Text BestTime;


    GameObject Production;
    Text ProductionTime;
    Text ProductionD;

    Button Box;
    Button CloseBtn;
    /// <summary>
    /// Runs before OnEnable, so every cached reference exists before the WIN_LOSE listener can call
    /// onWin_Lose.
    /// </summary>
    void Awake()
    {
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        Win = UnityHelper.Find(this.gameObject.transform, "Win");
        // Binding is by child index: 0 and 1 are the images whose fillAmount animates, 2 is the
        // cup and 3 the name, so reordering children under Win or Lose binds the wrong images.
        WinL = Win.GetChild(0).GetComponent<Image>();
        WinR = Win.GetChild(1).GetComponent<Image>();
        WinCup = Win.GetChild(2).GetComponent<Image>();
        WinName = Win.GetChild(3).GetComponent<Image>();


        Lose = UnityHelper.Find(this.gameObject.transform, "Lose");
        LoseL = Lose.GetChild(0).GetComponent<Image>();
        LoseR = Lose.GetChild(1).GetComponent<Image>();
        LoseCup = Lose.GetChild(2).GetComponent<Image>();
        LoseName = Lose.GetChild(3).GetComponent<Image>();
        // Started once here, not per result: the lose name swings to 10 degrees on z over 1 s and
        // back, looping forever (-1 loops, Yoyo).
        LoseName.transform.DORotate(new Vector3(0, 0, 10), 1f).SetEase(Ease.InOutQuad).SetLoops(-1,LoopType.Yoyo);


        MyHead = UnityHelper.Find(this.gameObject.transform, "AllKuang/MyKuang/head").GetComponent<Image>();
        MyTime = UnityHelper.Find(this.gameObject.transform, "AllKuang/MyKuang/time").GetComponent<Text>();
        WinLoseTips = UnityHelper.Find(this.gameObject.transform, "AllKuang/MyKuang/WinLoseTips").GetComponent<Text>();
        BestHead = UnityHelper.Find(this.gameObject.transform, "AllKuang/PlayerKuang/head").GetComponent<Image>();
        BestName = UnityHelper.Find(this.gameObject.transform, "AllKuang/PlayerKuang/name").GetComponent<Text>();
        BestTime = UnityHelper.Find(this.gameObject.transform, "AllKuang/PlayerKuang/time").GetComponent<Text>();


        AllKuang = UnityHelper.Find(this.gameObject.transform, "AllKuang").gameObject;
        Production = UnityHelper.Find(this.gameObject.transform, "Production").gameObject;
        ProductionTime = UnityHelper.Find(this.gameObject.transform, "Production/Time/Date").GetComponent<Text>();
        ProductionD = UnityHelper.Find(this.gameObject.transform, "Production/Difficulty/Date").GetComponent<Text>();
        Box = UnityHelper.Find(this.gameObject.transform, "Box").GetComponent<Button>();
        // In the Windows editor the ad is skipped and the reward is claimed at once; otherwise
        // either the Android activity or ADManager plays it.
        Box.onClick.AddListener(() =>
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
            }
            else
            {
                // This branch is taken only off iPhone when isShanhu is set; it calls the
                // activity's onAD with this GameObject's name and 0, and nothing in this method
                // waits for a result.
                if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("onAD", this.name, 0);
                }
                else
                {
                    // A true result claims the reward through onADClose; false goes to onADFailed,
                    // which leaves the Box visible.
                    ADManager.Instance.Play((bool succ) =>
                    {
                        if (succ)
                        {
                            onADClose("");
                        }
                        else
                        {
                            onADFailed("");
                        }
                    });
                }
            }
        });
        CloseBtn = UnityHelper.Find(this.gameObject.transform, "CloseBtn").GetComponent<Button>();
        // Returns to War_Panel and broadcasts ON_WAR_UPDATE with both panel names so listeners can
        // refresh war data.
        CloseBtn.onClick.AddListener(() =>
        {        
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_WAR_UPDATE, "War_Panel", "WarGameResultsPanel");
        });
    }
    /// <summary>
    /// Set by onWin_Lose only when the event data has a cellId; otherwise it keeps the previous
    /// value, or the empty string before any.
    /// </summary>
    string cellId = "";
    void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("cellId", cellId);
        // Only cellId is sent. On success the Box is hidden so the same reward cannot be claimed
        // again from this view.
        War_Service.receiveCellReward(this, dict, (object obj) => {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Box.gameObject.SetActive(false);
                JsonData resultData = (JsonData)obj;
                Debug.Log("-------------" + resultData.ToJson());
                if (CommonUtil.hasKey(resultData, "dropType"))
                {
                    // dropType picks the tip: 1 to 3 show dropValue with a reward name, 4 shows a
                    // card-pack message; any other value shows no tip, though the Box is still
                    // hidden.
                    switch (int.Parse(resultData["dropType"].ToString()))
                    {
                        case 1:
                            UIManager.instance.ShowTips("获得" + resultData["dropValue"].ToString() + "钻石");
                            break;
                        case 2:
                            UIManager.instance.ShowTips("获得" + resultData["dropValue"].ToString() + "行动力");
                            break;
                        case 3:
                            UIManager.instance.ShowTips("获得" + resultData["dropValue"].ToString() + "星币");
                            break;
                        case 4:
                            UIManager.instance.ShowTips("获得VIP券，请前往卡包查收");
                            break;
                    }
                }
            }
        });



        // Called right after the request is issued, not inside its callback, so the next ad
        // preloads whatever the reply is.
        ADManager.Instance.LoadAD();
    }

    /// <summary>
    /// Only logs; it touches no panel state.
    /// </summary>
    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }
    /// <summary>
    /// Shows a tip and logs; cellId and the Box are left unchanged, so the player can press the Box
    /// again.
    /// </summary>
    void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
        Debuger.Log("rewardVideoAd error");

    }



    void OnEnable()
    {
        // On Android with isShanhuBanner the activity hides the banner; on any other case
        // ADManager disposes it.
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else {
            ADManager.Instance.DisposeBanner();
        }
        // Subscribed only while enabled, so a WIN_LOSE broadcast sent while the panel is inactive
        // never reaches it.
        EventCenter.AddListener<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, onWin_Lose);
        ADManager.Instance.LoadAD();
    }
    void OnDisable()
    {
        EventCenter.RemoveListener<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, onWin_Lose);
    }
    /// <summary>
    /// Time is the player's time in seconds as used by the mm:ss formatting below; send is posted
    /// as-is to the server after time clamping.
    /// </summary>
    void onWin_Lose(bool isWin, int Time,Dictionary<string,object> send,string Name,AnswerType type)
    {
        // Resets to placeholders first, so values from an earlier round never show while the
        // request is pending.
        Box.gameObject.SetActive(false);
        MyHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
        BestHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
        MyTime.text = "--:--";
        BestName.text = "----";
        BestTime.text = "--:--";
        if (send.ContainsKey("cellId"))
        {
            cellId = send["cellId"].ToString();
            Debug.Log(cellId);
        }
        // A non-positive time in the request becomes 1, e.g. 0 is sent as 1; the value must be a
        // boxed int or the cast throws.
        if (send.ContainsKey("time")&& (int)send["time"]<=0)
        {
            send["time"] = 1;
        }
        // Same clamp for the local value used in the comparison and display: -5 becomes 1.
        if (Time <= 0)
        {
            Time = 1;
        }
        // Both result views stay hidden until the server replies; on a failed status they stay
        // hidden.
        AllKuang.SetActive(false);
        Production.gameObject.SetActive(false);
        War_Service.saveOrUpdateGameLog(this, send, (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData resultData = (JsonData)obj;
                Debug.Log(resultData.ToJson());
                // The Box shows only when cellInfo has a dropType and it is not 0.
                if (CommonUtil.hasKey(resultData["cellInfo"], "dropType") && int.Parse(resultData["cellInfo"]["dropType"].ToString())!=0)
                {
                    Box.gameObject.SetActive(true);
                }
                // With a userId in cellInfo the player's time is compared with winnerTime; without
                // one, the win sequence always plays and the difficulty and time view shows.
                if (CommonUtil.hasKey(resultData["cellInfo"], "userId"))
                {
                    AllKuang.SetActive(true);
                    Production.gameObject.SetActive(false);
                    int OtherTime = int.Parse(resultData["cellInfo"]["winnerTime"].ToString());
                    // Strictly faster wins: Time 90 against winnerTime 90 takes the lose branch.
                    if (Time < OtherTime)
                    {
                        MusicManager.instance.playEffect("win");
                        Lose.gameObject.SetActive(false);
                        Win.gameObject.SetActive(true);
                        // Fills and scales are reset before animating so each result replays from
                        // the start.
                        WinL.fillAmount = 0;
                        WinR.fillAmount = 0;
                        WinCup.transform.localScale = new Vector3(1, 0, 1);
                        WinName.gameObject.SetActive(false);

                        // Chained: the cup grows from zero height over 1 s with an elastic ease,
                        // then the name shrinks from scale 3 to 1 over 0.5 s, then both side
                        // images fill over 1 s together.
                        WinCup.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic).OnComplete(() =>
                        {
                            WinName.gameObject.SetActive(true);
                            WinName.transform.localScale = new Vector3(3, 3, 3);
                            WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                            {
                                WinL.DOFillAmount(1, 1f);
                                WinR.DOFillAmount(1, 1f);
                            });
                        });
                        WinLoseTips.text = "你成功占领了" + resultData["cellInfo"]["name"].ToString() + "领地，继续加油，做数独王者！";
                    }
                    else
                    {
                        MusicManager.instance.playEffect("lose");
                        Lose.gameObject.SetActive(true);
                        Win.gameObject.SetActive(false);
                        WinLoseTips.text = "虽败犹荣，继续加油，占领更多地盘！";
                    }
                    if (CommonUtil.hasKey(resultData["cellInfo"], "iconPath"))
                    {
                        BestHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", resultData["cellInfo"]["iconPath"].ToString());
                    }
                    BestName.text = resultData["cellInfo"]["name"].ToString();
                    // Seconds to mm:ss: 125 gives "02:05"; PadLeft never truncates, so 6000 gives
                    // "100:00".
                    BestTime.text = (OtherTime / 60).ToString().PadLeft(2, '0') + ":" + (OtherTime % 60).ToString().PadLeft(2, '0');
                    // The player's own icon comes from the local SQLite user table, not from the
                    // server reply.
                    bool DataB = DBManager.Instance.OpenSQLite("sqlite4unity");
                    JsonData mysqlresultData = null;
                    if (DataB)
                    {
                        IDataReader reader = DBManager.Instance.ReadFullTable("user");
                        if (reader != null)
                        {
                            while (reader.Read())
                            {

                                string UserInfo = reader.GetString(reader.GetOrdinal("userInfo"));
                                if (!string.IsNullOrEmpty(UserInfo))
                                {
                                    mysqlresultData = JsonMapper.ToObject(UserInfo);
                                    if (CommonUtil.hasKey(mysqlresultData, "iconPath"))
                                    {
                                        MyHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", mysqlresultData["iconPath"].ToString());
                                    }
                                }
                                // Only the first row is read; the break runs whether or not
                                // userInfo was empty.
                                break;
                            }
                        }
                        // Closed only when the open succeeded; if it failed, MyHead keeps the
                        // default sprite.
                        DBManager.Instance.CloseConnection();

                    }

                    MyTime.text = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');
                }
                else
                {
                    Production.gameObject.SetActive(true);
                    MusicManager.instance.playEffect("win");
                    Lose.gameObject.SetActive(false);
                    Win.gameObject.SetActive(true);
                    WinL.fillAmount = 0;
                    WinR.fillAmount = 0;
                    WinCup.transform.localScale = new Vector3(1, 0, 1);
                    WinName.gameObject.SetActive(false);

                    WinCup.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic).OnComplete(() =>
                    {
                        WinName.gameObject.SetActive(true);
                        WinName.transform.localScale = new Vector3(3, 3, 3);
                        WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                        {
                            WinL.DOFillAmount(1, 1f);
                            WinR.DOFillAmount(1, 1f);
                        });
                    });
                    // level is 1-based: level 1 picks DifficultyName[0]; record_Answer is indexed
                    // by the AnswerType's int value.
                    ProductionD.text = Global_Data.Instance.DifficultyName[Global_Data.Instance.record_Answer[(int)type].level - 1];
                    ProductionTime.text  = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');
                }
            }
        });
    }


    void Update()
    {

    }
}
