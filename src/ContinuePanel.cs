/*
 * Runs the Sudoku play screen for a puzzle loaded from a saved record. Awake wires the number pad,
 * undo, erase, hint, pause and purchase controls. OnEnable subscribes to event-center messages and
 * OnDisable removes them, and the board is rebuilt whenever one of the three game-info events
 * (normal, war, photo puzzle) arrives. Update is the main loop: it applies skin changes, reports a
 * finished board or too many errors as a win/lose broadcast, advances the shared game timer and
 * keeps banner ads going. Most game state lives in the Global_Data singleton, which the
 * checkerboard and other panels share, and the active mode is chosen by its isWarGame and
 * isWarGame_Puzzle flags, which only the info handlers set.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using Soduko;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A BaseUI form whose child components are created and looked up at runtime in Awake, so every
/// private reference below is only valid after Awake has run; the event handlers further down
/// assume that.
/// </summary>
public class ContinuePanel : BaseUI
{
    /// <summary>
    /// One button per digit: index i holds the button for digit i + 1, taken from children "1" to
    /// "9" under Number_Button. Every loop over it uses the fixed count 9.
    /// </summary>
    private Input_Num_Button[] Num_Button_Array = new Input_Num_Button[9];
    /// <summary>
    /// Skin this panel last applied. The info handlers compare it with
    /// Global_Data.Instance.SkinType so that ChangeSkin runs only when the global skin differs from
    /// it; Update copies the global value in before calling ChangeSkin.
    /// </summary>
    int SkinType = 0;
    /// <summary>
    /// Title text kept from the last info event. onGameInfo reuses it when called with an empty
    /// suffix, as the pause menu's restart does, and onClose compares it with the special title
    /// literal to pick the panel to return to.
    /// </summary>
    private string RecordSuffix = "";
    /// <summary>
    /// Cell id passed in by the war info event; it is sent back as "cellId" in the win parameters
    /// for war games, while cellId_photo plays the same role for photo-puzzle games.
    /// </summary>
    private string cellId = "";
    private string cellId_photo = "";
    /// <summary>
    /// While true the timer stops, the error check in Update returns before reporting again, and
    /// the Android back key is ignored. onPause toggles it, opening the revive UI sets it, and
    /// onMoive and every info handler clear it.
    /// </summary>
    public bool isPause = false;
    private Text TitleName;
    private Sudoku_Checkerboard_Continue sudoku_Checkerboard;
    private OnOff_Candidate onOff_Candidate;
    private Image Erasure;
    /// <summary>
    /// Blocks a second eraser nudge while the 0.2 s yoyo tween of the first is still running;
    /// cleared in that tween's OnComplete.
    /// </summary>
    private bool ErasureAni;
    public Text Elapsed_Time;
    public Text Revocation_Tips;
    /// <summary>
    /// Blocks a second "nothing to undo" float-and-fade while the 1.5 s tween of the first is still
    /// running; cleared when the fade completes.
    /// </summary>
    private bool ani_logic;
    public Text error_Text;
    public int tipsIndex = 0;
    public int haveTipsIndex = 0;
    private Button AIButton;
    /// <summary>
    /// Blocks a second jump of the hint button while the first two-loop DOJump is still running.
    /// </summary>
    private bool jumpLock;
    private Text TextTipsNum;
    public Transform BG;
    public Text zuanshiNum;
    /// <summary>
    /// Balance parsed from the userMoney field of the server reply in onAutoTips. The Buy button
    /// compares it with CONSUME_TYPE_REMIND; if the request fails it keeps its previous value,
    /// which starts at 0.
    /// </summary>
    private int zuanshiIndex;
    public Button Moive;
    public Button Buy;
    public GameObject vip;
    private Button oneKeyWin;
    private GameObject WriteBG;
    private Image Skin_BG;
    private Transform Skin_Up;
    private Transform Skin_Down;
    private Transform Sudoku_Line;
    /// <summary>
    /// Looks up every child the panel needs by hierarchy path and attaches the Input_Num_Button,
    /// Sudoku_Checkerboard_Continue and OnOff_Candidate components here rather than in the prefab.
    /// Renaming any child breaks the matching Find call.
    /// </summary>
    void Awake()
    {
        // Tells the UI manager how to treat this form (type, show mode and transparency); set
        // before the rest of the setup.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        for (int i = 0; i < 9; i++)
        {
            // Child "Number_Button/1" becomes the button for digit 1 and so on; Num is the value
            // the button reports when pressed, which reaches onTouchNumButton through the
            // NUM_BUTTON event.
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/" + (i + 1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i + 1;
        }

        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();

        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();

        sudoku_Checkerboard = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard_Continue").gameObject.AddComponent<Sudoku_Checkerboard_Continue>();

        // Child "10" of the number pad is the candidate-mode toggle rather than a digit.
        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/10").gameObject.AddComponent<OnOff_Candidate>();

        // Candidate-mode toggle: Click flips isOn, then every number button's point indicator
        // follows the new state and onUpdateNumButtonPoint resizes the pad for the selected cell.
        // The order matters because both readers need the already-flipped isOn.
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(() =>
        {
            onOff_Candidate.Click();
            for (int i = 0; i < 9; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });
        // The vip badge on the hint button; the info handlers set its text to "VIP" for normal
        // games or "AD" for war and photo games, and decide whether it is shown.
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
        // Child 1 of the eraser button is the image that onErasure nudges sideways; child 0 holds
        // the icon that ChangeSkin swaps.
        Erasure = UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(1).GetComponent<Image>();

        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();

        // The hint button uses a plain onClick listener rather than RigisterBtnOnClick; onAutoTips
        // is also triggered by the PAY_BACK_ANSERT event registered in OnEnable.
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();

        RigisterBtnOnClick("Pause_Btn", (PointerEventData go) =>
        {
            onPause();
        });

        // BG is the purchase popup that onAutoTips opens when no free hint is left; its child 0 is
        // a button that just hides the popup.
        BG = UnityHelper.Find(transform, "BG");
        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });
        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();

        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Reward video for a hint from the purchase popup. When ADManager.isShanhu is set and the
        // platform is not iPhone, the Android activity's onAD method is called with this
        // GameObject's name and nothing further happens here. Otherwise ADManager plays the video,
        // and its result goes to onADClose on success or onADFailed on failure.
        Moive.onClick.AddListener(() =>
        {
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", name, 0);
                return;
            }
            ADManager.Instance.Play((succ) =>
            {
                if (succ)
                    onADClose("");
                else
                    onADFailed("");
            });
        });

        Buy = UnityHelper.Find(transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        // Paid hint. autoTipsLock stops a second tap until the server reply for the first arrives.
        // The not-enough branch releases the lock at once; the paying branch keeps it until the
        // useRemind callback runs.
        Buy.onClick.AddListener(() =>
        {
            if (autoTipsLock)
            {
                return;
            }
            autoTipsLock = true;
            // Example: with a balance of 3 and a price of 5 the purchase is refused. When isNoPay
            // is set only a tip is shown and the popup stays open; otherwise the popup closes, the
            // no-money UI opens and NOMONEY_OR_NOVIP is broadcast with 0.
            if (this.zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
            {
                autoTipsLock = false;
                if (Global_Data.Instance.isNoPay)
                {
                    UIManager.instance.ShowTips("钻石不足");
                    return;
                }
                BG.gameObject.SetActive(false);
                UIManager.instance.ShowUI("NoMoneyUI");
                EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
            }
            else
            {
                BG.gameObject.SetActive(false);
                // The hint is counted toward remindNum in the result and applied on the board with
                // onAI before the server confirms the charge; a failed reply is only logged and
                // the hint is not taken back.
                Global_Data.Instance.tipsIndex++;
                TalkingdataManager.Instance.Event("AI_buy_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                sudoku_Checkerboard.onAI();
                Dictionary<string, object> m_data = new Dictionary<string, object>();
                m_data.Add("isFree", 0);
                AnswerService.useRemind(this, m_data, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Debuger.Log("扣费成功");
                    }
                    else
                    {
                        Debuger.Log("扣费失败" + (obj as JsonData).ToJson());
                    }
                    autoTipsLock = false;
                });
            }
        });
        // Writes the price from Global_Data into child 2 of the buy frame. This happens once, in
        // Awake.
        UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();

        // One-tap win, shown only when Global_Data.canLogic is set (see OnEnable). It broadcasts
        // the same WIN_LOSE payloads that Update sends for a really finished board, using the
        // current elapsed time, and then tears down the banner.
        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        oneKeyWin.onClick.AddListener(() =>
        {
            // War games report only cellId, the elapsed seconds truncated to an int and replayInfo
            // "0", and open the war results panel.
            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("cellId", cellId);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", "0");

                UIManager.instance.ShowUI("WarGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                // Photo-puzzle games send the same three keys, with cellId_photo as the id, and
                // open their own results panel.
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("cellId", cellId_photo);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", "0");

                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                // Normal games report library id, error count, hint count, elapsed seconds and the
                // replay data string. Hour challenges also add status 1 and return through
                // HourChallenge_Panel instead of Answer_Table_Panel.
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                param.Add("checkNum", Global_Data.Instance.errorIndex);
                param.Add("remindNum", Global_Data.Instance.tipsIndex);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);

                if (AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)
                {
                    param.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }

                // A board titled with the special trial literal sends that literal in place of a
                // difficulty name. Other boards index DifficultyName with level - 1, so level 1
                // reads entry 0.
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    "试玩",
                    sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
                }

            }

            // Banner teardown, repeated wherever the panel leaves play. On Android with
            // isShanhuBanner the activity's hideBanner is called; otherwise ADManager disposes its
            // own banner.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        });

        // WriteBG is shown only for the default skin; ChangeSkin hides it for any other skin.
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;

        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Continue/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Continue/Skin_Down");

        // Sudoku_Line holds the thick grid lines in its two children, and its parent's first child
        // holds the thin ones; ChangeSkin recolors both through these paths.
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_Continue/Sudoku_Checkerboard_Down/Sudoku_Line");
    }
    /// <summary>
    /// Each AddListener here must have a RemoveListener in OnDisable with the same event and
    /// generic arguments, or the handler stays subscribed after the panel hides and fires twice on
    /// the next showing. A reward ad is preloaded and candidate mode is reset, so each showing
    /// starts in normal entry mode.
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

        // isOn is cleared before Click(true) and the light sprite is reset, so the toggle's look
        // matches the off state; the number-pad points are then set from that same value.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 9; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }

        // The one-tap win button is shown only when Global_Data.canLogic is set, and this is
        // checked again on every enable.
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
    /// Mirrors OnEnable one for one; add any new subscription to both methods.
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
    /// Leaves the board. It is ignored once the board is full and won, because the win flow in
    /// Update opens the results instead. It saves the elapsed time for the answer, hides the banner
    /// and restores the no-banner layout before opening the panel for the current mode. Each return
    /// route broadcasts an update naming the target panel and "ContinuePanel" as the source, except
    /// the trial route.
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
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }

        RemakeLayout();

        // Mode order matters: the war flag is checked before the photo-puzzle flag, and normal
        // modes are split by answer type and then by the trial title.
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "ContinuePanel");
        }
        else if (Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "ContinuePanel");
        }
        else
        {
            if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
            {
                UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "ContinuePanel");
            }
            else
            {
                // RecordSuffix rather than TitleName decides this branch; both hold the same text
                // after any info handler that was given a non-empty suffix.
                if (RecordSuffix == "试玩")
                {
                    UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "ContinuePanel");

                }
            }
        }
    }

    void Start()
    {

    }
    /// <summary>
    /// Per-frame loop in three stages. First a pending skin change is applied. Then either a
    /// finished board is reported, or the error limit, timer, hint label and banner are handled.
    /// Last comes the Android back key.
    /// </summary>
    void Update()
    {
        // SkinTypeChange is a one-shot flag; it is cleared first so the skin, music, layout and
        // banner are applied once per change.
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

            DateTime outBannerTime;
            // A banner is requested only for non-VIP users with no banner-free period
            // (haveOutBannerTime false) and only under the default skin 0. The same test appears
            // in each info handler.
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outBannerTime) && Global_Data.Instance.SkinType == 0)
            {
                ChangeLayout();

                if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // The aspect test uses the height minus 80. For 1080x1920, 1840/1080 ≈ 1.70 ≤
                    // 16/9 ≈ 1.78, so the Android banner gets offset 120 and the other path gets
                    // 40. For 1080x2160 the result is ≈ 1.93, so the next test (2160/1080 = 2.0 <
                    // 2260/1080 ≈ 2.09) picks 60. For 1080x2400 (2.22) the offset is 0.
                    if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                    {
                        jo.Call("onBanner", name, 100 + 20);
                    }
                    else
                    {
                        jo.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / Screen.width < 2260f / 1080f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd(0);
                }
            }
        }

        // The win is reported only once the checkerboard says the board is both full and won and
        // its win animation has finished. Music stops before the results panel opens.
        if (sudoku_Checkerboard.isFullAndWin && sudoku_Checkerboard.isFullAndWinAniFinish)
        {
            MusicManager.instance.stopBG();

            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("cellId", cellId);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", "0");

                UIManager.instance.ShowUI("WarGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();

                param.Add("cellId", cellId_photo);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", "0");

                UIManager.instance.ShowUI("PuzzleGameResultsPanel");
                EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                param.Add("checkNum", Global_Data.Instance.errorIndex);
                param.Add("remindNum", Global_Data.Instance.tipsIndex);
                param.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                param.Add("replayInfo", sudoku_Checkerboard.nowAswer.data);

                if (AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)
                {
                    param.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                // Logs the replay data size in bytes, counted with Encoding.Default.
                Debuger.Log("复盘数据大小：" + System.Text.Encoding.Default.GetByteCount(sudoku_Checkerboard.nowAswer.data));
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    "试玩",
                    sudoku_Checkerboard.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true,
                    (int)Global_Data.Instance.GameTimeIndex, param,
                    Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                    sudoku_Checkerboard.nowAswer.AnswerType);
                }
            }

            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        }
        else
        {
            // Loss check: once errorIndex reaches all_Error_Idex the game ends unless the panel is
            // paused. Opening the revive UI sets isPause, so the report is not repeated every
            // frame while that UI is up.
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
                    var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("hideBanner");
                }
                else
                {
                    ADManager.Instance.DisposeBanner();
                }

                // With a revive left the revive UI opens instead of the results; onMoive later
                // either ends the game or revives it. Without one the loss is broadcast at once
                // with only the library id as parameter.
                if (Global_Data.Instance.resurgenceIndex > 0)
                {
                    isPause = true;
                    UIManager.instance.ShowUI("ResurgenceUI");
                }
                else
                {
                    isPause = false;
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
                    if (TitleName.text == "试玩")
                    {
                        EventCenter.Broadcast(eEventType.WIN_LOSE, false,
                        (int)Global_Data.Instance.GameTimeIndex, param,
                        "试玩",
                        sudoku_Checkerboard.nowAswer.AnswerType);
                    }
                    else
                    {
                        EventCenter.Broadcast(eEventType.WIN_LOSE, false,
                        (int)Global_Data.Instance.GameTimeIndex, param,
                        Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                        sudoku_Checkerboard.nowAswer.AnswerType);
                    }

                }
            }

            // Refreshed every frame, even when the label is hidden, as "<errors> / <limit>" after
            // the label prefix.
            error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;

            // Shows 0 when haveTipsIndex is 0 or below; VIP hints keep decrementing it, so it can
            // go negative.
            TextTipsNum.text = Global_Data.Instance.haveTipsIndex <= 0 ? "0" : Global_Data.Instance.haveTipsIndex.ToString();
            // The timer advances only while the game is neither paused nor won. Example:
            // GameTimeIndex = 125.7 gives mss = 2 and ss = 125 % 60 = 5, shown as "02:05"; past 99
            // minutes the minutes simply grow to three digits.
            if (!isPause && !sudoku_Checkerboard.isFullAndWin)
            {
                Global_Data.Instance.GameTimeIndex += Time.deltaTime;
                int mss = (int)(Global_Data.Instance.GameTimeIndex / 60);
                int ss = (int)Global_Data.Instance.GameTimeIndex % 60;
                Elapsed_Time.text = mss.ToString().PadLeft(2, '0') + ":" + ss.ToString().PadLeft(2, '0');
            }

            // canShowBanner is a one-shot flag raised by ADManager; it is cleared before showing.
            // The callback code 0 moves the layout for a banner and 1 restores it.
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

            // While a banner shows, renderTime accumulates frame time; each time it reaches
            // RePlayTime it resets to 0 and the banner is replayed.
            if (ADManager.Instance.isShowing)
            {
                ADManager.Instance.renderTime += Time.deltaTime;
                if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
                {
                    ADManager.Instance.renderTime = 0;
                    ADManager.Instance.RePlayBanner();
                }
            }
        }

        // On Android the back key acts like the return button, unless the game is paused,
        // finished, waiting on a hint request, or the checkerboard's Black_Panel is active. With
        // the purchase popup open it does nothing.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause || sudoku_Checkerboard.isFullAndWin || autoTipsLock || sudoku_Checkerboard.Black_Panel.gameObject.activeSelf)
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
    /// Wall-clock moment the app went to the background, recorded only while the game was not
    /// paused.
    /// </summary>
    private DateTime PauseTime;
    /// <summary>
    /// Keeps the timer counting real time while the app is in the background. On pause the answer
    /// time is always saved; when the game is not paused the moment is also noted. On resume, if
    /// still not paused, the gap is added. Example: 40 s in the background adds 40 to
    /// GameTimeIndex.
    /// </summary>
    void OnApplicationPause(bool pause)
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
                Global_Data.Instance.GameTimeIndex += (float)(DateTime.Now - PauseTime).TotalSeconds;
            }
        }
    }
    /// <summary>
    /// Makes room for a banner. When ADManager.isIphoneX() is true, fixed top-anchored positions
    /// are applied and the method returns. Otherwise the whole panel moves up 110 and the title and
    /// back button drop to y = -240 in the accent color. Only for aspects between 1.8 and 2340/1080
    /// ≈ 2.17 are the board layers, action row and number pad re-anchored to the top.
    /// </summary>
    void ChangeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220f);
            ((RectTransform)sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -850);
            ((RectTransform)sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -850);
            ((RectTransform)UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -850);
            ((RectTransform)UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -1478);
            ((RectTransform)UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -1742);
            return;
        }
        transform.localPosition = new Vector3(0, 110);

        TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
        TitleName.color = Color_Table.GetColor("#5795FF");

        error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);
        Transform obj = UnityHelper.Find(transform, "Titel/return_Button");
        obj.localPosition = new Vector3(obj.localPosition.x, -240);
        obj.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");

        // Example: 1080x2160 (2.0) gets the tip-box offset and the re-anchoring; 1080x1920 (≈1.78)
        // gets only the panel shift and the title change; 1080x2400 (≈2.22) also moves the tip box
        // but keeps the anchors.
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150f);
            if ((float)Screen.height / Screen.width < 2340f / 1080f)
            {
                ((RectTransform)sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -850);
                ((RectTransform)sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -850);
                ((RectTransform)UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -850);
                ((RectTransform)UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -1478);
                ((RectTransform)UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.TopCenter, 0, -1742);
            }
        }
    }
    /// <summary>
    /// Inverse of ChangeLayout: puts back the no-banner positions, white title and back icon, using
    /// the same device and aspect tests, so the two can alternate in any order. onClose and
    /// ChangeSkin for non-default skins call it.
    /// </summary>
    void RemakeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0f);
            ((RectTransform)sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            ((RectTransform)sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            ((RectTransform)UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
            ((RectTransform)UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
            ((RectTransform)UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
            return;
        }
        transform.localPosition = Vector3.zero;

        TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
        TitleName.color = Color.white;

        Transform obj = UnityHelper.Find(transform, "Titel/return_Button");
        obj.localPosition = new Vector3(obj.localPosition.x, -120);
        obj.transform.GetChild(0).GetComponent<Image>().color = Color.white;

        error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            sudoku_Checkerboard.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0f);
            if ((float)Screen.height / Screen.width < 2340f / 1080f)
            {
                ((RectTransform)sudoku_Checkerboard.transform.GetChild(1).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                ((RectTransform)sudoku_Checkerboard.transform.GetChild(2).GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                ((RectTransform)UnityHelper.Find(sudoku_Checkerboard.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, 110);
                ((RectTransform)UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, -528);
                ((RectTransform)UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>()).SetAnchor(AnchorPresets.MiddleCenter, 0, -792);
            }
        }
    }
    /// <summary>
    /// Result from the revive flow; isPause is cleared either way so Update's checks resume. 0 ends
    /// the game as a loss with only the library id.
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        if (what == 0)
        {
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("libraryId", sudoku_Checkerboard.nowAswer.libraryId);
            if (TitleName.text == "试玩")
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false,
                (int)Global_Data.Instance.GameTimeIndex, param,
                "试玩",
                sudoku_Checkerboard.nowAswer.AnswerType);
            }
            else
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false,
                (int)Global_Data.Instance.GameTimeIndex, param,
                Global_Data.Instance.DifficultyName[sudoku_Checkerboard.nowAswer.level - 1],
                sudoku_Checkerboard.nowAswer.AnswerType);
            }
        }
        else
        {
            // Any other value revives: the error count is set to 2, one revive is spent, and both
            // counters are saved for this answer type, so the next error is checked against the
            // limit from 2.
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex--;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard.nowAswer.AnswerType);
        }


    }
    /// <summary>
    /// Routes a pressed digit to the board, as a candidate mark when candidate mode is on; ignored
    /// after a win.
    /// </summary>
    public void onTouchNumButton(int Num)
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        sudoku_Checkerboard.WriteGrid(Num, onOff_Candidate.isOn);
    }

    /// <summary>
    /// Expects at least nine entries, one per digit. An entry of 9 or more turns that digit's
    /// button off, anything lower turns it on. Example: if entry 4 is 9, button "5" is disabled.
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
    /// Acts only when a cell is selected (now_Select ≥ 0). In candidate mode each button shrinks to
    /// 0.6, and its point is shown at full strength if the selected cell already shows that
    /// candidate, or at half brightness with alpha 0.3 if not. Outside candidate mode every button
    /// returns to full scale.
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        if (sudoku_Checkerboard.now_Select >= 0)
        {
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

    }

    /// <summary>
    /// Clears the selected cell by writing 0; ignored after a win. The sound always plays, and the
    /// nudge plays only if none is running.
    /// </summary>
    public void onErasure()
    {
        if (sudoku_Checkerboard.isFullAndWin)
        {
            return;
        }
        MusicManager.instance.playEffect("clear");
        if (!ErasureAni)
        {
            ErasureAni = true;
            Erasure.transform.DOLocalMoveX(30f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                ErasureAni = false;
            });
        }
        sudoku_Checkerboard.WriteGrid(0);
    }

    /// <summary>
    /// Choice from the pause popup. 0 and -1 resume through onPause. 1 quits and deletes this
    /// answer's temporary record. 2 restarts through onGameInfo. 3 opens settings without touching
    /// pause. Whatever the choice, candidate colors are redrawn afterwards.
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
                // Hour challenges are deleted by libraryId and other types by their numeric
                // typeId; CloseConnection runs whether or not the database opened.
                if (DBManager.Instance.OpenSQLite())
                {
                    if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + sudoku_Checkerboard.nowAswer.libraryId.ToString().Replace("'", "''") + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard.nowAswer.AnswerType).ToString() });
                    }

                }
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2:
                {
                    onPause();
                    // An empty suffix makes onGameInfo reuse RecordSuffix for the title, and
                    // isContinue false wipes saved progress and resets the counters.
                    onGameInfo(sudoku_Checkerboard.nowAswer.AnswerType, "", false);
                }
                break;
            case 3:
                OpenUI("Setting_Panel");
                EventCenter.Broadcast<int>(eEventType.SETTINGPLAYING, 0);
                break;
            case -1:
                onPause();
                break;
        }

        // With isCandidateColor on, every visible candidate in cells not flagged isAnswer is first
        // reset to the normal color. Then, in every such cell, the candidate equal to the selected
        // cell's digit is highlighted. Example: the selected cell holds 5, so Candidate_Num[4]
        // turns TEXT_CCCCC wherever it is visible.
        if (Global_Data.Instance.isCandidateColor)
        {
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer)
                {
                    if (sudoku_Checkerboard.grid_Button[i].isCandidate)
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
                if (sudoku_Checkerboard.now_Select >= 0 && sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] > 0
                    && !sudoku_Checkerboard.grid_Button[i].isAnswer && sudoku_Checkerboard.grid_Button[i].isCandidate
                && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0
                 && sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color.a != 0)
                {
                    sudoku_Checkerboard.grid_Button[i].Candidate_Num[sudoku_Checkerboard.SudokuNowList[sudoku_Checkerboard.now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                }
            }
        }
        else
        {
            // With the setting off, only the reset to the normal color is done.
            for (int i = 0; i < 81; i++)
            {
                if (!sudoku_Checkerboard.grid_Button[i].isAnswer)
                {
                    if (sudoku_Checkerboard.grid_Button[i].isCandidate)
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
    }

    /// <summary>
    /// Toggles pause; ignored after a win and in war or photo-puzzle modes. Pausing covers the
    /// board and opens the popup. Resuming hides the cover and refreshes the keyboard state through
    /// AutoKeyBoard.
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

            sudoku_Checkerboard.AutoKeyBoard();
        }
    }

    /// <summary>
    /// Undo pops the last Recall_Step from the shared stack and redraws it, then rewrites the
    /// history and final state into the answer. The answer is stored in record_Answer and in the
    /// database, so a resumed game starts from the undone state. Ignored after a win.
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
            Recall_Step data = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard.Draw_Revocation_Grid(data);
            // 记录数据
            sudoku_Checkerboard.nowAswer.data = sudoku_Checkerboard.GetRecall_Data();
            sudoku_Checkerboard.nowAswer.final_data = sudoku_Checkerboard.GetFinal_Data();

            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard.nowAswer.AnswerType] = sudoku_Checkerboard.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard.nowAswer);
        }
        else
        {
            if (!ani_logic)
            {
                ani_logic = true;
                // With nothing to undo, the tip starts at the undo button, becomes fully opaque,
                // floats up 200 units and fades out over 1.5 s.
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
    }
    /// <summary>
    /// Set while a hint-related server call is in flight; it blocks onAutoTips, the Buy button and
    /// the Android back key until the callback clears it.
    /// </summary>
    bool autoTipsLock;
    /// <summary>
    /// Hint request, ignored after a win or while a request is pending. War and photo-puzzle modes
    /// go through a reward video, and in the Windows editor they skip straight to onADClose. Other
    /// modes spend a free hint when one is left or the user is VIP; otherwise they open the
    /// purchase popup.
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
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", name, 0);
                return;
            }
            ADManager.Instance.Play((succ) =>
            {
                if (succ)
                    onADClose("");
                else
                    onADFailed("");
            });

        }
        else
        {
            // Either condition allows a hint. VIP users still have haveTipsIndex decremented,
            // which the label clamps to 0. The hint is applied and saved before the server is
            // told, and the lock is held until the reply.
            if ((Global_Data.Instance.haveTipsIndex > 0) | isVip)
            {
                {
                    Global_Data.Instance.tipsIndex++;
                    Global_Data.Instance.haveTipsIndex--;
                    Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
                    sudoku_Checkerboard.onAI();
                    autoTipsLock = true;
                    Dictionary<string, object> m_data = new Dictionary<string, object>();
                    m_data.Add("isFree", 1);
                    AnswerService.useRemind(this, m_data, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            // The analytics tag depends on how the hint was obtained: "AI_vip" for
                            // VIP users, none when a reward video granted it (isMovie is then
                            // reset), and "AI_free" otherwise.
                            if (isVip)
                            {
                                TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                            }
                            else
                             if (isMovie)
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
                            Debuger.Log("获取失败" + (obj as JsonData).ToJson());
                        }
                        autoTipsLock = false;
                    });
                }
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
                // Placeholder text until the balance arrives. The lock is released first thing in
                // the callback, whatever the reply, so the popup's Buy button is blocked only
                // during the request.
                zuanshiNum.text = "你当前拥有钻石：0";

                autoTipsLock = true;
                UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(moneyObj))
                    {
                        JsonData data = (moneyObj as JsonData);
                        if (data != null)
                        {
                            if (data["money"]["userMoney"] != null)
                            {
                                zuanshiNum.text = "你当前拥有钻石：" + data["money"]["userMoney"].ToString();
                                // userMoney must be an integer string for int.Parse; on a failed
                                // status only a log line is written and zuanshiIndex keeps its
                                // previous value.
                                zuanshiIndex = int.Parse(data["money"]["userMoney"].ToString());
                            }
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
    /// Starts or resumes a normal game of the given type from Global_Data.record_Answer. It clears
    /// both war flags, resets pause and sets up skin, layout, banner and music. Then it loads the
    /// grid, the line marks and the title. isContinue true replays the saved history; false wipes
    /// progress, resets the counters and creates a new database record.
    /// </summary>
    private void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";

        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime outBannerTime;
        // Under the banner conditions, ChangeSkin runs only if the skin changed, and ChangeLayout
        // runs always. Otherwise a skin change wins and RemakeLayout runs only when the skin is
        // unchanged, because ChangeSkin for a non-default skin ends with RemakeLayout itself.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outBannerTime) && Global_Data.Instance.SkinType == 0)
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
                    var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                    {
                        jo.Call("onBanner", name, 100 + 20);
                    }
                    else
                    {
                        jo.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / Screen.width < 2260f / 1080f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd(0);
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
        // Hour challenges hide the hint button.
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

        // sudokuAnswer is read one character per cell, so it must hold 81 single digits; both line
        // marks of every cell are switched off before the info string switches some back on.
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        sudoku_Checkerboard.ContinueList.Clear();
        // sudokuInfo is ';'-separated. Segment 0 is the starting grid of 81 digits, and the last
        // segment is never read.
        string[] lineinfo = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(lineinfo.Length);
        // Each middle segment describes one cell. Its first two characters are the 1-based row and
        // column, and each following '|' field is an index into that cell's Line array. Example:
        // "35|0|1" gives row 2, column 4 (0-based), so cell 22 with Line[0] and Line[1] shown. A
        // cell joins ContinueList only once, matched by id.
        for (int k = 1; k < lineinfo.Length - 1; k++)
        {
            string[] temp2 = lineinfo[k].Split('|');
            int row = int.Parse(temp2[0][0].ToString()) - 1;
            int line = int.Parse(temp2[0][1].ToString()) - 1;
            for (int i = 1; i < temp2.Length; i++)
            {
                sudoku_Checkerboard.grid_Button_Continue[row * 9 + line].Line[int.Parse(temp2[i].ToString())].gameObject.SetActive(true);
            }
            if (sudoku_Checkerboard.ContinueList.Exists((Grid_Continue_Button a) => { return a.id == sudoku_Checkerboard.grid_Button_Continue[row * 9 + line].id; }) == false)
            {
                sudoku_Checkerboard.ContinueList.Add(sudoku_Checkerboard.grid_Button_Continue[row * 9 + line]);
            }
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(lineinfo[0][i].ToString());
        }
        // Undo history is cleared before Initialize_Checkerboard so undo cannot step into the
        // previous game.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard.Initialize_Checkerboard();

        var level = sudoku_Checkerboard.nowAswer.level;

        // Title rules. An empty suffix reuses RecordSuffix. "Random" shows the difficulty name.
        // The trial literal and hour challenges show the suffix as is. Anything else shows the
        // difficulty and the suffix padded to two digits, e.g. level 2 with "7" becomes
        // DifficultyName[1] + "：07".
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else
        {
            if (Suffix == "Random")
            {
                TitleName.text = Global_Data.Instance.DifficultyName[level - 1];
                RecordSuffix = TitleName.text;
            }
            else
            {
                if (Suffix == "试玩")
                {
                    TitleName.text = Suffix;
                    RecordSuffix = TitleName.text;
                }
                else
                if (sudoku_Checkerboard.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    TitleName.text = Suffix;
                    RecordSuffix = TitleName.text;
                }
                else
                {
                    TitleName.text = Global_Data.Instance.DifficultyName[level - 1] + "：" + Suffix.PadLeft(2, '0');
                    RecordSuffix = TitleName.text;
                }
            }

        }

        // && binds tighter than ||, so the error label is hidden when neither user_model nor
        // isErrorRestrict is set, and always for hour challenges.
        if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict || AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard.nowAswer.AnswerType)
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

        // Resume path: replays saved history and final state onto the board, then re-selects the
        // stored cell so highlights and keyboard match.
        if (isContinue == true)
        {
            sudoku_Checkerboard.Analysis_History(sudoku_Checkerboard.nowAswer.data, sudoku_Checkerboard.nowAswer.final_data, "");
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
            // A fresh game grants 2 free hints to VIP users and 1 to others, plus one revive; hour
            // challenges are stored through a separate database call.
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
    /// War-mode counterpart of onGameInfo: stores the cell id, sets isWarGame, labels the badge
    /// "AD" and always shows it with the hint button. The board is built the same way, but the
    /// title is the suffix as given, the error label stays hidden and the game starts from a clean
    /// state with no free hints, so every hint goes through a reward video.
    /// </summary>
    private void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;
        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime outBannerTime;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outBannerTime) && Global_Data.Instance.SkinType == 0)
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
                    var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                    {
                        jo.Call("onBanner", name, 100 + 20);
                    }
                    else
                    {
                        jo.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / Screen.width < 2260f / 1080f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd(0);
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

        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];

        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        sudoku_Checkerboard.ContinueList.Clear();
        string[] lineinfo = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(lineinfo.Length);
        for (int k = 1; k < lineinfo.Length - 1; k++)
        {
            string[] temp2 = lineinfo[k].Split('|');
            int row = int.Parse(temp2[0][0].ToString()) - 1;
            int line = int.Parse(temp2[0][1].ToString()) - 1;
            for (int i = 1; i < temp2.Length; i++)
            {
                sudoku_Checkerboard.grid_Button_Continue[row * 9 + line].Line[int.Parse(temp2[i].ToString())].gameObject.SetActive(true);
            }
            if (sudoku_Checkerboard.ContinueList.Exists((Grid_Continue_Button a) => { return a.id == sudoku_Checkerboard.grid_Button_Continue[row * 9 + line].id; }) == false)
            {
                sudoku_Checkerboard.ContinueList.Add(sudoku_Checkerboard.grid_Button_Continue[row * 9 + line]);
            }
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(lineinfo[0][i].ToString());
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
        // Zero free hints sends every hint through the reward-video branch of onAutoTips.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;

    }
    /// <summary>
    /// Same setup as onWarGameInfo for photo-puzzle games, except that the id goes to cellId_photo
    /// and isWarGame_Puzzle is set instead of isWarGame.
    /// </summary>
    private void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        isPause = false;

        sudoku_Checkerboard.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime outBannerTime;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out outBannerTime) && Global_Data.Instance.SkinType == 0)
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
                    var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                    {
                        jo.Call("onBanner", name, 100 + 20);
                    }
                    else
                    {
                        jo.Call("onBanner", name, 0);
                    }
                }
                else if ((float)(Screen.height - 80) / Screen.width <= 16f / 9f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)Screen.height / Screen.width < 2260f / 1080f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd(0);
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

        sudoku_Checkerboard.nowAswer = Global_Data.Instance.record_Answer[(int)type];

        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard.nowAswer.sudokuAnswer[i].ToString());
            sudoku_Checkerboard.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuInfo);
        Debuger.Log(sudoku_Checkerboard.nowAswer.sudokuAnswer);
        sudoku_Checkerboard.ContinueList.Clear();
        string[] lineinfo = sudoku_Checkerboard.nowAswer.sudokuInfo.Split(';');
        Debuger.Log(lineinfo.Length);
        for (int k = 1; k < lineinfo.Length - 1; k++)
        {
            string[] temp2 = lineinfo[k].Split('|');
            int row = int.Parse(temp2[0][0].ToString()) - 1;
            int line = int.Parse(temp2[0][1].ToString()) - 1;
            for (int i = 1; i < temp2.Length; i++)
            {
                sudoku_Checkerboard.grid_Button_Continue[row * 9 + line].Line[int.Parse(temp2[i].ToString())].gameObject.SetActive(true);
            }
            if (sudoku_Checkerboard.ContinueList.Exists((Grid_Continue_Button a) => { return a.id == sudoku_Checkerboard.grid_Button_Continue[row * 9 + line].id; }) == false)
            {
                sudoku_Checkerboard.ContinueList.Add(sudoku_Checkerboard.grid_Button_Continue[row * 9 + line]);
            }
        }
        for (int i = 0; i < 81; i++)
        {
            sudoku_Checkerboard.SudokuNumerList[i] = int.Parse(lineinfo[0][i].ToString());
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
    /// Repaints the panel for Global_Data.SkinType. Skin 0 writes the default palette and sets
    /// atlas sprites at once. Any other skin writes the alternate palette and loads sprites and
    /// prefabs from the "skin_beach" bundle in coroutines, so those parts change only when each
    /// load completes; it then removes the banner and restores the no-banner layout.
    /// </summary>
    void ChangeSkin()
    {
        if (Skin_Up.childCount > 0)
        {
            // Only child 0 of each skin holder is destroyed, which matches the single prefab
            // instance each bundle load adds.
            Destroy(Skin_Up.GetChild(0).gameObject);
        }
        if (Skin_Down.childCount > 0)
        {
            Destroy(Skin_Down.GetChild(0).gameObject);
        }
        if (Global_Data.Instance.SkinType == 0)
        {
            //titel_img
            ((Image)TitleName.transform.parent.GetComponent<Image>()).color = Color.white;
            WriteBG.gameObject.SetActive(true);
            Skin_BG.color = new Color(0, 0, 0, 0);
            Debug.Log("设置颜色值");
            // These Color_Table fields are assigned through the type, so they are static; every
            // later Color_Table lookup anywhere sees the new palette.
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
            Color_Table.CONTINUE_LINE = "#3182F6";
            Color_Table.CANDIDATE_NORMAL = "#000000";
            Color_Table.TEXT_CCCCC = "#fc7101";

            // Digits are recolored by state: given cells (isAnswer) use TEXT_ANSWER, wrong ones
            // TEXT_ERROR (not part of either palette), and the rest TEXT_CORRECT.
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
            Image close = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            close.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            close.SetNativeSize();
            for (int i = 0; i < Num_Button_Array.Length; i++)
            {
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");
            onOff_Candidate.Click(true);
            // Thin lines are the children of Sudoku_Line's parent's first child; the two children
            // of Sudoku_Line hold the thick lines.
            for (int i = 0; i < Sudoku_Line.parent.GetChild(0).childCount; i++)
            {
                ((Image)Sudoku_Line.parent.GetChild(0).GetChild(i).GetComponent<Image>()).color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                ((Image)Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>()).color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                ((Image)Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>()).color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_backout");
            UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_eraser_0");
            UnityHelper.Find(transform, "Array_Button/Button_Note").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_allpen");
            UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_tips_1");
            // Re-selecting the current cell reapplies the selection highlights in the new palette.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
        }
        else
        {
            //titel_img
            ((Image)TitleName.transform.parent.GetComponent<Image>()).color = new Color(0, 0, 0, 0);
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
            Color_Table.CONTINUE_LINE = "#A26416";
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
            // A null sprite from the bundle leaves the current image in place, and Skin_BG stays
            // transparent until its sprite arrives.
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", (Sprite sp) =>
            {
                if (sp != null)
                {
                    Skin_BG.sprite = sp;
                    Skin_BG.color = Color.white;
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", (Sprite sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", (Sprite sp) =>
            {
                if (sp != null)
                {
                    Image close = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                    close.sprite = sp;
                    close.SetNativeSize();
                }
            }));
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", (GameObject cr) =>
            {
                Instantiate(cr, Skin_Up);
            }));
            StartCoroutine(BundleManager.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", (GameObject cr) =>
            {
                Instantiate(cr, Skin_Down);
            }));
            // The "skin_btn_0" sprite is loaded twice: once for the number buttons' S1, which are
            // then re-enabled, and once for the candidate toggle's background.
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
                    onOff_Candidate.GetComponent<Image>().sprite = sp;
                    onOff_Candidate.Click(true);
                }
            }));
            for (int i = 0; i < Sudoku_Line.parent.GetChild(0).childCount; i++)
            {
                ((Image)Sudoku_Line.parent.GetChild(0).GetChild(i).GetComponent<Image>()).color = Color_Table.GetColor(Color_Table.SMALL_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(0).childCount; i++)
            {
                ((Image)Sudoku_Line.GetChild(0).GetChild(i).GetComponent<Image>()).color = Color_Table.GetColor(Color_Table.BIG_LINE);
            }
            for (int i = 0; i < Sudoku_Line.GetChild(1).childCount; i++)
            {
                ((Image)Sudoku_Line.GetChild(1).GetChild(i).GetComponent<Image>()).color = Color_Table.GetColor(Color_Table.BIG_LINE);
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
            // The highlights are refreshed before the bundle sprites arrive, since those loads
            // only change sprites.
            sudoku_Checkerboard.onTouchGridButton(sudoku_Checkerboard.now_Select);
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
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
    /// Counts a wrong entry: the error count is incremented and saved (Update compares it with the
    /// limit), a sound plays, and the server is told; the reply is only logged.
    /// </summary>
    void onErrorNum()
    {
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
                Debuger.Log("扣费失败" + (obj as JsonData).ToJson());
            }
        });
    }

    /// <summary>
    /// Reward granted; the next reward ad is preloaded and the purchase popup closed. In war and
    /// photo modes the hint is applied at once and reported as free. Elsewhere one free hint is
    /// added and saved, and isMovie tells the next hint's callback to skip the free-hint analytics
    /// event.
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
            Dictionary<string, object> m_data = new Dictionary<string, object>();
            m_data.Add("isFree", 1);
            AnswerService.useRemind(this, m_data, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard.nowAswer.level);
                }
            });
        }
        else
        {
            Global_Data.Instance.haveTipsIndex++;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard.nowAswer.AnswerType);
            isMovie = true;
            TalkingdataManager.Instance.Event("AI_movie");
            if (!jumpLock)
            {
                jumpLock = true;
                // The hint button jumps 10 units in place for 0.5 s, twice; jumpLock stops a
                // second reward from stacking another jump.
                AIButton.transform.DOJump(AIButton.transform.position, 10f, 1, 0.5f).SetLoops(2).OnComplete(() =>
                {
                    jumpLock = false;
                });
            }
        }
    }

    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// Only shows a tip and logs; no hint is granted and the popup stays as it was.
    /// </summary>
    void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }
    /// <summary>
    /// Set by onADClose and cleared by the next successful non-VIP hint, so that hint is not logged
    /// as a free one.
    /// </summary>
    public bool isMovie = false;
    void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }
}
