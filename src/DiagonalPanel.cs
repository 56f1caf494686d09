/*
 * Runs the play screen for a diagonal Sudoku board. It wires the number keys, candidate toggle,
 * undo, erase, hint, pause and close buttons to a Sudoku_Checkerboard_Diagonal component and to
 * the shared Global_Data singleton. A game starts when a GAME_INFO, GAME_WAR_INFO or
 * GAME_PHOTO_INFO event arrives. That handler copies the stored puzzle into the board, resets the
 * counters and picks the skin, layout and banner placement. After that, Update polls every frame
 * for a skin change, a finished win, or reaching the error limit; it also advances the clock and
 * refreshes the banner. Hints come free, are bought with currency through the BG dialog, or are
 * granted after a rewarded video.
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// A BaseUI form. Awake sets its form type, show mode and transparency, and UIManager opens and
/// closes it by name through ShowUI. The other panels it switches to are named by string.
/// </summary>
public class DiagonalPanel : BaseUI
{
    /// <summary>
    /// The skin this panel last applied. The game-start handlers compare it with
    /// Global_Data.Instance.SkinType so that ChangeSkin, which rebuilds colours and reloads bundle
    /// assets, runs only when the skin really differs. Otherwise they only reset the layout.
    /// </summary>
    private int SkinType;

    /// <summary>
    /// True while the game is paused or while the ResurgenceUI revive offer is open. While it is
    /// set, Update stops the clock, skips the error-limit check and ignores the Android back key.
    /// OnApplicationPause also reads it to decide whether time spent in the background counts.
    /// </summary>
    public bool isPause;

    /// <summary>
    /// The nine digit keys; entry i holds digit i+1. Awake fills it from the children
    /// "Number_Button/1" to "Number_Button/9", so the array order follows the key names, not the
    /// sibling order.
    /// </summary>
    Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];

    Text TitleName;

    /// <summary>
    /// The board component, added at runtime in Awake. Almost every action forwards to it and reads
    /// its nowAswer, grid_Button, now_Select and isFullAndWin state, so it must exist before any
    /// event handler runs.
    /// </summary>
    Sudoku_Checkerboard_Diagonal sudoku_Checkerboard;
    /// <summary>
    /// Switches between writing answers and writing candidates. Its isOn value is passed to
    /// WriteGrid on each key press and decides whether the keys show candidate dots.
    /// </summary>
    OnOff_Candidate onOff_Candidate;

    Image Erasure;
    /// <summary>
    /// Set while the erase icon's shake tween runs, so fast repeated taps do not start tweens that
    /// overlap. The tween's completion callback clears it.
    /// </summary>
    bool ErasureAni;

    //记录点击标题
    string RecordSuffix = "";

    //记录群类皮肤
    string cellId = "";
    /// <summary>
    /// Cell ids received with war games (cellId) and puzzle games (cellId_photo). They are put back
    /// into the result data under "cellId" when that game is won, through Update or oneKeyWin.
    /// </summary>
    string cellId_photo = "";
    #region 错误
    /// <summary>
    /// The clock label. Update writes it as two-digit minutes and seconds from
    /// Global_Data.Instance.GameTimeIndex.
    /// </summary>
    public Text Elapsed_Time;
    /// <summary>
    /// A floating message that onRevocation animates upward and fades out when there is nothing
    /// left to undo.
    /// </summary>
    public Text Revocation_Tips;
    /// <summary>
    /// True while the Revocation_Tips fade is running, so another undo tap on an empty stack does
    /// not restart the animation halfway through.
    /// </summary>
    bool ani_logic;
    #endregion
    #region 错误
    /// <summary>
    /// Shows the errors made against the allowed limit. The game-start handler hides it for hour
    /// challenges and when neither user_model nor isErrorRestrict is set. Update rewrites its text
    /// every frame either way.
    /// </summary>
    public Text error_Text;
    #endregion
    #region 提示
    public int tipsIndex;//公用
    public int haveTipsIndex;//公用
    /// <summary>
    /// Blocks a second jump animation of the hint button until the first finishes. onADClose sets
    /// it, and the tween's completion clears it.
    /// </summary>
    bool jumpLock;
    /// <summary>
    /// The hint button. It is hidden during hour challenges, and its click goes straight to
    /// onAutoTips. onADClose also makes it jump to show that a hint was granted.
    /// </summary>
    Button AIButton;
    /// <summary>
    /// The free-hint count on the hint button. Update refreshes it every frame from
    /// Global_Data.Instance.haveTipsIndex and shows "0" for zero or negative values.
    /// </summary>
    Text TextTipsNum;
    #endregion
    #region 回忆
    /// <summary>
    /// Root of the hint purchase dialog. Its child 0 closes it, and onAutoTips shows or hides child
    /// 2 depending on the platform check. While it is active, the Android back key does not close
    /// the panel.
    /// </summary>
    public Transform BG;
    public Text zuanshiNum;
    /// <summary>
    /// The currency balance last read from the server by onAutoTips. The Buy handler compares it
    /// with Global_Data.Instance.CONSUME_TYPE_REMIND. It keeps its old value, or 0 if never set,
    /// when the lookup fails.
    /// </summary>
    int zuanshiIndex;
    public Button Moive;
    public Button Buy;
    /// <summary>
    /// Badge on the hint button. onGameInfo labels it "VIP" and the war and puzzle handlers label
    /// it "AD". onGameInfo shows it only for VIP users.
    /// </summary>
    public GameObject vip;
    #endregion
    #region
    /// <summary>
    /// A plain backdrop that ChangeSkin shows only for the default skin (SkinType 0).
    /// </summary>
    GameObject WriteBG;
    #endregion
    #region 皮肤
    Image Skin_BG;
    /// <summary>
    /// Containers under the board that receive the instantiated skin decorations. ChangeSkin
    /// destroys their first child before it loads new ones, so each container holds at most one
    /// decoration at a time when swaps are not overlapping.
    /// </summary>
    Transform Skin_Up;
    Transform Skin_Down;
    /// <summary>
    /// Holder of the grid lines. ChangeSkin colours child 0 with SMALL_LINE, and children 1 and 2
    /// with BIG_LINE.
    /// </summary>
    Transform Sudoku_Line;
    #endregion
    //一键胜利
    public Button oneKeyWin;
    //Banner锁
    DateTime PauseTime;
    /// <summary>
    /// Set while a hint use or a balance lookup is waiting for the server. Until the callback
    /// clears it, onAutoTips, the Buy button and the Android back key do nothing, which stops a
    /// double tap from sending two requests.
    /// </summary>
    bool autoTipsLock;
    /// <summary>
    /// Set by onADClose after a rewarded video in a normal game. The next free hint clears it and
    /// skips the "AI_free_" analytics event, so a hint earned by video is not also counted as free.
    /// </summary>
    public bool isMovie;
    /// <summary>
    /// Runs once. It finds the child objects by path, attaches the Input_Num_Button,
    /// Sudoku_Checkerboard_Diagonal and OnOff_Candidate components, and registers every button
    /// handler. OnEnable and the event handlers use these references, so renaming a child path in
    /// the prefab makes Awake fail here.
    /// </summary>
    void Awake()
    {
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;
        for (int i = 0; i < 9; i++)
        {
            // Each key gets its own Input_Num_Button. Num is set to i+1, so index 0 is digit 1 and
            // index 8 is digit 9.
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }

        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();

        sudoku_Checkerboard = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard_Diagonal").gameObject.AddComponent<Sudoku_Checkerboard_Diagonal>();

        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        // Tapping the candidate toggle first flips its mode through Click(false). It then sets the
        // dot state on all nine keys and refreshes which candidates of the selected cell are
        // marked on the keys.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(() =>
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

        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) =>
        {
            onClose();
        });
        RigisterBtnOnClick("Array_Button/Button_Revocation", (PointerEventData go) =>
        {
            onRevocation();
        });

        RigisterBtnOnClick("Array_Button/Button_Erasure", (PointerEventData go) =>
        {
            onErasure();
        });
        // The erase button's second child is the icon that onErasure shakes. Its first child holds
        // the sprite that ChangeSkin replaces.
        Erasure = UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(1).GetComponent<Image>();

        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        //新增监听
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();

        RigisterBtnOnClick("Pause_Btn", (PointerEventData go) =>
        {
            onPause();
        });
        BG = UnityHelper.Find(transform, "BG");
        // Child 0 of BG is the dismiss control of the purchase dialog; it only hides BG.
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Watch a video for a hint. When ADManager.isShanhu is set on a platform other than
        // iPhone, the request goes to the Android activity's onAD method with this object's name
        // and 0. Otherwise ADManager.Play reports the result to onADClose or onADFailed.
        Moive.onClick.AddListener(() =>
        {
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", name, 0);
                return;
            }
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
        });
        Buy = UnityHelper.Find(transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        // The Buy handler spends currency on one hint. autoTipsLock makes a second tap do nothing
        // until the server answers.
        Buy.onClick.AddListener(() =>
        {
            if (autoTipsLock)
            {
                return;
            }
            autoTipsLock = true;
            // Balance check against the hint price. For example, with zuanshiIndex 5 and a price
            // of 10, the purchase stops here. With isNoPay set, only a short tip appears;
            // otherwise the dialog closes, NoMoneyUI opens and NOMONEY_OR_NOVIP is broadcast. The
            // lock is released at once on this path.
            if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
            {
                autoTipsLock = false;
                if (Global_Data.Instance.isNoPay)
                {
                    UIManager.instance.ShowTips("钻石不足", 0, 0, 0, true);
                }
                else
                {
                    //调出界面 引导购买
                    BG.gameObject.SetActive(false);
                    UIManager.instance.ShowUI("NoMoneyUI");
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                }
                Debuger.Log("余额不足");
                return;
            }
            //使用提示 加载提示板提示板
            BG.gameObject.SetActive(false);

            // On this path the hint is counted and logged, and onAI reveals a cell before the
            // server confirms the charge. The paid use is then reported with "isFree" set to 0.
            // The lock is cleared in the callback whether the server succeeds or fails.
            Global_Data.Instance.tipsIndex++;
            TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
            sudoku_Checkerboard.onAI();
            Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
            data.Add("isFree", 0);
            AnswerService.useRemind(this, data, (object obj) =>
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
        // Child 2 of BuyKuang shows the hint price. It is read once in Awake, so a later change to
        // CONSUME_TYPE_REMIND is not shown until the panel is created again.
        UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
        #region 皮肤
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;

        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();

        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Diagonal/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Diagonal/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_Diagonal/Sudoku_Checkerboard_Down/Sudoku_Line");
        #endregion


        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        // One-tap win button, visible only when Global_Data.canLogic is set. For war and puzzle
        // games it opens the matching results panel and broadcasts a WIN_LOSE win with replayInfo
        // "0" in place of the move history. In any other mode the click only hides the banner.
        oneKeyWin.onClick.AddListener(() =>
        {
            if (Global_Data.Instance.isWarGame)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                data.Add("cellId", cellId);
                data.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                data.Add("replayInfo", "0");

                UIManager.instance.ShowUI("WarGameResultsPanel");

                // DifficultyName is indexed with level - 1 because levels start at 1. Level 3
                // reads entry 2, and a level of 0 would read index -1.
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            if (Global_Data.Instance.isWarGame_Puzzle)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                data.Add("cellId", cellId_photo);
                data.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                data.Add("replayInfo", "0");

                UIManager.instance.ShowUI("PuzzleGameResultsPanel");

                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            // Hides the banner. With isShanhuBanner on Android the activity's hideBanner is
            // called; on other platforms ADManager disposes its banner. The same pair is repeated
            // wherever the panel leaves active play.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        });


    }


    /// <summary>
    /// Leaves the game for the panel it came from, chosen by mode. Both the close button and the
    /// Android back key in Update use it, and so does pause option 1.
    /// </summary>
    void onClose()
    {
        // Closing is ignored once the board is solved, so the player cannot leave while the win
        // result is still being shown.
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.stopBG();
        // Saves the elapsed time for the current answer first, so a later continue can resume the
        // clock from the same point.
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
        //Banner切换UI界面
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }

        // ChangeLayout moved the board and buttons to make room for the banner. RemakeLayout
        // restores those positions before another panel is shown.
        RemakeLayout();

        // The destination is checked in this order: war, puzzle, hour challenge, the "试玩" title,
        // then the answer table. The first match wins, so a set isWarGame flag overrides
        // everything after it.
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "DiagonalPanel");
        }
        else if (Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "DiagonalPanel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "DiagonalPanel");
        }
        else if (RecordSuffix == "试玩")
        {
            UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
        }
        else
        {
            UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "DiagonalPanel");
        }

    }
    void OnEnable()
    {
        Debuger.Log("答题层加载监听");
        // Game events reach the panel only while it is enabled. OnDisable removes exactly this set
        // with the same generic signatures, so any listener added here needs a matching removal
        // there.
        EventCenter.AddListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.AddListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.AddListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.AddListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);//新增答题标题Suffix
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_WAR_INFO, onWarGameInfo);//新增答题标题Suffix
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_PHOTO_INFO, onPhotoGameInfo);//新增答题标题Suffix
        EventCenter.AddListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.AddListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.AddListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        //新增
        EventCenter.AddListener<int>(eEventType.MOVIE, onMoive);
        //首次加载banner界面
        ADManager.Instance.LoadAD();

        //开启关闭候选状态

        onOff_Candidate.isOn = false;
        // Every enable starts in answer mode. isOn is forced to false before Click(true) refreshes
        // the toggle, the pen sprite is reset, and all keys drop their candidate dots.
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }

        // The one-tap win button is shown only when Global_Data.canLogic is set; the check runs on
        // each enable.
        if (Global_Data.Instance.canLogic)
        {
            oneKeyWin.gameObject.SetActive(true);
        }
        else
        {
            oneKeyWin.gameObject.SetActive(false);
        }
    }
    void OnDisable()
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
    void Start()
    {

    }
    /// <summary>
    /// Per-frame loop. It applies a pending skin change, reports a finished win or an error-limit
    /// loss, updates the labels and clock, runs the banner refresh timer and handles the Android
    /// back key, in that order.
    /// </summary>
    void Update()
    {
        // SkinTypeChange is a one-shot flag set elsewhere. Clearing it before the work means the
        // skin swap below runs once per change, not every frame.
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
            DateTime outTime;
            // A banner is placed only for non-VIP users with no banner-free time left, and only
            // with the default skin. ChangeLayout runs first so the board is already moved when
            // the banner appears.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outTime) && Global_Data.Instance.SkinType == 0)
            {
                if (Global_Data.Instance.SkinType == 0)
                {
                    ChangeLayout();

                    if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                        //传入广告id和显示Y座标
                        if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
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

                        // Banner shift for ADManager. On 1080x1920, (1840)/1080 = 1.70 gives 40.
                        // On 1080x2160, 2080/1080 = 1.93 fails the first test, and 2160/1080 = 2.0
                        // is below 2.0925925, giving 60. On 1080x2400, the ratio 2.22 gives 0.
                        if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
                        {
                            //传入Banner下移值
                            ADManager.Instance.LoadExpressBannerAd(40);
                        }
                        else if ((float)Screen.height / Screen.width < 2.0925925f)
                        {
                            //传入Banner下移值
                            ADManager.Instance.LoadExpressBannerAd(60);
                        }
                        else
                        {
                            //传入Banner下移值
                            ADManager.Instance.LoadExpressBannerAd(0);
                        }

                    }

                }

            }
        }

        // A win is reported only after the board's win animation has finished, not when the last
        // cell is filled. That keeps the results panel from covering the animation.
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish)
        {
            MusicManager.instance.stopBG();
            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                data.Add("cellId", cellId);
                data.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                // For war games, the win data carries the cell id, the whole seconds played and
                // the move history string nowAswer.data.
                data.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                UIManager.instance.ShowUI("WarGameResultsPanel");

                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);

            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                // Same report as war games, but with cellId_photo, and it opens
                // PuzzleGameResultsPanel.
                data.Add("cellId", cellId_photo);
                data.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                data.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");

                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);

            }
            else
            {

                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                // Regular games report the library id, error count, hints used, whole seconds and
                // move history. GameResults_Panel gets the panel to return to as its second ShowUI
                // argument.
                data.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                data.Add("checkNum", Global_Data.Instance.errorIndex);
                data.Add("remindNum", Global_Data.Instance.tipsIndex);
                data.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                data.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    // Only hour challenges add "status" 1 and return to HourChallenge_Panel
                    // afterwards.
                    data.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }

                // Logs the size of the replay string in bytes under the platform default encoding.
                Debuger.Log("复盘数据大小：" + System.Text.Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));

                // A game titled "试玩" sends that literal as its difficulty label instead of a
                // DifficultyName entry.
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, data, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }

            }

            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }

            // Returning here skips the loss check, clock, banner timer and back key on the frame
            // the win is reported.
            return;
        }
        // Loss check. For example, with errorIndex 3 and all_Error_Idex 3, the game ends unless a
        // revive is offered.
        if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
        {
            // While isPause is set, which includes the time the revive offer is open, this returns
            // early so the offer is not opened again every frame. The labels and clock below also
            // stop updating.
            if (isPause)
            {
                return;
            }

            MusicManager.instance.stopBG();

            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }


            // With a revive left, the game pauses and shows ResurgenceUI, and onMoive handles the
            // player's answer. Otherwise a loss is broadcast and the results panel opens.
            if (Global_Data.Instance.resurgenceIndex > 0)
            {
                isPause = true;
                UIManager.instance.ShowUI("ResurgenceUI");
            }
            else
            {
                isPause = false;
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                data.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, data, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }

            }
        }

        // Error label refreshed every frame, e.g. errorIndex 1 with limit 3 shows "错误：1 / 3".
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex <= 0 ? "0" : Global_Data.Instance.haveTipsIndex.ToString();

        // The clock runs only when the game is neither paused nor solved. It adds the frame time
        // in seconds to the shared GameTimeIndex.
        if (!isPause && !sudoku_Checkerboard.isFullAndWin)
        {
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;
            // shi is whole minutes and fen is the leftover seconds. With 125.4 s, shi = 2 and fen
            // = 5, so the label reads "02:05". Past 99 minutes the first part grows beyond two
            // digits.
            int shi = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int fen = (int)(Global_Data.Instance.GameTimeIndex % 60);

            Elapsed_Time.text = shi.ToString().PadLeft(2, '0') + ":" + fen.ToString().PadLeft(2, '0');
        }
        // canShowBanner is a one-shot signal from ADManager that a banner has loaded. It is
        // cleared before the banner is shown so the show call is made once.
        if (ADManager.Instance.canShowBanner)
        {

            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            // The banner callback reports 0 when the banner is shown, which moves the board to
            // leave room for it, and 1 when it is gone, which restores the default layout.
            ADManager.Instance.ShowExpressBannerAd((int i) =>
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
        // While a banner is showing, frame time adds up in ADManager.renderTime. When it reaches
        // RePlayTime, the counter restarts at 0 and the banner is replayed.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }

        // The Android back key closes the game only when nothing else is in progress. It is
        // ignored while paused, after a win, while a hint request is pending, while the board's
        // Black_Panel is active, or while the purchase dialog is open.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause)
            {
                return;
            }
            if (sudoku_Checkerboard.isFullAndWin)
            {
                return;
            }
            if (autoTipsLock)
            {
                return;
            }
            if (sudoku_Checkerboard.Black_Panel.gameObject.activeSelf)
            {
                return;
            }
            if (!BG.gameObject.activeSelf)
            {
                onClose();
            }
        }
    }

    /// <summary>
    /// Unity calls this when the app goes to the background or comes back. Going out saves the
    /// current time. Coming back adds the wall-clock seconds spent outside, because Update did not
    /// run during that time.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            //暂停游戏 保存记忆
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
            if (!isPause)
            {
                // The pause moment is recorded only for a running game. A game already paused by
                // the player should not gain background time on resume.
                PauseTime = DateTime.Now;
            }
        }
        else
        {
            if (!isPause)
            {
                // For example, an app left for 30 seconds while not paused gets 30 added to
                // GameTimeIndex. If isPause changed while the app was away, PauseTime may come
                // from an earlier pause.
                Global_Data.Instance.GameTimeIndex += (float)(DateTime.Now - PauseTime).TotalSeconds;
            }

        }
    }
    /// <summary>
    /// Moves the board and buttons to leave room for a banner. RemakeLayout undoes each value set
    /// here, so any position changed here must be changed there too.
    /// </summary>
    void ChangeLayout()
    {
        // On devices where isIphoneX is true, only the tips box, the board layers and the two
        // button rows are re-anchored to the top. The panel itself does not move.
        if (ADManager.Instance.isIphoneX())
        {
            // Children 1 and 2 of the board and the Sudoku_Checkerboard_Up under Black_Panel are
            // anchored together, so the board layers stay stacked on top of each other.
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220);


            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);

        }
        else
        {
            // On other devices the whole panel moves up 110 units. The title and back button drop
            // to y = -240 and take the accent colour, and the error label shifts to x = -350.
            base.transform.localPosition = new Vector3(0, 110, 0);

            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");

            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);

            Transform return_Button = UnityHelper.Find(transform, "Titel/return_Button");
            return_Button.localPosition = new Vector3(return_Button.localPosition.x, -240);
            return_Button.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");

            // Only tall screens re-anchor the board. On 1080x2160 the ratio 2.0 is above 1.8 and
            // below 2.1666667, so everything moves. On 1080x2400 (2.22) only the tips box moves.
            // On 1080x1920 (1.78) nothing under this test changes.
            if ((float)Screen.height / Screen.width > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                if ((float)Screen.height / Screen.width < 2.1666667f)
                {
                    sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
                }
            }
        }
    }
    /// <summary>
    /// Returns the board, buttons, title and error label to their banner-free places and colours,
    /// using the same device and ratio tests as ChangeLayout.
    /// </summary>
    void RemakeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);


            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);

        }
        else
        {
            // The panel goes back to local origin, the title and back button return to y = -122
            // and -120 with white colour, and the error label to x = -440.
            base.transform.localPosition = Vector3.zero;
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
            TitleName.color = Color.white;

            Transform return_Button = UnityHelper.Find(transform, "Titel/return_Button");
            return_Button.localPosition = new Vector3(return_Button.localPosition.x, -120);
            return_Button.transform.GetChild(0).GetComponent<Image>().color = Color.white;

            error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);

            if ((float)Screen.height / Screen.width > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if ((float)Screen.height / Screen.width < 2.1666667f)
                {
                    sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
                }
            }
        }

    }
    /// <summary>
    /// Handles the revive offer's answer and always clears isPause. A 0 ends the round as a loss.
    /// Any other value revives the player by setting the error count to 2, using up one revive and
    /// saving both values for this answer type.
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        if (what == 0)
        {
            //结束本轮答题
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
            data.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
            if (TitleName.text == "试玩")
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, data, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, data, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
        else
        {
            // The error count is set to 2, not 0. For example, with a limit of 3, one more mistake
            // ends the game. With a limit of 2, Update's check would fire again at once, and
            // because no revives are left, the loss is reported.
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex--;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);

        }

    }
    /// <summary>
    /// EventCenter sends NUM_BUTTON here from a key press. The digit is written as an answer or a
    /// candidate depending on the toggle, and input stops once the board is solved.
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }

        //调用输入代码
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }

    /// <summary>
    /// Enables or disables each key from a nine-entry count array sent with UPDATE_KEYBOARD. Entry
    /// i is for digit i+1: a value of 7 keeps that key active, and 9 or more turns it off. The
    /// array must have at least nine entries.
    /// </summary>
    public void onUpdateNumButton(int[] Array)
    {
        for (int i = 0; i < 9; i++)
        {
            if (Array[i] < 9)
            {
                Num_Button_Array[i].OnOff(true);
            }
            else
            {
                Num_Button_Array[i].OnOff(false);
            }
        }
    }

    /// <summary>
    /// Shows which candidates the selected cell holds on the digit keys. A negative now_Select
    /// means no cell is selected, and the keys are left as they are.
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        //非选中态退出函数
        if (sudoku_Checkerboard.now_Select < 0)
        {
            return;
        }
        //注脚点模式
        if (onOff_Candidate.isOn)
        {
            for (int i = 0; i < 9; i++)
            {
                // CandidateShow[i] of the selected cell marks whether digit i+1 is noted there. It
                // sets isHave on the matching key.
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
                    // A present candidate shows the dot at full colour. An absent one multiplies
                    // it by (0.5, 0.5, 0.5, 0.3), which darkens it and makes it mostly
                    // transparent.
                    Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * Color.white;
                }
                else
                {
                    Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f);
                }
                // In candidate mode the keys shrink to 0.6 scale. Answer mode below puts them back
                // to 1, so switching modes always sets the scale again.
                Num_Button_Array[i].Self.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
        }
        else
        {
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].Self.transform.localScale = new Vector3(1, 1, 1);
            }
        }

    }
    /// <summary>
    /// Clears the selected cell by writing digit 0 in answer mode. Nothing happens after a win.
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }

        //播放点击声音
        MusicManager.instance.playEffect("clear");

        if (!ErasureAni)
        {
            ErasureAni = true;
            // The icon moves 30 units along local x for 0.2 s and yoyos back over two loops.
            // ErasureAni is cleared only when the tween completes.
            Erasure.transform.DOLocalMoveX(30, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                ErasureAni = false;
            });
        }
        sudoku_Checkerboard.WriteGrid(0, false);
    }

    /// <summary>
    /// 弹出窗口反馈（只是方便增加多一种弹出窗口方式，主要供给H5版）
    /// </summary>
    /// <param name="what">0继续游戏null   1返回主页面ok  2重新开始ok</param>
    void onPausePage(int what)
    {
        // Handles choices from the pause pop-up: 0 resumes, 1 quits and deletes saved progress, 2
        // restarts the same puzzle, 3 opens settings, and -1 only toggles the pause. Every case
        // except 3 calls onPause, which flips isPause, so the choice also resumes the game.
        switch (what)
        {
            case 0:
                onPause();
                break;
            case 1:
                onPause();
                // Quitting removes the temporary save from the AnswerTemporaryData table. Hour
                // challenges are keyed by libraryId and other types by typeId.
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        // libraryId is built as a quoted SQL text literal. Any single quote inside
                        // it is doubled, so an id of a'b becomes 'a''b'.
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + ("" + sudoku_Checkerboard.nowAswer.libraryId).Replace("'", "''") + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard.nowAswer.AnswerType).ToString() });
                    }
                }
                // CloseConnection runs whether or not OpenSQLite succeeded. onClose then leaves
                // the game.
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2:
                onPause();
                // An empty Suffix makes onGameInfo keep the current title from RecordSuffix.
                // Passing false for isContinue resets the counters and creates a new save record.
                onGameInfo(sudoku_Checkerboard.nowAswer.AnswerType, "", false);

                break;
            case 3:
                // Settings opens on top of this panel, and the SETTINGPLAYING broadcast with 0
                // tells it that a game is in progress.
                base.OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING, 0);
                break;
            case -1:
                onPause();
                break;
        }

        //判断人员设置状态 并对点击过的格子修改颜色
        if (Global_Data.Instance.isCandidateColor)
        {
            // After any choice, every visible candidate digit in the empty cells returns to
            // CANDIDATE_NORMAL. Hidden candidates have alpha 0 and are skipped.
            for (int i = 0; i < 81; i++)
            {
                //更新其他答案
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a != 0)
                        {
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                // With isCandidateColor set and a cell selected that holds a value, matching
                // candidates are highlighted in other cells. For example, a selected 5 recolours
                // Candidate_Num[4] wherever that candidate is visible.
                if (sudoku_Checkerboard.now_Select >= 0 && sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0)
                {
                    if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                    {
                        //已存在的候选值设置
                        if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                        {
                            if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                            {
                                sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                            }
                        }

                    }
                }
            }
        }
        else
        {
            // Without the candidate colour setting, only the reset to CANDIDATE_NORMAL is done and
            // no digit is highlighted.
            for (int i = 0; i < 81; i++)
            {
                //更新其他答案
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a != 0)
                        {
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// Toggles the pause. It does nothing after a win and in war or puzzle games, which cannot be
    /// paused.
    /// </summary>
    public void onPause()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        if (Global_Data.Instance.isWarGame)
        {
            return;
        }
        if (Global_Data.Instance.isWarGame_Puzzle)
        {
            return;
        }
        //播放点击声音
        MusicManager.instance.playEffect("touch");

        // The pause flag flips on each call. The pop-up's callbacks (onPausePage) call this again
        // to resume.
        isPause = !isPause;

        if (isPause)
        {
            // Pausing shows the board cover so the puzzle cannot be studied while the clock is
            // stopped, and opens Pause_PopUp.
            sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(true);
            OpenUI("Pause_PopUp");
        }
        else
        {
            sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
            // Resuming hides the cover and calls the board's AutoKeyBoard with true.
            sudoku_Checkerboard.AutoKeyBoard(true);
        }
    }

    /// <summary>
    /// Undoes the last move from the shared Recall_Date_Step stack. When the stack is empty it
    /// shows a short floating message instead.
    /// </summary>
    public void onRevocation()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }


        //播放点击声音
        MusicManager.instance.playEffect("back");

        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            //执行撤销动画
            Recall_Step recall_Step = Global_Data.Instance.Recall_Date_Step.Pop();

            // The board redraws the popped step, then rebuilds both the history string and the
            // final grid string from its current state. The new strings replace the stored answer
            // in memory and in the database.
            sudoku_Checkerboard.Draw_Revocation_Grid(recall_Step);
            sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
            sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();

            // record_Answer is indexed by the numeric AnswerType value, and the same slot is read
            // back when a game of that type starts.
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
        }
        else
        {
            // The message starts at the undo button with full alpha, rises 200 units and fades to
            // 0 over 1.5 s. ani_logic blocks a restart until the fade finishes.
            if (!ani_logic)
            {
                ani_logic = true;
                Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
                Color color = Revocation_Tips.color;
                color.a = 1;
                Revocation_Tips.color = color;
                Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
                Revocation_Tips.DOFade(0f, 1.5f).OnComplete(() =>
                {
                    ani_logic = false;
                });
            }
        }


    }

    /// <summary>
    /// Gives one hint (onAI reveals a cell). War and puzzle games always go through a rewarded
    /// video. Normal games use a free hint while haveTipsIndex is above 0 or the user is VIP;
    /// otherwise they open the purchase dialog and fetch the balance. It is also called when
    /// PAY_BACK_ANSERT arrives.
    /// </summary>
    public void onAutoTips()
    {
        if (sudoku_Checkerboard.isFullAndWin || autoTipsLock)
        {
            return;
        }
        TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard.nowAswer.AnswerType+"_level_"+sudoku_Checkerboard.nowAswer.level);
        //播放点击声音
        MusicManager.instance.playEffect("ai");
        bool isVip = Global_Data.Instance.getUserisVIP();

        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            // In the Windows editor the video is skipped and the reward is granted at once through
            // onADClose.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                //播放Video广告界面
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", name, 0);
                return;
            }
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
        else
        {
            // A free hint counts as used and lowers haveTipsIndex. VIP users can go into negative
            // counts, which TextTipsNum shows as "0". The count is saved per answer type before
            // the cell is revealed.
            if (Global_Data.Instance.haveTipsIndex > 0 | isVip)
            {
                Global_Data.Instance.tipsIndex++;
                Global_Data.Instance.haveTipsIndex--;
                Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
                sudoku_Checkerboard.onAI();
                // The lock is set right after onAI, and the server callback clears it whatever the
                // result.
                autoTipsLock = true;

                Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
                data.Add("isFree", 1);
                AnswerService.useRemind(this, data, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        if (isVip)
                        {
                            TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                        }
                        else
                        {
                            // A hint earned by video sets isMovie in onADClose. Its first free use
                            // only clears the flag, so "AI_free_" is logged only for hints that
                            // came without a video.
                            if (isMovie)
                            {
                                isMovie = false;
                            }
                            else
                            {
                                TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                            }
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
                // No free hint left: the purchase dialog opens and its child 2 is shown only when
                // PlatformAD_Index is 6 or the app runs on iPhone.
                BG.gameObject.SetActive(true);
                if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    BG.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    BG.GetChild(2).gameObject.SetActive(false);
                }
                // The balance text shows 0 until the server answers. The lock stays set during the
                // lookup, so Buy cannot act on an outdated zuanshiIndex.
                zuanshiNum.text = "你当前拥有钻石：0";
                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, (object moneyObj) =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(moneyObj))
                    {
                        JsonData jd = (JsonData)moneyObj;
                        if (jd != null && jd["money"]["userMoney"] != null)
                        {
                            zuanshiNum.text = "你当前拥有钻石：" + jd["money"]["userMoney"];
                            // The balance is parsed as an int from the "money"/"userMoney" field.
                            // A non-numeric value would make int.Parse throw inside the callback.
                            zuanshiIndex = int.Parse(jd["money"]["userMoney"].ToString());

                        }
                    }
                    else
                    {
                        Debuger.Log("获取宝石数失败");
                    }

                });
            }

        }
    }

    /// <summary>
    /// Starts or continues a normal game of the given type. It clears the war and puzzle flags,
    /// unpauses, sets up skin, banner and music, loads the puzzle into the board, sets the title
    /// and, unless continuing, resets all counters and creates a new save.
    /// </summary>
    void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime outTime;
        // Same banner rule as Update: non-VIP, no banner-free time, default skin. A skin change is
        // applied before ChangeLayout so the layout is built on the current skin.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outTime) && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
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

                    if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / Screen.width < 2.0925925f)
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(0);
                    }

                }

            }

        }
        else
        {
            // Without a banner, a changed skin is applied through ChangeSkin. A skin other than 0
            // calls RemakeLayout itself, and an unchanged skin resets the layout directly.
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
        // Skin music plays with any skin other than 0; the default skin stops background music.
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }

        // Hour challenges hide the hint button; every other type shows it.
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

        // The puzzle is stored as 81-character strings, one digit per cell. Each character is
        // parsed on its own, so an answer string "534..." fills SudokuAnswerList with 5, 3, 4 and
        // so on. A non-digit character would throw.
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }

        // The undo history is cleared before the board is initialised, so undo cannot reach into
        // an earlier game.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        int level = sudoku_Checkerboard.nowAswer.level;
        // Title rules: an empty Suffix reuses the previous title, "Random" shows only the
        // difficulty name, "试玩" and hour challenges show Suffix as is, and anything else shows the
        // difficulty plus a two-digit number. For example, Suffix "7" at level 2 shows
        // DifficultyName[1] followed by "：07".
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

        // The error label is hidden for hour challenges or when neither user_model nor
        // isErrorRestrict is set.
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

        if (isContinue)
        {
            // Continuing replays the saved history and final grid into the board and returns
            // before anything is reset, so errors, time and hints keep their saved values.
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data, "");

            return;
        }
        //清理游戏应用数据
        Global_Data.Instance.record_Answer[(int)type].data = "";
        // A new game clears the stored history in record_Answer and on the board, then zeroes
        // errors, both time counters and hints used.
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // Free hints per new game: 2 for VIP users and 1 for others. One revive is allowed.
        if (Global_Data.Instance.getUserisVIP())
        {
            Global_Data.Instance.haveTipsIndex = 2;
        }
        else
        {
            Global_Data.Instance.haveTipsIndex = 1;
        }

        Global_Data.Instance.resurgenceIndex = 1;



        //新增思考 重新开局更新数据库
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            // Hour challenges create a new save keyed by library, while other types use the save
            // keyed by type. This matches how pause option 1 deletes them.
            Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[(int)type]);
        }
        else
        {
            Global_Data.Instance.CreateNewAnswerDB(Global_Data.Instance.record_Answer[(int)type]);
        }

    }

    /// <summary>
    /// 群战格子赢法
    /// </summary>
    /// <param name="type"></param>
    /// <param name="Suffix"></param>
    /// <param name="c_Id">格子id</param>
    void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        // Starts a war-mode game for cell c_Id. It follows the same setup as onGameInfo, but the
        // title is Suffix as is, history and counters are always reset, free hints are 0 so hints
        // go through videos, and no save record is created.
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        // The hint badge reads "AD" in war and puzzle modes.
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime outTime;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outTime) && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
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

                    if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / Screen.width < 2.0925925f)
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(0);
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
        int level = sudoku_Checkerboard.nowAswer.level;
        // The title is Suffix unchanged, with no difficulty prefix. RecordSuffix keeps it for
        // later restarts with an empty suffix.
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        //清理游戏应用数据
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;

        // No free hints in war games. onAutoTips sends war and puzzle hints through a rewarded
        // video whatever this count is.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;




    }

    /// <summary>
    /// 拼图格子赢法
    /// </summary>
    /// <param name="type"></param>
    /// <param name="Suffix"></param>
    /// <param name="c_Id">格子id</param>
    void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        // Puzzle-mode counterpart of onWarGameInfo. It stores the cell id in cellId_photo and sets
        // isWarGame_Puzzle instead of isWarGame, so wins open PuzzleGameResultsPanel.
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime outTime;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outTime) && Global_Data.Instance.SkinType == 0)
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
                    AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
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

                    if ((float)(Screen.height - 80) / Screen.width <= 1.7777778f)
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / Screen.width < 2.0925925f)
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(60);
                    }
                    else
                    {
                        //传入Banner下移值
                        ADManager.Instance.LoadExpressBannerAd(0);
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
        int level = sudoku_Checkerboard.nowAswer.level;
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        //清理游戏应用数据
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
    /// Applies Global_Data.Instance.SkinType. It rewrites the shared Color_Table palette, recolours
    /// the board, lines and labels, and either restores the built-in sprites (skin 0) or loads the
    /// skin_beach assets from an asset bundle. Other code that reads Color_Table also picks up the
    /// new colours.
    /// </summary>
    void ChangeSkin()
    {
        // The previous skin decoration is removed first. Only the first child of each container is
        // destroyed, so one decoration per container is expected.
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
            // Color_Table fields hold hex strings that are read again through GetColor. Changing
            // them here affects every later colour lookup, not just the cells repainted below.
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
            sudoku_Checkerboard.XLine_m1.color = new Color(0.56470588235f, 0.56470588235f, 0.56470588235f, 0.57254902f);
            sudoku_Checkerboard.XLine_m2.color = new Color(0.56470588235f, 0.56470588235f, 0.56470588235f, 0.57254902f);

            // Cell digits are repainted by kind: given cells use TEXT_ANSWER, wrong entries use
            // TEXT_ERROR, and other entries use TEXT_CORRECT.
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
            Image returnImage = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            returnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            returnImage.SetNativeSize();
            //一次性使用图片初始化
            for (int i = 0; i < Num_Button_Array.Length; i++)
            {
                // Calling OnEnable on each key again makes it reapply its sprites for the default
                // skin.
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            // Click(true) refreshes the candidate toggle with the new sprites, and the grid lines
            // are recoloured from the palette just set.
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
            // Touching the selected cell again repaints the selection and same-digit highlights
            // with the new palette. A now_Select of -1 is passed as it is.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);

        }
        else
        {
            // A non-default skin makes the title bar and the plain backdrop invisible and applies
            // a warmer palette. Sprites then arrive asynchronously from the skin_beach bundle.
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
            sudoku_Checkerboard.XLine_m1.color = new Color(0.63529412f, 0.39215686f, 0.08627451f, 0.57254902f);
            sudoku_Checkerboard.XLine_m2.color = new Color(0.63529412f, 0.39215686f, 0.08627451f, 0.57254902f);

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


            //使用皮肤

            Debug.Log("加载皮肤");
            //使用AB加载方法 背景图片
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", (Sprite sp) =>
            {
                if (sp != null)
                {

                    Skin_BG.sprite = sp;
                    Skin_BG.color = Color.white;
                }
            }));
            //暂停按钮
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", (Sprite sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            //返回按钮
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", (Sprite sp) =>
            {
                if (sp != null)
                {
                    Image closeImage = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                    closeImage.sprite = sp;
                    closeImage.SetNativeSize();
                }
            }));

            //上盘背景
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", (GameObject cr) =>
            {
                // The decorations are instantiated as children of Skin_Up and Skin_Down. The next
                // ChangeSkin call destroys them again.
                Instantiate<GameObject>(cr, Skin_Up);
            }));
            //下盘背景
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", (GameObject cr) =>
            {
                Instantiate<GameObject>(cr, Skin_Down);
            }));

            // skin_btn_0 becomes each key's S1 sprite, and OnEnable reapplies it. The same asset
            // is loaded again below for the candidate toggle's background.
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (Sprite sp) =>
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

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", (Sprite sp) =>
            {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        // skin_btn_1 is only stored as S2 on each key, with no immediate refresh.
                        // It takes effect when a key next uses S2.
                        Num_Button_Array[i].S2 = sp;
                    }
                }
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pen", (Sprite sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.BtnImage.sprite = sp;
                }
            }));

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (Sprite sp) =>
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

            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", (Sprite sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", (Sprite sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = sp;

                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_note", (Sprite sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = sp;

                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", (Sprite sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = sp;

                }
            }));

            // The selection is repainted with the new palette, the banner is hidden, and the
            // default layout is restored, since skinned games show no banner.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            RemakeLayout();
        }


    }


    /// <summary>
    /// Reacts to ERROR_NUM. It raises and saves the error count for this answer type, plays the
    /// error sound and reports the check to the server. Update then compares the new count with the
    /// limit on the next frame.
    /// </summary>
    void onErrorNum()
    {
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        //播放点击声音
        MusicManager.instance.playEffect("no");

        //调用扣错误资格相关代码
        AnswerService.useCheck(this, null, (object obj) =>
        {
            // The server result is only logged. The local error count is already raised whether
            // the report succeeds or not.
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

    #region Banner监听
    /// <summary>
    /// Reward after a video. It loads the next ad, closes the purchase dialog, and then either
    /// reveals a cell right away (war and puzzle games, reported with "isFree" 1) or adds one saved
    /// free hint and makes the hint button jump.
    /// </summary>
    void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            sudoku_Checkerboard.onAI();
            Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();
            data.Add("isFree", 1);
            AnswerService.useRemind(this, data, (object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                }
            });
        }
        else
        {
            // In normal games the video only adds to haveTipsIndex, so the player still has to tap
            // the hint button. isMovie marks that hint so its later use is not logged as free.
            Global_Data.Instance.haveTipsIndex++;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            isMovie = true;
            TalkingdataManager.Instance.Event("AI_movie");
            if (!jumpLock)
            {
                jumpLock = true;
                AIButton.transform.DOJump(AIButton.transform.position, 10, 1, 0.5f).SetLoops(2).OnComplete(() =>
                {
                    jumpLock = false;
                });
            }

        }
    }
    /// <summary>
    /// Only logs. No shown code in this panel calls it.
    /// </summary>
    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }
    /// <summary>
    /// Called when ADManager.Play reports failure. It logs and shows a tip; no hint is granted and
    /// the dialog stays as it is.
    /// </summary>
    void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调", 0, 0, 0, true);
    }

    /// <summary>
    /// Only logs.
    /// </summary>
    void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }
    #endregion
}
