/*
 * Runs the 6×6 sudoku play screen. At wake-up it adds a Sudoku_Checkerboard_Six component to the
 * board object and wires the digit, note, undo, eraser, hint, pause and purchase buttons onto it.
 * Board events arrive through EventCenter listeners, which OnEnable registers and OnDisable
 * removes, and are turned into board calls. A game starts when a GAME_INFO, GAME_WAR_INFO or
 * GAME_PHOTO_INFO event arrives: those handlers pick skin, layout and banner, then
 * LoadCheckerboard parses the puzzle strings before the board initialises. Per-game counters for
 * errors, hints, elapsed time and revives live in Global_Data; Update advances them and detects a
 * win or an error-limit loss. Paid actions share one purchase dialog keyed by BUY_TYPE, with
 * autoTipsLock blocking repeat taps while a server request is pending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using Soduko.Sql;
using System.Text;
using Soduko.Service;
using Soduko.Tool;
public class SixPanel : BaseUI
{
    /// <summary>
    /// Skin this panel last applied. The start handlers compare it with Global_Data.SkinType and
    /// call ChangeSkin only when the two differ. Because it starts at 0, a first game on skin 0
    /// keeps the scene's default look without a ChangeSkin pass.
    /// </summary>
    int SkinType = 0;
    /// <summary>
    /// True while the pause popup or the revive prompt is up. While it is set, Update stops the
    /// clock and skips the error-limit check, the Android back key is ignored, and
    /// OnApplicationPause makes no background-time correction.
    /// </summary>
    public bool isPause = false;
    Text TitleName;
    Sudoku_Checkerboard_Six sudoku_Checkerboard_Six;
    Button All_Candidate;
    Text TextCandidateNum;
    OnOff_Candidate onOff_Candidate;
    /// <summary>
    /// Digit keys 1 to 6: index i holds digit i+1. Awake fills the array from the children named
    /// "1" to "6" under Number_Button.
    /// </summary>
    Input_Num_Button[] Num_Button_Array = new Input_Num_Button[6];
    Image Erasure;
    /// <summary>
    /// Set while the eraser wobble tween runs, so repeated taps still erase but do not stack tweens
    /// on the icon.
    /// </summary>
    bool ErasureAni = false;
    public Text Elapsed_Time;
    public Text Revocation_Tips;
    /// <summary>
    /// Set while the "nothing to undo" tip is floating up and fading; it blocks a second copy until
    /// the fade's OnComplete clears it.
    /// </summary>
    bool ani_logic = false;
    public Text error_Text;
    public int tipsIndex = 0;
    public int haveTipsIndex = 0;
    Button AIButton;
    bool jumpLock = false;
    Text TextTipsNum;
    public Transform BG;
    public Text zuanshiNum;
    /// <summary>
    /// Balance parsed from the last successful money lookup; the Buy handler compares it with the
    /// price. If a lookup fails it keeps its previous value, which is 0 until one succeeds.
    /// </summary>
    int zuanshiIndex = 0;
    public Button Moive,Buy;
    /// <summary>
    /// Chooses what the shared purchase dialog and a finished reward video grant: 0 is a hint, 1 is
    /// the Note one-key action. It is set just before the dialog opens or the video starts, and
    /// onADClose and Buy branch on it.
    /// </summary>
    public int BUY_TYPE = 0;
    public GameObject vip;
    public Button oneKeyWin;
    /// <summary>
    /// Last title shown. onGameInfo reuses it when called with an empty suffix, which is how the
    /// restart choice in onPausePage keeps the same heading.
    /// </summary>
    string RecordSuffix = "";
    /// <summary>
    /// Cell id received with a war game start. It is echoed back as "cellId" in the WIN_LOSE
    /// payload; the puzzle mode keeps its own id in cellId_photo.
    /// </summary>
    string cellId = "";
    string cellId_photo = "";
    /// <summary>
    /// Plain background object, shown only on the default skin (SkinType 0) and hidden by every
    /// other skin in ChangeSkin.
    /// </summary>
    GameObject WriteBG;
    /// <summary>
    /// Resolves every child object the panel needs by path and attaches listeners once. No puzzle
    /// is set up here; that waits for a start event after OnEnable.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal; //普通模式
        currentUIType.lucenyType = UIFormLucenyType.Lucency;//此属性只在mode为Normal下有效

        //-----------------------------------------初始化按钮-------------------------------------
        for (int i = 0; i < 6; i++)
        {
            // Each key gets an Input_Num_Button added here; its Num is the digit the key sends,
            // from 1 for child "1" up to 6.
            Num_Button_Array[i] = UnityHelper.Find(gameObject.transform, "Number_Button/"+ (i+1)).gameObject.AddComponent<Input_Num_Button>();
            Num_Button_Array[i].Num = i+1;
        }
        //-----------------------------------------初始化按钮-------------------------------------
        All_Candidate = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Note").GetComponent<Button>();
        // Note button. It does nothing after a win or while another paid request is pending. If
        // free one-key uses remain it spends one; otherwise it opens the purchase dialog in mode
        // 1.
        All_Candidate.onClick.AddListener(() => {
            if (sudoku_Checkerboard_Six.isFullAndWin || autoTipsLock) { return; }
            TalkingdataManager.Instance.Event("Note_touch");
            MusicManager.instance.playEffect("ai");
            if (Global_Data.Instance.haveOneKey > 0)
            {
                autoTipsLock = true;
                Dictionary<string, object> form = new Dictionary<string, object>();
                form.Add("type", "cd");
                form.Add("isFree", 1);
                // The counter is decremented and OneKey applied only when the server answers
                // "success". autoTipsLock stays set until the reply, so further taps on Note, hint
                // or Buy are ignored meanwhile.
                AnswerService.setToolsDaily(this, form, (obj) =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        TalkingdataManager.Instance.Event("Note_buy");
                        Debuger.Log("扣费成功");
                        Global_Data.Instance.haveOneKey--;
                        sudoku_Checkerboard_Six.OneKey();
                    }
                    else
                    {
                        Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                    }
                });
                return;
            }
            // No free uses are left, so the purchase dialog opens in mode 1 with the one-key price
            // written into the dialog's price label. The balance label is reset to 0 and the lock
            // is held while the balance is fetched, so Buy cannot act on an old balance.
            BUY_TYPE = 1;
            BG.gameObject.SetActive(true);
            // Dialog child 2 is always hidden in this mode; the hint path in onAutoTips shows it
            // on some platforms.
            BG.GetChild(2).gameObject.SetActive(false);
            UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_ONE_KEY.ToString();
            zuanshiNum.text = "你当前拥有钻石：0";
            autoTipsLock = true;
            UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
            {
                autoTipsLock = false;
                if ("success" == CommonUtil.getStatus(moneyObj))
                {
                    JsonData moneyData = (JsonData)moneyObj;
                    // Only a present money.userMoney value updates the label and zuanshiIndex, and
                    // int.Parse expects it to be a plain integer string. On failure only a log
                    // line is written and the label keeps showing 0.
                    if (moneyData != null && moneyData["money"]["userMoney"] != null)
                    {
                        zuanshiNum.text = "你当前拥有钻石：" + moneyData["money"]["userMoney"];
                        zuanshiIndex = int.Parse(moneyData["money"]["userMoney"].ToString());
                    }
                }
                else
                {
                    Debuger.Log("获取宝石数失败");
                }
            });
        });
        TextCandidateNum = All_Candidate.transform.GetChild(1).GetComponent<Text>();
        // The pen key is child "10" of Number_Button. Tapping it flips between entering answers
        // and entering notes, pushes the new mode to each digit key's dot, and then refreshes the
        // dots for the selected cell.
        onOff_Candidate = UnityHelper.Find(gameObject.transform, "Number_Button/" + 10).gameObject.AddComponent<OnOff_Candidate>();
        onOff_Candidate.GetComponent<Button>().onClick.AddListener(()=>
        {
            onOff_Candidate.Click(false);
            for (int i = 0; i < 6; i++)
            {
                Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
            }
            onUpdateNumButtonPoint();
        });
        //-----------------------------------------初始化文本-------------------------------------
        Elapsed_Time = UnityHelper.Find(gameObject.transform, "Pause_Btn/Game_Time").GetComponent<Text>();
        Revocation_Tips = UnityHelper.Find(gameObject.transform, "Revocation_Tips").GetComponent<Text>();
        //-----------------------------------------初始化数独盘-------------------------------------
        sudoku_Checkerboard_Six = UnityHelper.Find(gameObject.transform, "Sudoku_Checkerboard_Six").gameObject.AddComponent<Sudoku_Checkerboard_Six>();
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

        // Second child of the eraser button; only this icon is moved by the eraser tween in
        // onErasure.
        Erasure = UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(1).GetComponent<Image>();

        AIButton = UnityHelper.Find(transform, "Array_Button/Button_Hint").GetComponent<Button>();
        AIButton.onClick.AddListener(onAutoTips);
        TextTipsNum = UnityHelper.Find(transform, "Array_Button/Button_Hint/Normal_icon/Num").GetComponent<Text>();
        // Badge on the hint button. Normal games show it only for VIP users and label it "VIP";
        // war and puzzle games always show it, labelled "AD".
        vip = UnityHelper.Find(transform, "Array_Button/Button_Hint/vip").gameObject;


        RigisterBtnOnClick("Pause_Btn", (go) =>
        {
            onPause();
        });


        // Root of the purchase dialog. Child 0 is a close button that just hides the dialog, and
        // child 2 is shown or hidden by whichever path opens the dialog.
        BG = UnityHelper.Find(transform, "BG");

        BG.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });

        zuanshiNum = UnityHelper.Find(transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        Moive = UnityHelper.Find(transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // Reward-video button inside the purchase dialog. What a finished video grants depends on
        // BUY_TYPE at the moment onADClose runs.
        Moive.onClick.AddListener(()=> {


            // When isShanhu is set and the player is not on iPhone, the video is started through
            // the Android activity's onAD method, passing this object's name. Otherwise ADManager
            // plays it and its callback routes to onADClose on success or onADFailed on failure.
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                context.Call("onAD", name, 0);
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
        // Buy with the fetched balance. The prices come from Global_Data: CONSUME_TYPE_REMIND for
        // a hint and CONSUME_ONE_KEY for the one-key action.
        Buy.onClick.AddListener(()=> {


            // The lock is shared with the Note button, the hint button and the balance fetch, so
            // Buy does nothing until a pending request has answered.
            if (autoTipsLock){ return; }
            autoTipsLock = true;

            if (BUY_TYPE == 0)
            {

                // Balance too low: release the lock, then either show a short tip when isNoPay is
                // set, or close the dialog, open NoMoneyUI and broadcast NOMONEY_OR_NOVIP with 0.
                if (zuanshiIndex < Global_Data.Instance.CONSUME_TYPE_REMIND)
                {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowTips("钻石不足", 0f, 0f, 0f, true);
                        return;
                    }
                    

                    BG.gameObject.SetActive(false);
                    UIFrameWork.UIManager.instance.ShowUI("NoMoneyUI", null);
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    return;
                }
                // The hint is counted in tipsIndex and applied through onAI before the charge
                // returns. useRemind with isFree 0 only logs the outcome, and its callback
                // releases the lock.
                BG.gameObject.SetActive(false);
                //判断自身提示数量
                Global_Data.Instance.tipsIndex++;
                TalkingdataManager.Instance.Event("AI_buy_"+ sudoku_Checkerboard_Six.nowAswer.AnswerType + "_level_"+ sudoku_Checkerboard_Six.nowAswer.level);
                sudoku_Checkerboard_Six.onAI();
                Dictionary<string, object> form = new Dictionary<string, object>();
                form.Add("isFree", 0);
                AnswerService.useRemind(this, form, (obj) =>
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
            }
            else if (BUY_TYPE == 1)
            {

                // Same balance check as the hint branch, but against the one-key price.
                if (zuanshiIndex < Global_Data.Instance.CONSUME_ONE_KEY)
                {
                    autoTipsLock = false;
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowTips("钻石不足", 0f, 0f, 0f, true);
                        return;
                    }


                    BG.gameObject.SetActive(false);
                    UIFrameWork.UIManager.instance.ShowUI("NoMoneyUI", null);
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    return;
                }
                Dictionary<string, object> form = new Dictionary<string, object>();
                form.Add("type", "cd");
                form.Add("isFree", 0);
                // Unlike the hint, the one-key action runs only after the charge succeeds. On
                // failure the dialog stays open and only a log line is written.
                AnswerService.setToolsDaily(this, form, (obj) =>
                {
                    autoTipsLock = false;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        BG.gameObject.SetActive(false);
                        sudoku_Checkerboard_Six.OneKey();
                    }
                    else
                    {
                        Debuger.Log("扣费失败" + ((JsonData)obj).ToJson());
                    }
                });
            }
           


        });
        // Sets the price label to the hint price at wake-up. The Note path writes the one-key
        // price into the same label each time it opens the dialog.
        UnityHelper.Find(transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_REMIND.ToString();

        // Debug-style instant win button, visible only when Global_Data.canLogic is set (see
        // OnEnable). It reports a win at once with the current counters, without checking the
        // board.
        oneKeyWin = UnityHelper.Find(gameObject.transform, "oneKeyWin").GetComponent<Button>();
        oneKeyWin.onClick.AddListener(() => {
            // War win payload: cell id, whole seconds, and "0" as replay data. It opens
            // WarGameResultsPanel and then broadcasts WIN_LOSE with a difficulty name taken from
            // the 1-based level.
            if (Global_Data.Instance.isWarGame)
            {

                MusicManager.instance.stopBG();
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("cellId", cellId);
                dic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dic.Add("replayInfo", "0");
                UIManager.instance.ShowUI("WarGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
                
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {

                MusicManager.instance.stopBG();
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("cellId", cellId_photo);
                dic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dic.Add("replayInfo", "0");
                UIManager.instance.ShowUI("PuzzleGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);

            }
            else
            {
                // Normal win payload: library id, error count as checkNum, hints used as
                // remindNum, whole seconds, and the board's recorded move data as replayInfo. Hour
                // challenges add status 1 and return to HourChallenge_Panel.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("libraryId", sudoku_Checkerboard_Six.nowAswer.libraryId);
                dic.Add("checkNum", Global_Data.Instance.errorIndex);
                dic.Add("remindNum", Global_Data.Instance.tipsIndex);
                dic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dic.Add("replayInfo", sudoku_Checkerboard_Six.nowAswer.data);
                if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    dic.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                // When the title reads "试玩", that same text is sent as the difficulty name instead
                // of an entry looked up from the level.
                if (TitleName.text == "试玩")
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, "试玩", sudoku_Checkerboard_Six.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
                }
                
            }
            // The banner is hidden natively through the activity's hideBanner when isShanhuBanner
            // is set on Android; otherwise ADManager disposes its own banner. The same pair
            // appears wherever the panel leaves the board.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                context.Call("hideBanner");
            } else
            {
                ADManager.Instance.DisposeBanner();
            }


        });
        WriteBG = UnityHelper.Find(transform, "WriteBG").gameObject;

        // These skin targets are declared in the skin region below. They must be found here,
        // before any start event can call ChangeSkin.
        Skin_BG = UnityHelper.Find(transform, "Skin_BG").GetComponent<Image>();
        Skin_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Six/Skin_Up");
        Skin_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Six/Skin_Down");
        Sudoku_Line = UnityHelper.Find(transform, "Sudoku_Checkerboard_Six/Sudoku_Checkerboard_Down/Sudoku_Line");
    }
    /// <summary>
    /// Reward video finished. It preloads the next video, closes the dialog, and grants what
    /// BUY_TYPE selects. The transactionId argument is not read.
    /// </summary>
    private void onADClose(string transactionId)
    {


        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        BG.gameObject.SetActive(false);

        if (BUY_TYPE == 0)
        {

            // In war and puzzle games the hint is applied immediately, and a free useRemind is
            // sent only for the analytics event; nothing is stored in haveTipsIndex.
            if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            {
                sudoku_Checkerboard_Six.onAI();
                Dictionary<string, object> form1 = new Dictionary<string, object>();
                form1.Add("isFree", 1);
                AnswerService.useRemind(this, form1, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard_Six.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Six.nowAswer.level);
                    }
                });
                return;
            }
            // In normal games the video adds one stored hint, and the player must still tap the
            // hint button to use it. isMovie marks that this hint came from a video, so onAutoTips
            // logs no "free" event for it.
            Global_Data.Instance.haveTipsIndex++;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Six.nowAswer.AnswerType);
            isMovie = true;
            TalkingdataManager.Instance.Event("AI_movie");
            if (!jumpLock)
            {
                jumpLock = true;
                // DOJump to its own position with height 10, one jump over 0.5 s, looped twice,
                // bounces the hint button for about 1 s. jumpLock stops a second video from
                // stacking another bounce.
                AIButton.transform.DOJump(AIButton.transform.position, 10, 1, 0.5f, false).SetLoops(2).OnComplete(() => { jumpLock = false; });
            }
           
        }
        else if (BUY_TYPE == 1)
        {
            TalkingdataManager.Instance.Event("Note_movie");
            // The one-key action is granted straight from the video, with no server charge call.
            sudoku_Checkerboard_Six.OneKey();
        }
    
    }
    private void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");

    }
    /// <summary>
    /// On failure only a tip is shown; nothing is granted and BUY_TYPE and the dialog state are
    /// left as they were.
    /// </summary>
    private void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");

        UIManager.instance.ShowTips("收到Failed回调", 0f, 0f, 0f, true);

    }
    private void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }
    /// <summary>
    /// Listeners are added each time the panel is shown and removed in OnDisable. The two lists
    /// must stay in matching pairs, or a hidden panel would keep receiving board events.
    /// </summary>
    private void OnEnable()
    {

        Debuger.Log("答题层加载监听");
        EventCenter.AddListener<int>(eEventType.NUM_BUTTON, onTouchNumButton);
        EventCenter.AddListener<int[]>(eEventType.UPDATE_KEYBOARD, onUpdateNumButton);
        EventCenter.AddListener(eEventType.UPDATE_KEYBOARD_POINT, onUpdateNumButtonPoint);
        EventCenter.AddListener<AnswerType, string ,bool>(eEventType.GAME_INFO, onGameInfo);
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_WAR_INFO, onWarGameInfo);
        EventCenter.AddListener<AnswerType, string, string, bool>(eEventType.GAME_PHOTO_INFO, onPhotoGameInfo);
        EventCenter.AddListener(eEventType.ERROR_NUM, onErrorNum);
        EventCenter.AddListener<int>(eEventType.PAUSE_LOGIC, onPausePage);
        EventCenter.AddListener(eEventType.PAY_BACK_ANSERT, onAutoTips);
        EventCenter.AddListener<int>(eEventType.MOVIE, onMoive);
        // Each showing starts in answer-entry mode: isOn is forced false, the pen sprite is reset,
        // and every digit key's dot follows that state.
        onOff_Candidate.isOn = false;
        onOff_Candidate.Click(true);
        onOff_Candidate.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        for (int i = 0; i < 6; i++)
        {
            Num_Button_Array[i].SetPoint(onOff_Candidate.isOn);
        }
        ADManager.Instance.LoadAD();
        // The instant-win button follows Global_Data.canLogic every time the panel is enabled.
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
    /// Mirrors OnEnable exactly; the delegate and the generic arguments must match for
    /// RemoveListener to find each entry.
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
    //-----------------------------------------------------------------回调消息-------------------------------------------------------------

    /// <summary>
    /// 点击数字按钮
    /// </summary>
    /// <param name="Num"></param>
    public void onTouchNumButton(int Num)
    {
        // After a win input is ignored. Otherwise the digit goes to the selected cell as a note
        // when the pen mode is on, and as an answer when it is off.
        if (sudoku_Checkerboard_Six.isFullAndWin) { return; }
        sudoku_Checkerboard_Six.WriteGrid(Num, onOff_Candidate.isOn);
    }
    /// <summary>
    /// Shared busy flag for every action that waits on a server or balance reply (Note, hint, Buy).
    /// The Android back key is also ignored while it is set.
    /// </summary>
    bool autoTipsLock = false;

    /// <summary>
    /// Shows, on each digit key, whether the selected cell already holds that digit as a note. It
    /// does nothing when now_Select is negative, meaning no cell is selected.
    /// </summary>
    public void onUpdateNumButtonPoint()
    {
        //如果当前无选中子则不刷新
        if (sudoku_Checkerboard_Six.now_Select < 0) return;

        if (onOff_Candidate.isOn)
        {
            for (int i = 0; i < 6; i++)
            {
                // CandidateShow is indexed like the keys: entry i is digit i+1 of the selected
                // cell.
                if (sudoku_Checkerboard_Six.grid_Button[sudoku_Checkerboard_Six.now_Select].CandidateShow[i])
                {
                    Num_Button_Array[i].isHave = true;
                }
                else
                {
                    Num_Button_Array[i].isHave = false;
                }

                if (Num_Button_Array[i].isHave)
                {
                    // A digit that is present keeps the full dot colour. An absent one is
                    // multiplied by (0.5, 0.5, 0.5, 0.3), so a dot colour of (1, 1, 1, 1) becomes
                    // (0.5, 0.5, 0.5, 0.3).
                    Num_Button_Array[i].point.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(1, 1, 1, 1);
                }
                else
                {
                    Num_Button_Array[i].point.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.INPUT_BUTTON_POINT) * new Color(0.5f, 0.5f, 0.5f, 0.3f);
                }

                // In note mode every key shrinks to 0.6 scale; leaving note mode restores scale 1.
                Num_Button_Array[i].Self.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                Num_Button_Array[i].Self.transform.localScale = Vector3.one;
            }
        }
    }
    /// <summary>
    /// 刷新数字盘,1 有数字，0 无数字
    /// </summary>
    /// <param name="Array"></param>
    public void onUpdateNumButton(int[] Array)
    {
        // Each entry of Array controls the key at the same index. A value of 6 or more disables
        // that key and anything lower enables it; for example, Array[2] = 6 turns off key "3". The
        // array must hold at least six entries.
        for (int i = 0; i < 6; i++)
        {
            if (Array[i] >= 6)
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
    /// 橡皮擦
    /// </summary>
    public void onErasure()
    {
        // Ignored after a win. The sound plays and the selected cell is cleared on every tap, but
        // the icon wobble only starts when no wobble is running.
        if (sudoku_Checkerboard_Six.isFullAndWin) { return; }
        MusicManager.instance.playEffect("clear");
        if (!ErasureAni)
        {
            ErasureAni = true;
            // The icon moves to local x 30 in 0.2 s and yoyos back over a second loop, so it
            // returns to its start after about 0.4 s and then releases the guard.
            Erasure.transform.DOLocalMoveX(30, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                ErasureAni = false;
            });
        }
        // Writing 0 with note mode off is how the board clears the selected cell.
        sudoku_Checkerboard_Six.WriteGrid(0, false);
    }
    /// <summary>
    /// 撤销上一步操作
    /// </summary>
    public void onRevocation()
    {

        // Undo takes one Recall_Step from the shared stack, which LoadCheckerboard empties at each
        // new puzzle. After redrawing, the board's move data and final grid are rebuilt and saved
        // under the puzzle's AnswerType slot, so a resumed game starts from the undone state.
        if (sudoku_Checkerboard_Six.isFullAndWin) { return; }
        MusicManager.instance.playEffect("back");
        if (Global_Data.Instance.Recall_Date_Step.Count > 0)
        {
            Recall_Step rs = Global_Data.Instance.Recall_Date_Step.Pop();
            sudoku_Checkerboard_Six.Draw_Revocation_Grid(rs);
            sudoku_Checkerboard_Six.nowAswer.data = sudoku_Checkerboard_Six.GetRecall_Data();
            sudoku_Checkerboard_Six.nowAswer.final_data = sudoku_Checkerboard_Six.GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)sudoku_Checkerboard_Six.nowAswer.AnswerType] = sudoku_Checkerboard_Six.nowAswer;
            Global_Data.Instance.SaveAnswerDB(sudoku_Checkerboard_Six.nowAswer);
        }
        else
        {
            // The stack is empty: float the tip up 200 units from the undo button while fading it
            // out over 1.5 s. Alpha is reset to 1 first because the previous fade left it at 0.
            if (!ani_logic)
            {
                ani_logic = true;
                Revocation_Tips.transform.position = UnityHelper.Find(gameObject.transform, "Array_Button/Button_Revocation").position;
                Color color = Revocation_Tips.color;
                color.a = 1;
                Revocation_Tips.color = color;
                Revocation_Tips.transform.DOBlendableMoveBy(new Vector3(0, 200, 0), 1.5f);
                Revocation_Tips.DOFade(0, 1.5f).OnComplete(() => { ani_logic = false; });
            }

        }
    }
    /// <summary>
    /// Set when a stored hint was earned by a video. onAutoTips clears it on the next successful
    /// free hint instead of logging a "free" analytics event.
    /// </summary>
    public bool isMovie = false;
    /// <summary>
    /// 自动提示
    /// </summary>
    public void onAutoTips()
    {

        // Hint button. It does nothing after a win or while a request is pending. War and puzzle
        // games always go through a reward video; normal games spend a stored hint or VIP status,
        // and otherwise open the purchase dialog.
        if (sudoku_Checkerboard_Six.isFullAndWin || autoTipsLock) { return; }
        TalkingdataManager.Instance.Event("AI_touch_" + sudoku_Checkerboard_Six.nowAswer.AnswerType +"_level_"+ sudoku_Checkerboard_Six.nowAswer.level);
        MusicManager.instance.playEffect("ai");


        // VIP status is read once here, so the server callback below logs against the same status
        // that decided the branch.
        bool isVip = Global_Data.Instance.getUserisVIP();

        if (Global_Data.Instance.isWarGame ||Global_Data.Instance.isWarGame_Puzzle)
        {
            BUY_TYPE = 0;

            // In the Windows editor no video is played, and the reward path runs at once as if a
            // video had finished.
            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }

            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                context.Call("onAD", name, 0);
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
                
            // War and puzzle games never fall through to the stored-hint or purchase logic below.
            return;
        }
        // VIP users get a hint even with no stored hints. haveTipsIndex can then go below 0, which
        // is why Update shows any value at or below 0 as "0".
        if (Global_Data.Instance.haveTipsIndex > 0|| isVip)
        {
            //判断自身提示数量
            Global_Data.Instance.tipsIndex++;
            // tipsIndex counts hints used in this game and is reported as remindNum on a win;
            // haveTipsIndex counts hints still available.
            Global_Data.Instance.haveTipsIndex--;
            Global_Data.Instance.SaveTipsIndex(sudoku_Checkerboard_Six.nowAswer.AnswerType);
            sudoku_Checkerboard_Six.onAI();
            autoTipsLock = true;
            Dictionary<string, object> form = new Dictionary<string, object>();
            form.Add("isFree",1);
            AnswerService.useRemind(this, form, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    // Only one event is logged: VIP first, then a video-earned hint (which just
                    // clears isMovie, since AI_movie was logged when the video closed), then a
                    // plain free hint.
                    if (isVip)
                    {
                        TalkingdataManager.Instance.Event("AI_vip_" + sudoku_Checkerboard_Six.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Six.nowAswer.level);
                    }else if (isMovie)
                    {
                        isMovie = false;
                    }else
                    {
                        TalkingdataManager.Instance.Event("AI_free_" + sudoku_Checkerboard_Six.nowAswer.AnswerType + "_level_" + sudoku_Checkerboard_Six.nowAswer.level);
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



            // No hints and no VIP: open the purchase dialog for a hint. The balance is fetched
            // under the lock exactly as in the Note path.
            BUY_TYPE = 0;

            BG.gameObject.SetActive(true);
            // Dialog child 2 is shown when PlatformAD_Index is 6 or the player is on iPhone, and
            // hidden otherwise.
            if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BG.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                BG.GetChild(2).gameObject.SetActive(false);
            }
            zuanshiNum.text = "你当前拥有钻石：0";
            autoTipsLock = true;
            UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
            {
                autoTipsLock = false;
                if ("success" == CommonUtil.getStatus(moneyObj))
                {
                    JsonData moneyData = (JsonData)moneyObj;
                    if (moneyData != null && moneyData["money"]["userMoney"] != null)
                    {
                        zuanshiNum.text = "你当前拥有钻石：" + moneyData["money"]["userMoney"];
                        zuanshiIndex = int.Parse(moneyData["money"]["userMoney"].ToString());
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
    /// 开始或继续普通答题
    /// </summary>
    private void onGameInfo(AnswerType type, string Suffix, bool isContinue)
    {
        // Starts or resumes a normal game. It clears both challenge flags, restores the Note
        // button and "VIP" label, and unpauses. Then it decides skin and banner, loads the puzzle,
        // sets the title, and either restores saved progress or resets the counters.
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = false;
        vip.transform.GetChild(0).GetComponent<Text>().text = "VIP";
        All_Candidate.gameObject.SetActive(true);
        isPause = false;
        sudoku_Checkerboard_Six.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime bannerTime;
        // A banner is placed only for non-VIP users whose banner-free period has not begun
        // (haveOutBannerTime false), and only on skin 0. Other skins go through ChangeSkin, which
        // hides the banner and restores the layout itself.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out bannerTime))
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
                    AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // The offset depends on the aspect ratio with 80 pixels removed from the
                    // height. At 1080×1920, 1840/1080 ≈ 1.70 ≤ 16/9 gives offset 40 (120 on the
                    // native path). At 1080×2160, 2080/1080 ≈ 1.93 and 2160/1080 = 2.0 < 2260/1080
                    // gives 60. At 1080×2340 the offset is 0.
                    if (((float)(Screen.height - 80) / (float)Screen.width) <= 16.0f / 9.0f)
                    {
                        context.Call("onBanner", name, 120);
                    }
                    else
                    {
                        context.Call("onBanner", name, 0);
                    }
                }
                else
                {
                    if (((float)(Screen.height - 80) / (float)Screen.width) <= 16.0f / 9.0f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if (((float)Screen.height / (float)Screen.width) < 2260.0f / 1080.0f)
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
        // The hint button is hidden in hour challenges.
        if (type == AnswerType.HOUR_CHALLENGE)
        {
            AIButton.gameObject.SetActive(false);
        }
        else
        {
            AIButton.gameObject.SetActive(true);
        }

        // The puzzle must be loaded first: the level and AnswerType read below come from the
        // nowAswer it assigns.
        LoadCheckerboard(type);

        int level = sudoku_Checkerboard_Six.nowAswer.level;
        // The title depends on the suffix. An empty suffix reuses the last title (used by
        // restart). "Random" shows the difficulty name for the 1-based level. Hour challenges show
        // the suffix as is. Any other suffix is a number after the difficulty name.
        if (string.IsNullOrEmpty(Suffix))
        {
            TitleName.text = RecordSuffix;
        }
        else if (Suffix == "Random")
        {
            TitleName.text = Global_Data.Instance.DifficultyName[level - 1];
            RecordSuffix = TitleName.text;
        }
        else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
        {
            TitleName.text = Suffix;
            RecordSuffix = TitleName.text;
        }
        else
        {
            if (type == AnswerType.BlUESKY_SIX || type == AnswerType.BlUESKY_NINE)
            {
                // The number is padded to two digits, so suffix "7" at level 2 becomes the second
                // difficulty name followed by "：07". BlueSky types use their own name table.
                TitleName.text = Global_Data.Instance.BlueSky_DifficultyName[level - 1] + "：" + Suffix.PadLeft(2, '0');
            }
            else
            {
                TitleName.text = Global_Data.Instance.DifficultyName[level - 1] + "：" + Suffix.PadLeft(2, '0');
            }
            RecordSuffix = TitleName.text;
        }
        // The error counter is hidden in hour challenges, and also when neither user_model nor
        // isErrorRestrict is set.
        if ((!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict) || AnswerType.HOUR_CHALLENGE == sudoku_Checkerboard_Six.nowAswer.AnswerType)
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
        // Resume: rebuild the board from the saved move data and final grid, then reselect the
        // stored cell. Returning here keeps the saved errors, time and hint counts untouched.
        if (isContinue)
        {
            sudoku_Checkerboard_Six.Analysis_History(sudoku_Checkerboard_Six.nowAswer.data, sudoku_Checkerboard_Six.nowAswer.final_data, "");
            sudoku_Checkerboard_Six.onTouchGridButton(sudoku_Checkerboard_Six.now_Select);
            return;
        }
        // New game: clear the stored progress for this type, then zero the errors, time and hints
        // used. Two stored hints are granted for VIP users or CILIFANG_SIX and one otherwise, with
        // one revive available.
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard_Six.nowAswer.data = "";
        sudoku_Checkerboard_Six.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        if (Global_Data.Instance.getUserisVIP() || sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.CILIFANG_SIX)
        {
            Global_Data.Instance.haveTipsIndex = 2;
        }
        else
        {
            Global_Data.Instance.haveTipsIndex = 1;
        }
        Global_Data.Instance.resurgenceIndex = 1;
        // Hour challenges create their saved record through the library variant; every other type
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

    /// <summary>
    /// 开始对战答题
    /// </summary>
    private void onWarGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        // The war and photo start events carry a cell id that is echoed back on a win. Each sets
        // its own flag and clears the other before the shared setup runs.
        cellId = c_Id;
        Global_Data.Instance.isWarGame = true;
        Global_Data.Instance.isWarGame_Puzzle = false;
        StartChallengeGame(type, Suffix);
    }

    /// <summary>
    /// 开始拼图答题
    /// </summary>
    private void onPhotoGameInfo(AnswerType type, string Suffix, string c_Id, bool isContinue)
    {
        cellId_photo = c_Id;
        Global_Data.Instance.isWarGame = false;
        Global_Data.Instance.isWarGame_Puzzle = true;
        StartChallengeGame(type, Suffix);
    }

    /// <summary>
    /// 对战与拼图模式的公共初始化
    /// </summary>
    private void StartChallengeGame(AnswerType type, string Suffix)
    {
        // Shared setup for war and puzzle games: the hint badge reads "AD", the Note button is
        // hidden, and pause is refused later by onPause. It always starts a fresh board; nothing
        // is restored from saved data and no database record is created.
        vip.transform.GetChild(0).GetComponent<Text>().text = "AD";
        All_Candidate.gameObject.SetActive(false);
        isPause = false;
        sudoku_Checkerboard_Six.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
        DateTime bannerTime;
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out bannerTime))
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
                    AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    if (((float)(Screen.height - 80) / (float)Screen.width) <= 16.0f / 9.0f)
                    {
                        context.Call("onBanner", name, 120);
                    }
                    else
                    {
                        context.Call("onBanner", name, 0);
                    }
                }
                else
                {
                    if (((float)(Screen.height - 80) / (float)Screen.width) <= 16.0f / 9.0f)
                    {
                        ADManager.Instance.LoadExpressBannerAd(40);
                    }
                    else if (((float)Screen.height / (float)Screen.width) < 2260.0f / 1080.0f)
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
        // The hint button and its badge are always visible here, even for hour-challenge data.
        AIButton.gameObject.SetActive(true);
        vip.SetActive(true);

        LoadCheckerboard(type);

        TitleName.text = Suffix;
        RecordSuffix = TitleName.text;
        error_Text.gameObject.SetActive(false);
        Global_Data.Instance.record_Answer[(int)type].data = "";
        Global_Data.Instance.record_Answer[(int)type].final_data = "";
        sudoku_Checkerboard_Six.nowAswer.data = "";
        sudoku_Checkerboard_Six.nowAswer.final_data = "";
        Global_Data.Instance.errorIndex = 0;
        Global_Data.Instance.GameTimeIndex = 0f;
        Global_Data.Instance.ex_GameTimeIndex = 0;
        Global_Data.Instance.tipsIndex = 0;
        // No stored hints in challenge modes; every hint comes from a reward video through
        // onAutoTips.
        Global_Data.Instance.haveTipsIndex = 0;
        Global_Data.Instance.resurgenceIndex = 1;
    }

    /// <summary>
    /// 读取题目并初始化数独盘
    /// </summary>
    private void LoadCheckerboard(AnswerType type)
    {
        // Points the board at the stored record for this type and fills its number lists. Then it
        // clears the undo stack and initialises the board; the lists must be filled before
        // Initialize_Checkerboard runs.
        sudoku_Checkerboard_Six.nowAswer = Global_Data.Instance.record_Answer[(int)type];
        sudoku_Checkerboard_Six.XLine.SetActive(false);
        // Decorations from the previous puzzle are hidden in all 36 cells, and the solution is
        // read as one digit per character of sudokuAnswer.
        for (int i = 0; i < 36; i++)
        {
            sudoku_Checkerboard_Six.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Six.nowAswer.sudokuAnswer[i].ToString());
            for (int j = 0; j < 4; j++)
            {
                sudoku_Checkerboard_Six.grid_Button_kill[i].Line[j].gameObject.SetActive(false);
                sudoku_Checkerboard_Six.grid_Button_Greaterthan[i].Greaterthan[j].gameObject.SetActive(false);
            }
            sudoku_Checkerboard_Six.grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            sudoku_Checkerboard_Six.grid_Button_Continue[i].Line[0].SetActive(false);
            sudoku_Checkerboard_Six.grid_Button_Continue[i].Line[1].SetActive(false);
        }
        // great_color returns to 1 for every type; only the parity type lowers it to 0.75 below.
        sudoku_Checkerboard_Six.great_color = 1f;
        // Killer data is sudokuInfo split on ';'. Group 0 holds 36 given digits. The groups
        // between the first and the last each describe one cage; the last group is skipped by the
        // loop bound.
        if (type == AnswerType.SPECIAL_SIX_KILLER)
        {
            string[] groups = sudoku_Checkerboard_Six.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(groups.Length);
            for (int i = 1; i < groups.Length - 1; i++)
            {
                string[] cells = groups[i].Split('|');
                List<int> cage = new List<int>();
                for (int j = 0; j < cells.Length - 1; j++)
                {
                    // Cage entries are two-digit "xy" pairs, 0-based, mapped to y*6+x, and the
                    // final '|' entry is the number passed to Contour. For example "01|11|7" gives
                    // cells 6 and 7 with 7.
                    int x = int.Parse(cells[j][0].ToString());
                    int y = int.Parse(cells[j][1].ToString());
                    cage.Add(y * 6 + x);
                }
                sudoku_Checkerboard_Six.Contour(cage, int.Parse(cells[cells.Length - 1]));
            }
            for (int i = 0; i < 36; i++)
            {
                sudoku_Checkerboard_Six.SudokuNumerList[i] = int.Parse(groups[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_CONTINUE_SIX)
        {
            // Consecutive-line data uses the same ';' layout, but each group's first entry is a
            // 1-based "row col" pair. The remaining entries pick which of the cell's Line objects
            // to show.
            sudoku_Checkerboard_Six.ContinueList.Clear();
            string[] groups = sudoku_Checkerboard_Six.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(groups.Length);
            for (int i = 1; i < groups.Length - 1; i++)
            {
                string[] cells = groups[i].Split('|');
                // For example "23|0|1" gives row 1 and column 2, so cell 1*6+2 = 8 shows Line[0]
                // and Line[1].
                int row = int.Parse(cells[0][0].ToString()) - 1;
                int col = int.Parse(cells[0][1].ToString()) - 1;
                Grid_Continue_Button button = sudoku_Checkerboard_Six.grid_Button_Continue[row * 6 + col];
                for (int j = 1; j < cells.Length; j++)
                {
                    button.Line[int.Parse(cells[j])].gameObject.SetActive(true);
                }
                // A cell named by several groups is added to ContinueList only once, matched by
                // its id.
                if (!sudoku_Checkerboard_Six.ContinueList.Exists((a) => a.id == button.id))
                {
                    sudoku_Checkerboard_Six.ContinueList.Add(button);
                }
            }
            for (int i = 0; i < 36; i++)
            {
                sudoku_Checkerboard_Six.SudokuNumerList[i] = int.Parse(groups[0][i].ToString());
            }
        }
        else if (type == AnswerType.SPECIAL_SIX_GREATERTHAN)
        {
            // Greater-than data uses the ';' layout with a 0-based "xy" first entry (index y*6+x).
            // The remaining entries pick which Greaterthan marks of that cell to show.
            sudoku_Checkerboard_Six.FuHaoList.Clear();
            string[] groups = sudoku_Checkerboard_Six.nowAswer.sudokuInfo.Split(';');
            Debuger.Log(groups.Length);
            for (int i = 1; i < groups.Length - 1; i++)
            {
                string[] cells = groups[i].Split('|');
                int x = int.Parse(cells[0][0].ToString());
                int y = int.Parse(cells[0][1].ToString());
                // A group with no mark entries adds nothing to FuHaoList, so the list holds only
                // cells that show at least one mark.
                bool hasSign = false;
                for (int j = 1; j < cells.Length; j++)
                {
                    hasSign = true;
                    sudoku_Checkerboard_Six.grid_Button_Greaterthan[y * 6 + x].Greaterthan[int.Parse(cells[j])].gameObject.SetActive(true);
                }
                if (hasSign)
                {
                    sudoku_Checkerboard_Six.FuHaoList.Add(sudoku_Checkerboard_Six.grid_Button_Greaterthan[y * 6 + x]);
                }
            }
            for (int i = 0; i < 36; i++)
            {
                sudoku_Checkerboard_Six.SudokuNumerList[i] = int.Parse(groups[0][i].ToString());
            }
        }
        else
        {
            // For the other types sudokuInfo is the 36 given digits directly. The diagonal type
            // shows the X lines and the parity type dims great_color to 0.75.
            if (type == AnswerType.SPECIAL_SIX_DIAGONAL)
            {
                sudoku_Checkerboard_Six.XLine.SetActive(true);
            }
            else if (type == AnswerType.SPECIAL_SIX_PARITY)
            {
                sudoku_Checkerboard_Six.great_color = 0.75f;
            }
            for (int i = 0; i < 36; i++)
            {
                sudoku_Checkerboard_Six.SudokuAnswerList[i] = int.Parse(sudoku_Checkerboard_Six.nowAswer.sudokuAnswer[i].ToString());
                sudoku_Checkerboard_Six.SudokuNumerList[i] = int.Parse(sudoku_Checkerboard_Six.nowAswer.sudokuInfo[i].ToString());
            }
        }
        // The undo history belongs to one puzzle, so it is emptied before the board is rebuilt.
        Global_Data.Instance.Recall_Date_Step.Clear();
        sudoku_Checkerboard_Six.Initialize_Checkerboard();
    }

    /// <summary>
    /// 填错数字回调
    /// </summary>
    private void onErrorNum()
    {
        // A wrong entry raises the shared error count, which Update compares with all_Error_Idex.
        // It also saves the count and reports the check to the server, where a failure is only
        // logged.
        Global_Data.Instance.errorIndex++;
        Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard_Six.nowAswer.AnswerType);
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
    /// 关闭答题层回调
    /// </summary>
    void onClose()
    {
        // Leaves the game after saving the elapsed time; it is ignored once the board is won. The
        // banner-free layout is restored before navigating, because this panel object is reused
        // for the next game.
        if (sudoku_Checkerboard_Six.isFullAndWin) { return; }
        MusicManager.instance.stopBG();
        Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard_Six.nowAswer);
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
            context.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        RemakeLayout();
        // The destination depends on the mode, then on the AnswerType; each branch opens the list
        // panel and broadcasts an update naming this panel or its variant. An AnswerType not
        // listed here opens no panel.
        if (Global_Data.Instance.isWarGame)
        {
            UIManager.instance.ShowUI("War_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "SixPanel");
        }
        else if(Global_Data.Instance.isWarGame_Puzzle)
        {
            UIManager.instance.ShowUI("Puzzle_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "SixPanel");
        }
        else
        {
            if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
            {
                UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "SixPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.CILIFANG_SIX)
            {
                UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "SixPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Answer_Panel", "SixPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.SPECIAL_SIX)
            {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.BlUESKY_SIX)
            {
                UIManager.instance.ShowUI("BlueSkyTablePanel", "BlueSkySelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "BlueSkyTablePanel", "SixPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.SPECIAL_SIX_DIAGONAL)
            {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixDiagonalPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.SPECIAL_SIX_PARITY)
            {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixParityPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.SPECIAL_SIX_KILLER)
            {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixKillPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.SPECIAL_SIX_GREATERTHAN)
            {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixGreaterthanPanel");
            }
            else if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.SPECIAL_CONTINUE_SIX)
            {
                UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixContinuePanel");
            }
        }
        
    }
    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //快速关闭皮肤
        if (Global_Data.Instance.SkinTypeChange)
        {
            // The skin switch is a one-shot flag set elsewhere. It is cleared first, then music
            // and skin are applied, and a banner is placed only on skin 0 for non-VIP users still
            // inside the banner period.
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
            DateTime bannerTime;
            if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out bannerTime) && Global_Data.Instance.SkinType == 0)
            {
                if (Global_Data.Instance.SkinType == 0)
                {
                    ChangeLayout();
                    if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        if (((float)(Screen.height-80) / (float)Screen.width) <= 16.0f / 9.0f)
                        {
                            context.Call("onBanner", name, 120);
                        }
                        else
                        {
                            context.Call("onBanner", name, 0);
                        }
                    }
                    else
                    {
                        if (((float)(Screen.height-80) / (float)Screen.width) <= 16.0f / 9.0f)
                        {
                            ADManager.Instance.LoadExpressBannerAd(40);
                        }
                        else if (((float)Screen.height / (float)Screen.width) < 2260.0f / 1080.0f)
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

        // A win is reported only after the board's win animation finishes. The return skips the
        // error check, the clock and the back key for this frame.
        if (sudoku_Checkerboard_Six.isFullAndWin && sudoku_Checkerboard_Six.isFullAndWinAniFinish)
        {

            MusicManager.instance.stopBG();
            if (Global_Data.Instance.isWarGame)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("cellId", cellId);
                dic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dic.Add("replayInfo", sudoku_Checkerboard_Six.nowAswer.data);
                UIManager.instance.ShowUI("WarGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level -1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
            }
            else if (Global_Data.Instance.isWarGame_Puzzle)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("cellId", cellId_photo);
                dic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dic.Add("replayInfo", sudoku_Checkerboard_Six.nowAswer.data);
                UIManager.instance.ShowUI("PuzzleGameResultsPanel", null);
                EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
            }
            else
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("libraryId", sudoku_Checkerboard_Six.nowAswer.libraryId);
                dic.Add("checkNum", Global_Data.Instance.errorIndex);
                dic.Add("remindNum", Global_Data.Instance.tipsIndex);
                dic.Add("time", (int)Global_Data.Instance.GameTimeIndex);
                dic.Add("replayInfo", sudoku_Checkerboard_Six.nowAswer.data);
                if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                {
                    dic.Add("status", 1);
                    UIManager.instance.ShowUI("GameResults_Panel", "HourChallenge_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                }
                Debuger.Log("复盘数据大小：" + System.Text.Encoding.Default.GetByteCount(sudoku_Checkerboard_Six.nowAswer.data));
                // BlueSky six puzzles take their difficulty name from BlueSky_DifficultyName; all
                // others use DifficultyName at index level−1.
                if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.BlUESKY_SIX)
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.BlueSky_DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, true, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
                }
            }

            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                context.Call("hideBanner");
            } else
            {
                ADManager.Instance.DisposeBanner();
            }
            return;
        }

        //出错次数达到上限时强制失败
        if (Global_Data.Instance.errorIndex >= Global_Data.Instance.all_Error_Idex)
        {
            // Reaching the error limit while paused does nothing. This keeps the revive prompt
            // from opening again every frame once isPause is set below.
            if (isPause)
            {
                return;
            }
            MusicManager.instance.stopBG();
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                context.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            // While a revive remains, the game pauses and shows ResurgenceUI, whose answer comes
            // back through onMoive. Otherwise a loss is reported at once, with only the library id
            // in the payload.
            if (Global_Data.Instance.resurgenceIndex > 0)
            {
                isPause = true;
                UIManager.instance.ShowUI("ResurgenceUI", null);
            }
            else
            {
                isPause = false;
                UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("libraryId", sudoku_Checkerboard_Six.nowAswer.libraryId);
                if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.BlUESKY_SIX)
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.BlueSky_DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
                }
                else
                {
                    EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
                }

            }
        }
        // These labels are refreshed every frame from Global_Data, so handlers only need to change
        // the counters.
        error_Text.text = "错误：" + Global_Data.Instance.errorIndex + " / " + Global_Data.Instance.all_Error_Idex;
        TextTipsNum.text = Global_Data.Instance.haveTipsIndex <= 0 ? "0" : Global_Data.Instance.haveTipsIndex.ToString();
        TextCandidateNum.text = Global_Data.Instance.haveOneKey.ToString();
        if (!isPause && !sudoku_Checkerboard_Six.isFullAndWin)
        {
            // The clock runs only when not paused and not won. For example, 125.7 s gives minutes
            // 2 and seconds 5, shown as "02:05"; past 99 minutes the minutes simply take three
            // digits.
            Global_Data.Instance.GameTimeIndex += Time.deltaTime;
            int minutes = (int)(Global_Data.Instance.GameTimeIndex / 60);
            int seconds = (int)(Global_Data.Instance.GameTimeIndex) % 60;
            Elapsed_Time.text = minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');
        }

        // canShowBanner is a one-shot flag on ADManager. The display callback reports 0 to move
        // the layout aside for the banner, and 1 to restore it.
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            ADManager.Instance.ShowExpressBannerAd((i)=> {

                if (i == 0)
                {
                    ChangeLayout();
                }

                if (i == 1)
                {
                    RemakeLayout();
                }
        });
        }

        // While a banner is showing, renderTime counts up and the banner is replayed each time it
        // reaches RePlayTime, then the count starts over.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }

        }


        // The Android back key acts like the return button, except while paused, won, waiting on a
        // request, or while the board's Black_Panel is active. With the purchase dialog open it
        // does nothing.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            //返回按钮

            if (isPause || sudoku_Checkerboard_Six.isFullAndWin || autoTipsLock || sudoku_Checkerboard_Six.Black_Panel.gameObject.activeSelf)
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
    /// Wall-clock moment the app went to the background, used to add that gap to the game clock on
    /// return.
    /// </summary>
    DateTime PauseTime;
    /// <summary>
    /// On suspend the elapsed time is saved, and unless the game is paused the moment is noted. On
    /// resume the wall-clock gap is added to GameTimeIndex, so time spent in the background counts
    /// toward the game.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Global_Data.Instance.SaveAnswerTime(sudoku_Checkerboard_Six.nowAswer);
            if (isPause) { }
            else
            {
                PauseTime = DateTime.Now;
            }

        }
        else
        {
            if (isPause) { }else
            {
                // For example, 30 s in the background adds 30 to GameTimeIndex on resume.
                TimeSpan ts = DateTime.Now - PauseTime;
                Global_Data.Instance.GameTimeIndex += (float)ts.TotalSeconds;
            }
            

        }

    }
    /// <summary>
    /// Handles the pause popup's choices. Every case except 3 calls onPause, which toggles isPause
    /// and so closes the pause state the popup was opened with.
    /// </summary>
    void onPausePage(int what)
    {
        switch (what)
        {
            case 0:
                onPause();
                break;
            case 1:
                onPause();
                // Quit abandons the game: the temporary saved record is deleted, by libraryId for
                // hour challenges and by typeId otherwise, and the panel then closes.
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.HOUR_CHALLENGE)
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "libraryId" }, new string[] { "=" }, new string[] { "'" + sudoku_Checkerboard_Six.nowAswer.libraryId + "'" });
                    }
                    else
                    {
                        DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)sudoku_Checkerboard_Six.nowAswer.AnswerType).ToString() });
                    }
                }
                DBManager.Instance.CloseConnection();
                onClose();
                break;
            case 2:
                // Restart replays the same type with an empty suffix, so the title comes from
                // RecordSuffix, and with isContinue false, so all counters reset.
                onPause();
                onGameInfo(sudoku_Checkerboard_Six.nowAswer.AnswerType, "", false);
                break;
            case 3:
                // Settings opens on top without calling onPause.
                OpenUI("Setting_Panel");
                EventCenter.Broadcast(eEventType.SETTINGPLAYING, 0);
                break;
            case -1:
                onPause();
                break;
        }

        // After any choice the note colours are refreshed, since the settings may have changed
        // isCandidateColor.
        if (Global_Data.Instance.isCandidateColor)
        {

            //去除所有数字的颜色
            for (int i = 0; i < 36; i++)
            {
                if (!sudoku_Checkerboard_Six.grid_Button[i].isAnswer && sudoku_Checkerboard_Six.grid_Button[i].isCandidate)
                {
                    //显示笔记
                    for (int j = 0; j < 9; j++)
                    {
                        // Only visible notes (alpha not 0) are recoloured to CANDIDATE_NORMAL, so
                        // hidden notes stay hidden. The loop reads nine note slots per cell.
                        if (sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[j].GetComponent<Graphic>().color.a != 0f)
                        {
                            sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[j].GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                //高亮与当前选中数字相同的笔记
                if (sudoku_Checkerboard_Six.now_Select >= 0)
                {
                    // When a selected cell holds a value, that digit's visible note is highlighted
                    // in every note cell. If the selected cell holds 4, Candidate_Num[3] gets
                    // TEXT_CCCCC wherever it is visible.
                    if (sudoku_Checkerboard_Six.SudokuNowList[sudoku_Checkerboard_Six.now_Select] > 0)
                    {
                        if (!sudoku_Checkerboard_Six.grid_Button[i].isAnswer && sudoku_Checkerboard_Six.grid_Button[i].isCandidate)
                        {
                            if (sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[sudoku_Checkerboard_Six.SudokuNowList[sudoku_Checkerboard_Six.now_Select] - 1].GetComponent<Graphic>().color.a != 0f)
                            {
                                if (sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[sudoku_Checkerboard_Six.SudokuNowList[sudoku_Checkerboard_Six.now_Select] - 1].GetComponent<Graphic>().color.a != 0f)
                                {
                                    sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[sudoku_Checkerboard_Six.SudokuNowList[sudoku_Checkerboard_Six.now_Select] - 1].GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            //去除所有数字的颜色
            for (int i = 0; i < 36; i++)
            {
                if (!sudoku_Checkerboard_Six.grid_Button[i].isAnswer && sudoku_Checkerboard_Six.grid_Button[i].isCandidate)
                {
                    //显示笔记
                    for (int j = 0; j < 9; j++)
                    {
                        if (sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[j].GetComponent<Graphic>().color.a != 0f)
                        {
                            sudoku_Checkerboard_Six.grid_Button[i].Candidate_Num[j].GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
            }
        }
       
    }
    /// <summary>
    /// 暂停页面回调
    /// </summary>
    public void onPause()
    {
        // Pause is ignored after a win and in war or puzzle games. Each call flips isPause:
        // pausing covers the board and opens Pause_PopUp, and resuming uncovers it and lets the
        // board refresh the keyboard.
        if (sudoku_Checkerboard_Six.isFullAndWin) { return; }
        if (Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle) { return; }
        MusicManager.instance.playEffect("touch");
        isPause = !isPause;
        if (isPause)
        {
            sudoku_Checkerboard_Six.Sudoku_Checkerboard_Pause.gameObject.SetActive(true);
            OpenUI("Pause_PopUp");
        }
        else
        {
            sudoku_Checkerboard_Six.Sudoku_Checkerboard_Pause.gameObject.SetActive(false);
            sudoku_Checkerboard_Six.AutoKeyBoard(true);
        }
    }

    /// <summary>
    /// Moves the board and its controls to leave room for a banner. RemakeLayout undoes it.
    /// </summary>
    private void ChangeLayout()
    {
        // When isIphoneX reports true, the tips box moves to y 220, board children 1 to 3 and the
        // cover's Sudoku_Checkerboard_Up are anchored top-centre at −850, and the button rows at
        // −1478 and −1742.
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard_Six.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 220);

            RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(1).GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
            RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(2).GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
            RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(3).GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
            RectTransformExtensions.SetAnchor(UnityHelper.Find(sudoku_Checkerboard_Six.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
            RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -1478);
            RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -1742);

        }
        else
        {
            // Other screens: the whole panel shifts up 110, the title and return button drop to
            // −240 and turn blue, and the error text moves to x −350.
            transform.localPosition = new Vector3(0, 110, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -240);
            TitleName.color = Color_Table.GetColor("#5795FF");

            error_Text.transform.localPosition = new Vector3(-350, error_Text.transform.localPosition.y);

            Transform ss = UnityHelper.Find(transform, "Titel/return_Button");
            ss.localPosition = new Vector3(ss.localPosition.x, -240);
            ss.transform.GetChild(0).GetComponent<Image>().color = Color_Table.GetColor("#5795FF");

            // The anchors change only between the aspect ratios 1.8 and 2340/1080. At 1080×2160
            // (2.0) they are re-anchored; at 1080×1920 (about 1.78) only the shifts above apply.
            if (((float)Screen.height / (float)Screen.width) > 1.8f)
            {
                sudoku_Checkerboard_Six.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);

                if ((float)Screen.height / (float)Screen.width < 2340f / 1080f)
                {
                    RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(1).GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
                    RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(2).GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
                    RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(3).GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
                    RectTransformExtensions.SetAnchor(UnityHelper.Find(sudoku_Checkerboard_Six.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -850);
                    RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -1478);
                    RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>(), AnchorPresets.TopCenter, 0, -1742);
                }
            }
        }

    }
    /// <summary>
    /// Restores the banner-free layout with the same thresholds as ChangeLayout. Anchors go back to
    /// middle-centre at 110, −528 and −792, the panel to y 0, the title and return button to white,
    /// and the error text to x −440.
    /// </summary>
    private void RemakeLayout()
    {
        if (ADManager.Instance.isIphoneX())
        {
            sudoku_Checkerboard_Six.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

            RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(1).GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
            RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(2).GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
            RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(3).GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
            RectTransformExtensions.SetAnchor(UnityHelper.Find(sudoku_Checkerboard_Six.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
            RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, -528);
            RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, -792);

        }else
        {
            transform.localPosition = new Vector3(0, 0, 0);
            TitleName.transform.localPosition = new Vector3(TitleName.transform.localPosition.x, -122);
            TitleName.color = Color.white;

            Transform ss = UnityHelper.Find(transform, "Titel/return_Button");
            ss.localPosition = new Vector3(ss.localPosition.x, -120);
            ss.transform.GetChild(0).GetComponent<Image>().color = Color.white;

            error_Text.transform.localPosition = new Vector3(-440, error_Text.transform.localPosition.y);

            if (((float)Screen.height / (float)Screen.width) > 1.8f)
            {
                sudoku_Checkerboard_Six.Tips_Kuang.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if ((float)Screen.height / (float)Screen.width < 2340f / 1080f)
                {
                    RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(1).GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
                    RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(2).GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
                    RectTransformExtensions.SetAnchor(sudoku_Checkerboard_Six.transform.GetChild(3).GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
                    RectTransformExtensions.SetAnchor(UnityHelper.Find(sudoku_Checkerboard_Six.Black_Panel.transform, "Sudoku_Checkerboard_Up").GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, 110);
                    RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Array_Button").GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, -528);
                    RectTransformExtensions.SetAnchor(UnityHelper.Find(transform, "Number_Button").GetComponent<RectTransform>(), AnchorPresets.MiddleCenter, 0, -792);
                }
            }
        

        }

    }

    #region 皮肤设置
    //皮肤背景
    Image Skin_BG;
    //皮肤上
    Transform Skin_Up;
    //皮肤下
    Transform Skin_Down;

    /// <summary>
    /// Holds two groups of grid line images (children 0 and 1), all tinted with BIG_LINE when the
    /// skin changes.
    /// </summary>
    Transform Sudoku_Line;
    /// <summary>
    /// Applies Global_Data.SkinType. Both branches first remove the previous skin decoration, then
    /// write the palette into the static Color_Table fields and repaint the cells. Reselecting the
    /// current cell re-applies the highlight colours from the new palette.
    /// </summary>
    void ChangeSkin()
    {
        // Only the first child of each holder is destroyed. Destroy takes effect at the end of the
        // frame, so the child is still counted for the rest of this call.
        if (Skin_Up.childCount > 0)
        {
            Destroy(Skin_Up.GetChild(0).gameObject);
        }
        if (Skin_Down.childCount > 0)
        {
            Destroy(Skin_Down.GetChild(0).gameObject);
        }
        // Default skin: white title bar, plain background shown, skin image made transparent, and
        // the default palette restored. Layout and banner are left to the caller.
        if (Global_Data.Instance.SkinType == 0)
        {
            TitleName.transform.parent.GetComponent<Image>().color = Color.white;
            WriteBG.gameObject.SetActive(true);
            Skin_BG.color = new Color(0, 0, 0, 0);
            Debug.Log("设置颜色值");
            // Color_Table fields are static, so every later GetColor call anywhere reads these
            // values; cell colours that are already drawn are repainted in the loops below.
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
            Color_Table.GREATER_THAN = "#000000";
            Color_Table.KILLER = "#000000";
            Color_Table.CONTINUE_LINE = "#3182F6";
            Color_Table.CANDIDATE_NORMAL = "#000000";
            Color_Table.TEXT_CCCCC ="#fc7101";
            sudoku_Checkerboard_Six.XLine_m1.color = new Color(0.5647059f, 0.5647059f, 0.5647059f, 0.57254905f);
            sudoku_Checkerboard_Six.XLine_m2.color = new Color(0.5647059f, 0.5647059f, 0.5647059f, 0.57254905f);

            // Killer numbers and cage lines of all 36 cells take the new KILLER colour. Cell
            // numbers take TEXT_ANSWER when isAnswer is set, TEXT_ERROR when isError is set, and
            // TEXT_CORRECT otherwise.
            for (int i = 0; i < 36; i++)
            {
                sudoku_Checkerboard_Six.grid_Button_kill[i].LeftNum.GetComponent<Text>().color = Color_Table.GetColor(Color_Table.KILLER);

                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard_Six.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }
            for (int i = 0; i < 36; i++)
            {
                if (sudoku_Checkerboard_Six.grid_Button[i].isAnswer)
                {
                    sudoku_Checkerboard_Six.grid_Button[i].Num.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else
                {
                    if (sudoku_Checkerboard_Six.grid_Button[i].isError)
                    {
                        sudoku_Checkerboard_Six.grid_Button[i].Num.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                    }
                    else
                    {
                        sudoku_Checkerboard_Six.grid_Button[i].Num.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                    }
                }

            }

            UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pause");
            Image image = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
            image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_common_back");
            image.SetNativeSize();
            // Calling OnEnable again on each key makes it redraw with its current sprites.
            for (int i = 0; i < Num_Button_Array.Length; i++)
            {
                Num_Button_Array[i].OnEnable();
            }
            onOff_Candidate.BtnImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_2");
            onOff_Candidate.transform.GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_numnormal");

            onOff_Candidate.Click(true);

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

            sudoku_Checkerboard_Six.onTouchGridButton(sudoku_Checkerboard_Six.now_Select);

        }
        else
        {
            // Themed skin: transparent title bar, plain background hidden, and the skin palette
            // written at once. Sprites and decorations come later from the "skin_beach" bundle.
            TitleName.transform.parent.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            WriteBG.gameObject.SetActive(false);
            Debug.Log("设置颜色值");
            Color_Table.DEFAULT = "#FFFCF1";
            Color_Table.PITCH_ON = "#7BA8FF";
            Color_Table.PITCH_ON_NEXT = "#E2EFFF";
            Color_Table.PITCH_ALIKE = "#A5C4FF";
            Color_Table.PITCH_ERROR = "#FA808B";
            error_Text.color = new Color(1f, 1f, 1f, 1f);
            Elapsed_Time.color = new Color(1f, 1f, 1f, 1f);


            Color_Table.SMALL_LINE = "#DECDBF";
            Color_Table.BIG_LINE = "#BC9D83";
            Color_Table.TEXT_CORRECT = "#027dff";
            Color_Table.TEXT_ANSWER = "#A26416";
            Color_Table.GREATER_THAN = "#BC9D83";
            Color_Table.KILLER = "#DE6500";
            Color_Table.CONTINUE_LINE = "#A26416";
            Color_Table.CANDIDATE_NORMAL = "#A26416";
            Color_Table.TEXT_CCCCC = "#0000FF";
            sudoku_Checkerboard_Six.XLine_m1.color = new Color(0.63529414f, 0.39215687f, 0.08627451f, 0.57254905f);
            sudoku_Checkerboard_Six.XLine_m2.color = new Color(0.63529414f, 0.39215687f, 0.08627451f, 0.57254905f);


            for (int i = 0; i < 36; i++)
            {
                sudoku_Checkerboard_Six.grid_Button_kill[i].LeftNum.GetComponent<Text>().color = Color_Table.GetColor(Color_Table.KILLER);

                for (int j = 0; j < 4; j++)
                {
                    sudoku_Checkerboard_Six.grid_Button_kill[i].LineM[j].color = Color_Table.GetColor(Color_Table.KILLER);
                }
            }

            for (int i = 0; i < 36; i++)
            {
                if (sudoku_Checkerboard_Six.grid_Button[i].isAnswer)
                {
                    sudoku_Checkerboard_Six.grid_Button[i].Num.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else
                {
                    if (sudoku_Checkerboard_Six.grid_Button[i].isError)
                    {
                        sudoku_Checkerboard_Six.grid_Button[i].Num.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                    }
                    else
                    {
                        sudoku_Checkerboard_Six.grid_Button[i].Num.GetComponent<Graphic>().color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                    }
                }

            }
            Debug.Log("加载皮肤");
            // Each bundle load runs as its own coroutine and applies its asset when it arrives, in
            // no fixed order. A null sprite is skipped, so the previous sprite stays in place.
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_bg", (sp) =>
            {
                if (sp != null)
                {
                    Skin_BG.sprite = sp;
                    Skin_BG.color = new Color(1, 1, 1, 1);
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pause", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Pause_Btn").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_close", (sp) =>
            {
                if (sp != null)
                {
                    Image image = UnityHelper.Find(transform, "return_Button").GetChild(0).GetComponent<Image>();
                    image.sprite = sp;
                    image.SetNativeSize();
                }
            }));



            // The decoration prefabs are placed under Skin_Up and Skin_Down, where the next
            // ChangeSkin call destroys the first child of each.
            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Up", (cr) =>
            {
                Instantiate(cr, Skin_Up);
            }));

            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<GameObject>("skin_beach", "Skin_Down", (cr) =>
            {
                Instantiate(cr, Skin_Down);
            }));

            // skin_btn_0 becomes the keys' S1 sprite, and OnEnable is called so it shows at once;
            // skin_btn_1 only sets S2, which the keys use on their next redraw.
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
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
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_1", (sp) =>
            {
                if (sp != null)
                {
                    for (int i = 0; i < Num_Button_Array.Length; i++)
                    {
                        Num_Button_Array[i].S2 = sp;
                    }
                }
            }));
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_pen", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.BtnImage.sprite = sp;
                }
            }));
            // The same skin_btn_0 sprite is loaded again for the pen key's background, followed by
            // Click(true) once it is set.
            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_btn_0", (sp) =>
            {
                if (sp != null)
                {
                    onOff_Candidate.transform.GetComponent<Image>().sprite = sp;
                    onOff_Candidate.Click(true);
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

            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_back", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Revocation").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));


            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_clear", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Erasure").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));


            StartCoroutine(Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_ai", (sp) =>
            {
                if (sp != null)
                {
                    UnityHelper.Find(transform, "Array_Button/Button_Hint").GetChild(0).GetComponent<Image>().sprite = sp;
                }
            }));

            sudoku_Checkerboard_Six.onTouchGridButton(sudoku_Checkerboard_Six.now_Select);

            // Themed skins show no banner, so it is hidden here and the banner-free layout
            // restored; onGameInfo and StartChallengeGame place banners only on skin 0.
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject context = jc.GetStatic<AndroidJavaObject>("currentActivity");
                context.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            RemakeLayout();
        }
    }
    #endregion

    /// <summary>
    /// Answer from ResurgenceUI, which always unpauses. A what value of 0 declines the revive and
    /// reports a loss, sending only the library id. Any other value revives.
    /// </summary>
    public void onMoive(int what)
    {
        isPause = false;
        if (what == 0)
        {
            UIManager.instance.ShowUI("GameResults_Panel", "Answer_Table_Panel");
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("libraryId", sudoku_Checkerboard_Six.nowAswer.libraryId);
            if (sudoku_Checkerboard_Six.nowAswer.AnswerType == AnswerType.BlUESKY_SIX)
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.BlueSky_DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
            }
            else
            {
                EventCenter.Broadcast(eEventType.WIN_LOSE, false, (int)Global_Data.Instance.GameTimeIndex, dic, Global_Data.Instance.DifficultyName[sudoku_Checkerboard_Six.nowAswer.level - 1], sudoku_Checkerboard_Six.nowAswer.AnswerType);
            }
        }else
        {
            // A revive sets the error count to 2 and uses up one revive. If all_Error_Idex is 3,
            // one more error reaches the limit again, and with resurgenceIndex now 0 Update
            // reports the loss directly.
            Global_Data.Instance.errorIndex = 2;
            Global_Data.Instance.resurgenceIndex -= 1;
            Global_Data.Instance.SaveResurgenceIndex(sudoku_Checkerboard_Six.nowAswer.AnswerType);
            Global_Data.Instance.SaveAnswerError(sudoku_Checkerboard_Six.nowAswer.AnswerType);
        }


    }
}
