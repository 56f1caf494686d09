/*
 * Presents the outcome of a finished map-cell puzzle and its optional reward. Awake resolves every
 * widget by path once. OnEnable subscribes onWin_Lose to WIN_LOSE and OnDisable removes it, so a
 * result is only handled while the panel is enabled. onWin_Lose resets the view, sends the game
 * log with puzzlecooperateSaveOrUpdateGameLog, and from the reply's cellInfo either compares the
 * player's time with the record holder's or shows a first-clear summary. The same reply can reveal
 * the Box button, whose ad flow ends in onADClose, which claims the reward for the cellId kept
 * from the last result.
 */
using System.Collections.Generic;
using System.Data;
using DG.Tweening;
using LitJson;
using Soduko.Sql;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleGameResultsPanel : BaseUI
{
    /// <summary>
    /// Win and Lose each hold four images read by child index in Awake, with children 0 to 3
    /// feeding the L, R, Cup and Name fields, so reordering those children changes which image each
    /// field drives.
    /// </summary>
    Transform Win;
    Image WinL, WinR, WinCup, WinName;
    Transform Lose;
    Image LoseL, LoseR, LoseCup, LoseName;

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
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        Win = UnityHelper.Find(gameObject.transform, "Win");
        WinL = Win.GetChild(0).GetComponent<Image>();
        WinR = Win.GetChild(1).GetComponent<Image>();
        WinCup = Win.GetChild(2).GetComponent<Image>();
        WinName = Win.GetChild(3).GetComponent<Image>();
        Lose = UnityHelper.Find(gameObject.transform, "Lose");
        LoseL = Lose.GetChild(0).GetComponent<Image>();
        LoseR = Lose.GetChild(1).GetComponent<Image>();
        LoseCup = Lose.GetChild(2).GetComponent<Image>();
        LoseName = Lose.GetChild(3).GetComponent<Image>();

        // Started once here and never stopped: the Lose name image swings to 10 degrees about z
        // over 1 second and back (Yoyo with -1 loops), so it keeps rocking whenever the Lose group
        // is shown.
        LoseName.transform.DORotate(new Vector3(0, 0, 10), 1f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);

        MyHead = UnityHelper.Find(gameObject.transform, "AllKuang/MyKuang/head").GetComponent<Image>();
        MyTime = UnityHelper.Find(gameObject.transform, "AllKuang/MyKuang/time").GetComponent<Text>();
        WinLoseTips = UnityHelper.Find(gameObject.transform, "AllKuang/MyKuang/WinLoseTips").GetComponent<Text>();
        BestHead = UnityHelper.Find(gameObject.transform, "AllKuang/PlayerKuang/head").GetComponent<Image>();
        BestName = UnityHelper.Find(gameObject.transform, "AllKuang/PlayerKuang/name").GetComponent<Text>();
        BestTime = UnityHelper.Find(gameObject.transform, "AllKuang/PlayerKuang/time").GetComponent<Text>();

        AllKuang = UnityHelper.Find(gameObject.transform, "AllKuang").gameObject;

        Production = UnityHelper.Find(gameObject.transform, "Production").gameObject;
        ProductionTime = UnityHelper.Find(gameObject.transform, "Production/Time/Date").GetComponent<Text>();
        ProductionD = UnityHelper.Find(gameObject.transform, "Production/Difficulty/Date").GetComponent<Text>();

        Box = UnityHelper.Find(gameObject.transform, "Box").GetComponent<Button>();
        // The reward box has three paths: the Windows editor grants it at once, the Shanhu path on
        // non-iPhone platforms hands off to Java, and every other case plays an ad through
        // ADManager.
        Box.onClick.AddListener(()=>
        {
            // In the editor no ad plays; onADClose runs straight away so the claim request can be
            // exercised.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
            }
            else
            {
                // Calls the Java method onAD on the current Unity activity with this GameObject's
                // name and 0; this branch itself never calls onADClose or onADFailed.
                if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    AndroidJavaClass currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = currentActivity.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("onAD", new object[] { name, 0 });
                }
                else
                {
                    // The callback's flag picks the outcome: true claims the reward through
                    // onADClose, false only shows the failure tip.
                    ADManager.Instance.Play((bool succ) =>
                    {
                        if(succ)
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
        CloseBtn = UnityHelper.Find(gameObject.transform, "CloseBtn").GetComponent<Button>();
        // Shows Puzzle_Panel with Main_Panel as the page it came from, then broadcasts
        // ON_PUZZLE_UPDATE with the target page and this panel's name, the same page and origin
        // pair that War_Panel's ON_WAR_UPDATE handler checks.
        CloseBtn.onClick.AddListener(() =>
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "PuzzleGameResultsPanel");
        });
    }
    /// <summary>
    /// Claims the box reward for cellId. The request is sent and LoadAD is called right after it,
    /// before the reply arrives, so the next ad starts loading whether or not the claim succeeds.
    /// </summary>
    void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");

        Dictionary<string, object> par = new Dictionary<string, object>();
        par.Add("cellId", cellId);
        War_Service.puzzlecooperateReceiveCellReward(this, par, (object obj) =>
        {
            if (CommonUtil.getStatus(obj) == "success")
            {
                // Hidden only on a success status, so a failed claim leaves the box tappable for
                // another try.
                Box.gameObject.SetActive(false);
                //dropType：待领取奖励类型 。1是钻石。2是行动力。3是星币。4是VIP
                //dropValue：奖励数量
                JsonData jd = (JsonData)obj;
                Debug.Log("-------------" + jd.ToJson());
                if (CommonUtil.hasKey(jd, "dropType"))
                {
                    // dropValue is shown as text for types 1 to 3; type 4 has a fixed message, and
                    // any other type or a missing dropType shows nothing.
                    switch (int.Parse(((JsonData)(jd["dropType"])).ToString()))
                    {
                        case 1:
                            UIManager.instance.ShowTips("获得" + ((JsonData)(jd["dropValue"])).ToString() + "钻石");
                            break;
                        case 2:
                            UIManager.instance.ShowTips("获得" + ((JsonData)(jd["dropValue"])).ToString() + "行动力");
                            break;
                        case 3:
                            UIManager.instance.ShowTips("获得" + ((JsonData)(jd["dropValue"])).ToString() + "星币");
                            break;
                        case 4:
                            UIManager.instance.ShowTips("获得VIP券，请前往卡包查收");
                            break;
                    }
                }
            }
        });
        ADManager.Instance.LoadAD();
    }
    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }
    /// <summary>
    /// Only logs and shows a tip; the box stays visible, so the player can try the ad again.
    /// </summary>
    void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
        Debuger.Log("rewardVideoAd error");
    }
    /// <summary>
    /// Hides the ad banner while results are shown: through the Java hideBanner call when the
    /// Shanhu banner is in use on Android, otherwise through ADManager.DisposeBanner.
    /// </summary>
    void OnEnable()
    {
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = currentActivity.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner", new object[0]);
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        // Subscribed here and removed in OnDisable, so the WIN_LOSE broadcast must come after this
        // panel has been enabled or the result is missed. LoadAD then preloads an ad for the
        // reward box.
        EventCenter.AddListener<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, onWin_Lose);
        ADManager.Instance.LoadAD();
    }
    void OnDisable()
    {
        EventCenter.RemoveListener<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, onWin_Lose);
    }
    /// <summary>
    /// Each call starts from a neutral view: Box hidden, both heads on the default sprite, times
    /// and name as dashes, and both info groups hidden until the server reply picks one. Time is in
    /// seconds, shown later as mm:ss.
    /// </summary>
    void onWin_Lose(bool isWin, int Time, Dictionary<string, object> send, string Name, AnswerType type)
    {
        //dropType：待领取奖励类型 。1是钻石。2是行动力。3是星币。4是VIP
        Box.gameObject.SetActive(false);
        MyHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
        BestHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
        MyTime.text = "--:--";
        BestName.text = "----";
        BestTime.text = "--:--";
        // cellId persists in the field, so a later box tap claims for the cell of the most recent
        // result; a result without cellId keeps the previous value.
        if (send.ContainsKey("cellId"))
        {
            cellId = send["cellId"].ToString();
            Debug.Log(cellId);
        }
        // Both the sent time and the local Time are raised to at least 1, e.g. 0 becomes 1 and is
        // shown as 00:01. The send value is cast to int, so it has to be boxed as an int.
        if (send.ContainsKey("time") && (int)send["time"] <= 0)
        {
            send["time"] = 1;
        }
        if (Time <= 0)
        {
            Time = 1;
        }
        AllKuang.SetActive(false);
        Production.gameObject.SetActive(false);
        War_Service.puzzlecooperateSaveOrUpdateGameLog(this, send, (object obj) =>
        {
            if (CommonUtil.getStatus(obj) == "success")
            {
                JsonData jd = (JsonData)obj;
                Debug.Log(jd.ToJson());
                // A nonzero cellInfo.dropType means a reward is waiting, so the box is offered; 0
                // or a missing key keeps it hidden.
                if (CommonUtil.hasKey(jd["cellInfo"], "dropType") && int.Parse(((JsonData)(jd["cellInfo"]["dropType"])).ToString()) != 0)
                {
                    //是否在服务端领奖，奖励类型
                    Box.gameObject.SetActive(true);
                }
                // cellInfo.userId marks a cell that already has a record holder, whose winnerTime
                // is the time to beat. Without it the else branch treats the result as a first
                // clear.
                if (CommonUtil.hasKey(jd["cellInfo"], "userId"))
                {
                    AllKuang.SetActive(true);
                    Production.gameObject.SetActive(false);
                    int BestRecordTime = int.Parse(((JsonData)jd["cellInfo"]["winnerTime"]).ToString());
                    // Only a strictly lower time wins: Time 95 against winnerTime 100 wins, while
                    // an equal 100 counts as a loss.
                    if (Time < BestRecordTime)
                    {
                        MusicManager.instance.playEffect("win");
                        Lose.gameObject.SetActive(false);
                        Win.gameObject.SetActive(true);
                        WinL.fillAmount = 0;
                        WinR.fillAmount = 0;
                        WinCup.transform.localScale = new Vector3(1, 0, 1);
                        WinName.gameObject.SetActive(false);
                        // Win animation, about 2.5 seconds: the cup grows from flat (y scale 0) to
                        // full in 1s with a bounce, then the name appears at 3x and shrinks to 1x
                        // in 0.5s, then both bars fill from 0 to 1 over 1s. The start values set
                        // just above make every replay begin from the same state.
                        WinCup.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InOutBounce).OnComplete(() =>
                        {
                            WinName.gameObject.SetActive(true);
                            WinName.transform.localScale = new Vector3(3, 3, 3);
                            WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                            {
                                WinL.DOFillAmount(1, 1f);
                                WinR.DOFillAmount(1, 1f);
                            });
                        });
                        WinLoseTips.text = "你成功占领了" + ((JsonData)jd["cellInfo"]["name"]).ToString() + "领地，继续加油，做数独王者！";
                    }
                    else
                    {
                        MusicManager.instance.playEffect("lose");
                        Lose.gameObject.SetActive(true);
                        Win.gameObject.SetActive(false);
                        WinLoseTips.text = "虽败犹荣，继续加油，占领更多地盘！";
                    }
                    // The holder's head keeps the placeholder set earlier unless the reply has
                    // iconPath.
                    if (CommonUtil.hasKey(jd["cellInfo"], "iconPath"))
                    {
                        //设置对方头像
                        BestHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", ((JsonData)jd["cellInfo"]["iconPath"]).ToString());
                    }
                    BestName.text = ((JsonData)jd["cellInfo"]["name"]).ToString();
                    // mm:ss with two-digit padding: 754 seconds gives 12:34. Minutes are not
                    // capped, so 6000 seconds gives 100:00.
                    BestTime.text = (BestRecordTime / 60).ToString().PadLeft(2, '0') + ":" + (BestRecordTime % 60).ToString().PadLeft(2, '0');
                    // The player's own head comes from the local SQLite database: only the first
                    // row of the user table is read, and its userInfo JSON supplies iconPath.
                    bool Openflag = DBManager.Instance.OpenSQLite("sqlite4unity");
                    JsonData user_info = null;
                    if (Openflag)
                    {
                        IDataReader read = DBManager.Instance.ReadFullTable("user");
                        if (read != null)
                        {
                            // Every path through the body ends in break, so at most one row is
                            // read; an empty userInfo or a JSON without iconPath leaves the
                            // default head.
                            while (read.Read())
                            {
                                string info_data = read.GetString(read.GetOrdinal("userInfo"));
                                if (string.IsNullOrEmpty(info_data))
                                    break;
                                user_info = JsonMapper.ToObject(info_data);
                                if (!CommonUtil.hasKey(user_info, "iconPath"))
                                {
                                    break;
                                }
                                MyHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", ((JsonData)user_info["iconPath"]).ToString());
                                break;
                            }
                        }
                        // The connection is closed inside the Openflag branch, after the reader
                        // has been used.
                        DBManager.Instance.CloseConnection();
                    }
                    MyTime.text = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');
                }
                else
                {
                    // First clear: Production replaces the comparison box and the same win
                    // animation plays.
                    Production.gameObject.SetActive(true);
                    MusicManager.instance.playEffect("win");
                    Lose.gameObject.SetActive(false);
                    Win.gameObject.SetActive(true);
                    WinL.fillAmount = 0;
                    WinR.fillAmount = 0;
                    WinCup.transform.localScale = new Vector3(1, 0, 1);
                    WinName.gameObject.SetActive(false);
                    WinCup.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InOutBounce).OnComplete(() =>
                    {
                        WinName.gameObject.SetActive(true);
                        WinName.transform.localScale = new Vector3(3, 3, 3);
                        WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                        {
                            WinL.DOFillAmount(1, 1f);
                            WinR.DOFillAmount(1, 1f);
                        });
                    });
                    // DifficultyName is indexed by level minus one, so level 1 reads entry 0; the
                    // level comes from the record_Answer slot for this puzzle type.
                    ProductionD.text = Global_Data.Instance.DifficultyName[Global_Data.Instance.record_Answer[(int)type].level - 1];
                    ProductionTime.text = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');
                }
            }
        });
    }

    /// <summary>
    /// Empty until a result with cellId arrives; a box tap before that sends an empty cellId.
    /// </summary>
    string cellId = "";
    private void Update()
    {

    }
}
