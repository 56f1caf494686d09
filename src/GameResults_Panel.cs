/*
 * Drives the end-of-puzzle results screen. The WIN_LOSE and WIN_LOSE_GUIDE events are heard only
 * while the panel is enabled. They feed onWin_Lose and onGuide_Win_Lose, which fill the time
 * texts, play the win or lose animation, save the result through AnswerService and pick the
 * visible buttons for the AnswerType kept in nowType. Back, Restart, Next and Share then route by
 * nowType to other panels; onNext and GetNewLevelNext first load the following puzzle into
 * Global_Data.Instance.record_Answer. Reward and full-screen ads, a timed removal of the bottom
 * banner counted down in Update, and guide prompts from NewHandUpdate share the same fields.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UIFrameWork;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using Soduko.Controller;
using Soduko.Sql;

/// <summary>
/// One instance serves every result. Each WIN_LOSE or WIN_LOSE_GUIDE event overwrites the texts,
/// buttons and nowType, so the buttons act on whichever result was reported last.
/// </summary>
public class GameResults_Panel : BaseUI
{
    /// <summary>
    /// Win and Lose each hold four images read by child index in Awake: 0 is the L image, 1 the R
    /// image, 2 the cup and 3 the name. Reordering those children in the prefab changes which image
    /// each field receives.
    /// </summary>
    Transform Win;
    Image WinL, WinR, WinCup, WinName;
    Transform Lose;
    Image LoseL, LoseR, LoseCup, LoseName;
    Transform Production;
    /// <summary>
    /// Difficulty_Text shows the Name passed with the result. onBack compares this text with the
    /// trial label "试玩" to choose the return panel for several special types, so the displayed text
    /// also steers navigation.
    /// </summary>
    Text Difficulty_Text, Time_Text, Best_Time_Text;
    /// <summary>
    /// Best_Time_NEW_Text is the badge shown when the new time ties or beats the fastest stored
    /// log. It pops in from scale 3 to 1.
    /// </summary>
    Image Best_Time_NEW_Text;

    Transform BestTime;
    /// <summary>
    /// FastTime is only filled for hour-challenge wins. Child 0 shows the end time, child 2 the
    /// fast-order text, and children 3 and 4 are alternative markers picked by the isBlack flag.
    /// onWin_Lose hides children 0, 3 and 4 for every result.
    /// </summary>
    Transform FastTime;
    /// <summary>
    /// OutBanner is hidden for VIP users. Children 0 and 1 are the countdown and label texts
    /// grabbed in Awake, and children 3 and 4 are turned on together with FastTime's matching
    /// markers.
    /// </summary>
    Transform OutBanner;
    Button BackBtn, NextBtn, ShareBtn, RestartBtn;
    Button LookMoive;
    Text ZuanName;
    Transform Zuan;
    Text ZuanNum;
    /// <summary>
    /// iZuanNum holds the diamond reward from the last save response's "receive" value. onADClose
    /// sends it back when claiming the doubled reward and displays twice its value.
    /// </summary>
    int iZuanNum = 0;
    /// <summary>
    /// SendingDataTips is shown while a win result is being saved. Each save callback hides it
    /// whether the server reports success or not.
    /// </summary>
    Image SendingDataTips;

    /// <summary>
    /// PaiHan is the ranking button. onWin_Lose hides it on every result and shows it again only
    /// after an hour-challenge win.
    /// </summary>
    private Button PaiHan;
  
    /// <summary>
    /// yindaoBG is the guide prompt overlay. NewHandUpdate opens it with a message, and its back
    /// button closes it through onYindaoBakc.
    /// </summary>
    private GameObject yindaoBG;
    private Text yindaoTalk;
    private Button yindaoBackBtn;

    Button RemoveBanner;
    Text RemoveBannerTime;
    Text RemoveBannerTime2;
    /// <summary>
    /// BannerBG is the dialog for removing the bottom banner. It offers a video (Moive) or a
    /// diamond purchase (Buy), and onBack closes it before doing anything else.
    /// </summary>
    GameObject BannerBG;
    /// <summary>
    /// When isRemoveBanner is false, the RemoveBanner click only shows a tip and opens no dialog.
    /// onWin_Lose sets it to true when no banner-free period is running, and again when no earlier
    /// log exists for the puzzle.
    /// </summary>
    bool isRemoveBanner = true;

    /// <summary>
    /// gude_won_lose starts at 1. onGuide_Win_Lose sets it to 99 for a guide win and 98 for a loss,
    /// and onBack broadcasts it with GUIDE_TYPE when leaving a guide result.
    /// </summary>
    int gude_won_lose = 1;//教程胜利或者以输

    /// <summary>
    /// nowType is taken from each WIN_LOSE event. Back, Restart, Next, Share and the reward-video
    /// analytics event all branch on it or carry it.
    /// </summary>
    public AnswerType nowType;

    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // Share and Restart keep references so onWin_Lose can show or hide them per result. Their
        // clicks are wired through RigisterBtnOnClick with the same child paths.
        ShareBtn = UnityHelper.Find(transform, "Bar/Share").GetComponent<Button>();
        RestartBtn = UnityHelper.Find(transform, "Bar/Restart").GetComponent<Button>();
        RigisterBtnOnClick("Bar/Share", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            Share();
        });
        RigisterBtnOnClick("Bar/Restart", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            Restart();
        });
        BackBtn = UnityHelper.Find(transform, "Bar/Back").GetComponent<Button>();
        RigisterBtnOnClick("Bar/Back", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            onBack();
        });
        NextBtn = UnityHelper.Find(transform, "Bar/Next").GetComponent<Button>();
        RigisterBtnOnClick("Bar/Next", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            // NextBtn's child 0 is the lock marker that onWin_Lose turns on for a locked special
            // type without vipFunPlay. While both the button and the marker are active, the click
            // opens TrySpecial_Panel and broadcasts PURCHASE_SPECIAL2 instead of loading the next
            // puzzle.
            if(NextBtn.gameObject.activeSelf&& NextBtn.transform.GetChild(0).gameObject.activeSelf)
            {
                UIManager.instance.ShowUI("TrySpecial_Panel");
                EventCenter.Broadcast(eEventType.PURCHASE_SPECIAL2, this);
            }
            else
            {
                onNext();
            }
           
        });
        Win = UnityHelper.Find(gameObject.transform, "Win");
        WinL = Win.GetChild(0).GetComponent<Image>();
        WinR = Win.GetChild(1).GetComponent<Image>();
        WinCup = Win.GetChild(2).GetComponent<Image>();
        WinName = Win.GetChild(3).GetComponent<Image>();
        Lose = UnityHelper.Find(gameObject.transform, "Lose");
        LoseL = Lose.GetChild(0).GetComponent<Image>();
        LoseR = Lose.GetChild(1).GetComponent<Image>();
        LoseCup = Lose.GetChild(2).GetComponent<Image>();
        LoseName = Lose.GetChild(3).GetComponent<Image>();
        // The lose title rocks to 10 degrees and back with Yoyo looping; a loop count of -1
        // repeats it without end. The tween is started once here and keeps running for the panel's
        // lifetime rather than per result.
        LoseName.transform.DORotate(new Vector3(0, 0, 10), 1.0f).SetEase(Ease.OutQuart).SetLoops(-1, LoopType.Yoyo);

        Production = UnityHelper.Find(transform, "Production");
        Difficulty_Text = UnityHelper.Find(transform, "Production/Difficulty/Date").GetComponent<Text>();
        Time_Text = UnityHelper.Find(transform, "Production/Time/Date").GetComponent<Text>();
        Best_Time_Text = UnityHelper.Find(transform, "Production/BestTime/Date").GetComponent<Text>();
        Best_Time_NEW_Text = UnityHelper.Find(transform, "Production/BestTime/Date/New").GetComponent<Image>();
        BestTime = UnityHelper.Find(transform, "Production/BestTime");
        FastTime = UnityHelper.Find(transform, "Production/FastTime");
        OutBanner = UnityHelper.Find(transform, "Production/OutBanner");
        SendingDataTips = UnityHelper.Find(transform, "SendingDataTips").GetComponent<Image>();
        LookMoive = UnityHelper.Find(transform, "LookMoive").GetComponent<Button>();
        // LookMoive passes type 0 to onMoive, whose finished-video path claims the doubled diamond
        // reward. onWin_Lose only shows the button for NORMAL_EXERCISE wins whose save response
        // carries a reward.
        LookMoive.onClick.AddListener(() => { onMoive(0); });
        ZuanName = UnityHelper.Find(transform, "zhuanshi_Win").GetComponent<Text>();
        Zuan = UnityHelper.Find(transform, "zhuanshi_Win/zuan");
        ZuanNum = UnityHelper.Find(transform, "zhuanshi_Win/zuan/Text").GetComponent<Text>();
        PaiHan = UnityHelper.Find(transform, "Bar/PaiHan").GetComponent<Button>();
        // The ranking button opens HourRePlay_Panel and sends libraryID from the last reported
        // result through GAMERESULT_LOOKBUTTON, so it refers to the hour-challenge puzzle just
        // finished.
        PaiHan.onClick.AddListener(delegate {
            UIManager.instance.ShowUI("HourRePlay_Panel");
            EventCenter.Broadcast<string>(eEventType.GAMERESULT_LOOKBUTTON, libraryID);
        });

        yindaoBG= UnityHelper.Find(transform, "yindaoBG").gameObject;
        // The guide's back button is the first child of yindaoBG's first child. Update moves that
        // parent onto BackBtn's position every frame, so the guide button sits over the real Back
        // button.
        yindaoBackBtn = yindaoBG.transform.GetChild(0).GetChild(0).GetComponent<Button>();
        yindaoBackBtn.onClick.AddListener(onYindaoBakc);
        yindaoTalk = UnityHelper.Find(transform, "yindaoBG/Talk/Talk").GetComponent<Text>();

        RemoveBanner = UnityHelper.Find(transform, "RemoveBanner").GetComponent<Button>();
        // The countdown and label texts are OutBanner's children 0 and 1. Update writes the
        // remaining banner-free time into the first, and the purchase paths write the label into
        // the second.
        RemoveBannerTime = OutBanner.transform.GetChild(0).GetComponent<Text>();
        RemoveBannerTime2 = OutBanner.transform.GetChild(1).GetComponent<Text>();
        // BannerBG, Tips and yourNum are assigned further down in Awake. This delegate reads them
        // only when clicked, which is after Awake has finished.
        RemoveBanner.onClick.AddListener(delegate {
            if (isRemoveBanner==false)
            {
                UIManager.instance.ShowTips("重复通关无法去除广告");
                return;
            }

            BannerBG.SetActive(true);
            // Minutes come from ShieldBannerAdsSeconds / 60 with integer division: 1800 gives 30,
            // and 90 gives 1.
            Tips.text = "花费"+Global_Data.Instance.CONSUME_TYPE_SHIELD_BANNER_AD+ "钻石即可去除底部广告"+(Global_Data.Instance.ShieldBannerAdsSeconds/60)+"分钟";
            // The cached balance is reset to 0 and shown as "-" until the balance reply arrives. A
            // Buy tap before that reply compares 0 with the price and takes the shortage path for
            // any positive price.
            zuanshiIndex = 0;
            yourNum.text = "你当前拥有钻石：-";
            UserService.findUserMoneyByUserId(this, null, delegate (object moneyObj)
            {
                if ("success" == CommonUtil.getStatus(moneyObj))
                {
                    JsonData money = (JsonData)moneyObj;
                    // The balance is read from money.money.userMoney. int.Parse throws if that
                    // text is not an integer. On a failed status only a log is written and
                    // zuanshiIndex stays 0.
                    if (null != money && null != money["money"]["userMoney"])
                    {
                        yourNum.text = "你当前拥有钻石：" + money["money"]["userMoney"].ToString();
                        zuanshiIndex = int.Parse(money["money"]["userMoney"].ToString());
                    }
                }
                else
                {
                    Debuger.Log("获取宝石数失败");
                }
            });

        });

        BannerBG = UnityHelper.Find(transform, "BannerBG").gameObject;
        // BannerBG's child 0 button only closes the dialog. Nothing bought or watched is affected.
        BannerBG.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate {
            BannerBG.SetActive(false);
        });
        Moive = UnityHelper.Find(transform, "BannerBG/BuyKuang/1/Moive").GetComponent<Button>();
        // The video path passes type 1 to onMoive. onADClose then removes the banner for
        // ShieldBannerAdsSeconds without touching diamonds.
        Moive.onClick.AddListener(delegate {

            TalkingdataManager.Instance.Event("outbanner_movie");

            onMoive(1);

        });
        Buy = UnityHelper.Find(transform, "BannerBG/BuyKuang/1/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(delegate {
            TalkingdataManager.Instance.Event("outbanner_buy");
            // The price is checked against the balance cached when the dialog opened. On a success
            // status the dialog closes, SaveRemoveBannerTime stores the start, RemoveBanner is
            // hidden and ddt is set ShieldBannerAdsSeconds ahead for Update to count down. A
            // failed status changes nothing on screen.
            if (zuanshiIndex >= Global_Data.Instance.CONSUME_TYPE_SHIELD_BANNER_AD)
            {
                AnswerService.shieldBannerAds(this, null, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        BannerBG.SetActive(false);
                        UIManager.instance.ShowTips("成功去除底部广告" + (Global_Data.Instance.ShieldBannerAdsSeconds / 60) + "分钟");
                        Global_Data.Instance.SaveRemoveBannerTime();
                        RemoveBanner.gameObject.SetActive(false);
                        RemoveBannerTime2.text = "免广告时间";
                        ddt = System.DateTime.Now.AddSeconds(Global_Data.Instance.ShieldBannerAdsSeconds);
                    }
                });

            }
            else
            {
                // When the balance is short, isNoPay chooses ZuanShi_Panel, with an ON_UPDATE
                // naming this panel as the source, or otherwise NoMoneyUI. The banner dialog is
                // closed first in both cases.
                if (Global_Data.Instance.isNoPay)
                {
                    BannerBG.SetActive(false);
                    OpenUI("ZuanShi_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "ZuanShi_Panel", "GameResults_Panel");
                }
                else
                {
                    BannerBG.SetActive(false);
                    OpenUI("NoMoneyUI");
                }
            }
           
        });
        yourNum = UnityHelper.Find(transform, "BannerBG/BuyKuang/1/yourNum").GetComponent<Text>();
        Tips = UnityHelper.Find(transform, "BannerBG/BuyKuang/1/Tips").GetComponent<Text>();
    }

    /// <summary>
    /// Closes the guide overlay, returns to Main_Panel and broadcasts isBackType. NewHandUpdate
    /// sets that value to 95, 4, 3, 2 or 1 according to the prompt shown, and it is 0 if none was
    /// chosen.
    /// </summary>
    private void onYindaoBakc()
    {
        yindaoBG.SetActive(false);
        UIFrameWork.UIManager.instance.ShowUI("Main_Panel");
        EventCenter.Broadcast<int>(eEventType.GUIDE_TYPE, isBackType);
    }
    /// <summary>
    /// The early exits run in this order: an open pop-up blocks Back entirely, then an open banner
    /// dialog is closed, then a guide result returns to Main_Panel. After that, an AnalyseUI caller
    /// is returned to, and only then does per-type navigation run. Update also calls this method
    /// for the Android Escape key.
    /// </summary>
    private void onBack()
    {
        if (UIFrameWork.UIManager.instance.havePop())
        {
            return;
        }
        if (BannerBG.activeSelf)
        {
            BannerBG.SetActive(false);
            return;
        }
        // isGude is cleared before leaving, so a later Back from a normal result is not treated as
        // the guide. gude_won_lose tells the guide flow whether the guide puzzle was won (99) or
        // lost (98).
        if (isGude)
        {
            isGude = false;
            UIFrameWork.UIManager.instance.ShowUI("Main_Panel");
            EventCenter.Broadcast<int>(eEventType.GUIDE_TYPE, this.gude_won_lose);
        }
        else
        {
            // If the previous UI exUI is an AnalyseUI, this panel is simply closed to reveal it.
            // Type.GetType returns null for a name it cannot resolve, and then the comparison is
            // false and navigation continues.
            if (exUI != null&& exUI.GetType()== Type.GetType("AnalyseUI"))
            {
                CloseUI();
                return;
            }
            // Each branch opens a panel through ShowUI with two names. Most branches also
            // broadcast ON_UPDATE with the target panel and a second panel name. A nowType matched
            // by no branch leaves Back doing nothing.
            if (nowType == AnswerType.NORMAL_LEVEL)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "Answer_Select_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "Answer_Panel");
            }
            else if (nowType == AnswerType.NORMAL_EXERCISE)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Select_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Select_Panel", "GameResults_Panel");
            }
            else if (nowType == AnswerType.PIG_LITTLECARD || nowType == AnswerType.PIG_EXERCISES)
            {
                UIFrameWork.UIManager.instance.ShowUI("Pig_Select_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Pig_Select_Panel", "GameResults_Panel");
            }
            else if (nowType == AnswerType.SPECIAL_DIAGONAL)
            {
                // For the diagonal, parity, six, killer and greater-than types, the trial label
                // "试玩" in Difficulty_Text sends the player back to SpecialPanel. Otherwise they
                // return to the table panel for that variant.
                if (Difficulty_Text.text == "试玩")
                {
                    UIFrameWork.UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "DiagonalPanel");
                }
            }
            else if (nowType == AnswerType.DAILY_CHALLENGE)
            {
                UIFrameWork.UIManager.instance.ShowUI("DailyChallenge_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "DailyChallenge_Panel", "GameResults_Panel");
            }
            else if (nowType == AnswerType.QRCODE)
            {
                // QR-code puzzles return to Main_Panel and broadcast no ON_UPDATE.
                UIFrameWork.UIManager.instance.ShowUI("Main_Panel", "LoginUI");
            }
            else if (nowType == AnswerType.SPECIAL_FOUR)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourPanel");
            }
            else if (nowType == AnswerType.SPECIAL_PARITY)
            {
                if (Difficulty_Text.text == "试玩")
                {
                    UIFrameWork.UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "ParityPanel");
                }
            }
            else if (nowType == AnswerType.SPECIAL_SIX)
            {
                if (Difficulty_Text.text == "试玩")
                {
                    UIFrameWork.UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixPanel");
                }
            }
            else if (nowType == AnswerType.SPECIAL_KILLER)
            {
                if (Difficulty_Text.text == "试玩")
                {
                    UIFrameWork.UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "KillerPanel");
                }
            }
            else if (nowType == AnswerType.SPECIAL_GREATERTHAN)
            {
                if (Difficulty_Text.text == "试玩")
                {
                    UIFrameWork.UIManager.instance.ShowUI("SpecialPanel", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "GreaterthanPanel");
                }
            }
            else if (nowType == AnswerType.UGC_ANSWER)
            {
                // The same platform condition (iPhone, or PlatformAD_Index equal to 6) is used by
                // NewHandUpdate for its last prompt. Here it chooses ToolUI over Main_Panel as the
                // return target for user-made puzzles.
                if (Application.platform == RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
                {
                    UIFrameWork.UIManager.instance.ShowUI("ToolUI", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Main_Panel");
                }
            }
            else if (nowType == AnswerType.BlUESKY_SIX)
            {
                UIFrameWork.UIManager.instance.ShowUI("BlueSkyTablePanel", "BlueSkySelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "BlueSkyTablePanel", "SixPanel");
            }
            else if (nowType == AnswerType.BlUESKY_NINE)
            {
                UIFrameWork.UIManager.instance.ShowUI("BlueSkyTablePanel", "BlueSkySelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "BlueSkyTablePanel", "Answer_Panel");
            }
            else if (nowType == AnswerType.SPECIAL_FOUR_DIAGONAL)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourDiagonalPanel");
            }
            else if (nowType == AnswerType.SPECIAL_FOUR_PARITY)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourParityPanel");
            }
            else if (nowType == AnswerType.SPECIAL_FOUR_KILLER)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourKillPanel");
            }
            else if (nowType == AnswerType.SPECIAL_SIX_DIAGONAL)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixDiagonalPanel");
            }
            else if (nowType == AnswerType.SPECIAL_SIX_PARITY)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixParityPanel");
            }
            else if (nowType == AnswerType.SPECIAL_SIX_KILLER)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixKillPanel");
            }
            else if (nowType == AnswerType.SPECIAL_FOUR_GREATERTHAN)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourGreaterthanPanel");
            }
            else if (nowType == AnswerType.SPECIAL_SIX_GREATERTHAN)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixGreaterthanPanel");
            }
            else if (nowType == AnswerType.SPECIAL_CONTINUE_FOUR)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "FourContinuePanel");
            }
            else if (nowType == AnswerType.SPECIAL_CONTINUE_SIX)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SixContinuePanel");
            }
            else if (nowType == AnswerType.SPECIAL_CONTINUE_NINE)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SpecialSelectPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "ContinuePanel");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_NINE)
            {
                // Every silk-road type returns to SilkRoadPanel's table. The ON_UPDATE name
                // differs per variant.
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkNine");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_JC)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkJC");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_DIAGONAL)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkDiagonal");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_PARITY)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkParity");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_NOCONTINUE)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkNoContinue");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_BL)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkBL");
            }
            else if (nowType == AnswerType.SPECIAL_SILKROAD_KILLER)
            {
                UIFrameWork.UIManager.instance.ShowUI("Answer_Table_Panel", "SilkRoadPanel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Table_Panel", "SilkKiller");
            }
            else if (nowType == AnswerType.HOUR_CHALLENGE)
            {
                UIFrameWork.UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "GameResults_Panel");
            }
            else if (nowType == AnswerType.CILIFANG_FOUR)
            {
                // All three CILIFANG sizes return to the same answer panel with the same ON_UPDATE
                // arguments.
                UIFrameWork.UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Answer_Panel", "GameResults_Panel");
            }
            else if (nowType == AnswerType.CILIFANG_SIX)
            {
                UIFrameWork.UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Answer_Panel", "GameResults_Panel");
            }
            else if (nowType == AnswerType.CILIFANG_NINE)
            {
                UIFrameWork.UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Answer_Panel", "GameResults_Panel");
            }
        }
    }

    /// <summary>
    /// isGude is true only between a WIN_LOSE_GUIDE result and either the next WIN_LOSE result or
    /// the Back press that consumes it.
    /// </summary>
    private bool isGude = false;
    /// <summary>
    /// The bottom banner is hidden whenever the panel appears. On Android with the Shanhu banner
    /// this is done through the current activity's hideBanner; otherwise DisposeBanner is called.
    /// The full-screen video is preloaded so onWin_Lose can show it at once.
    /// </summary>
    private void OnEnable()
    {
        if (ADManager.Instance.isShanhuBanner && Application.platform==RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            //获取当前activity
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }

        ADManager.Instance.LoadExpressFullScreenVideoAd();
        // The generic argument lists must match the Broadcast calls exactly. OnDisable removes the
        // same pairs, so a hidden panel receives no results and re-enabling does not stack
        // handlers.
        EventCenter.AddListener<bool, int, Dictionary<string, object>,string, AnswerType>(eEventType.WIN_LOSE, onWin_Lose);
        EventCenter.AddListener< bool, int>(eEventType.WIN_LOSE_GUIDE, onGuide_Win_Lose);
        // LoadAD is called here and again in onADClose after each video, so a video is requested
        // before the next LookMoive or Moive tap.
        ADManager.Instance.LoadAD();
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<bool, int, Dictionary<string, object>, string, AnswerType>(eEventType.WIN_LOSE, onWin_Lose);
        EventCenter.RemoveListener<bool, int>(eEventType.WIN_LOSE_GUIDE, onGuide_Win_Lose);
    }
    /// <summary>
    /// Replays the same puzzle. This panel closes first, then the answer panel for nowType opens,
    /// and GAME_INFO carries nowType with an empty string and false. record_Answer is left
    /// unchanged, so the puzzle stored there is the one replayed.
    /// </summary>
    private void Restart()
    {
        CloseUI();
        if (nowType == AnswerType.NORMAL_EXERCISE)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Answer_Select_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.NORMAL_LEVEL)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.PIG_LITTLECARD || nowType == AnswerType.PIG_EXERCISES)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Pig_Select_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.DAILY_CHALLENGE)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_DIAGONAL)
        {
            // Several types share FourPanel or SixPanel as their answer panel. The GAME_INFO
            // broadcast carries nowType, which is what differs between them.
            UIFrameWork.UIManager.instance.ShowUI("DiagonalPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.QRCODE)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_FOUR)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_PARITY)
        {
            UIFrameWork.UIManager.instance.ShowUI("ParityPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_SIX)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_KILLER)
        {
            UIFrameWork.UIManager.instance.ShowUI("KillerPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_GREATERTHAN)
        {
            UIFrameWork.UIManager.instance.ShowUI("GreaterthanPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.UGC_ANSWER)
        {
            UIFrameWork.UIManager.instance.ShowUI("UGC_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.BlUESKY_SIX)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "BlueSkyTablePanel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.BlUESKY_NINE)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "BlueSkyTablePanel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_FOUR_DIAGONAL)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_FOUR_PARITY)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_FOUR_KILLER)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_SIX_DIAGONAL)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_SIX_PARITY)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_SIX_KILLER)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_FOUR_GREATERTHAN)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_SIX_GREATERTHAN)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_CONTINUE_NINE)
        {
            UIFrameWork.UIManager.instance.ShowUI("ContinuePanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_CONTINUE_SIX)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.SPECIAL_CONTINUE_FOUR)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType >= AnswerType.SPECIAL_SILKROAD_NINE && nowType <= AnswerType.SPECIAL_SILKROAD_KILLER)
        {
            UIFrameWork.UIManager.instance.ShowUI("SilkRoadAnswerPanel", "Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.CILIFANG_FOUR)
        {
            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "CiLiFang_Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.CILIFANG_SIX)
        {
            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "CiLiFang_Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }
        else if (nowType == AnswerType.CILIFANG_NINE)
        {
            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "CiLiFang_Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "", false);
        }

        Debuger.Log("重新" + nowType);
    }

    /// <summary>
    /// Loads the following puzzle. NORMAL_EXERCISE asks the server for a random puzzle at the
    /// current level. Other types either fetch the next puzzle in the current level's list, stop
    /// with a tip at the last puzzle, or move to the next level through GetNewLevelNext.
    /// </summary>
    public void onNext()
    {
        Dictionary<string, object> dt;
        if (nowType == AnswerType.NORMAL_EXERCISE)
        {
            dt = new Dictionary<string, object>();
            // isRandom 1 with type 1 and the stored level asks for a random exercise puzzle. On
            // success the id, answer, info and level are overwritten, data is cleared and
            // GAME_INFO is sent with "Random".
            dt.Add("isRandom", 1);
            dt.Add("type", 1);
            dt.Add("level", Global_Data.Instance.record_Answer[(int)AnswerType.NORMAL_EXERCISE].level);
            AnswerService.getGame(this, dt, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                        // Answer_Panel is opened before the record is written. The GAME_INFO
                        // broadcast comes only after every record field is updated, so the
                        // listener reads the new puzzle.
                        UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Answer_Select_Panel");
                        if (obj == null)
                        {
                            return;
                        }
                        JsonData getGame = (JsonData)obj;
                        if (null == getGame)
                        {
                            return;
                        }
                        Global_Data.Instance.record_Answer[(int)AnswerType.NORMAL_EXERCISE].libraryId = getGame["gameInfo"]["libraryId"].ToString();
                        string sudokuAnswer = getGame["gameInfo"]["sudokuAnswer"].ToString();
                        string sudokuInfo = getGame["gameInfo"]["sudokuInfo"].ToString();
                        Global_Data.Instance.record_Answer[(int)AnswerType.NORMAL_EXERCISE].sudokuAnswer = sudokuAnswer;
                        Global_Data.Instance.record_Answer[(int)AnswerType.NORMAL_EXERCISE].sudokuInfo = sudokuInfo;
                        Global_Data.Instance.record_Answer[(int)AnswerType.NORMAL_EXERCISE].level = int.Parse(getGame["gameInfo"]["level"].ToString());
                        Global_Data.Instance.record_Answer[(int)AnswerType.NORMAL_EXERCISE].data = "";
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.NORMAL_EXERCISE, "Random", false);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        }
        else
        {
            // buttonIndex and AnswerNum are stored as numeric strings, and int.Parse throws on
            // other text. When buttonIndex is at least AnswerNum, the current puzzle is the last
            // of this level's list. For example, "5" of "5" goes to the end handling, while "3" of
            // "5" fetches the next puzzle.
            Debuger.Log(int.Parse(Global_Data.Instance.record_Answer[(int)nowType].buttonIndex) + "-----" + int.Parse(Global_Data.Instance.record_Answer[(int)nowType].AnswerNum));
            if (int.Parse(Global_Data.Instance.record_Answer[(int)nowType].buttonIndex) >= int.Parse(Global_Data.Instance.record_Answer[(int)nowType].AnswerNum))
            {
                // End-of-list checks run in order and the first match wins. SPECIAL_FOUR stops at
                // level 4, the six variants at 3, most four variants at 2, and FOUR_KILLER at 3.
                // Silk-road and pig types stop at any level, and BlueSky stops at level 5. The
                // generic level-6 stop comes before the CILIFANG stop and the NORMAL_LEVEL
                // advance.
                if (nowType == AnswerType.SPECIAL_FOUR && Global_Data.Instance.record_Answer[(int)AnswerType.SPECIAL_FOUR].level == 4)
                {
                    UIManager.instance.ShowTips("恭喜你通关所有题目，更多内容敬请期待");
                    return;
                }
                else if ((nowType == AnswerType.SPECIAL_SIX_DIAGONAL || nowType == AnswerType.SPECIAL_SIX_PARITY || nowType == AnswerType.SPECIAL_SIX_KILLER || nowType == AnswerType.SPECIAL_SIX_GREATERTHAN || nowType == AnswerType.SPECIAL_CONTINUE_SIX)
            && Global_Data.Instance.record_Answer[(int)nowType].level == 3)
                {
                    UIManager.instance.ShowTips("恭喜你通关所有题目，更多内容敬请期待");
                    return;
                }
                else if ((nowType == AnswerType.SPECIAL_FOUR_DIAGONAL || nowType == AnswerType.SPECIAL_FOUR_PARITY || nowType == AnswerType.SPECIAL_FOUR_GREATERTHAN || nowType == AnswerType.SPECIAL_CONTINUE_FOUR)
       && Global_Data.Instance.record_Answer[(int)nowType].level == 2)
                {
                    UIManager.instance.ShowTips("恭喜你通关所有题目，更多内容敬请期待");
                    return;
                }
                else if (nowType >= AnswerType.SPECIAL_SILKROAD_NINE && nowType <= AnswerType.SPECIAL_SILKROAD_KILLER)
                {
                    UIManager.instance.ShowTips("恭喜你通关所有题目，更多内容敬请期待");
                    return;//丝路暂时尚未完善下一关
                }
                else if (nowType == AnswerType.SPECIAL_FOUR_KILLER
             && Global_Data.Instance.record_Answer[(int)nowType].level == 3)
                {
                    UIManager.instance.ShowTips("恭喜你通关所有题目，更多内容敬请期待");
                    return;
                }
                else if ((nowType == AnswerType.PIG_LITTLECARD || nowType == AnswerType.PIG_EXERCISES))
                {
                    UIManager.instance.ShowTips("恭喜你通关该类别最后一道题目，更多内容敬请期待");
                    return;
                }
                else if (nowType == AnswerType.BlUESKY_SIX && Global_Data.Instance.record_Answer[(int)nowType].level == 5)
                {
                    UIManager.instance.ShowTips("恭喜你通关该类别最后一道题目，更多内容敬请期待");
                    return;
                }
                else if (nowType == AnswerType.BlUESKY_NINE && Global_Data.Instance.record_Answer[(int)nowType].level == 5)
                {
                    UIManager.instance.ShowTips("恭喜你通关该类别最后一道题目，更多内容敬请期待");
                    return;
                }
                else if (nowType != AnswerType.SPECIAL_FOUR && Global_Data.Instance.record_Answer[(int)nowType].level == 6)
                {
                    UIManager.instance.ShowTips("恭喜你通关所有题目，更多内容敬请期待");
                    return;
                }
                else if (nowType == AnswerType.CILIFANG_FOUR || nowType == AnswerType.CILIFANG_SIX || nowType == AnswerType.CILIFANG_NINE)
                {
                    UIManager.instance.ShowTips("恭喜你通关该类别最后一道题目，更多内容敬请期待");
                    return;
                }
                else if (nowType == AnswerType.NORMAL_LEVEL)
                {
                    // A NORMAL_LEVEL puzzle below level 6 at the end of its list moves on to the
                    // first puzzle of the next level.
                    GetNewLevelNext();
                    return;
                }

                if (Global_Data.Instance.isFunPlay[(int)nowType])
                {
                    GetNewLevelNext();
                }
                else
                {
                    GetNewLevelNext();
                }
                return;
            }
            // isRandom 0 with the current libraryId and isNext 1 asks for the puzzle after this
            // one. On success the record is overwritten and buttonIndex is incremented, for
            // example "3" to "4", before the broadcast so the answer panel receives the new index.
            dt = new Dictionary<string, object>();
            dt.Add("isRandom", 0);
            dt.Add("libraryId", Global_Data.Instance.record_Answer[(int)nowType].libraryId);
            dt.Add("isNext", 1);
            AnswerService.getGame(this, dt, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                        JsonData getGame = (JsonData)obj;
                        Debuger.Log(getGame.ToJson());
                        if (null == getGame)
                        {
                            return;
                        }
                        Global_Data.Instance.record_Answer[(int)nowType].libraryId = getGame["gameInfo"]["libraryId"].ToString();
                        string sudokuAnswer = getGame["gameInfo"]["sudokuAnswer"].ToString();
                        string sudokuInfo = getGame["gameInfo"]["sudokuInfo"].ToString();
                        Global_Data.Instance.record_Answer[(int)nowType].sudokuAnswer = sudokuAnswer;
                        Global_Data.Instance.record_Answer[(int)nowType].sudokuInfo = sudokuInfo;
                        Global_Data.Instance.record_Answer[(int)nowType].level = int.Parse(getGame["gameInfo"]["level"].ToString());
                        Global_Data.Instance.record_Answer[(int)nowType].data = "";
                        Global_Data.Instance.record_Answer[(int)nowType].buttonIndex = (int.Parse(Global_Data.Instance.record_Answer[(int)nowType].buttonIndex) + 1).ToString();

                        // The panel chosen for each type mirrors Restart's mapping. Each branch
                        // broadcasts the new buttonIndex and returns after the first match.
                        if (nowType == AnswerType.NORMAL_LEVEL)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.PIG_LITTLECARD || nowType == AnswerType.PIG_EXERCISES)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "Pig_Select_Panel");//更改为猪猪答题界面
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_DIAGONAL)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("DiagonalPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_FOUR)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_PARITY)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("ParityPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_SIX)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_KILLER)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("KillerPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_GREATERTHAN)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("GreaterthanPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_CONTINUE_NINE)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("ContinuePanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.BlUESKY_SIX)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "BlueSkyTablePanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.BlUESKY_NINE)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "BlueSkyTablePanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_SIX_DIAGONAL|| nowType == AnswerType.SPECIAL_SIX_PARITY || nowType == AnswerType.SPECIAL_SIX_KILLER|| nowType == AnswerType.SPECIAL_SIX_GREATERTHAN|| nowType == AnswerType.SPECIAL_CONTINUE_SIX)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.SPECIAL_FOUR_DIAGONAL || nowType == AnswerType.SPECIAL_FOUR_PARITY || nowType == AnswerType.SPECIAL_FOUR_KILLER || nowType == AnswerType.SPECIAL_FOUR_GREATERTHAN || nowType == AnswerType.SPECIAL_CONTINUE_FOUR)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.CILIFANG_FOUR)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "CiLiFang_Answer_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.CILIFANG_SIX)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "CiLiFang_Answer_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType == AnswerType.CILIFANG_NINE)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "CiLiFang_Answer_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }
                        else if (nowType >= AnswerType.SPECIAL_SILKROAD_NINE && nowType <= AnswerType.SPECIAL_SILKROAD_KILLER)
                        {
                            UIFrameWork.UIManager.instance.ShowUI("SilkRoadAnswerPanel", "Answer_Table_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, nowType, Global_Data.Instance.record_Answer[(int)nowType].buttonIndex, false);
                            return;
                        }

                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败：" + Global_Data.Instance.record_Answer[(int)nowType].libraryId + "下一题");
                }
            });
        }
    }

    /// <summary>
    /// Builds the server type code. Some types have fixed codes (10, 13, 14, 11, 12, 37, 38, 39).
    /// Silk-road types use their offset from SPECIAL_SILKROAD_NINE, so NINE sends 0. Any other enum
    /// value of 16 or more sends value minus 1 (20 sends 19), and lower values send value plus 1 (2
    /// sends 3). The fixed and silk-road cases are checked first, so they are never caught by the
    /// numeric rules.
    /// </summary>
    void GetNewLevelNext()
    {
        Dictionary<string, object> dt = new Dictionary<string, object>();
        if (nowType == AnswerType.SPECIAL_SIX)
        {
            dt.Add("type", 10);
        }
        else if (nowType == AnswerType.SPECIAL_KILLER)
        {
            dt.Add("type", 13);
        }
        else if (nowType == AnswerType.SPECIAL_GREATERTHAN)
        {
            dt.Add("type", 14);
        }
        else if (nowType == AnswerType.BlUESKY_SIX)
        {
            dt.Add("type", 11);
        }
        else if (nowType == AnswerType.BlUESKY_NINE)
        {
            dt.Add("type", 12);
        }
        else if (nowType == AnswerType.SPECIAL_CONTINUE_FOUR)
        {
            dt.Add("type", 37);
        }
        else if (nowType == AnswerType.SPECIAL_CONTINUE_SIX)
        {
            dt.Add("type", 38);
        }
        else if (nowType == AnswerType.SPECIAL_CONTINUE_NINE)
        {
            dt.Add("type", 39);
        }
        else if (nowType >= AnswerType.SPECIAL_SILKROAD_NINE&&nowType <= AnswerType.SPECIAL_SILKROAD_KILLER)
        {
            dt.Add("type", (int)nowType - (int)AnswerType.SPECIAL_SILKROAD_NINE);
        }
        else if ((int)nowType >= 16)
        {
            dt.Add("type", (int)nowType-1);
        }
        else
        {
            dt.Add("type", (int)nowType+1);
        }

        // BlUESKY_SIX jumps from level 3 to level 5. Every other case asks for the stored level
        // plus one, so level 4 asks for level 5.
        if (Global_Data.Instance.record_Answer[(int)nowType].level == 3 && nowType == AnswerType.BlUESKY_SIX)
        {
            dt.Add("level", 5);
        }
        else
        {
            dt.Add("level", Global_Data.Instance.record_Answer[(int)nowType].level + 1);
        }

        // The reply's suoukuLibrary list sets AnswerNum to its count, which onNext later compares
        // with buttonIndex. The first entry's libraryId is then loaded through
        // PlayNewLevelNextGame.
        dt.Add("checkRemark", 1);
        AnswerService.getSudokuLibraryUserInfo(this, dt, delegate (object obj)
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData getSudokuLibraryUserInfo = (JsonData)obj;
                Debuger.Log(getSudokuLibraryUserInfo.ToJson());
                if (null == getSudokuLibraryUserInfo)
                    return;
                int getGame_Count = getSudokuLibraryUserInfo["suoukuLibrary"].Count;
                Global_Data.Instance.record_Answer[(int)nowType].AnswerNum = getGame_Count.ToString();


                string libraryId = getSudokuLibraryUserInfo["suoukuLibrary"][0]["libraryId"].ToString();
                PlayNewLevelNextGame(libraryId);
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败" );
            }
        });
    }

    /// <summary>
    /// Fetches one known puzzle by library id, with isRandom 0 and no isNext. It overwrites the
    /// record, restarts buttonIndex at "1", and opens the answer panel for nowType with a
    /// single-name ShowUI before broadcasting GAME_INFO with "1".
    /// </summary>
    void PlayNewLevelNextGame(string libraryId)
    {
        Dictionary<string, object> dt = new Dictionary<string, object>();
        dt = new Dictionary<string, object>();
        dt.Add("isRandom", 0);
        dt.Add("libraryId", libraryId);
        AnswerService.getGame(this, dt, delegate (object obj)
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                    JsonData getGame = (JsonData)obj;
                    if (null == getGame)
                        return;
                    Global_Data.Instance.record_Answer[(int)nowType].libraryId = getGame["gameInfo"]["libraryId"].ToString();
                    string sudokuAnswer = getGame["gameInfo"]["sudokuAnswer"].ToString();
                    string sudokuInfo = getGame["gameInfo"]["sudokuInfo"].ToString();
                    Global_Data.Instance.record_Answer[(int)nowType].sudokuAnswer = sudokuAnswer;
                    Global_Data.Instance.record_Answer[(int)nowType].sudokuInfo = sudokuInfo;
                    Global_Data.Instance.record_Answer[(int)nowType].level = int.Parse(getGame["gameInfo"]["level"].ToString());
                    Global_Data.Instance.record_Answer[(int)nowType].data = "";
                    // Resetting buttonIndex to "1" restarts the comparison against the AnswerNum
                    // just stored by GetNewLevelNext, so the next onNext walks the new level's
                    // list from its start.
                    Global_Data.Instance.record_Answer[(int)nowType].buttonIndex = "1";

                    if (nowType == AnswerType.NORMAL_LEVEL)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("Answer_Panel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);

                    }
                    else if (nowType == AnswerType.SPECIAL_DIAGONAL)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("DiagonalPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.SPECIAL_FOUR || nowType == AnswerType.SPECIAL_FOUR_DIAGONAL || nowType == AnswerType.SPECIAL_FOUR_PARITY || nowType == AnswerType.SPECIAL_FOUR_KILLER || nowType == AnswerType.SPECIAL_FOUR_GREATERTHAN || nowType == AnswerType.SPECIAL_CONTINUE_FOUR)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("FourPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.SPECIAL_PARITY)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("ParityPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.SPECIAL_SIX || nowType == AnswerType.SPECIAL_SIX_DIAGONAL || nowType == AnswerType.SPECIAL_SIX_PARITY || nowType == AnswerType.SPECIAL_SIX_KILLER || nowType == AnswerType.SPECIAL_SIX_GREATERTHAN || nowType == AnswerType.SPECIAL_CONTINUE_SIX)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("SixPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType >= AnswerType.SPECIAL_SILKROAD_NINE && nowType <= AnswerType.SPECIAL_SILKROAD_KILLER)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("SilkRoadAnswerPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.SPECIAL_KILLER)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("KillerPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.SPECIAL_GREATERTHAN)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("GreaterthanPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.SPECIAL_CONTINUE_NINE)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("ContinuePanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.BlUESKY_SIX)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("SixPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
                    else if (nowType == AnswerType.BlUESKY_NINE)
                    {
                        UIFrameWork.UIManager.instance.ShowUI("Answer_Panel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, nowType, "1", false);
                    }
            }
            else
            {
                UIFrameWork.UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败：" + libraryId);
            }
        });
    }
    /// <summary>
    /// Opens ShareUI and sends nowType with WinUseTime, which onWin_Lose has already clamped to at
    /// least 1.
    /// </summary>
    private void Share()
    {
        Debuger.Log("分享");
        UIFrameWork.UIManager.instance.ShowUI("ShareUI");
        EventCenter.Broadcast(eEventType.SHARE, nowType, "", WinUseTime);
    }
    /// <summary>
    /// WinUseTime is the result's time, kept for sharing. It is the value formatted as mm:ss by
    /// dividing by 60.
    /// </summary>
    int WinUseTime;
    /// <summary>
    /// libraryID is the last result's puzzle id. It is not updated for DAILY_CHALLENGE or
    /// UGC_ANSWER results, so after those it still holds the previous puzzle's id.
    /// </summary>
    string libraryID;

    /// <summary>
    /// Tips, Moive, Buy, yourNum and zuanshiIndex are all assigned inside Awake. They are read by
    /// the banner-purchase dialog.
    /// </summary>
    public Text Tips;
    public Button Moive;
    public Button Buy;
     public Text zuanshiNum;

     
    public Text yourNum;
    /// <summary>
    /// zuanshiIndex is the diamond balance cached when the banner dialog opened. Buy compares the
    /// price with this value.
    /// </summary>
    public int zuanshiIndex;
    /// <summary>
    /// ddt marks the end of the banner-free period. Update counts down to it while RemoveBanner is
    /// hidden.
    /// </summary>
    public DateTime ddt;

    /// <summary>
    /// isBackType records which guide prompt NewHandUpdate opened. onYindaoBakc broadcasts it when
    /// the player leaves the prompt.
    /// </summary>
    private int isBackType = 0;
    /// <summary>
    /// Handles a finished normal puzzle. In order, it hides the banner, restores the banner timer,
    /// resets per-result buttons, records the type and id, clamps times and clears the saved
    /// in-progress state. It then fills the texts and runs the win or lose branch with its server
    /// calls. Trial, solver, daily and hour results return early from the branches.
    /// </summary>
    void onWin_Lose(bool isWin, int Time, Dictionary<string, object> send, string Name, AnswerType type)
    {
        isGude = false;
        

        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            //获取当前activity
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }

        // When a banner-free period is stored, haveOutBannerTime writes its time into ddt. Adding
        // ShieldBannerAdsSeconds gives the expiry shown by Update, which re-shows RemoveBanner
        // once it passes.
        if (Global_Data.Instance.haveOutBannerTime(out ddt))
        {
            RemoveBanner.gameObject.SetActive(false);
            RemoveBannerTime2.text = "免广告时间";
            ddt = ddt.AddSeconds(Global_Data.Instance.ShieldBannerAdsSeconds);
        }
        else
        {
            RemoveBanner.gameObject.SetActive(true);
            isRemoveBanner = true;
            RemoveBannerTime2.text = "去除底部广告" + (Global_Data.Instance.ShieldBannerAdsSeconds / 60) + "分钟";
        }

        // These buttons are reset first, so a state set by an earlier result (ranking, video,
        // reward label) does not carry over.
        PaiHan.gameObject.SetActive(false);
        RestartBtn.gameObject.SetActive(true);
        LookMoive.gameObject.SetActive(false);
        ZuanName.gameObject.SetActive(false);
        nowType = type;
        if (type != AnswerType.DAILY_CHALLENGE && type != AnswerType.UGC_ANSWER)
        {
            libraryID = send["libraryId"].ToString();
        }

    
        // A stored time of 0 or less becomes 1, matching the clamp on Time. The (int) cast
        // unboxes, so the value under "time" must be a boxed int or the cast throws.
        if (send.ContainsKey("time") && (int)send["time"] <= 0)
        {
            send["time"] = 1;
        }

        if (Time <= 0)
        {
            Time = 1;
        }
        WinUseTime = Time;
        // Removes the saved in-progress state of the finished puzzle from AnswerTemporaryData.
        // Hour-challenge rows are matched by libraryId, with single quotes doubled so a'b becomes
        // 'a''b'. Other rows are matched by typeId equal to (int)type. CloseConnection runs
        // whether or not the open succeeded.
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            if (type == AnswerType.HOUR_CHALLENGE)
            {
                DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[1] { "libraryId" }, new string[] { "=" }, new string[] { "'" + libraryID.Replace("'", "''") + "'" });
            }
            else
            {
                DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[1] { "typeId" }, new string[] { "=" }, new string[] { ((int)type).ToString() });
            }
        }
        DBManager.Instance.CloseConnection();
        Difficulty_Text.text = Name;
        // Time 125 shows "02:05". PadLeft only pads, so 6000 shows "100:00".
        Time_Text.text = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');
        // "暂无记录" stays as the best-time text when no earlier log is returned. The badge and all
        // hour-challenge markers are hidden until the server replies.
        Best_Time_Text.text = "暂无记录";
        Best_Time_NEW_Text.gameObject.SetActive(false);
        FastTime.gameObject.SetActive(false);
        FastTime.transform.GetChild(0).gameObject.SetActive(false);
        FastTime.transform.GetChild(3).gameObject.SetActive(false);
        FastTime.transform.GetChild(4).gameObject.SetActive(false);
        OutBanner.transform.GetChild(3).gameObject.SetActive(false);
        OutBanner.transform.GetChild(4).gameObject.SetActive(false);
        if (Global_Data.Instance.getUserisVIP())
        {
            OutBanner.gameObject.SetActive(false);
        }
        else
        {
            OutBanner.gameObject.SetActive(true);
        }

        // Child 2 beside the time text holds the rank in brackets. It is cleared here and filled
        // only from an hour challenge's myTimeOrder.
        Time_Text.transform.parent.GetChild(2).GetComponent<Text>().text = "";

        // The result block starts at y -40. A reward row from the save response moves it down to
        // -140 to make room.
        Production.transform.localPosition = new Vector3(0, -40, 0);
        if (isWin)
        {
            #region   展示激励视频
      
            // Full-screen ad pacing on a win. The listed types (hour, daily, UGC and most nine-
            // and six-size specials) skip this block, daily challenge has its own rules in the
            // next branch, and the rest accumulate toward an ad.
            if (type != AnswerType.HOUR_CHALLENGE && type != AnswerType.DAILY_CHALLENGE && type != AnswerType.UGC_ANSWER && type != AnswerType.SPECIAL_SIX_KILLER && type != AnswerType.SPECIAL_SIX_GREATERTHAN && type != AnswerType.SPECIAL_CONTINUE_SIX && type != AnswerType.SPECIAL_DIAGONAL && type != AnswerType.SPECIAL_PARITY && type != AnswerType.SPECIAL_GREATERTHAN && type != AnswerType.SPECIAL_KILLER && type != AnswerType.SPECIAL_CONTINUE_NINE)
            {
                int ee = 0;
                int.TryParse(Global_Data.Instance.record_Answer[(int)type].buttonIndex, out ee);

                // NORMAL_LEVEL at level 1 skips ads up to buttonIndex 15. TryParse leaves ee at 0
                // for non-numeric text, which also lands in the skip.
                if (type == AnswerType.NORMAL_LEVEL && Global_Data.Instance.record_Answer[(int)type].level == 1 && ee <= 15)//第一关前15个不弹出
                {
                    Debuger.Log(Global_Data.Instance.record_Answer[(int)type].level + "---" + ee + "不执行AD");

                }
                else
                {
                    // Ads are only counted when AutoShowAd is 0.
                    if (Global_Data.Instance.AutoShowAd == 0)
                    {
                        int value2 = 0;
                        try
                        {
                            // The try only guards reading record_Answer. Any exception there
                            // selects index 0 of fullIndex_Add, which is the same as level 1.
                            value2 = Global_Data.Instance.record_Answer[(int)type].level - 1;
                        }
                        catch
                        {
                            value2 = 0;
                        }
                        TalkingdataManager.Instance.Event("must_moive_normal");
                        Debuger.Log("AD增加：" + ADManager.Instance.fullIndex_Add[value2]);
                        ADManager.Instance.fullIndex_gameResults += ADManager.Instance.fullIndex_Add[value2];
                        // The increment for the level is added until the maximum is reached, and
                        // then the maximum is subtracted. With an increment of 30, a maximum of
                        // 100 and a counter at 80, the sum 110 becomes 10 and an ad plays unless
                        // the user is VIP. The counter is saved either way.
                        if (ADManager.Instance.fullIndex_gameResults >= ADManager.Instance.fullIndex_gameResults_Max)
                        {
                            ADManager.Instance.fullIndex_gameResults -= ADManager.Instance.fullIndex_gameResults_Max;
                            if (!Global_Data.Instance.getUserisVIP())
                            {
                                ADManager.Instance.ShowExpressFullScreenVideoAd((i) => {

                                });
                            }
                        }
                        ADManager.Instance.SaveFullADIndex();
                    }
                }

            }
            else if (type == AnswerType.DAILY_CHALLENGE)
            {
                if (Global_Data.Instance.AutoShowAd == 0)
                {
                    TalkingdataManager.Instance.Event("must_moive_daily");
                    // The first daily-challenge win with fullIndex_DailyChallenge at 1 shows an ad
                    // at once (unless VIP), sets it to 2 and resets the shared counter. Later
                    // daily wins follow the counter rule above.
                    if (ADManager.Instance.fullIndex_DailyChallenge == 1)
                    {
                        ADManager.Instance.fullIndex_DailyChallenge = 2;
                        ADManager.Instance.fullIndex_gameResults = 0;
                        if (!Global_Data.Instance.getUserisVIP())
                        {
                            ADManager.Instance.ShowExpressFullScreenVideoAd((i) => {

                            });
                        }
                    }
                    else
                    {
                        int value2 = 0;
                        try
                        {
                            value2 = Global_Data.Instance.record_Answer[(int)type].level - 1;
                        }
                        catch
                        {
                            value2 = 0;
                        }
                        ADManager.Instance.fullIndex_gameResults += ADManager.Instance.fullIndex_Add[value2];
                        if (ADManager.Instance.fullIndex_gameResults >= ADManager.Instance.fullIndex_gameResults_Max)
                        {
                            ADManager.Instance.fullIndex_gameResults -= ADManager.Instance.fullIndex_gameResults_Max;
                            if (!Global_Data.Instance.getUserisVIP())
                            {
                                ADManager.Instance.ShowExpressFullScreenVideoAd((i) => {

                                });
                            }
                        }
                        ADManager.Instance.SaveFullADIndex();
                    }
                }

            }
            #endregion
            MusicManager.instance.playEffect("win");
            SendingDataTips.gameObject.SetActive(true);
            Lose.gameObject.SetActive(false);
            Win.gameObject.SetActive(true);
            WinL.fillAmount = 0;
            WinR.fillAmount = 0;
            // Win animation chain: the cup grows from zero height over 1 second, then the title
            // drops from scale 3 to 1 in 0.5 seconds, and then both side images fill over 1
            // second.
            WinCup.transform.localScale = new Vector3(1, 0, 1);
            WinName.gameObject.SetActive(false);
            WinCup.transform.DOScale(Vector3.one, 1).SetEase(Ease.InQuart).OnComplete(delegate
            {
                WinName.gameObject.SetActive(true);
                WinName.transform.localScale = new Vector3(3, 3, 3);
                WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(delegate
                {
                    DOTweenModuleUI.DOFillAmount(WinL, 1, 1);
                    DOTweenModuleUI.DOFillAmount(WinR, 1, 1);
                });
            });
            // canSendApp moves from 1 to 2 and is saved before the rating prompt shows, so the
            // prompt appears once.
            if (Global_Data.Instance.canSendApp == 1)
            {
                Global_Data.Instance.canSendApp = 2;
                Global_Data.Instance.SaveGrade();
                UIManager.instance.ShowAppGrade();
            }

            // Sharing is offered only for the five base types. Other types whose Name is the trial
            // label "试玩" or the solver label "解题器" stop here, with no save, no best time and no
            // Next button.
            if (type == AnswerType.NORMAL_LEVEL || type == AnswerType.NORMAL_EXERCISE || type == AnswerType.DAILY_CHALLENGE || type == AnswerType.PIG_LITTLECARD || type == AnswerType.PIG_EXERCISES)
            {
                ShareBtn.gameObject.SetActive(true);
            }
            else
            {
                ShareBtn.gameObject.SetActive(false);
                if (Name == "试玩")
                {
                    BestTime.gameObject.SetActive(false);
                    NextBtn.gameObject.SetActive(false);
                    SendingDataTips.gameObject.SetActive(false);
                    return;
                }
                else if (Name == "解题器")
                {
                    BestTime.gameObject.SetActive(false);
                    NextBtn.gameObject.SetActive(false);
                    SendingDataTips.gameObject.SetActive(false);
                    return;
                }
            }

            // A daily-challenge win is saved with saveDailyOrUpdateGameLog. A failed save only
            // shows a tip. Best time and Next stay hidden, and the method returns before the
            // fastest-log lookup.
            if (type == AnswerType.DAILY_CHALLENGE)
            {
                //保存进度
                AnswerService.saveDailyOrUpdateGameLog(this, send, delegate (object obj)
                {
                    if (!("success" == CommonUtil.getStatus(obj)))
                    {
                        UIManager.instance.ShowTips("保存题目进度失败");
                        Debuger.Log("保存题目进度失败" + CommonUtil.getStatus(obj));
                    }
                    SendingDataTips.gameObject.SetActive(false);
                });
                BestTime.gameObject.SetActive(false);
                NextBtn.gameObject.SetActive(false);
                return;
            }
            else if (type == AnswerType.HOUR_CHALLENGE)
            {
                // Hour-challenge wins swap Restart and Share for the ranking button and show no
                // best time or Next. The result is saved through challengeSaveOrUpdateGameLog
                // before returning.
                PaiHan.gameObject.SetActive(true);
                RestartBtn.gameObject.SetActive(false);
                ShareBtn.gameObject.SetActive(false);
                BestTime.gameObject.SetActive(false);
                NextBtn.gameObject.SetActive(false);
           
                AnswerService.challengeSaveOrUpdateGameLog(this, send, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData message = (JsonData)obj;
                        Debuger.Log(message.ToJson());
                        // myTimeOrder fills the rank beside the time. FastTime is shown only on a
                        // success status.
                        if (CommonUtil.hasKey(message, "myTimeOrder"))
                        {       
                            Time_Text.transform.parent.GetChild(2).GetComponent<Text>().text = "(" + message["myTimeOrder"].ToString() + ")";
                        }
                        FastTime.gameObject.SetActive(true);
                        if (CommonUtil.hasKey(message, "endDate"))
                        {
                            // endDate is a long converted by convertLongDateTime and shown as
                            // HH:mm:ss in FastTime's child 0.
                            DateTime t = CommonUtil.convertLongDateTime(long.Parse(message["endDate"].ToString()));
                            FastTime.transform.GetChild(0).GetComponent<Text>().text = t.ToString("HH:mm:ss");
                            FastTime.transform.GetChild(0).gameObject.SetActive(true);
                        }
                        // myFastOrder fills FastTime's child 2. Without it, isBlack "1" shows
                        // child 4 of both FastTime and OutBanner; any other value, or a missing
                        // key, shows child 3 of both.
                        if (CommonUtil.hasKey(message, "myFastOrder"))
                        {                    
                            FastTime.transform.GetChild(2).GetComponent<Text>().text = "(" + message["myFastOrder"].ToString() + ")";
                        }
                        else
                        {                            
                            FastTime.transform.GetChild(2).GetComponent<Text>().text = "";
                            if (CommonUtil.hasKey(message, "isBlack"))
                            {
                                if (message["isBlack"].ToString() == "1")
                                {
                                    FastTime.transform.GetChild(4).gameObject.SetActive(true);
                                    OutBanner.transform.GetChild(4).gameObject.SetActive(true);
                                }
                                else
                                {
                                    FastTime.transform.GetChild(3).gameObject.SetActive(true);
                                    OutBanner.transform.GetChild(3).gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                FastTime.transform.GetChild(3).gameObject.SetActive(true);
                                OutBanner.transform.GetChild(3).gameObject.SetActive(true);
                            }
                        }
                    }
                    SendingDataTips.gameObject.SetActive(false);
                });
                return;
            }
            else
            {
                // Default for the remaining wins: best time and Next are shown with the lock
                // marker off. QR-code puzzles then hide both, and pig types hide the best time.
                BestTime.gameObject.SetActive(true);
                NextBtn.gameObject.SetActive(true);
                NextBtn.transform.GetChild(0).gameObject.SetActive(false);
                
                if (type == AnswerType.QRCODE)
                {
                    BestTime.gameObject.SetActive(false);
                    NextBtn.gameObject.SetActive(false);
                }
                else if (type == AnswerType.PIG_LITTLECARD || type == AnswerType.PIG_EXERCISES)
                {
                    BestTime.gameObject.SetActive(false);
                }
                else if (type == AnswerType.SPECIAL_FOUR_DIAGONAL || type == AnswerType.SPECIAL_FOUR_PARITY || type == AnswerType.SPECIAL_FOUR_KILLER
                    || type == AnswerType.SPECIAL_SIX_DIAGONAL || type == AnswerType.SPECIAL_SIX_PARITY || type == AnswerType.SPECIAL_SIX_KILLER
                    || type == AnswerType.SPECIAL_FOUR_GREATERTHAN || type == AnswerType.SPECIAL_SIX_GREATERTHAN || type == AnswerType.SPECIAL_CONTINUE_FOUR
                    || type == AnswerType.SPECIAL_CONTINUE_SIX
                     || type == AnswerType.SPECIAL_GREATERTHAN|| type == AnswerType.SPECIAL_KILLER|| type == AnswerType.SPECIAL_PARITY|| type == AnswerType.SPECIAL_DIAGONAL|| type == AnswerType.SPECIAL_CONTINUE_NINE)
                {
                    // For special types, the Special_Button entry for the type decides the lock
                    // marker. islock without vipFunPlay turns on NextBtn's child 0, which makes
                    // the Next click in Awake open TrySpecial_Panel instead.
                    Special_Button sb = Global_Data.Instance.SB_List.Find(delegate (Special_Button a) { return a.answerType == type; });
                    if (sb.islock && !sb.vipFunPlay)
                    {
                        NextBtn.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
                // Saves the result with saveOrUpdateGameLog. A failed status shows a tip and hides
                // Next, and SendingDataTips is hidden in both cases.
                AnswerService.saveOrUpdateGameLog(this, send, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData message = (JsonData)obj;
                        // A "receive" value means diamonds were granted. Level and pig wins label
                        // it as the first-clear reward. Exercise wins label it as the challenge
                        // reward and also show LookMoive for the doubling video. The amount is
                        // kept in iZuanNum.
                        if (CommonUtil.hasKey(message, "receive"))
                        {
                            if (type == AnswerType.NORMAL_LEVEL|| type == AnswerType.PIG_LITTLECARD|| type == AnswerType.PIG_EXERCISES)
                            {
                                Production.transform.localPosition = new Vector3(0, -140f, 0);
                                ZuanName.gameObject.SetActive(true);
                                ZuanName.text = "首次通关奖励";
                                Zuan.gameObject.SetActive(true);
                                iZuanNum = int.Parse(message["receive"].ToString());
                                ZuanNum.text = "+" + message["receive"];
                            }
                            else if (type == AnswerType.NORMAL_EXERCISE)
                            {
                                if (CommonUtil.hasKey(message, "receive"))
                                {
                                    Production.transform.localPosition = new Vector3(0, -140f, 0);
                                    ZuanName.gameObject.SetActive(true);
                                    ZuanName.text = "挑战奖励";
                                    Zuan.gameObject.SetActive(true);
                                    iZuanNum = int.Parse(message["receive"].ToString());
                                    ZuanNum.text = "+" + message["receive"];
                                    LookMoive.gameObject.SetActive(true);
                                }
                                else
                                {
                                    Production.transform.localPosition = new Vector3(0, -140f, 0);
                                    ZuanName.gameObject.SetActive(true);
                                    ZuanName.text = "当天奖励已达上限";
                                    Zuan.gameObject.SetActive(false);
                                }
                            }
                        }
                        Debuger.Log(message.ToJson());
                        // The cache key joins the enum name and the level, so NORMAL_LEVEL at
                        // level 2 gives "NORMAL_LEVEL_2". The returned logId is written into entry
                        // buttonIndex minus one, so buttonIndex "3" updates suoukuLibrary[2].
                        int suoukuLibrary_index = 1;
                        try
                        {
                            suoukuLibrary_index = Global_Data.Instance.record_Answer[(int)type].level;
                        }
                        catch
                        {
                            suoukuLibrary_index = 1;
                        }
                        if (Global_Data.Instance.AnswerButton_List.ContainsKey(type + "_" + suoukuLibrary_index))
                        {
                            Debug.Log(Global_Data.Instance.AnswerButton_List[type + "_" + suoukuLibrary_index].ToJson());
                            if (CommonUtil.hasKey(message, "logId"))
                            {
                                Global_Data.Instance.AnswerButton_List[type + "_" + suoukuLibrary_index]["suoukuLibrary"][int.Parse(Global_Data.Instance.record_Answer[(int)type].buttonIndex) - 1]["logId"] = message["logId"].ToString();

                            }
                        }


                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        NextBtn.gameObject.SetActive(false);
                        Debuger.Log("获取失败：");
                    }
                    SendingDataTips.gameObject.SetActive(false);
                });

                // The guide overlay is hidden first. NewHandUpdate may reopen it, and it only runs
                // while FinishGuide is not 3.
                yindaoBG.SetActive(false);
                if (Global_Data.Instance.FinishGuide != 3)
                {
                    NewHandUpdate();
                }
            }

            // The fastest-log lookup is reached by wins that did not return earlier: normal
            // levels, exercises, pig, QR-code and the special or other types that were not trial
            // or solver runs.
            Dictionary<string, object> dt = new Dictionary<string, object>();
            dt.Add("libraryId", send["libraryId"]);
            AnswerService.getGameLogByLibraryIdFastest(this, dt, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if (null == obj)
                    {
                        return;
                    }
                    JsonData message = (JsonData)obj;
                    if (null == message)
                    {
                        return;
                    }
                    Debuger.Log(message.ToJson());
                    if (CommonUtil.hasKey(message, "log") && CommonUtil.hasKey(message["log"], "logId"))
                    {
                        // The stored fastest time is compared with this run. With 300 stored and
                        // 280 now, "04:40" shows with the NEW badge, and a tie also counts as new.
                        // With 320 now, the stored "05:00" is shown without the badge.
                        int time = int.Parse(message["log"]["time"].ToString());
                        int time_new = (int)send["time"];
                        if (time_new <= time)
                        {
                            Best_Time_NEW_Text.gameObject.SetActive(true);
                            Best_Time_NEW_Text.transform.localScale = new Vector3(3, 3, 3);
                            Best_Time_NEW_Text.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                            Best_Time_Text.text = (time_new / 60).ToString().PadLeft(2, '0') + ":" + (time_new % 60).ToString().PadLeft(2, '0');
                        }
                        else
                        {
                            Best_Time_Text.text = (time / 60).ToString().PadLeft(2, '0') + ":" + (time % 60).ToString().PadLeft(2, '0');
                        }
                    }
                    else
                    {
                        // No earlier log means this is the first completion, so the current time
                        // is the best and gets the badge.
                        int time_new = (int)send["time"];
                        Best_Time_NEW_Text.gameObject.SetActive(true);
                        Best_Time_NEW_Text.transform.localScale = new Vector3(3, 3, 3);
                        Best_Time_NEW_Text.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                        Best_Time_Text.text = (time_new / 60).ToString().PadLeft(2, '0') + ":" + (time_new % 60).ToString().PadLeft(2, '0');
                        isRemoveBanner = true;
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败：");
                }
            });
        }
        else
        {
            // Lose path. The lose art replaces the win art and Share is hidden. Daily and hour
            // challenges show neither best time nor Next, and the hour challenge also hides
            // Restart.
            MusicManager.instance.playEffect("lose");
            Lose.gameObject.SetActive(true);
            Win.gameObject.SetActive(false);
            ShareBtn.gameObject.SetActive(false);
            if (type == AnswerType.DAILY_CHALLENGE)
            {
                BestTime.gameObject.SetActive(false);
                NextBtn.gameObject.SetActive(false);
                return;
            }
            else if (type == AnswerType.HOUR_CHALLENGE)
            {
                ShareBtn.gameObject.SetActive(false);
                BestTime.gameObject.SetActive(false);
                NextBtn.gameObject.SetActive(false);
                RestartBtn.gameObject.SetActive(false);
                return;
            }
            else
            {
                // Other losses show the stored best time but never Next. Trial and solver runs
                // return before the lookup, with SendingDataTips hidden.
                BestTime.gameObject.SetActive(true);
                NextBtn.gameObject.SetActive(false);
                if (type != AnswerType.NORMAL_LEVEL && type != AnswerType.NORMAL_EXERCISE && type != AnswerType.DAILY_CHALLENGE && type != AnswerType.PIG_LITTLECARD && type != AnswerType.PIG_EXERCISES)
                {
                    ShareBtn.gameObject.SetActive(false);
                    if (Name == "试玩")
                    {
                        BestTime.gameObject.SetActive(false);
                        NextBtn.gameObject.SetActive(false);
                        SendingDataTips.gameObject.SetActive(false);
                        return;
                    }
                    else if (Name == "解题器")
                    {
                        BestTime.gameObject.SetActive(false);
                        NextBtn.gameObject.SetActive(false);
                        SendingDataTips.gameObject.SetActive(false);
                        return;
                    }
                }
            }



            // On a loss only the stored fastest time is shown, with no badge. Without a log the
            // "暂无记录" placeholder remains.
            Dictionary<string, object> dt = new Dictionary<string, object>();
            dt.Add("libraryId", send["libraryId"]);
            Debuger.Log(send["libraryId"]);
            AnswerService.getGameLogByLibraryIdFastest(this, dt, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if (null == obj)
                    {
                        return;
                    }
                    JsonData message = (JsonData)obj;
                    if (null == message)
                    {
                        return;
                    }
                    if (CommonUtil.hasKey(message, "log") && CommonUtil.hasKey(message["log"], "logId"))
                    {
                        int time = int.Parse(message["log"]["time"].ToString());
                        Best_Time_Text.text = (time / 60).ToString().PadLeft(2, '0') + ":" + (time % 60).ToString().PadLeft(2, '0');
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败：");
                }
            });
        }
    }

    /// <summary>
    /// Handles a finished guide puzzle. It marks isGude for onBack, shows the fixed difficulty
    /// label "大师" and the mm:ss time, and hides every action button and server marker. It stores 99
    /// (win) or 98 (loss) both in gude_won_lose and through SaveGuidePlan. No result is saved
    /// through AnswerService here.
    /// </summary>
    private void onGuide_Win_Lose(bool isWin, int Time)
    {
        isGude = true;

        if (Time < 1)
        {
            Time = 1;
        }

        Difficulty_Text.text = "大师";
        Time_Text.text = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');


        ZuanName.gameObject.SetActive(false);
        PaiHan.gameObject.SetActive(false);
        ShareBtn.gameObject.SetActive(false);
        BestTime.gameObject.SetActive(false);
        NextBtn.gameObject.SetActive(false);
        RestartBtn.gameObject.SetActive(false);
        LookMoive.gameObject.SetActive(false);
        FastTime.gameObject.SetActive(false);
        OutBanner.transform.GetChild(3).gameObject.SetActive(false);
        OutBanner.transform.GetChild(4).gameObject.SetActive(false);
        SendingDataTips.gameObject.SetActive(false);
        if (isWin)
        {
            gude_won_lose = 99;
            Global_Data.Instance.SaveGuidePlan(99);

            MusicManager.instance.playEffect("win");
            Lose.gameObject.SetActive(false);
            Win.gameObject.SetActive(true);
            WinL.fillAmount = 0;
            WinR.fillAmount = 0;
            WinCup.transform.localScale = new Vector3(1, 0, 1);
            WinName.gameObject.SetActive(false);
            WinCup.transform.DOScale(Vector3.one, 1).SetEase(Ease.InQuart).OnComplete(delegate
            {
                WinName.gameObject.SetActive(true);
                WinName.transform.localScale = new Vector3(3, 3, 3);
                WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(delegate
                {
                    DOTweenModuleUI.DOFillAmount(WinL, 1, 1);
                    DOTweenModuleUI.DOFillAmount(WinR, 1, 1);
                });
            });
        }
        else
        {
            gude_won_lose = 98;
            Global_Data.Instance.SaveGuidePlan(98);

            MusicManager.instance.playEffect("lose");
            Lose.gameObject.SetActive(true);
            Win.gameObject.SetActive(false);
        }


        // While the guide is unfinished, guide type 1 is reported with saveGuideSchedule. On
        // success, 1 is added to GuideType if absent, GuideTime is reset to 0 and updateGuideTime
        // is called.
        if(Global_Data.Instance.FinishGuide != 3)
        {
            Dictionary<string, object> st = new Dictionary<string, object>();
            st.Add("type", 1);
            UserService.saveGuideSchedule(this, st, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData ss = (JsonData)obj;
                    Debuger.Log("---------------" + ss.ToJson());

                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                    {
                        Global_Data.Instance.GuideType.Add(1);
                    }
                    Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                    Global_Data.Instance.GuideTime = 0f;
                    Global_Data.Instance.updateGuideTime();
                }
            });
        }
    }


    /// <summary>
    /// Chooses the next guide prompt after a normal win. FinishGuide 1 and 2 follow separate tracks
    /// with different thresholds. Enough completed guide types finishes the guide; otherwise stages
    /// are checked from the latest to the earliest, and the first match opens yindaoBG and returns,
    /// so one call shows at most one prompt.
    /// </summary>
    private void NewHandUpdate()
    {
        if (Global_Data.Instance.FinishGuide == 1)
        {
            // With at least 7 guide types on track 1 (5 on track 2), the guide completes. The VIP
            // prompt with isBackType 95 appears only on iPhone or when PlatformAD_Index is 6.
            if (Global_Data.Instance.GuideType.Count >= 7)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
                {
                    yindaoBG.SetActive(true);
                    yindaoTalk.text = "你已经熟悉数独高高手的大部分功能了，最后让我跟你说一下vip吧";
                    isBackType = 95;
                }
              
                TalkingdataManager.Instance.Event("新手引导_新手_完成");
                // FinishGuide is set to 3 before the server call. The win path stops calling
                // NewHandUpdate from then on, even if updateUserInfo fails.
                Global_Data.Instance.FinishGuide = 3;
                Dictionary<string, object> dt = new Dictionary<string, object>();
                dt.Add("finishGuide", 1);
                UserService.updateUserInfo(UIManager.instance, dt, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData message = (JsonData)obj;
                        Debuger.Log(message.ToJson());
                        // When the reply contains user.finishGuide, that value is copied into the
                        // local user record held by MineController.
                        if (null != message && CommonUtil.hasKey(message, "user") && CommonUtil.hasKey(message["user"], "finishGuide"))
                        {
                            JsonData message_update = MineController.Instance.getUserDb();
                            message_update["finishGuide"] = message["user"]["finishGuide"];
                            MineController.Instance.updateUserDb(message_update);
                        }
                    }
                });
            }
            else
            {
                // Each stage needs its predecessor type present, its own type absent, a minimum
                // count and a minimum GuideTime. On track 1 these are 6 and 2100 (35*60), 5 and
                // 1500, 4 and 900, and 3 and 480. For example, GuideType containing 7 but not 2, a
                // count of 3 and a GuideTime of 500 opens the training prompt with isBackType 1.
                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 4; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 5; })
                        && Global_Data.Instance.GuideType.Count >= 6 && Global_Data.Instance.GuideTime >= 35 * 60)
                    {
                        Debuger.Log("每日目标引导");
                        isBackType = 4;
                        Global_Data.Instance.SaveGuidePlan(4);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "你有奖励没有领取，赶进前往领取吧";
                        return;
                    }
                }

                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 3; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 4; })
                        && Global_Data.Instance.GuideType.Count >= 5 && Global_Data.Instance.GuideTime >= 25 * 60)
                    {
                        Debuger.Log("特色数独引导");
                        isBackType = 3;
                        Global_Data.Instance.SaveGuidePlan(3);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "九宫数独玩腻呢？去试一下新奇的数独玩法吧！";
                        return;
                    }
                }

                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 2; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 3; })
                        && Global_Data.Instance.GuideType.Count >= 4 && Global_Data.Instance.GuideTime >= 15 * 60)
                    {
                        Debuger.Log("每日挑战引导");
                        isBackType = 2;
                        Global_Data.Instance.SaveGuidePlan(2);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "看来你已经掌握一些数独解题技巧了，现在就去试试每日挑战吧";
                        return;
                    }
                }

                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 7; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 2; })
                        && Global_Data.Instance.GuideType.Count >= 3 && Global_Data.Instance.GuideTime >= 8 * 60)
                    {
                        Debuger.Log("训练引导");
                        isBackType = 1;
                        Global_Data.Instance.SaveGuidePlan(1);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "我们为你制定一个很厉害的训练计划，赶紧去围观一下吧！";
                        return;
                    }
                }


                // When no stage prompt matched, guide type 1 is reported just as onGuide_Win_Lose
                // does, but only if GuideType lacks it.
                if (Global_Data.Instance.FinishGuide != 3)
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                    {
                        Dictionary<string, object> st = new Dictionary<string, object>();
                        st.Add("type", 1);
                        UserService.saveGuideSchedule(this, st, delegate (object obj)
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                JsonData ss = (JsonData)obj;
                                Debuger.Log("---------------" + ss.ToJson());

                                if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                                {
                                    Global_Data.Instance.GuideType.Add(1);
                                }
                                Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                                Global_Data.Instance.GuideTime = 0f;
                                Global_Data.Instance.updateGuideTime();
                            }
                        });
                    }
                }
            }
        }
        else if (Global_Data.Instance.FinishGuide == 2)
        {
            // On track 2 completion needs 5 types. The stage counts drop to 4, 3, 2 and 1 with the
            // same time limits. The stage after type 2 sends isBackType 1, and the stage after
            // type 1 sends isBackType 2.
            if (Global_Data.Instance.GuideType.Count >= 5)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
                {
                    yindaoBG.SetActive(true);
                    yindaoTalk.text = "你已经熟悉数独高高手的大部分功能了，最后让我跟你说一下vip吧";
                    isBackType = 95;
                }
              
                TalkingdataManager.Instance.Event("新手引导_老手_完成");
                Global_Data.Instance.FinishGuide = 3;
                Dictionary<string, object> dt = new Dictionary<string, object>();
                dt.Add("finishGuide", 1);
                UserService.updateUserInfo(UIManager.instance, dt, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData message = (JsonData)obj;
                        Debuger.Log(message.ToJson());
                        if (null != message && CommonUtil.hasKey(message, "user") && CommonUtil.hasKey(message["user"], "finishGuide"))
                        {
                            JsonData message_update = MineController.Instance.getUserDb();
                            message_update["finishGuide"] = message["user"]["finishGuide"];
                            MineController.Instance.updateUserDb(message_update);
                        }
                    }
                });
            }
            else
            {
                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 4; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 5; })
                        && Global_Data.Instance.GuideType.Count >= 4 && Global_Data.Instance.GuideTime >= 35 * 60)
                    {
                        Debuger.Log("每日目标引导");
                        isBackType = 4;
                        Global_Data.Instance.SaveGuidePlan(4);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "你有奖励没有领取，赶进前往领取吧";
                        return;
                    }
                }

                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 3; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 4; })
                        && Global_Data.Instance.GuideType.Count >= 3 && Global_Data.Instance.GuideTime >= 25 * 60)
                    {
                        Debuger.Log("特色数独引导");
                        isBackType = 3;
                        Global_Data.Instance.SaveGuidePlan(3);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "九宫数独玩腻呢？去试一下新奇的数独玩法吧！";
                        return;
                    }
                }

                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 2; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 3; })
                        && Global_Data.Instance.GuideType.Count >= 2 && Global_Data.Instance.GuideTime >= 15 * 60)
                    {
                        Debuger.Log("训练引导");
                        isBackType = 1;
                        Global_Data.Instance.SaveGuidePlan(1);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "忘记告诉你，我们还有一个很厉害的训练计划，赶紧去围观一下吧";
                        return;
                    }
                }

                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 2; })
                        && Global_Data.Instance.GuideType.Count >= 1 && Global_Data.Instance.GuideTime >= 8 * 60)
                    {
                        Debuger.Log("每日挑战引导");
                        isBackType = 2;
                        Global_Data.Instance.SaveGuidePlan(2);
                        yindaoBG.SetActive(true);
                        yindaoTalk.text = "果然是大神，现在就去试试为您精心挑选的每日挑战题目吧！";
                        return;
                    }
                }

                if (Global_Data.Instance.FinishGuide != 3) {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                    {
                        Dictionary<string, object> st = new Dictionary<string, object>();
                        st.Add("type", 1);
                        UserService.saveGuideSchedule(this, st, delegate (object obj)
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                JsonData ss = (JsonData)obj;
                                Debuger.Log("---------------" + ss.ToJson());

                                if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                                {
                                    Global_Data.Instance.GuideType.Add(1);
                                }
                                Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                                Global_Data.Instance.GuideTime = 0f;
                                Global_Data.Instance.updateGuideTime();
                            }
                        });
                    }
                }
            }
        }
    }

  
    

    /// <summary>
    /// Runs every frame. It keeps the guide button over Back, counts down the banner-free period
    /// and maps the Android Escape key to onBack.
    /// </summary>
    void Update()
    {
        yindaoBackBtn.transform.parent.position = BackBtn.transform.position;
        
        if (!RemoveBanner.gameObject.activeSelf)
        {
            // TimeSpan.Minutes and Seconds are components, not totals. 3725 seconds left (1 h 2
            // min 5 s) shows "02:05", and 125 seconds shows "02:05" as well.
            RemoveBannerTime.text = (ddt - DateTime.Now).Minutes.ToString().PadLeft(2, '0') + ":" + (ddt - DateTime.Now).Seconds.ToString().PadLeft(2, '0');
            // Once the expiry has passed, RemoveBanner is shown again. Its activeSelf then stops
            // this countdown on the following frames.
            if ((ddt - DateTime.Now).TotalSeconds <= 0)
            {
                RemoveBanner.gameObject.SetActive(true);
                RemoveBannerTime2.text = "去除底部广告" + (Global_Data.Instance.ShieldBannerAdsSeconds / 60) + "分钟";
            }
        }

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            onBack();
        }
     }
    /// <summary>
    /// MoiveType is set by onMoive and read by onADClose. 0 means the diamond-doubling video from
    /// LookMoive, and any other value the banner-removal video from the dialog.
    /// </summary>
    int MoiveType;
    /// <summary>
    /// Records which reward the video is for, logs an analytics event named after nowType or the
    /// banner dialog, and then starts the video.
    /// </summary>
    void onMoive(int type)
    {
        MoiveType = type;
        if (MoiveType == 0)
        {           
            TalkingdataManager.Instance.Event("GameResults_Panel_Movie_" + nowType);
        }
        else
        {
            TalkingdataManager.Instance.Event("GameResults_Panel_Movie_OutBanner");
        }
        

        // With the Shanhu flag on a non-iPhone platform, the video is requested from the Android
        // activity's onAD with this GameObject's name and 0. This path makes no direct call to
        // onADClose or onADFailed.
        if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("onAD", this.name, 0);
        }
        else
        {
            // Otherwise ADManager.Play reports success or failure through the callback. Success
            // runs onADClose and failure runs onADFailed, each with an empty transaction id.
            ADManager.Instance.Play((bool succ) => {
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
    /// <summary>
    /// Grants the video reward. A new video is loaded first. Type 0 asks receiveAdmobRewardGame for
    /// the doubled diamonds, and any other type removes the banner locally without diamonds.
    /// </summary>
    void onADClose(String transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        if (MoiveType == 0)
        {
            Dictionary<string, object> dt = new Dictionary<string, object>();
            dt.Add("libraryId", libraryID);
            dt.Add("receive", this.iZuanNum);
            AnswerService.receiveAdmobRewardGame(UIManager.instance, dt, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    LookMoive.gameObject.SetActive(false);
                    // The shown amount is twice the stored reward, so a reward of 20 displays
                    // "+40". LookMoive is hidden so the reward cannot be claimed twice from this
                    // result.
                    ZuanNum.text = "+" + (iZuanNum * 2);
                    ZuanNum.transform.DOJump(ZuanNum.transform.position, 10, 1, 0.5f).SetLoops(2);
                    UIManager.instance.ShowTips("奖励翻倍！");
                }
                else
                {
                    UIManager.instance.ShowTips("奖励请求失败");
                }

            });
        }
        else
        {

            // This mirrors a successful diamond purchase: the dialog closes, the start is saved,
            // RemoveBanner is hidden and ddt is set ShieldBannerAdsSeconds ahead for Update's
            // countdown.
            BannerBG.SetActive(false);
            UIManager.instance.ShowTips("成功去除底部广告" + (Global_Data.Instance.ShieldBannerAdsSeconds / 60) + "分钟");
            Global_Data.Instance.SaveRemoveBannerTime();
            RemoveBanner.gameObject.SetActive(false);
            ddt = System.DateTime.Now.AddSeconds(Global_Data.Instance.ShieldBannerAdsSeconds);
        }
    }//完整广告后操作
    /// <summary>
    /// Only logs that a video finished. The reward is handled in onADClose.
    /// </summary>
    void ADFinish(String transactionId)
    {
        Debug.Log("播放完成回调");
    }
    /// <summary>
    /// Shows a tip that the failure callback arrived. No reward is granted and the buttons stay as
    /// they were.
    /// </summary>
    void onADFailed(String transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }
    /// <summary>
    /// Only logs the activation event. It changes no panel state.
    /// </summary>
    void onADAppActivated(String transactionId)
    {
        Debug.Log("下载激活");
    }
}
