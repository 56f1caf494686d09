/*
 * Runs the play screen for the SilkRoad puzzle variants and the hour challenge. It loads the
 * chosen puzzle from Global_Data into the Sudoku_Checkerboard_SilkRoad board and routes keypad,
 * erase, undo, pause and hint input to that board. Each frame it decides whether the game is won,
 * lost or still running. Board widgets and popups reach it through EventCenter events, which
 * OnEnable subscribes and OnDisable removes. onGameInfo must run before play, because it fills
 * nowAswer and the board lists that every other handler reads. Error, hint, revive and time
 * counters live in Global_Data and are saved through it, while skin and banner state decide the
 * layout.
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using System.Text;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Derives from BaseUI, whose currentUIType, OpenUI and RigisterBtnOnClick it uses; every child
/// widget it touches is looked up by path under its own transform in Awake.
/// </summary>
public class SilkRoadAnswerPanel : BaseUI
{
    /// <summary>
    /// Keypad buttons for the digits: index i holds the button whose Num is i + 1, so digit d sits
    /// at index d - 1.
    /// </summary>
    private Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];
    /// <summary>
    /// Last skin this panel applied; onGameInfo compares it with Global_Data.Instance.SkinType so
    /// ChangeSkin runs only when the skin differs.
    /// </summary>
    private int SkinType;
    /// <summary>
    /// True while the pause overlay or the revive screen holds play; it stops the clock in Update
    /// and keeps the error-limit branch from reopening ResurgenceUI on every frame.
    /// </summary>
    public bool isPause;
    private Text TitleName;
    private Sudoku_Checkerboard_SilkRoad sudoku_Checkerboard;
    private OnOff_Candidate onOff_Candidate;
    public Text Elapsed_Time, Revocation_Tips;
    /// <summary>
    /// Set while the empty-undo tip is animating, so repeated undo presses do not restart the 1.5
    /// second float and fade.
    /// </summary>
    private bool ani_logic;
    public Text error_Text;
    public int tipsIndex, haveTipsIndex;
    /// <summary>
    /// Last title written by onGameInfo; a restart with an empty suffix shows it again so the title
    /// survives the restart.
    /// </summary>
    private string RecordSuffix = "";
    /// <summary>
    /// Set while the hint button's jump tween runs in onADClose, so a second reward callback does
    /// not start an overlapping jump.
    /// </summary>
    private bool jumpLock = false;
    private Button AIButton;
    private Text TextTipsNum;
    public Transform BG;
    public Text zuanshiNum;
    /// <summary>
    /// Balance parsed from the userMoney field of the last successful findUserMoneyByUserId reply
    /// in onAutoTips; it stays 0 until a reply arrives, and the Buy button compares it with the
    /// price.
    /// </summary>
    private int zuanshiIndex;
    public Button Moive;
    public Button Buy;
    public GameObject vip;
    private GameObject WriteBG;
    private Image Skin_BG;
    private Transform Skin_Up, Skin_Down, Sudoku_Line;
    /// <summary>
    /// Wall-clock moment the app went to background, read by OnApplicationPause to add the time
    /// spent away to the game clock.
    /// </summary>
    private DateTime PauseTime;
    /// <summary>
    /// Held while a hint, purchase or balance request waits for the server; onAutoTips, Buy and the
    /// Android back key ignore input while it is set, and each server callback clears it whether
    /// the call succeeded or not.
    /// </summary>
    private bool autoTipsLock = false;
    /// <summary>
    /// Set by onADClose after a rewarded video grants a hint; the next successful hint report
    /// clears it instead of logging the free-hint analytics event.
    /// </summary>
    public bool isMovie = false;

    /// <summary>
    /// Caches child widgets by path and wires every button once, so the paths here must match the
    /// prefab hierarchy; listeners added here last for the object's lifetime, unlike the event
    /// subscriptions in OnEnable.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // Keypad children are named 1 to 9, so child i + 1 becomes button index i with Num set to
        // i + 1.
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }

        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();

        sudoku_Checkerboard = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard_SilkRoad").gameObject.AddComponent<Sudoku_Checkerboard_SilkRoad>();

        // Keypad child 10 is the pencil toggle that switches writes between final digits and
        // candidates.
        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        // Toggling pencil mode flips the toggle, switches every keypad button's candidate dots to
        // match, then refreshes which dots are lit for the selected cell.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            onOff_Candidate.Click(false);
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });

        vip = UnityHelper.Find(transform, "Array_Button/Button_Hint/vip").gameObject;

        error_Text = UnityHelper.Find(gameObject.transform, "Error_Num").GetComponent<Text>();

        TitleName = UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();

        // The return button goes through onClose, which does nothing once the board is won.
        RigisterBtnOnClick("Titel/return_Button", delegate (PointerEventData go)
        {
            onClose();
        });
        RigisterBtnOnClick("Array_Button/Button_Revocation", delegate (PointerEventData go) { onRevocation(); });
        RigisterBtnOnClick("Array_Button/Button_Erasure", delegate (PointerEventData go) { onErasure(); });

        // The hint button calls onAutoTips directly; the PAY_BACK_ANSERT event reaches the same
        // method.
        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        AIButton.onClick.AddListener(onAutoTips);

        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();

        RigisterBtnOnClick("Pause_Btn", delegate (PointerEventData go) { onPause(); });

        // BG is the hint purchase dialog; its first child is a button that only hides it.
        BG = UnityHelper.Find(transform, "BG");
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Rewarded video for a free hint: with isShanhu set and not on iOS, the Android activity's
        // onAD method is called with this object's name and 0; otherwise ADManager plays the ad
        // and routes success to onADClose and failure to onADFailed.
        Moive.onClick.AddListener(delegate ()
        {
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo1 = jc1.GetStatic<AndroidJavaObject>("currentActivity");
                jo1.Call("onAD", name, 0);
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
        Buy = UnityHelper.Find(transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(delegate ()
        {
            // The lock stops a second purchase while the previous useRemind call is still
            // unanswered.
            if (autoTipsLock) return;
            autoTipsLock = true; 
            // zuanshiIndex holds the balance fetched when the dialog opened. If it is below the
            // price CONSUME_TYPE_REMIND, the lock is released at once and the player gets a short
            // tip when isNoPay is set, or otherwise the NoMoneyUI screen plus a NOMONEY_OR_NOVIP
            // broadcast of 0.
            if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
            {
                autoTipsLock = false;
                if (Global_Data.Instance.isNoPay)
                {
                    UIManager.instance.ShowTips("钻石不足", 0f ,0f,0f, true);
                }
                else
                {
                    BG.gameObject.SetActive(false);
                    UIManager.instance.ShowUI("NoMoneyUI");
                    EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
                }
                Debuger.Log("余额不足");
                return;
            }
            BG.gameObject.SetActive(false);
            // The hint is counted and applied to the board before the server answers; the
            // useRemind reply, sent with isFree 0, only logs and releases the lock, so a failed
            // charge leaves the hint in place.
            Global_Data.Instance.tipsIndex++; 
            TalkingdataManager.Instance.Event("AI_buy_"+ sudoku_Checkerboard.nowAswer.AnswerType+"_level_"+ sudoku_Checkerboard.nowAswer.level);
            sudoku_Checkerboard.onAI();
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("isFree", 0);
            AnswerService.useRemind(this, dict, delegate (object obj) {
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
        // The third child of the purchase frame shows the price, read once here.
        UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();

        // Skin targets: WriteBG is the plain backdrop shown for skin 0, Skin_BG takes the bundle
        // background image, and Skin_Up and Skin_Down receive instantiated bundle prefabs.
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;
        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_SilkRoad/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_SilkRoad/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_SilkRoad/Sudoku_Checkerboard_Down/Sudoku_Line");

    }

    /// <summary>
    /// Subscribes to board and popup events each time the panel is shown. Each AddListener here has
    /// a matching RemoveListener in OnDisable with the same signature, and the two lists must
    /// change together or a hidden panel keeps receiving events.
    /// </summary>
    private void OnEnable()
    {
        Debuger.Log("答题层加载监听");
        EventCenter.AddListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.AddListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.AddListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.AddListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.AddListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.AddListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.AddListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.AddListener<int>(eEventType.MOVIE, onMoive);
        // Preloads a rewarded video so the purchase dialog's video button has one ready.
        ADManager.Instance.LoadAD();
        // Each showing starts in normal-digit mode: isOn is cleared before Click(true), the pen
        // sprite is reset, and the keypad dots are then hidden to match.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 9; i++) Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
    }

    private void OnDisable()
    {
        Debuger.Log("答题层卸载监听");
        EventCenter.RemoveListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.RemoveListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.RemoveListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.RemoveListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.RemoveListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.RemoveListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.RemoveListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.RemoveListener<int>(eEventType.MOVIE, onMoive);
    }

    /// <summary>
    /// Leaves the puzzle for the level table. It saves the elapsed time, removes the banner,
    /// restores the default layout and tells Answer_Table_Panel which SilkRoad tab to refresh. It
    /// does nothing once the board is full and won, because the win path in Update handles that
    /// exit.
    /// </summary>
    private void onClose()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.stopBG();
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
        // Banner removal follows one rule throughout this panel: when isShanhuBanner is set on
        // Android the native activity's hideBanner is called, otherwise ADManager's DisposeBanner.
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        // RemakeLayout undoes the shift that ChangeLayout made for the banner, so the panel starts
        // from its default positions next time.
        RemakeLayout();
        UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
        // Each SilkRoad type maps to its own tab name; any other type, such as HOUR_CHALLENGE,
        // sends no ON_UPDATE.
        if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_NINE)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkNine");
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_JC)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkJC");
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_DIAGONAL)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkDiagonal");
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_PARITY)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkParity");
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_NOCONTINUE)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkNoContinue");
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_BL)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkBL");
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_KILLER)
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkKiller");
    }

    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame runs in a fixed order: apply a pending skin change, check for a win, check
        // the error limit, refresh the labels and the clock, then service the banner and the
        // Android back key. SkinTypeChange is cleared first, so the skin and banner work below
        // runs once per change.
        if (Global_Data.Instance.SkinTypeChange)
        {
            Global_Data.Instance.SkinTypeChange = false;
            if (Global_Data.Instance.SkinType != 0) MusicManager.instance.playBG("skin_beach", "skin_music");
            else MusicManager.instance.stopBG();
            SkinType = Global_Data.Instance.SkinType;
            ChangeSkin();
            DateTime outTime;
            // A banner is requested only for non-VIP users with no active banner-free period on
            // the default skin; ChangeLayout first makes room for it.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outTime)
                && Global_Data.Instance.SkinType == 0 && Global_Data.Instance.SkinType == 0)
            {
                ChangeLayout();
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // On the native path, screens whose height minus 80 is at most 16/9 of the
                    // width get offset 120; all others get 0.
                    if ((Screen.height - 80) / (float)Screen.width <= (16 / 9f))
                    {
                        jo.Call("onBanner", name, 120);
                    }
                    else
                    {
                        jo.Call("onBanner", name, 0);
                    }
                }
                else
                {
                    // On the ADManager path, 1080x1920 gives 1840/1080 ≈ 1.70, which is at most
                    // 16/9, so offset 40. 1080x2160 gives 2080/1080 ≈ 1.93, above 16/9, and
                    // 2160/1080 = 2.0 is below the next bound, so offset 60. 1080x2400 gives about
                    // 2.22, so offset 0.
                    if ((Screen.height - 80) / (float)Screen.width <= (16 / 9f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else
                    {
                        if (Screen.height / (float)Screen.width < 2.0925925f)
                        {
                            ADManager.Instance.LoadExpressBannerAd(60);
                        }
                        else
                        {
                            ADManager.Instance.LoadExpressBannerAd(0);
                        }
                    }
                }
            }
        }

        // Both flags are required so the results screen appears only after the win animation has
        // finished. The report carries the global hint count and the replay string in
        // nowAswer.data.
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish)
        {
            MusicManager.instance.stopBG();
            // Time is cast to whole seconds, so 125.9 seconds is reported as 125, and checkNum
            // carries the error count.
            Dictionary<string, object> dictionary = new Dictionary<string, object>
                    {
                        { "libraryId", sudoku_Checkerboard.nowAswer.libraryId},
                        { "checkNum", Global_Data.Instance.errorIndex},
                        { "remindNum", Global_Data.Instance.tipsIndex },
                        { "time", (int)Global_Data.Instance.GameTimeIndex },
                        { "replayInfo", sudoku_Checkerboard.nowAswer.data }
                    };
            // Hour-challenge wins add status 1 to the report and return to HourChallenge_Panel;
            // every other type returns to Answer_Table_Panel.
            if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
            {
                dictionary.Add("status", 1);
                UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
            }
            else
            {
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            }
            Debuger.Log("复盘数据大小：" + Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));
            // For the 试玩 title the result label is that title; otherwise it is DifficultyName at
            // level - 1, so level must be at least 1 and within the table.
            if (TitleName.text == "试玩")
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dictionary, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
            else
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dictionary, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            // Returning keeps the clock from advancing and the error check from running on a won
            // board.
            return;
        }

        // Error limit reached. When isPause is already set, the revive screen or the pause screen
        // is up, and the branch waits until onMoive or a resume clears it.
        if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
        {
            if (isPause)
            {
                return;
            }
            MusicManager.instance.stopBG();

            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }

            // With a revive left, play freezes and ResurgenceUI opens, and its answer comes back
            // through the MOVIE event to onMoive. With none left, the loss is reported at once,
            // carrying only the libraryId.
            if (Global_Data.Instance.resurgenceIndex > 0)
            {
                isPause = true;
                UIManager.instance.ShowUI("ResurgenceUI");
            }
            else
            {
                isPause = false;
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                Dictionary<string, object> dictionary1 = new Dictionary<string, object>
                    {
                        { "libraryId", sudoku_Checkerboard.nowAswer.libraryId}
                    };
                if (TitleName.text == "试玩")
                    EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dictionary1, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                else
                    EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dictionary1, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
        // Shows errors over the limit; onGameInfo decides whether the label is visible at all.
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;

        // VIP hints still decrement haveTipsIndex, which can fall below zero, so the label shows
        // "0" for any count of 0 or less.
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex <= 0 ? "0" : Global_Data.Instance.haveTipsIndex.ToString();

        // The clock advances by frame time only while play is neither paused nor won.
        if (!isPause && !sudoku_Checkerboard.isFullAndWin)
        {
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;
            // Minutes and seconds come from the float total: 125.7 seconds gives m = 2 and s = 125
            // % 60 = 5, shown as 02:05. PadLeft only pads, so 100 minutes or more shows three
            // digits.
            int m = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int s = (int)Global_Data.Instance.GameTimeIndex % 60;
            Elapsed_Time.text = m.ToString().PadLeft(2, '0') + ":" + s.ToString().PadLeft(2, '0');
        }

        // canShowBanner is raised elsewhere once a banner has loaded; the callback's 0 shifts the
        // layout for the banner and 1 restores the default layout.
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            ADManager.Instance.ShowExpressBannerAd(delegate (int i)
            {
                if (i == 0)
                {
                    ChangeLayout();
                }
                else if (i == 1)
                {
                    RemakeLayout();
                }
            });
        }
        // While a banner is showing, renderTime adds up frame time; each time it reaches
        // RePlayTime the banner is replayed and the count restarts from 0.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }

        //Android返回按键控制
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The back key is ignored while paused, after a win, during a hint request or
                // while Black_Panel is shown, and it closes the puzzle only when the purchase
                // dialog is hidden.
                if (isPause || sudoku_Checkerboard.isFullAndWin || autoTipsLock || sudoku_Checkerboard.Black_Panel.gameObject.activeSelf) return;
                if (!BG.gameObject.activeSelf) { onClose(); }
            }
        }
    }

    /// <summary>
    /// Saves the elapsed time when the app goes to background. If play was running, it adds the
    /// real time spent away on return, so 30 seconds in background adds 30 to GameTimeIndex.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);

            // PauseTime is taken only when play is unpaused, and only then is time added back, so
            // time away behind the pause screen is not counted.
            if (!isPause)
            {
                PauseTime = DateTime.Now;
            }
        }
        else
        {
            if (!isPause)
            {
                Global_Data.Instance.GameTimeIndex += (float)((DateTime.Now - PauseTime).TotalSeconds);
            }
        }
    }

    /// <summary>
    /// Moves the board to leave room for a banner: board children 1 to 4 and the upper board layer
    /// are anchored top-center at -850, the action row at -1478 and the keypad at -1742.
    /// RemakeLayout holds the matching default values, so the two methods must be edited together.
    /// </summary>
    private void ChangeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220);

            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

            sudoku_Checkerboard.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

            sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
        }
        else
        {
            // Outside iPhone X, the whole panel shifts up 110, and the title and return button
            // move to y -240 in colour #5795FF; board anchoring then depends on the aspect ratio.
            transform.localPosition = new Vector3(0, 110, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");
            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
            Transform color_Btn = UnityHelper.Find(transform, "Titel/return_Button");
            color_Btn.localPosition = new Vector3(color_Btn.localPosition.x, -240);
            color_Btn.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");

            // Only tall screens are re-anchored. At 1080x2160 the ratio is 2.0, so the tips frame
            // rises to 150 and the board moves. At 1080x2400, about 2.22, only the tips frame
            // moves. At 1080x1920, about 1.78, neither moves.
            if (((float)Screen.height / (float)Screen.width) > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                if (((float)Screen.height / (float)Screen.width) < 2.1666666666f)
                {
                    sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

                    sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

                    sudoku_Checkerboard.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

                    sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

                    UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
                }
            }
        }
    }
    /// <summary>
    /// Restores the default positions with the same iPhone X and ratio tests as ChangeLayout: board
    /// parts middle-center at y 110, action row at -528, keypad at -792, and title and return
    /// button white at their original heights.
    /// </summary>
    private void RemakeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

            sudoku_Checkerboard.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

            sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
        }
        else
        {
            transform.localPosition = Vector3.zero;
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
            TitleName.color = Color.white;
            Transform color_Btn = UnityHelper.Find(transform, "Titel/return_Button");
            color_Btn.localPosition = new Vector3(color_Btn.localPosition.x, -120);
            color_Btn.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);

            if (((float)Screen.height / (float)Screen.width) > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if (((float)Screen.height / (float)Screen.width) < 2.1666666666f)
                {
                    sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

                    sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

                    sudoku_Checkerboard.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

                    sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

                    UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);

                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
                }
            }
        }
    }

    /// <summary>
    /// 激励视频结束后。进行回调进行失败或继续的操作
    /// </summary>
    /// <param name="what">0为失败，1为继续</param>
    public void onMoive(int what)
    {
        // Clearing isPause lets the clock run and lets Update's error check act again. Any value
        // other than 0 counts as a revive: the error count is set to 2 rather than 0, one revive
        // is spent and both are saved for this AnswerType, so with a limit of 3 the next mistake
        // ends the game.
        isPause = false;
        if (what == 0)
        {
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            Dictionary<string, object> dictionary1 = new Dictionary<string, object>
            {
                { "libraryId", sudoku_Checkerboard.nowAswer.libraryId}
            };
            if (TitleName.text == "试玩")
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dictionary1, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
            else
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dictionary1, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
        }
        else
        {
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex--;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        } 
    }

    /// <summary>
    /// Keypad presses arrive through the NUM_BUTTON event; the digit is written as a candidate when
    /// pencil mode is on, and nothing is written after a win.
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        if (sudoku_Checkerboard.isFullAndWin) return;
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }

    /// <summary>
    /// Array holds one count per digit in index order. A digit with 9 or more entries has its
    /// button switched off and any other digit's button is switched on, so Array needs at least 9
    /// entries.
    /// </summary>
    public void onUpdateNumButton(int[] Array)
    {
        for (int i = 0; i < 9; i++)
        {
            if (Array[i] >= 9) Num_Button_Array[i].OnOff(false);
            else Num_Button_Array[i].OnOff(true);
        }
    }

    /// <summary>
    /// Refreshes the keypad candidate dots for the selected cell; a now_Select below 0 means no
    /// cell is selected and leaves the keypad unchanged.
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        if (sudoku_Checkerboard.now_Select < 0) return;
        // In pencil mode each dot takes the full tint when that candidate shows in the cell and a
        // half-bright, 0.3-alpha tint when not, and the button art shrinks to 0.6; outside pencil
        // mode the art returns to full scale.
        if (onOff_Candidate.isOn)
        {
            for (int i = 0; i < 9; i++)
            {
                if (sudoku_Checkerboard.grid_Button[sudoku_Checkerboard.now_Select].CandidateShow[i])
                    Num_Button_Array[i].isHave = true;
                else
                    Num_Button_Array[i].isHave = false;
                if (Num_Button_Array[i].isHave) Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * Color.white;
                else Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f);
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
    /// Erasing writes 0 as a final digit; elsewhere only SudokuNowList values above 0 are treated
    /// as digits.
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin) return;
        MusicManager.instance.playEffect("clear");
        sudoku_Checkerboard.WriteGrid(0, false);
    }

    /// <summary>
    /// Handles choices from the pause popup. 0 and -1 toggle pause; 1 toggles, deletes the saved
    /// in-progress record and leaves; 2 toggles and restarts the same puzzle; 3 opens settings
    /// without touching pause. After any choice, candidate colours are recomputed from
    /// isCandidateColor.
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
                // The temporary record is matched by quoted libraryId for hour challenges and by
                // numeric typeId otherwise; the connection is closed even when opening failed.
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + sudoku_Checkerboard.nowAswer.libraryId + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { "" + (int)sudoku_Checkerboard.nowAswer.AnswerType });
                    }
                }
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2:
                onPause();
                // The restart passes an empty suffix, so onGameInfo keeps the previous title from
                // RecordSuffix, and isContinue false resets the counters and creates a new record.
                onGameInfo(sudoku_Checkerboard.nowAswer.AnswerType, "", false);
                break;
            case 3:
                OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING, 0);
                break;
            case -1:
                onPause();
                break;
        }
        // First, every visible candidate in a non-given pencil cell returns to CANDIDATE_NORMAL.
        if (Global_Data.Instance.isCandidateColor)
        {
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                    for (int j = 0; j < 9; j++)
                        if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a != 0)
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);

                // When isCandidateColor is on and the selected cell holds a digit, that digit's
                // candidate is then painted TEXT_CCCCC in every pencil cell; a selected 5 paints
                // Candidate_Num[4].
                if (sudoku_Checkerboard.now_Select >= 0 && sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0
                    && !sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate
                    && (sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a) != 0
                    && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                    sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
            }
        }
        else
        {
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                    for (int j = 0; j < 9; j++)
                        if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a != 0)
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
            }
        }
    }
    /// <summary>
    /// Toggles pause. Pausing covers the board with its pause overlay and opens Pause_PopUp;
    /// resuming hides the overlay and calls AutoKeyBoard(true). Each call flips the state, so a
    /// caller must know the current state to reach a given one.
    /// </summary>
    public void onPause()
    {
        if (sudoku_Checkerboard.isFullAndWin) return;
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
    /// Undo pops the newest Recall_Step and redraws it, rebuilds data and final_data from the
    /// board, and writes the answer to record_Answer and the database, so a resumed game matches
    /// the undone state.
    /// </summary>
    public void onRevocation()
    {
        if (sudoku_Checkerboard.isFullAndWin) return;
        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            Recall_Step recall_Step = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard.Draw_Revocation_Grid(recall_Step);
            sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
            sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
        }
        else if (!ani_logic)
        {
            // With nothing to undo, a tip rises 200 units from the undo button while fading out
            // over 1.5 seconds, and ani_logic blocks a restart until the fade completes.
            ani_logic = true;
            Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
            Color color = Revocation_Tips.color;
            color.a = 1;
            Revocation_Tips.color = color;
            Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
            Revocation_Tips.DOFade(0, 1.5f).OnComplete(delegate ()
            {
                ani_logic = false;
            });
        }
    }
    /// <summary>
    /// Uses a hint when one is held or the user is VIP; otherwise it opens the purchase dialog and
    /// fetches the balance. Both paths hold autoTipsLock until the server answers, and a won board
    /// or a held lock makes the call do nothing.
    /// </summary>
    public void onAutoTips()
    {
        if (sudoku_Checkerboard.isFullAndWin || autoTipsLock) return;
        TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
        MusicManager.instance.playEffect("ai");
        bool isVip = Global_Data.Instance.getUserisVIP();
        // VIP users also decrement haveTipsIndex, which can fall below 0. The hint is applied
        // before the server replies; the reply, sent with isFree 1, only chooses the analytics
        // event and releases the lock.
        if (Global_Data.Instance.haveTipsIndex > 0 | isVip)
        {
            Global_Data.Instance.tipsIndex++;
            Global_Data.Instance.haveTipsIndex--;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            sudoku_Checkerboard.onAI();
            autoTipsLock = true;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("isFree", 1);
            // The analytics event depends on why the hint was free: VIP, a rewarded video
            // (isMovie, cleared here) or a held hint.
            AnswerService.useRemind(this, dict, delegate (object obj) {
                if ("success" == CommonUtil.getStatus(obj))
                {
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
                    Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                }
                autoTipsLock = false;
            });
        }
        else
        {
            BG.gameObject.SetActive(true);
            // BG's child at index 2 is shown only when PlatformAD_Index is 6 or on iOS.
            if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BG.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                BG.GetChild(2).gameObject.SetActive(false);
            }
            // The balance text starts at 0, and zuanshiIndex keeps its earlier value until a reply
            // with userMoney arrives; a failed reply only logs.
            zuanshiNum.text = "你当前拥有钻石：" + "0";
            autoTipsLock = true;
            UserService.findUserMoneyByUserId(this, null, delegate (object moneyObj)
            {
                autoTipsLock = false;
                if ("success" == CommonUtil.getStatus(moneyObj))
                {
                    JsonData rs = (JsonData)moneyObj;
                    if (rs != null && rs["money"]["userMoney"] != null)
                    {
                        zuanshiNum.text = "你当前拥有钻石：" + rs["money"]["userMoney"].ToString();
                        // int.Parse expects userMoney to be an integer string.
                        zuanshiIndex = int.Parse(rs["money"]["userMoney"].ToString());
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
    /// Loads a puzzle of the given type into the board. It picks skin and banner layout, parses the
    /// givens and the variant markings from sudokuInfo, initialises the board and sets the title.
    /// It then either replays saved history (isContinue) or resets every per-game counter and
    /// creates a new saved record. It arrives through GAME_INFO and from the pause popup's restart.
    /// </summary>
    private void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);

        DateTime outTime;
        // Banner mode applies only to non-VIP users without a banner-free period on skin 0;
        // otherwise the panel reskins if the skin changed, or else restores the default layout.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outTime)
            && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if ((Screen.height - 80) / (float)Screen.width <= (16 / 9f))
                    {
                        jo.Call("onBanner", name, 120);
                    }
                    else
                    {
                        jo.Call("onBanner", name, 0);
                    }
                }
                else
                {
                    if ((Screen.height - 80) / (float)Screen.width <= (16 / 9f))
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else
                    {
                        if (Screen.height / (float)Screen.width < 2.0925925f)
                        {
                            ADManager.Instance.LoadExpressBannerAd(60);
                        }
                        else
                        {
                            ADManager.Instance.LoadExpressBannerAd(0);
                        }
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
        if (Global_Data.Instance.SkinType != 0) MusicManager.instance.playBG("skin_beach", "skin_music");
        else MusicManager.instance.stopBG();

        // Hints are hidden for the hour challenge.
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }

        // Markings from the previous puzzle are cleared first: diagonal lines, region grid, cage
        // lines, cage sums and every isJi flag, with great_color back to 1.
        sudoku_Checkerboard.XLine.SetActive(false);
        sudoku_Checkerboard.great_color = 1;
        sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.gameObject.SetActive(false);
        Sudoku_Line.gameObject.SetActive(true);

        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];

        // sudokuAnswer must hold at least 81 digit characters, one per cell in row-major order.
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());

            for (int j = 0; j < 4; j++)
            {
                sudoku_Checkerboard.grid_Button_kill[i].Line[j].gameObject.SetActive(false);
                sudoku_Checkerboard.height_Line[i].GetChild(0).GetChild(j).gameObject.SetActive(false);
            }
            sudoku_Checkerboard.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            sudoku_Checkerboard.grid_Button[i].isJi = false;
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        Debuger.Log(sudoku_Checkerboard.nowAswer.AnswerType);

        // Killer sudokuInfo is split on ';'. Segment 0 holds the 81 givens, and each later segment
        // is one cage of '|'-separated two-digit cells ending in the cage sum. Cell "34" is row 3,
        // column 4, index 3 * 9 + 4 = 31, and the segment 00|01|10|12 makes a cage of cells 0, 1
        // and 9 with sum 12.
        if (type == AnswerType.SPECIAL_SILKROAD_KILLER)
        {
            string[] grid_array = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(new char[] { ';' });
            Debuger.Log(grid_array.Length);
            for (int i = 1; i < grid_array.Length; i++)
            {
                string[] grid_data = grid_array[i].Split(new char[] { '|' });
                List<int> contour_grid = new List<int>();

                for (int j = 0; j < grid_data.Length - 1; j++)
                {
                    int point_x = int.Parse(grid_data[j][0].ToString());
                    int point_y = int.Parse(grid_data[j][1].ToString());
                    contour_grid.Add(point_x * 9 + point_y);
                }
                sudoku_Checkerboard.Contour(contour_grid, int.Parse(grid_data[grid_data.Length - 1].ToString()));
            }

            // Givens come from segment 0, not from the raw info string.
            for (int i = 0; i < 81; i++)
            {
                sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(grid_array[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_SILKROAD_JC)
        {
            // This variant lists cells separated by ',' with no total. Each region is outlined and
            // kept in ALLHeightLight_List, and the region grid replaces the standard box lines.
            sudoku_Checkerboard.ALLHeightLight_List.Clear();
            Sudoku_Line.gameObject.SetActive(false);
            sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.gameObject.SetActive(true);
            string[] grid_array = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(new char[] { ';' });

            for (int i = 1; i < grid_array.Length; i++)
            {
                string[] grid_data = grid_array[i].Split(new char[] { ',' });
                List<int> contour_grid = new List<int>();

                for (int j = 0; j < grid_data.Length; j++)
                {
                    int point_x = int.Parse(grid_data[j][0].ToString());
                    int point_y = int.Parse(grid_data[j][1].ToString());
                    contour_grid.Add(point_x * 9 + point_y);
                }
                sudoku_Checkerboard.Contour(contour_grid);
                sudoku_Checkerboard.ALLHeightLight_List.Add(contour_grid);
            }
            for (int i = 0; i < 81; i++)
            {
                sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(grid_array[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_SILKROAD_PARITY || type == AnswerType.SPECIAL_SILKROAD_BL)
        {
            // Parity and BL flag the listed cells with isJi instead of outlining them, and use
            // great_color 0.75.
            sudoku_Checkerboard.great_color = 0.75f;
            string[] grid_array = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(new char[] { ';' });
            Debuger.Log(grid_array.Length);
            for (int i = 1; i < grid_array.Length; i++)
            {
                string[] grid_data = grid_array[i].Split(new char[] { ',' });

                for (int j = 0; j < grid_data.Length; j++)
                {
                    int point_x = int.Parse(grid_data[j][0].ToString());
                    int point_y = int.Parse(grid_data[j][1].ToString());
                    sudoku_Checkerboard.grid_Button[point_x * 9 + point_y].isJi = true;
                }
            }
            for (int i = 0; i < 81; i++)
            {
                sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(grid_array[0][i].ToString());
            }
        }
        else
        {
            // Other variants use the plain format, where the first 81 characters of sudokuInfo are
            // the givens; the diagonal type also shows the X lines.
            if (type == AnswerType.SPECIAL_SILKROAD_DIAGONAL)
            {
                sudoku_Checkerboard.XLine.SetActive(true);
            }
            for (int i = 0; i < 81; i++)
            {
                sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
            }
        }

        // The undo stack is cleared before Initialize_Checkerboard, so undo never reaches into the
        // previous puzzle; any history replay happens after initialisation.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();

        int level = sudoku_Checkerboard.nowAswer.level;
        // An empty suffix reuses the previous title, "Random" uses the difficulty name, and 试玩 and
        // hour-challenge suffixes are shown as given. Anything else is the difficulty plus a
        // two-digit number: level 3 with suffix 7 gives DifficultyName[2] followed by ：07.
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

        //用户模块显示错误提示
        if ((Global_Data.Instance.user_model || Global_Data.Instance.isErrorRestrict) && sudoku_Checkerboard.nowAswer.AnswerType != AnswerType.HOUR_CHALLENGE)
            error_Text.gameObject.SetActive(true);
        else
            error_Text.gameObject.SetActive(false);

        // The VIP badge on the hint button follows the current VIP state.
        if (Global_Data.Instance.getUserisVIP())
        {
            vip.SetActive(true);
        }
        else
        {
            vip.SetActive(false);
        }

        // Continuing replays data and final_data onto the freshly initialised board, and the
        // counters keep their saved values.
        if (isContinue)
        {
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data, "");
        }
        else
        {
            // A new game clears the saved strings in both record_Answer and nowAswer. It zeroes
            // errors, time and hints used, grants 2 hints to VIP users and 1 otherwise, allows one
            // revive, and creates a fresh database record, a library record for the hour
            // challenge.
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
            if (type == AnswerType.HOUR_CHALLENGE)
            {
                Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[(int)type]);
            }
            else
            {
                Global_Data.Instance.CreateNewAnswerDB(Global_Data.Instance.record_Answer[(int)type]);
            }
        }
    }

    /// <summary>
    /// Applies Global_Data.Instance.SkinType. Skin 0 sets the default palette and atlas sprites at
    /// once; any other skin uses the skin_beach palette and loads its art through coroutines. The
    /// palette lives in static Color_Table fields, so every reader of those fields sees the change,
    /// not only this panel.
    /// </summary>
    private void ChangeSkin()
    {
        // Each non-zero skin change instantiates one prefab per holder, so removing the first
        // child keeps a later switch from stacking a second one.
        if (Skin_Up.childCount > 0)
        {
            Destroy(Skin_Up.GetChild(0).gameObject);
        }
        if (Skin_Down.childCount > 0)
        {
            Destroy(Skin_Down.GetChild(0).gameObject);
        }
        if (Global_Data.Instance.SkinType == 0)
        {
            TitleName.transform.parent.GetComponent<Image>().color = Color.white;
            WriteBG.gameObject.SetActive(true);
            Skin_BG.color = new Color(0, 0, 0, 0);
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
            sudoku_Checkerboard.XLine_m1.color = new Color(144f / 255, 144f / 255, 144f / 255, 146f / 255);
            sudoku_Checkerboard.XLine_m2.color = new Color(144f / 255, 144f / 255, 144f / 255, 146f / 255);
            Color_Table.KILLER = "#000000";
            // Cage sums and cage lines take the KILLER colour.
            for (int i = 0; i < 81; ++i)
            {
                sudoku_Checkerboard.grid_Button_kill[i].LeftNum.color = Color_Table.GetColor(Color_Table.KILLER);
                for (int j = 0; j < 4; ++j)
                {
                    sudoku_Checkerboard.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            // Digits already on the board are recoloured for the new palette: givens use
            // TEXT_ANSWER, wrong entries TEXT_ERROR and other entries TEXT_CORRECT.
            for (int i = 0; i < 81; ++i)
            {
                if (sudoku_Checkerboard.grid_Button[i].isAnswer)
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                else
                {
                    if (sudoku_Checkerboard.grid_Button[i].isError)
                        sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                    else
                        sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }


                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard.height_Line[i].GetChild(0).GetChild(j).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
                }
            }
            UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pause");
            Image returnImage = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            returnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            returnImage.SetNativeSize();
            for (int i = 0; i < Num_Button_Array.Length; ++i)
            {
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            onOff_Candidate.Click(true);
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; ++i)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; ++i)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(2).childCount; ++i)
            {
                Sudoku_Line.GetChild(2).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(0).childCount; ++i)
            {
                sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(1).childCount; ++i)
            {
                sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_backout");
            UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_eraser_0");
            UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_allpen");
            UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_tips_1");
            // Re-selecting the current cell repaints its highlight in the new colours. The return
            // skips the banner removal and RemakeLayout at the end, which only non-zero skins
            // reach.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            return;
        }
        else
        {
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
            Color_Table.TEXT_CCCCC = "#0000FF";
            sudoku_Checkerboard.XLine_m1.color = new Color(162f / 255, 100f / 255, 22f / 255, 146f / 255);
            sudoku_Checkerboard.XLine_m2.color = new Color(162f / 255, 100f / 255, 22f / 255, 146f / 255);
            Color_Table.KILLER = "#DE6500";
            for (int i = 0; i < 81; ++i)
            {
                sudoku_Checkerboard.grid_Button_kill[i].LeftNum.color = Color_Table.GetColor(Color_Table.KILLER);
                for (int j = 0; j < 4; ++j)
                {
                    sudoku_Checkerboard.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            for (int i = 0; i < 81; ++i)
            {
                if (sudoku_Checkerboard.grid_Button[i].isAnswer)
                    sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                else
                {
                    if (sudoku_Checkerboard.grid_Button[i].isError)
                        sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                    else
                        sudoku_Checkerboard.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }


                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard.height_Line[i].GetChild(0).GetChild(j).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
                }
            }
            // Each bundle asset loads in its own coroutine, and each callback ignores a null
            // sprite, so the old art stays in place. Nothing orders the callbacks, and assets may
            // arrive in any order after this method returns.
            Debug.Log("加载皮肤");

            //替换棋盘主题
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    Skin_BG.sprite = sp;
                    Skin_BG.color = Color.white;
                }
            }));
            //暂停按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            //退出按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    Image returnImage = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                    returnImage.sprite = sp;
                    returnImage.SetNativeSize();
                }
            }));

            //标题背景-上
            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", delegate (GameObject cr)
            {
                Instantiate(cr, Skin_Up);
            }));
            //标题背景-下
            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", delegate (GameObject cr)
            {
                Instantiate(cr, Skin_Down);
            }));

            //按钮的常态按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    // skin_btn_0 serves both as the keypad's normal state and, below, as the
                    // pencil toggle background; S2 holds the pressed state.
                    for (int i = 0; i < Num_Button_Array.Length; ++i)
                    {
                        Num_Button_Array[i].S1 = sp;
                        Num_Button_Array[i].OnEnable();
                    }
                }
            }));
            //按钮的点击状态
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; ++i)
                    {
                        Num_Button_Array[i].S2 = sp;
                    }
                }
            }));
            //候选数的按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pen", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    onOff_Candidate.BtnImage.sprite = sp;
                }
            }));
            //候选数状态下的背景按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    onOff_Candidate.transform.GetComponent<Image>().sprite = sp;
                    onOff_Candidate.Click(true);
                }
            }));
            //线的颜色
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; ++i)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; ++i)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(2).childCount; ++i)
            {
                Sudoku_Line.GetChild(2).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(0).childCount; ++i)
            {
                sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(1).childCount; ++i)
            {
                sudoku_Checkerboard.Sudoku_Checkerboard_HeightLine.GetChild(0).GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            //撤销按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            //擦除按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            //全候选数按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_note", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            //AI按钮
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", delegate (Sprite sp)
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            // Re-selection runs before the coroutines finish, so colours update now and sprites
            // follow as they load.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
        }
        // Any non-default skin hides the banner and uses the default layout.
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        RemakeLayout();
    }

    /// <summary>
    /// Counts a wrong entry, saves it for this type, plays the error sound and reports it with
    /// useCheck, whose reply only logs; Update compares the new count with all_Error_Idex on the
    /// next frame.
    /// </summary>
    private void onErrorNum()
    {
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        MusicManager.instance.playEffect("no");
        AnswerService.useCheck(this, null, delegate (object obj) {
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
    /// 视频播放完成回调
    /// </summary>
    /// <param name="transactionId"></param>
    void onADClose(string transactionId)
    {
        // Reward after a video: reloads the next ad, closes the purchase dialog, adds one hint and
        // saves it, and sets isMovie so the next hint's analytics skip the free-hint event.
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);

        Global_Data.Instance.haveTipsIndex++;

        Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
        isMovie = true;
        TalkingdataManager.Instance.Event("AI_movie");
        if (!jumpLock)
        {
            // The hint button jumps 10 units back to its own position, two loops of 0.5 seconds
            // each, unless a jump is already running.
            jumpLock = true;
            AIButton.transform.DOJump(AIButton.transform.position, 10f, 1, 0.5f).SetLoops(2).OnComplete(delegate ()
            {
                jumpLock = false;
            });
        }
    }

    /// <summary>
    /// 视频播放完成回调
    /// </summary>
    /// <param name="transactionId"></param>
    void ADFinish(string transactionId)
    {
        // Only logs.
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// 视频播放错误回调
    /// </summary>
    /// <param name="transactionId"></param>
    void onADFailed(string transactionId)
    {
        // Logs and shows a tip; the dialog stays open and no hint is granted.
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调", 0f, 0f, 0f, true);
    }

    /// <summary>
    /// 视频播放中回调（抖音）
    /// </summary>
    /// <param name="transactionId"></param>
    void onADAppActivated(string transactionId)
    {
        // Only logs.
        Debug.Log("下载激活");
    }
}
