/*
 * Runs the game screen for a greater-than Sudoku variant: a 9×9 board in which pairs of cells
 * carry relation markers. Awake looks up scene objects and wires the buttons. OnEnable subscribes
 * to EventCenter events, and one of the three game-info handlers then loads a puzzle from
 * Global_Data.Instance.record_Answer into the checkerboard and resets or restores the per-game
 * counters. Update polls each frame for a win, a loss, the timer, banner refresh and the back key.
 * The panel shares its counters (errorIndex, tipsIndex, haveTipsIndex, resurgenceIndex,
 * GameTimeIndex) with other screens through Global_Data.Instance, and it guards overlapping hint
 * requests with autoTipsLock.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Owns no puzzle logic of its own: it forwards input to the Sudoku_Checkerboard_Greaterthan
/// component it attaches in Awake, and reacts to that component's flags (isFullAndWin,
/// isFullAndWinAniFinish, now_Select). It also switches the page between a normal mode and the war
/// and photo-puzzle modes, which use separate result panels and ad-driven hints.
/// </summary>
public class GreaterthanPanel : BaseUI
{
    //皮肤标记
    int SkinType;
    /// <summary>
    /// Index i holds the button for digit i + 1, so onUpdateNumButton and onUpdateNumButtonPoint
    /// can use the same 0..8 index as their 9-entry arrays.
    /// </summary>
    Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];
    /// <summary>
    /// While true, Update stops the clock and skips the lose check. onPause toggles it, each
    /// game-info handler clears it, and the lose branch sets it while ResurgenceUI is open.
    /// </summary>
    public bool isPause = false;
    Text TitleName;
    Sudoku_Checkerboard_Greaterthan sudoku_Checkerboard;
    /// <summary>
    /// Holds the last title text. onGameInfo reuses it when Suffix is empty, as in a restart from
    /// onPausePage case 2, and onClose compares it with "试玩" to choose the screen to return to.
    /// </summary>
    string RecordSuffix = "";
    /// <summary>
    /// Set by onWarGameInfo and returned under the "cellId" key in the WIN_LOSE payload for war
    /// games; cellId_photo on the next line plays the same role for photo-puzzle games.
    /// </summary>
    string cellId = "";
    string cellId_photo = "";
    OnOff_Candidate onOff_Candidate;
    Image Erasure;
    /// <summary>
    /// Stays true while the 0.2 s eraser shake runs, so rapid taps still erase but do not stack
    /// extra tweens on the icon.
    /// </summary>
    bool ErasureAni = false;
    public Text Elapsed_Time;
    public Text Revocation_Tips;
    /// <summary>
    /// Stays true during the 1.5 s fade of Revocation_Tips, so repeated undo taps on an empty
    /// history start only one float-up animation.
    /// </summary>
    bool ani_logic = false;
    public Text error_Text;
    public int tipsIndex = 0;
    public int haveTipsIndex = 0;
    Button AIButton;
    /// <summary>
    /// Guards the hint-button jump in onADClose; it is cleared only when the looped tween
    /// completes.
    /// </summary>
    bool jumpLock = false;

    Text TextTipsNum;//提示
    public Transform BG;
    public Text zuanshiNum;//获取钻石的数目
    /// <summary>
    /// Diamond balance last returned by findUserMoneyByUserId. It stays 0 until that request
    /// succeeds, so a Buy tap before the reply arrives takes the not-enough branch.
    /// </summary>
    private int zuanshiIndex = 0;
    public Button Moive;//看视频
    public Button Buy;//钻石购买
    public GameObject vip;//VIP样式

    private GameObject WriteBG;
    private Image Skin_BG;
    private Transform Skin_Up;
    private Transform Skin_Down;
    private Transform Sudoku_Line;

    Button oneKeyWin;//一键完成

    /// <summary>
    /// Set by onADClose after a rewarded video in normal mode. It is consumed by the next
    /// successful hint callback in onAutoTips so that hint is not logged as an "AI_free_" event.
    /// </summary>
    public bool isMovie;

    /// <summary>
    /// Runs once per panel instance and must finish before OnEnable, because OnEnable uses
    /// onOff_Candidate, Num_Button_Array and oneKeyWin, which are found here.
    /// </summary>
    private void Awake()
    {
        //-----------信息初始化
        currentUIType.type = UIFormType.Normal; //设置界面的显示方式（窗体，固定，弹出）                
        currentUIType.mode = UIFormShowMode.Normal;  //设置界面的显示类型（正常显示，非阻塞型显示，阻塞型显示）        
        currentUIType.lucenyType = UIFormLucenyType.Lucency;//设置界面透明度类型
        //------------------------------

        //--------------Button初始化
        for (int i = 0; i < 9; i++)
        {
            // Expects children named "Number_Button/1" to "Number_Button/9". The Input_Num_Button
            // component is added at runtime rather than found, so the prefab is not expected to
            // carry it.
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }
        //------------Text初始化
        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();
        //是否是数独界面
        sudoku_Checkerboard = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard_Greaterthan").gameObject.AddComponent<Sudoku_Checkerboard_Greaterthan>();
        // Child "10" of the number row is the candidate (pencil) toggle rather than a digit.
        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        // Order matters: Click flips isOn first, then every digit button shows or hides its dot,
        // and only then does onUpdateNumButtonPoint read the new isOn to rescale the buttons and
        // tint their dots.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(() =>
        {
            onOff_Candidate.Click();
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });

        //---VIP
        vip = UnityHelper.Find(transform, "Array_Button/Button_Hint/vip").gameObject;
        //------------错误
        error_Text = UnityHelper.Find(gameObject.transform, "Error_Num").GetComponent<Text>();
        TitleName = UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();
        //---Button事件绑定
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
        // The second child of the eraser button is the icon that onErasure shakes sideways.
        Erasure = UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(1).GetComponent<Image>();
        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        // The hint button calls onAutoTips directly; the PAY_BACK_ANSERT event, subscribed in
        // OnEnable, reaches the same method.
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();
        RigisterBtnOnClick("Pause_Btn", (PointerEventData go) =>
        {
            onPause();
        });
        BG = UnityHelper.Find(transform, "BG");
        // The first child of BG acts as a dismiss area: it hides the purchase dialog without
        // spending anything or releasing autoTipsLock.
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        Moive.onClick.AddListener(() =>
        {

            // With isShanhu set on a non-iPhone platform, the request goes to the Android
            // activity's onAD method, passing this GameObject's name. Otherwise ADManager.Play
            // reports the outcome through a bool, which is routed to onADClose on success and
            // onADFailed on failure.
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {

                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", new object[] { name, 0 });
            }
            else
            {
                ADManager.Instance.Play((bool succ) =>
                {
                    if (succ) { onADClose(""); }
                    else { onADFailed(""); }
                });
            }
        });
        Buy = UnityHelper.Find(transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(() =>
        {
            // autoTipsLock is set for the whole server round trip, so a second tap while a
            // purchase is pending does nothing.
            if (autoTipsLock)
                return;
            autoTipsLock = true;
            // Compares the cached balance with the hint price. Example: CONSUME_TYPE_REMIND 10 and
            // zuanshiIndex 5 release the lock at once; with isNoPay only a tip appears, otherwise
            // the dialog closes, NoMoneyUI opens and NOMONEY_OR_NOVIP is broadcast with 0.
            if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
            {
                autoTipsLock = false;
                if (Global_Data.Instance.isNoPay)
                {
                    UIManager.instance.ShowTips("钻石不足");
                    return;
                }
                BG.gameObject.SetActive(false);
                UIManager.instance.ShowUI("NoMoneyUI", null);
                EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                return;
            }
            else
            {
                BG.gameObject.SetActive(false);
                // The hint is counted and applied locally through onAI before the server call, and
                // the lock is released in the callback whatever the status. A failed charge is
                // only logged, and the placed hint stays on the board.
                Global_Data.Instance.tipsIndex++;
                TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                sudoku_Checkerboard.onAI();

                // isFree 0 marks this as a paid use, unlike the 1 sent by onAutoTips and
                // onADClose.
                Soduko.Service.AnswerService.useRemind(this, new System.Collections.Generic.Dictionary<string, object>
                 {
                    {"isFree" , 0}//1表示VIP使用，不扣费,3表示点击获利减点
                 }, (obj) =>
                 {
                     if ("success".Equals(CommonUtil.getStatus(obj)))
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

        });
        ((Text)UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>()).text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();


        // The next five lookups cache the skin targets that ChangeSkin repaints: the white
        // background, the full-screen skin image, the holders for skin prefabs above and below the
        // board, and the bold grid-line container.
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;
        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Greaterthan/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Greaterthan/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_Greaterthan/Sudoku_Checkerboard_Down/Sudoku_Line");

        // The one-tap-finish button; OnEnable shows it only when Global_Data.Instance.canLogic is
        // true.
        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        oneKeyWin.onClick.AddListener(() =>
        {
            // For war and photo-puzzle games this reports a win at once, with the elapsed seconds
            // and replayInfo "0" in place of board data. In normal mode the click only hides the
            // banner.
            if (Global_Data.Instance.isWarGame)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, object> gameInfo = new Dictionary<string, object>
                            {
                                { "cellId", cellId },//成语ID
                                { "time", (int)Global_Data.Instance.GameTimeIndex },//消耗时间
                                { "replayInfo", "0" }//复盘数据
                            };
                UIManager.instance.ShowUI("WarGameResultsPanel");

                // The difficulty label is DifficultyName[level - 1], so level is read as 1-based:
                // level 3 selects index 2, and a level of 0 would index −1.
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, object> gameInfo = new Dictionary<string, object>
                            {
                                { "cellId", cellId_photo },//成语ID
                                { "time", (int)Global_Data.Instance.GameTimeIndex },//消耗时间
                                { "replayInfo", "0" }//复盘数据
                            };
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");

                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            // The same banner-hiding choice recurs in onClose, Update and ChangeSkin: on Android
            // with isShanhuBanner the Java activity's hideBanner is called, and everywhere else
            // ADManager.DisposeBanner is used.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner", new object[] { });
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        });
    }

    /// <summary>
    /// Shared by Buy, onAutoTips and the balance request, and read by the back-key check in Update.
    /// It is set while a hint or balance request is in flight, and each callback clears it.
    /// </summary>
    bool autoTipsLock = false;
    /// <summary>
    /// Every AddListener here has a matching RemoveListener in OnDisable with the same generic
    /// types and method. A mismatch would leave a stale handler that still fires while the panel is
    /// hidden.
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


        ADManager.Instance.LoadAD();
        // Candidate mode is forced off each time the panel is shown, so a new or resumed game
        // starts in normal digit entry with the pen sprite reset.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }
        // The one-tap-finish button is visible only while Global_Data.Instance.canLogic is true;
        // it is checked only here, when the panel is shown.
        if (Global_Data.Instance.canLogic)
        {
            oneKeyWin.gameObject.SetActive(true);
        }
        else
        {
            oneKeyWin.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Mirrors OnEnable so that hidden panels stop reacting to keyboard, game-info and pause
    /// events.
    /// </summary>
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

    /// <summary>
    /// Does nothing once the board is solved, so the results flow started by Update cannot be
    /// interrupted. Otherwise it saves the elapsed time, hides the banner, restores the layout
    /// without a banner, and then picks the return screen in this order: war, photo puzzle, hour
    /// challenge, trial, and finally the answer table.
    /// </summary>
    void onClose()
    {
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        MusicManager.instance.stopBG();
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner", new object[] { });
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        RemakeLayout();


        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "SixPanel");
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
            EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "GreaterthanPanel");
            return;
        }

        // A game started with the "试玩" suffix returns to SpecialPanel; all other normal games go
        // back to Answer_Table_Panel and tell it to refresh.
        if (RecordSuffix == "试玩")
        {
            UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
        }
        else
        {
            UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "GreaterthanPanel");
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // SkinTypeChange is a one-shot flag set outside this class: it is cleared first, and then
        // music, skin and (for default-skin non-VIP users without banner exemption) the banner are
        // re-applied.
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
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _) && Global_Data.Instance.SkinType == 0)
            {
                if (Global_Data.Instance.SkinType == 0)
                {
                    ChangeLayout();
                    if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        // Chooses the Android banner offset from the screen shape. Example:
                        // 1080×1920 gives (1920 − 80) / 1080 ≈ 1.70, which is ≤ 1.7777778, so 120
                        // is passed; 1080×2340 gives ≈ 2.09, so 0 is passed.
                        if (((float)Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                        {
                            jo.Call("onBanner", new object[] { name, 120 });
                        }
                        else
                        {
                            jo.Call("onBanner", new object[] { name, 0 });
                        }
                    }
                    else
                    {

                        // Non-Android path, with three bands. 1080×1920 gives ≈ 1.70 and loads
                        // with 40. 1080×2160 fails the first test at ≈ 1.93, then gives 2160 /
                        // 1080 = 2.0 < 2.0925925 and loads with 60. 1080×2400 gives ≈ 2.22 and
                        // uses the default overload.
                        if (((float)Screen.height - 80) / Screen.width <= 1.7777778f)
                        {
                            ADManager.Instance.LoadExpressBannerAd(40);
                        }
                        else if (((float)Screen.height) / (float)Screen.width < 2.0925925f)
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
        }

        // Results wait for both flags, so the win animation on the board finishes before the
        // result panel appears. The early return at the end skips the timer and input handling for
        // that frame.
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish)
        {
            MusicManager.instance.stopBG();
            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> gameInfo = new Dictionary<string, object>
                            {
                                { "cellId", cellId },//成语ID
                                { "time", (int)Global_Data.Instance.GameTimeIndex },//消耗时间
                                { "replayInfo", sudoku_Checkerboard.nowAswer.data }//复盘数据
                            };
                UIManager.instance.ShowUI("WarGameResultsPanel");

                // War results carry cellId and the board's replay string. The photo-puzzle branch
                // below is identical except that it sends cellId_photo and opens
                // PuzzleGameResultsPanel.
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> gameInfo = new Dictionary<string, object>
                            {
                                { "cellId", cellId_photo },//成语ID
                                { "time", (int)Global_Data.Instance.GameTimeIndex },//消耗时间
                                { "replayInfo", sudoku_Checkerboard.nowAswer.data }//复盘数据
                            };
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");

                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {

                // A normal win also reports the error count and the hints used; hour-challenge
                // wins add status 1 and return to HourChallenge_Panel instead of the answer table.
                Dictionary<string, object> gameInfo = new Dictionary<string, object>
                            {
                                { "libraryId", sudoku_Checkerboard.nowAswer.libraryId },//题库ID
                                { "checkNum", Global_Data.Instance.errorIndex },//错误次数
                                { "remindNum", Global_Data.Instance.tipsIndex },//使用提示次数
                                { "time", (int)Global_Data.Instance.GameTimeIndex },//消耗时间
                                { "replayInfo", sudoku_Checkerboard.nowAswer.data }//复盘数据
                            };

                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    gameInfo.Add("status", 1);//胜利
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {

                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                // Logs the replay string's size in bytes under the platform default encoding.
                Debuger.Log("复盘数据大小：" + System.Text.Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));
                // Trial games are recognised by the current title text rather than by
                // RecordSuffix, and report "试玩" in place of a difficulty name.
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, gameInfo, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
            }
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner", new object[] { });
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            return;
        }

        // A loss is errorIndex reaching all_Error_Idex. With revives left (resurgenceIndex > 0)
        // the game pauses and opens ResurgenceUI, and isPause keeps this branch inactive until
        // onMoive clears it. With none left, a loss is reported carrying only the libraryId.
        if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
        {
            if (isPause)
            {
                return;
            }
            else
            {
                MusicManager.instance.stopBG();
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("hideBanner", new object[] { });
                }
                else
                {
                    ADManager.Instance.DisposeBanner();
                }

                if (Global_Data.Instance.resurgenceIndex > 0)
                {
                    isPause = true;
                    UIManager.instance.ShowUI("ResurgenceUI");
                }
                else
                {
                    isPause = false;
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                    Dictionary<string, object> gameInfo = new Dictionary<string, object>
                            {
                                { "libraryId", sudoku_Checkerboard.nowAswer.libraryId },//题库ID
                            };
                    if (TitleName.text == "试玩")
                    {
                        EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, gameInfo, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
                    }
                    else
                    {
                        EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                    }
                }
            }
        }
        // Rewritten every frame, for example "错误：1 / 3" with one error against a limit of 3.
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;
        // Negative stored counts, such as a VIP user who has used hints past zero, show as "0".
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex > 0 ? Global_Data.Instance.haveTipsIndex.ToString() : "0";

        // The clock only advances while unpaused and unsolved. Example: GameTimeIndex 125.7 gives
        // fen = 2 and miao = 125 % 60 = 5, shown as "02:05"; minutes are not capped, so 6000 s
        // shows "100:00".
        if (!isPause && !sudoku_Checkerboard.isFullAndWin)
        {
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;
            int fen = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int miao = ((int)Global_Data.Instance.GameTimeIndex) % 60;
            Elapsed_Time.text = fen.ToString().PadLeft(2, '0') + ":" + miao.ToString().PadLeft(2, '0');
        }
        // canShowBanner is consumed once. The display callback reports 0 to make room for the
        // banner with ChangeLayout, and 1 to restore the layout with RemakeLayout.
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            ADManager.Instance.ShowExpressBannerAd((i) =>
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
        // While a banner is showing, renderTime accumulates frame time. Example: with RePlayTime
        // 30 the banner is replayed roughly every 30 seconds, and the counter resets to 0 each
        // time.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();

            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Back is ignored while paused, solved, waiting on a hint or balance request, or
                // while Black_Panel is visible. With the purchase dialog (BG) open it also does
                // nothing, because onClose is only called when BG is hidden.
                if (isPause || sudoku_Checkerboard.isFullAndWin || autoTipsLock || sudoku_Checkerboard.Black_Panel.gameObject.activeSelf)
                    return;
                if (!BG.gameObject.activeSelf)
                {
                    onClose();
                }
            }
        }
    }

    /// <summary>
    /// On backgrounding, the time is saved and, if the game is running, the wall-clock moment is
    /// stamped. On resume, the gap is added to the game clock, because Time.deltaTime does not
    /// count time spent in the background. Example: 40 s away adds 40 to GameTimeIndex.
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
        else
        {
            if (!isPause)
            {
                var addTime = (float)(DateTime.Now - PauseTime).TotalSeconds;
                Global_Data.Instance.GameTimeIndex += addTime;
            }
        }
    }


    /// <summary>
    /// Only meaningful between a pause(true) and pause(false) that both ran with isPause false. If
    /// isPause flips in between, the resume may add a gap measured from an old stamp or skip it.
    /// </summary>
    DateTime PauseTime;
    /// <summary>
    /// banner广告加载完成后调用，防顶端广告
    /// </summary>
    void ChangeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220);

            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);

            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
        }
        else
        {
            transform.localPosition = new Vector3(0, 110, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");
            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
            Transform returnBtn = UnityHelper.Find(transform, "Titel/return_Button");
            returnBtn.localPosition = new Vector3(returnBtn.localPosition.x, -240);
            returnBtn.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");
            // Only tall screens move the tips frame, and only a middle band re-anchors the board.
            // Example: 1080×2160 has ratio 2.0, so both apply. 1080×2400 has ratio ≈ 2.22, so only
            // the tips frame moves. 1080×1920 has ratio ≈ 1.78, so neither applies.
            if ((float)Screen.height / (float)Screen.width > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);

                if ((float)Screen.height / (float)Screen.width < 2.1666667f)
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
    //关闭banner广告时调用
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
            transform.localPosition = Vector3.zero;
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
            TitleName.color = Color.white;
            Transform returnBtn = UnityHelper.Find(transform, "Titel/return_Button");
            returnBtn.localPosition = new Vector3(returnBtn.localPosition.x, -120);
            returnBtn.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);
            if ((float)Screen.height / (float)Screen.width > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

                if ((float)Screen.height / (float)Screen.width < 2.1666667f)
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

    #region ADManager.Interface
    /// <summary>
    /// 播放完成回调
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        if (what == 0)
        {
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            Dictionary<string, object> gameInfo = new Dictionary<string, object>{
                                { "libraryId", sudoku_Checkerboard.nowAswer.libraryId },//题库ID
                            };
            if (TitleName.text == "试玩")
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, gameInfo, "试玩", sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, gameInfo, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
        else
        {
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex -= 1;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        }
    }
    #endregion
    /// <summary>
    /// 接受数字按键输入事件
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }
    /// <summary>
    /// 数字按键使用情况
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
    /// 根据点击格子，更新可能值
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        if (sudoku_Checkerboard.now_Select < 0)
        {
            return;
        }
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
    /// 擦除点击
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        MusicManager.instance.playEffect("clear");
        if (!ErasureAni)
        {
            ErasureAni = true;
            Erasure.transform.DOLocalMoveX(30, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                ErasureAni = false;
            });
        }

        sudoku_Checkerboard.WriteGrid(0, false);
    }
    /// <summary>
    /// Cases 0 and −1 toggle pause. Case 1 toggles pause, deletes the saved temporary game and
    /// leaves the screen. Case 2 toggles pause and restarts the same type, passing an empty suffix
    /// so the title comes from RecordSuffix. Case 3 opens settings without pausing. After any
    /// value, including unknown ones, candidate colours are refreshed.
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
                if (Soduko.Sql.DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        // Hour-challenge rows are matched by libraryId inside a quoted literal:
                        // null becomes "" and single quotes are doubled, so "a'b" is sent as
                        // 'a''b'. Other types are matched by the numeric AnswerType.
                        Soduko.Sql.DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + (sudoku_Checkerboard.nowAswer.libraryId ?? "").Replace("'", "''") + "'" });
                    }
                    else
                    {
                        Soduko.Sql.DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard.nowAswer.AnswerType).ToString() });
                    }
                }
                // The connection is closed even when OpenSQLite returned false.
                Soduko.Sql.DBManager.Instance.CloseConnection();
                this.onClose();
                break;
            case 2:
                onPause();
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
        // Only candidate digits whose alpha is not exactly 0 are recoloured. With isCandidateColor
        // on, all of them first reset to CANDIDATE_NORMAL; then, if the selected cell holds a
        // digit, that digit's candidate in every other unsolved candidate cell turns TEXT_CCCCC.
        // Example: a selected cell holding 5 highlights Candidate_Num[4] across the board.
        if (Global_Data.Instance.isCandidateColor)
        {
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (!sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a.Equals((float)0))
                        {
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                if (sudoku_Checkerboard.now_Select >= 0)
                {
                    if (sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0)
                    {
                        if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                        {
                            if (!sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a.Equals((float)0) && !sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a.Equals((float)0))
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
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (!sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color.a.Equals((float)0))
                        {
                            sudoku_Checkerboard.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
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
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            return;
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
            sudoku_Checkerboard.AutoKeyBoard();
        }
    }
    /// <summary>
    /// 撤销按钮
    /// </summary>
    public void onRevocation()
    {
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            var step = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard.Draw_Revocation_Grid(step);
            sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
            sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
            return;
        }
        // With an empty history, the tip text jumps to the undo button, turns fully opaque, rises
        // 200 units and fades out over 1.5 s.
        if (!ani_logic)
        {
            ani_logic = true;
            Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
            Color c = Revocation_Tips.color;
            c.a = 1;
            Revocation_Tips.color = c;

            Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
            Revocation_Tips.DOFade(0, 1.5f).OnComplete(() =>
            {
                ani_logic = false;
            });
        }
    }
    /// <summary>
    /// 自动提示
    /// </summary>
    public void onAutoTips()
    {
        if (sudoku_Checkerboard.isFullAndWin || autoTipsLock)
        {
            return;
        }
        else
        {
            TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
            MusicManager.instance.playEffect("ai");
            bool isVip = Global_Data.Instance.getUserisVIP();
            if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            {
                if (Application.platform != RuntimePlatform.WindowsEditor)
                {
                    if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        jo.Call("onAD", new object[] { name, 0 });
                    }
                    else
                    {
                        ADManager.Instance.Play((bool succ) =>
                        {
                            if (succ) { onADClose(""); }
                            else { onADFailed(""); }
                        });
                    }
                }
                else
                {
                    onADClose("");
                }
            }
            else
            {
                // VIP users always pass and still decrement haveTipsIndex, so a VIP user with 0
                // stored hints goes to −1, which the counter label shows as "0". The hint is
                // applied locally before the free-use server call, and autoTipsLock holds until
                // that call answers.
                if (Global_Data.Instance.haveTipsIndex > 0 || isVip)
                {
                    Global_Data.Instance.tipsIndex++;
                    Global_Data.Instance.haveTipsIndex -= 1;
                    Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
                    sudoku_Checkerboard.onAI();
                    autoTipsLock = true;
                    Soduko.Service.AnswerService.useRemind(this, new System.Collections.Generic.Dictionary<string, object>
                 {
                    {"isFree" , 1}//1表示VIP使用，不扣费,3表示点击获利减点
                 }, (obj) =>
                     {
                         if ("success".Equals(CommonUtil.getStatus(obj)))
                         {
                             if (isVip) { TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level); }
                             else if (isMovie) { isMovie = false; }
                             else { TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level); }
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
                    // Out of hints: the purchase dialog opens, its third child shows only when
                    // PlatformAD_Index is 6 or on iPhone, and the balance text is reset to 0 while
                    // the balance is fetched under autoTipsLock.
                    BG.gameObject.SetActive(true);
                    if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        BG.GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        BG.GetChild(2).gameObject.SetActive(false);
                    }
                    //获取用户钻石的数量
                    zuanshiNum.text = "你当前拥有钻石：0";
                    autoTipsLock = true;
                    Soduko.Service.UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
                    {
                        autoTipsLock = false;
                        if ("success".Equals(CommonUtil.getStatus(moneyObj)))
                        {
                            LitJson.JsonData data = (LitJson.JsonData)moneyObj;
                            if (data != null && data["money"]["userMoney"] != null)
                            {
                                zuanshiNum.text = "你当前拥有钻石：" + data["money"]["userMoney"].ToString();
                                // zuanshiIndex is updated only on success with a non-null
                                // userMoney; a failed fetch leaves the previous cached balance in
                                // place for the Buy check.
                                zuanshiIndex = int.Parse(data["money"]["userMoney"].ToString());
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
    }

    /// <summary>
    /// 转换数独成语数组
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="Suffix">难度or日期</param>
    /// <param name="isContinue">继续游戏</param>
    void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        // The banner is requested only for non-VIP users without banner exemption on the default
        // skin. In every other case the method either re-skins (ChangeSkin for a non-default skin
        // restores the layout itself) or restores the layout without a banner.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _) && Global_Data.Instance.SkinType == 0)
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
                    if (((float)Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        jo.Call("onBanner", new object[] { name, 120 });
                    }
                    else
                    {
                        jo.Call("onBanner", new object[] { name, 0 });
                    }
                }
                else
                {

                    if (((float)Screen.height - 80) / Screen.width <= 1.7777778f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if (((float)Screen.height) / (float)Screen.width < 2.0925925f)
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
        // Hour-challenge games hide the hint button entirely.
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
            // sudokuAnswer must hold at least 81 characters, each a single digit; int.Parse throws
            // on anything else.
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            // Every cell's four relation markers are hidden before parsing, so markers from a
            // previous puzzle do not carry over.
            for (int j = 0; j < 4; j++)
            {
                sudoku_Checkerboard.grid_Button_Greaterthan[i].Greaterthan[j].gameObject.SetActive(false);
            }
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        sudoku_Checkerboard.FuHaoList.Clear();
        // Piece 0 holds the givens, and pieces 1 to Length − 2 hold markers; the last piece is
        // never read. Example: "34|0|2" gives x = 3, y = 4, cell 4 × 9 + 3 = 39, and turns on
        // Greaterthan[0] and [2]. A piece with only "34" shows nothing and is left out of
        // FuHaoList.
        string[] Chengyu = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(Chengyu.Length);
        for (int i = 1; i < Chengyu.Length - 1; i++)
        {
            string[] array = Chengyu[i].Split('|');
            int x = int.Parse(array[0][0].ToString());
            int y = int.Parse(array[0][1].ToString());
            bool isFuHao = false;
            for (int j = 1; j < array.Length; j++)
            {
                isFuHao = true;
                sudoku_Checkerboard.grid_Button_Greaterthan[y * 9 + x].Greaterthan[int.Parse(array[j].ToString())].gameObject.SetActive(true);
            }
            if (isFuHao)
            {
                sudoku_Checkerboard.FuHaoList.Add(sudoku_Checkerboard.grid_Button_Greaterthan[y * 9 + x]);
            }
        }
        // Reads one digit per cell from the first 81 characters of piece 0.
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(Chengyu[0][i].ToString());
        }
        // Undo history is cleared before Initialize_Checkerboard, so no step from the previous
        // game can be popped into the new board.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        int Level = sudoku_Checkerboard.nowAswer.level;
        // Title rules: an empty suffix reuses RecordSuffix; "Random" uses the difficulty name;
        // "试玩" and hour-challenge suffixes are shown as given; anything else becomes difficulty +
        // "：" + suffix padded to two characters, so "7" becomes "07" and "12" stays "12".
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else if (Suffix == "Random")
        {
            TitleName.text = Global_Data.Instance.DifficultyName[Level - 1];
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
            TitleName.text = Global_Data.Instance.DifficultyName[Level - 1] + "：" + Suffix.PadLeft(2, '0');
            RecordSuffix = TitleName.text;
        }
        // && binds before ||, so the error counter is hidden when user_model is false and
        // isErrorRestrict is off, and also for every hour-challenge game whatever the settings.
        if (Global_Data.Instance.user_model == false && !Global_Data.Instance.isErrorRestrict || AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)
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
        // A resumed game keeps its stored counters and clock and replays the saved move and board
        // strings before reselecting the last cell. A new game clears both strings, zeroes errors,
        // time and hints used, grants 2 stored hints to VIP users and 1 to others, allows one
        // revive, and creates a database record (the library variant for hour challenges).
        if (isContinue)
        {
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data);
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
        }
        else
        {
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
    /// 战神赛
    /// </summary>
    void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _) && Global_Data.Instance.SkinType == 0)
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
                    if (((float)Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        jo.Call("onBanner", new object[] { name, 120 });
                    }
                    else
                    {
                        jo.Call("onBanner", new object[] { name, 0 });
                    }
                }
                else
                {

                    if (((float)Screen.height - 80) / Screen.width <= 1.7777778f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if (((float)Screen.height) / (float)Screen.width < 2.0925925f)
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
            for (int j = 0; j < 4; j++)
            {
                sudoku_Checkerboard.grid_Button_Greaterthan[i].Greaterthan[j].gameObject.SetActive(false);
            }
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        sudoku_Checkerboard.FuHaoList.Clear();
        string[] Chengyu = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(Chengyu.Length);
        for (int i = 1; i < Chengyu.Length - 1; i++)
        {
            string[] array = Chengyu[i].Split('|');
            int x = int.Parse(array[0][0].ToString());
            int y = int.Parse(array[0][1].ToString());
            bool isFuHao = false;
            for (int j = 1; j < array.Length; j++)
            {
                isFuHao = true;
                sudoku_Checkerboard.grid_Button_Greaterthan[y * 9 + x].Greaterthan[int.Parse(array[j].ToString())].gameObject.SetActive(true);
            }
            if (isFuHao)
            {
                sudoku_Checkerboard.FuHaoList.Add(sudoku_Checkerboard.grid_Button_Greaterthan[y * 9 + x]);
            }
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(Chengyu[0][i].ToString());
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
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // Zero stored hints means every hint in this mode goes through the rewarded-video path in
        // onAutoTips.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }
    /// <summary>
    /// 拍答对象
    /// </summary>
    void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _) && Global_Data.Instance.SkinType == 0)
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
                    if (((float)Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                    {
                        jo.Call("onBanner", new object[] { name, 120 });
                    }
                    else
                    {
                        jo.Call("onBanner", new object[] { name, 0 });
                    }
                }
                else
                {

                    if (((float)Screen.height - 80) / Screen.width <= 1.7777778f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if (((float)Screen.height) / (float)Screen.width < 2.0925925f)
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
            for (int j = 0; j < 4; j++)
            {
                sudoku_Checkerboard.grid_Button_Greaterthan[i].Greaterthan[j].gameObject.SetActive(false);
            }
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        sudoku_Checkerboard.FuHaoList.Clear();
        string[] Chengyu = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(Chengyu.Length);
        for (int i = 1; i < Chengyu.Length - 1; i++)
        {
            string[] array = Chengyu[i].Split('|');
            int x = int.Parse(array[0][0].ToString());
            int y = int.Parse(array[0][1].ToString());
            bool isFuHao = false;
            for (int j = 1; j < array.Length; j++)
            {
                isFuHao = true;
                sudoku_Checkerboard.grid_Button_Greaterthan[y * 9 + x].Greaterthan[int.Parse(array[j].ToString())].gameObject.SetActive(true);
            }
            if (isFuHao)
            {
                sudoku_Checkerboard.FuHaoList.Add(sudoku_Checkerboard.grid_Button_Greaterthan[y * 9 + x]);
            }
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(Chengyu[0][i].ToString());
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
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }
    /// <summary>
    /// 皮肤与皮肤切换
    /// </summary>
    void ChangeSkin()
    {
        if (Skin_Up.childCount > 0)
        {
            GameObject.Destroy(Skin_Up.GetChild(0).gameObject);
        }
        if (Skin_Down.childCount > 0)
        {
            GameObject.Destroy(Skin_Down.GetChild(0).gameObject);
        }
        if (Global_Data.Instance.SkinType == 0)
        {
            TitleName.transform.parent.GetComponent<Image>().color = Color.white;
            WriteBG.gameObject.SetActive(true);
            Skin_BG.color = new Color(0, 0, 0, 0);
            Debug.Log("设置颜色值");
            // Default palette. GREATER_THAN is not reset here, so after switching back from a skin
            // it keeps that skin's value.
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
            // Entered digits get TEXT_CORRECT, errors TEXT_ERROR and givens TEXT_ANSWER; the
            // isAnswer check comes first, so a given cell is never shown in error colour.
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
            Image backImg = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            backImg.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            backImg.SetNativeSize();
            // Calling OnEnable by hand makes each digit button reapply its sprites for the new
            // skin.
            for (int i = 0; i < Num_Button_Array.Length; i++)
            {
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            onOff_Candidate.Click(true);
            // Thin lines sit under the first child of Sudoku_Line's parent, and bold lines under
            // Sudoku_Line's first two children.
            for (int i = 0; i < Sudoku_Line.parent.GetChild(0).childCount; i++)
            {
                Sudoku_Line.parent.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_backout");
            UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_eraser_0");
            UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_allpen");
            UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_tips_1");
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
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
            Color_Table.GREATER_THAN = "#BC9D83";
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
            // Sprites and prefabs load from the "skin_beach" bundle in coroutines, so the palette
            // applies at once and the images arrive in later frames. A null sprite leaves the
            // previous image in place.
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
                      Image backImg = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                      backImg.sprite = sp;
                      backImg.SetNativeSize();
                  }
              }));
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", (cr) =>
            {
                GameObject.Instantiate<GameObject>(cr, Skin_Up);
            }));
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", (cr) =>
            {
                GameObject.Instantiate<GameObject>(cr, Skin_Down);
            }));
            // skin_btn_0 becomes each digit button's S1 and triggers a refresh; skin_btn_1 only
            // sets S2, which takes effect on that button's next refresh. The same skin_btn_0 is
            // loaded again below for the candidate toggle.
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
            {
                for (int i = 0; i < Num_Button_Array.Length; i++)
                {
                    if (sp != null)
                    {
                        Num_Button_Array[i].S1 = sp;
                        Num_Button_Array[i].OnEnable();
                    }
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", (sp) =>
            {
                for (int i = 0; i < Num_Button_Array.Length; i++)
                {
                    if (sp != null)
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
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.transform.GetComponent<Image>().sprite = sp;
                    onOff_Candidate.Click(true);
                }
            }));
            for (int i = 0; i < Sudoku_Line.parent.GetChild(0).childCount; i++)
            {
                Sudoku_Line.parent.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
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
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            // Skinned screens never carry a banner: any banner is hidden and the layout restored
            // without one.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner", new object[] { });
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            RemakeLayout();
        }
    }
    /// <summary>
    /// 接受错误的调用
    /// </summary>
    void onErrorNum()
    {
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        MusicManager.instance.playEffect("no");
        Soduko.Service.AnswerService.useCheck(this, null, (obj) =>
         {
             if ("success".Equals(CommonUtil.getStatus(obj)))
             {
                 Debuger.Log("错误发送成功");
             }
             else
             {
                 Debuger.Log("扣费失败" + ((LitJson.JsonData)obj).ToJson());
             }
         });
    }

    #region ADManager.Interface
    /// <summary>
    /// 视频播放关闭回调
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
            Soduko.Service.AnswerService.useRemind(this, new System.Collections.Generic.Dictionary<string, object>
            {
                {"isFree" , 1}//1表示VIP使用，不扣费,3表示点击获利减点
            }, (obj) =>
            {
                if ("success".Equals(CommonUtil.getStatus(obj)))
                {
                    TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                }
            });
        }
        else
        {
            Global_Data.Instance.haveTipsIndex += 1;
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
    /// 视频播放完成回调
    /// </summary>
    private void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }
    /// <summary>
    /// 视频播放失败回调
    /// </summary>
    private void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }
    /// <summary>
    /// 下载激活回调
    /// </summary>
    private void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }
    #endregion
}
