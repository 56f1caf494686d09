/*
 * Runs the 4x4 sudoku answering screen, in normal, war and puzzle modes. Awake finds the child
 * nodes, adds the board and number-button components at runtime, and wires every button. OnEnable
 * and OnDisable add and remove the event-center listeners through which other screens start a
 * game, send digit input, report mistakes and send pause codes. Each game-start handler applies
 * skin and banner layout, fills the board's lists from Global_Data.Instance.record_Answer, calls
 * Initialize_Checkerboard, then replays saved history or resets the counters. Update polls the
 * shared Global_Data state every frame for a skin change, a won board, the error limit, the clock
 * and banner refresh, and autoTipsLock keeps hint requests from overlapping while server callbacks
 * are pending.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using System.Collections.Generic;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using Random = UnityEngine.Random;
using DG.Tweening;
using System;

/// <summary>
/// A BaseUI panel that owns no game rules itself. It feeds puzzle strings into the
/// Sudoku_Checkerboard_Four component, reads its win flags, and keeps the counters in the
/// Global_Data singleton, which other screens also read and persist.
/// </summary>
public class FourPanel : BaseUI
{
    /// <summary>
    /// Index i holds the button for digit i + 1. Awake fills all four entries, and
    /// onUpdateNumButton turns each one on or off from a per-digit count.
    /// </summary>
    Input_Num_Button[] Num_Button_Array = new Input_Num_Button[4];
    /// <summary>
    /// The skin this panel last applied. The game-start handlers compare it with
    /// Global_Data.Instance.SkinType and call ChangeSkin only when the two differ. It starts at 0,
    /// so a first game on skin 0 goes to ChangeLayout or RemakeLayout without a ChangeSkin call.
    /// </summary>
    private int SkinType;
    /// <summary>
    /// When true, Update stops the clock and ignores the Android back key, and the error-limit
    /// check does nothing. onPause toggles it, showing ResurgenceUI sets it, and onMoive and every
    /// game start clear it.
    /// </summary>
    public bool isPause = false;
    private Text TitleName;
    private Sudoku_Checkerboard_Four sudoku_Checkerboard_Four;
    
    public Text Elapsed_Time;
    public Text Revocation_Tips;
    /// <summary>
    /// True while the floating "nothing to undo" tip is animating, so repeated taps on an empty
    /// undo stack do not restart the tween halfway through.
    /// </summary>
    private bool ani_logic = false;
    public Text error_Text;
    public int tipsIndex = 0;  //提示次数
    public int haveTipsIndex = 0;  //可用提示次数
    private Button AIButton;
    /// <summary>
    /// Set while the hint button's jump tween runs, so a second reward during that time does not
    /// stack another jump on the same transform.
    /// </summary>
    private bool jumpLock = false;
    private Text TextTipsNum;
    public Transform BG;
    public Text zuanshiNum;
    /// <summary>
    /// Holds the last title text. onGameInfo puts it back on the title when it receives an empty
    /// Suffix, which is how a restart from the pause popup keeps the old title.
    /// </summary>
    private string RecordSuffix = "";
    /// <summary>
    /// The diamond balance parsed from the last successful balance lookup in onAutoTips. It starts
    /// at 0 and keeps its old value while a lookup is pending, so a Buy tap before any reply is
    /// treated as too little balance.
    /// </summary>
    private int zuanshiIndex = 0;
    public Button Moive;
    public Button Buy;
    public GameObject vip;
    public Button oneKeyWin;
    private GameObject WriteBG;
    private Image Skin_BG;
    private Transform Skin_Up;
    private Transform Skin_Down;
    private Transform Sudoku_Line;
    /// <summary>
    /// Set by onWarGameInfo and sent as "cellId" when a war game ends, whether through Update's win
    /// check or the oneKeyWin button.
    /// </summary>
    private string cellId = "";
    /// <summary>
    /// Puzzle-mode counterpart of cellId. onPhotoGameInfo sets it and the puzzle result branches
    /// send it.
    /// </summary>
    private string cellId_photo = "";
    /// <summary>
    /// True while a paid or free hint request or a balance lookup is waiting for its server
    /// callback. It blocks onAutoTips, the Buy button and the Android back key until that callback
    /// clears it.
    /// </summary>
    private bool autoTipsLock;
    /// <summary>
    /// Set when a rewarded ad grants a stored hint. The next successful free-hint callback clears
    /// it instead of sending the "AI_free_" event, so a hint earned from an ad is not counted as a
    /// plain free one.
    /// </summary>
    public bool isMovie = false;  //是否转换钻石
    /// <summary>
    /// Wall-clock time at which the app went to the background while the game was running.
    /// OnApplicationPause uses it on resume to add the time spent away.
    /// </summary>
    private DateTime PauseTime;

    /// <summary>
    /// Runs once before any handler. Every later method depends on the lookups and on the
    /// components added here, above all sudoku_Checkerboard_Four.
    /// </summary>
    void Awake()
    {
        //初始化UI属性
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        //获取UI节点
        for (int i = 0; i < 4; i++)
        {
            // Children "Number_Button/1" to "Number_Button/4" each get a new Input_Num_Button
            // whose Num is i + 1, so Num_Button_Array[0] enters digit 1.
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/" + (i+1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }
        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();
        // The board component is created here rather than placed in the scene, so no member of
        // sudoku_Checkerboard_Four can be used before Awake has run.
        sudoku_Checkerboard_Four = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard_Four").gameObject.AddComponent<Sudoku_Checkerboard_Four>();
        error_Text = UnityHelper.Find(gameObject.transform, "Error_Num").GetComponent<Text>();
        TitleName = UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();

        //注册按钮点击事件
        RigisterBtnOnClick("Titel/return_Button", (go) => { onClose(); });
        RigisterBtnOnClick("Array_Button/Button_Revocation", (go) => { onRevocation(); });
        RigisterBtnOnClick("Array_Button/Button_Erasure", (go) => { onErasure(); });
        // The hint button is kept as a field because onGameInfo hides it for hour challenges and
        // the other start handlers show it again.
        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();
        RigisterBtnOnClick("Pause_Btn", (go) => { onPause(); });
        vip = UnityHelper.Find(transform, "Array_Button/Button_Hint/vip").gameObject;
        BG = UnityHelper.Find(transform, "BG");
        // The first child of the purchase dialog BG works as a dismiss area. It only hides the
        // dialog and leaves autoTipsLock untouched.
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { BG.gameObject.SetActive(false); });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Watch-ad button in the purchase dialog. When isShanhu is set on any platform other than
        // iPhone, it asks the Android activity to show an ad and passes this GameObject's name. No
        // result comes back through this lambda. Otherwise ADManager.Play reports success or
        // failure, which goes to onADClose or onADFailed.
        Moive.onClick.AddListener(() =>
        {
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", name, 0);
            }
            else
            {
                ADManager.Instance.Play((succ) =>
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
        // Buy-with-diamonds button. The lock stops double taps. A balance below
        // CONSUME_TYPE_REMIND releases the lock and shows either a tip or NoMoneyUI. Otherwise the
        // hint is applied at once and reported as paid, and the lock is released only in the
        // server callback.
        Buy.onClick.AddListener(() =>
       {
           if (autoTipsLock)
           {
               return;
           }
           autoTipsLock = true;
           // The cost is compared with zuanshiIndex as last fetched. For example, a cost of 10 and
           // a fetched balance of 5 take this branch. A balance of exactly 10 passes.
           if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
           {
               // No request is sent in this branch, so the lock is released here and not in a
               // callback.
               autoTipsLock = false;
               //余额不足
               if (Global_Data.Instance.isNoPay)
               {
                   UIManager.instance.ShowTips("钻石不足", 0f, 0f, 0f, true);
               }
               else
               {
                   BG.gameObject.SetActive(false);
                   UIManager.instance.ShowUI("NoMoneyUI", null);
                   EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP,0);
               }
           }
           else
           {
               BG.gameObject.SetActive(false);
               // The hint count used in the win report grows even though haveTipsIndex is not
               // touched, because a bought hint does not use a stored one.
               Global_Data.Instance.tipsIndex++;
               TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard_Four.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Four.nowAswer.level);
               // onAI fills in a cell right away, before the server replies. A failed "isFree" 0
               // request is only logged and the hint stays applied.
               sudoku_Checkerboard_Four.onAI();
               Dictionary<string, object> param = new Dictionary<string, object>();
               param.Add("isFree", 0);
               AnswerService.useRemind(this, param, obj =>
               {
                   if ("success" == CommonUtil.getStatus(obj))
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
        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        // Debug-style instant win, shown only when Global_Data.Instance.canLogic is set (see
        // OnEnable). Its three branches match Update's win handling, except that war and puzzle
        // games send "0" as replayInfo instead of the move data.
        oneKeyWin.onClick.AddListener(() =>
        {
            if (Global_Data.Instance.isWarGame)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("cellId", cellId);
                par.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                par.Add("replayInfo", "0");
                UIManager.instance.ShowUI("WarGameResultsPanel", null);
                // DifficultyName is indexed by level - 1, so level must be at least 1: level 1
                // reads entry 0.
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                    sudoku_Checkerboard_Four.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                MusicManager.instance.stopBG();
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("cellId", cellId_photo);
                par.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                par.Add("replayInfo", "0");
                UIManager.instance.ShowUI("PuzzleGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                    sudoku_Checkerboard_Four.nowAswer.AnswerType);
            }
            else
            {
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("libraryId", sudoku_Checkerboard_Four.nowAswer.libraryId);
                par.Add("checkNum", Global_Data.Instance.errorIndex);
                par.Add("remindNum", Global_Data.Instance.tipsIndex);
                par.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                par.Add("replayInfo", sudoku_Checkerboard_Four.nowAswer.data);
                // Hour challenges add "status" 1 and return to HourChallenge_Panel. Every other
                // normal game returns to Answer_Table_Panel.
                if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    par.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                // A title equal to this literal sends that literal as the difficulty label instead
                // of looking up DifficultyName.
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                        "试玩",
                        sudoku_Checkerboard_Four.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                        Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                        sudoku_Checkerboard_Four.nowAswer.AnswerType);
                }
            }
            // Banners are closed in one of two ways throughout this class: the Android activity's
            // hideBanner when isShanhuBanner is set on Android, otherwise ADManager.DisposeBanner.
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
        });
        // The third child of BuyKuang shows the diamond cost of one hint, read once at Awake.
        UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;

        // These nodes are what ChangeSkin repaints or fills. Skin_Up and Skin_Down each hold at
        // most one instantiated decoration.
        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Four/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Four/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_Four/Sudoku_Checkerboard_Down/Sudoku_Line");
    }

    /// <summary>
    /// Reward handler after an ad finishes. In war and puzzle games the ad pays for one hint, which
    /// is applied at once and reported with "isFree" 1. In normal games it adds one stored hint,
    /// saves it and bounces the hint button, and the player spends it later through onAutoTips.
    /// </summary>
    private void onADClose(string transactionId)
    {
        UnityEngine.Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        // The next ad is loaded before the reward is handled, so a following hint tap has one
        // ready.
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);
        if (Global_Data.Instance.isWarGame||Global_Data.Instance.isWarGame_Puzzle)
        {
            sudoku_Checkerboard_Four.onAI();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("isFree", 1);
            AnswerService.useRemind(this, param, obj =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard_Four.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Four.nowAswer.level);
                    Debuger.Log("扣费成功");
                }
                else
                {
                    Debuger.Log("获取失败" + ((LitJson.JsonData)obj).ToJson());
                }
            });
        }
        else
        {
            // The reward is stored rather than used, then saved per answer type so it survives
            // leaving the game.
            Global_Data.Instance.haveTipsIndex++;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Four.nowAswer.AnswerType);
            isMovie = true;
            TalkingdataManager.Instance.Event("AI_movie");
            if (!jumpLock)
            {
                jumpLock = true;
                // The button jumps to its own position, with jump power 10, one jump per loop and
                // 0.5 s per loop. SetLoops(2) makes it jump twice, about 1 s in total, before
                // OnComplete releases jumpLock.
                AIButton.transform.DOJump(AIButton.transform.position, 10.0f, 1, 0.5f).SetLoops(2).OnComplete(() =>
                {
                    jumpLock = false;
                });
            }
        }
    }

    /// <summary>
    /// Only logs. Nothing in the class uses it.
    /// </summary>
    private void ADFinish(string transactionId)
    {
        UnityEngine.Debug.Log("播放完成回调");
    }

    /// <summary>
    /// Shows a tip when playback fails. autoTipsLock is not involved because the ad paths never set
    /// it.
    /// </summary>
    private void onADFailed(string transactionId)
    {
        UnityEngine.Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }

    /// <summary>
    /// Only logs.
    /// </summary>
    private void onADAppActivated(string transactionId)
    {
        UnityEngine.Debug.Log("下载激活");
    }

    /// <summary>
    /// Each AddListener here has a matching RemoveListener in OnDisable with the same generic
    /// arguments and method group. If one changes without the other, a disabled panel stays
    /// subscribed or a listener is added twice. It also preloads an ad and shows oneKeyWin only
    /// when canLogic is set.
    /// </summary>
    void OnEnable()
    {
        Debuger.Log("答题层加载监听");
        EventCenter.AddListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.AddListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.AddListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_WAR_INFO, onWarGameInfo);
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_PHOTO_INFO, onPhotoGameInfo);
        EventCenter.AddListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.AddListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        // A PAY_BACK_ANSERT broadcast runs the same path as tapping the hint button, lock check
        // included.
        EventCenter.AddListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.AddListener<int>(eEventType.MOVIE, onMoive);
        ADManager.Instance.LoadAD();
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
    /// Mirrors OnEnable one for one, so a hidden panel gets no input, game-start or pause events.
    /// </summary>
    void OnDisable()
    {
        Debuger.Log("答题层卸载监听");
        EventCenter.RemoveListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.RemoveListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.RemoveListener<AnswerType, string, bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.RemoveListener<AnswerType, string, string, bool>(eEventType.GAME_WAR_INFO, onWarGameInfo);
        EventCenter.RemoveListener<AnswerType, string, string, bool>(eEventType.GAME_PHOTO_INFO, onPhotoGameInfo);
        EventCenter.RemoveListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.RemoveListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.RemoveListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.RemoveListener<int>(eEventType.MOVIE, onMoive);
    }

    /// <summary>
    /// Digit input from NUM_BUTTON is ignored once the board is full and won. Otherwise it is
    /// written to the selected cell.
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        if (sudoku_Checkerboard_Four.isFullAndWin)
        {
            return;
        }
        sudoku_Checkerboard_Four.WriteGrid(Num, false);
    }

    /// <summary>
    /// Array must have at least four entries, where entry i is a count for digit i + 1. A count of
    /// 4 or more turns that button off. For example, {4, 2, 0, 3} turns off the button for digit 1
    /// only.
    /// </summary>
    public void onUpdateNumButton(int[] Array)
    {
        for (int i = 0; i < 4; i++)
        {
            if (Array[i] >= 4)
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
    /// Erasing goes through WriteGrid with 0, so it shares the board's writing path and is ignored
    /// after a win like digit input.
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard_Four.isFullAndWin)
        {
            return;
        }

        MusicManager.instance.playEffect("clear");
        sudoku_Checkerboard_Four.WriteGrid(0, false);
    }
    /// <summary>
    /// Pause codes: 0 and -1 toggle pause. 1 toggles pause, deletes the temporary saved answer and
    /// leaves the screen. 2 toggles pause and restarts the same puzzle type. 3 opens settings
    /// without toggling. Any other value does nothing.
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
                // The temporary row is deleted only if the database opens. Hour challenges are
                // keyed by libraryId and every other type by the numeric AnswerType.
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        // libraryId is turned into a string, every single quote in it is doubled,
                        // and the result is wrapped in quotes, so libraryId 12 becomes '12'.
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + ("" + sudoku_Checkerboard_Four.nowAswer.libraryId).Replace("'", "''") + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard_Four.nowAswer.AnswerType).ToString() });
                    }
                }
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2:
                onPause();
                // An empty Suffix makes onGameInfo reuse RecordSuffix for the title, and
                // isContinue false resets the counters and creates a fresh saved record for this
                // type.
                onGameInfo(sudoku_Checkerboard_Four.nowAswer.AnswerType, "", false);
                break;
            case 3:
                OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING,0);
                break;
            case -1:
                onPause();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Has no effect after a win or in war and puzzle games, so those modes cannot be paused from
    /// here. Pausing shows the board overlay and Pause_PopUp. Resuming hides the overlay and calls
    /// AutoKeyBoard(true) on the board.
    /// </summary>
    public void onPause()
    {
        if (sudoku_Checkerboard_Four.isFullAndWin)
        {
            return;
        }
        if (Global_Data.Instance.isWarGame||Global_Data.Instance.isWarGame_Puzzle)
        {
            return;
        }
        MusicManager.instance.playEffect("touch");
        isPause = !isPause;
        if (isPause)
        {
            sudoku_Checkerboard_Four.Sudoku_Checkerboard_Pause.gameObject.SetActive(true);
            OpenUI("Pause_PopUp");
        }
        else
        {
            sudoku_Checkerboard_Four.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
            sudoku_Checkerboard_Four.AutoKeyBoard(true);
        }
    }

    /// <summary>
    /// Pops the newest step from the shared undo stack, redraws that cell, rebuilds the board's
    /// data and final_data strings, and stores and saves the answer so a saved game matches the
    /// board. If the stack is empty, it only shows a floating tip.
    /// </summary>
    public void onRevocation()
    {
        if (sudoku_Checkerboard_Four.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            // Only a non-empty stack is popped. onGameInfo and the other start handlers clear the
            // stack, so steps never carry over between games.
            Recall_Step step = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard_Four.Draw_Revocation_Grid(step);
            sudoku_Checkerboard_Four.nowAswer.data = sudoku_Checkerboard_Four.GetRecall_Data();
            sudoku_Checkerboard_Four.nowAswer.final_data = sudoku_Checkerboard_Four.GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard_Four.nowAswer.AnswerType] = sudoku_Checkerboard_Four.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard_Four.nowAswer);
        }
        else
        {
            if (!ani_logic)
            {
                ani_logic = true;
                // The tip starts at the undo button. Its alpha is set back to 1 because the
                // previous fade left it at 0. It then rises 200 units while fading out over 1.5 s.
                Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
                Color color = Revocation_Tips.color;
                color.a = 1f;
                Revocation_Tips.color = color;
                Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
                Revocation_Tips.DOFade(0, 1.5f).OnComplete(() =>
                {
                    ani_logic = false;
                });
            }
        }
    }

    /// <summary>
    /// Hint entry point for the button and the PAY_BACK_ANSERT event. War and puzzle games pay for
    /// every hint with an ad. Normal games spend a stored hint, or any hint for VIPs, and otherwise
    /// open the purchase dialog and fetch the diamond balance.
    /// </summary>
    public void onAutoTips()
    {
        if (sudoku_Checkerboard_Four.isFullAndWin || autoTipsLock)
        {
            return;
        }
        TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard_Four.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Four.nowAswer.level);
        MusicManager.instance.playEffect("ai");
        // VIP status is read once here, so the callback below reports the status at tap time even
        // if it changes meanwhile.
        bool isVip = Global_Data.Instance.getUserisVIP();
        if (Global_Data.Instance.isWarGame||Global_Data.Instance.isWarGame_Puzzle)
        {
            // In the Windows editor the reward handler runs directly without playing an ad.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            else if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", name, 0);
                return;
            }
            ADManager.Instance.Play((succ) =>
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
            // A VIP with no stored hints still passes and haveTipsIndex drops below zero, for
            // example from 0 to -1. Update shows any value of 0 or less as "0".
            if (Global_Data.Instance.haveTipsIndex > 0|| isVip)
            {
                Global_Data.Instance.tipsIndex++;
                Global_Data.Instance.haveTipsIndex--;
                Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Four.nowAswer.AnswerType);

                sudoku_Checkerboard_Four.onAI();
                // The lock is set after onAI, so the hint is already on the board. It only holds
                // off another tap until the server replies, and the callback clears it whether or
                // not the reply succeeded.
                autoTipsLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("isFree", 1);
                AnswerService.useRemind(this, param, obj =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        // Only one event is sent per successful hint: "AI_vip_" for VIPs, none for
                        // a hint earned by watching an ad (clearing isMovie), and "AI_free_"
                        // otherwise.
                        if (isVip)
                        {
                            TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard_Four.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Four.nowAswer.level);
                        }
                        else if(isMovie)
                        {
                            isMovie = false;
                        }
                        else
                        {
                            TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard_Four.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Four.nowAswer.level);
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
                // With no stored hints, the purchase dialog opens. Its third child is shown only
                // when PlatformAD_Index is 6 or the app runs on iPhone.
                BG.gameObject.SetActive(true);
                if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    BG.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    BG.GetChild(2).gameObject.SetActive(false);
                }
                // The label reads zero until the lookup answers, so an old balance is never shown
                // as current.
                zuanshiNum.text = "你当前拥有钻石：0";
                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, obj =>
                {
                    // The lock is cleared first in the callback, so it is released even on a
                    // failed status or if the parse below throws.
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        LitJson.JsonData data = (LitJson.JsonData)obj;
                        if (data != null && data["money"]["userMoney"] != null)
                        {
                            zuanshiNum.text = "你当前拥有钻石：" + ((LitJson.JsonData)data["money"]["userMoney"]).ToString();
                            // int.Parse needs the userMoney value to be plain integer text. The
                            // parsed value is what the Buy button compares with the hint cost.
                            zuanshiIndex = int.Parse(((LitJson.JsonData)data["money"]["userMoney"]).ToString());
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
    /// Starts or resumes a normal-mode game of the given type. It clears the war and puzzle flags,
    /// sets skin and banner layout, loads the puzzle strings into the board, builds the title from
    /// Suffix, and then replays saved moves or resets all counters and creates a new saved record.
    /// </summary>
    void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        isPause = false;
        sudoku_Checkerboard_Four.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        // The banner is requested only for non-VIP users for whom haveOutBannerTime is false, and
        // only on skin 0. VIPs, users past that check and non-zero skins get RemakeLayout, or
        // ChangeSkin when the skin changed, and ChangeSkin ends in RemakeLayout for non-zero
        // skins.
        if (!Global_Data.Instance.getUserisVIP () && !Global_Data.Instance.haveOutBannerTime(out _))
        {
            // 切换皮肤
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
                    // Two ratios pick the banner offset. On 1080x1920, (1920 - 80) / 1080 ≈ 1.70
                    // passes the first test, so native gets 120 and express gets 40. On 1080x2160,
                    // 2080 / 1080 ≈ 1.93 fails it, but 2160 / 1080 = 2.0 is below the second
                    // bound, so express gets 60. On 1080x2340 both tests fail, so the value is 0.
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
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
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < 2.0925925925925925925925925925926f)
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

        // Skins other than 0 play the skin_beach bundle's music. Skin 0 has none.
        if (Global_Data.Instance.SkinType != 0)
        {
            MusicManager.instance.playBG("skin_beach", "skin_music");
        }
        else
        {
            MusicManager.instance.stopBG();
        }
        // Hour challenges get no hint button. The war and puzzle handlers always show it again.
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }
        Debuger.Log("开始一局新游戏" + type + "---" + Suffix + "---" + Global_Data.Instance.record_Answer[(int)type].AnswerType);
        // The board reads its puzzle from the record_Answer entry whose index is the type's
        // integer value, so every AnswerType passed in must have an entry there.
        sudoku_Checkerboard_Four.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        sudoku_Checkerboard_Four.XLine.SetActive(false);
        // Every one of the 16 cells gets its solution digit from sudokuAnswer and has all cage
        // lines, greater-than marks, cage label and continue lines hidden. This must happen before
        // the type-specific parsing below, which only turns markers on.
        for (int i = 0; i < 16; i++)
        {
            sudoku_Checkerboard_Four.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuAnswer[i].ToString());
            for (int m = 0; m < 4; m++)
            {
                sudoku_Checkerboard_Four.grid_Button_kill[i].Line[m].gameObject.SetActive(false);
                sudoku_Checkerboard_Four.grid_Button_Greaterthan[i].Greaterthan[m].gameObject.SetActive(false);
            }
            sudoku_Checkerboard_Four.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            sudoku_Checkerboard_Four.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard_Four.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        // great_color goes back to 1 on every start. Only the parity branch below changes it, to
        // 0.75.
        sudoku_Checkerboard_Four.great_color = 1;
        if (type == AnswerType.SPECIAL_FOUR_KILLER)
        {
            // Killer format: sudokuInfo is split on ';'. Segment 0 holds the 16 given digits, the
            // middle segments are cages, and the last segment is skipped. A cage such as "01|11|5"
            // has two-digit 0-based cells, column then row, at index y * 4 + x, giving cells 4 and
            // 5 with total 5 for Contour.
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                List<int> data = new List<int>();
                for (int j = 0; j < cc.Length - 1; j++)
                {
                    int x = int.Parse(cc[j][0].ToString());
                    int y = int.Parse(cc[j][1].ToString());
                    data.Add(y * 4 + x);
                }
                // The last '|' item is parsed as a whole, so a cage total can have more than one
                // digit, unlike the single-digit cell coordinates.
                sudoku_Checkerboard_Four.Contour(data, int.Parse(cc[cc.Length - 1].ToString()));
            }
            for (int i = 0; i < 16; i++)
            {
                // Givens come from segment 0, which must be at least 16 characters long. A 0 there
                // presumably marks an empty cell, as in the plain format.
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_CONTINUE_FOUR)
        {
            sudoku_Checkerboard_Four.ContinueList.Clear();
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                int x = int.Parse(cc[0][0].ToString()) - 1;
                int y = int.Parse(cc[0][1].ToString()) - 1;
                for (int j = 1; j < cc.Length; j++)
                {
                    sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y].Line[
                        int.Parse(cc[j].ToString())].gameObject.SetActive(true);
                }
                // Cells are matched by id, so a cell listed in two segments gets both sets of
                // lines but is added to ContinueList once.
                if (!sudoku_Checkerboard_Four.ContinueList.Exists(a => a.id == sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y].id))
                {
                    sudoku_Checkerboard_Four.ContinueList.Add(sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y]);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_FOUR_GREATERTHAN)
        {
            // Greater-than format: 0-based coordinates at index y * 4 + x, then mark indices.
            // "21|0|3" gives x = 2 and y = 1, so cell 6, with marks 0 and 3. A cell is added to
            // FuHaoList only if at least one mark follows, and there is no duplicate check.
            sudoku_Checkerboard_Four.FuHaoList.Clear();
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                int x = int.Parse(cc[0][0].ToString());
                int y = int.Parse(cc[0][1].ToString());
                bool isHere = false;
                for (int j = 1; j < cc.Length; j++)
                {
                    isHere = true;
                    sudoku_Checkerboard_Four.grid_Button_Greaterthan[y * 4 + x].Greaterthan[
                       int.Parse(cc[j].ToString())].gameObject.SetActive(true);
                }
                if (isHere)
                {
                    sudoku_Checkerboard_Four.FuHaoList.Add(sudoku_Checkerboard_Four.grid_Button_Greaterthan[y * 4 + x]);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }

        }
        else
        {
            // The plain format: the first 16 characters of sudokuInfo are the givens, matched one
            // to one with sudokuAnswer. Diagonal puzzles also show the X lines, and parity puzzles
            // set great_color to 0.75.
            if (type == AnswerType.SPECIAL_FOUR_DIAGONAL)
            {
                sudoku_Checkerboard_Four.XLine.SetActive(true);
            }
            else if (type == AnswerType.SPECIAL_FOUR_PARITY)
            {
                //然后加载颜色
                sudoku_Checkerboard_Four.great_color = 0.75f;
            }
            //正常数独
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuInfo[i].ToString());
            }
        }
        // The undo stack is cleared before the board initializes, so onRevocation can never pop a
        // step from the previous game.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard_Four.Initialize_Checkerboard();
        int level = sudoku_Checkerboard_Four.nowAswer.level;
        // Title rules: an empty Suffix restores RecordSuffix. "Random" shows only the difficulty
        // name. Hour challenges show Suffix as it is. Anything else shows the difficulty, a
        // full-width colon, and Suffix padded to two digits, so "3" becomes "03".
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else if (Suffix == "Random")
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level - 1];
            RecordSuffix = TitleName.text;
        }
        else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            TitleName.text = Suffix;
            RecordSuffix = TitleName.text;
        }
        else
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level - 1] + "：" + Suffix.PadLeft(2, '0');
            RecordSuffix = TitleName.text;
        }
        // The error counter is shown when user_model or isErrorRestrict is set, but never in hour
        // challenges.
        if ((Global_Data.Instance.user_model || Global_Data.Instance.isErrorRestrict) && AnswerType.HOUR_CHALLENGE != sudoku_Checkerboard_Four.nowAswer.AnswerType)
        {
            error_Text.gameObject.SetActive(true);
        }
        else
        {
            error_Text.gameObject.SetActive(false);
        }
        if (Global_Data.Instance.getUserisVIP())
        {
            vip.SetActive(true);
        }
        else
        {
            vip.SetActive(false);
        }
        // Continuing replays the saved data and final_data strings onto the board, then reselects
        // now_Select so the highlights match the restored cells.
        if (isContinue)
        {
            sudoku_Checkerboard_Four.Analysis_History(sudoku_Checkerboard_Four.nowAswer.data, sudoku_Checkerboard_Four.nowAswer.final_data, "");
            sudoku_Checkerboard_Four.onTouchGridButton(sudoku_Checkerboard_Four.now_Select);
        }
        else
        {
            // A new game clears the move strings both in record_Answer and on the board, then
            // zeroes the error, time and hint counters that Update and the result reports read.
            Global_Data.Instance.record_Answer[(int)type].data = "";
            Global_Data.Instance.record_Answer[(int)type].final_data = "";
            sudoku_Checkerboard_Four.nowAswer.data = "";
            sudoku_Checkerboard_Four.nowAswer.final_data = "";
            Global_Data.Instance.errorIndex = 0;
            Global_Data.Instance.GameTimeIndex = 0;
            Global_Data.Instance.ex_GameTimeIndex = 0;
            Global_Data.Instance.tipsIndex = 0;
            // VIPs and CILIFANG_FOUR start with two stored hints. Everyone else starts with one.
            // One revive is allowed.
            if (Global_Data.Instance.getUserisVIP() || sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.CILIFANG_FOUR)
            {
                Global_Data.Instance.haveTipsIndex = 2;
            }
            else
            {
                Global_Data.Instance.haveTipsIndex = 1;
            }
            Global_Data.Instance.resurgenceIndex = 1;
            // Hour challenges get a record keyed by library, while other types use
            // CreateNewAnswerDB, matching how onPausePage deletes by libraryId or typeId.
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
    /// War-mode start. It runs the same skin, banner, board-loading and parsing steps as
    /// onGameInfo, with these differences: it stores cellId, sets the war flag, labels the hint
    /// badge "AD", always shows the hint button and badge, uses Suffix as the title, hides the
    /// error counter, and always starts fresh.
    /// </summary>
    void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard_Four.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _))
        {
            // 切换皮肤
            if (SkinType != Global_Data.Instance.SkinType)
            {
                SkinType = Global_Data.Instance.SkinType;
                ChangeSkin();
            }
            if (Global_Data.Instance.SkinType == 0)
            {
                ChangeLayout();
                // Same banner offsets as in onGameInfo: 120 or 0 through the activity, or 40, 60
                // or 0 through ADManager, chosen by the two screen ratios.
                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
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
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < 2.0925925925925925925925925925926f)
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

        AIButton.gameObject.SetActive(true);
        vip.SetActive(true);
        Debuger.Log("开始一局新游戏" + type + "---" + Suffix + "---" + Global_Data.Instance.record_Answer[(int)type].AnswerType);
        sudoku_Checkerboard_Four.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        sudoku_Checkerboard_Four.XLine.SetActive(false);
        for (int i = 0; i < 16; i++)
        {
            sudoku_Checkerboard_Four.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuAnswer[i].ToString());
            for (int m = 0; m < 4; m++)
            {
                sudoku_Checkerboard_Four.grid_Button_kill[i].Line[m].gameObject.SetActive(false);
                sudoku_Checkerboard_Four.grid_Button_Greaterthan[i].Greaterthan[m].gameObject.SetActive(false);
            }
            sudoku_Checkerboard_Four.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            sudoku_Checkerboard_Four.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard_Four.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        sudoku_Checkerboard_Four.great_color = 1;
        // The killer, continue and greater-than strings are read exactly as in onGameInfo,
        // including the x * 4 + y index used only by the continue format.
        if (type == AnswerType.SPECIAL_FOUR_KILLER)
        {
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                List<int> data = new List<int>();
                for (int j = 0; j < cc.Length - 1; j++)
                {
                    int x = int.Parse(cc[j][0].ToString());
                    int y = int.Parse(cc[j][1].ToString());
                    data.Add(y * 4 + x);
                }
                sudoku_Checkerboard_Four.Contour(data, int.Parse(cc[cc.Length - 1].ToString()));
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_CONTINUE_FOUR)
        {
            sudoku_Checkerboard_Four.ContinueList.Clear();
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                int x = int.Parse(cc[0][0].ToString()) - 1;
                int y = int.Parse(cc[0][1].ToString()) - 1;
                for (int j = 1; j < cc.Length; j++)
                {
                    sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y].Line[
                        int.Parse(cc[j].ToString())].gameObject.SetActive(true);
                }
                if (!sudoku_Checkerboard_Four.ContinueList.Exists(a => a.id == sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y].id))
                {
                    sudoku_Checkerboard_Four.ContinueList.Add(sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y]);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_FOUR_GREATERTHAN)
        {
            sudoku_Checkerboard_Four.FuHaoList.Clear();
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                int x = int.Parse(cc[0][0].ToString());
                int y = int.Parse(cc[0][1].ToString());
                bool isHere = false;
                for (int j = 1; j < cc.Length; j++)
                {
                    isHere = true;
                    sudoku_Checkerboard_Four.grid_Button_Greaterthan[y * 4 + x].Greaterthan[
                       int.Parse(cc[j].ToString())].gameObject.SetActive(true);
                }
                if (isHere)
                {
                    sudoku_Checkerboard_Four.FuHaoList.Add(sudoku_Checkerboard_Four.grid_Button_Greaterthan[y * 4 + x]);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }

        }
        else
        {
            if (type == AnswerType.SPECIAL_FOUR_DIAGONAL)
            {
                sudoku_Checkerboard_Four.XLine.SetActive(true);
            }
            else if (type == AnswerType.SPECIAL_FOUR_PARITY)
            {
                //然后加载颜色
                sudoku_Checkerboard_Four.great_color = 0.75f;
            }
            //正常数独
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuInfo[i].ToString());
            }
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard_Four.Initialize_Checkerboard();
        // The title is Suffix as it is, with no difficulty prefix or padding, and it is also kept
        // in RecordSuffix.
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;

        error_Text.gameObject.SetActive(false);


        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard_Four.nowAswer.data = "";
        sudoku_Checkerboard_Four.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // No stored hints are given, so every hint in war mode goes through the ad path in
        // onAutoTips and onADClose.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }
    /// <summary>
    /// Puzzle-mode start. It matches onWarGameInfo step for step, except that the id goes to
    /// cellId_photo and isWarGame_Puzzle is the flag that is set, which decides the result panel
    /// and the screen onClose returns to.
    /// </summary>
    void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard_Four.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _))
        {
            // 切换皮肤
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
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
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
                    if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((float)Screen.height / (float)Screen.width < 2.0925925925925925925925925925926f)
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

        AIButton.gameObject.SetActive(true);
        vip.SetActive(true);
        Debuger.Log("开始一局新游戏" + type + "---" + Suffix + "---" + Global_Data.Instance.record_Answer[(int)type].AnswerType);
        sudoku_Checkerboard_Four.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        sudoku_Checkerboard_Four.XLine.SetActive(false);
        for (int i = 0; i < 16; i++)
        {
            sudoku_Checkerboard_Four.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuAnswer[i].ToString());
            for (int m = 0; m < 4; m++)
            {
                sudoku_Checkerboard_Four.grid_Button_kill[i].Line[m].gameObject.SetActive(false);
                sudoku_Checkerboard_Four.grid_Button_Greaterthan[i].Greaterthan[m].gameObject.SetActive(false);
            }
            sudoku_Checkerboard_Four.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            sudoku_Checkerboard_Four.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard_Four.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        sudoku_Checkerboard_Four.great_color = 1;
        // The puzzle strings use the same three special formats and the same plain 16-character
        // format as in onGameInfo.
        if (type == AnswerType.SPECIAL_FOUR_KILLER)
        {
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                List<int> data = new List<int>();
                for (int j = 0; j < cc.Length - 1; j++)
                {
                    int x = int.Parse(cc[j][0].ToString());
                    int y = int.Parse(cc[j][1].ToString());
                    data.Add(y * 4 + x);
                }
                sudoku_Checkerboard_Four.Contour(data, int.Parse(cc[cc.Length - 1].ToString()));
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_CONTINUE_FOUR)
        {
            sudoku_Checkerboard_Four.ContinueList.Clear();
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                int x = int.Parse(cc[0][0].ToString()) - 1;
                int y = int.Parse(cc[0][1].ToString()) - 1;
                for (int j = 1; j < cc.Length; j++)
                {
                    sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y].Line[
                        int.Parse(cc[j].ToString())].gameObject.SetActive(true);
                }
                if (!sudoku_Checkerboard_Four.ContinueList.Exists(a => a.id == sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y].id))
                {
                    sudoku_Checkerboard_Four.ContinueList.Add(sudoku_Checkerboard_Four.grid_Button_Continue[x * 4 + y]);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_FOUR_GREATERTHAN)
        {
            sudoku_Checkerboard_Four.FuHaoList.Clear();
            string[] ss = sudoku_Checkerboard_Four.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(ss.Length);
            for (int i = 1; i < ss.Length - 1; i++)
            {
                string[] cc = ss[i].Split('|');
                int x = int.Parse(cc[0][0].ToString());
                int y = int.Parse(cc[0][1].ToString());
                bool isHere = false;
                for (int j = 1; j < cc.Length; j++)
                {
                    isHere = true;
                    sudoku_Checkerboard_Four.grid_Button_Greaterthan[y * 4 + x].Greaterthan[
                       int.Parse(cc[j].ToString())].gameObject.SetActive(true);
                }
                if (isHere)
                {
                    sudoku_Checkerboard_Four.FuHaoList.Add(sudoku_Checkerboard_Four.grid_Button_Greaterthan[y * 4 + x]);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(ss[0][i].ToString());
            }

        }
        else
        {
            if (type == AnswerType.SPECIAL_FOUR_DIAGONAL)
            {
                sudoku_Checkerboard_Four.XLine.SetActive(true);
            }
            else if (type == AnswerType.SPECIAL_FOUR_PARITY)
            {
                //然后加载颜色
                sudoku_Checkerboard_Four.great_color = 0.75f;
            }
            //正常数独
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard_Four.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard_Four.nowAswer.sudokuInfo[i].ToString());
            }
        }
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard_Four.Initialize_Checkerboard();
        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;

        error_Text.gameObject.SetActive(false);


        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard_Four.nowAswer.data = "";
        sudoku_Checkerboard_Four.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // As in war mode, hints start at zero, so each one must be earned by an ad.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }
    /// <summary>
    /// Applies Global_Data.Instance.SkinType. It removes the current skin decorations, rewrites the
    /// static Color_Table strings, recolors the board, and swaps the sprites. Skin 0 uses atlas
    /// sprites at once. Other skins load sprites and prefabs from the skin_beach bundle in
    /// coroutines, so those parts change only when each load finishes.
    /// </summary>
    void ChangeSkin()
    {
        //加载UP
        if (Skin_Up.childCount > 0)
        {
            // Destroy takes effect at the end of the frame and only child 0 is removed, so each
            // parent is expected to hold no more than one decoration.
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
            // Skin 0 makes the background image fully transparent instead of hiding it, while
            // WriteBG is shown.
            Skin_BG.color = new Color(0, 0, 0, 0);
            Debug.Log("设置颜色值");
            Color_Table.DEFAULT = "#FFFFFF";
            Color_Table.PITCH_ON = "#66b1ff";
            Color_Table.PITCH_ON_NEXT = "#d1eeff";
            Color_Table.PITCH_ALIKE = "#81cdf8";
            Color_Table.PITCH_ERROR = "#ff6775";
            // Color_Table is set before the recolor loops below because they read these values.
            // Other components that read Color_Table later also get the new scheme.
            error_Text.color = Color_Table.GetColor("#767676");
            Elapsed_Time.color = Color_Table.GetColor("#767676");
            Color_Table.SMALL_LINE = "#5F5F5F";
            Color_Table.BIG_LINE = "#434343";
            Color_Table.TEXT_CORRECT = "#0000FF";
            Color_Table.TEXT_ANSWER = "#646e7b";
            Color_Table.GREATER_THAN = "#000000";
            Color_Table.KILLER = "#000000";
            Color_Table.CONTINUE_LINE = "#3182F6";
            Color_Table.CANDIDATE_NORMAL = "#000000";
            Color_Table.TEXT_CCCCC = "#fc7101";
            sudoku_Checkerboard_Four.XLine_m1.color = new Color(0.5647059f, 0.5647059f, 0.5647059f, 0.57254905f);
            sudoku_Checkerboard_Four.XLine_m2.color = new Color(0.5647059f, 0.5647059f, 0.5647059f, 0.57254905f);
            // The cage total labels and the four cage lines of all 16 cells take the KILLER color
            // of the skin.
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.grid_Button_kill[i].LeftNum.color = Color_Table.GetColor(Color_Table.KILLER);
                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard_Four.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                // Digit colors depend on cell state: given cells use TEXT_ANSWER, error cells
                // TEXT_ERROR, and all others TEXT_CORRECT. TEXT_ERROR is not rewritten here, so it
                // keeps whatever value Color_Table holds.
                if (sudoku_Checkerboard_Four.grid_Button[i].isAnswer)
                {
                    sudoku_Checkerboard_Four.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else
                {
                    if (sudoku_Checkerboard_Four.grid_Button[i].isError)
                    {
                        sudoku_Checkerboard_Four.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                    }
                    else
                    {
                        sudoku_Checkerboard_Four.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                    }
                }
            }

            UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pause");
            Image return_Image = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            return_Image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            return_Image.SetNativeSize();
            // Calling OnEnable by hand makes each number button apply its sprites again after the
            // skin change.
            for (int j = 0; j < Num_Button_Array.Length; j++)
            {
                Num_Button_Array[j].OnEnable();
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
            UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_tips_1");
            // Reselecting the current cell repaints the highlights with the new PITCH colors.
            sudoku_Checkerboard_Four.onTouchGridButton(sudoku_Checkerboard_Four.now_Select);
        }
        else
        {
            // Other skins make the title bar transparent and hide WriteBG, so the bundle
            // background set below shows through.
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
            Color_Table.KILLER = "#DE6500";
            Color_Table.CONTINUE_LINE = "#A26416";
            Color_Table.CANDIDATE_NORMAL = "#A26416";
            Color_Table.TEXT_CCCCC = "#0000FF";
            sudoku_Checkerboard_Four.XLine_m1.color = new Color(0.63529414f, 0.39215687f, 0.08627451f, 0.57254905f);
            sudoku_Checkerboard_Four.XLine_m2.color = new Color(0.63529414f, 0.39215687f, 0.08627451f, 0.57254905f);
            for (int i = 0; i < 16; i++)
            {
                sudoku_Checkerboard_Four.grid_Button_kill[i].LeftNum.color = Color_Table.GetColor(Color_Table.KILLER);
                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard_Four.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            for (int i = 0; i < 16; i++)
            {
                if (sudoku_Checkerboard_Four.grid_Button[i].isAnswer)
                {
                    sudoku_Checkerboard_Four.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else
                {
                    if (sudoku_Checkerboard_Four.grid_Button[i].isError)
                    {
                        sudoku_Checkerboard_Four.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                    }
                    else
                    {
                        sudoku_Checkerboard_Four.grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                    }
                }
            }
            Debug.Log("加载皮肤");
            // Each bundle sprite is applied only if it loads. A null result leaves the previous
            // sprite and, for the background, the transparent color set for skin 0.
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", (sp)=> {
                if (sp != null)
                {
                    Skin_BG.sprite =sp;
                    Skin_BG.color = Color.white;
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", (sp) => {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", (sp) => {
                if (sp != null)
                {
                    Image return_Image = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                    return_Image.sprite = sp;
                    return_Image.SetNativeSize();
                }
            }));
            // The loaded prefab is instantiated under Skin_Up, and the matching one under
            // Skin_Down, which replaces the child destroyed at the top of this method.
            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", cr =>
            {
                // 下载资源成功 生产该对象加载到场景中
                Instantiate(cr, Skin_Up);

            }));
            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", cr =>
            {
                // 下载资源成功 生产该对象加载到场景中
                Instantiate(cr, Skin_Down);

            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) => {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        // The number buttons get the new S1 sprite and re-run OnEnable so it shows
                        // at once.
                        Num_Button_Array[i].S1 = sp;
                        Num_Button_Array[i].OnEnable();
                    }
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", (sp) => {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        Num_Button_Array[i].S2 = sp;
                    }
                }
            }));
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", (sp) => {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", (sp) => {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", (sp) => {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            // The highlights are repainted straight away with the new colors, without waiting for
            // the coroutines above.
            sudoku_Checkerboard_Four.onTouchGridButton(sudoku_Checkerboard_Four.now_Select);

            // Non-zero skins never show a banner, so it is closed here and RemakeLayout puts the
            // board back where it sits without one.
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
    }
    /// <summary>
    /// Called for each wrong entry. The error count it raises is what Update compares with
    /// all_Error_Idex to end or revive the game. The count is saved per answer type and the server
    /// is told, and a failed reply is only logged.
    /// </summary>
    void onErrorNum()
    {
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard_Four.nowAswer.AnswerType);
        MusicManager.instance.playEffect("no");
        AnswerService.useCheck(this, null, obj =>
        {
            if ("success" == CommonUtil.getStatus(obj))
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
    /// Leaves the screen unless the board is already won. It saves the elapsed time, closes the
    /// banner, restores the layout, then opens the screen this mode came from. Every ON_UPDATE
    /// broadcast names this panel or the special-type panel name, so the screen being opened knows
    /// where the player came back from.
    /// </summary>
    void onClose()
    {
        if (sudoku_Checkerboard_Four.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.stopBG();
        // The time is saved before leaving, so a continued game resumes its clock from
        // GameTimeIndex.
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard_Four.nowAswer);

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
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "FourPanel");
        }
        else if (Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "FourPanel");
        }
        else
        {
            if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
            {
                UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "FourPanel");
            }
            else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.CILIFANG_FOUR)
            {
                UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "FourPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Answer_Panel", "FourPanel");
            }
            else
            {
                // Plain and special 4x4 types go back to Answer_Table_Panel, and the second
                // argument of ON_UPDATE names the special variant. Other types open it without a
                // broadcast.
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.SPECIAL_FOUR)
                {
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourPanel");
                }
                else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.SPECIAL_FOUR_DIAGONAL)
                {
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourDiagonalPanel");
                }
                else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.SPECIAL_FOUR_PARITY)
                {
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourParityPanel");
                }
                else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.SPECIAL_FOUR_KILLER)
                {
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourKillPanel");
                }
                else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.SPECIAL_FOUR_GREATERTHAN)
                {
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourGreaterthanPanel");
                }
                else if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.SPECIAL_CONTINUE_FOUR)
                {
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourContinuePanel");
                }
            }
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //当且仅当在setting改皮肤
        if (Global_Data.Instance.SkinTypeChange)
        {
            // The flag is cleared first, so a skin change made in settings is handled in exactly
            // one frame.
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
            // The same banner rules as the game-start handlers, run again because the new skin may
            // show or hide the banner.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime (out _)){
				if(Global_Data.Instance.SkinType==0)
				{
					ChangeLayout();
					if(ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
					{
						AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
						AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
						if((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
						{
							jo.Call("onBanner",name,120);
						}
						else{
							jo.Call("onBanner",name,0);
						}
					}
					else
					{
						if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777777777777777777777777777778f)
						{
							ADManager.Instance.LoadExpressBannerAd(40);
						}
						else if ((float)Screen.height / (float)Screen.width < 2.0925925925925925925925925925926f)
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
        // The win is handled only after the board's win animation finishes, not on the frame the
        // board fills. The method returns afterwards, so the error check, clock and back key are
        // skipped in that frame.
        if (sudoku_Checkerboard_Four.isFullAndWin && sudoku_Checkerboard_Four.isFullAndWinAniFinish)
        {
            MusicManager.instance.stopBG();
            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("cellId", cellId);
                par.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                // A natural win sends the real move string as replayInfo, unlike oneKeyWin, which
                // sends "0" for war and puzzle.
                par.Add("replayInfo", sudoku_Checkerboard_Four.nowAswer.data);
                UIManager.instance.ShowUI("WarGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                    sudoku_Checkerboard_Four.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("cellId", cellId_photo);
                par.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                par.Add("replayInfo", sudoku_Checkerboard_Four.nowAswer.data);
                UIManager.instance.ShowUI("PuzzleGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                    sudoku_Checkerboard_Four.nowAswer.AnswerType);
            }
            else
            {
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("libraryId", sudoku_Checkerboard_Four.nowAswer.libraryId);
                par.Add("checkNum", Global_Data.Instance.errorIndex);
                par.Add("remindNum", Global_Data.Instance.tipsIndex);
                par.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                par.Add("replayInfo", sudoku_Checkerboard_Four.nowAswer.data);
                if (sudoku_Checkerboard_Four.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    par.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                // Logs the size of the move string in bytes under the platform default encoding.
                Debuger.Log("复盘数据大小：" + System.Text.Encoding.Default.GetByteCount(sudoku_Checkerboard_Four.nowAswer.data));
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, par,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                    sudoku_Checkerboard_Four.nowAswer.AnswerType);
            }

            if(ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            return;
        }
        else if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
        {
            if (isPause)
            {
                return;
            }
            MusicManager.instance.stopBG();
            if(ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            // With a revive left, the game pauses and shows ResurgenceUI, and onMoive then gets
            // the player's choice. With none left, a loss is reported.
            if (Global_Data.Instance.resurgenceIndex > 0)
            {
                isPause = true;
                UIManager.instance.ShowUI("ResurgenceUI", null);
            }
            else
            {
                isPause = false;
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                Dictionary<string, object> par = new Dictionary<string, object>();
                par.Add("libraryId", sudoku_Checkerboard_Four.nowAswer.libraryId);
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, par,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                    sudoku_Checkerboard_Four.nowAswer.AnswerType);
            }
        }
        // For example, 1 error with a limit of 3 shows "错误：1 / 3".
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;
        // A negative stored count, possible after a VIP hint, is shown as "0".
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex > 0 ? Global_Data.Instance.haveTipsIndex.ToString() : "0";
        if (!isPause && !sudoku_Checkerboard_Four.isFullAndWin)
        {
            // The clock grows by frame time only while the game runs. At 125.4 s, m = 2 and s = 5,
            // which shows "02:05".
            Global_Data.Instance.GameTimeIndex+=Time.deltaTime;
            int m = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int s = (int)(Global_Data.Instance.GameTimeIndex) % 60;
            Elapsed_Time.text = m.ToString().PadLeft(2, '0') + ":" + s.ToString().PadLeft(2, '0');
        }
        // canShowBanner is a one-shot request. It is cleared before showing, and the callback
        // moves the board for the banner (0) or moves it back (1).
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
        // While a banner is showing, its display time builds up, and the banner is replayed and
        // the timer reset when it reaches RePlayTime.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }
        // The Android back key leaves only when no pause, win, pending hint request, Black_Panel
        // overlay or purchase dialog is active.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (isPause || sudoku_Checkerboard_Four.isFullAndWin || autoTipsLock || sudoku_Checkerboard_Four.Black_Panel.gameObject.activeSelf)
                {
                    return;
                }
                if (!BG.gameObject.activeSelf)
                {
                    onClose();
                }
            }
        }
    }

    /// <summary>
    /// Going to the background saves the time and, if the game is running, notes when. Coming back
    /// adds the time spent away: 30 s away adds 30 to GameTimeIndex. A game that was paused gets no
    /// extra time.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause) {
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard_Four.nowAswer);
            if (!isPause) {
                PauseTime = System.DateTime.Now;
            }
        }
        else {
            if (!isPause)
            {
                Global_Data.Instance.GameTimeIndex += (float)(System.DateTime.Now - PauseTime).TotalSeconds;
            }
        }

    }
    /// <summary>
    /// Moves the layout to make room for a banner. iPhone X style screens re-anchor the board and
    /// button rows to the top. Other screens shift the whole panel up 110, lower and tint the title
    /// and back button, move the error text, and re-anchor only on tall screens.
    /// </summary>
    void ChangeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard_Four.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,220);
            sudoku_Checkerboard_Four.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard_Four.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard_Four.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(sudoku_Checkerboard_Four.Black_Panel.transform,"Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
        }
        else
        {
            transform.localPosition = new Vector3(0,110,0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");
            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
            Transform returnBtn = UnityHelper.Find(transform, "Titel/return_Button");
            returnBtn.localPosition = new Vector3(returnBtn.localPosition.x, -240);
            returnBtn.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");
            // On 1080x2160 the ratio is 2.0, which passes both checks, so the tips box moves up
            // 150 and the board and button rows are re-anchored. On 1080x1920, 1.78 fails the
            // first check and only the title changes apply.
            if ((float)Screen.height / (float)Screen.width > 1.8f)
            {
                sudoku_Checkerboard_Four.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                if ((float)Screen.height / (float)Screen.width < 2.1666666666666666666666666666667f)
                {
                    sudoku_Checkerboard_Four.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard_Four.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard_Four.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    UnityHelper.Find(sudoku_Checkerboard_Four.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
                }
            }
        }

    }
    /// <summary>
    /// Undoes ChangeLayout. It uses the same iPhone X test and the same ratio bounds, so exactly
    /// the screens that ChangeLayout moved are moved back, to middle-center anchors and the
    /// original title positions.
    /// </summary>
    void RemakeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard_Four.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            sudoku_Checkerboard_Four.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard_Four.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard_Four.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            UnityHelper.Find(sudoku_Checkerboard_Four.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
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
                sudoku_Checkerboard_Four.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if ((float)Screen.height / (float)Screen.width < 2.1666666666666666666666666666667f)
                {
                    sudoku_Checkerboard_Four.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard_Four.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard_Four.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    UnityHelper.Find(sudoku_Checkerboard_Four.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
                }
            }
        }
    }
    /// <summary>
    /// Handles the MOVIE choice after the error limit. 0 reports a loss. Any other value revives by
    /// setting the errors to 2 and using up one revive, and saves both. Clearing isPause lets
    /// Update's checks and the clock run again. With a limit of 3, one more mistake reaches it
    /// again with no revive left, which reports a loss.
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        if (what == 0)
        {
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("libraryId", sudoku_Checkerboard_Four.nowAswer.libraryId);
            EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, par,
                Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Four.nowAswer.level - 1],
                sudoku_Checkerboard_Four.nowAswer.AnswerType);
        }
        else
        {
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex--;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard_Four.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard_Four.nowAswer.AnswerType);
        }
    }
}
