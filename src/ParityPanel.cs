/*
 * Runs the sudoku play screen. Awake finds the UI parts and wires the buttons, OnEnable and
 * OnDisable subscribe and unsubscribe the EventCenter handlers, and one of three start handlers
 * (normal, war, photo puzzle) loads a puzzle from Global_Data.Instance.record_Answer into the
 * Sudoku_Checkerboard_Parity and resets or resumes the counters. Update then polls every frame for
 * a skin change, a finished win or the error limit, ticks the clock and the banner refresh, and
 * opens result panels with a WIN_LOSE broadcast. A hint comes from the free count, VIP, a rewarded
 * ad or a diamond purchase, and autoTipsLock keeps these requests from overlapping. Most game
 * counters live in Global_Data.Instance and are shared with the other panels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Soduko;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class ParityPanel : BaseUI
{
    /// <summary>
    /// Skin that was last applied to this panel; it is compared with Global_Data.Instance.SkinType
    /// so ChangeSkin runs only when the global value differs.
    /// </summary>
    private int SkinType;

    /// <summary>
    /// Digit buttons built in Awake; slot i holds the button for digit i+1, so the index-based
    /// loops below line up with candidate slot i.
    /// </summary>
    private Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];

    /// <summary>
    /// Title text kept from the last start; a restart with an empty suffix (onPausePage case 2)
    /// puts it back on TitleName, and onClose checks it for "试玩" to choose the panel it returns to.
    /// </summary>
    private string RecordSuffix = "";

    /// <summary>
    /// Id passed in by onWarGameInfo and sent back as "cellId" in the war result dictionaries.
    /// </summary>
    private string cellId = "";

    /// <summary>
    /// Id passed in by onPhotoGameInfo and sent back as "cellId" in the puzzle result dictionaries.
    /// </summary>
    private string cellId_photo = "";

    /// <summary>
    /// While true the clock stops, the Android back key is ignored, and the error-limit branch of
    /// Update returns early so ResurgenceUI is not reopened on every frame.
    /// </summary>
    public bool isPause;

    private Text TitleName;

    private Sudoku_Checkerboard_Parity sudoku_Checkerboard;

    private OnOff_Candidate onOff_Candidate;

    private Image Erasure;

    /// <summary>
    /// True while the eraser shake tween runs, so repeated taps do not stack tweens.
    /// </summary>
    private bool ErasureAni;

    public Text Elapsed_Time;

    public Text Revocation_Tips;

    /// <summary>
    /// True while the "nothing to undo" tip floats and fades; it blocks a restart of that animation
    /// until it completes.
    /// </summary>
    private bool ani_logic;

    public Text error_Text;

    public int tipsIndex;

    public int haveTipsIndex;

    private Button AIButton;

    /// <summary>
    /// True while the hint button's jump tween plays after an ad reward.
    /// </summary>
    private bool jumpLock;

    private Text TextTipsNum;

    public Transform BG;

    public Text zuanshiNum;

    /// <summary>
    /// Diamond balance parsed from the server reply in onAutoTips; the Buy handler compares it with
    /// CONSUME_TYPE_REMIND. It stays 0 until a reply arrives.
    /// </summary>
    private int zuanshiIndex;

    public Button Moive;

    public Button Buy;

    public GameObject vip;

    private GameObject WriteBG;

    private Image Skin_BG;

    private Transform Skin_Up;

    private Transform Skin_Down;

    private Transform Sudoku_Line;

    public Button oneKeyWin;

    /// <summary>
    /// Wall-clock time when the app went to the background while the game was running;
    /// OnApplicationPause adds the gap to the clock on resume.
    /// </summary>
    private DateTime PauseTime;

    /// <summary>
    /// Held while a hint request or a balance query is in flight; onAutoTips, Buy and the Android
    /// back key are ignored while it is set.
    /// </summary>
    private bool autoTipsLock;

    /// <summary>
    /// Set by onADClose after a rewarded ad; the next successful free hint clears it instead of
    /// logging the free-hint event.
    /// </summary>
    public bool isMovie;

    /// <summary>
    /// Finds every child the panel uses by path and adds the helper components at run time, so
    /// these lookups must run before any event handler or Update touches the fields.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // Children "Number_Button/1" to "Number_Button/9" become the digit buttons, and each is
        // told its digit.
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i] = UnityHelper.Find(base.gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }
        Elapsed_Time = UnityHelper.Find(base.gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(base.gameObject.transform, "Revocation_Tips").GetComponent<Text>();
        sudoku_Checkerboard = UnityHelper.Find(base.gameObject.transform, "Sudoku_Checkerboard_Parity").gameObject.AddComponent<Sudoku_Checkerboard_Parity>();
        onOff_Candidate = UnityHelper.Find(base.gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        // Pencil toggle: Click(false) flips the mode first, then the dots on all nine buttons
        // follow the new isOn and the candidate marks of the selected cell are shown again.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(delegate
        {
            onOff_Candidate.Click(false);
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });
        error_Text = UnityHelper.Find(base.gameObject.transform, "Error_Num").GetComponent<Text>();
        TitleName = UnityHelper.Find(base.gameObject.transform, "Titel/Name").GetComponent<Text>();
        RigisterBtnOnClick("Titel/return_Button", delegate
        {
            onClose();
        });
        RigisterBtnOnClick("Array_Button/Button_Revocation", delegate
        {
            onRevocation();
        });
        RigisterBtnOnClick("Array_Button/Button_Erasure", delegate
        {
            onErasure();
        });
        AIButton = UnityHelper.Find(base.transform, "Array_Button/Button_Hint").GetComponent<Button>();
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(base.transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();
        vip = UnityHelper.Find(base.transform, "Array_Button/Button_Hint/vip").gameObject;
        RigisterBtnOnClick("Pause_Btn", delegate
        {
            onPause();
        });
        BG = UnityHelper.Find(base.transform, "BG");
        // The first child of the purchase overlay works as its close button.
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(base.transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(base.transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Watching an ad for a hint: when isShanhu is set and the device is not an iPhone, the
        // Android activity's "onAD" method is called with this object's name; otherwise
        // ADManager.Play reports success or failure to onADClose or onADFailed.
        Moive.onClick.AddListener(delegate
        {
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("onAD", name, 0);
            }
            else
            {
                ADManager.Instance.Play(delegate (bool succ)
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
        });
        Buy = UnityHelper.Find(base.transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        // Buying a hint with diamonds. The lock is taken first; if the last fetched balance is
        // below the price it is released at once and the player sees either a tip (isNoPay) or
        // NoMoneyUI. Example: price 10 and balance 4 gives NoMoneyUI.
        Buy.onClick.AddListener(delegate
        {
            if (!autoTipsLock)
            {
                autoTipsLock = true;
                if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
                {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowTips("钻石不足");
                        return;
                    }
                    BG.gameObject.SetActive(false);
                    UIManager.instance.ShowUI("NoMoneyUI");
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                }
                else
                {
                    // With enough diamonds the hint is counted and applied on the board at once;
                    // the charge request with "isFree" 0 follows, and its reply only logs and
                    // releases the lock.
                    BG.gameObject.SetActive(false);
                    Global_Data.Instance.tipsIndex++;
                    TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                    sudoku_Checkerboard.onAI();
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    dictionary.Add("isFree", 0);
                    AnswerService.useRemind(this, dictionary, delegate (object obj)
                    {
                        if (CommonUtil.getStatus(obj) == "success")
                        {
                            Debuger.Log("扣费成功");
                        }
                        else
                        {
                            Debuger.Log("扣费失败" + ((LitJson.JsonData)obj).ToJson());
                        }
                        autoTipsLock = false;
                    });
                }
            }
        });
        // The third child of the purchase box shows the hint price taken from CONSUME_TYPE_REMIND.
        UnityHelper.Find(base.transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>()
            .text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
        WriteBG = UnityHelper.Find(base.transform, "WriteBG").gameObject;
        Skin_BG = UnityHelper.Find(base.transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(base.transform, "Sudoku_Checkerboard_Parity/Skin_Up");
        Skin_Down = UnityHelper.Find(base.transform, "Sudoku_Checkerboard_Parity/Skin_Down");
        Sudoku_Line = UnityHelper.Find(base.transform, "Sudoku_Checkerboard_Parity/Sudoku_Checkerboard_Down/Sudoku_Line");
        oneKeyWin = UnityHelper.Find(base.gameObject.transform, "oneKeyWin").GetComponent<Button>();
        // Instant win: in war or puzzle mode it opens the matching result panel and broadcasts a
        // win with replayInfo "0". In every mode it then hides the banner, through the Android
        // activity when isShanhuBanner is set, otherwise through ADManager.
        oneKeyWin.onClick.AddListener(delegate
        {
            if (Global_Data.Instance.isWarGame)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("cellId", cellId);
                dictionary.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dictionary.Add("replayInfo", "0");
                UIManager.instance.ShowUI("WarGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dictionary, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, object> puzzleParam = new Dictionary<string, object>();
                puzzleParam.Add("cellId", cellId_photo);
                puzzleParam.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                puzzleParam.Add("replayInfo", "0");
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, puzzleParam, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        });
    }

    /// <summary>
    /// Leaves the game. It does nothing once the board is full and won, so the result flow in
    /// Update is not cut short; otherwise it stops music, saves the elapsed time and drops the
    /// banner.
    /// </summary>
    private void onClose()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.stopBG();
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        // Restores the layout used without a banner before another panel takes over.
        RemakeLayout();
        // The return target is chosen in order: war mode, then puzzle mode, then hour challenge,
        // then a "试玩" title, else the answer table. The mode flags are checked first, so they win
        // over the answer type.
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "ParityPanel");
            return;
        }
        if (Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "ParityPanel");
            return;
        }
        if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "ParityPanel");
        }
        else if (RecordSuffix == "试玩")
        {
            UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
        }
        else
        {
            UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "ParityPanel");
        }
    }

    /// <summary>
    /// Each AddListener here has a matching RemoveListener in OnDisable with the same type
    /// arguments; a change to one side only leaves handlers that still run, or run twice, after the
    /// panel is hidden.
    /// </summary>
    private void OnEnable()
    {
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
        // Requests an ad load whenever the panel is shown, so a rewarded ad can be ready before
        // the first hint.
        ADManager.Instance.LoadAD();
        // Each time the panel is shown, pencil mode is set off, the toggle is refreshed with
        // Click(true) and its pen sprite is reset.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }
        // The instant-win button is visible only when Global_Data.Instance.canLogic is true.
        if (Global_Data.Instance.canLogic)
        {
            oneKeyWin.gameObject.SetActive(true);
        }
        else
        {
            oneKeyWin.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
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

    private void Start()
    {
    }

    /// <summary>
    /// Runs every frame and handles three things in order: a pending skin change, then either the
    /// win result or the error-limit, clock, banner and back-key handling.
    /// </summary>
    private void Update()
    {
        // SkinTypeChange is cleared before it is handled, so a change set elsewhere is applied
        // once only.
        if (Global_Data.Instance.SkinTypeChange)
        {
            Global_Data.Instance.SkinTypeChange = false;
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
            // A banner is placed only for a non-VIP player who has no banner time left from
            // haveOutBannerTime and uses the default skin 0; ChangeLayout runs first to make room
            // for it.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out var _) && Global_Data.Instance.SkinType == 0 && Global_Data.Instance.SkinType == 0)
            {
                ChangeLayout();
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaObject @static = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    // Picks the banner size from the aspect ratio with 80 pixels taken off the
                    // height. Example: 1080x1920 gives 1840/1080 ≈ 1.70, which is at most 16/9
                    // (1.7777778), so the banner gets 120 on the Android path or 40 on the other.
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        @static.Call("onBanner", name, 120);
                    }
                    else
                    {
                        @static.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / (float)Screen.width < 2.0925925f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd();
                }
            }
        }
        // The win is reported only after the board is full and correct and its end animation has
        // finished. Each branch sends the move record in nowAswer.data as "replayInfo".
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish)
        {
            MusicManager.instance.stopBG();
            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("cellId", cellId);
                dictionary.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dictionary.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                UIManager.instance.ShowUI("WarGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dictionary, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> puzzleParam = new Dictionary<string, object>();
                puzzleParam.Add("cellId", cellId_photo);
                puzzleParam.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                puzzleParam.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, puzzleParam, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                // A normal win also reports the puzzle id, the error and hint counts and the whole
                // seconds played.
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                param.Add("checkNum", Global_Data.Instance.errorIndex);
                param.Add("remindNum", Global_Data.Instance.tipsIndex);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                // Hour-challenge wins also send "status" 1, and the result panel returns to
                // HourChallenge_Panel instead of the answer table.
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    param.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                Debuger.Log("复盘数据大小：" + Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));
                // A "试玩" title sends that title in place of a difficulty name; otherwise
                // DifficultyName is indexed by level - 1, so level 1 reads entry 0.
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, param, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, param, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
            }
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        }
        else
        {
            // Error limit reached. The isPause check makes this branch act once; while
            // ResurgenceUI is open, isPause stays true.
            if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
            {
                if (isPause)
                {
                    return;
                }
                MusicManager.instance.stopBG();
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
                }
                else
                {
                    ADManager.Instance.DisposeBanner();
                }
                // With a revive left the player is offered ResurgenceUI, and its answer comes back
                // through onMoive; without one, the loss is reported with only the puzzle id.
                if (Global_Data.Instance.resurgenceIndex > 0)
                {
                    isPause = true;
                    UIManager.instance.ShowUI("ResurgenceUI");
                }
                else
                {
                    isPause = false;
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                    Dictionary<string, object> loseParam = new Dictionary<string, object>();
                    loseParam.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                    if (TitleName.text == "试玩")
                    {
                        EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, loseParam, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                    }
                    else
                    {
                        EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, loseParam, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                    }
                }
            }
            error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;
            // A hint count of zero or below is shown as "0".
            TextTipsNum.text = ((Global_Data.Instance.haveTipsIndex > 0) ? Global_Data.Instance.haveTipsIndex.ToString() : "0");
            // The clock runs only while not paused and not won. Example: GameTimeIndex 125.4 gives
            // minutes 2 and seconds 5, shown as "02:05".
            if (!isPause && !sudoku_Checkerboard.isFullAndWin)
            {
                Global_Data.Instance.GameTimeIndex += Time.deltaTime;
                int minutes = (int)(Global_Data.Instance.GameTimeIndex / 60f);
                int seconds = (int)Global_Data.Instance.GameTimeIndex % 60;
                Elapsed_Time.text = minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');
            }
            // canShowBanner is cleared before the banner is shown, so each loaded banner is shown
            // once; callback 0 makes room for it with ChangeLayout and callback 1 restores the
            // layout with RemakeLayout.
            if (ADManager.Instance.canShowBanner)
            {
                Debuger.Log("加载完毕，调用banner广告");
                ADManager.Instance.canShowBanner = false;
                ADManager.Instance.ShowExpressBannerAd(delegate (int i)
                {
                    switch (i)
                    {
                        case 0:
                            ChangeLayout();
                            break;
                        case 1:
                            RemakeLayout();
                            break;
                    }
                });
            }
            // While a banner is showing, its time adds up and the banner is replayed each time
            // RePlayTime is reached; the timer resets to zero, so any overshoot is dropped.
            if (ADManager.Instance.isShowing)
            {
                ADManager.Instance.renderTime += Time.deltaTime;
                if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
                {
                    ADManager.Instance.renderTime = 0f;
                    ADManager.Instance.RePlayBanner();
                }
            }
            // The Android back key leaves the game only when no pause, win, hint request, black
            // panel or purchase overlay is active.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && !isPause && !sudoku_Checkerboard.isFullAndWin && !autoTipsLock && !sudoku_Checkerboard.Black_Panel.gameObject.activeSelf && !BG.gameObject.activeSelf)
            {
                onClose();
            }
        }
    }

    /// <summary>
    /// Keeps the clock right across app switches: on pause the time is saved and a timestamp taken;
    /// on resume the wall-clock gap is added. Example: 30 seconds in the background adds 30 to
    /// GameTimeIndex. A game the player had already paused gets neither, since its clock is
    /// stopped.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
            if (!isPause)
            {
                PauseTime = DateTime.Now;
            }
        }
        else if (!isPause)
        {
            Global_Data.Instance.GameTimeIndex += (float)(DateTime.Now - PauseTime).TotalSeconds;
        }
    }

    /// <summary>
    /// Moves the board and the button rows to leave room for a banner. The iPhone X branch pins
    /// fixed top anchors and returns; RemakeLayout reverses each value set here.
    /// </summary>
    private void ChangeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 220f);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(base.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(base.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
            return;
        }
        // Other screens shift the whole panel up 110 units and move the title and back button down
        // to -240, tinting them blue.
        base.transform.localPosition = new Vector3(0f, 110f, 0f);
        TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240f);
        TitleName.color = Color_Table.GetColor("#5795FF");
        error_Text.transform.localPosition = new Vector3(-350f, error_Text.transform.localPosition.y);
        Transform transform = UnityHelper.Find(base.transform, "Titel/return_Button");
        transform.localPosition = new Vector3(transform.localPosition.x, -240f);
        transform.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");
        // Only screens taller than 1.8 move the tips box, and only those under 2.1666667 also
        // re-anchor the boards and button rows. Example: 1080x2160 (2.0) gets both, 1080x2400
        // (2.22) gets only the tips box, and 1080x1920 (1.78) gets neither.
        if ((float)Screen.height / (float)Screen.width > 1.8f)
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);
            if ((float)Screen.height / (float)Screen.width < 2.1666667f)
            {
                sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                UnityHelper.Find(base.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                UnityHelper.Find(base.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
            }
        }
    }

    /// <summary>
    /// Restores the layout used without a banner: middle-center anchors, panel at the origin, and
    /// white title and back arrow at their lower positions. The screen-ratio tests match
    /// ChangeLayout, so the two undo each other.
    /// </summary>
    private void RemakeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(base.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            UnityHelper.Find(base.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
            return;
        }
        base.transform.localPosition = Vector3.zero;
        TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122f);
        TitleName.color = Color.white;
        Transform transform = UnityHelper.Find(base.transform, "Titel/return_Button");
        transform.localPosition = new Vector3(transform.localPosition.x, -120f);
        transform.transform.GetChild(0).GetComponent<Image>().color = Color.white;
        error_Text.transform.localPosition = new Vector3(-440f, error_Text.transform.localPosition.y);
        if ((float)Screen.height / (float)Screen.width > 1.8f)
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            if ((float)Screen.height / (float)Screen.width < 2.1666667f)
            {
                sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                UnityHelper.Find(base.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                UnityHelper.Find(base.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
            }
        }
    }

    /// <summary>
    /// A digit press from NUM_BUTTON is written into the selected cell, as a candidate mark when
    /// pencil mode is on.
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }

    /// <summary>
    /// Takes nine per-digit counts; digit i+1 gets OnOff(false) once its count reaches 9 and
    /// OnOff(true) otherwise. The array must hold at least nine entries.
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

    /// <summary>
    /// Shows which candidates the selected cell holds. With no selection (now_Select below 0)
    /// nothing changes.
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        if (sudoku_Checkerboard.now_Select < 0)
        {
            return;
        }
        // In pencil mode each button's dot keeps the full point colour when that candidate is set,
        // or is multiplied by (0.5, 0.5, 0.5, 0.3) to look faded, and the buttons shrink to 0.6.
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
                    Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f);
                }
                Num_Button_Array[i].Self.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            return;
        }
        // Outside pencil mode the buttons simply return to full size; the dot colours are left as
        // they were.
        for (int j = 0; j < 9; j++)
        {
            Num_Button_Array[j].Self.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Clears the selected cell by writing digit 0 with candidate mode off; it is ignored after a
    /// win.
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.playEffect("clear");
        // The shake moves 30 units and yoyos back (two loops) only when the image is set and no
        // shake is already running.
        if (!ErasureAni && Erasure != null)
        {
            ErasureAni = true;
            Erasure.transform.DOLocalMoveX(30f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(delegate
            {
                ErasureAni = false;
            });
        }
        sudoku_Checkerboard.WriteGrid(0, false);
    }

    /// <summary>
    /// Handles pause-menu codes: 0 and -1 toggle pause, 1 pauses, deletes the saved progress and
    /// leaves, 2 pauses and restarts the same puzzle, 3 opens settings. Every code then repaints
    /// the candidate marks.
    /// </summary>
    private void onPausePage(int what)
    {
        switch (what)
        {
            case 0:
                onPause();
                break;
            case 1:
                onPause();
                // Hour-challenge progress rows are deleted by libraryId, with single quotes
                // doubled inside the quoted value; other types are deleted by numeric typeId.
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[1] { "libraryId" }, new string[1] { "=" }, new string[1] { "'" + (sudoku_Checkerboard.nowAswer.libraryId + "").Replace("'", "''") + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[1] { "typeId" }, new string[1] { "=" }, new string[1] { ((int)sudoku_Checkerboard.nowAswer.AnswerType).ToString() });
                    }
                }
                // The connection is closed even when opening it failed.
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2:
                onPause();
                // The empty suffix makes onGameInfo reuse RecordSuffix as the title, and
                // isContinue false resets the counters and the record.
                onGameInfo(sudoku_Checkerboard.nowAswer.AnswerType, "", isContinue: false);
                break;
            case 3:
                OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING, 0);
                break;
            case -1:
                onPause();
                break;
        }
        // With candidate colouring on, visible candidates are reset to the normal colour and those
        // matching the selected cell's digit are highlighted. Example: a selected 5 highlights
        // Candidate_Num[4] in every unfilled cell that shows it.
        if (Global_Data.Instance.isCandidateColor)
        {
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a != 0f)
                        {
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                if (sudoku_Checkerboard.now_Select >= 0 && sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0 && !sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0f && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0f)
                {
                    sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                }
            }
            return;
        }
        // With colouring off, only the reset to the normal colour runs; hidden candidates (alpha
        // 0) stay hidden.
        for (int k = 0; k < 81; k++)
        {
            if (!sudoku_Checkerboard.grid_Button[k].isAnswer && sudoku_Checkerboard.grid_Button[k].isCandidate)
            {
                for (int l = 0; l < 9; l++)
                {
                    if (sudoku_Checkerboard.grid_Button[k].Candidate_Num[l].color.a != 0f)
                    {
                        sudoku_Checkerboard.grid_Button[k].Candidate_Num[l].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles pause; it does nothing after a win or in war and puzzle modes. Pausing covers the
    /// board and opens Pause_PopUp, and resuming removes the cover and calls AutoKeyBoard(true).
    /// </summary>
    public void onPause()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            return;
        }
        MusicManager.instance.playEffect("touch");
        isPause = !isPause;
        if (isPause)
        {
            sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(true);
            OpenUI("Pause_PopUp");
        }
        else
        {
            sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
            sudoku_Checkerboard.AutoKeyBoard(true);
        }
    }

    /// <summary>
    /// Undo pops the newest step, redraws it, then rebuilds data and final_data from the board and
    /// stores them in record_Answer and the database so saved progress follows the undo.
    /// </summary>
    public void onRevocation()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            Recall_Step recall_Date_Step = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard.Draw_Revocation_Grid(recall_Date_Step);
            sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
            sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
        }
        else if (!ani_logic)
        {
            ani_logic = true;
            Revocation_Tips.transform.position = UnityHelper.Find(base.gameObject.transform, "Array_Button/Button_Revocation").position;
            Color color = Revocation_Tips.color;
            color.a = 1f;
            Revocation_Tips.color = color;
            Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0f, 200f, 0f), 1.5f);
            Revocation_Tips.DOFade(0f, 1.5f).OnComplete(delegate
            {
                ani_logic = false;
            });
        }
    }

    /// <summary>
    /// Hint request, ignored after a win or while another request is pending. War and puzzle modes
    /// always go through a rewarded ad, which the Windows editor skips by calling onADClose at
    /// once.
    /// </summary>
    public void onAutoTips()
    {
        if (sudoku_Checkerboard.isFullAndWin || autoTipsLock)
        {
            return;
        }
        TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
        MusicManager.instance.playEffect("ai");
        bool isVip = Global_Data.Instance.getUserisVIP();
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("onAD", name, 0);
            }
            else
            {
                ADManager.Instance.Play(delegate (bool succ)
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
        else if (Global_Data.Instance.haveTipsIndex > 0 || isVip)
        {
            Global_Data.Instance.tipsIndex++;
            Global_Data.Instance.haveTipsIndex--;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            sudoku_Checkerboard.onAI();
            autoTipsLock = true;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("isFree", 1);
            AnswerService.useRemind(this, dictionary, delegate (object obj)
            {
                if (CommonUtil.getStatus(obj) == "success")
                {
                    // Logging on success: VIP hints log the VIP event, a hint granted by an ad
                    // only clears isMovie, and other hints log the free event.
                    if (isVip)
                    {
                        TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                    }
                    else if (isMovie)
                    {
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
                    Debuger.Log("获取失败" + ((LitJson.JsonData)obj).ToJson());
                }
                autoTipsLock = false;
            });
        }
        else
        {
            BG.gameObject.SetActive(true);
            if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BG.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                BG.GetChild(2).gameObject.SetActive(false);
            }
            zuanshiNum.text = "你当前拥有钻石：0";
            // The lock is held until the balance reply, so Buy cannot act on a stale zuanshiIndex
            // from before this query.
            autoTipsLock = true;
            UserService.findUserMoneyByUserId(this, null, delegate (object moneyObj)
            {
                autoTipsLock = false;
                if (CommonUtil.getStatus(moneyObj) == "success")
                {
                    LitJson.JsonData jsonData = (LitJson.JsonData)moneyObj;
                    if (jsonData != null && jsonData["money"]["userMoney"] != null)
                    {
                        zuanshiNum.text = "你当前拥有钻石：" + jsonData["money"]["userMoney"];
                        zuanshiIndex = int.Parse(jsonData["money"]["userMoney"].ToString());
                    }
                }
                else
                {
                    Debuger.Log("获取宝石数失败");
                }
            });
        }
    }

    /// <summary>
    /// Starts or resumes a normal game: it clears the war flags, applies skin, layout and banner,
    /// loads the puzzle for this type, sets the title, and for a new game resets all counters and
    /// creates the saved record.
    /// </summary>
    private void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        // The banner path is taken for a non-VIP player with no banner time left on skin 0.
        // Otherwise a changed skin is applied (ChangeSkin finishes with RemakeLayout), or
        // RemakeLayout runs by itself.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out var _) && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaObject @static = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        @static.Call("onBanner", name, 120);
                    }
                    else
                    {
                        @static.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / (float)Screen.width < 2.0925925f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd();
                }
            }
        }
        else if (SkinType != Global_Data.Instance.SkinType)
        {
            SkinType = Global_Data.Instance.SkinType;
            ChangeSkin();
        }
        else
        {
            RemakeLayout();
        }
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        // The hint button is hidden for hour challenges.
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }
        Debuger.Log("开始一局新游戏" + type + "---" + Suffix + "---" + Global_Data.Instance.record_Answer[(int)type].AnswerType);
        // nowAswer is the record_Answer entry for this type, so changes made through either name
        // reach the other, as the later resets of data on both show.
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        // Each of the 81 characters must be one digit: sudokuAnswer fills the solution and
        // sudokuInfo the starting grid. Example: character '0' becomes 0.
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        int level = sudoku_Checkerboard.nowAswer.level;
        // Title rules: empty keeps the remembered title, "Random" and "试玩" set the title directly,
        // hour challenges show the suffix as given, and the rest show the difficulty plus the
        // suffix padded to two digits, e.g. "7" becomes "…：07".
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else if (Suffix == "Random")
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level - 1];
            RecordSuffix = TitleName.text;
        }
        else if (Suffix == "试玩")
        {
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
        // The error counter is hidden when neither user_model nor isErrorRestrict is set, and it
        // is hidden for every hour challenge.
        if ((!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict) || AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)
        {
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
        // A resumed game replays its saved move record onto the board and keeps the saved
        // counters.
        if (isContinue)
        {
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data, "");
            return;
        }
        // A new game clears the saved moves, the errors, the clock and the hints used; VIP players
        // start with 2 hints and others with 1, and each game gets one revive.
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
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
        // Hour challenges are saved in the library table and other types in the answer table.
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[(int)type]);
        }
        else
        {
            Global_Data.Instance.CreateNewAnswerDB(Global_Data.Instance.record_Answer[(int)type]);
        }
    }

    /// <summary>
    /// Starts a war game: it remembers the id for the result, sets the war flag and shows "AD" on
    /// the hint badge. The setup mirrors onGameInfo, but the title is the suffix as given, errors
    /// are hidden, no hints are stored since they come from ads, and no saved record is made.
    /// </summary>
    private void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out var _) && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaObject @static = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        @static.Call("onBanner", name, 120);
                    }
                    else
                    {
                        @static.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / (float)Screen.width < 2.0925925f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd();
                }
            }
        }
        else if (SkinType != Global_Data.Instance.SkinType)
        {
            SkinType = Global_Data.Instance.SkinType;
            ChangeSkin();
        }
        else
        {
            RemakeLayout();
        }
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }
        Debuger.Log("开始一局新游戏" + type + "---" + Suffix + "---" + Global_Data.Instance.record_Answer[(int)type].AnswerType);
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        error_Text.gameObject.SetActive(false);
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }

    /// <summary>
    /// Starts a photo puzzle game in the same way as onWarGameInfo, but keeps the id in
    /// cellId_photo and sets the puzzle flag instead of the war flag.
    /// </summary>
    private void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out var _) && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaObject @static = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        @static.Call("onBanner", name, 120);
                    }
                    else
                    {
                        @static.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / (float)Screen.width < 2.0925925f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd();
                }
            }
        }
        else if (SkinType != Global_Data.Instance.SkinType)
        {
            SkinType = Global_Data.Instance.SkinType;
            ChangeSkin();
        }
        else
        {
            RemakeLayout();
        }
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }
        Debuger.Log("开始一局新游戏" + type + "---" + Suffix + "---" + Global_Data.Instance.record_Answer[(int)type].AnswerType);
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        error_Text.gameObject.SetActive(false);
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }

    /// <summary>
    /// Applies the current global skin. Color_Table holds shared colour strings, so they are set
    /// before the 81 cells and the grid lines are recoloured from them. Any skin prefab instance
    /// under Skin_Up or Skin_Down is removed first.
    /// </summary>
    private void ChangeSkin()
    {
        // Only the first child is destroyed, so each holder is expected to keep at most one skin
        // instance.
        if (Skin_Up.childCount > 0)
        {
            UnityEngine.Object.Destroy(Skin_Up.GetChild(0).gameObject);
        }
        if (Skin_Down.childCount > 0)
        {
            UnityEngine.Object.Destroy(Skin_Down.GetChild(0).gameObject);
        }
        // Skin 0 restores the default colours and the atlas sprites, shows the white backdrop and
        // hides the skin background by setting its alpha to 0.
        if (Global_Data.Instance.SkinType == 0)
        {
            TitleName.transform.parent.GetComponent<Image>().color = Color.white;
            WriteBG.gameObject.SetActive(true);
            Skin_BG.color = new Color(0f, 0f, 0f, 0f);
            Debug.Log("设置颜色值");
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
            for (int k = 0; k < 81; k++)
            {
                if (sudoku_Checkerboard.grid_Button[k].isAnswer)
                {
                    sudoku_Checkerboard.grid_Button[k].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else if (sudoku_Checkerboard.grid_Button[k].isError)
                {
                    sudoku_Checkerboard.grid_Button[k].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    sudoku_Checkerboard.grid_Button[k].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
            }
            UnityHelper.Find(base.transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pause");
            Image component = UnityHelper.Find(base.transform, "return_Button").GetChild(0).GetComponent<Image>();
            component.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            component.SetNativeSize();
            // Calling OnEnable again makes each digit button refresh its look with the restored
            // colours.
            for (int l = 0; l < Num_Button_Array.Length; l++)
            {
                Num_Button_Array[l].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            onOff_Candidate.Click(true);
            for (int m = 0; m < Sudoku_Line.GetChild(0).childCount; m++)
            {
                Sudoku_Line.GetChild(0).GetChild(m).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int n = 0; n < Sudoku_Line.GetChild(1).childCount; n++)
            {
                Sudoku_Line.GetChild(1).GetChild(n).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(2).childCount; i++)
            {
                Sudoku_Line.GetChild(2).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            UnityHelper.Find(base.transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_backout");
            UnityHelper.Find(base.transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_eraser_0");
            UnityHelper.Find(base.transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_allpen");
            UnityHelper.Find(base.transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_tips_1");
            // Selecting the current cell again repaints the board highlights with the new colours.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            return;
        }
        // Any other skin loads art from the "skin_beach" bundle through coroutines; each callback
        // applies its sprite only if it is not null, so a missing asset keeps the previous art.
        TitleName.transform.parent.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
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
        Color_Table.TEXT_CCCCC = "#0000FF";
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
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", delegate (Sprite sp)
        {
            if (sp != null)
            {
                Skin_BG.sprite = sp;
                Skin_BG.color = Color.white;
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", delegate (Sprite sp)
        {
            if (sp != null)
            {
                UnityHelper.Find(base.transform, "Pause_Btn").GetChild(0).GetComponent<Image>()
                    .sprite = sp;
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", delegate (Sprite sp)
        {
            if (sp != null)
            {
                Image closeImage = UnityHelper.Find(base.transform, "return_Button").GetChild(0).GetComponent<Image>();
                closeImage.sprite = sp;
                closeImage.SetNativeSize();
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", delegate (GameObject cr)
        {
            UnityEngine.Object.Instantiate(cr, Skin_Up);
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", delegate (GameObject cr)
        {
            UnityEngine.Object.Instantiate(cr, Skin_Down);
        }));
        // "skin_btn_0" is requested twice: once as the digit buttons' normal sprite and once as
        // the pencil toggle's background.
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", delegate (Sprite sp)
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
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", delegate (Sprite sp)
        {
            if (sp != null)
            {
                for (int i = 0; i < Num_Button_Array.Length; i++)
                {
                    Num_Button_Array[i].S2 = sp;
                }
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pen", delegate (Sprite sp)
        {
            if (sp != null)
            {
                onOff_Candidate.BtnImage.sprite = sp;
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", delegate (Sprite sp)
        {
            if (sp != null)
            {
                onOff_Candidate.transform.transform.GetComponent<Image>().sprite = sp;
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
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", delegate (Sprite sp)
        {
            if (sp != null)
            {
                UnityHelper.Find(base.transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>()
                    .sprite = sp;
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", delegate (Sprite sp)
        {
            if (sp != null)
            {
                UnityHelper.Find(base.transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>()
                    .sprite = sp;
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_note", delegate (Sprite sp)
        {
            if (sp != null)
            {
                UnityHelper.Find(base.transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>()
                    .sprite = sp;
            }
        }));
        StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", delegate (Sprite sp)
        {
            if (sp != null)
            {
                UnityHelper.Find(base.transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>()
                    .sprite = sp;
            }
        }));
        // Repaints the selection now; art loaded later by the coroutines appears when each request
        // completes.
        sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
        // Skinned screens drop the banner and go back to the layout used without one.
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        RemakeLayout();
    }

    /// <summary>
    /// Answer from ResurgenceUI. A nonzero value revives the player: the error count is set to 2,
    /// one revive is used and both are saved. Zero reports the loss the same way the error-limit
    /// branch of Update does.
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        if (what != 0)
        {
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex--;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
            return;
        }
        UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
        if (TitleName.text == "试玩")
        {
            EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dictionary, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
        }
        else
        {
            EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dictionary, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
        }
    }

    /// <summary>
    /// Counts a wrong entry, saves the count for this answer type and reports the check to the
    /// server; the reply is only logged.
    /// </summary>
    private void onErrorNum()
    {
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        MusicManager.instance.playEffect("no");
        AnswerService.useCheck(this, null, delegate (object obj)
        {
            if (CommonUtil.getStatus(obj) == "success")
            {
                Debuger.Log("错误发送成功");
            }
            else
            {
                Debuger.Log("扣费失败" + ((LitJson.JsonData)obj).ToJson());
            }
        });
    }

    /// <summary>
    /// Reward after an ad. It asks for the next ad and closes the purchase overlay. In war or
    /// puzzle mode the hint is applied on the spot with no counter change; otherwise one stored
    /// hint is added and isMovie is set.
    /// </summary>
    private void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            sudoku_Checkerboard.onAI();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("isFree", 1);
            AnswerService.useRemind(this, dictionary, delegate (object obj)
            {
                if (CommonUtil.getStatus(obj) == "success")
                {
                    TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                }
            });
            return;
        }
        Global_Data.Instance.haveTipsIndex++;
        Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
        isMovie = true;
        TalkingdataManager.Instance.Event("AI_movie");
        if (!jumpLock)
        {
            jumpLock = true;
            // The hint button jumps 10 units in place once over 0.5 seconds, two loops, and
            // jumpLock prevents another jump from starting while it plays.
            AIButton.transform.DOJump(AIButton.transform.position, 10f, 1, 0.5f).SetLoops(2).OnComplete(delegate
            {
                jumpLock = false;
            });
        }
    }

    private void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// A failed or cancelled ad only shows a tip; no hint is granted and no counter changes.
    /// </summary>
    private void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }

    private void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }
}
