/*
 * Runs the Sudoku exercise screen for both course exercises and training puzzles. Awake attaches a
 * Sudoku_Checkerboard_Exercises component to the board and wires the number pad, candidate switch,
 * erase, undo, hint, one-key-candidate, pause and purchase-dialog buttons to it. New puzzles
 * arrive through EventCenter: EXERCISES loads a course exercise by index or restarts with -1, and
 * TRAINING_ANSWER loads a training puzzle from JSON, restoring saved progress from the
 * AnswerTemporaryData SQLite table. Hint and one-key counts live in Global_Data; when none are
 * left, the BG dialog opens and BUY_TYPE records what a diamond purchase or rewarded video grants.
 * Update advances the clock each frame, ends the game on a solved grid or too many errors, and
 * refreshes the counters shown on screen.
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/****************
 * 
 * 习题层代码
 * 
 * **************/
public class Exercises_Panel : BaseUI {

    //数字按键图:
    //0  1  2
    //3  4  5
    //6  7  8
    private Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];//数字按键数组
    /// <summary>
    /// Flipped by onPause. While it is true, Update stops advancing GameTimeIndex and the Android
    /// back key is ignored. onExercises and onTrainigAnswer force it back to false whenever a
    /// puzzle loads, so a new puzzle never starts paused.
    /// </summary>
    public bool isPause = false;//是否暂停游戏
    private Text TitleName;//题目名称
    /// <summary>
    /// Board component added in Awake. Almost every handler here reads or drives its state, such as
    /// isFullAndWin, isTraning, nowAswer, grid_Button, toggle_Button and SudokuAnswerList, so Awake
    /// must run before any of them.
    /// </summary>
    private Sudoku_Checkerboard_Exercises sudoku_Checkerboard_Exercises;//九宫格面板
    public Text Elapsed_Time;//已用时间
    public Text Revocation_Tips;//撤回提示语->使用撤回的时候弹出提示语
    /// <summary>
    /// Set while the "cannot undo" tip is fading and cleared in the fade's OnComplete. Repeated
    /// undo clicks on an empty stack therefore don't restart the tween halfway through.
    /// </summary>
    private bool ani_logic = false;//播放动画->只是为了保障动画不会被多次调用
    private Image Erasure;//擦除按键
    /// <summary>
    /// Set while the erase icon is shaking, so a new shake never starts mid-tween. The cell itself
    /// is still cleared on every click.
    /// </summary>
    private bool ErasureAni = false;//擦除请求
    public Text error_Text;//错误字段

    public int tipsIndex = 0;//使用次数
    public int haveTipsIndex = 0;//拥有的AI道具的数量
    private Button AIButton;//AI
    /// <summary>
    /// Guards the hint-button jump played in onADClose, so a second reward that arrives during the
    /// jump doesn't stack another tween on it.
    /// </summary>
    private bool jumpLock = false;//跳跃锁
    private Text TextTipsNum;//道具数量
    private OnOff_Candidate onOff_Candidate;//是否开启候选模式
    private Button All_Candidate;//一键候选
    private Text TextCandidateNum;//一键候选数

    /// <summary>
    /// Shown only when Global_Data.canLogic is set (see OnEnable). Its click ends the current
    /// puzzle as a win straight away.
    /// </summary>
    private Button oneKeyWin;

    /// <summary>
    /// Purchase dialog root. Child 0 closes it without granting anything. Child 2 is shown or
    /// hidden per platform in onAutoTips and hidden by the other openers. BG/BuyKuang holds the
    /// price label (child 2), the diamond text, the video button and the buy button.
    /// </summary>
    public Transform BG;//观看模式按钮组
    public Text zuanshiNum;//钻石数量

    /// <summary>
    /// Diamond balance from the last successful findUserMoneyByUserId reply. A failed fetch keeps
    /// the previous value, and Buy compares it with the item price before charging.
    /// </summary>
    private int zuanshiIndex = 0;//拥有钻石数量

    public Button Moive;
    public Button Buy;
    public GameObject vip;//vip状态下的Tips图层
    public GameObject normalTips;//非vip状态下的Tips图层
    /// <summary>
    /// Tells which item the BG dialog is selling: 0 a hint (set in onAutoTips), 1 one-key
    /// candidates (All_Candidate), 2 the TipsButton toggle marking in a training section. Buy and
    /// onADClose branch on it, so it must be set before the dialog opens.
    /// </summary>
    public int BUY_TYPE = 0;
    public Button TipsButton;//提示次数按钮
    /// <summary>
    /// Held while a service request from the hint, one-key, balance or purchase paths is
    /// outstanding, and each of their callbacks clears it. Those handlers and the Android back key
    /// return early while it is set.
    /// </summary>
    bool autoTipsLock = false;
    /// <summary>
    /// Set when a rewarded video grants a hint. The next successful free-hint callback clears it
    /// instead of logging the AI_free event, so a video hint isn't counted as a free one.
    /// </summary>
    public bool isMovie = false;
    /// <summary>
    /// Index into Global_Data.Exercises_List of the course exercise on screen. Only onExercises
    /// with a real index sets it. Restart, submit, oneKeyWin and the end-of-game broadcasts in
    /// Update reuse it.
    /// </summary>
    private int ExercisesIndex;//当前习题索引

    /// <summary>
    /// 习题层不会实例化->只要调用借口就会被实例化->只会被实例化一次
    /// </summary>
    private void Awake() {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        //实例化按钮组组件
        for (int ii = 0; ii < 9; ii++) {
            // Buttons are looked up by the child names 1 to 9 under Number_Button, so slot ii
            // holds digit ii+1. onUpdateNumButton and onUpdateNumButtonPoint depend on this offset
            // when they map counts and candidates to buttons.
            Num_Button_Array[ii] = UnityHelper.Find(this.transform, "Number_Button/" + (ii + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[ii].Num = ii + 1;
        }

        Elapsed_Time = UnityHelper.Find(this.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(this.transform, "Revocation_Tips").GetComponent<Text>();
        // The board component is added at runtime and then handed the button containers and
        // background images it uses. These assignments must finish before any event reaches the
        // board.
        sudoku_Checkerboard_Exercises = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard").gameObject.AddComponent<Sudoku_Checkerboard_Exercises>();
        sudoku_Checkerboard_Exercises.AllButton = UnityHelper.Find(this.transform, "Array_Button");
        sudoku_Checkerboard_Exercises.NumButton = UnityHelper.Find(this.transform, "Number_Button");
        sudoku_Checkerboard_Exercises.BigBG = UnityHelper.Find(this.transform, "BigBG").GetComponent<Image>();
        sudoku_Checkerboard_Exercises.SmallBG = UnityHelper.Find(this.transform, "SmallBG").GetComponent<Image>();
        // Child 10 of Number_Button is the candidate-mode switch. isNoSkin is set before its first
        // click.
        onOff_Candidate = UnityHelper.Find(this.gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        onOff_Candidate.isNoSkin = true;
        // Switching modes re-skins all nine digit buttons for the new mode. onUpdateNumButtonPoint
        // then marks which candidates the selected cell already holds.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(() => {
            onOff_Candidate.Click(false);
            for (int ii = 0; ii < 9; ii++) {
                Num_Button_Array[ii].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });

        All_Candidate = UnityHelper.Find(this.gameObject.transform, "Array_Button/Button_Note").GetComponent<Button>();
        All_Candidate.onClick.AddListener(() => {
            // Ignored once the grid is solved or while another request is pending.
            if (sudoku_Checkerboard_Exercises.isFullAndWin || autoTipsLock) {
                return;
            }
            MusicManager.instance.playEffect("ai");
            // With free uses left, the server is told about a free "cd" use first. haveOneKey
            // drops and OneKey fills the candidates only after a success reply, so a failed call
            // costs the player nothing.
            if (Global_Data.Instance.haveOneKey > 0) {
                autoTipsLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("type", "cd");
                param.Add("isFree", 1);
                AnswerService.setToolsDaily(this, param, (object obj) => {
                    autoTipsLock = false;
                    if (CommonUtil.getStatus(obj) == "success") {
                        TalkingdataManager.Instance.Event("Note_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel + "_free");
                        Global_Data.Instance.haveOneKey--;
                        sudoku_Checkerboard_Exercises.OneKey();
                    } else {
                        Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                    }
                });
            } else {
                // No free uses left: the dialog opens as BUY_TYPE 1 with CONSUME_ONE_KEY as the
                // price, and the diamond balance is fetched again.
                TalkingdataManager.Instance.Event("Note_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel + "_touch");
                BUY_TYPE = 1;
                BG.gameObject.SetActive(true);
                BG.GetChild(2).gameObject.SetActive(false);
                UnityHelper.Find(this.transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_ONE_KEY.ToString();
                // The balance reads 0 until the reply arrives. autoTipsLock meanwhile keeps Buy
                // from acting on an older zuanshiIndex.
                zuanshiNum.text = "你当前拥有钻石：0";
                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, (object moneyObj) => {
                    autoTipsLock = false;
                    if (CommonUtil.getStatus(moneyObj) == "success") {
                        JsonData answerRankJson = (JsonData)moneyObj;
                        // Reads money.userMoney from the reply. int.Parse throws if that value is
                        // not an integer string.
                        if (answerRankJson != null && answerRankJson["money"]["userMoney"] != null) {
                            zuanshiNum.text = "你当前拥有钻石：" + answerRankJson["money"]["userMoney"];
                            zuanshiIndex = int.Parse(answerRankJson["money"]["userMoney"].ToString());
                        }
                    } else {
                        Debuger.Log("获取宝石数失败");
                    }
                });
            }

        });

        // Child 1 of the one-key button is its remaining-uses label. Update rewrites it every
        // frame from haveOneKey.
        TextCandidateNum = All_Candidate.transform.GetChild(1).GetComponent<Text>();

        //错误
        error_Text = UnityHelper.Find(this.transform, "Error_Num").GetComponent<Text>();
        //标题
        TitleName = UnityHelper.Find(this.transform, "Titel/Name").GetComponent<Text>();
        //返回按钮
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) => {
            onClose();
        });
        //撤回
        RigisterBtnOnClick("Array_Button/Button_Revocation", (PointerEventData go) => {
            onRevocation();
        });
        //擦除
        RigisterBtnOnClick("Array_Button/Button_Erasure", (PointerEventData go) => {
            onErasure();
        });
        // Child 1 of the erase button is the icon that onErasure shakes.
        Erasure = UnityHelper.Find(this.transform, "Array_Button/Button_Erasure").GetChild(1).GetComponent<Image>();

        AIButton = UnityHelper.Find(this.transform, "Array_Button/Button_Hint").GetComponent<Button>();
        AIButton.onClick.AddListener(onAutoTips);

        // In a training section, TipsButton opens the dialog as BUY_TYPE 2, priced at
        // CONSUME_TYPE_REMIND, with a fresh balance fetch. Outside one, the marking is applied at
        // once for free.
        sudoku_Checkerboard_Exercises.TipsButton.onClick.AddListener(() => {
            if (Global_Data.Instance.isTraning_Section) {
                BUY_TYPE = 2;
                BG.gameObject.SetActive(true);
                BG.GetChild(2).gameObject.SetActive(false);
                UnityHelper.Find(this.transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
                zuanshiNum.text = "你当前拥有钻石：0";
                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, (object moneyObj) => {
                    autoTipsLock = false;
                    if (CommonUtil.getStatus(moneyObj) == "success") {
                        JsonData answerRankJson = (JsonData)moneyObj;
                        if (answerRankJson != null && answerRankJson["money"]["userMoney"] != null) {
                            zuanshiNum.text = "你当前拥有钻石：" + answerRankJson["money"]["userMoney"];
                            zuanshiIndex = int.Parse(answerRankJson["money"]["userMoney"].ToString());
                        }
                    } else {
                        Debuger.Log("获取宝石数失败");
                    }
                });
            } else {
                // All 81 toggles are cleared first, then exactly those whose SudokuAnswerList
                // entry is 99 are switched on. The same loop is repeated in Buy type 2 and in
                // onADClose type 2.
                for (int ii = 0; ii < 81; ii++) {
                    sudoku_Checkerboard_Exercises.toggle_Button[ii].toggle.isOn = false;
                    if (sudoku_Checkerboard_Exercises.SudokuAnswerList[ii] == 99) {
                        sudoku_Checkerboard_Exercises.toggle_Button[ii].toggle.isOn = true;
                    }
                }
            }
        });
        // vip and normalTips are alternative icons under the hint button. onExercises and
        // onTrainigAnswer choose which one is visible.
        vip = UnityHelper.Find(this.transform, "Array_Button/Button_Hint/AI_icon/vip").gameObject;
        normalTips = UnityHelper.Find(this.transform, "Array_Button/Button_Hint/AI_icon/wbg").gameObject;
        TextTipsNum = UnityHelper.Find(this.transform, "Array_Button/Button_Hint/AI_icon/Num").GetComponent<Text>();

        // Gives the hint button separate normal and touch sprites from the Answer atlas.
        Btn_Spirit_Changing btnC = AIButton.transform.gameObject.AddComponent<Btn_Spirit_Changing>();
        btnC.normalSprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_ai_0");
        btnC.touchSprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_ai_1");
        //暂停
        RigisterBtnOnClick("Pause_Btn", (PointerEventData go) => {
            onPause();
        });
        // Clicking child 0 only hides the dialog. BUY_TYPE keeps its last value, which matters
        // only when the dialog is opened again.
        BG = UnityHelper.Find(this.transform, "BG");
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() => {
            BG.gameObject.SetActive(false);
        });
        BG = UnityHelper.Find(this.transform, "BG");
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() => {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(this.transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(this.transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        Moive.onClick.AddListener(() => {
            // The video is requested through the Android activity's onAD method when isShanhu is
            // set and the player isn't an iPhone; the call passes this GameObject's name and 0. On
            // any other setup, ADManager.Play reports the result, and success or failure goes to
            // onADClose or onADFailed.
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", new object[] { this.name, 0 });
            } else {
                ADManager.Instance.Play((bool succ) => {
                    if (succ) {
                        onADClose("");
                    } else {
                        onADFailed("");
                    }
                });
            }
        });
        Buy = UnityHelper.Find(this.transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(() => {
            // Clicks are ignored while a request is pending. Otherwise the lock is taken, and it
            // is released either by a failed balance check or by the request's callback.
            if (autoTipsLock) {
                return;
            }
            autoTipsLock = true;
            // BUY_TYPE 0 (hint), priced at CONSUME_TYPE_REMIND. When the balance is short, the
            // lock is released and either a tip is shown (isNoPay) or the dialog closes, NoMoneyUI
            // opens and NOMONEY_OR_NOVIP is broadcast with 0.
            if (BUY_TYPE == 0) {
                if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND) {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay) {
                        UIManager.instance.ShowTips("钻石不足");
                    } else {
                        BG.gameObject.SetActive(false);
                        UIManager.instance.ShowUI("NoMoneyUI");
                        //执行界面关闭操作->记录用户的行为
                        EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    }
                } else {
                    // Enough diamonds: the dialog closes, tipsIndex rises and the hint is applied
                    // before the paid useRemind call (isFree 0) returns. The reply only clears the
                    // lock and logs, so the hint stays even if charging fails.
                    BG.gameObject.SetActive(false);
                    Global_Data.Instance.tipsIndex++;
                    TalkingdataManager.Instance.Event("AI_buy_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel);
                    sudoku_Checkerboard_Exercises.onAI(sudoku_Checkerboard_Exercises.TraningUseFun);
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("isFree", 0);
                    AnswerService.useRemind(this, param, (object obj) => {
                        autoTipsLock = false;
                        if (CommonUtil.getStatus(obj) == "success") {

                            Debuger.Log("扣费成功");
                        } else {
                            Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                        }
                    });
                }
            } else if (BUY_TYPE == 1) {
                // BUY_TYPE 1 (one-key). Unlike the hint path, OneKey runs and the dialog closes
                // only after setToolsDaily reports success, so the dialog stays open after a
                // failed charge.
                if (zuanshiIndex < Global_Data.Instance.CONSUME_ONE_KEY) {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay) {
                        UIManager.instance.ShowTips("钻石不足");
                    } else {
                        BG.gameObject.SetActive(false);
                        UIManager.instance.ShowUI("NoMoneyUI");
                        //执行界面关闭操作->记录用户的行为
                        EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    }
                } else {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("type", "cd");
                    param.Add("isFree", 0);
                    AnswerService.setToolsDaily(this, param, (object obj) => {
                        autoTipsLock = false;
                        if (CommonUtil.getStatus(obj) == "success") {
                            TalkingdataManager.Instance.Event("Note_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel + "_buy");
                            BG.gameObject.SetActive(false);
                            sudoku_Checkerboard_Exercises.OneKey();
                        } else {
                            Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                        }
                    });

                }
            } else if (BUY_TYPE == 2) {
                // BUY_TYPE 2 uses the hint price. Like type 0, it applies the toggle marking and
                // counts a tip before the paid call replies.
                if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND) {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay) {
                        UIManager.instance.ShowTips("钻石不足");
                    } else {
                        BG.gameObject.SetActive(false);
                        UIManager.instance.ShowUI("NoMoneyUI");
                        //执行界面关闭操作->记录用户的行为
                        EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    }
                } else {
                    BG.gameObject.SetActive(false);
                    Global_Data.Instance.tipsIndex++;
                    for (int ii = 0; ii < 81; ii++) {
                        sudoku_Checkerboard_Exercises.toggle_Button[ii].toggle.isOn = false;
                        if (sudoku_Checkerboard_Exercises.SudokuAnswerList[ii] == 99) {
                            sudoku_Checkerboard_Exercises.toggle_Button[ii].toggle.isOn = true;
                        }
                    }
                    TalkingdataManager.Instance.Event("AI_buy_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel);
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("isFree", 0);
                    AnswerService.useRemind(this, param, (object obj) => {
                        autoTipsLock = false;
                        if (CommonUtil.getStatus(obj) == "success") {
                            Debuger.Log("扣费成功");
                        } else {
                            Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                        }
                    });
                }
            }
        });
        // Ends the puzzle as a win at once, using the same parameters Update builds for a solved
        // grid.
        oneKeyWin = UnityHelper.Find(this.gameObject.transform, "oneKeyWin").GetComponent<Button>();
        oneKeyWin.onClick.AddListener(() => {
            // The banner is hidden through the Android activity when isShanhuBanner is set on
            // Android, and through ADManager otherwise. The same pair appears in onClose and in
            // both end-of-game paths in Update.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            } else {
                ADManager.Instance.DisposeBanner();
            }
            // Training win: the result panel returns to Training_AnswerSelect_Panel. This block
            // matches the win branch in Update.
            if (sudoku_Checkerboard_Exercises.isTraning) {
                UIManager.instance.ShowUI("ExercisesResultsPanel", "Training_AnswerSelect_Panel");
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("planTaskInfoId", sudoku_Checkerboard_Exercises.nowTraningAnswer.planTaskInfoId);
                // Score from elapsed seconds: at or under time2 it is 3, at or under time1 it is
                // 2, otherwise 1. For example, with time2 60 and time1 120, a time of 90 gives 2.
                // If time2 were above time1, 2 could never be chosen.
                if (Global_Data.Instance.GameTimeIndex <= sudoku_Checkerboard_Exercises.nowTraningAnswer.time2) {
                    param.Add("value", 3);
                } else if (Global_Data.Instance.GameTimeIndex <= sudoku_Checkerboard_Exercises.nowTraningAnswer.time1) {
                    param.Add("value", 2);
                } else {
                    param.Add("value", 1);
                }
                // finish is added on the last puzzle of the set. For example, with
                // TraningAnswerMaxIndex 5, any TraningAnswerTouchIndex of 4 or more qualifies.
                if (Global_Data.Instance.TraningAnswerTouchIndex >= Global_Data.Instance.TraningAnswerMaxIndex - 1) {
                    param.Add("finish", 1);
                }
                // The saved in-progress row for this libraryId is deleted so that onTrainigAnswer
                // won't restore a finished puzzle later.
                if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
                    DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { ToSqlText(sudoku_Checkerboard_Exercises.nowAswer.libraryId) });
                    DBManager.Instance.CloseConnection();
                }
                // DifficultyName is indexed by |Traninglevel| - 1, so a level of 3 or -3 both read
                // entry 2. The last argument is -Traninglevel, where course results pass
                // ExercisesIndex.
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, param, Global_Data.Instance.DifficultyName[Math.Abs(sudoku_Checkerboard_Exercises.Traninglevel) - 1], -sudoku_Checkerboard_Exercises.Traninglevel);
            } else {
                UIManager.instance.ShowUI("ExercisesResultsPanel", "Course_Select_Panel");
                Dictionary<string, object> param = new Dictionary<string, object>();
                // Course win: exerciseId is 1-based (ExercisesIndex 0 is sent as 1), and
                // DifficultyName is indexed by the exercise's level - 1.
                param.Add("sectionId", Global_Data.Instance.Exercises_List[ExercisesIndex].sectionId);
                param.Add("exerciseId", ExercisesIndex + 1);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, param, Global_Data.Instance.DifficultyName[Global_Data.Instance.Exercises_List[ExercisesIndex].level - 1], ExercisesIndex);
            }
        });
    }

    /// <summary>
    /// 把值写成SQL字符串常量
    /// </summary>
    private static string ToSqlText(string value) {
        // Quotes a value as an SQL text literal. Null becomes '' and every single quote is
        // doubled, so a'b becomes 'a''b'. Every DeleteValuesAND call in this class passes
        // libraryId through it.
        return "'" + (value ?? "").Replace("'", "''") + "'";
    }

    /// <summary>
    /// AI按钮事件
    /// </summary>
    public void onAutoTips() {
        // Training puzzles and training sections use counted hints. Other exercises get unlimited
        // hints, with no server call and no counter change.
        if (sudoku_Checkerboard_Exercises.isTraning || Global_Data.Instance.isTraning_Section) {
            if (sudoku_Checkerboard_Exercises.isFullAndWin || autoTipsLock) {
                return;
            }
            TalkingdataManager.Instance.Event("AI_touch_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel);
            MusicManager.instance.playEffect("ai");
            bool isVip = Global_Data.Instance.getUserisVIP();
            // A hint is granted when one is held or the user is VIP. VIP users still decrement
            // haveTipsIndex, so it can go below zero; Update shows any value of 0 or less as "0".
            if (Global_Data.Instance.haveTipsIndex > 0 | isVip) {
                Global_Data.Instance.tipsIndex++;
                Global_Data.Instance.haveTipsIndex--;
                if (sudoku_Checkerboard_Exercises.nowAswer != null) {
                    // Counters are saved under the current answer type before the hint is applied,
                    // but only when an answer record exists.
                    Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Exercises.nowAswer.AnswerType);
                }
                // The hint is applied before useRemind replies. The callback only clears the lock,
                // logs and picks the analytics event, so a failed call doesn't take the hint back.
                sudoku_Checkerboard_Exercises.onAI(sudoku_Checkerboard_Exercises.TraningUseFun);
                autoTipsLock = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("isFree", 1);
                AnswerService.useRemind(this, param, (object obj) => {
                    autoTipsLock = false;
                    if (CommonUtil.getStatus(obj) == "success") {

                        // isVip was captured at click time, so the event matches the status that
                        // granted the hint. A hint that came from a video (isMovie) logs nothing
                        // here and just clears the flag.
                        if (isVip) {
                            TalkingdataManager.Instance.Event("AI_vip_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel);
                        } else {
                            if (isMovie) {
                                isMovie = false;
                            } else {
                                TalkingdataManager.Instance.Event("AI_free_Training_level_" + sudoku_Checkerboard_Exercises.Traninglevel);
                            }
                        }

                        Debuger.Log("扣费成功");
                    } else {
                        Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                    }
                });
            } else {
                // No hints and no VIP: the dialog opens as BUY_TYPE 0. Child 2 is shown only when
                // PlatformAD_Index is 6 or the player is an iPhone.
                BUY_TYPE = 0;
                BG.gameObject.SetActive(true);

                if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer) {
                    BG.GetChild(2).gameObject.SetActive(true);
                } else {
                    BG.GetChild(2).gameObject.SetActive(false);
                }

                UnityHelper.Find(this.transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
                zuanshiNum.text = "你当前拥有钻石：0";
                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, (object moneyObj) => {
                    autoTipsLock = false;
                    if (CommonUtil.getStatus(moneyObj) == "success") {
                        JsonData answerRankJson = (JsonData)moneyObj;
                        if (answerRankJson != null && answerRankJson["money"]["userMoney"] != null) {
                            zuanshiNum.text = "你当前拥有钻石：" + answerRankJson["money"]["userMoney"];
                            zuanshiIndex = int.Parse(answerRankJson["money"]["userMoney"].ToString());
                        }
                    } else {
                        Debuger.Log("获取宝石数失败");
                    }
                });

            }
        } else {
            // Unlimited path: only a solved grid blocks it, and TraningUseFun passes through
            // unchanged.
            if (sudoku_Checkerboard_Exercises.isFullAndWin) {
                return;
            }
            MusicManager.instance.playEffect("ai");
            sudoku_Checkerboard_Exercises.onAI(sudoku_Checkerboard_Exercises.TraningUseFun);
        }
    }

    /// <summary>
    /// Toggles pause unless the grid is solved. Pausing shows the board's pause cover and opens
    /// Pause_PopUp. Resuming hides the cover and calls AutoKeyBoard(true). onPausePage calls this
    /// for continue, menu, restart and -1, so those choices first unpause a game the popup paused.
    /// </summary>
    public void onPause() {
        if (sudoku_Checkerboard_Exercises.isFullAndWin)
            return;
        isPause = !isPause;
        if (isPause) {
            sudoku_Checkerboard_Exercises.Sudoku_Checkerboard_Pause.gameObject.SetActive(true);
            OpenUI("Pause_PopUp");
        } else {
            sudoku_Checkerboard_Exercises.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
            sudoku_Checkerboard_Exercises.AutoKeyBoard(true);
        }
    }

    /// <summary>
    /// Going to background saves the elapsed time of the current answer at once, when there is one.
    /// Resuming does nothing here.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        //暂停立即保存，但不返回
        if (pause == true) {
            if (sudoku_Checkerboard_Exercises.nowAswer != null) {
                Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard_Exercises.nowAswer);
            }
        }
    }





    /// <summary>
    /// 问题集界面，点击跳转功能
    /// </summary>
    /// <param name="index">动态数组的索引.如果index为-1，代表重新开始</param>
    public void onExercises(int index) {
        // Both branches first clear pause, hide the pause cover and empty the undo stack, so steps
        // from an earlier game can't be undone into this one.
        isPause = false;
        sudoku_Checkerboard_Exercises.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        Global_Data.Instance.Recall_Date_Step.Clear();
        // -1 restarts the current puzzle. Time, errors and tips are reset, and the hint stock
        // becomes 2 for VIP users and 1 otherwise.
        if (index == -1) {
            Global_Data.Instance.GameTimeIndex = 0;
            Global_Data.Instance.errorIndex = 0;
            Global_Data.Instance.ex_GameTimeIndex = 0;
            Global_Data.Instance.tipsIndex = 0;
            if (Global_Data.Instance.getUserisVIP()) {
                Global_Data.Instance.haveTipsIndex = 2;
            } else {
                Global_Data.Instance.haveTipsIndex = 1;
            }

            // Training restart rebuilds the board from nowTraningData and gives record_Answer slot
            // 37 empty progress under the same libraryId, as the new-puzzle path of
            // onTrainigAnswer does.
            if (sudoku_Checkerboard_Exercises.isTraning) {
                //错误显示
                if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict) {
                    error_Text.gameObject.SetActive(false);
                } else {
                    error_Text.gameObject.SetActive(true);
                }
                //更新数独盘
                sudoku_Checkerboard_Exercises.Initialize_Checkerboard(sudoku_Checkerboard_Exercises.nowTraningData);
                if (sudoku_Checkerboard_Exercises.isVisual) {
                    sudoku_Checkerboard_Exercises.OneKeyInit();
                }
                Global_Data.Instance.record_Answer[37].libraryId = sudoku_Checkerboard_Exercises.nowTraningData["gameInfo"]["libraryId"].ToString();
                Global_Data.Instance.record_Answer[37].data = "";
                Global_Data.Instance.record_Answer[37].final_data = "";
                Global_Data.Instance.record_Answer[37].association_data = "";
                Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[37]);
                sudoku_Checkerboard_Exercises.nowAswer = Global_Data.Instance.record_Answer[37];
            } else {
                // Course restart rebuilds from ExercisesIndex, so an earlier call with a real
                // index must already have set it.
                sudoku_Checkerboard_Exercises.Initialize_Checkerboard(Global_Data.Instance.Exercises_List[ExercisesIndex]);
                if (sudoku_Checkerboard_Exercises.isVisual) {
                    sudoku_Checkerboard_Exercises.OneKeyInit();
                }
            }
        } else {
            // Index path: the normal layout is restored, the index recorded, the title set, and
            // time and errors reset. Unlike restart, ex_GameTimeIndex and tipsIndex are left as
            // they were.
            RemakeLayout();
            ExercisesIndex = index;
            //更新界面信息
            TitleName.text = Global_Data.Instance.Exercises_List[index].Name;
            Global_Data.Instance.GameTimeIndex = 0;
            Global_Data.Instance.errorIndex = 0;
            if (Global_Data.Instance.getUserisVIP()) {
                Global_Data.Instance.haveTipsIndex = 2;
            } else {
                Global_Data.Instance.haveTipsIndex = 1;
            }
            All_Candidate.gameObject.SetActive(false);//闪动
            //5.19查看AI道具是否因为VIP使用需要切换
            if (Global_Data.Instance.isTraning_Section) {
                if (Global_Data.Instance.getUserisVIP()) {
                    vip.SetActive(true);
                } else {
                    vip.SetActive(false);
                }
                normalTips.SetActive(false);
            } else {
                vip.SetActive(false);
                normalTips.SetActive(true);
            }

            //错误显示
            error_Text.gameObject.SetActive(true);
            // TraningUseFun is set to -1 before the board loads, so later onAI calls on a course
            // exercise receive -1.
            sudoku_Checkerboard_Exercises.TraningUseFun = -1;
            //更新数独盘
            sudoku_Checkerboard_Exercises.Initialize_Checkerboard(Global_Data.Instance.Exercises_List[index]);
        }
    }

    /// <summary>
    /// ERROR_NUM handler. It counts one error and saves the counters when an answer exists. Update
    /// compares errorIndex with all_Error_Idex every frame and ends the game when the limit is
    /// reached.
    /// </summary>
    private void onErrorNum() {
        Global_Data.Instance.errorIndex++;
        if (sudoku_Checkerboard_Exercises.nowAswer != null) {
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Exercises.nowAswer.AnswerType);
        }
    }

    /// <summary>
    /// 按钮数字的点击事件
    /// </summary>
    /// <param name="Num">点击的数字</param>
    public void onTouchNumButton(int Num) {
        if (sudoku_Checkerboard_Exercises.isFullAndWin)
            return;
        // The digit goes into the selected cell as a candidate when candidate mode is on, and as a
        // value otherwise. Nothing happens once the grid is solved.
        sudoku_Checkerboard_Exercises.WriteGrid(Num, onOff_Candidate.isOn);
    }

    /// <summary>
    /// 更改数字按键
    /// </summary>
    /// <param name="Array">更改的数组，数组里代表的是，此位置上的已经填写的内容数，如果小于9，这个位置数字可以点击，如果大于等于9，不能点击</param>
    public void onUpdateNumButton(int[] Array) {
        // Array[ii] is how many times digit ii+1 is already placed. At 9 or more the button is
        // switched off. For example, {9,3,...} disables 1 and keeps 2 enabled. Array needs at
        // least nine entries.
        for (int ii = 0; ii < 9; ii++) {
            if (Array[ii] >= 9) {
                Num_Button_Array[ii].OnOff(false);
            } else {
                Num_Button_Array[ii].OnOff(true);
            }
        }
    }

    public void onUpdateNumButtonPoint() {
        // With no selected cell (now_Select below 0), the buttons keep their current look.
        if (sudoku_Checkerboard_Exercises.now_Select < 0)
            return;
        if (onOff_Candidate.isOn == true) {
            // In candidate mode, a button's point is full colour when the selected cell already
            // shows that candidate, and dimmed to half brightness at 0.3 alpha when it doesn't.
            // Every button shrinks to 0.6 scale. Leaving candidate mode restores scale 1.
            for (int ii = 0; ii < 9; ii++) {
                if (sudoku_Checkerboard_Exercises.grid_Button[sudoku_Checkerboard_Exercises.now_Select].CandidateShow[ii]) {
                    Num_Button_Array[ii].isHave = true;
                } else {
                    Num_Button_Array[ii].isHave = false;
                }
                if (Num_Button_Array[ii].isHave == true) {
                    Num_Button_Array[ii].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * Color.white;
                } else {
                    Num_Button_Array[ii].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f); ;
                }
                Num_Button_Array[ii].Self.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
        } else {
            for (int ii = 0; ii < 9; ii++) {
                Num_Button_Array[ii].Self.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// 擦除
    /// </summary>
    public void onErasure() {
        if (sudoku_Checkerboard_Exercises.isFullAndWin)
            return;
        if (!ErasureAni) {
            ErasureAni = true;
            // The icon moves to local x 30 and back, 0.2 s each way, because two Yoyo loops make
            // one round trip.
            Erasure.transform.DOLocalMoveX(30, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
                ErasureAni = false;
            });
        }
        // Writing 0 as a non-candidate clears the selected cell.
        sudoku_Checkerboard_Exercises.WriteGrid(0, false);
    }

    /// <summary>
    /// 撤回操作
    /// </summary>
    public void onRevocation() {
        if (sudoku_Checkerboard_Exercises.isFullAndWin)
            return;
        //如果有记录前一步的情况，执行数独盘记忆生成，记录撤回状态->否则执行动画，显示"无法撤回"
        if (Global_Data.Instance.Recall_Date_Step.Count > 0) {
            Recall_Step step = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard_Exercises.Draw_Revocation_Grid(step);
            if (sudoku_Checkerboard_Exercises.nowAswer != null) {
                sudoku_Checkerboard_Exercises.nowAswer.data = sudoku_Checkerboard_Exercises.GetRecall_Data();
                sudoku_Checkerboard_Exercises.nowAswer.final_data = sudoku_Checkerboard_Exercises.GetFinal_Data();
                Global_Data.Instance.record_Answer[(int)(sudoku_Checkerboard_Exercises.nowAswer.AnswerType)] = sudoku_Checkerboard_Exercises.nowAswer;
                Global_Data.Instance.SaveAnswerDB(Global_Data.Instance.record_Answer[(int)(sudoku_Checkerboard_Exercises.nowAswer.AnswerType)]);
            }
        } else {
            // Empty stack: the tip starts at the undo button at full opacity, then drifts up 200
            // units while fading out over 1.5 s.
            if (ani_logic == false) {
                ani_logic = true;
                Revocation_Tips.transform.position = UnityHelper.Find(this.gameObject.transform, "Array_Button/Button_Revocation").position;
                Color color = Revocation_Tips.color;
                color.a = 1;
                Revocation_Tips.color = color;
                Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
                Revocation_Tips.DOFade(0, 1.5f).OnComplete(() => {
                    ani_logic = false;
                });
            }
        }
    }

    /// <summary>
    /// Closing is blocked once the grid is solved, leaving that exit to Update's result flow.
    /// Training saves elapsed time before closing. Both paths broadcast ON_UPDATE naming the panel
    /// to return to and this panel, and the banner is hidden afterwards.
    /// </summary>
    private void onClose() {
        if (sudoku_Checkerboard_Exercises.isFullAndWin)
            return;
        if (sudoku_Checkerboard_Exercises.isTraning) {
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard_Exercises.nowAswer);
            CloseUI();
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Training_AnswerSelect_Panel", "Exercises_Panel");
        } else {
            CloseUI();
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Course_Select_Panel", "Exercises_Panel");
        }
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android) {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        } else {
            ADManager.Instance.DisposeBanner();
        }
    }

    /// <summary>
    /// 侦听开启
    /// </summary>
    private void OnEnable() {
        // Every time the panel is enabled, the board colour table is reset to these fixed hex
        // values and SkinTypeChange is flagged, overriding any skin set elsewhere.
        Global_Data.Instance.SkinTypeChange = true;
        Debug.Log("设置颜色值");
        Color_Table.DEFAULT = "#FFFFFF";
        Color_Table.PITCH_ON = "#66b1ff";
        Color_Table.PITCH_ON_NEXT = "#d1eeff";
        Color_Table.PITCH_ALIKE = "#81cdf8";
        Color_Table.PITCH_ERROR = "#ff6775";
        Color_Table.SMALL_LINE = "#5F5F5F";
        Color_Table.BIG_LINE = "#434343";
        Color_Table.TEXT_CORRECT = "#0000FF";
        Color_Table.TEXT_ANSWER = "#646e7b";
        Color_Table.CANDIDATE_NORMAL = "#000000";

        Color_Table.TEXT_CCCCC = "#fc7101";

        Debuger.Log("习题层加载监听");
        // Every listener added here is removed one for one in OnDisable. Adding a new one needs a
        // matching removal there, or the handler outlives the panel.
        EventCenter.AddListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.AddListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.AddListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.AddListener<int>(eEventType.EXERCISES, onExercises);
        EventCenter.AddListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.AddListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.AddListener<JsonData, TraningAnswer>(eEventType.TRAINING_ANSWER, onTrainigAnswer);

        // Candidate mode always starts off. isOn is forced to false, Click(true) refreshes the
        // switch, the pen sprite is set and all digit buttons are re-skinned.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int ii = 0; ii < 9; ii++) {
            Num_Button_Array[ii].SetPoint(onOff_Candidate.isOn);
        }

        ADManager.Instance.LoadAD();

        // The instant-win button is visible only while canLogic is set.
        if (Global_Data.Instance.canLogic) {
            oneKeyWin.gameObject.SetActive(true);
        } else {
            oneKeyWin.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 布局调整
    /// </summary>
    private void ChangeLayout() {
        // Moves the board children and button groups to top-anchored spots for the banner layout.
        // isUp becomes true only in the non-iPhoneX branch. There, the panel shifts up 110 and the
        // title restyles, but children move only when height/width is above 1.8 and below
        // 2.1666667. For example, 2160x1080 (2.0) qualifies and 1920x1080 (1.78) doesn't.
        sudoku_Checkerboard_Exercises.isUp = false;
        if (ADManager.Instance.isIphoneX()) {
            sudoku_Checkerboard_Exercises.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220);
            // Board children 0, 1, 3, 4, 5 and 8 are re-anchored. RemakeLayout moves the same ones
            // back.
            sudoku_Checkerboard_Exercises.transform.GetChild(0).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard_Exercises.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard_Exercises.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard_Exercises.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard_Exercises.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -855);
            sudoku_Checkerboard_Exercises.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -960);
            UnityHelper.Find(this.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(this.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
        } else {
            sudoku_Checkerboard_Exercises.isUp = true;
            this.transform.localPosition = new Vector3(0, 110, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");
            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
            Transform return_Btn = UnityHelper.Find(this.transform, "Titel/return_Button");
            return_Btn.localPosition = new Vector3(return_Btn.localPosition.x, -240);
            Image return_Image = return_Btn.transform.GetChild(0).GetComponent<Image>();
            return_Image.color = Color_Table.GetColor("#5795FF");
            if ((float)Screen.height / (float)Screen.width > 1.8f) {
                sudoku_Checkerboard_Exercises.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                if ((float)Screen.height / (float)Screen.width < 2.1666667f) {
                    sudoku_Checkerboard_Exercises.transform.GetChild(0).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard_Exercises.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard_Exercises.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard_Exercises.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard_Exercises.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -855);
                    sudoku_Checkerboard_Exercises.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -960);
                    UnityHelper.Find(this.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                    UnityHelper.Find(this.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
                }
            }
        }
    }

    /// <summary>
    /// Undoes ChangeLayout. The same children return to middle-center offsets, the panel returns to
    /// the origin, the title and return icon turn white and the error label goes back to x -440.
    /// The same iPhoneX and 1.8 to 2.1666667 ratio tests decide which parts move.
    /// </summary>
    private void RemakeLayout() {
        sudoku_Checkerboard_Exercises.isUp = false;
        if (ADManager.Instance.isIphoneX()) {
            sudoku_Checkerboard_Exercises.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            sudoku_Checkerboard_Exercises.transform.GetChild(0).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard_Exercises.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard_Exercises.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard_Exercises.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard_Exercises.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 105);
            sudoku_Checkerboard_Exercises.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 0);
            UnityHelper.Find(this.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            UnityHelper.Find(this.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
        } else {
            this.transform.localPosition = new Vector3(0, 0, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
            TitleName.color = Color.white;
            Transform return_Btn = UnityHelper.Find(this.transform, "Titel/return_Button");
            return_Btn.localPosition = new Vector3(return_Btn.localPosition.x, -120);
            Image return_Image = return_Btn.transform.GetChild(0).GetComponent<Image>();
            return_Image.color = Color.white;
            error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);
            if ((float)Screen.height / (float)Screen.width > 1.8f) {
                sudoku_Checkerboard_Exercises.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if ((float)Screen.height / (float)Screen.width < 2.1666667f) {
                    sudoku_Checkerboard_Exercises.transform.GetChild(0).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard_Exercises.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard_Exercises.transform.GetChild(3).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard_Exercises.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard_Exercises.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 105);
                    sudoku_Checkerboard_Exercises.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 0);
                    UnityHelper.Find(this.transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                    UnityHelper.Find(this.transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
                }
            }
        }

    }

    /// <summary>
    /// 每日一练数据更新
    /// </summary>
    /// <param name="data"></param>
    public void onTrainigAnswer(JsonData data, TraningAnswer traningAnswer) {
        isPause = false;
        sudoku_Checkerboard_Exercises.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        All_Candidate.gameObject.SetActive(false);//闪动
        DateTime outBannerDate;
        // Non-VIP users with no active banner exemption (haveOutBannerTime false) get the banner
        // layout and a banner. Otherwise the vip icon shows and the plain layout is restored.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outBannerDate)) {
            vip.SetActive(false);
            ChangeLayout();
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                // The banner offset depends on aspect ratio with 80 px taken off the height. When
                // (h-80)/w is 16/9 or less, Android gets 120 and LoadExpressBannerAd gets 40; for
                // example, 1920x1080 gives 1840/1080, about 1.70. Otherwise the express banner
                // uses 60 below h/w 2.0925925 and 0 above.
                if (((float)Screen.height - 80) / (float)Screen.width <= 1.7777778f) {
                    jo.Call("onBanner", new object[] { this.name, 120 });
                } else {
                    jo.Call("onBanner", new object[] { this.name, 0 });
                }
            } else {
                if (((float)Screen.height - 80) / (float)Screen.width <= 1.7777778f) {
                    ADManager.Instance.LoadExpressBannerAd(40);
                } else {
                    if ((float)(Screen.height) / (float)(Screen.width) < 2.0925925f) {
                        ADManager.Instance.LoadExpressBannerAd(60);
                    } else {
                        ADManager.Instance.LoadExpressBannerAd(0);
                    }
                }
            }
        } else {
            vip.SetActive(true);
            RemakeLayout();
        }
        normalTips.SetActive(false);


        //错误显示
        if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict) {
            error_Text.gameObject.SetActive(false);
        } else {
            error_Text.gameObject.SetActive(true);
        }
        //更新当前界面上的数据标志->主要是为了计算数据->把道具使用归零，把游戏时间归零
        Global_Data.Instance.GameTimeIndex = 0;
        // Counters are zeroed here. A saved record found below overwrites them.
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        if (Global_Data.Instance.getUserisVIP()) {
            Global_Data.Instance.haveTipsIndex = 2;
        } else {
            Global_Data.Instance.haveTipsIndex = 1;
        }
        // nowAswer points at slot 15 only until the board is initialised, then it is replaced with
        // slot 37.
        sudoku_Checkerboard_Exercises.nowAswer = Global_Data.Instance.record_Answer[15];
        //清除回撤存储表
        Global_Data.Instance.Recall_Date_Step.Clear();
        //更新UI上的数据
        TitleName.text = "综合小测_" + (Global_Data.Instance.TraningAnswerTouchIndex + 1);
        Global_Data.Instance.GameTimeIndex = 0;
        Global_Data.Instance.errorIndex = 0;
        sudoku_Checkerboard_Exercises.nowTraningAnswer = traningAnswer;
        //读取历史记录，如何有这个题目，则加载历史记录
        bool isRecord = false;
        // If a saved row for this libraryId exists, the first row fills slot 37 and restores time,
        // errors, hint counts and resurgenceIndex, then the loop stops. A null reader means the
        // table is missing, so it is created with these sixteen columns.
        if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
            IDataReader dataReader = DBManager.Instance.ReadWhereTable("AnswerTemporaryData", data["gameInfo"]["libraryId"].ToString());
            if (dataReader != null) {
                while (dataReader.Read()) {
                    Global_Data.Instance.record_Answer[37].libraryId = dataReader.GetString(dataReader.GetOrdinal("libraryId"));
                    Global_Data.Instance.record_Answer[37].buttonIndex = dataReader.GetInt32(dataReader.GetOrdinal("buttonIndex")).ToString();
                    Global_Data.Instance.record_Answer[37].AnswerNum = dataReader.GetInt32(dataReader.GetOrdinal("AnswerNum")).ToString();
                    Global_Data.Instance.record_Answer[37].level = dataReader.GetInt32(dataReader.GetOrdinal("level"));
                    Global_Data.Instance.record_Answer[37].sudokuAnswer = dataReader.GetString(dataReader.GetOrdinal("sudokuAnswer"));
                    Global_Data.Instance.record_Answer[37].sudokuInfo = dataReader.GetString(dataReader.GetOrdinal("sudokuInfo"));
                    Global_Data.Instance.record_Answer[37].data = dataReader.GetString(dataReader.GetOrdinal("data"));
                    Global_Data.Instance.record_Answer[37].final_data = dataReader.GetString(dataReader.GetOrdinal("finaldata"));
                    Global_Data.Instance.record_Answer[37].association_data = dataReader.GetString(dataReader.GetOrdinal("associationdata"));
                    Global_Data.Instance.record_Answer[37].name = dataReader.GetString(dataReader.GetOrdinal("name"));
                    Global_Data.Instance.GameTimeIndex = dataReader.GetInt32(dataReader.GetOrdinal("gametime"));
                    // ex_GameTimeIndex mirrors the restored time in whole seconds.
                    Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                    Global_Data.Instance.errorIndex = dataReader.GetInt32(dataReader.GetOrdinal("errorindex"));
                    Global_Data.Instance.tipsIndex = dataReader.GetInt32(dataReader.GetOrdinal("tipsindex"));
                    Global_Data.Instance.haveTipsIndex = dataReader.GetInt32(dataReader.GetOrdinal("havetipsindex"));
                    Global_Data.Instance.resurgenceIndex = dataReader.GetInt32(dataReader.GetOrdinal("resurgenceIndex"));
                    isRecord = true;
                    Debuger.Log("此题已经做过了");
                    break;
                }
            } else {
                Debuger.Log("创建题目缓存表");
                DBManager.Instance.CreateTable("AnswerTemporaryData",
                    new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata", "associationdata", "name", "gametime", "errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" },
                     new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTEGER" });
            }
            DBManager.Instance.CloseConnection();
        }
        //解题
        sudoku_Checkerboard_Exercises.Initialize_Checkerboard(data);
        if (sudoku_Checkerboard_Exercises.isVisual) {
            sudoku_Checkerboard_Exercises.OneKeyInit();
        }
        sudoku_Checkerboard_Exercises.nowAswer = Global_Data.Instance.record_Answer[37];
        if (isRecord) {
            sudoku_Checkerboard_Exercises.Analysis_History(sudoku_Checkerboard_Exercises.nowAswer.data, sudoku_Checkerboard_Exercises.nowAswer.final_data, sudoku_Checkerboard_Exercises.nowAswer.association_data);
        } else {
            Global_Data.Instance.record_Answer[37].libraryId = data["gameInfo"]["libraryId"].ToString();
            Global_Data.Instance.record_Answer[37].data = "";
            Global_Data.Instance.record_Answer[37].final_data = "";
            Global_Data.Instance.record_Answer[37].association_data = "";
            Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[37]);
        }

        //获取一键候选字段
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("type", "cd");
        // Asynchronously fetches remaining free one-key uses (lastNum) and the one-key diamond
        // price (value). A field missing from the reply leaves the stored value unchanged.
        AnswerService.getToolsDaily(this, param, (object obj) => {
            JsonData answerRankJson = (JsonData)obj;
            if (data != null) {
                if (CommonUtil.hasKey(answerRankJson, "lastNum")) {
                    Global_Data.Instance.haveOneKey = int.Parse(answerRankJson["lastNum"].ToString());
                }
                if (CommonUtil.hasKey(answerRankJson, "value")) {
                    Global_Data.Instance.CONSUME_ONE_KEY = int.Parse(answerRankJson["value"].ToString());
                }
            }
        });
    }

    /// <summary>
    /// Removes exactly the listeners OnEnable added, so a hidden panel ignores number, keyboard,
    /// exercise, error, pause and training events.
    /// </summary>
    private void OnDisable() {
        Debuger.Log("习题层卸载");
        EventCenter.RemoveListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.RemoveListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.RemoveListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.RemoveListener<int>(eEventType.EXERCISES, onExercises);
        EventCenter.RemoveListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.RemoveListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.RemoveListener<JsonData, TraningAnswer>(eEventType.TRAINING_ANSWER, onTrainigAnswer); //广播新的题目
    }

    private void Start() {
        // SureButton is wired in Start, after Awake has attached the board and its buttons exist.
        sudoku_Checkerboard_Exercises.SureButton.onClick.AddListener(onSureBtn);
    }

    /// <summary>
    /// Handles Pause_PopUp choices: 0 continue, 1 menu, 2 restart, 3 settings, -1 resume. Menu and
    /// restart on a training puzzle first delete its saved row, so it won't be restored later.
    /// Settings leaves the game paused and broadcasts SETTINGPLAYING with 1.
    /// </summary>
    private void onPausePage(int what) {
        switch (what) {
            case 0://继续
                onPause();
                break;
            case 1://返回菜单
                onPause();
                if (sudoku_Checkerboard_Exercises.isTraning) {
                    if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { ToSqlText(sudoku_Checkerboard_Exercises.nowAswer.libraryId) });
                        DBManager.Instance.CloseConnection();
                    }
                }
                onClose();
                break;
            case 2://重新开始
                onPause();
                if (sudoku_Checkerboard_Exercises.isTraning) {
                    if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { ToSqlText(sudoku_Checkerboard_Exercises.nowAswer.libraryId) });
                        DBManager.Instance.CloseConnection();
                    }
                }
                onExercises(-1);
                break;
            case 3://打开设置面板
                OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING, 1);
                break;
            case -1:
                onPause();
                break;
        }
        // After any choice, candidate colours are refreshed. Visible candidates in unsolved
        // candidate cells go back to CANDIDATE_NORMAL. With isCandidateColor on, visible
        // candidates equal to the selected cell's value turn TEXT_CCCCC; for example, a selected 5
        // recolours Candidate_Num index 4.
        if (Global_Data.Instance.isCandidateColor == true) {
            for (int i = 0; i < 81; i++) {
                if (!sudoku_Checkerboard_Exercises.grid_Button[i].isAnswer && sudoku_Checkerboard_Exercises.grid_Button[i].isCandidate) {
                    for (int j = 0; j < 9; j++) {
                        if (sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[j].color.a != 0)
                            sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                }
                // Applied per cell only when a cell is selected and holds a value above 0, since
                // that value - 1 indexes Candidate_Num.
                if (sudoku_Checkerboard_Exercises.now_Select >= 0 && sudoku_Checkerboard_Exercises.SudokuNowList[sudoku_Checkerboard_Exercises.now_Select] > 0) {
                    if ((!sudoku_Checkerboard_Exercises.grid_Button[i].isAnswer && sudoku_Checkerboard_Exercises.grid_Button[i].isCandidate && sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[sudoku_Checkerboard_Exercises.SudokuNowList[sudoku_Checkerboard_Exercises.now_Select] - 1].color.a != 0) && (sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[sudoku_Checkerboard_Exercises.SudokuNowList[sudoku_Checkerboard_Exercises.now_Select] - 1].color.a != 0)) {
                        sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[sudoku_Checkerboard_Exercises.SudokuNowList[sudoku_Checkerboard_Exercises.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                    }
                }
            }
        } else {
            for (int i = 0; i < 81; i++) {
                if (!sudoku_Checkerboard_Exercises.grid_Button[i].isAnswer && sudoku_Checkerboard_Exercises.grid_Button[i].isCandidate) {
                    for (int j = 0; j < 9; j++) {
                        if (sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[j].color.a != 0)
                            sudoku_Checkerboard_Exercises.grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Submits a course exercise. getSubmit decides win or loss, then the result panel opens toward
    /// Course_Select_Panel and WIN_LOSE carries the outcome, time, section and exerciseId.
    /// </summary>
    private void onSureBtn() {
        bool isWin = sudoku_Checkerboard_Exercises.getSubmit();
        UIManager.instance.ShowUI("ExercisesResultsPanel", "Course_Select_Panel");
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("sectionId", Global_Data.Instance.Exercises_List[ExercisesIndex].sectionId);
        param.Add("exerciseId", ExercisesIndex + 1);
        EventCenter.Broadcast(eEventType.WIN_LOSE, isWin, (int)Global_Data.Instance.GameTimeIndex, param, Global_Data.Instance.DifficultyName[Global_Data.Instance.Exercises_List[ExercisesIndex].level - 1], ExercisesIndex);
    }

    /// <summary>
    /// 5-10修改update的判断逻辑
    /// </summary>
    private void Update() {

        // The win flow starts once the board reports a full, correct grid and its animation is
        // done. Nothing in this class clears those flags.
        if (sudoku_Checkerboard_Exercises.isFullAndWin && sudoku_Checkerboard_Exercises.isFullAndWinAniFinish) {
            if (sudoku_Checkerboard_Exercises.isTraning) {
                UIManager.instance.ShowUI("ExercisesResultsPanel", "Training_AnswerSelect_Panel");
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("planTaskInfoId", sudoku_Checkerboard_Exercises.nowTraningAnswer.planTaskInfoId);
                if (Global_Data.Instance.GameTimeIndex <= sudoku_Checkerboard_Exercises.nowTraningAnswer.time2) {
                    param.Add("value", 3);
                } else if (Global_Data.Instance.GameTimeIndex <= sudoku_Checkerboard_Exercises.nowTraningAnswer.time1) {
                    param.Add("value", 2);
                } else {
                    param.Add("value", 1);
                }
                if (Global_Data.Instance.TraningAnswerTouchIndex >= Global_Data.Instance.TraningAnswerMaxIndex - 1) {
                    param.Add("finish", 1);
                }
                if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
                    DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { ToSqlText(sudoku_Checkerboard_Exercises.nowAswer.libraryId) });
                    DBManager.Instance.CloseConnection();
                }
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, param, Global_Data.Instance.DifficultyName[Math.Abs(sudoku_Checkerboard_Exercises.Traninglevel) - 1], -sudoku_Checkerboard_Exercises.Traninglevel);
            } else {
                UIManager.instance.ShowUI("ExercisesResultsPanel", "Course_Select_Panel");
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("sectionId", Global_Data.Instance.Exercises_List[ExercisesIndex].sectionId);
                param.Add("exerciseId", ExercisesIndex + 1);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, param, Global_Data.Instance.DifficultyName[Global_Data.Instance.Exercises_List[ExercisesIndex].level - 1], ExercisesIndex);
            }
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            } else {
                ADManager.Instance.DisposeBanner();
            }
        }

        // Loss when errorIndex reaches all_Error_Idex, for example 3 of 3. A training puzzle's
        // saved row is deleted first, and WIN_LOSE carries an empty parameter dictionary.
        if ((int)Global_Data.Instance.errorIndex >= (int)Global_Data.Instance.all_Error_Idex) {
            if (sudoku_Checkerboard_Exercises.isTraning) {
                if (DBManager.Instance.OpenSQLite("sqlite4unity")) {
                    DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { ToSqlText(sudoku_Checkerboard_Exercises.nowAswer.libraryId) });
                    DBManager.Instance.CloseConnection();
                }
                UIManager.instance.ShowUI("ExercisesResultsPanel", "Training_AnswerSelect_Panel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, new Dictionary<string, object>(), Global_Data.Instance.DifficultyName[Math.Abs(sudoku_Checkerboard_Exercises.Traninglevel) - 1], -sudoku_Checkerboard_Exercises.Traninglevel);
            } else {
                UIManager.instance.ShowUI("ExercisesResultsPanel", "Course_Select_Panel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, new Dictionary<string, object>(), Global_Data.Instance.DifficultyName[Global_Data.Instance.Exercises_List[ExercisesIndex].level - 1], ExercisesIndex);
            }
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            } else {
                ADManager.Instance.DisposeBanner();
            }
        }

        // Labels are refreshed every frame, even when paused or solved.
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex <= 0 ? "0" : Global_Data.Instance.haveTipsIndex.ToString();
        TextCandidateNum.text = Global_Data.Instance.haveOneKey.ToString();

        // The clock runs only while unpaused and unsolved. GameTimeIndex adds up fractional
        // seconds and is shown as mm:ss; for example, 125.7 shows 02:05. Above 99 minutes, the
        // minutes take three digits.
        if (!isPause && sudoku_Checkerboard_Exercises.isFullAndWin == false) {
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;

            int minutes = (int)Global_Data.Instance.GameTimeIndex / 60;
            int seconds = (int)Global_Data.Instance.GameTimeIndex % 60;

            Elapsed_Time.text = minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');
            // ex_GameTimeIndex follows the whole-second part of GameTimeIndex.
            if (Global_Data.Instance.ex_GameTimeIndex != (int)Global_Data.Instance.GameTimeIndex) {
                Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
            }
        }
        // canShowBanner is a one-shot flag and is cleared before use. Only training puzzles show
        // the express banner, and its result switches the layout: 0 calls ChangeLayout and 1 calls
        // RemakeLayout.
        if (ADManager.Instance.canShowBanner) {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            if (sudoku_Checkerboard_Exercises.isTraning) {
                ADManager.Instance.ShowExpressBannerAd((int i) => {
                    if (i == 0) {
                        ChangeLayout();
                    } else if (i == 1) {
                        RemakeLayout();
                    }
                });
            }
        }

        // While a banner is showing, renderTime adds up and the banner is replayed every
        // RePlayTime seconds, after which the timer resets.
        if (ADManager.Instance.isShowing) {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime) {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }

        // Android back closes the panel except when paused, solved, a request is pending, the
        // board's Black_Panel is active or the purchase dialog is open.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
            if (isPause || sudoku_Checkerboard_Exercises.isFullAndWin || autoTipsLock || sudoku_Checkerboard_Exercises.Black_Panel.gameObject.activeSelf) {
                return;
            }
            if (!BG.gameObject.activeSelf) {
                onClose();
            }
        }
    }

    public void OnDestroy() {
    }


    /// <summary>
    /// Reward after a successful video: the next ad is preloaded and the dialog closed, then
    /// BUY_TYPE picks the reward. Type 0 adds a hint, saves counters, sets isMovie and bounces the
    /// hint button (height 10, 0.5 s, played twice). Type 1 runs OneKey without touching
    /// haveOneKey. Type 2 applies the toggle marking.
    /// </summary>
    public void onADClose(string transactionId) {
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);

        if (BUY_TYPE == 0) {
            Global_Data.Instance.haveTipsIndex++;
            if (sudoku_Checkerboard_Exercises.nowAswer != null) {
                Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Exercises.nowAswer.AnswerType);
            }
            isMovie = true;
            TalkingdataManager.Instance.Event("AI_movie");
            if (!jumpLock) {
                jumpLock = true;
                AIButton.transform.DOJump(AIButton.transform.position, 10, 1, 0.5f).SetLoops(2).OnComplete(() => {
                    jumpLock = false;
                });
            }
        } else if (BUY_TYPE == 1) {
            if (sudoku_Checkerboard_Exercises.nowAswer != null) {
                // This event takes its level from nowAswer.level, while the other one-key events
                // use Traninglevel.
                TalkingdataManager.Instance.Event("Note_Training_level_" + sudoku_Checkerboard_Exercises.nowAswer.level + "_movie");
            }
            sudoku_Checkerboard_Exercises.OneKey();
        } else if (BUY_TYPE == 2) {
            for (int ii = 0; ii < 81; ii++) {
                sudoku_Checkerboard_Exercises.toggle_Button[ii].toggle.isOn = false;
                if (sudoku_Checkerboard_Exercises.SudokuAnswerList[ii] == 99) {
                    sudoku_Checkerboard_Exercises.toggle_Button[ii].toggle.isOn = true;
                }
            }
            TalkingdataManager.Instance.Event("AI_movie");
        }
    }

    private void ADFinish(string transactionId) {
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// A failure only shows a tip. BG stays open and BUY_TYPE is unchanged, so the player can try
    /// the video again or buy.
    /// </summary>
    private void onADFailed(string transactionId) {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }

    private void onADAppActivated(string transactionId) {
        Debug.Log("下载激活");
    }

}
