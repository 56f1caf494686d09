/*
 * Runs the Sudoku play screen. Awake attaches a Sudoku_Checkerboard and wires the number keys,
 * candidate toggle, undo, erase, hint, fill-notes and purchase-dialog buttons to it. A round
 * starts when an event for a normal, war, photo-puzzle, guide or skin-trial game arrives. Update
 * polls shared Global_Data state each frame to run the timer, refresh counters, apply skin changes
 * and detect a win or a loss, then opens a results panel and broadcasts WIN_LOSE. Hints and note
 * fills draw on counters, diamonds or rewarded ads, with autoTipsLock blocking overlapping
 * requests. Event listeners are attached only between OnEnable and OnDisable.
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// currentUIType, RigisterBtnOnClick and OpenUI are not declared in this class and come from
/// BaseUI. Because the class uses StartCoroutine and Instantiate, it runs as a Unity component, and
/// Unity calls Awake, OnEnable, OnDisable, Update and OnApplicationPause on it.
/// </summary>
public class Answer_Panel : BaseUI
{
    /// <summary>
    /// Index i holds the key for digit i + 1, filled in Awake. onUpdateNumButton and
    /// onUpdateNumButtonPoint depend on this order to map per-digit counts and candidate flags to
    /// the right key, so the array must stay in digit order.
    /// </summary>
    private Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];
    /// <summary>
    /// Copy of the last Global_Data.Instance.SkinType this panel applied. The game-info handlers
    /// compare it with the global value and call ChangeSkin only when they differ, so an unchanged
    /// skin is not torn down and reloaded from the bundle on every new round.
    /// </summary>
    private int SkinType;
    /// <summary>
    /// While true, Update stops advancing GameTimeIndex, skips the loss check and ignores the
    /// Android back key. onPause toggles it. The revive branch of Update sets it while ResurgenceUI
    /// is open. onMoive and each game-info handler clear it.
    /// </summary>
    public bool isPause = false;
    private Text TitleName;
    private Sudoku_Checkerboard sudoku_Checkerboard;
    private Button All_Candidate;
    private Text TextCandidateNum;
    private OnOff_Candidate onOff_Candidate;
    private Image Erasure;
    private bool ErasureAni = false;
    /// <summary>
    /// Set while the hint button's jump tween runs in onADClose. A second ad reward during that
    /// second of animation changes the counter but does not start a second, overlapping tween on
    /// the same transform.
    /// </summary>
    private bool jumpLock = false;
    private Button AIButton;
    private Text TextTipsNum;
    public Text Elapsed_Time;
    public Text Revocation_Tips;
    /// <summary>
    /// True while the nothing-to-undo tip is floating and fading. onRevocation will not restart the
    /// animation until the fade's OnComplete clears this flag.
    /// </summary>
    private bool ani_logic = false;
    public Text error_Text;
    public Transform BG;
    public Text zuanshiNum;
    /// <summary>
    /// Diamond balance parsed from the most recent findUserMoneyByUserId reply. The Buy button
    /// compares it with the price. If a fetch fails, it keeps whatever value an earlier fetch left,
    /// starting from 0.
    /// </summary>
    private int zuanshiIndex = 0;
    public Button Moive;
    public Button Buy;
    public GameObject vip;
    /// <summary>
    /// Selects what the BG purchase dialog is offering. With 0 it offers one hint, priced at
    /// CONSUME_TYPE_REMIND. With 1 it offers filling all notes, priced at CONSUME_ONE_KEY. The Buy
    /// button, the Moive button path and onADClose all branch on this value.
    /// </summary>
    public int BUY_TYPE = 0;
    private GameObject WriteBG;
    private Image Skin_BG;
    private Transform Skin_Up;
    private Transform Skin_Down;
    private Transform Sudoku_Line;
    public GameObject BG2;
    public Button Moive2;
    public Button Buy2;
    /// <summary>
    /// Title shown for the current round. onGameInfo reuses it when called with an empty suffix,
    /// which is how the restart case of onPausePage keeps the same heading.
    /// </summary>
    private string RecordSuffix = "";
    public Button oneKeyWin;
    /// <summary>
    /// Ids received with the war and photo-puzzle starts. They are sent back under the key "cellId"
    /// in the result dictionary when such a game is won, either normally in Update or through
    /// oneKeyWin.
    /// </summary>
    private string cellId = "";
    private string cellId_photo = "";
    /// <summary>
    /// Wall-clock moment the app went to the background while unpaused. OnApplicationPause adds the
    /// gap to GameTimeIndex on resume, so time spent away counts toward the game clock.
    /// </summary>
    private DateTime PauseTime;
    /// <summary>
    /// True while a server request for a hint, a note fill or the diamond balance is pending. The
    /// note, Buy and hint handlers and the Android back key return early while it is set, so double
    /// taps cannot spend twice. Each request callback clears it.
    /// </summary>
    private bool autoTipsLock = false;
    /// <summary>
    /// Set by onADClose when an ad earned a hint outside war games. The next successful useRemind
    /// reply in onAutoTips clears it and skips the free-hint analytics event, so an ad-earned hint
    /// is not logged as free.
    /// </summary>
    public bool isMovie = false;
    public bool isGuide = false;
    /// <summary>
    /// Kept so that the restart case of onPausePage can replay the same guide board through
    /// onGuideGameInfo.
    /// </summary>
    private JsonData GuideData;
    public bool isSkin = false;
    /// <summary>
    /// Same role as GuideData, replayed through onSkinInfo on restart.
    /// </summary>
    private JsonData SkinData;

    /// <summary>
    /// Runs once before OnEnable and finds every child by path. BG2, onOff_Candidate, oneKeyWin and
    /// Num_Button_Array, which OnEnable uses, are assigned here first. Renaming a child in the
    /// prefab breaks the matching lookup.
    /// </summary>
    private void Awake()
    {
        // These three settings tell the UI framework how to stack and display this panel; nothing
        // else in this class reads them.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // Keys are found by child names "1" to "9" under Number_Button. For example, child "5"
        // gets an Input_Num_Button with Num 5 and is stored at index 4.
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i] = UnityHelper.Find(this.gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }

        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();

        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();

        sudoku_Checkerboard = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard").gameObject.AddComponent<Sudoku_Checkerboard>();

        vip = UnityHelper.Find(transform, "Array_Button/Button_Hint/vip").gameObject;
        // The tenth child of Number_Button is the candidate toggle. After the toggle handles the
        // click, all nine keys show or hide their candidate dots to match its isOn state, and
        // onUpdateNumButtonPoint relights the dots for the selected cell.
        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(() =>
        {
            onOff_Candidate.Click(false);
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });
        All_Candidate = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Note").GetComponent<Button>();
        // Fill-all-notes button. When free uses remain (haveOneKey > 0), it asks the server to
        // record a free use, and only on success lowers the counter and calls OneKey. Otherwise it
        // opens the BG dialog in note mode and fetches the diamond balance for the Buy button.
        All_Candidate.onClick.AddListener(() =>
        {
            // No effect after the board is won or while another request holds autoTipsLock.
            if (sudoku_Checkerboard.isFullAndWin || autoTipsLock) return;
            MusicManager.instance.playEffect("ai");
            if (Global_Data.Instance.haveOneKey > 0)
            {
                autoTipsLock = true;

                Dictionary<string, object> dict = new Dictionary<string, object> {
                            { "type", "cd" },
                            { "isFree", 1 },
                        };
                AnswerService.setToolsDaily(this, dict, obj =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        if (isGuide)
                            TalkingdataManager.Instance.Event("Note_高手引导_free");
                        else if (isSkin)
                            TalkingdataManager.Instance.Event("Note_试皮肤_free");
                        else
                            TalkingdataManager.Instance.Event("Note_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level + "_free");

                        // The local counter drops only after the server confirms the free use, so
                        // a failed request leaves both the counter and the board unchanged.
                        Global_Data.Instance.haveOneKey--;
                        sudoku_Checkerboard.OneKey();
                    }
                    else
                    {
                        Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                    }
                });
            }
            else
            {

                if (isGuide)
                    TalkingdataManager.Instance.Event("Note_高手引导_touch");
                else if (!isSkin)
                    TalkingdataManager.Instance.Event("Note_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level + "_touch");

                // BUY_TYPE 1 makes Buy, Moive and onADClose take their note-fill branches. Child 2
                // of BG is hidden here, while onAutoTips shows it for hints only on some
                // platforms.
                BUY_TYPE = 1;
                BG.gameObject.SetActive(true);
                BG.GetChild(2).gameObject.SetActive(false);
                // Shows the note price loaded into CONSUME_ONE_KEY from the "value" field of
                // getToolsDaily when the round started.
                UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_ONE_KEY.ToString();
                // The label shows 0 until the balance reply arrives, so a balance left from an
                // earlier dialog is never displayed.
                zuanshiNum.text = "你当前拥有钻石：0";
                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(moneyObj))
                    {
                        JsonData jsonData = (JsonData)moneyObj;
                        if (jsonData != null && jsonData["money"]["userMoney"] != null)
                        {
                            zuanshiNum.text = "你当前拥有钻石：" + jsonData["money"]["userMoney"].ToString();
                            // This value is what the Buy button compares with the price. If the
                            // request fails, it is left as it was.
                            zuanshiIndex = int.Parse(jsonData["money"]["userMoney"].ToString());
                        }
                    }
                    else
                    {
                        Debuger.Log("获取宝石数失败");
                    }
                });
            }
        });
        // Second child of the note button. Update writes haveOneKey into it every frame.
        TextCandidateNum = All_Candidate.transform.GetChild(1).GetComponent<Text>();
        error_Text = UnityHelper.Find(gameObject.transform, "Error_Num").GetComponent<Text>();
        TitleName = UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();
        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            onClose();
        });
        RigisterBtnOnClick("Array_Button/Button_Revocation", (go) =>
        {
            onRevocation();
        });
        RigisterBtnOnClick("Array_Button/Button_Erasure", (go) =>
        {
            onErasure();
        });
        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        // onAutoTips is also the handler for the PAY_BACK_ANSERT event, so both the button and
        // that event go through the same checks and locks.
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/AI_icon/Num").GetComponent<Text>();
        RigisterBtnOnClick("Pause_Btn", (go) =>
        {
            onPause();
        });

        // BG is the purchase dialog. Its first child's button only hides it and leaves BUY_TYPE as
        // it is, so the next open sets the mode again.
        BG = UnityHelper.Find(transform, "BG");
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Watch-ad alternative to paying. When ADManager.isShanhu is set and the device is not an
        // iPhone, it calls the Android activity's onAD method through JNI with this GameObject's
        // name and 0, and attaches no callback here. Otherwise ADManager.Play reports success to
        // onADClose and failure to onADFailed.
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

        });
        Buy = UnityHelper.Find(transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        // Pays diamonds for whatever BUY_TYPE selects. The lock is taken first. Every early return
        // releases it, and the server callbacks release it otherwise.
        Buy.onClick.AddListener(() =>
        {
            if (autoTipsLock) return;
            autoTipsLock = true;


            if (BUY_TYPE == 0)
            {

                // Checked against the balance from the last fetch. For example, with a price of 10
                // and zuanshiIndex 8, the check fails. If isNoPay is set, a tip is shown.
                // Otherwise the dialog closes, NoMoneyUI opens and NOMONEY_OR_NOVIP is broadcast
                // with 0.
                if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
                {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowTips("钻石不足", 0, 0, 0, true);
                        return;
                    }
                    else
                    {
                        BG.gameObject.SetActive(false);
                        UIManager.instance.ShowUI("NoMoneyUI");
                        EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
                        return;
                    }

                }
                // For a hint, the dialog closes and onAI runs before the server charge. The
                // useRemind reply below only releases the lock and logs, so the hint is applied
                // whatever that reply is.
                BG.gameObject.SetActive(false);

                Global_Data.Instance.tipsIndex++;
                if (isGuide)
                {
                    TalkingdataManager.Instance.Event("AI_buy_高手引导");
                }
                else if (!isSkin)
                {
                    TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                }
                sudoku_Checkerboard.onAI();

                Dictionary<string, object> dict = new Dictionary<string, object> {
                    { "isFree", 0 }
                };
                AnswerService.useRemind(this, dict, obj =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Debuger.Log("扣费成功");
                    }
                    else
                    {
                        Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                    }
                });
            }
            else if (BUY_TYPE == 1)
            {

                // Same balance check, using the note price instead.
                if (zuanshiIndex < Global_Data.Instance.CONSUME_ONE_KEY)
                {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowTips("钻石不足", 0, 0, 0, true);
                        return;
                    }
                    else
                    {
                        BG.gameObject.SetActive(false);
                        UIManager.instance.ShowUI("NoMoneyUI");
                        EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
                        return;
                    }

                }

                // For notes the order is reversed: OneKey runs and the dialog closes only after
                // setToolsDaily with isFree 0 reports success. On failure the dialog stays open.
                Dictionary<string, object> dict = new Dictionary<string, object> {
                            { "type", "cd" },
                            { "isFree", 0 },
                        };
                AnswerService.setToolsDaily(this, dict, obj =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        if (isGuide)
                            TalkingdataManager.Instance.Event("Note_高手引导_buy");
                        else if (!isSkin)
                            TalkingdataManager.Instance.Event("Note_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level + "_buy");
                        BG.gameObject.SetActive(false);
                        sudoku_Checkerboard.OneKey();
                    }
                    else
                    {
                        Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                    }
                });
            }

        });

        // BG2 is the skin-trial exit dialog. Both of its buttons call onClose, which, because BG2
        // is already active, restores the previous skin and returns to Main_Panel. Buy2 then also
        // opens Skin_Panel.
        BG2 = UnityHelper.Find(transform, "BG2").gameObject;
        Moive2 = UnityHelper.Find(transform, "BG2/BuyKuang/Moive").GetComponent<Button>();
        Moive2.onClick.AddListener(() =>
        {
            onClose();
        });
        Buy2 = UnityHelper.Find(transform, "BG2/BuyKuang/Buy").GetComponent<Button>();
        Buy2.onClick.AddListener(() =>
        {
            onClose();
            OpenUI("Skin_Panel");
        });

        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;
        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard/Sudoku_Checkerboard_Down/Sudoku_Line");


        // Visible only when Global_Data.Instance.canLogic is set (see OnEnable). In a war or
        // photo-puzzle game it opens that mode's results panel and broadcasts a win with the
        // elapsed time and replayInfo "0" in place of the move record. In every mode it then
        // removes the banner.
        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        oneKeyWin.onClick.AddListener(() =>
        {

            if (Global_Data.Instance.isWarGame)
            {
                MusicManager.instance.stopBG();

                Dictionary<string, object> dict = new Dictionary<string, object>() {
                    {"cellId",cellId},
                    {"time",(int)Global_Data.Instance.GameTimeIndex },
                    {"replayInfo","0"}
                };
                UIManager.instance.ShowUI("WarGameResultsPanel");
                // DifficultyName is indexed by level - 1, so level 1 reads index 0. A level of 0
                // or one past the table's length would fall outside it.
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                MusicManager.instance.stopBG();

                Dictionary<string, object> dict = new Dictionary<string, object>() {
                    {"cellId",cellId_photo},
                    {"time",(int)Global_Data.Instance.GameTimeIndex },
                    {"replayInfo","0"}
                };
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            // Android builds with isShanhuBanner set hide the banner through the activity's
            // hideBanner method. Every other case goes through ADManager.DisposeBanner. The same
            // pair appears in onClose, Update and ChangeSkin.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
                ADManager.Instance.DisposeBanner();
        });
    }

    /// <summary>
    /// Grants the reward after a successful ad, or directly from onAutoTips in the Windows editor.
    /// It first queues the next ad and closes the dialog. The transactionId argument is not read.
    /// </summary>
    void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);
        if (BUY_TYPE == 0)
        {
            // War and photo games spend the hint at once and report a free use. The reply only
            // sends an analytics event.
            if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            {
                sudoku_Checkerboard.onAI();

                Dictionary<string, object> dict = new Dictionary<string, object> {
                    { "isFree", 1 }
                };
                AnswerService.useRemind(this, dict, obj =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                    }
                });
            }
            else
            {
                // Other modes add one to the stored hints instead of spending it, and bounce the
                // hint button so the player taps it. The next onAutoTips call then takes the
                // counter path.
                Global_Data.Instance.haveTipsIndex++;
                // Only real games persist the counter. Guide and skin-trial rounds keep it in
                // memory only.
                if (!isGuide && !isSkin)
                    Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
                isMovie = true;
                if (!jumpLock)
                {
                    jumpLock = true;

                    // Jumps in place with power 10, one jump per loop, 0.5 s per loop and two
                    // loops, so about one second in total. The lock is released on completion.
                    AIButton.transform.DOJump(AIButton.transform.position, 10, 1, 0.5f, false).SetLoops(2).OnComplete(() =>
                    {
                        jumpLock = false;
                    });
                }
            }


            TalkingdataManager.Instance.Event("AI_movie");
        }
        else if (BUY_TYPE == 1)
        {


            if (isGuide)
                TalkingdataManager.Instance.Event("Note_高手引导_movie");
            else if (isSkin)
                TalkingdataManager.Instance.Event("Note_试皮肤_movie");
            else
                TalkingdataManager.Instance.Event("Note_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level + "_movie");

            // The note reward fills notes with no server call, unlike the free and paid paths in
            // Awake.
            sudoku_Checkerboard.OneKey();
        }
    }

    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// Only reports the failure. No counter or dialog state is changed, so the player can retry or
    /// pay.
    /// </summary>
    void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }

    void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }

    /// <summary>
    /// Back or exit navigation. Skin trials and the guide have their own exits and return early.
    /// Otherwise it saves the elapsed time, removes the banner, restores the layout and shows the
    /// panel for the current mode, broadcasting an update event that names the target panel and
    /// "Answer_Panel".
    /// </summary>
    private void onClose()
    {
        // The first call during a skin trial only shows BG2. A second call while BG2 is visible
        // restores exSkin and sets SkinTypeChange so that Update reapplies the skin and music.
        if (isSkin)
        {
            if (!BG2.activeSelf)
            {
                BG2.SetActive(true);
            }
            else
            {
                Global_Data.Instance.SkinType = exSkin;
                UIManager.instance.ShowUI("Main_Panel");
                Global_Data.Instance.SkinTypeChange = true;
                MusicManager.instance.stopBG();
                Debuger.Log("回去咯");
            }

            return;
        }

        // Leaving the guide returns to Main_Panel and both broadcasts and saves guide step 98.
        if (isGuide)
        {
            UIManager.instance.ShowUI("Main_Panel");
            EventCenter.Broadcast<int>(eEventType.GUIDE_TYPE, 98);
            Global_Data.Instance.SaveGuidePlan(98);
            Debuger.Log("回去咯");
            MusicManager.instance.stopBG();
            return;
        }
        // After a win nothing happens here, because Update's win branch handles leaving the board.
        if (sudoku_Checkerboard.isFullAndWin) return;
        MusicManager.instance.stopBG();
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
            ADManager.Instance.DisposeBanner();
        // Undoes any banner layout before switching panels, so the next open starts from the
        // centred layout.
        RemakeLayout();

        // The war and puzzle flags are tested before the AnswerType, so a war round returns to
        // War_Panel whatever type its record has.
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_WAR_UPDATE, "War_Panel", "Answer_Panel");
        }
        else if (Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "HourChallenge_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.CILIFANG_NINE)
        {
            // Unlike the other branches, this one passes "Answer_Panel" as the second argument to
            // ShowUI.
            UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "Answer_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "CiLiFang_Answer_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.DAILY_CHALLENGE)
        {
            UIManager.instance.ShowUI("DailyChallenge_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "DailyChallenge_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.NORMAL)
        {
            UIManager.instance.ShowUI("Answer_Select_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Select_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.NORMAL_LEVEL)
        {
            UIManager.instance.ShowUI("Answer_Table_Panel", "Answer_Select_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Table_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.PIG_LITTLECARD || sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.PIG_EXERCISES)
        {
            UIManager.instance.ShowUI("Pig_Select_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Pig_Select_Panel", "Answer_Panel");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.QRCODE)
        {
            // A QR-code game returns without broadcasting. Types not listed here, such as
            // BlUESKY_SIX, fall through with no panel change.
            UIManager.instance.ShowUI("Main_Panel", "LoginUI");
        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.BlUESKY_NINE)
        {
            UIManager.instance.ShowUI("BlueSkyTablePanel", "BlueSkySelectPanel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "BlueSkyTablePanel", "Answer_Panel");

        }
    }

    /// <summary>
    /// Every AddListener here has a RemoveListener with the same event and type arguments in
    /// OnDisable. Adding one without the other would leave a handler attached to a disabled panel,
    /// or make the removal fail to match.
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
        EventCenter.AddListener<JsonData, bool>(eEventType.GUIDE_GAME_INFO, onGuideGameInfo);
        EventCenter.AddListener<JsonData, bool>(eEventType.TRY_SKIN, onSkinInfo);

        // Each activation starts with the skin-trial exit dialog hidden and a rewarded ad
        // preloaded.
        BG2.SetActive(false);
        ADManager.Instance.LoadAD();
        // Forces the candidate toggle off, then calls Click(true) so its look follows. The keys'
        // dots are then hidden to match.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }
        // oneKeyWin is shown only when canLogic is set.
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
    /// Mirrors OnEnable exactly, so no handler survives deactivation.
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
        EventCenter.RemoveListener<JsonData, bool>(eEventType.GUIDE_GAME_INFO, onGuideGameInfo);
        EventCenter.RemoveListener<JsonData, bool>(eEventType.TRY_SKIN, onSkinInfo);
    }

    void Start()
    {

    }
    /// <summary>
    /// Per-frame order: apply a pending skin change, then check for a win, then for a loss, then
    /// update labels and the timer, service banners, the guide ending and the Android back key. The
    /// win branch always returns, as do the guide and skin-trial loss branches, so the timer does
    /// not advance on those frames.
    /// </summary>
    private void Update()
    {


        // SkinTypeChange is a one-shot flag (set by onClose when a skin trial ends). Clearing it
        // first makes the reapply run exactly once.
        if (Global_Data.Instance.SkinTypeChange)
        {
            Global_Data.Instance.SkinTypeChange = false;

            if (Global_Data.Instance.SkinType != 0)
                MusicManager.instance.playBG("skin_beach", "skin_music");
            else
                MusicManager.instance.stopBG();

            SkinType = Global_Data.Instance.SkinType;
            ChangeSkin();

            // A banner is requested only for non-VIP users, while haveOutBannerTime is false, and
            // under the default skin. The inner SkinType test repeats the outer one.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out _) && Global_Data.Instance.SkinType == 0)
            {

                if (Global_Data.Instance.SkinType == 0)
                {
                    ChangeLayout();
                    if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        // Aspect test on (height - 80) / width. For 1080x1920, 1840 / 1080 ≈ 1.70
                        // ≤ 1.78, so the Android banner gets 120 and the express banner 40. For
                        // 1080x2280, 2.04 is above 1.78 and 2280 / 1080 ≈ 2.11 is below 19.5 / 9 ≈
                        // 2.17, so the express banner gets 60.
                        if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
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
                        if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
                        {
                            ADManager.Instance.LoadExpressBannerAd(40);
                        }
                        else if ((((float)Screen.height) / Screen.width) < 19.5f / 9f)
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

        // Win: the board is full and correct, its finishing animation is done, and BG2 is not
        // showing, which stops a skin trial from re-entering this branch after BG2 opens. Guide
        // wins use WIN_LOSE_GUIDE. Skin trials restore exSkin and show BG2. Other games broadcast
        // WIN_LOSE with a result dictionary.
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish && !BG2.activeSelf)
        {
            MusicManager.instance.stopBG();
            if (isGuide)
            {
                UIManager.instance.ShowUI("GameResults_Panel");
                EventCenter.Broadcast<bool, int>(eEventType.WIN_LOSE_GUIDE, true, (int)Global_Data.Instance.GameTimeIndex);
                return;
            }
            else if (isSkin)
            {
                Global_Data.Instance.SkinType = exSkin;
                BG2.SetActive(true);
                return;
            }
            else if (Global_Data.Instance.isWarGame)
            {

                // War and photo wins send the real move record, nowAswer.data, as replayInfo,
                // unlike the oneKeyWin button.
                Dictionary<string, object> dict = new Dictionary<string, object>() {
                        {"cellId",cellId},
                        {"time",(int)Global_Data.Instance.GameTimeIndex },
                        {"replayInfo",sudoku_Checkerboard.nowAswer.data}
                };
                UIManager.instance.ShowUI("WarGameResultsPanel");
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>() {
                        {"cellId",cellId_photo},
                        {"time",(int)Global_Data.Instance.GameTimeIndex },
                        {"replayInfo",sudoku_Checkerboard.nowAswer.data}
                };
                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.DAILY_CHALLENGE)
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "DailyChallenge_Panel");
                }
                else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.NORMAL)
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Select_Panel");
                }
                else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                // The return target after the results panel depends on the type: daily, normal,
                // hour challenge, or Answer_Table_Panel for everything else.
                MusicManager.instance.StopLock();
                Dictionary<string, object> dict = new Dictionary<string, object> {
                        {"checkNum", Global_Data.Instance.errorIndex},
                        {"remindNum", Global_Data.Instance.tipsIndex},
                        { "time", (int)Global_Data.Instance.GameTimeIndex },
                        { "replayInfo",sudoku_Checkerboard.nowAswer.data },
                    };
                Debuger.Log("复盘数据大小：" + Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));
                // Daily challenges send the date and status 1. The date is the title with the
                // literal daily-challenge prefix removed, which works because onGameInfo set the
                // title to the full suffix. Hour challenges send libraryId and status 1.
                // Everything else sends libraryId only.
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.DAILY_CHALLENGE)
                {
                    dict.Add("date", TitleName.text.Replace("每日挑战", ""));
                    dict.Add("status", 1);
                }
                else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    dict.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                    dict.Add("status", 1);
                }
                else
                {
                    Debuger.Log(sudoku_Checkerboard.nowAswer.libraryId);
                    dict.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                }
                // BlUESKY_NINE takes its difficulty name from BlueSky_DifficultyName. Every other
                // type uses DifficultyName. Both are indexed by level - 1.
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.BlUESKY_NINE)
                {
                    EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.BlueSky_DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }

            }
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
                ADManager.Instance.DisposeBanner();
            return;
        }

        // Loss: the error count has reached the limit and BG2 is not showing. The isPause test
        // keeps this branch from firing again every frame while ResurgenceUI is open, because the
        // revive branch below sets isPause.
        if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex && !BG2.activeSelf)
        {
            if (isPause)
                return;
            MusicManager.instance.stopBG();
            // This branch disposes the banner through ADManager only, with no separate Android
            // branch.
            ADManager.Instance.DisposeBanner();
            if (isGuide)
            {
                UIManager.instance.ShowUI("GameResults_Panel");
                EventCenter.Broadcast<bool, int>(eEventType.WIN_LOSE_GUIDE, false, (int)Global_Data.Instance.GameTimeIndex);
                return;
            }
            else if (isSkin)
            {
                Global_Data.Instance.SkinType = exSkin;
                BG2.SetActive(true);
                return;
            }
            else if (Global_Data.Instance.resurgenceIndex > 0)
            {
                // With a revive left, the game pauses and ResurgenceUI opens. onMoive, subscribed
                // to MOVIE, handles the continue or give-up answer.
                isPause = true;
                UIManager.instance.ShowUI("ResurgenceUI");
            }
            else
            {
                // Without revives, the loss is final. The result carries only libraryId, and the
                // results panel always returns to Answer_Table_Panel.
                isPause = false;
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                Dictionary<string, object> dict = new Dictionary<string, object> {
                    { "libraryId", sudoku_Checkerboard.nowAswer.libraryId},
                };
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.BlUESKY_NINE)
                {
                    EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.BlueSky_DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
                }
            }
        }


        // Labels are rewritten every frame, so any change to these Global_Data counters shows up
        // on the next frame.
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;

        // VIP hints decrement haveTipsIndex even from 0, so it can go negative. The label then
        // shows 0.
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex > 0 ? Global_Data.Instance.haveTipsIndex.ToString() : "0";
        TextCandidateNum.text = Global_Data.Instance.haveOneKey.ToString();
        // GameTimeIndex counts seconds. For example, 125.7 gives minute 2 and second 5, shown as
        // "02:05". PadLeft only adds digits, so 100 minutes or more shows three digits.
        if (!isPause && !sudoku_Checkerboard.isFullAndWin)
        {
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;
            int minute = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int second = (int)(Global_Data.Instance.GameTimeIndex % 60);
            Elapsed_Time.text = minute.ToString().PadLeft(2, '0') + ":" + second.ToString().PadLeft(2, '0');
        }
        // canShowBanner is a one-shot flag set elsewhere. The callback reports 0 when the banner
        // is shown, which moves the layout to make room, and 1 when it goes away, which restores
        // the layout.
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            ADManager.Instance.ShowExpressBannerAd((i) =>
            {
                if (i == 0)//显示
                {
                    ChangeLayout();
                }
                else if (i == 1)
                {
                    RemakeLayout();
                }
            });
        }

        // While a banner is showing, renderTime accumulates frame time. When it reaches RePlayTime
        // it resets to 0 and the banner is replayed, so replays happen about every RePlayTime
        // seconds.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }
        // guideOverTups becomes 2 outside this class when the guide board ends. Resetting it first
        // means the closing overlay is created only once. The overlay's first child button
        // destroys it.
        if (isGuide && sudoku_Checkerboard.guideOverTups == 2)
        {
            sudoku_Checkerboard.guideOverTups = 0;
            Transform guide_next = Resources.Load<Transform>("GuidePrefabs/guide_answer_over");
            Transform tra = Instantiate(guide_next, this.transform);
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(tra.gameObject);
            });
        }

        // The Android back key works as the return button only when nothing is in progress: not
        // paused, not won, no pending request, no hint running, and the purchase dialog closed.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause) return;
            if (sudoku_Checkerboard.isFullAndWin) return;
            if (autoTipsLock) return;
            if (sudoku_Checkerboard.isAIing) return;
            if (!BG.gameObject.activeSelf)
                onClose();
        }
    }

    /// <summary>
    /// Saves the elapsed time when the app is backgrounded, whatever the pause state.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Saving on every background means progress survives if the process is killed while
            // away.
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard.nowAswer);
            if (!isPause)
                PauseTime = DateTime.Now;
        }
        else
        {
            // For example, 30 s spent in the background adds 30 to GameTimeIndex on return. If the
            // game was paused when the app left, PauseTime is not updated and nothing is added.
            if (!isPause)
                Global_Data.Instance.GameTimeIndex += (float)(DateTime.Now - PauseTime).TotalSeconds;
        }
    }

    /// <summary>
    /// Shifts the board and the button rows to leave room for a banner, and RemakeLayout undoes it.
    /// The child indices 1, 2, 4, 5, 6 and 8 of the checkerboard and the pixel offsets must match
    /// the prefab. Children 3 and 7 are not moved.
    /// </summary>
    private void ChangeLayout()
    {
        // isUp ends true only in the non-iPhoneX branch below.
        sudoku_Checkerboard.isUp = false;
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 220f);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
            sudoku_Checkerboard.transform.GetChild(6).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -855);
            sudoku_Checkerboard.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -960);
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
        }
        else
        {
            // Moves the whole panel up 110 units, lowers the title and return button to -240 and
            // recolours them for the white banner area.
            sudoku_Checkerboard.isUp = true;
            transform.localPosition = new Vector3(0f, 110, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");
            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
            Transform re = UnityHelper.Find(transform, "Titel/return_Button");
            re.localPosition = new Vector3(re.localPosition.x, -240);
            re.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");
            // Only tall screens are re-anchored. For example, 1080x2160 (ratio 2.0) passes both
            // tests. 1080x1920 (ratio 1.78) fails the first test, so its Tips_Kuang position and
            // anchors stay unchanged.
            if ((Screen.height) / ((float)(Screen.width)) > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 150f);
                if ((Screen.height) / ((float)(Screen.width)) < 19.5f / 9f)
                {
                    sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -850);
                    sudoku_Checkerboard.transform.GetChild(6).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -855);
                    sudoku_Checkerboard.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -960);
                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, -1742);
                }
            }
        }
    }

    /// <summary>
    /// Inverse of ChangeLayout: middle-centre anchors, the title back at -122 and white colours.
    /// The same aspect tests decide which elements move, so the two methods must keep matching
    /// offsets and child indices.
    /// </summary>
    private void RemakeLayout()
    {
        sudoku_Checkerboard.isUp = false;
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            sudoku_Checkerboard.transform.GetChild(6).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 105);
            sudoku_Checkerboard.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 0);
            UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
        }
        else
        {
            // The panel's own offset returns to zero, undoing the 110-unit lift.
            transform.localPosition = new Vector3(0, 0, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
            TitleName.color = Color_Table.GetColor("#FFFFFF");
            Transform re = UnityHelper.Find(transform, "Titel/return_Button");
            re.localPosition = new Vector3(re.localPosition.x, -120);
            re.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#FFFFFF");
            error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);
            if ((Screen.height) / ((float)(Screen.width)) > 1.8f)
            {
                sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                if ((Screen.height) / ((float)(Screen.width)) < 19.5f / 9f)
                {
                    sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard.transform.GetChild(4).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard.transform.GetChild(5).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                    sudoku_Checkerboard.transform.GetChild(6).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 105);
                    sudoku_Checkerboard.transform.GetChild(8).GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, 0);
                    UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                    UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>().SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
                }
            }
        }
    }

    /// <summary>
    /// Applies the default look when SkinType is 0 and isTry is false. Any other SkinType, or a
    /// trial, loads the skin_beach look. Both branches rewrite the shared Color_Table palette
    /// strings and recolour all 81 cell numbers by state.
    /// </summary>
    private void ChangeSkin(bool isTry = false)
    {
        // Only the first child of each decoration holder is removed. Destroy is deferred to the
        // end of the frame, so the old decoration stays visible for the rest of that frame.
        if (Skin_Up.childCount > 0)
        {
            Destroy(Skin_Up.GetChild(0).gameObject);
        }
        if (Skin_Down.childCount > 0)
        {
            Destroy(Skin_Down.GetChild(0).gameObject);
        }
        if (Global_Data.Instance.SkinType == 0 && !isTry)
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
            // A cell's colour is chosen by state: isAnswer gives TEXT_ANSWER, isError gives
            // TEXT_ERROR, and anything else gives TEXT_CORRECT. TEXT_ERROR is not reassigned by
            // either branch.
            for (int b = 0; b < 81; b++)
            {
                if (sudoku_Checkerboard.grid_Button[b].isAnswer)
                {
                    sudoku_Checkerboard.grid_Button[b].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else if (sudoku_Checkerboard.grid_Button[b].isError)
                {
                    sudoku_Checkerboard.grid_Button[b].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    sudoku_Checkerboard.grid_Button[b].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
            }

            // Default sprites come from UIAtlas synchronously, so they are in place before this
            // method returns.
            UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pause");
            Image returnB = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            returnB.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            returnB.SetNativeSize();
            // Calling OnEnable on each key makes it redraw with its current sprites.
            for (int i = 0; i < Num_Button_Array.Length; i++)
            {
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            onOff_Candidate.Click(true);
            // Children 0, 1 and 2 of Sudoku_Line hold the thin lines and two groups of thick
            // lines. Each group is recoloured from the new palette.
            for (int b = 0; b < Sudoku_Line.GetChild(0).childCount; b++)
            {
                Sudoku_Line.GetChild(0).GetChild(b).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int b = 0; b < Sudoku_Line.GetChild(1).childCount; b++)
            {
                Sudoku_Line.GetChild(1).GetChild(b).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int b = 0; b < Sudoku_Line.GetChild(2).childCount; b++)
            {
                Sudoku_Line.GetChild(2).GetChild(b).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }

            UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_backout");
            UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_eraser_0");
            UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_allpen");
            UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_ai_0");

            // Reselecting the current cell redraws its highlights with the new PITCH colours.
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
            Color_Table.CANDIDATE_NORMAL = "#A26416";
            Color_Table.TEXT_CCCCC = "#0000FF";
            for (int b = 0; b < 81; b++)
            {
                if (sudoku_Checkerboard.grid_Button[b].isAnswer)
                {
                    sudoku_Checkerboard.grid_Button[b].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else if (sudoku_Checkerboard.grid_Button[b].isError)
                {
                    sudoku_Checkerboard.grid_Button[b].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    sudoku_Checkerboard.grid_Button[b].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
            }
            Debug.Log("加载皮肤");



            // Skin sprites load asynchronously through coroutines. Each callback applies its
            // sprite only when it is not null, so until a load finishes the previous sprite stays.
            // A missing asset leaves the default.
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", (sp) =>
            {
                if (sp != null)
                {
                    Skin_BG.sprite = sp;
                    Skin_BG.color = Color.white;
                }
            }));
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", (sp) =>
            {
                if (sp != null)
                {
                    Image returnB = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                    returnB.sprite = sp;
                    returnB.SetNativeSize();
                }
            }));
            this.StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", (cr) =>
            {
                Instantiate(cr, Skin_Up);
            }));
            this.StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", (cr) =>
            {
                Instantiate(cr, Skin_Down);
            }));
            // S1 is assigned and then redrawn through OnEnable. S2 is only stored for the key to
            // use later.
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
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
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", (sp) =>
            {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        Num_Button_Array[i].S2 = sp;
                    }
                }
            }));
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pen", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.BtnImage.sprite = sp;
                }
            }));
            // The same skin_btn_0 sprite is loaded a second time for the candidate toggle's
            // background, which is refreshed with Click(true).
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.transform.GetComponent<Image>().sprite = sp;
                    onOff_Candidate.Click(true);
                }
            }));
            for (int b = 0; b < Sudoku_Line.GetChild(0).childCount; b++)
            {
                Sudoku_Line.GetChild(0).GetChild(b).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int b = 0; b < Sudoku_Line.GetChild(1).childCount; b++)
            {
                Sudoku_Line.GetChild(1).GetChild(b).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int b = 0; b < Sudoku_Line.GetChild(2).childCount; b++)
            {
                Sudoku_Line.GetChild(2).GetChild(b).GetComponent<Image>().color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_note", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            this.StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            // Reselects the current cell so the new palette is used for highlights.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            // Skins show no banner, so this branch removes it and restores the centred layout. The
            // default branch does neither.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
                ADManager.Instance.DisposeBanner();
            RemakeLayout();
        }

    }

    /// <summary>
    /// Result of the revive prompt. what 0 means giving up: the results panel opens and a loss is
    /// broadcast. Any other value revives the player. isPause is cleared in both cases so the timer
    /// runs again.
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        // Return targets cover daily, normal and everything else; unlike the win path, hour
        // challenges go to Answer_Table_Panel here.
        if (what == 0)
        {
            if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.DAILY_CHALLENGE)
            {
                UIManager.instance.ShowUI("GameResults_Panel", "DailyChallenge_Panel");
            }
            else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.NORMAL)
            {
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Select_Panel");
            }
            else
            {
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            }
            Dictionary<string, object> dict = new Dictionary<string, object> {
                { "libraryId", sudoku_Checkerboard.nowAswer.libraryId},
            };
            Debuger.Log(sudoku_Checkerboard.nowAswer.level);
            if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.BlUESKY_NINE)
            {
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.BlueSky_DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                EventCenter.Broadcast<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dict, Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1], sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
        else
        {
            // A revive sets the error count to 2 rather than 0. For example, with a limit of 3,
            // one more mistake ends the game again, and with resurgenceIndex now 0 that loss is
            // final.
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex--;
            // Only real games persist the revive and error counters.
            if (!isGuide && !isSkin)
            {
                Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
                Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
    }
    #region 按钮事件

    /// <summary>
    /// 数字按键
    /// </summary>
    /// <param name="Num"></param>
    public void onTouchNumButton(int Num)
    {
        // The toggle's isOn decides whether the digit is written as a candidate note or as the
        // cell value.
        if (sudoku_Checkerboard.isFullAndWin) return;
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }

    /// <summary>
    /// 更新键盘
    /// </summary>
    /// <param name="Array"></param>
    public void onUpdateNumButton(int[] Array)
    {
        // Each key is switched off when its entry is 9 or more and on otherwise. For example,
        // Array[4] = 9 disables key 5. Array needs at least nine entries.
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
    /// 更新键盘点提示
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        // A negative now_Select means no cell is selected, and nothing changes.
        if (sudoku_Checkerboard.now_Select < 0)
        {
            return;
        }
        // In candidate mode each key shows whether its digit is already a note in the selected
        // cell, and keys shrink to 0.6 scale.
        if (onOff_Candidate.isOn)
        {
            //判断将要填入哪 关闭哪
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
                    // Multiplying by (0.5, 0.5, 0.5, 0.3) darkens the dot and drops its alpha to
                    // 30 % for digits not noted in the cell.
                    Num_Button_Array[i].point.color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f);
                }
                Num_Button_Array[i].Self.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }

        }
        else
        {
            // Outside candidate mode the keys return to full size. The dot colours are left as
            // they were.
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].Self.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// 清除格子
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin) return;
        MusicManager.instance.playEffect("clear");
        // WriteGrid with 0 and the default candidate flag is the erase action for the selected
        // cell.
        sudoku_Checkerboard.WriteGrid(0);
    }

    /// <summary>
    /// 暂停
    /// </summary>
    /// <param name="what"></param>
    private void onPausePage(int what)
    {
        // Codes from the pause flow: 0 and -1 toggle pause, 1 quits, 2 restarts and 3 opens
        // settings. Cases 0, 1, 2 and -1 call onPause, which flips isPause, so with isPause true
        // they resume first. Afterwards all candidate colours are redrawn.
        switch (what)
        {
            case 0:
                onPause();
                break;
            // Quitting deletes the saved in-progress board for real games, matched by libraryId
            // for hour challenges and by the numeric type otherwise, then closes the connection
            // and leaves through onClose.
            case 1:
                onPause();
                if (!isGuide && !isSkin && DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        // The id is wrapped in single quotes with any inner quote doubled, so an
                        // id like a'b becomes 'a''b' and stays one SQL literal.
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + ("" + sudoku_Checkerboard.nowAswer.libraryId).Replace("'", "''") + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard.nowAswer.AnswerType).ToString() });

                    }

                }

                // The connection is closed whether or not it was opened above.
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            // Restart replays the current board from scratch: guide and skin trials from their
            // saved JSON, and other games with an empty suffix (the title is kept) and isContinue
            // false.
            case 2:
                onPause();
                if (isGuide)
                {
                    onGuideGameInfo(GuideData, true);
                }
                else if (isSkin)
                {
                    onSkinInfo(SkinData, true);
                }
                else
                {
                    onGameInfo(sudoku_Checkerboard.nowAswer.AnswerType, "", false);
                }
                break;
            // Settings open on top and SETTINGPLAYING is broadcast with 0. This case does not
            // change the pause state.
            case 3:
                OpenUI("Setting_Panel");
                EventCenter.Broadcast<int>(eEventType.SETTINGPLAYING, 0);
                break;
            case -1:
                onPause();
                break;
        }
        // Every visible note (alpha not 0) in unsolved candidate cells is reset to
        // CANDIDATE_NORMAL. When isCandidateColor is set and the selected cell holds a digit,
        // matching notes are then highlighted.
        if (Global_Data.Instance.isCandidateColor)
        {
            for (int i = 0; i < 81; i++)
            {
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
                // For example, if the selected cell holds 7, index 6 of each candidate cell's
                // notes is checked, and if visible it turns TEXT_CCCCC.
                if (sudoku_Checkerboard.now_Select >= 0 && sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0 && !sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0 && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                {
                    sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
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
    /// No effect after a win or in war and photo games. Skin trials only show a tip.
    /// </summary>
    public void onPause()
    {
        if (sudoku_Checkerboard.isFullAndWin)
            return;
        if (Global_Data.Instance.isWarGame)
            return;
        if (Global_Data.Instance.isWarGame_Puzzle)
            return;
        if (isSkin)
        {
            UIManager.instance.ShowTips("体验阶段无法暂停");
            return;
        }
        MusicManager.instance.playEffect("touch");
        // Pausing covers the board and opens Pause_PopUp. Resuming hides the cover and calls
        // AutoKeyBoard(true).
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
    /// 撤销操作
    /// </summary>
    public void onRevocation()
    {
        // Undo: Recall_Date_Step is a stack, so the newest step is undone first.
        if (sudoku_Checkerboard.isFullAndWin)
            return;

        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            Recall_Step temp = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard.Draw_Revocation_Grid(temp);
            if (!isGuide && !isSkin)
            {
                // Real games re-serialize the board after the undo and store it in record_Answer
                // and the database, so a resumed game matches. Guide and skin trials keep no
                // record.
                sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
                sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();
                Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
                Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
            }
        }
        else if (!ani_logic)
        {
            ani_logic = true;
            // With nothing to undo, the tip is reset to the button position and full alpha, since
            // the last run left it moved and faded. It then rises 200 units while fading out over
            // 1.5 s.
            Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
            Color color = Revocation_Tips.color;
            color.a = 1;
            Revocation_Tips.color = color;
            Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
            Revocation_Tips.DOFade(0, 1.5f).OnComplete(() =>
            {
                ani_logic = false;
            });
        }
    }

    /// <summary>
    /// Shows the loading overlay, waits three seconds of scaled game time, then runs the hint.
    /// </summary>
    private IEnumerator AIing()
    {
        UIManager.instance.ShowLoading(true, 0);
        yield return new WaitForSeconds(3f);
        sudoku_Checkerboard.onAI();
    }

    /// <summary>
    /// Three hint paths. War and photo games always go through a rewarded ad. Games with stored
    /// hints or a VIP user spend one at once. Everyone else gets the diamond purchase dialog.
    /// </summary>
    public void onAutoTips()
    {
        if (sudoku_Checkerboard.isFullAndWin) return;
        if (autoTipsLock) return;


        if (isGuide)
            TalkingdataManager.Instance.Event("AI_touch_高手引导");
        else if (!isSkin)
            TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);

        MusicManager.instance.playEffect("ai");
        bool isVip = Global_Data.Instance.getUserisVIP();
        // BUY_TYPE 0 routes the ad reward in onADClose to the hint branch, where war games apply
        // it at once.
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
        {
            BUY_TYPE = 0;

            // The Windows editor skips the ad and grants the reward directly.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
            }
            else
            {
                if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("onAD", name, 0);
                }
                else
                {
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

        }
        else if (Global_Data.Instance.haveTipsIndex > 0 || isVip)
        {
            // The hint is used and counted before the server reply. The lock only stops a second
            // tap while the useRemind call is pending. VIP users decrement the counter too.
            Global_Data.Instance.tipsIndex++;
            Global_Data.Instance.haveTipsIndex--;
            if (!isGuide && !isSkin)
                Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            sudoku_Checkerboard.onAI();

            autoTipsLock = true;

            Dictionary<string, object> dict = new Dictionary<string, object> {
                    { "isFree", 1 }
                };
            AnswerService.useRemind(this, dict, obj =>
            {
                autoTipsLock = false;
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if (isVip)
                    {
                        if (isGuide)
                            TalkingdataManager.Instance.Event("AI_vip_高手引导");
                        else if (!isSkin)
                            TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                    }
                    else
                    {
                        // An ad-earned hint consumes isMovie instead of sending the free event,
                        // since onADClose already logged the ad.
                        if (isMovie)
                        {
                            isMovie = false;
                        }
                        else
                        {
                            if (isGuide)
                                TalkingdataManager.Instance.Event("AI_free_高手引导");
                            else if (!isSkin)
                                TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                        }
                    }

                    Debuger.Log("扣费成功");
                }
                else
                {
                    Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                }
            });
        }
        else
        {
            BUY_TYPE = 0;
            BG.gameObject.SetActive(true);
            // Child 2 of BG is shown for hint purchases only when PlatformAD_Index is 6 or the
            // device is an iPhone.
            if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BG.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                BG.GetChild(2).gameObject.SetActive(false);
            }
            // Shows the hint price, CONSUME_TYPE_REMIND. The Buy button checks the balance against
            // this same price.
            UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();
            zuanshiNum.text = "你当前拥有钻石：0";
            autoTipsLock = true;
            UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
            {
                autoTipsLock = false;
                if ("success" == CommonUtil.getStatus(moneyObj))
                {
                    JsonData jsonData = (JsonData)moneyObj;
                    if (jsonData != null && jsonData["money"]["userMoney"] != null)
                    {
                        zuanshiNum.text = "你当前拥有钻石：" + jsonData["money"]["userMoney"].ToString();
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
    #endregion

    #region 监听事件
    /// <summary>
    /// 接受公共数据事件
    /// </summary>
    private void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        // Starts or resumes a normal game of the given type from record_Answer[(int)type]. Mode
        // flags and guide state are cleared, the skin, banner and layout are set, the board is
        // loaded, a title is chosen and counters are restored or reset. initAni runs last, once
        // everything is in place.
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        // The label under the hint button reads VIP here. The war and photo handlers set it to AD.
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        sudoku_Checkerboard.guideOverTups = 0;
        isGuide = false;
        isSkin = false;
        // This skin, banner and layout block is repeated in onWarGameInfo and onPhotoGameInfo, so
        // all three must stay in step.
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
                    if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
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
                    if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((((float)Screen.height) / Screen.width) < 19.5f / 9f)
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
            // Without a banner, a changed skin relies on ChangeSkin, whose skin branch calls
            // RemakeLayout itself. An unchanged skin gets RemakeLayout here.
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
            MusicManager.instance.playBG("skin_beach", "skin_music");
        else
            MusicManager.instance.stopBG();

        // Hour challenges hide the note and hint buttons. Other types show them and refresh the
        // free-note count and note price from the server.
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            All_Candidate.gameObject.SetActive(false);
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            All_Candidate.gameObject.SetActive(true);
            AIButton.gameObject.SetActive(true);
            Dictionary<string, object> dict = new Dictionary<string, object> {
                 { "type","cd" },
            };
            // lastNum sets haveOneKey and value sets CONSUME_ONE_KEY. The reply arrives later, so
            // the values may change after the board is already shown.
            AnswerService.getToolsDaily(this, dict, obj =>
            {
                JsonData jsonData = (JsonData)obj;
                if (jsonData != null)
                {
                    if (CommonUtil.hasKey(jsonData, "lastNum"))
                    {
                        Global_Data.Instance.haveOneKey = int.Parse(jsonData["lastNum"].ToString());
                    }
                    if (CommonUtil.hasKey(jsonData, "value"))
                    {
                        Global_Data.Instance.CONSUME_ONE_KEY = int.Parse(jsonData["value"].ToString());
                    }
                }
            });
        }

        // nowAswer refers to the shared record, so the writes to record_Answer[(int)type] further
        // down also reach nowAswer.
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        for (int i = 0; i < 81; i++)
        {
            // sudokuAnswer and sudokuInfo hold one digit character per cell, 81 in total. For
            // example, a string starting "53" gives cell 0 the value 5 and cell 1 the value 3.
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }
        // The undo stack is cleared before the board is rebuilt, so steps from an earlier round
        // cannot be undone here.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();

        int level_t = sudoku_Checkerboard.nowAswer.level;

        // Title rules are checked in order. An empty suffix reuses the last title. Containing
        // "Random" gives the level's difficulty name. The daily prefix uses the suffix and also
        // renames the record. Hour challenges use the suffix. "QRCode" gets a fixed title.
        // Anything else gets a prefix plus the suffix padded to two digits, so "7" becomes "07".
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else if (Suffix.Contains("Random"))
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level_t - 1];
            RecordSuffix = TitleName.text;
        }
        else if (Suffix.Contains("每日挑战"))
        {
            TitleName.text = Suffix;
            RecordSuffix = TitleName.text;
            Global_Data.Instance.record_Answer[(int)type].name = Suffix;

        }
        else if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            TitleName.text = Suffix;
            RecordSuffix = TitleName.text;
        }
        else if (Suffix == "QRCode")
        {
            TitleName.text = "扫一扫";
            RecordSuffix = TitleName.text;
        }
        else
        {
            // Different types get different prefixes: the two PIG types have fixed labels, the
            // BlueSky types use BlueSky_DifficultyName, and all others use DifficultyName.
            if (type == AnswerType.PIG_LITTLECARD)
            {
                TitleName.text = "火星猪小卡片：" + Suffix.PadLeft(2, '0');
            }
            else if (type == AnswerType.PIG_EXERCISES)
            {
                TitleName.text = "火星猪练习册：" + Suffix.PadLeft(2, '0');
            }
            else if (type == AnswerType.BlUESKY_SIX || type == AnswerType.BlUESKY_NINE)
            {
                TitleName.text = Global_Data.Instance.BlueSky_DifficultyName[level_t - 1] + "：" + Suffix.PadLeft(2, '0');
            }
            else
            {
                TitleName.text = Global_Data.Instance.DifficultyName[level_t - 1] + "：" + Suffix.PadLeft(2, '0');
            }

            RecordSuffix = TitleName.text;
        }

        // && binds tighter than ||, so the error label is hidden when both user_model and
        // isErrorRestrict are off, or for any hour challenge.
        if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict || AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)
            error_Text.gameObject.SetActive(false);
        else
            error_Text.gameObject.SetActive(true);

        if (Global_Data.Instance.getUserisVIP())
            vip.SetActive(true);
        else
            vip.SetActive(false);

        // Resuming rebuilds the board from the saved move, final and association strings. A fresh
        // start clears those strings on both the record and nowAswer.
        if (isContinue)
        {
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data, sudoku_Checkerboard.nowAswer.association_data);
        }
        else
        {
            sudoku_Checkerboard.OneKeyInit();
            Global_Data.Instance.record_Answer[(int)type].data = "";
            Global_Data.Instance.record_Answer[(int)type].final_data = "";
            Global_Data.Instance.record_Answer[(int)type].association_data = "";
            sudoku_Checkerboard.nowAswer.data = "";
            sudoku_Checkerboard.nowAswer.final_data = "";
            sudoku_Checkerboard.nowAswer.association_data = "";

            Global_Data.Instance.errorIndex = 0;
            Global_Data.Instance.GameTimeIndex = 0f;
            Global_Data.Instance.ex_GameTimeIndex = 0;
            Global_Data.Instance.tipsIndex = 0;
            // A fresh start grants two hints to VIP users and in CILIFANG_NINE games, one
            // otherwise, and one revive.
            if (Global_Data.Instance.getUserisVIP() || sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.CILIFANG_NINE)
                Global_Data.Instance.haveTipsIndex = 2;
            else
                Global_Data.Instance.haveTipsIndex = 1;
            Global_Data.Instance.resurgenceIndex = 1;
            // Hour challenges create their database row with the library variant. Every other type
            // uses CreateNewAnswerDB.
            if (type == AnswerType.HOUR_CHALLENGE)
            {
                Global_Data.Instance.CreateNewAnswerDBLibrary(Global_Data.Instance.record_Answer[(int)type]);
            }
            else
            {
                Global_Data.Instance.CreateNewAnswerDB(Global_Data.Instance.record_Answer[(int)type]);
            }

        }
        // The board animation starts only after the board data, counters and title are set.
        sudoku_Checkerboard.initAni();
    }


    /// <summary>
    /// War game start. It always begins fresh: isContinue is not read and no database row is
    /// created. Hints come only from ads (see onAutoTips), the notes button is hidden, the hint
    /// badge reads AD, and the error label is always shown.
    /// </summary>
    private void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        All_Candidate.gameObject.SetActive(false);
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        sudoku_Checkerboard.guideOverTups = 0;
        isGuide = false;
        isSkin = false;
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
                    if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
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
                    if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((((float)Screen.height) / Screen.width) < 19.5f / 9f)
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
            MusicManager.instance.playBG("skin_beach", "skin_music");
        else
            MusicManager.instance.stopBG();

        vip.SetActive(true);
        AIButton.gameObject.SetActive(true);
        // The note count is still refreshed even though the notes button is hidden in this mode.
        Dictionary<string, object> dict = new Dictionary<string, object> {
                 { "type","cd" },
            };
        AnswerService.getToolsDaily(this, dict, obj =>
        {
            JsonData jsonData = (JsonData)obj;
            if (jsonData != null)
            {
                if (CommonUtil.hasKey(jsonData, "lastNum"))
                {
                    Global_Data.Instance.haveOneKey = int.Parse(jsonData["lastNum"].ToString());
                }
                if (CommonUtil.hasKey(jsonData, "value"))
                {
                    Global_Data.Instance.CONSUME_ONE_KEY = int.Parse(jsonData["value"].ToString());
                }
            }
        });
        // The board is loaded from the record exactly as in onGameInfo. The suffix becomes the
        // title with no formatting.
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }
        error_Text.gameObject.SetActive(true);
        int level_t = sudoku_Checkerboard.nowAswer.level;

        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;



        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();

        // Each war start clears the record's saved progress, so nothing carries over into the next
        // round.
        sudoku_Checkerboard.OneKeyInit();
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        Global_Data.Instance.record_Answer[(int)type].association_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        sudoku_Checkerboard.nowAswer.association_data = "";

        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // Zero stored hints. The war branch of onAutoTips goes through an ad before it would read
        // this counter.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
        sudoku_Checkerboard.initAni();
    }

    /// <summary>
    /// Same flow as onWarGameInfo, but it sets the photo-puzzle flag and stores the id in
    /// cellId_photo. onClose, Update and oneKeyWin use that flag to pick the puzzle panels.
    /// </summary>
    private void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        // The two mode flags are kept mutually exclusive so that the war tests elsewhere choose
        // exactly one branch.
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        All_Candidate.gameObject.SetActive(false);
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        sudoku_Checkerboard.guideOverTups = 0;
        isGuide = false;
        isSkin = false;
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
                    if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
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
                    if ((((float)(Screen.height - 80)) / Screen.width) <= 16f / 9f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if ((((float)Screen.height) / Screen.width) < 19.5f / 9f)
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
            MusicManager.instance.playBG("skin_beach", "skin_music");
        else
            MusicManager.instance.stopBG();

        vip.SetActive(true);
        AIButton.gameObject.SetActive(true);
        Dictionary<string, object> dict = new Dictionary<string, object> {
                 { "type","cd" },
            };
        AnswerService.getToolsDaily(this, dict, obj =>
        {
            JsonData jsonData = (JsonData)obj;
            if (jsonData != null)
            {
                if (CommonUtil.hasKey(jsonData, "lastNum"))
                {
                    Global_Data.Instance.haveOneKey = int.Parse(jsonData["lastNum"].ToString());
                }
                if (CommonUtil.hasKey(jsonData, "value"))
                {
                    Global_Data.Instance.CONSUME_ONE_KEY = int.Parse(jsonData["value"].ToString());
                }
            }
        });
        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuInfo[i].ToString());
        }
        error_Text.gameObject.SetActive(true);
        int level_t = sudoku_Checkerboard.nowAswer.level;

        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;



        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();

        sudoku_Checkerboard.OneKeyInit();
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        Global_Data.Instance.record_Answer[(int)type].association_data = "";
        sudoku_Checkerboard.nowAswer.data = "";
        sudoku_Checkerboard.nowAswer.final_data = "";
        sudoku_Checkerboard.nowAswer.association_data = "";

        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
        sudoku_Checkerboard.initAni();
    }


    /// <summary>
    /// Guide game from JSON. It forces the default skin, loads the board from data["gameInfo"], and
    /// resets counters as in a fresh normal game. It creates no database row and requests no
    /// banner.
    /// </summary>
    private void onGuideGameInfo(JsonData data, bool isReplay)
    {
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        // ChangeSkin runs even when the skin is already default, so the default palette is
        // reapplied on every guide start.
        if (Global_Data.Instance.SkinType != 0)
        {
            Global_Data.Instance.SkinType = 0;
            SkinType = Global_Data.Instance.SkinType;
        }
        ChangeSkin();

        All_Candidate.gameObject.SetActive(true);
        AIButton.gameObject.SetActive(true);
        Dictionary<string, object> dict = new Dictionary<string, object> {
                 { "type","cd" },
            };
        AnswerService.getToolsDaily(this, dict, obj =>
        {
            JsonData jsonData = (JsonData)obj;
            if (data != null)
            {
                if (CommonUtil.hasKey(jsonData, "lastNum"))
                {
                    Global_Data.Instance.haveOneKey = int.Parse(jsonData["lastNum"].ToString());
                }
                if (CommonUtil.hasKey(jsonData, "value"))
                {
                    Global_Data.Instance.CONSUME_ONE_KEY = int.Parse(jsonData["value"].ToString());
                }
            }
        });

        GuideData = data;
        sudoku_Checkerboard.guideOverTups = 0;
        isGuide = true;
        isSkin = false;

        // nowAswer is null during the guide. onErrorNum, onRevocation and the analytics calls test
        // isGuide before touching it.
        sudoku_Checkerboard.nowAswer = null;

        string anw = "";
        string qu = "";
        // data must carry gameInfo with two 81-digit strings, sudokuAnswer and sudokuInfo, in the
        // same one-character-per-cell format as saved records.
        if (CommonUtil.hasKey(data, "gameInfo"))
        {
            anw = data["gameInfo"]["sudokuAnswer"].ToString();
            qu = data["gameInfo"]["sudokuInfo"].ToString();
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(anw[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(qu[i].ToString());
        }
        if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict)
            error_Text.gameObject.SetActive(false);
        else
            error_Text.gameObject.SetActive(true);

        if (Global_Data.Instance.getUserisVIP())
            vip.SetActive(true);
        else
            vip.SetActive(false);

        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        // The fixed title is stored as RecordSuffix as well.
        TitleName.text = "大师";
        RecordSuffix = TitleName.text;
        sudoku_Checkerboard.OneKeyInit();

        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        if (Global_Data.Instance.getUserisVIP())
            Global_Data.Instance.haveTipsIndex = 2;
        else
            Global_Data.Instance.haveTipsIndex = 1;
        Global_Data.Instance.resurgenceIndex = 1;

        // On a first run, a two-step tutorial overlay is shown. Its first button reveals the
        // second panel. That panel's button (child 2) destroys the overlay, sets guideOverTups to
        // 1 and runs a hint. A replay skips the overlay.
        if (!isReplay)
        {
            Transform guide_next = Resources.Load<Transform>("GuidePrefabs/guide_answer_tips");
            Transform tra = Instantiate(guide_next, this.transform);
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                tra.GetChild(0).gameObject.SetActive(false);
                tra.GetChild(1).gameObject.SetActive(true);
                tra.GetChild(1).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(tra.gameObject);
                    sudoku_Checkerboard.guideOverTups = 1;
                    sudoku_Checkerboard.onAI();
                });
            });
        }


    }

    /// <summary>
    /// SkinType in force before a skin trial. onClose and both result branches in Update write it
    /// back into Global_Data.
    /// </summary>
    private int exSkin = 0;


    /// <summary>
    /// Skin trial: remembers the current skin, forces SkinType 1, and loads the trial look with
    /// ChangeSkin(true) and its music. The board comes from data exactly as in the guide, and
    /// counters reset as in a fresh game.
    /// </summary>
    private void onSkinInfo(JsonData data, bool isReplay)
    {
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        exSkin = Global_Data.Instance.SkinType;
        Global_Data.Instance.SkinType = 1;
        SkinType = 1;
        // Passing true makes ChangeSkin load the skin_beach look even if SkinType were 0.
        ChangeSkin(true);
        MusicManager.instance.playBG("skin_beach", "skin_music");

        SkinData = data;
        isGuide = false;
        isSkin = true;

        // Like the guide, the trial has no record, so methods that save progress check isSkin
        // first.
        sudoku_Checkerboard.nowAswer = null;

        string anw = "";
        string qu = "";
        if (CommonUtil.hasKey(data, "gameInfo"))
        {
            anw = data["gameInfo"]["sudokuAnswer"].ToString();
            qu = data["gameInfo"]["sudokuInfo"].ToString();
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(anw[i].ToString());
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(qu[i].ToString());
        }
        All_Candidate.gameObject.SetActive(true);
        AIButton.gameObject.SetActive(true);
        Dictionary<string, object> dict = new Dictionary<string, object> {
                 { "type","cd" },
            };
        AnswerService.getToolsDaily(this, dict, obj =>
        {
            JsonData jsonData = (JsonData)obj;
            if (data != null)
            {
                if (CommonUtil.hasKey(jsonData, "lastNum"))
                {
                    Global_Data.Instance.haveOneKey = int.Parse(jsonData["lastNum"].ToString());
                }
                if (CommonUtil.hasKey(jsonData, "value"))
                {
                    Global_Data.Instance.CONSUME_ONE_KEY = int.Parse(jsonData["value"].ToString());
                }
            }
        });

        if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict)
            error_Text.gameObject.SetActive(false);
        else
            error_Text.gameObject.SetActive(true);

        if (Global_Data.Instance.getUserisVIP())
            vip.SetActive(true);
        else
            vip.SetActive(false);

        // The undo stack is cleared before the board is rebuilt, and the fixed title is recorded
        // for restarts.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();
        TitleName.text = "普通";
        RecordSuffix = TitleName.text;
        sudoku_Checkerboard.OneKeyInit();

        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        if (Global_Data.Instance.getUserisVIP())
            Global_Data.Instance.haveTipsIndex = 2;
        else
            Global_Data.Instance.haveTipsIndex = 1;
        Global_Data.Instance.resurgenceIndex = 1;
    }

    /// <summary>
    /// Counts one mistake. Update compares errorIndex with all_Error_Idex on the next frame to
    /// decide a loss. Real games persist the count, and every mistake is reported to the server
    /// through useCheck.
    /// </summary>
    private void onErrorNum()
    {
        Global_Data.Instance.errorIndex++;
        if (!isGuide && !isSkin)
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        MusicManager.instance.playEffect("no");
        // UIManager.instance, not this panel, is passed as the first argument. The reply is only
        // logged.
        AnswerService.useCheck(UIManager.instance, null, obj =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Debuger.Log("错误发送成功");
            }
            else
            {
                Debuger.Log("错误发送失败");
            }
        });
    }
    #endregion
}
