/*
 * Runs the play screen for a cage-style sudoku board. It connects the digit keypad, undo, erase,
 * pause, hint, ad and instant-win buttons to a Sudoku_Checkerboard_Killer component, and keeps the
 * error, time and hint counters in the shared Global_Data singleton. A round starts when an
 * EventCenter message reaches onGameInfo, onWarGameInfo or onPhotoGameInfo. These parse the puzzle
 * string, reset or resume the counters, and choose a skin and a banner layout. Each frame, Update
 * advances the timer and checks for a win or a loss, then sends the player to a results panel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using UnityEngine.EventSystems;
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using Soduko.Sql;

/// <summary>
/// A BaseUI screen. Awake sets the inherited currentUIType before any lookup, and the fields below
/// are filled in Awake by searching child paths under this transform.
/// </summary>
public class KillerPanel : BaseUI {
    #region 字段

    /// <summary>
    /// Skin index that ChangeSkin last applied. It is compared with Global_Data.Instance.SkinType
    /// so the skin is rebuilt only when the global value differs. It starts at 0, so a first round
    /// with global skin 0 keeps the scene's own look without calling ChangeSkin.
    /// </summary>
    private int SkinType;

    /// <summary>
    /// Freezes the timer in Update and makes the loss check and the Android back key return early.
    /// onPause toggles it, the three round-setup methods clear it, and the revive flow sets it
    /// while ResurgenceUI is shown.
    /// </summary>
    public bool isPause;//游戏是否暂停
    
    private Text TitleName;//头部题目显示的label

    /// <summary>
    /// Index i holds the keypad button for digit i + 1. Awake attaches the component to children
    /// named "Number_Button/1" through "Number_Button/9".
    /// </summary>
    private Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];    //创建数组接受 Input_Num_Button脚本，用于输入数字用的 
    
    private Sudoku_Checkerboard_Killer sudoku_Checkerboard;//创建 Sudoku_Checkerboard脚本对象

    private OnOff_Candidate onOff_Candidate;//创建 OnOff_Candidate脚本对象
    public Text Elapsed_Time;//显示计时间的label

    public Text Revocation_Tips;//撤销提示的label

    /// <summary>
    /// True while the "nothing left to undo" label is floating up. onRevocation will not start a
    /// second tween on the same label until the fade's OnComplete clears it.
    /// </summary>
    private bool ani_logic;
    public Text error_Text;
    public int tipsIndex;//AI使用次数
    public int haveTipsIndex;//AI剩余个数

    /// <summary>
    /// Guards the hint button's jump tween in onADClose, so two rewards arriving close together do
    /// not stack two jumps on the same transform.
    /// </summary>
    private bool jumpLock;//跳动的条件

    private Button AIButton;//AI按钮

    private Text TextTipsNum;//AI按钮显示的次数

    public Transform BG;//没钻石的弹窗
    public Text zuanshiNum;//用户拥有的钻石数

    /// <summary>
    /// Diamond balance parsed from the server reply in onAutoTips. It stays 0 until the first fetch
    /// succeeds, so a Buy press before then always takes the insufficient-balance branch.
    /// </summary>
    private int zuanshiIndex;

    public Button Moive;//激励广告按钮
    public Button Buy;//钻石按钮

    public GameObject vip;//VIP提示标识

    /// <summary>
    /// Title text of the current round. onGameInfo puts it back into TitleName when it is called
    /// with an empty suffix, which the restart path in onPausePage does. onClose compares it with
    /// "试玩" to choose where to return.
    /// </summary>
    private string RecordSuffix = "";
    /// <summary>
    /// Identifier handed in by onWarGameInfo. It is sent back as "cellId" in the result dictionary
    /// built by Update and by the instant-win button.
    /// </summary>
    private string cellId = "";
    /// <summary>
    /// Same role as cellId, but set by onPhotoGameInfo and used only while
    /// Global_Data.Instance.isWarGame_Puzzle is true.
    /// </summary>
    private string cellId_photo = "";

    private GameObject WriteBG;
    
    private Image Skin_BG;//背景皮肤
    private Transform Skin_Up;//顶部皮肤
    private Transform Skin_Down;//底部皮肤           
    private Transform Sudoku_Line;

    public Button oneKeyWin;

    /// <summary>
    /// Wall-clock time captured when the app goes to the background unpaused. OnApplicationPause
    /// subtracts it on resume to add the missed seconds to the timer.
    /// </summary>
    private DateTime PauseTime;

    /// <summary>
    /// Set while a hint purchase, a free hint or a diamond-balance request waits for its server
    /// callback. onAutoTips, the Buy button and the Android back key all do nothing while it is
    /// set, and each callback clears it whether the reply reports success or not.
    /// </summary>
    private bool autoTipsLock;

    /// <summary>
    /// Set by onADClose after a rewarded video grants a hint. The next successful free-hint
    /// callback in onAutoTips clears it instead of sending the "AI_free_" analytics event, so hints
    /// earned from a video are not counted as free.
    /// </summary>
    public bool isMovie;

    #endregion
    
    /// <summary>
    /// Runs once per instance, so every click listener is attached exactly once. The EventCenter
    /// subscriptions live in OnEnable and OnDisable instead, because they must follow the panel
    /// being shown and hidden.
    /// </summary>
    private void Awake () {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        //  找到9个为输入数字用的按钮(包括获取该按钮上的Text的值)
        for (int i = 0; i < 9; i++)
        {
            // AddComponent attaches a new Input_Num_Button at runtime. For example, the child
            // "Number_Button/4" gets Num = 4, and that number is later delivered to
            // onTouchNumButton through the NUM_BUTTON event.
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = (i + 1);
        }

        Elapsed_Time = UnityHelper.Find(gameObject.transform,"Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(gameObject.transform,"Revocation_Tips").GetComponent<Text>();
        sudoku_Checkerboard = UnityHelper.Find(gameObject.transform,"Sudoku_Checkerboard_Killer").gameObject.AddComponent<Sudoku_Checkerboard_Killer>();
        // The tenth child of Number_Button is the toggle between writing a final digit and writing
        // a candidate note. onTouchNumButton passes its isOn state to WriteGrid.
        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        // Click flips the mode first. Only then are the nine keypad dots switched to the new isOn
        // value and refreshed against the selected cell, so the dots always reflect the mode after
        // the click.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(()=> {
            onOff_Candidate.Click();
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });
        vip = UnityHelper.Find(transform, "Array_Button/Button_Hint/vip").gameObject;
        error_Text = UnityHelper.Find(gameObject.transform,"Error_Num").GetComponent<Text>();//错误数量
        TitleName = UnityHelper.Find(gameObject.transform,"Titel/Name").GetComponent<Text>();//标题
        RigisterBtnOnClick("Titel/return_Button",(e)=> {
            onClose();
        });
        RigisterBtnOnClick("Array_Button/Button_Revocation", (e) => {
            onRevocation();
        });
        RigisterBtnOnClick("Array_Button/Button_Erasure", (e) => {
            onErasure();
        });
        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();
        RigisterBtnOnClick("Pause_Btn", (e) => {
            onPause();
        });
        BG = UnityHelper.Find(transform, "BG");
        // Child 0 of the "no diamonds" popup acts as its close control. It only hides the popup
        // and does not touch autoTipsLock.
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        Moive.onClick.AddListener(()=> {
            // When isShanhu is set on a non-iPhone platform, the request goes to the Android
            // activity's "onAD" method with this object's name and 0, and nothing more happens
            // here. Otherwise ADManager plays the video, and its success flag selects onADClose or
            // onADFailed.
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("onAD", name, 0);
                return;
            }
            ADManager.Instance.Play((bool succ) =>
            {
                if (succ)
                    onADClose("");
                else
                    onADFailed("");
            });
        });
        Buy = UnityHelper.Find(transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(() => {
            // Takes autoTipsLock before any check. The insufficient-balance path releases it at
            // once, while the purchase path holds it until the useRemind callback runs.
            if (autoTipsLock)
                return;
            autoTipsLock = true;
            // The balance is compared with the price before spending. With a balance of 3 and a
            // price of 5, the player sees a tip when isNoPay is set, and otherwise the popup is
            // closed and NoMoneyUI opens with a NOMONEY_OR_NOVIP broadcast. No hint is given in
            // either case.
            if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND) {//余额不足
                autoTipsLock = false;
                if (Global_Data.Instance.isNoPay) {
                    UIManager.instance.ShowTips("钻石不足");
                } else {
                    BG.gameObject.SetActive(false);
                    UIManager.instance.ShowUI("NoMoneyUI");
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP,0);
                }
                Debuger.Log("余额不足");
                return;
            }
            BG.gameObject.SetActive(false);
            // The hint counter and the board's onAI both run before the server confirms. The
            // request is sent with isFree = 0, and a failed reply is only logged; the hint already
            // shown stays on the board.
            Global_Data.Instance.tipsIndex++;
            TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
            sudoku_Checkerboard.onAI();
            Dictionary<string, object> parametsDic = new Dictionary<string, object>();
            parametsDic.Add("isFree", 0);
            AnswerService.useRemind(this, parametsDic, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    Debuger.Log("扣费成功");
                }
                else
                {
                    Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                }
                autoTipsLock = false;
            });
        });
        // Child 2 of BuyKuang displays the hint price, read from
        // Global_Data.Instance.CONSUME_TYPE_REMIND once in Awake. The label does not change if
        // that value changes later.
        UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;
        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Killer/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Killer/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_Killer/Sudoku_Checkerboard_Down/Sudoku_Line");
        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        // Instant-win shortcut, shown only when Global_Data.Instance.canLogic is true. In war and
        // photo rounds it opens the matching results panel with a win broadcast. In any other
        // round it only removes the banner.
        oneKeyWin.onClick.AddListener(() => {
            if (Global_Data.Instance.isWarGame)
            {
                MusicManager.instance.stopBG();

                Dictionary<string, object> parametsDic2 = new Dictionary<string, object>();
                parametsDic2.Add("cellId", cellId);
                parametsDic2.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                // This shortcut sends the literal "0" as replayInfo, whereas a real win in Update
                // sends the board's move data.
                parametsDic2.Add("replayInfo", "0");
                UIManager.instance.ShowUI("WarGameResultsPanel");
                // WIN_LOSE carries: true for a win, the elapsed whole seconds, the parameter
                // dictionary, the difficulty name looked up at index level − 1, and the answer
                // type. A level of 1, for example, reads DifficultyName[0].
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex,
                    parametsDic2, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                MusicManager.instance.stopBG();

                Dictionary<string, object> parametsDic2 = new Dictionary<string, object>();
                parametsDic2.Add("cellId", cellId_photo);
                parametsDic2.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                parametsDic2.Add("replayInfo", "0");
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex,
                    parametsDic2, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            // On Android with isShanhuBanner set, the native banner is hidden through the
            // activity, and the return skips DisposeBanner. Every other platform disposes the
            // banner through ADManager.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
                return;
            }
            ADManager.Instance.DisposeBanner();
        });
    }

    /// <summary>
    /// Subscribes the same ten handlers that OnDisable removes, so hiding the panel stops it from
    /// reacting to keypad, setup, error, pause, payment and revive events.
    /// </summary>
    private void OnEnable () {
        Debuger.Log("答题层加载监听");
        EventCenter.AddListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.AddListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.AddListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.AddListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_WAR_INFO, onWarGameInfo);
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_PHOTO_INFO, onPhotoGameInfo);
        EventCenter.AddListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.AddListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.AddListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.AddListener<int>(eEventType.MOVIE, onMoive);
        //加载广告
        ADManager.Instance.LoadAD();
        // Resets the note toggle to off and sets the pen sprite to the off state, so each time the
        // panel is shown the keypad starts in final-digit mode with matching dots.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }
        // The instant-win button is visible only when Global_Data.Instance.canLogic is true, and
        // this is re-checked every time the panel is enabled.
        if (Global_Data.Instance.canLogic)
            oneKeyWin.gameObject.SetActive(true);
        else
            oneKeyWin.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirrors OnEnable one for one: the ten event types with the same generic signatures and
    /// handler methods.
    /// </summary>
    private void OnDisable () {
        Debuger.Log("答题层卸载监听");
        EventCenter.RemoveListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.RemoveListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.RemoveListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.RemoveListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.RemoveListener<AnswerType, string, string, bool>(eEventType.GAME_WAR_INFO, onWarGameInfo);
        EventCenter.RemoveListener<AnswerType, string, string, bool>(eEventType.GAME_PHOTO_INFO, onPhotoGameInfo);
        EventCenter.RemoveListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.RemoveListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.RemoveListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.RemoveListener<int>(eEventType.MOVIE, onMoive);
    }

    /// <summary>
    /// 关闭答题层
    /// </summary>
    private void onClose() {
        // After a win, closing is ignored, so the results flow that Update starts is not
        // interrupted by a return press or the back key.
        if (sudoku_Checkerboard.isFullAndWin)//通关后
            return;
        MusicManager.instance.stopBG();

        // Saves the elapsed time into the answer record before leaving, so a later resume with
        // isContinue can pick up the timer.
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android) { 
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
        }else{
            ADManager.Instance.DisposeBanner();
        }

        // Restores the banner-free positions before switching panels, so the next round starts
        // from the base layout whichever skin or banner state this one ended in.
        RemakeLayout();

        // Destination order: war round, then photo puzzle round, then HOUR_CHALLENGE, then the
        // "试玩" trial, then the answer table. The first three broadcast an update naming this panel
        // as the source.
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "KillerPanel");
        }else if (Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "KillerPanel");
        }else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE) 
        {
            UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "KillerPanel");
        }
        else
        {
            // A trial round returns to SpecialPanel with no update broadcast. Every other normal
            // round goes to Answer_Table_Panel and broadcasts ON_UPDATE.
            if (RecordSuffix == "试玩") {
                 UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
            }else {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "KillerPanel");
            }
        }
    }

    private void Start () {

    }

    /// <summary>
    /// The per-frame loop. It applies a pending skin change, finishes a won round, handles running
    /// out of errors, updates the labels and timer, drives banner display and rotation, and handles
    /// the Android back key, in that order.
    /// </summary>
    void Update()
    {
        // The flag is cleared before acting, so a skin change set elsewhere is applied in exactly
        // one frame.
        if (Global_Data.Instance.SkinTypeChange)
        {
            Global_Data.Instance.SkinTypeChange = false;//开启游戏设置皮肤换装的时候，下一次加载需要判断
            if (Global_Data.Instance.SkinType != 0)
            {
                MusicManager.instance.playBG("skin_beach", "skin_music");
            }
            else
            {
                MusicManager.instance.stopBG();
            }
            SkinType = Global_Data.Instance.SkinType;
            ChangeSkin();
            DateTime time;
            // A banner is requested only for a user who is not VIP, when haveOutBannerTime returns
            // false and the default skin is active. ChangeLayout runs first to make room for it.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out time) && Global_Data.Instance.SkinType == 0 && Global_Data.Instance.SkinType == 0)
            {
                ChangeLayout();
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    var androidplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    // The 80 units subtracted from the height come off before the aspect test. On
                    // a 1080×1920 screen, (1920 − 80) / 1080 ≈ 1.70 ≤ 1.78, so the native banner
                    // gets 120 and the express banner 40. On 1080×2160, 2080 / 1080 ≈ 1.93 fails
                    // that test, and 2160 / 1080 = 2.0 < 2.09 selects 60.
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        androidplayer.Call("onBanner", name, 120);
                    }else
                    {
                        androidplayer.Call("onBanner", name, 0);
                    }
                }else
                {
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < (2260f / 1080f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        ADManager.Instance.LoadExpressBannerAd();
                    }
                }               
            }
        }
        // A win is handled only after both the board's win flag and its win-animation flag are
        // set, so the results panel does not cover the finishing animation.
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish) {
            MusicManager.instance.stopBG();

            if(Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> replayDic = new Dictionary<string, object>();
                replayDic.Add("cellId", cellId);
                replayDic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                // Unlike the instant-win button, a real win sends the board's recorded move data
                // as replayInfo, so the results side gets the actual game.
                replayDic.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                UIManager.instance.ShowUI("WarGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex,
                    replayDic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
            }else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> replayDic = new Dictionary<string, object>();
                replayDic.Add("cellId", cellId_photo);
                replayDic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                replayDic.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex,
                    replayDic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                // Normal rounds send the puzzle id, the error count, the hints used, the whole
                // seconds and the replay data. HOUR_CHALLENGE adds status = 1 and returns to
                // HourChallenge_Panel instead of the answer table.
                Dictionary<string, object> parametsDic = new Dictionary<string, object>();
                parametsDic.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);    //记录这个题目ID
                parametsDic.Add("checkNum", Global_Data.Instance.errorIndex);    //记录错误格子个数
                parametsDic.Add("remindNum", Global_Data.Instance.tipsIndex);//记录提示个数
                parametsDic.Add("time", (int)Global_Data.Instance.GameTimeIndex);    //记录游戏用时
                parametsDic.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);//复盘的游戏数据
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    parametsDic.Add("status", 1);    //成功
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                Debuger.Log("复盘数据大小：" + Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));
                // A trial round reports the literal "试玩" instead of a difficulty name, because its
                // title was never built from DifficultyName.
                if (TitleName.text == "试玩") {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex,
                        parametsDic, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, 
                        parametsDic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
        }
            // The banner is removed as the round ends. The return then skips the loss check, the
            // label updates and the timer for this frame, so the displayed time stays at its final
            // value.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            return;
        }


        // 错误次数用完时，说明游戏失败
        if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
        {
                // While paused, including while ResurgenceUI is open, the rest of the frame is
                // skipped, so the labels and timer stay frozen until the revive decision arrives
                // in onMoive.
                if (isPause)
                return;
            MusicManager.instance.stopBG();
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            // resurgenceIndex is set to 1 at each fresh start, which allows one revive offer. When
            // it is 0, the loss is reported with only the puzzle id in the dictionary.
            if (Global_Data.Instance.resurgenceIndex > 0)
            {
                isPause = true;
                UIManager.instance.ShowUI("ResurgenceUI");
            }
            else
            {
                isPause = false;
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                Dictionary<string, object> parametsDic = new Dictionary<string, object>();
                parametsDic.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);    //记录这个题目ID
                if (TitleName.text == "试玩") {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, 
                        parametsDic, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                } else {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex
                        , parametsDic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
            }
        }
        // Rewritten every frame from Global_Data, so changes made by onErrorNum or onMoive appear
        // without any explicit refresh.
        error_Text.text ="错误："+ Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;

        // Values of 0 or below all display as "0". onAutoTips lets a VIP take a hint with none
        // left, which can push haveTipsIndex below zero.
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex > 0 ? Global_Data.Instance.haveTipsIndex.ToString() : "0";
        //计算用时
        if (!isPause && !sudoku_Checkerboard.isFullAndWin)
        {
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;
            int Min = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int second = (int)Global_Data.Instance.GameTimeIndex % 60;
            Elapsed_Time.text = Min.ToString().PadLeft(2, '0') + ":" + second.ToString().PadLeft(2, '0');
        }
        // canShowBanner is a one-shot request flag set inside ADManager. The callback moves the
        // board up when it receives 0 and restores it when it receives 1.
        if (ADManager.Instance.canShowBanner) {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            ADManager.Instance.ShowExpressBannerAd((int i) => {
                if (i == 0)
                {
                    //显示成功，从广告加载成功回调里执行的
                    ChangeLayout();
                }else if (i==1)
                {
                    //关闭了
                    RemakeLayout();
                }
            });
        }
        // While a banner is showing, renderTime adds up frame time. Once it reaches RePlayTime it
        // is reset to 0 and the banner is replayed, giving a fixed refresh period.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime) {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }
        // The Android back key acts like the return button, except during pause, after a win,
        // while a hint request is pending, while Black_Panel is active, or while the diamond popup
        // is open.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause || sudoku_Checkerboard.isFullAndWin || autoTipsLock || sudoku_Checkerboard.Black_Panel.gameObject.activeSelf)
                return;
            if (!BG.gameObject.activeSelf)
            {
                onClose();
            }
        }
    }

    /// <summary>
    /// Wall time spent in the background is added to the game timer when the app resumes. For
    /// example, a pause at 10:00:00 and a resume at 10:00:45 adds 45 seconds. This is skipped when
    /// the round was already paused.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // The time is saved on every trip to the background, even while paused, so the saved
            // record stays current if the app is not resumed.
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
            if (!isPause)
            {
                PauseTime = DateTime.Now;
            }
        }
        else
        {
            if (!isPause)
            {
                Global_Data.Instance.GameTimeIndex += (float)(DateTime.Now - PauseTime).TotalSeconds;
            }
        }
    }

    /// <summary>
    /// Moves the board to make room for a banner. iPhone X class devices get fixed top-anchored
    /// offsets and return early. Other devices shift the whole panel up 110 units, move the title
    /// and return button to y = −240 and tint them blue.
    /// </summary>
    private void ChangeLayout() {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            // Both layouts keep a 264-unit gap between the tool row and the keypad: −1478 versus
            // −1742 here, and −528 versus −792 in RemakeLayout.
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
            return;
        }
        transform.localPosition = new Vector3(0, 110, 0);
        TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
        TitleName.color = Color_Table.GetColor("#5795FF");
        error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
        Transform tf = UnityHelper.Find(transform, "Titel/return_Button");
        tf.localPosition = new Vector3(tf.localPosition.x, -240);
        tf.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");
        // Only screens taller than 1.8:1 move the tip box, and only those below 2340:1080 (≈2.17)
        // also re-anchor the board and buttons. A 1080×2160 screen (ratio 2.0) gets both changes,
        // while 1080×1920 (≈1.78) gets neither.
        if ((float)Screen.height / (float)Screen.width > 1.8f)
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
            if ((float)Screen.height / (float)Screen.width < (2340f / 1080f))
            {
                sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
            }
        }        
    }

    /// <summary>
    /// Reverses ChangeLayout using the same iPhone X test and the same ratio thresholds. The
    /// positions return to middle-center anchors, and the title and return icon go back to white at
    /// about y = −120.
    /// </summary>
    private void RemakeLayout() {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
            return;
        }
        transform.localPosition = Vector3.zero;
        TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
        TitleName.color = Color.white;
        Transform tf = UnityHelper.Find(transform, "Titel/return_Button");
        tf.localPosition = new Vector3(tf.localPosition.x, -120);
        tf.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);
        if ((float)Screen.height / (float)Screen.width > 1.8f)
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            if ((float)Screen.height / (float)Screen.width < 2340f / 1080f)
            {
                sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
            }
        }        
    }

    /// <summary>
    /// Answer from the revive prompt. In both cases isPause is cleared so the timer resumes. A
    /// value of 0 reports the loss with only the puzzle id. Any other value continues the round.
    /// </summary>
    public void onMoive(int what) {
        this.isPause = false;
        if (what == 0)//退出了
        {
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            Dictionary<string, object> parametsDic = new Dictionary<string, object>();
            parametsDic.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);    //记录这个题目ID
            if (TitleName.text == "试玩")
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, 
                    parametsDic, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, 
                    parametsDic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
        else
        {
            // Continuing sets errorIndex to 2, not 0, and spends one revive. Both values are saved
            // per answer type so a later resume sees them.
            Global_Data.Instance.errorIndex = 2;//错误数量回到2
            Global_Data.Instance.resurgenceIndex--;//观看视频无论成功与否都是减去一次
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        }
    }

    /// <summary>
    /// 监听数字按钮点击 回调方法
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        // Input after a win is ignored. The digit is written as a candidate note when the toggle
        // is on, and as a final value otherwise.
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }
    /// <summary>
    /// Entry i controls the button for digit i + 1. An entry of 9 or more switches that button off,
    /// and anything lower switches it on. For example, Array[4] = 9 disables the button for 5.
    /// </summary>
    public void onUpdateNumButton(int[] Array)
    {
        for (int i = 0; i < 9; i++)
        {
            if (Array[i] >= 9)
            {
                Num_Button_Array[i].OnOff(false);
            }
            else
            {
                Num_Button_Array[i].OnOff(true);
            }
        }
    }
    public void onUpdateNumButtonPoint()
    {
        // Does nothing when no cell is selected (now_Select below 0). In note mode, it marks each
        // dot from the selected cell's CandidateShow flags and shrinks the keypad glyphs to 0.6.
        // Outside note mode it restores full scale.
        if (sudoku_Checkerboard.now_Select < 0)
            return;
        if (onOff_Candidate.isOn)
        {
            for (int i = 0; i < 9; i++)
            {
                if (sudoku_Checkerboard.grid_Button[sudoku_Checkerboard.now_Select].CandidateShow[i])
                {
                    Num_Button_Array[i].isHave = true;
                }
                else
                {
                    Num_Button_Array[i].isHave = false;
                }
                if (Num_Button_Array[i].isHave)
                {
                    Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * Color.white;
                }
                else
                {
                    // The multiplication is per channel: RGB is halved and alpha is scaled to 0.3.
                    // A fully opaque point color therefore drops to 30% opacity for digits that
                    // are not noted in the cell.
                    Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f);
                }
                Num_Button_Array[i].Self.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
        }
        else
        {
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].Self.transform.localScale = Vector3.one;
            }
        }
    }
    /// <summary>
    /// Erasing writes 0 as a final value (candidate flag false) into the selected cell through the
    /// same WriteGrid path as digit input. It is ignored after a win.
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        MusicManager.instance.playEffect("clear");
        sudoku_Checkerboard.WriteGrid(0, false);
    }
    /// <summary>
    /// 播放页面监听
    /// </summary>
    /// <param name="what"></param>
    private void onPausePage(int what)
    {
        // Dispatches commands from the pause popup. Cases 0, 1, 2 and −1 all toggle the pause
        // first. Case 3 opens settings without toggling. Every case then re-applies the candidate
        // colors.
        switch (what)
        {
            case 0://暂停
                onPause();
                break;
            case 1://退出
                onPause();
                // Quitting deletes the in-progress record from AnswerTemporaryData. HOUR_CHALLENGE
                // rows are matched by libraryId and all others by typeId, and the panel then
                // closes.
                if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        // The id is turned into a quoted SQL literal with single quotes doubled.
                        // For example, text a'b becomes 'a''b'.
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + ("" + sudoku_Checkerboard.nowAswer.libraryId).Replace("'", "''") + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard.nowAswer.AnswerType).ToString() });
                    }
                }
                // The connection is closed whether or not OpenSQLite succeeded.
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2://关闭
                // Toggles the pause off, then restarts the same answer type through onGameInfo
                // with an empty suffix and isContinue false. The title comes back from
                // RecordSuffix and all counters restart from zero.
                onPause();
                onGameInfo(sudoku_Checkerboard.nowAswer.AnswerType, "", false);
                break;
            case 3://设置
                OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING, 0);
                break;
            case -1://重玩
                onPause();
                break;
        }
        //进行候选数重新赋值。主要防止因为其他界面更改了颜色，而答题界面也需要显示
        if (Global_Data.Instance.isCandidateColor)
        {
            for (int j = 0; j < 81; j++)
            {
                if (!sudoku_Checkerboard.grid_Button[j].isAnswer && sudoku_Checkerboard.grid_Button[j].isCandidate)
                {
                    for (int k = 0; k < 9; k++)
                    {
                        if (sudoku_Checkerboard.grid_Button[j].Candidate_Num[k].color.a != 0)
                        {
                            sudoku_Checkerboard.grid_Button[j].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                // Only applies when a cell is selected and holds a digit. For example, if that
                // cell holds 7, then Candidate_Num[6] in every unanswered note cell, if visible,
                // is recolored to TEXT_CCCCC to match the selection.
                if (sudoku_Checkerboard.now_Select >= 0 && sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0 && !sudoku_Checkerboard.grid_Button[j].isAnswer && sudoku_Checkerboard.grid_Button[j].isCandidate)
                {
                    if (sudoku_Checkerboard.grid_Button[j].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                    {
                        if (sudoku_Checkerboard.grid_Button[j].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                        {
                            sudoku_Checkerboard.grid_Button[j].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                        }
                    }
                }
            }
        }
        else
        {
            // Without the candidate color option, visible notes in unanswered cells are only reset
            // to CANDIDATE_NORMAL, which picks up any palette change made while another screen was
            // open.
            for (int j = 0; j < 81; j++)
            {
                if (!sudoku_Checkerboard.grid_Button[j].isAnswer && sudoku_Checkerboard.grid_Button[j].isCandidate)
                {
                    for (int k = 0; k < 9; k++)
                    {
                        if (sudoku_Checkerboard.grid_Button[j].Candidate_Num[k].color.a != 0)
                        {
                            sudoku_Checkerboard.grid_Button[j].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
            }
        }
    }
    

    /// <summary>
    /// 暂停按钮
    /// </summary>
    public void onPause()
    {
        // Pausing is not available after a win or in war and photo puzzle rounds. In those cases
        // the button, and the onPausePage cases that call this, do nothing.
        if (sudoku_Checkerboard.isFullAndWin)//通关后
            return;
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            return;
        }
        MusicManager.instance.playEffect("touch");
        // Pausing shows the board cover and opens Pause_PopUp. Unpausing hides the cover and calls
        // AutoKeyBoard(true) on the board.
        isPause = !isPause;//是否暂停
        if (isPause)
        {
            sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(true);//打开暂停块
            OpenUI("Pause_PopUp");
        }
        else
        {
            sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);//关闭暂停块
            sudoku_Checkerboard.AutoKeyBoard(true);
        }
    }

    /// <summary>
    ///撤销按钮
    /// </summary>
    public void onRevocation()
    {
        // Ignored after a win. Each press undoes one step popped from the shared Recall_Date_Step
        // stack.
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            Recall_Step recall = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard.Draw_Revocation_Grid(recall);
            // After redrawing, both the move history and the final board string are regenerated
            // from the board. They are stored in record_Answer for this answer type and written to
            // the database, so a resumed game matches the undone state.
            sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
            sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
        }
        else
        {
            //提示撤销完了
            if (!ani_logic)
            {
                // With nothing left to undo, the label is placed on the undo button, made opaque,
                // and then moved up 200 units while fading to 0 over 1.5 seconds. ani_logic is
                // cleared when the fade completes.
                ani_logic = true;//防止开启多个动画
                Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
                Color co = Revocation_Tips.color;
                co.a = 1;
                Revocation_Tips.color = co;
                Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);//上升
                Revocation_Tips.DOFade(0, 1.5f).OnComplete(() => {
                    ani_logic = false;
                });
            }
        }
    }
    //提示按钮
    public void onAutoTips() {
        // Ignored after a win or while a request is pending. Each press logs an "AI_touch_"
        // analytics event with the answer type and level.
        if (sudoku_Checkerboard.isFullAndWin || autoTipsLock)
            return;
        TalkingdataManager.Instance.Event("AI_touch_"+ sudoku_Checkerboard.nowAswer.AnswerType + "_level_"+ sudoku_Checkerboard.nowAswer.level);
        MusicManager.instance.playEffect("ai");
        var isVip = Global_Data.Instance.getUserisVIP();
        // War and photo rounds never use the hint counter. Each hint is earned by watching a
        // video, and onADClose applies it directly. In the Windows editor, the video is skipped
        // and the reward is granted at once.
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle) {
            //直接弹出播放广告，提示1次 ，点击播放视频则赠送AI次数1
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("onAD", name, 0);
                return;
            }
            ADManager.Instance.Play((bool succ) =>
            {
                if (succ)
                    onADClose("");
                else
                    onADFailed("");
            });
            return;
        }

        // Passes when at least one hint is left or the user is VIP. A VIP with 0 hints left still
        // passes and haveTipsIndex goes negative. tipsIndex counts hints used in the round and is
        // reported as remindNum on a win.
        if (Global_Data.Instance.haveTipsIndex > 0| isVip) {//还有次数//or仅限vip
            Global_Data.Instance.tipsIndex++;
            Global_Data.Instance.haveTipsIndex--;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            sudoku_Checkerboard.onAI();
            autoTipsLock = true;
            Dictionary<string, object> parametsDic = new Dictionary<string, object>();
            parametsDic.Add("isFree", 1);
            AnswerService.useRemind(this, parametsDic, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    // The analytics tag depends on why the hint was allowed: VIP gives "AI_vip_";
                    // a video reward clears isMovie with no event; anything else gives "AI_free_".
                    if (isVip)
                    {
                        TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                    }else if (isMovie) {
                        isMovie = false;
                    }
                    else
                    {
                        TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                    }
                    Debuger.Log("扣费成功");
                }
                else
                {
                    Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                }
                autoTipsLock = false;
            });
        } else {
            //显示宝石提示框
            BG.gameObject.SetActive(true);
            // Child 2 of the popup is shown only when AndroidPlatform.Instance.PlatformAD_Index
            // equals 6 or the app runs on iPhone, and is hidden otherwise.
            if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BG.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                BG.GetChild(2).gameObject.SetActive(false);
            }
            // The balance label shows 0 until the server replies. autoTipsLock blocks Buy during
            // the request, and a failed request leaves zuanshiIndex unchanged.
            zuanshiNum.text = "你当前拥有钻石：0";
            autoTipsLock = true;
            UserService.findUserMoneyByUserId(this, null, 
            (moneyObj) =>
            {
                autoTipsLock = false;
                if ("success" == CommonUtil.getStatus(moneyObj)){
                    JsonData jd = (JsonData)moneyObj;
                    if (jd != null && jd["money"]["userMoney"] != null){
                        zuanshiNum.text = "你当前拥有钻石：" + jd["money"]["userMoney"].ToString();
                        // int.Parse throws if userMoney is not an integer string. autoTipsLock has
                        // already been cleared at the top of the callback by then.
                        zuanshiIndex = int.Parse(jd["money"]["userMoney"].ToString());
                    }
                }
                else{
                    Debuger.Log("获取宝石数失败");
                }
            });
        }
    }

    /// <summary>
    /// 设置正常开始游戏数据信息
    /// </summary>
    private void onGameInfo(AnswerType type,string Suffix,bool isContinue) {
        // Sets up a normal round. It clears both war flags, sets the badge to "VIP", chooses the
        // skin and banner, loads the answer record for this type, draws the cages and givens, sets
        // the title, and then resumes the saved moves or resets every counter.
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);//关闭暂停块
        DateTime time;
        // A banner is set up only for a user who is not VIP, when haveOutBannerTime returns false
        // and skin 0 is active. The other branch applies a changed skin, or otherwise calls
        // RemakeLayout to drop any banner spacing left from the previous round.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out time) && Global_Data.Instance.SkinType == 0) {
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            if (Global_Data.Instance.SkinType == 0) {
                ChangeLayout();
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    var androidplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        androidplayer.Call("onBanner", name, 120);
                    }else {
                        androidplayer.Call("onBanner", name, 0);
                    }
                }else{
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < (2260f / 1080f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        ADManager.Instance.LoadExpressBannerAd();
                    }
                }                              
            }
        } else {
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            else
            {
                RemakeLayout();
            }
        }
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        //计时从0开始,锁定答案，并且显示正常提示按键
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            //隐藏AI按钮
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }
        // nowAswer refers to the same record held in Global_Data.Instance.record_Answer for this
        // type. That is why both are cleared below on a fresh start.
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        //把锁定的答案装进数组里面
        for (int i = 0; i < 81; i++)
        {
            // Each character of sudokuAnswer is one cell's solution digit in row-major order. The
            // cage lines and sum markers of all 81 cells are hidden before new cages are drawn.
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            for (int k = 0; k < 4; k++)
            {
                sudoku_Checkerboard.grid_Button_kill[i].Line[k].gameObject.SetActive(false);
            }
            sudoku_Checkerboard.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        // sudokuInfo is split on ';'. Segment 0 holds 81 given digits. Segments 1 to Length − 2
        // each describe one cage. The last segment is never read as a cage.
        string[] single = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(single.Length);
        for (int i = 1; i < single.Length-1; i++)
        {
            string[] single2 = single[i].Split('|');
            List<int> list = new List<int>();
            for (int j = 0; j < single2.Length - 1; j++)
            {
                // Each token's first two characters are x and y. For example, the cage segment
                // "30|40|41|15" gives cells 3, 4 and 13, and its final token 15 is passed to
                // Contour.
                int x = int.Parse(single2[j][0].ToString());
                int y = int.Parse(single2[j][1].ToString());
                list.Add(y * 9 + x);
            }
            sudoku_Checkerboard.Contour(list, int.Parse(single2[single2.Length-1].ToString()));
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(single[0][i].ToString());
        }
        // The undo stack is emptied, and the solution, cages and givens are all set before
        // Initialize_Checkerboard runs.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        int level = sudoku_Checkerboard.nowAswer.level;
        // Title rules: an empty suffix reuses RecordSuffix; "Random" shows the difficulty name;
        // "试玩" and HOUR_CHALLENGE show the suffix itself; anything else appends a two-digit
        // number. For example, level 2 with suffix "7" gives DifficultyName[1] + "：07".
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else if (Suffix == "Random")
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level - 1];
            RecordSuffix = TitleName.text;
        }
        else if (Suffix == "试玩") {
            TitleName.text = Suffix;
            RecordSuffix = TitleName.text;
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            TitleName.text = Suffix;
            RecordSuffix = TitleName.text;
        }
        else
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level - 1] + "：" + Suffix.PadLeft(2, '0');
            RecordSuffix = TitleName.text;
        }
        //是否显示错误『user_model可以理解为会员，ErrorRestrict理解为错误限制，如果两个都为true，则是限制>会员，所以还是显示错误信息，
        //假如限制为false，说明本来就是不限制，所以显示错误信息，假如ErrorRestrict为true，说说不限制，则隐藏错误信息』

        if ((!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict)|| AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)//都不是会员或者不限制
        {
            // The error counter is hidden for HOUR_CHALLENGE, and when both user_model and
            // isErrorRestrict are false. Otherwise it is shown.
            error_Text.gameObject.SetActive(false);
        }
        else
        {
            error_Text.gameObject.SetActive(true);
        }
        if (Global_Data.Instance.getUserisVIP())
        {
            vip.SetActive(true);
        }
        else
        {
            vip.SetActive(false);
        }
        if (isContinue)//是否接着上次玩
        {
            // Resuming replays the saved move history and final board onto the board. It returns
            // before the reset below, so the counters keep the values Global_Data already holds.
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data, "");
            return;
        }
        else {
            // A fresh start clears the saved history in both references and zeroes the errors,
            // time and hints used. It grants 2 hints to VIP users and 1 to others, and allows one
            // revive.
            Global_Data.Instance.record_Answer[(int)type].data = "";
            Global_Data.Instance.record_Answer[(int)type].final_data = "";
            sudoku_Checkerboard.nowAswer.data = "";
            sudoku_Checkerboard.nowAswer.final_data = "";
            Global_Data.Instance.errorIndex = 0;
            Global_Data.Instance.GameTimeIndex = 0;
            Global_Data.Instance.ex_GameTimeIndex = 0;
            Global_Data.Instance.tipsIndex = 0;
            if (Global_Data.Instance.getUserisVIP())
            {
                Global_Data.Instance.haveTipsIndex = 2;
            }
            else
            {
                Global_Data.Instance.haveTipsIndex = 1;
            }
            Global_Data.Instance.resurgenceIndex = 1;
            // HOUR_CHALLENGE rounds are stored through CreateNewAnswerDBLibrary, while other types
            // use CreateNewAnswerDB. This matches the libraryId versus typeId delete in
            // onPausePage.
            if (type == AnswerType.HOUR_CHALLENGE)
            {
                Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[(int)type]);
            }
            else {
                Global_Data.Instance.CreateNewAnswerDB(Global_Data.Instance.record_Answer[(int)type]);
            }           
        }
    }

    /// <summary>
    /// Same setup as onGameInfo for a war round, with these differences: it stores the id for the
    /// results, sets isWarGame, labels the badge "AD" and always shows it, and always shows the
    /// hint button. There is no resume branch: every call clears saved moves and counters.
    /// </summary>
    private void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId = c_Id;

        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);//关闭暂停块
        DateTime time;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out time) && Global_Data.Instance.SkinType == 0)
        {
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            if (Global_Data.Instance.SkinType == 0) {
                ChangeLayout();

                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    var androidplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        androidplayer.Call("onBanner", name, 120);
                    }
                    else
                    {
                        androidplayer.Call("onBanner", name, 0);
                    }
                }
                else
                {
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < (2260f / 1080f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        ADManager.Instance.LoadExpressBannerAd();
                    }
                }
            }
        }
        else
        {
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            else
            {
                RemakeLayout();
            }
        }
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        //计时从0开始,锁定答案，并且显示正常提示按键
        AIButton.gameObject.SetActive(true);
        vip.SetActive(true);
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        //把锁定的答案装进数组里面
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            for (int k = 0; k < 4; k++)
            {
                sudoku_Checkerboard.grid_Button_kill[i].Line[k].gameObject.SetActive(false);
            }
            sudoku_Checkerboard.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        string[] single = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(single.Length);
        for (int i = 1; i < single.Length - 1; i++)
        {
            string[] single2 = single[i].Split('|');
            List<int> list = new List<int>();
            for (int j = 0; j < single2.Length - 1; j++)
            {
                int x = int.Parse(single2[j][0].ToString());
                int y = int.Parse(single2[j][1].ToString());
                list.Add(y * 9 + x);
            }
            sudoku_Checkerboard.Contour(list, int.Parse(single2[single2.Length - 1].ToString()));
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(single[0][i].ToString());
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        int level = sudoku_Checkerboard.nowAswer.level;
        // The suffix is used as the title as is, with no difficulty prefix. The error label is
        // always hidden in war rounds.
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        error_Text.gameObject.SetActive(false);

        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // No starting hints. onAutoTips sends war rounds to the video path, so this counter is not
        // consulted there.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }

    /// <summary>
    /// Mirrors onWarGameInfo for a photo puzzle round. It stores the id in cellId_photo and sets
    /// isWarGame_Puzzle instead of isWarGame, so onClose, onAutoTips and the win report take the
    /// puzzle branches.
    /// </summary>
    private void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;

        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);//关闭暂停块
        DateTime time;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out time) && Global_Data.Instance.SkinType == 0)
        {
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            if (Global_Data.Instance.SkinType == 0)
            {
                ChangeLayout();

                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    var androidplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        androidplayer.Call("onBanner", name, 120);
                    }
                    else
                    {
                        androidplayer.Call("onBanner", name, 0);
                    }
                }
                else
                {
                    if ((float)(Screen.height - 80) / (float)Screen.width <= (16f / 9f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < (2260f / 1080f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        ADManager.Instance.LoadExpressBannerAd();
                    }
                }
            }
        }
        else
        {
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            else
            {
                RemakeLayout();
            }
        }
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        //计时从0开始,锁定答案，并且显示正常提示按键
        AIButton.gameObject.SetActive(true);
        vip.SetActive(true);
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        //把锁定的答案装进数组里面
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            for (int k = 0; k < 4; k++)
            {
                sudoku_Checkerboard.grid_Button_kill[i].Line[k].gameObject.SetActive(false);
            }
            sudoku_Checkerboard.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        string[] single = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(single.Length);
        for (int i = 1; i < single.Length - 1; i++)
        {
            string[] single2 = single[i].Split('|');
            List<int> list = new List<int>();
            for (int j = 0; j < single2.Length - 1; j++)
            {
                int x = int.Parse(single2[j][0].ToString());
                int y = int.Parse(single2[j][1].ToString());
                list.Add(y * 9 + x);
            }
            sudoku_Checkerboard.Contour(list, int.Parse(single2[single2.Length - 1].ToString()));
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(single[0][i].ToString());
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        int level = sudoku_Checkerboard.nowAswer.level;
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        error_Text.gameObject.SetActive(false);

        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }

    /// <summary>
    /// 更改皮肤
    /// </summary>
    private void ChangeSkin() {
        // The skin's top and bottom decorations are the first children of Skin_Up and Skin_Down.
        // Removing them first means a beach skin applied twice does not stack two copies.
        if (Skin_Up.childCount > 0)
            Destroy(Skin_Up.GetChild(0).gameObject);
        if (Skin_Down.childCount > 0)
            Destroy(Skin_Down.GetChild(0).gameObject);
        if (Global_Data.Instance.SkinType == 0)
        {
            TitleName.transform.parent.GetComponent<Image>().color = Color.white;
            WriteBG.gameObject.SetActive(true);
            Skin_BG.color = new Color(0, 0, 0, 0);
            Debug.Log("设置颜色值");
            // The static Color_Table strings are replaced before any recoloring. GetColor reads
            // them afterwards, and other screens sharing Color_Table see the same palette.
            Color_Table.DEFAULT = "#FFFFFF";
            Color_Table.PITCH_ON = "#66b1ff";
            Color_Table.PITCH_ON_NEXT = "#d1eeff";
            Color_Table.PITCH_ALIKE = "#81cdf8";
            Color_Table.PITCH_ERROR = "#ff6775";
            error_Text.color = Color_Table.GetColor("#767676");
            Elapsed_Time.color = Color_Table.GetColor("#767676");
            Color_Table.SMALL_LINE = "#5F5F5F";
            Color_Table.BIG_LINE = "#434343";
            Color_Table.TEXT_CORRECT = "#0000FF";
            Color_Table.TEXT_ANSWER = "#646e7b";
            Color_Table.CANDIDATE_NORMAL = "#000000";
            Color_Table.TEXT_CCCCC = "#fc7101";
            Color_Table.KILLER = "#000000";
            for (int i=0;i<81;i++)
            {
                sudoku_Checkerboard.grid_Button_kill[i].LeftNum.color = Color_Table.GetColor(Color_Table.KILLER);
                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            // The cell digit colors are recomputed with the new palette in priority order: given
            // answer, then error, then the player's correct entry.
            for (int i = 0; i < 81; i++)
            {
                if (sudoku_Checkerboard.grid_Button[i].isAnswer)
                {
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else if (sudoku_Checkerboard.grid_Button[i].isError)
                {
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
            }
            UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pause");
            Transform Cl_Tr = UnityHelper.Find(transform, "return_Button").GetChild(0);
            Image Cl_Im = Cl_Tr.GetComponent<Image>();
            Cl_Im.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            Cl_Im.SetNativeSize();
            for (int i = 0; i < Num_Button_Array.Length; i++)
            {
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            // Calling Click(true) after the sprite swap redraws the note toggle with the new
            // button art.
            onOff_Candidate.Click(true);
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(2).childCount; i++)
            {
                Sudoku_Line.GetChild(2).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_backout");
            UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_eraser_0");
            UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_allpen");
            UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_tips_1");
            // Re-running the selection handler on the current cell repaints its highlights with
            // the new palette.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
        }
        else
        {
            // Beach skin. The title bar becomes transparent, and the white board backing is hidden
            // so the background image shows through.
            TitleName.transform.parent.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            WriteBG.gameObject.SetActive(false);
            Debug.Log("设置颜色值");
            Color_Table.DEFAULT = "#FFFCF1";
            Color_Table.PITCH_ON = "#7BA8FF";
            Color_Table.PITCH_ON_NEXT = "#E2EFFF";
            Color_Table.PITCH_ALIKE = "#A5C4FF";
            Color_Table.PITCH_ERROR = "#FA808B";
            error_Text.color = Color.white;
            Elapsed_Time.color = Color.white;
            Color_Table.SMALL_LINE = "#DECDBF";
            Color_Table.BIG_LINE = "#BC9D83";
            Color_Table.TEXT_CORRECT = "#027dff";
            Color_Table.TEXT_ANSWER = "#A26416";
            Color_Table.CANDIDATE_NORMAL = "#A26416";
            Color_Table.KILLER = "#DE6500";
            Color_Table.TEXT_CCCCC = "#0000FF";
            for (int i = 0; i < 81; i++)
            {
                sudoku_Checkerboard.grid_Button_kill[i].LeftNum.color = Color_Table.GetColor(Color_Table.KILLER);
                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            for (int i = 0; i < 81; i++)
            {
                if (sudoku_Checkerboard.grid_Button[i].isAnswer)
                {
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else if (sudoku_Checkerboard.grid_Button[i].isError)
                {
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
            }
            Debug.Log("加载皮肤");
            // Each asset loads in its own coroutine, so the sprites appear after this method has
            // returned and in no fixed order. A null sprite leaves the previous image in place.
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", (sp) =>
            {
                if (sp != null)
                {
                    Skin_BG.sprite = sp;
                    Skin_BG.color = Color.white;
                }
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", (sp) =>
            {
                if (sp != null)
                {
                    Transform Cl_Tr = UnityHelper.Find(transform, "return_Button").GetChild(0);
                    Image Cl_Im = Cl_Tr.GetComponent<Image>();
                    Cl_Im.sprite = sp;
                    Cl_Im.SetNativeSize();
                }
            }));

            // The bundle's Skin_Up and Skin_Down prefabs are instantiated under their holders. The
            // Destroy calls at the top of the method remove these again on the next skin change.
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", (cr) =>
            {
                Instantiate(cr, Skin_Up);
            }));

            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", (cr) =>
            {
                Instantiate(cr, Skin_Down);
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
            {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        Num_Button_Array[i].S1 = sp;
                        Num_Button_Array[i].OnEnable();
                    }
                }
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", (sp) =>
            {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        Num_Button_Array[i].S2 = sp;
                    }
                }
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pen", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.BtnImage.sprite = sp;
                }
            }));

            // "skin_btn_0" is loaded twice: once as the keypad's S1 sprite and once as the note
            // toggle's background, each with its own callback.
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.transform.GetComponent<Image>().sprite = sp;
                    onOff_Candidate.Click(true);
                }
            }));
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(2).childCount; i++)
            {
                Sudoku_Line.GetChild(2).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_note", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            // The selection highlight is repainted right away using the palette strings already
            // set. The banner is then removed and RemakeLayout restores the positions, because the
            // beach skin never shows a banner.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
            }else
            {
                ADManager.Instance.DisposeBanner();
            }
            RemakeLayout();
        }
    }

    /// <summary>
    /// Called for each wrong entry. It raises errorIndex, which Update then compares with
    /// all_Error_Idex, saves the count per answer type, plays a sound, and reports the error
    /// through useCheck. The reply is only logged.
    /// </summary>
    private void onErrorNum() {
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        MusicManager.instance.playEffect("no");
        AnswerService.useCheck(this, null, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Debuger.Log("错误发送成功");
            }
            else
            {
                Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
            }
        });
    }

    /// <summary>
    /// Reward path after a completed video. It preloads the next video and closes the diamond
    /// popup. In war and photo rounds a hint is applied at once. Otherwise one hint is added to the
    /// counter for the player to use.
    /// </summary>
    void onADClose(string transactionId) //广告播放成功  || 视频成功  || GDT：点击查看回调成功
    {
        Debug.Log("关闭回调");
        //这里给系统发奖励
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);
        //视频成功执行
        if (Global_Data.Instance.isWarGame|| Global_Data.Instance.isWarGame_Puzzle)
        {
            // The hint is placed before the server hears about it. The useRemind reply only
            // triggers the "AI_free_" analytics event on success.
            sudoku_Checkerboard.onAI();
            Dictionary<string, object> parametsDic = new Dictionary<string, object>();
            parametsDic.Add("isFree", 1);
            AnswerService.useRemind(this, parametsDic, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                }
            });
            return;
        }
        // The granted hint is saved per answer type, and isMovie makes the next free-hint callback
        // skip the "AI_free_" event.
        Global_Data.Instance.haveTipsIndex++;
        Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
        isMovie = true;
        TalkingdataManager.Instance.Event("AI_movie");

        //跳动表示  
        if (!jumpLock) {
            jumpLock = true;
            // Jumps the hint button in place with a height of 10, one jump, over 0.5 seconds,
            // looped twice. jumpLock is released only after both loops finish.
            AIButton.transform.DOJump(AIButton.transform.position, 10, 1, .5f).SetLoops(2)
                .OnComplete(() => {
                jumpLock = false;
            });
        }
    }

    /// <summary>
    /// Only logs; this handler changes no state.
    /// </summary>
    void ADFinish(string transactionId)   //播放完毕 || GDT：激活回调
    {
        Debug.Log("播放完成回调");
    }
    /// <summary>
    /// The failure is shown to the player as a tip. No hint is granted, and any lock or popup state
    /// is left as it was.
    /// </summary>
    void onADFailed(string transactionId)       //播放失败
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }
    /// <summary>
    /// Only logs; this handler changes no state.
    /// </summary>
    void onADAppActivated(string transactionId) //GDT：应用被激活回调 
    {
        Debug.Log("下载激活");
    }
}
