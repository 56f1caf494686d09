/*
 * Drives the app's main screen: a five-tab panel (course, challenge, tool or store, target, mine)
 * whose pages slide sideways when a bottom-bar toggle turns on, with a title bar, a home-page
 * banner carousel, guide overlays and several promotional pop-ups. Awake finds every child by path
 * and wires the click handlers. Bar toggles go through Click into MoveTo, which slides pages,
 * updates the header buttons and loads each tab's data. Server replies come back through callbacks
 * and refill shared state in Global_Data (chapters, settings, guide progress). OnUpdate reacts to
 * ON_UPDATE broadcasts addressed to this panel from other panels; a return from LoginUI resets
 * most of that state. Update polls the privilege flags, the daily red dot, the guide pointers and
 * the Android back key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UIFrameWork;
using DG.Tweening;
using System.IO;
using Soduko.Tool;
using Soduko.Service;
using Soduko.Sql;
using System.Linq;
using LitJson;
using System.Diagnostics;
using System.Data;
using Soduko.Controller;
using UnityEngine.Networking;

/// <summary>
/// A BaseUI form that owns all five tab pages. Click lambdas registered in Awake may refer to
/// fields assigned further down in Awake (SBG, GFBG, tequanText, target), because they only read
/// them when tapped. Several handlers rely on Bar_Toggle, MovePanel and TitleName sharing the
/// Main_BarType indexes.
/// </summary>
public class Main_Panel : BaseUI
{
    /// <summary>
    /// Header titles indexed by Main_BarType. InitBarButton overwrites slot 2 so that it matches
    /// the label it puts on the third bar toggle, and MoveTo copies the entry for the new tab into
    /// Title.
    /// </summary>
    private string[] TitleName = new string[] { "课程", "挑战", "工具", "目标", "我的" };
    /// <summary>
    /// Tab now on screen. It starts at Game, so when InitBarButton turns the Game toggle on, Click
    /// reaches MoveTo, which returns at once because the tab already matches. No slide runs at
    /// startup.
    /// </summary>
    public Main_BarType main_BarType = Main_BarType.Game;//展示模块
    /// <summary>
    /// Tab shown before the latest switch. MoveTo compares it with main_BarType to choose the slide
    /// direction. The platform redirect handlers also use it to restore that tab's unselected bar
    /// icon.
    /// </summary>
    private Main_BarType Last_main_BarType = Main_BarType.Game;
    /// <summary>
    /// The order of these values matters: their integer values index TitleName, MovePanel and
    /// Bar_Toggle, and MoveTo slides left or right by comparing them as numbers.
    /// </summary>
    public enum Main_BarType { Course, Game, Tool, Target, Mine };//课程，挑战，工具，目标，我的
    private Text Title;
    private Image BG;//背景
    private StoreUI Main_StoreUI;
    private ToolUI Main_ToolUI;
    /// <summary>
    /// Page roots indexed by Main_BarType. Awake fills slot 2 with Store_Panel on iOS or when
    /// PlatformAD_Index is 6, and with Tool_Panel otherwise. Each page gets a StoreUI or ToolUI
    /// component at runtime.
    /// </summary>
    private Transform[] MovePanel = new Transform[5];
    /// <summary>
    /// Bottom-bar toggles, same indexes as Main_BarType. On each toggle, child 0's child 0 is the
    /// unselected icon: it is hidden while that tab is selected and shown again when the tab is
    /// left.
    /// </summary>
    private Toggle[] Bar_Toggle = new Toggle[5];
    /// <summary>
    /// Highlight marker. It is moved to the world position of the selected toggle rather than
    /// animated.
    /// </summary>
    private Image BarHeight;//底栏高亮

    private GameObject redBall;//红点
    private GameObject redBall2;//红点2

    //个人中心
    public ScrollRect MineScrollView;//页面滚动
    public ScrollRect scrollView;
    List<int> hasGets = new List<int>();//已获取徽章
    /// <summary>
    /// Medal views built by onRefreshBadge. refreshMedal destroys every one of them and empties the
    /// list, so the Mine page can be rebuilt without duplicates.
    /// </summary>
    public List<MedalImg> imgs = new List<MedalImg>();//展示的已获取徽章列表
    private Text NickName;//名字
    private Image headPath;//头像
    private Text money;//金额
    public PageView pageView;//浏览题库
    public Text noText;//无徽章
    /// <summary>
    /// Index of the statistics page loaded last. getGameStatisticsByTypeLevel records it, and
    /// refreshUserMedal reloads that same page when the panel is re-enabled.
    /// </summary>
    private int curIndex;
    //充值
    public Button toRechargeBtn;//充值
    public Button BangDingButton;//绑定
    public Button toVipBtn;
    public Image isVip;
    //卡包
    public Button toCardBtn;
    //好友
    public Button toFriendBtn;
    //邀请码
    public Button toInputBtn;
    //设置
    public Image setting;
    public Button QRcode;

    //主页商城
    public Button MallBtn;//展示到底
    //会员
    public Button VIPBtn;

    /// <summary>
    /// These five arrays each hold one Text per statistics page. They assume pageView's content has
    /// six children, each with the same child layout (see initToggle).
    /// </summary>
    private Text[] AchieveNumText = new Text[6];//已课程成就数
    private Text[] ErrorDetectionNumText = new Text[6];//使用检错数
    private Text[] HintUseNumText = new Text[6];//使用提示数
    private Text[] BestLapText = new Text[6];//本数最快成绩
    private Text[] AverageScoresText = new Text[6];//历史平均成绩

    //进度
    private ScrollRect Coures_Toggle_View;
    /// <summary>
    /// Index of the selected chapter in Global_Data.Chapter_List. Chapter toggles are named by this
    /// index, and OnToggleClick parses the name back into it. Login resets it to 0.
    /// </summary>
    private int Now_Chapter_Index = 0;
    /// <summary>
    /// Which of the two Coures_Frame objects shows the current chapter. It flips between 0 and 1 on
    /// each chapter switch, so the outgoing frame can slide away while the other slides in.
    /// </summary>
    private int FrameChapterIndex = 0;//用于刷新unlock页面
    private List<Toggle> Coures_Toggle_List = new List<Toggle>();
    private Button Coures_Button;
    //新手礼包
    private Button GiftButton;//新手礼包入口
    private Tween GiftButtonAni;//新手礼包入口动画
    private GameObject BlackBtn;
    private Button GiftGet;//领取按钮
    /// <summary>
    /// Novice-gift state. "had_receive" keeps the gift button hidden, and "had_finsih" (compared
    /// with this exact spelling) makes the claim button tappable. Other values come straight from
    /// the server's status field in GetGameSettingAndDifficultyg.
    /// </summary>
    private string GiftStatus = "had_receive";



    //课程
    private ScrollRect All_Page_View;//滑动页面
    private Transform ViewLayout;//页面布局
    private Image CoureToggleLock;//锁定刷新
    /// <summary>
    /// The two alternating chapter frames. The progress fill, text and grade arrays below share
    /// their 0/1 index with FrameChapterIndex.
    /// </summary>
    private Transform[] Coures_Frame = new Transform[2];
    private Image[] Coures_Finish_Fill = new Image[2];
    private Text[] Coures_Finish_Text = new Text[2];
    private Image[] Exercises_Finish_Fill = new Image[2];
    private Text[] Exercises_Finish_Text = new Text[2];
    private Image[] Grade = new Image[2];
    //新手引导
    private GameObject Guide;
    private Button GuideBB;
    private Button GuideOldMan;
    private GameObject Guide_1;
    private Button Guide_2_touch;
    private GameObject Guide_2;
    private Button Guide_3_touch;
    private GameObject Guide_3;
    //会员
    private Button vipImage;
    private Button BigToFriendBtn;
    //轮播图
    private PageView HomepageView;//首页轮播
    //烽火好礼
    private Button FirePigBtn;//首页烽火好礼
    private Tween FirePigButtonAni;//首页烽火好礼动画
    /// <summary>
    /// Set to true as soon as the fire-pig unlock request is sent, so repeated OnEnable calls do
    /// not resend it. It is reset to false on a failed reply or on login, which lets the next call
    /// ask again.
    /// </summary>
    private bool FirePigBtnHaveDate = false;//已请求过烽火好礼请求
    /// <summary>
    /// Plan titles indexed by the PlanId column read from the TrainingPlaying table in the login
    /// branch of OnUpdate.
    /// </summary>
    private string[] PlanName = new string[] { "初级训练计划", "中级训练计划", "高级训练计划" };
    //特权体验
    private GameObject tequanBG;
    private Button tequanBtn;//特权入口
    private Sequence se;
    private Button tequanBtnNo;//特权取消
    private Button tequanBtnYes;//特权确认
    private Text tequanText;//提示文案
    /// <summary>
    /// Decides whether the next group-button tap calls the Android joinQQGroup method or copies a
    /// number to the clipboard. It becomes false once that call returns false, and opening the
    /// privilege dialog sets it to true again.
    /// </summary>
    private bool haveQQ;//有QQ
    private Button Qun1;//客服1
    private Button Qun2;//客服2

    //钻石活动
    private Button ZuanshiBtn;
    //首页广告
    private Button MainAdBtn;
    //官方礼包
    private Button GuanfangBtn;
    private GameObject GFBG;

    //祛湿
    private Button CLF_Btn;

    //谜语
    private Button Puzzle_Btn;

    private Button TrainingBtn;
    private GameObject BlackBtn3;
    private Button Training_Yes;
    private Button Training_No;
    private Text Training_Text;
    private Target target;

    private Button S2;
    private Button SBG;
    /// <summary>
    /// Guide pointer created by onGuideType case 4. While it is not null, Update puts it on
    /// Bar_Toggle[3] every frame. It is cleared before its prefab is destroyed.
    /// </summary>
    private Transform tipTran;
    /// <summary>
    /// Guide pointer from onGuideType case 95, kept on Bar_Toggle[2] by Update in the same way as
    /// tipTran.
    /// </summary>
    private Transform tipTran_V;
    /// <summary>
    /// Becomes true in NewOldLogic only when no guide plan is pending. The login branch of OnUpdate
    /// reads it to decide whether the daily training reminder may appear.
    /// </summary>
    private bool isCanTraning;
    /// <summary>
    /// Seconds left in the back-key quit window. A first press sets it to 2, and Update subtracts
    /// frame time and clamps it at 0.
    /// </summary>
    private float startFadingTimep;
    /// <summary>
    /// Course-ad load flag. It is set before the request so a second call cannot start another one,
    /// stays true once ads exist, and goes back to false only when the request fails.
    /// </summary>
    private bool isAdvertisingOver;
    /// <summary>
    /// True while the scroll-to-top tween in GetAdvertising runs, so that calls in quick succession
    /// do not stack tweens.
    /// </summary>
    private bool ViewAni;
    /// <summary>
    /// Set after login so that the next chapter toggle turning on takes the switch path in
    /// OnToggleClick even if the index did not change, which redraws the frame for the new account.
    /// </summary>
    private bool ToggleLoginUpdate;
    /// <summary>
    /// Server value of the clfGameLibrary setting. When it is 0, GetGameSettingAndDifficultyg hides
    /// the CLF entry and OnEnable hides BigToFriendBtn.
    /// </summary>
    private int CLF_Value;

    /// <summary>
    /// Runs once. It marks the form as normal and transparent for the UI framework, finds each
    /// widget by path under this object, sizes the background to the screen, builds the tab pages
    /// and registers every click and event handler. InitBarButton is called only after the header
    /// buttons it indirectly touches are found.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        S2 = UnityHelper.Find(base.gameObject.transform, "S2").GetComponent<Button>();
        S2.onClick.AddListener(
            () =>
            {
                SBG.gameObject.SetActive(true);
            }
        );
        // Moves S2 50 units to the right over 4 s and back again, endlessly. SetLoops(-1, Yoyo)
        // with a linear ease gives a constant drift with no end.
        S2.transform.DOBlendableLocalMoveBy(new Vector3(50f, 0f, 0f), 4f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        SBG = UnityHelper.Find(base.gameObject.transform, "SBG").GetComponent<Button>();
        SBG.onClick.AddListener(
            () =>
            {
                SBG.gameObject.SetActive(false);
            }
        );

        // The confirm button sits at child 0, child 0 of SBG. It closes the overlay and asks for a
        // non-random game from library "7". Only on a "success" reply with data does it open
        // Answer_Panel and send the puzzle through TRY_SKIN.
        SBG.transform.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            SBG.gameObject.SetActive(false);

            var data = new Dictionary<string, object>();
            data.Add("isRandom", 0);
            data.Add("libraryId", "7");
            AnswerService.getGame(this, data, (obj) =>
            {
                // Throughout this class, a reply counts only when CommonUtil.getStatus returns
                // exactly "success". Many handlers do nothing at all on other statuses.
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData b = (JsonData)obj;
                    if (b == null)
                        return;
                    Debuger.Log("题目-----" + b.ToJson());

                    UIManager.instance.ShowUI("Answer_Panel");
                    EventCenter.Broadcast(eEventType.TRY_SKIN, b, false);
                }
            });
        });

        BG = UnityHelper.Find(base.gameObject.transform, "BG").GetComponent<Image>();
        // stretch stays 0 while the screen is at least as wide, relative to its height, as 9:16.
        // The branch below then uses the width-based factor.
        var stretch = 0.0f;//1080x1920
        var targetRatio = 9.0f / 16;
        // Example: on a 1080x2340 screen the ratio is about 0.4615, below 0.5625, so stretch
        // becomes about 1.219 and the else branch runs.
        var screenRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
        if (screenRatio < targetRatio)
        {
            stretch = targetRatio / screenRatio;
        }
        // Both branches give SceenC = max(screenRatio/targetRatio, targetRatio/screenRatio), which
        // is never below 1. For 1536x2048: 1.422/1.067 = 1.333, so BG is 1440x2560. For 1080x2340:
        // 1.21875/1.0 = 1.21875, so BG is about 1316x2340. An exact 9:16 screen gives 1.
        if (stretch == 0)
        {
            float WidthFactor1 = UnityEngine.Screen.width / 1080f;
            float HeightFactor1 = UnityEngine.Screen.height / 1920f;
            // The global SceenC also scales the slide distance in MoveTo and the Target page's
            // parking offset below, both as 1080 × SceenC.
            Global_Data.Instance.SceenC = WidthFactor1 / HeightFactor1;
            BG.rectTransform.sizeDelta = new Vector2(1080f * Global_Data.Instance.SceenC, 1920f * Global_Data.Instance.SceenC);
        }
        else
        {
            float WidthFactor1 = UnityEngine.Screen.width / 1080f;
            float HeightFactor1 = UnityEngine.Screen.height / 1920f;
            Global_Data.Instance.SceenC = HeightFactor1 / WidthFactor1;
            BG.rectTransform.sizeDelta = new Vector2(1080f * Global_Data.Instance.SceenC, 1920f * Global_Data.Instance.SceenC);
        }

        Title = UnityHelper.Find(base.gameObject.transform, "Titel/Name").GetComponent<Text>();
        setting = UnityHelper.Find(base.gameObject.transform, "Titel/Setting").GetComponent<Image>();

        GuanfangBtn = transform.Find("Game/BarButton/GuanfangBtn").GetComponent<Button>();
        GuanfangBtn.onClick.AddListener(
            () =>
            {
                GFBG.SetActive(true);
            }
        );
        //如果是oppo平台需要隐藏 //ios  去掉
        if (AndroidPlatform.Instance.PlatformAD_Index == 6 || Application.platform == RuntimePlatform.IPhonePlayer)//
        {
            GuanfangBtn.gameObject.SetActive(false);
        }

        GFBG = transform.Find("GuanFang").gameObject;
        UnityHelper.Find(transform, "GuanFang/guangfangback").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                GFBG.SetActive(false);
            }
        );

        ZuanshiBtn = transform.Find("Game/BarButton/ZuanshiBtn").GetComponent<Button>();
        ZuanshiBtn.onClick.AddListener(
            () =>
            {
                OpenUI("ZuanShi_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "ZuanShi_Panel", "Main_Panel");
            }
        );
        MainAdBtn = transform.Find("Game/BarButton/MainAdBtn").GetComponent<Button>();
        MainAdBtn.onClick.AddListener(
            () =>
            {
                // target is only assigned further down in Awake; this handler reads it when
                // tapped, by which time it is set.
                target.onWatchBtn();
            }
        );


        CLF_Btn = UnityHelper.Find(transform, "Game/BarButtonL/CLF_Btn").GetComponent<Button>();
        CLF_Btn.onClick.AddListener(
            () =>
            {
                UIManager.instance.ShowUI("CiLiFang_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Panel", "Main_Panel");
            }
        );
        Puzzle_Btn = UnityHelper.Find(transform, "Game/BarButton/Puzzle_Btn").GetComponent<Button>();
        Puzzle_Btn.onClick.AddListener(
            () =>
            {
                UIManager.instance.ShowUI("Puzzle_Panel");
                EventCenter.Broadcast(eEventType.ON_PUZZLE_UPDATE, "Puzzle_Panel", "Main_Panel");
            }
        );

        // Moves the button's first child to local y 50 over 1 s and back, looping endlessly with a
        // linear ease.
        Puzzle_Btn.transform.GetChild(0).DOLocalMoveY(50, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        TrainingBtn = UnityHelper.Find(transform, "Game/BarButton/TrainingBtn").GetComponent<Button>();
        TrainingBtn.onClick.AddListener(
            () =>
            {
                UIManager.instance.ShowUI("Training_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Training_Panel", "Main_Panel");
            }
        );
        //设置
        RigisterBtnOnClick("Setting", (go) =>
        {
            OpenUI("Setting_Panel");
        });

        ////二维码
        QRcode = UnityHelper.Find(base.gameObject.transform, "Titel/Sao").GetComponent<Button>();
        QRcode.onClick.AddListener(
            () =>
            {
                OpenUI("QR_CodeUI");
            }
        );
        //商城
        MallBtn = UnityHelper.Find(base.gameObject.transform, "Titel/Mall").GetComponent<Button>();
        MallBtn.onClick.AddListener(
            () =>
            {
                // On iOS or when PlatformAD_Index is 6, tab slot 2 already holds the embedded
                // store, so the mall button opens ToolUI instead. Elsewhere it opens StoreUI and
                // broadcasts STORETYPE -1 with false.
                if (Application.platform == RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
                {
                    OpenUI("ToolUI");
                    return;
                }
                OpenUI("StoreUI");
                EventCenter.Broadcast(eEventType.STORETYPE, -1, false);
            }
        );
        //会员
        VIPBtn = UnityHelper.Find(base.gameObject.transform, "Titel/VIP").GetComponent<Button>();
        VIPBtn.onClick.AddListener((() =>
        {
            // On these platforms the VIP action selects tab slot 2, the embedded store, rather
            // than opening StoreUI. The two icon lines use the tab values from before the switch,
            // and MoveTo then fixes the icons for the new pair. Setting isOn runs Click again, but
            // MoveTo returns because the tab already matches. STORETYPE carries page 1 and true
            // for the embedded store.
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
                AndroidPlatform.Instance.PlatformAD_Index == 6)
            {
                // main_BarType is still the current tab at this point; Click below makes it Tool
                // and moves the current tab into Last_main_BarType.
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Click(true, 2);
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                EventCenter.Broadcast(eEventType.STORETYPE, 1, true);
                return;
            }
            else
            {
                OpenUI("StoreUI");
                EventCenter.Broadcast(eEventType.STORETYPE, 1, false);
            }

        }));

        //个人中心页
        MineScrollView = UnityHelper.Find(base.transform, "Mine/Scroll View").GetComponent<ScrollRect>();
        NickName = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/MineLayout/NickName").GetComponent<Text>();
        money = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/MineLayout/Text/Money").GetComponent<Text>();
        headPath = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/HeadPath/Image").GetComponent<Image>();
        noText = UnityHelper.Find(MineScrollView.content, "BadgeLayout/BottomLayout/Text").GetComponent<Text>();
        scrollView = UnityHelper.Find(MineScrollView.content, "BadgeLayout/BottomLayout/MedalList").GetComponent<ScrollRect>();

        //免广告
        toRechargeBtn = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/MineLayout/Text/Money/ToRechargeBtn").GetComponent<Button>();
        BangDingButton = UnityHelper.Find(MineScrollView.content, "InvitationLayout/BangDingButton").GetComponent<Button>();
        BangDingButton.onClick.AddListener((() =>
        {
            string loginType = Global_Data.Instance.getloginType();
            // Only the guest login type "yk" opens the binding UI. Any other type shows an
            // already-bound tip.
            if (loginType == "yk")
            {
                OpenUI("BindingUI");
            }
            else
            {
                UIManager.instance.ShowTips("账号已绑定");
            }
        }));
        toVipBtn = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/HeadPath/Image/ToVipBtn").GetComponent<Button>();
        isVip = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/HeadPath/Image/Image").GetComponent<Image>();
        vipImage = UnityHelper.Find(base.gameObject.transform, "Mine/MyLayout/Panel/HeadPath/Image/Image").GetComponent<Button>();
        // Recharge entry is hidden whenever Global_Data reports isNoPay. onRefreshUserInfo applies
        // the same flag to the VIP badge.
        if (Global_Data.Instance.isNoPay)
        {
            toRechargeBtn.gameObject.SetActive(false);
        }
        else
        {
            toRechargeBtn.gameObject.SetActive(true);
        }
        toCardBtn = UnityHelper.Find(MineScrollView.content, "InvitationLayout/cardBtn").GetComponent<Button>();
        toCardBtn.onClick.AddListener((() =>
        {
            OpenUI("CardUI");
        }));
        toFriendBtn = UnityHelper.Find(MineScrollView.content, "InvitationLayout/friendBtn").GetComponent<Button>();
        toFriendBtn.onClick.AddListener(
            () =>
            {
                OpenUI("ShareFriendUI");
            }
        );
        toInputBtn = UnityHelper.Find(MineScrollView.content, "InvitationLayout/inputBtn").GetComponent<Button>();
        toInputBtn.onClick.AddListener((() =>
        {
            OpenUI("InvitationCodeUI");
        }));

        //标签页面初始化赋值

        MovePanel[0] = UnityHelper.Find(base.gameObject.transform, "Course");
        MovePanel[1] = UnityHelper.Find(base.gameObject.transform, "Game");

        // Chooses what tab slot 2 is: the store on iOS or when PlatformAD_Index is 6, the tool
        // page otherwise. InitBarButton makes the same test so that the bar label and icon match.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
        {
            MovePanel[2] = UnityHelper.Find(base.gameObject.transform, "Store_Panel");
            // Adding the component at runtime with isMain set marks this StoreUI instance as the
            // one embedded in the main panel, not the pop-up opened by name.
            Main_StoreUI = MovePanel[2].gameObject.AddComponent<StoreUI>();
            Main_StoreUI.isMain = true;
            MallBtn.transform.GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_homage_tool_normal");
        }
        else
        {
            MovePanel[2] = UnityHelper.Find(base.gameObject.transform, "Tool_Panel");
            Main_ToolUI = MovePanel[2].gameObject.AddComponent<ToolUI>();
            Main_ToolUI.isMain = true;
            MallBtn.transform.GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_mall_superzuanqu");
        }

        MovePanel[3] = UnityHelper.Find(base.gameObject.transform, "Target");
        target = MovePanel[3].gameObject.AddComponent<Target>();
        target.MainAdBtn = MainAdBtn;
        // If the Target page starts inactive, it is parked one scaled screen width to the right
        // (where MoveTo's slide-in starts) and then activated, so that its component initialises
        // off screen.
        if (!target.gameObject.activeSelf)
        {
            target.transform.localPosition = new Vector3(1080f * Global_Data.Instance.SceenC, 0f);
            target.gameObject.SetActive(true);
        }
        MovePanel[4] = UnityHelper.Find(base.gameObject.transform, "Mine");

        transform.Find("Game/Button_Layout/Answer_Btn").GetComponent<Button>().onClick.AddListener(() => { onMoveToAnswer(); });
        // An alpha threshold of 0.1 makes taps on pixels with alpha below 0.1 pass through, so
        // oddly shaped buttons only react on their visible parts. Unity requires the sprite's
        // texture to be readable for this.
        UnityHelper.Find(transform, "Answer_Btn").GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
        RigisterBtnOnClick("Special_Soduko_Btn", (go) => { onMoveToSpecial(); });
        UnityHelper.Find(transform, "Special_Soduko_Btn").GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
        RigisterBtnOnClick("ToMyBtn", (go) =>
        {
            OpenUI("MyUI");
        });
        UnityHelper.Find(transform, "ToMyBtn").GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
        UnityHelper.Find(transform, "My_Mail_Btn").GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
        RigisterBtnOnClick("My_Mail_Btn", (go) => { OpenUI("HourChallenge_Panel"); EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "Main_Panel"); });
        RigisterBtnOnClick("ToBadgeBtn", (go) => { OpenUI("BadgeUI"); });
        RigisterBtnOnClick("ToStatisticsBtn", (go) => { OpenUI("StatisticsUI"); });
        RigisterBtnOnClick("Day_Challenge_Btn", (go) => { onMoveToDailyChallenge(); });
        //会员
        RigisterBtnOnClick("ToVipBtn", (go) =>
        {
            // Same tab-2 redirect as VIPBtn. Elsewhere it opens StoreUI on page 1.
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
                AndroidPlatform.Instance.PlatformAD_Index == 6)
            {
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Click(true, 2);
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                EventCenter.Broadcast(eEventType.STORETYPE, 1, true);
                return;
            }
            else
            {
                OpenUI("StoreUI");
                EventCenter.Broadcast(eEventType.STORETYPE, 1, false);
            }
        }
        );
        //会员
        vipImage.onClick.AddListener((() =>
        {
            // Same redirect on iOS or when PlatformAD_Index is 6. On other platforms, tapping the
            // VIP badge does nothing when isNoPay is set.
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
                AndroidPlatform.Instance.PlatformAD_Index == 6)
            {
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Click(true, 2);
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                EventCenter.Broadcast(eEventType.STORETYPE, 1, true);
                return;
            }
            else
            {
                if (Global_Data.Instance.isNoPay)
                    return;
                OpenUI("StoreUI");
                EventCenter.Broadcast(eEventType.STORETYPE, 1, false);
            }
        }));
        RigisterBtnOnClick("ToRechargeBtn", (go) =>
        {
            // Recharge uses the same redirect but asks for store page 0 instead of 1.
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
                AndroidPlatform.Instance.PlatformAD_Index == 6)
            {
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Click(true, 2);
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                EventCenter.Broadcast(eEventType.STORETYPE, 0, true);
                return;
            }
            else
            {
                OpenUI("StoreUI");
                EventCenter.Broadcast(eEventType.STORETYPE, 0, false);
            }
        }
        );

        //////////底栏切换/////////
        InitBarButton();

        //课程页面
        Coures_Toggle_View = UnityHelper.Find(base.transform, "Coures_Date/Coures_Toggle_View").GetComponent<ScrollRect>();
        Coures_Button = UnityHelper.Find(base.transform, "Coures_Progress/Coures_Button").GetComponent<Button>();

        // The chapter button opens either the purchase view or the section list, depending on the
        // selected chapter's unLock value.
        RigisterBtnOnClick(Coures_Button.transform, (go) => { OnTouchChapterBtn(); });
        GiftButton = UnityHelper.Find(base.transform, "Course/GiftButton").GetComponent<Button>();
        // Opens the gift dialog. The claim button is only tappable when GiftStatus is
        // "had_finsih", which OnToggleClick sets once the first chapter reaches 100 progress.
        GiftButton.onClick.AddListener(() =>
        {
            BlackBtn.gameObject.SetActive(true);

            if ("had_finsih".Equals(GiftStatus))
            {
                GiftGet.interactable = true;
                GiftGet.transform.GetChild(0).GetComponent<Text>().text = "领取";
            }
            else
            {
                GiftGet.interactable = false;
                GiftGet.transform.GetChild(0).GetComponent<Text>().text = "未完成";
            }
        });
        BlackBtn = UnityHelper.Find(base.transform, "BlackBtn").gameObject;
        BlackBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => { BlackBtn.gameObject.SetActive(false); });
        GiftGet = UnityHelper.Find(base.transform, "BlackBtn/WriteBG/Sure").GetComponent<Button>();
        GiftGet.onClick.AddListener(() =>
        {
            var data = new Dictionary<string, object>();
            data.Add("type", "NOVICE_COURSE");

            // On success it shows the diamonds from the receive field, marks the gift received and
            // disables the claim button. On both success and failure, the jump tween is killed and
            // the gift button hidden, but only if a tween exists.
            AchieveService.receiveNoviceReward(this, data, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData a = (JsonData)obj;
                    UIManager.instance.ShowTips(("领取成功获得" + a["receive"] + "钻石"));
                    GiftStatus = "had_receive";
                    if (GiftButtonAni != null)
                    {
                        GiftButtonAni.Kill();
                        GiftButtonAni = null;
                        GiftButton.gameObject.SetActive(false);
                    }
                    GiftGet.interactable = false;
                    GiftGet.transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }
                else
                {
                    UIManager.instance.ShowTips("领取失败");
                    if (GiftButtonAni != null)
                    {
                        GiftButtonAni.Kill();
                        GiftButtonAni = null;
                        GiftButton.gameObject.SetActive(false);
                    }
                }
            });
        });

        // The course page scroll view. GetAdvertising scrolls it and sets its content height, and
        // ad buttons are created under ViewLayout.
        All_Page_View = UnityHelper.Find(base.transform, "AllView").GetComponent<ScrollRect>();
        ViewLayout = UnityHelper.Find(All_Page_View.content, "Layout");

        // Binds both chapter frames, frame_0 and frame_1, with the same child layout, so
        // OnToggleClick can fill either one through FrameChapterIndex.
        for (int a = 0; a < 2; a++)
        {
            Coures_Frame[a] = UnityHelper.Find(All_Page_View.content, "Coures_Progress/Mask/frame_" + a);
            Coures_Finish_Fill[a] = UnityHelper.Find(Coures_Frame[a].transform, "Coures_Finish/Fill").GetComponent<Image>();
            Coures_Finish_Text[a] = UnityHelper.Find(Coures_Frame[a].transform, "Coures_Finish/num").GetComponent<Text>();
            Exercises_Finish_Fill[a] = UnityHelper.Find(Coures_Frame[a].transform, "Exercises_Finish/Fill").GetComponent<Image>();
            Exercises_Finish_Text[a] = UnityHelper.Find(Coures_Frame[a].transform, "Exercises_Finish/num").GetComponent<Text>();
            Grade[a] = UnityHelper.Find(Coures_Frame[a].transform, "Grade").GetComponent<Image>();
        }
        CoureToggleLock = UnityHelper.Find(base.transform, "Course/TouchLock").GetComponent<Image>();

        //首次打开标志引导
        Guide = UnityHelper.Find(base.transform, "Guide").gameObject;
        Guide_2_touch = UnityHelper.Find(base.transform, "Guide/2/Study").GetComponent<Button>();
        // Closes the guide and turns on the Course toggle. That toggle event runs Click and MoveTo
        // to slide to the course tab.
        Guide_2_touch.onClick.AddListener(() =>
        {
            Guide.gameObject.SetActive(false);
            Bar_Toggle[0].isOn = true;
        });

        Guide_3_touch = UnityHelper.Find(base.transform, "Guide/3/Play").GetComponent<Button>();
        Guide_3_touch.onClick.AddListener(() =>
        {
            Guide.gameObject.SetActive(false);
        });

        GuideBB = UnityHelper.Find(base.transform, "Guide/1/BB").GetComponent<Button>();//新手
        // New-player choice. It saves beginner settings locally and on the server, marks
        // FinishGuide as 1, stores guideType 1 on the user and in the local record, and records
        // guide step 1. Each request goes out at once, and replies are handled independently.
        GuideBB.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("NewUser_greenhand");
            //上传设置
            Global_Data.Instance.ChangeNewOrOldSetting(true);
            {
                var dataInstal = new Dictionary<string, object>();
                // The type list and value list are matched by position. Five names and five
                // comma-separated values here turn every listed option on, while the experienced
                // path sends a different pattern.
                dataInstal.Add("types", "ErrorRestrictNew,ShowColor,IdenticalNum,AutoKeyboard,candidateColor");
                dataInstal.Add("values", "1,1,1,1,1");
                UserService.saveOrUpdateInstallationPlus(this, dataInstal, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Debuger.Log("保存设置成功");
                    }
                    else
                    {
                        Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                    }
                });

            }
            Guide_1.SetActive(false);
            Guide_2.SetActive(true);//显示课程引导
            // FinishGuide 1 selects the beginner wording in onGuideType and the step-7 recording
            // in onMoveToAnswer.
            Global_Data.Instance.FinishGuide = 1;

            {
                var data = new Dictionary<string, object>();
                data.Add("guideType", 1);

                UserService.updateUserInfo(UIManager.instance, data, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData b = (JsonData)obj;
                        Debuger.Log(b.ToJson());
                        if (b != null)
                        {
                            // After the server accepts the change, the cached user record gets the
                            // same guideType, so local reads agree with the server.
                            JsonData user = MineController.Instance.getUserDb();
                            user["guideType"] = 1;
                            MineController.Instance.updateUserDb(user);
                        }
                    }
                });
            }

            Global_Data.Instance.GuideTime = 0;

            {
                var data = new Dictionary<string, object>();
                data.Add("type", 1);

                UserService.saveGuideSchedule(this, data, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData b = (JsonData)obj;
                        Debuger.Log("---------------" + b.ToJson());
                        // Adding only if absent keeps GuideType free of duplicates. onMoveToAnswer
                        // uses the same check before and after its own save.
                        if (!Global_Data.Instance.GuideType.Exists(a => a == 1))
                        {
                            Global_Data.Instance.GuideType.Add(1);
                        }
                        Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                    }
                });
            }

        });
        GuideOldMan = UnityHelper.Find(base.transform, "Guide/1/OldMen").GetComponent<Button>();
        // Experienced-player choice. It saves a different settings pattern, sets FinishGuide to 2
        // and guideType 2, stores guide plan 96, closes the guide and fetches the sys_guide_1 game
        // to start it at once.
        GuideOldMan.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("NewUser_masterhand");
            Global_Data.Instance.ChangeNewOrOldSetting(false);

            var data = new Dictionary<string, object>();
            data.Add("types", "ErrorRestrictNew,ShowColor,IdenticalNum,AutoKeyboard,candidateColor");
            data.Add("values", "0,1,0,0,1");
            UserService.saveOrUpdateInstallationPlus(this, data, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    Debuger.Log("保存设置成功");
                }
                else
                {
                    Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                }
            });

            Global_Data.Instance.FinishGuide = 2;

            {
                var data1 = new Dictionary<string, object>();
                data1.Add("guideType", 2);

                UserService.updateUserInfo(UIManager.instance, data1, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData b = (JsonData)obj;
                        Debuger.Log(b.ToJson());
                        if (b != null)
                        {
                            JsonData user = MineController.Instance.getUserDb();
                            user["guideType"] = 2;
                            MineController.Instance.updateUserDb(user);
                        }
                    }
                });
            }

            //免新手引导，赠送96char
            Global_Data.Instance.SaveGuidePlan(96);

            Guide.gameObject.SetActive(false);
            {
                var data1 = new Dictionary<string, object>();
                data1.Add("isRandom", 0);
                data1.Add("libraryId", "sys_guide_1");//sys_guide_1
                AnswerService.getGame(this, data1, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData b = (JsonData)obj;
                        if (b == null)
                            return;
                        Debuger.Log("题目-----" + b.ToJson());

                        UIManager.instance.ShowUI("Answer_Panel");
                        EventCenter.Broadcast(eEventType.GUIDE_GAME_INFO, b, false);
                    }
                });
            }



        });
        Guide_1 = UnityHelper.Find(base.transform, "Guide/1").gameObject;
        Guide_2 = UnityHelper.Find(base.transform, "Guide/2").gameObject;
        Guide_3 = UnityHelper.Find(base.transform, "Guide/3").gameObject;

        //轮播图

        BigToFriendBtn = UnityHelper.Find(base.transform, "Game/BigToFriendBtn").GetComponent<Button>();
        BigToFriendBtn.onClick.AddListener(() =>
        {
            // Opens the CiLiFang panel with Main_Panel as its source and broadcasts an update
            // naming CiLiFang_Answer_Panel as the origin.
            UIManager.instance.ShowUI("CiLiFang_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Panel", "CiLiFang_Answer_Panel");
        });

        // The carousel's PageView is added at runtime. OnEnable fills its content with banner
        // images when the content is empty.
        HomepageView = UnityHelper.Find(base.transform, "Game/HomepageView").gameObject.AddComponent<PageView>();

        ////红点
        redBall = UnityHelper.Find(base.transform, "Bar/Bar/Goals_Btn/redball").gameObject;
        // The Target page gets the same red-dot object, so either side can show or hide it.
        target.redBall = redBall;

        redBall2 = UnityHelper.Find(base.transform, "Bar/Bar/My_Btn/redball").gameObject;

        FirePigBtn = UnityHelper.Find(base.transform, "Game/BarButtonL/FirePigBtn").GetComponent<Button>();
        FirePigBtn.onClick.AddListener(() =>
        {
            // The fire-pig jump tween is killed on tap, but the button itself stays visible.
            if (FirePigButtonAni != null)
            {
                FirePigButtonAni.Kill();
            }
            UIManager.instance.ShowUI("Pig_Select_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Pig_Select_Panel", "Main_Panel");
        });


        // OnUpdate ignores every ON_UPDATE message whose page name is not this class's type name.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);

        //特权
        tequanBG = UnityHelper.Find(base.transform, "BlackBtn2").gameObject;
        tequanBtn = UnityHelper.Find(base.transform, "Game/BarButton/TeQuan").GetComponent<Button>();
        tequanBtn.onClick.AddListener(
            () =>
            {

                // Stops the bounce and puts the button back at y 0. The dialog then opens with the
                // Yes button hidden, and the button is reset to its grey "claimed" look until the
                // coupon check replies. On success the button becomes claimable and white;
                // otherwise it returns grey with the tip text shown.
                if (se != null)
                {
                    se.Kill();
                    tequanBtn.transform.localPosition = new Vector3(tequanBtn.transform.localPosition.x, 0f, 0f);
                }
                tequanBtnYes.gameObject.SetActive(false);
                tequanText.gameObject.SetActive(false);
                haveQQ = true;
                tequanBtnYes.transform.GetChild(0).GetComponent<Text>().text = "已领取";
                tequanBtnYes.image.color = Color.gray;
                tequanBG.gameObject.SetActive(true);

                var data = new Dictionary<string, object>();
                data.Add("couponId", 16);//会员体验卡
                AchieveService.checkCouponUser(this, data, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        tequanBtnYes.gameObject.SetActive(true);
                        tequanBtnYes.transform.GetChild(0).GetComponent<Text>().text = "马上领取";
                        tequanBtnYes.image.color = Color.white;
                    }
                    else
                    {
                        tequanBtnYes.gameObject.SetActive(true);
                        tequanText.gameObject.SetActive(true);
                    }
                });
            }
            );
        Qun1 = UnityHelper.Find(base.transform, "BlackBtn2/WriteBG/qun1").GetComponent<Button>();
        Qun1.onClick.AddListener(
            () =>
            {
                // Calls the current Android activity's joinQQGroup with a group key. A false
                // return shows an install tip and clears haveQQ, so the next tap copies the group
                // number to the clipboard instead.
                if (haveQQ)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    bool isInstallQQ = jo.Call<bool>("joinQQGroup", "YOUR_QQ_GROUP_KEY_1");
                    if (!isInstallQQ)
                    {
                        UIManager.instance.ShowTips("请检查QQ是否已安装");
                        haveQQ = false;
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("群号已复制到粘贴板");
                    GUIUtility.systemCopyBuffer = "100000001";
                }
            }
            );
        Qun2 = UnityHelper.Find(base.transform, "BlackBtn2/WriteBG/qun2").GetComponent<Button>();
        Qun2.onClick.AddListener(
            () =>
            {

                if (haveQQ)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    bool isInstallQQ = jo.Call<bool>("joinQQGroup", "YOUR_QQ_GROUP_KEY_2");
                    if (!isInstallQQ)
                    {
                        UIManager.instance.ShowTips("请检查QQ是否已安装");
                        haveQQ = false;
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("群号已复制到粘贴板");
                    GUIUtility.systemCopyBuffer = "100000002";
                }
            }
            );
        // Spins the VIP icon a full turn about its local z-axis every 5 s with a linear ease,
        // looping endlessly.
        UnityHelper.Find(transform, "BlackBtn2/WriteBG/kuang2/vip_icon").DORotate(new Vector3(0, 0, 360), 5, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        tequanText = UnityHelper.Find(base.transform, "BlackBtn2/WriteBG/GFTips").GetComponent<Text>();
        tequanBtnYes = UnityHelper.Find(base.transform, "BlackBtn2/WriteBG/Sure").GetComponent<Button>();
        tequanBtnYes.onClick.AddListener(
            () =>
            {
                // Grey colour on the Yes button acts as the claimed marker. A successful claim
                // sets it grey, shows the tip text and lights the My tab's red dot.
                if (tequanBtnYes.image.color == Color.gray)
                {
                    UIManager.instance.ShowTips("您已领取过体验券");
                    return;
                }

                var data = new Dictionary<string, object>();
                data.Add("couponId", 16);//会员体验卡
                AchieveService.receiveVipExperienceCard(this, data, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        tequanBtnYes.transform.GetChild(0).GetComponent<Text>().text = "已领取";
                        tequanBtnYes.image.color = Color.gray;
                        UIManager.instance.ShowTips("领取成功，请前往卡包页面使用已领取的卡券");
                        tequanText.gameObject.SetActive(true);
                        redBall2.SetActive(true);
                    }
                });
            }
            );
        tequanBtnNo = UnityHelper.Find(base.transform, "BlackBtn2/BlackBtn").GetComponent<Button>();
        tequanBtnNo.onClick.AddListener(
            () =>
            {
                tequanBG.gameObject.SetActive(false);
            }
            );

        //一题挑战
        BlackBtn3 = UnityHelper.Find(base.transform, "BlackBtn3").gameObject;
        Training_Yes = UnityHelper.Find(base.transform, "BlackBtn3/Yes").GetComponent<Button>();
        Training_Yes.onClick.AddListener(
            () =>
            {
                BlackBtn3.SetActive(false);
                UIManager.instance.ShowUI("Training_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Training_Panel", "Main_Panel");
            }
            );
        Training_No = UnityHelper.Find(base.transform, "BlackBtn3/No").GetComponent<Button>();
        Training_No.onClick.AddListener(
            () =>
            {
                BlackBtn3.SetActive(false);
            }
            );
        Training_Text = UnityHelper.Find(base.transform, "BlackBtn3/WriteBG/Tips").GetComponent<Text>();

        // Other code can post guide steps to onGuideType through GUIDE_TYPE; NewOldLogic also
        // calls it directly.
        EventCenter.AddListener<int>(eEventType.GUIDE_TYPE, onGuideType);
    }
    /// <summary>
    /// Runs one guide step. Each step instantiates a prefab from Resources/GuidePrefabs under this
    /// panel, where child 2's child 0 is the speech text and child 0 is the button. Tapping it
    /// carries out the step, clears the plan with SaveGuidePlan(0) and destroys the prefab. Numbers
    /// other than 1–4 and 95–99 do nothing.
    /// </summary>
    private void onGuideType(int type)
    {
        if (type == 1)
        {
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/1_1"), transform);
            // FinishGuide 1 picks the beginner wording; any other value picks the experienced
            // wording.
            if (Global_Data.Instance.FinishGuide == 1)
            {
                tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "少年，这个就是训练计划入口，保证让你小白变资深！";
            }
            else
            {
                tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "大神，这个是训练计划入口，保证让你所向披靡！";
            }
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                UIManager.instance.ShowUI("Training_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Training_Panel", "Main_Panel");

                Global_Data.Instance.SaveGuidePlan(0);
                Destroy(tra.gameObject);
            });
        }
        else if (type == 2)
        {
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/1_2"), transform);
            if (Global_Data.Instance.FinishGuide == 1)
            {
                tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "少年，这个是每日挑战入口，里面有各种丰厚奖励噢！";
            }
            else
            {
                tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "大神，这个是每日挑战入口，里面有各种丰厚奖励噢！";
            }
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                Global_Data.Instance.SaveGuidePlan(0);
                onMoveToDailyChallenge();
                Destroy(tra.gameObject);
            });
        }
        else if (type == 3)
        {
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/1_3"), transform);
            if (Global_Data.Instance.FinishGuide == 1)
            {
                tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "少年，这个就是特色数独入口，总有一个你喜欢！";
            }
            else
            {
                tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "大神，这个就是特色数独入口，总有一个你喜欢！";
            }
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                Global_Data.Instance.SaveGuidePlan(0);
                onMoveToSpecial();
                Destroy(tra.gameObject);
            });
        }
        else if (type == 4)
        {
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/1_4"), transform);
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {

                // Turning on toggle 3 runs Click and MoveTo to the Target tab before the prompt is
                // removed.
                Bar_Toggle[3].isOn = true;
                Global_Data.Instance.SaveGuidePlan(0);
                // tipTran is cleared before the object is destroyed, so Update stops moving a
                // destroyed transform.
                tipTran = null;
                Destroy(tra.gameObject);
            });
            // Puts the pointer on the Goals toggle. Update keeps it on the toggle's current
            // position each frame.
            tipTran = tra.GetChild(0).transform;
            tipTran.position = Bar_Toggle[3].transform.position;
        }
        else if (type == 95)
        {
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/1_5"), transform);
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                Bar_Toggle[2].isOn = true;
                Global_Data.Instance.SaveGuidePlan(0);
                tipTran_V = null;
                Destroy(tra.gameObject);
            });
            tipTran_V = tra.GetChild(0).transform;
            tipTran_V.position = Bar_Toggle[2].transform.position;
        }
        else if (type == 96)
        {
            // Same guide-game fetch as the experienced-player button, reached when the saved plan
            // is 96.
            Guide.gameObject.SetActive(false);

            var data1 = new Dictionary<string, object>();
            data1.Add("isRandom", 0);
            data1.Add("libraryId", "sys_guide_1");//sys_guide_1
            AnswerService.getGame(this, data1, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData b = (JsonData)obj;
                    if (b == null)
                        return;
                    Debuger.Log("题目-----" + b.ToJson());

                    UIManager.instance.ShowUI("Answer_Panel");
                    EventCenter.Broadcast(eEventType.GUIDE_GAME_INFO, b, false);
                }
            });
        }
        else if (type == 97)
        {
            //切换布局到挑战页面
            if (main_BarType == Main_BarType.Game)
            {
                TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
            }
            else
            {
                Title.text = TitleName[1];
                TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
                Last_main_BarType = main_BarType;
                main_BarType = Main_BarType.Game;
                if (Global_Data.Instance.isSkinTips == 1)
                {
                    S2.gameObject.SetActive(true);
                }
                MovePanel[(int)main_BarType].gameObject.SetActive(true);
                MovePanel[(int)main_BarType].transform.localPosition = new Vector3(0f * Global_Data.Instance.SceenC, 0f);
                // Setting isOn here calls Click, but MoveTo returns because main_BarType already
                // equals Game.
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                MovePanel[(int)Last_main_BarType].gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                BarHeight.transform.position = Bar_Toggle[1].transform.position;
            }
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/2_1"), transform);
            tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "少年，这个就是经典九宫数独入口，里面产出钻石，钻石可以购买更多教程！";
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {

                onMoveToAnswer();

                Global_Data.Instance.SaveGuidePlan(0);
                Destroy(tra.gameObject);
            });
        }
        else if (type == 98)
        {
            //老手对话
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/2_1"), transform);
            // Cases 98 and 99 reuse prefab 2_1 and differ only in text and analytics event. Both
            // lead to the answer-select flow.
            tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "是不是觉得刚才的题目有点难？不用灰心，做一下普通难度题目找找感觉先吧！";
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                TalkingdataManager.Instance.Event("新手引导_老手_放弃大师题");
                onMoveToAnswer();

                Global_Data.Instance.SaveGuidePlan(0);
                Destroy(tra.gameObject);
            });
        }
        else if (type == 99)
        {
            //老手对话
            Transform tra = Instantiate(Resources.Load<Transform>("GuidePrefabs/2_1"), transform);
            tra.GetChild(2).GetChild(0).GetComponent<Text>().text = "大神！膜拜一下！试试选择更高难度的题目挑战一下吧！";
            tra.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                TalkingdataManager.Instance.Event("新手引导_老手_完成大师题");
                onMoveToAnswer();

                Global_Data.Instance.SaveGuidePlan(0);
                Destroy(tra.gameObject);
            });
        }


    }

    /// <summary>
    /// Binds the Text fields of all six statistics pages. In each page, child 1's child 1 is the
    /// finished count, child 2 the checks, child 3 the hints, and child 4 and child 5 each hold
    /// their time in child 0. getGameStatisticsByTypeLevel rebinds the same fields for a single
    /// page.
    /// </summary>
    private void initToggle()
    {
        for (int i = 0; i < 6; i++)
        {
            AchieveNumText[i] = pageView.rect.content.GetChild(i).GetChild(1).GetChild(1).GetComponent<Text>();
            ErrorDetectionNumText[i] = pageView.rect.content.GetChild(i).GetChild(2).GetComponent<Text>();
            HintUseNumText[i] = pageView.rect.content.GetChild(i).GetChild(3).GetComponent<Text>();
            BestLapText[i] = pageView.rect.content.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>();
            AverageScoresText[i] = pageView.rect.content.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>();
        }
    }
    /// <summary>
    /// Clears and reloads the medal list, then reloads the statistics page last viewed. The destroy
    /// step comes first so the reload does not add to old medals.
    /// </summary>
    private void refreshUserMedal()
    {
        refreshMedal();
        onRefreshBadge();
        getGameStatisticsByTypeLevel(curIndex);
    }

    /// <summary>
    /// Each time the panel is enabled, it hides the banner ad, refreshes the Mine page if that tab
    /// is showing, fills the carousel once and asks for the fire-pig state. The carousel request
    /// only goes out while the carousel has no pages.
    /// </summary>
    private void OnEnable()
    {
        // With isShanhuBanner on Android, the banner is hidden through the activity's hideBanner
        // method; otherwise ADManager disposes its own banner.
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
        if (main_BarType == Main_BarType.Mine)
        {
            Debuger.Log("Main_BarType.Mine");
            refreshUserMedal();
            onRefreshUserInfo(false, true);
        }
        //首页轮播
        if (HomepageView.rect.content.childCount <= 0)
        {
            Debuger.Log("获取---------------");
            var data = new Dictionary<string, object>();
            data.Add("type", "home");
            AnswerService.getCommodityBanner(this, data, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData b = (JsonData)obj;
                    Debuger.Log("bbbbbbbbbbbbb-----" + b.ToJson());
                    int count = b["commodityBanners"].Count;
                    for (int i = 0; i < count; i++)
                    {
                        JsonData banner = b["commodityBanners"][i];
                        string url = banner["path"].ToString();
                        // commodityBannerId selects the action in OnBannerBtn; bugPath and
                        // actionType default to empty when absent.
                        int type = int.Parse(banner["commodityBannerId"].ToString());
                        string bugPath = "";
                        if (CommonUtil.hasKey(banner, "bugPath"))
                        {
                            bugPath = banner["bugPath"].ToString();
                        }
                        string actionType = "";
                        if (CommonUtil.hasKey(banner, "actionType"))
                        {
                            actionType = banner["actionType"].ToString();
                        }
                        // Each banner is a new GameObject with an Image, parented to the carousel
                        // content at unit scale. The transparent Button added to it carries the
                        // tap.
                        GameObject go = new GameObject();
                        Image bannerImage = go.AddComponent<Image>();
                        bannerImage.transform.parent = HomepageView.rect.content;
                        bannerImage.transform.localScale = Vector3.one;
                        // Content width grows by 980 per page. With three banners added, the last
                        // pass sets 2940, and initialize runs after each addition so the PageView
                        // knows the new page count.
                        HomepageView.rect.content.sizeDelta = new Vector2(HomepageView.rect.content.childCount * 980, 0f);
                        HomepageView.initialize();
                        Button bannerBtn = go.AddComponent<Button>();
                        // Cleared to fully transparent so nothing shows until GetBanner loads the
                        // texture and sets the colour to white.
                        bannerBtn.image.color = new Color(0f, 0f, 0f, 0f);
                        bannerBtn.onClick.AddListener(() =>
                        {
                            // type, bugPath and actionType are locals declared inside the loop, so
                            // each banner's closure keeps its own values.
                            OnBannerBtn(type, bugPath, actionType);
                        });
                        // Only the presence of preOrder counts: such banners are moved to the
                        // first sibling, the first carousel page.
                        if (CommonUtil.hasKey(banner, "preOrder"))
                        {
                            bannerImage.transform.SetAsFirstSibling();
                        }
                        StartCoroutine(GetBanner(url, bannerImage));
                    }
                    // With CLF_Value 0 the big friend button stays hidden. Otherwise it shows only
                    // when the server returned no banners.
                    if (CLF_Value == 0)
                    {
                        BigToFriendBtn.gameObject.SetActive(false);
                        return;
                    }
                    if (count <= 0)
                    {
                        BigToFriendBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        BigToFriendBtn.gameObject.SetActive(false);
                    }
                }
            });
        }
        UpDatePig(false);
    }

    /// <summary>
    /// Applies the stored guide state after login. FinishGuide 0 opens guide page 1 and stops there
    /// with isCanTraning false. Any value other than 3 also reloads the completed guide steps from
    /// the server; that reply arrives later while this method continues. A saved plan above 0 runs
    /// onGuideType, and otherwise isCanTraning becomes true.
    /// </summary>
    private void NewOldLogic()
    {
        Global_Data.Instance.FinishGuide = Global_Data.Instance.getFinishGuide();
        if (Global_Data.Instance.FinishGuide == 0)
        {
            Guide.gameObject.SetActive(true);
            Guide_1.SetActive(true);
            Guide_2.SetActive(false);
            Guide_3.SetActive(false);

            isCanTraning = false;
            return;
        }
        else if (Global_Data.Instance.FinishGuide != 3)
        {
            UserService.getGuideSchedule(this, null, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData b = (JsonData)obj;
                    Debuger.Log("---------------" + b.ToJson());
                    if (CommonUtil.hasKey(b, "guideSchedules"))
                    {
                        // The list is cleared before refilling, so it mirrors the server reply;
                        // entries with no type field are skipped.
                        Global_Data.Instance.GuideType.Clear();
                        for (int i = 0; i < b["guideSchedules"].Count; i++)
                        {
                            if (CommonUtil.hasKey(b["guideSchedules"][i], "type"))
                            {
                                Global_Data.Instance.GuideType.Add(int.Parse(b["guideSchedules"][i]["type"].ToString()));
                            }
                        }
                    }
                    Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);

                }
            });
        }
        int GuidePlan = Global_Data.Instance.GetGuidePlan();
        if (GuidePlan > 0)
        {
            onGuideType(GuidePlan);
        }
        else
        {
            isCanTraning = true;
        }
    }

    /// <summary>
    /// Loads one carousel image into Banner. The image is cached under persistentDataPath as the
    /// MD5 of the URL plus ".png". A cached file is read through a file URL; otherwise the image is
    /// downloaded and saved to that path after it is shown. On an HTTP or network error only a log
    /// entry is written, and the banner stays transparent.
    /// </summary>
    IEnumerator GetBanner(string url, Image Banner)
    {
        //计算图片的MD5
        string Md5String = CommonUtil.md5Encrypt(url);
        // The G format on a string only inserts it unchanged, so the file name is just the hash
        // with a .png extension.
        string DataPath = Application.persistentDataPath + string.Format("/{0:G}.png", Md5String);

        if (File.Exists(DataPath))//是否存在此文件
        {
            Debuger.Log("存在文件" + DataPath);
            //本地取
            string FilePath = "file:///";
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                FilePath = "file://";
            }

            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(FilePath + DataPath))
            {
                yield return www.SendWebRequest();

                if (www.isHttpError || www.isNetworkError)
                {
                    Debuger.Log("加载错误" + www.error);
                }
                else
                {
                    //获取到图片
                    Texture2D texture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
                    yield return new WaitForSeconds(0.01f);
                    // The sprite always takes a 980 by 315 rectangle from the texture's
                    // bottom-left corner, so images are expected to be that size to match the
                    // 980-wide carousel pages.
                    Sprite abc = Sprite.Create(texture, new Rect(0, 0, 980, 315), new Vector2(0.5f, 0.5f));
                    Banner.sprite = abc;
                    Banner.SetNativeSize();
                    Banner.color = Color.white;//Color.white;
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
        else
        {
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
            {
                yield return www.SendWebRequest();

                if (www.isHttpError || www.isNetworkError)
                {
                    Debuger.Log(www.error);
                }
                else
                {
                    //获取到图片
                    Texture2D texture = DownloadHandlerTexture.GetContent(www);
                    yield return new WaitForSeconds(0.01f);

                    Sprite abc = Sprite.Create(texture, new Rect(0, 0, 980, 315), new Vector2(0.5f, 0.5f));
                    Banner.sprite = abc;
                    Banner.SetNativeSize();
                    Banner.color = Color.white;//Color.white;
                    yield return new WaitForSeconds(0.01f);

                    // The texture is written to DataPath only after the banner shows, so the next
                    // launch takes the cached branch above.
                    Global_Data.Instance.SaveNetImage(texture, DataPath);
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }

    }

    /// <summary>
    /// Routes a banner tap by commodityBannerId: ids 13, 4, 5, 7, 9, 11 and 10 each open a
    /// particular panel or game, and any other id falls back to the link rules at the end, driven
    /// by actionType and bugPath.
    /// </summary>
    void OnBannerBtn(int type, string bugPath, string actionType)
    {
        if (type == 13)
        {
            OpenUI("War_Panel");
            EventCenter.Broadcast(eEventType.ON_WAR_UPDATE, "War_Panel", "Main_Panel");
        }
        else if (type == 4)
        {
            UIManager.instance.ShowUI("CiLiFang_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "CiLiFang_Panel", "CiLiFang_Answer_Panel");
        }
        else if (type == 5)
        {
            UIManager.instance.ShowUI("Training_Panel", "Main_Panel");
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Training_Panel", "Main_Panel");
        }
        else if (type == 7)
        {
            Debuger.Log("61儿童节");
            // The type-7 banner needs a non-empty bugPath, which is handed to SixOne_Panel through
            // SIX_ONE.
            if (string.IsNullOrEmpty(bugPath))
            {
                return;
            }
            OpenUI("SixOne_Panel");
            EventCenter.Broadcast(eEventType.SIX_ONE, bugPath);
        }
        else if (type == 9)//隐私政策
        {
            UIManager.instance.ShowUI("ShanhuUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 0);//设置类型：0隐私政策,1服务协议,2关于我们
        }
        else if (type == 11)//IOS现充大礼包
        {
            // The same platform redirect to tab slot 2 as the VIP buttons, asking for store page
            // -1.
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
            {
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Click(true, 2);
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                EventCenter.Broadcast(eEventType.STORETYPE, -1, true);
                return;
            }
            else
            {
                OpenUI("StoreUI");
                EventCenter.Broadcast(eEventType.STORETYPE, -1, false);
            }
        }
        //IOS试玩按钮PayType.ShOWPAY
        else if (type == 10)
        {
            // Type 10 fetches the same library-"7" game as the S2 overlay and hands it to
            // Answer_Panel with TRY_SKIN.
            var data1 = new Dictionary<string, object>();
            data1.Add("isRandom", 0);
            data1.Add("libraryId", "7");
            AnswerService.getGame(this, data1, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData b = (JsonData)obj;
                    if (b == null)
                        return;
                    Debuger.Log("题目-----" + b.ToJson());

                    UIManager.instance.ShowUI("Answer_Panel");
                    EventCenter.Broadcast(eEventType.TRY_SKIN, b, false);
                }
            });
        }
        else
        {
            //根据返回判断 内部背包还是网址
            if (!string.IsNullOrEmpty(actionType))
            {
                if (string.IsNullOrEmpty(bugPath))
                {
                    return;
                }

                //内部跳转-领取现金
                if (bugPath.Contains("http://www.roadcup.example/"))
                {
                    OpenUI("SilkRoadPanel");
                }
                else
                {
                    if (actionType.Equals("redirect-url"))//直接打开网页
                    {
                        Application.OpenURL(bugPath);
                    }
                    else if (actionType.Equals("url"))//包含title的详情页网页
                    {
                        OpenUI("PrivacyUI");
                        EventCenter.Broadcast(eEventType.MINE_PRIVACY_SOMEVIEW, bugPath);
                    }

                }
            }
        }

    }

    /// <summary>
    /// Shows the fire-pig entry when the server reports game type 7 as unlocked, that is, when
    /// unLock is not "0". Passing islogin kills the tween, hides the button and clears the sent
    /// flag so the check runs again for the new account. A reply without the gameType fields leaves
    /// the button as it was.
    /// </summary>
    void UpDatePig(bool islogin = false)
    {
        //如果本地没有 每次都要请求
        if (islogin)
        {
            if (FirePigButtonAni != null)
            {
                FirePigButtonAni.Kill();

            }
            FirePigBtn.gameObject.SetActive(false);
            FirePigBtnHaveDate = false;
        }
        // The flag is set before the request goes out, so a second call made before the reply
        // cannot send it twice; only a failed reply clears it.
        if (!FirePigBtnHaveDate)
        {
            FirePigBtnHaveDate = true;

            var data = new Dictionary<string, object>();
            data.Add("type", "7");
            AnswerService.getGameTypeUnlockInfoPig(this, data, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData b = (JsonData)obj;
                    if (b == null)
                        return;
                    if (CommonUtil.hasKey(b, "gameType")
                    && CommonUtil.hasKey(b["gameType"], "unLock"))
                    {
                        //如果解锁
                        if (!b["gameType"]["unLock"].ToString().Equals("0"))
                        {
                            FirePigBtn.gameObject.SetActive(true);//打开烽火好礼
                        }
                    }
                }
                else
                {
                    FirePigBtnHaveDate = false;
                    UIManager.instance.ShowTips("获取失败");
                }
            });
        }

    }

    private void onDestory()
    {
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void OnDisable()
    {
    }

    /// <summary>
    /// Fills statistics page index. It first rebinds that page's Text fields, then asks
    /// GameController for the stats. A reply with no statistics field resets the page to zeros and
    /// " --:--"; each present field overwrites its Text, and absent ones keep the old text.
    /// </summary>
    void getGameStatisticsByTypeLevel(int index)
    {
        curIndex = index;
        AchieveNumText[index] = pageView.rect.content.GetChild(index).GetChild(1).GetChild(1).GetComponent<Text>();
        ErrorDetectionNumText[index] = pageView.rect.content.GetChild(index).GetChild(2).GetComponent<Text>();
        HintUseNumText[index] = pageView.rect.content.GetChild(index).GetChild(3).GetComponent<Text>();
        BestLapText[index] = pageView.rect.content.GetChild(index).GetChild(4).GetChild(0).GetComponent<Text>();
        AverageScoresText[index] = pageView.rect.content.GetChild(index).GetChild(5).GetChild(0).GetComponent<Text>();
        GameController.Instance.getGameStatisticsByTypeLevel(this, index, (data) =>
        {
            if (data != null)
            {
                if (!CommonUtil.hasKey(data, "statistics"))
                {
                    AchieveNumText[index].text = "0";
                    ErrorDetectionNumText[index].text = "0";
                    HintUseNumText[index].text = "0";
                    BestLapText[index].text = " --:--";
                    AverageScoresText[index].text = " --:--";
                    return;
                }
                JsonData data1 = data["statistics"];
                if (CommonUtil.hasKey(data1, "finishNum"))
                {
                    AchieveNumText[index].text = data1["finishNum"].ToString();
                }
                if (CommonUtil.hasKey(data1, "checkNum"))
                {
                    ErrorDetectionNumText[index].text = data1["checkNum"].ToString();
                }
                if (CommonUtil.hasKey(data1, "remindNum"))
                {
                    HintUseNumText[index].text = data1["remindNum"].ToString();
                }
                if (CommonUtil.hasKey(data1, "fastestTime"))
                {
                    int SpdTime = int.Parse(data1["fastestTime"].ToString());
                    // Seconds become minutes and seconds, each padded to two digits: fastestTime
                    // 754 gives "12:34", and 45 gives "00:45". Minutes above 99 simply show more
                    // digits.
                    BestLapText[index].text = (SpdTime / 60).ToString().PadLeft(2, '0') + ":" + (SpdTime % 60).ToString().PadLeft(2, '0');
                }
                if (CommonUtil.hasKey(data1, "allTime"))
                {
                    int LeastTime1 = int.Parse(data1["allTime"].ToString());
                    // The average divides allTime by the finished count shown on the page, with a
                    // minimum divisor of 1. For example, allTime 1500 with 4 finished gives 375,
                    // shown as "06:15". A result of 0 is raised to 1, so it shows "00:01".
                    LeastTime1 = LeastTime1 / Mathf.Max(1, int.Parse(AchieveNumText[index].text));
                    if (LeastTime1 <= 0)
                    {
                        LeastTime1 = 1;
                    }
                    AverageScoresText[index].text = (LeastTime1 / 60).ToString().PadLeft(2, '0') + ":" + (LeastTime1 % 60).ToString().PadLeft(2, '0');
                }
            }
        });
    }

    /// <summary>
    /// 已获取徽章刷新
    /// </summary>
    void refreshMedal()
    {
        // Destroys every medal view built so far, then empties the list that onRefreshBadge
        // refills.
        foreach (MedalImg medalImg in imgs)
        {
            Destroy(medalImg.gameObject);
        }
        imgs.Clear();
    }

    /// <summary>
    /// Per frame it toggles the privilege button from two global flags, runs a red-dot check from
    /// the local database when UpdateTarget is set and the Target page is inactive, keeps guide
    /// pointers on their toggles, and handles the Android back key: it closes the open overlay, or
    /// else uses a two-press quit.
    /// </summary>
    private void Update()
    {
        //特权礼包
        if (Global_Data.Instance.isTeQuan1 && Global_Data.Instance.isTeQuan2)
        {
            // The activeSelf check means the coupon request runs once each time the button turns
            // on, not every frame.
            if (!tequanBtn.gameObject.activeSelf)
            {
                tequanBtn.gameObject.SetActive(true);
                var data = new Dictionary<string, object>();
                data.Add("couponId", 16);//会员体验卡
                AchieveService.checkCouponUser(this, data, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        if (se != null)
                        {
                            se.Kill();
                            tequanBtn.transform.localPosition = new Vector3(tequanBtn.transform.localPosition.x, 0f, 0f);
                        }
                        // A single jump of height 10 lasting 0.5 s, looped endlessly. Any earlier
                        // tween is killed first, and the y position reset to 0, so the bounce does
                        // not start from a raised position.
                        se = tequanBtn.transform.DOLocalJump(tequanBtn.transform.localPosition, 10f, 1, 0.5f, false).SetLoops(-1);
                    }
                    else
                    {
                        // When the coupon check fails, the bounce still runs if isVipEndTime()
                        // returns 1 and the user is not a VIP.
                        if (Global_Data.Instance.isVipEndTime() == 1 && !Global_Data.Instance.getUserisVIP())
                        {
                            if (se != null)
                            {
                                se.Kill();
                                tequanBtn.transform.localPosition = new Vector3(tequanBtn.transform.localPosition.x, 0f, 0f);
                            }
                            se = tequanBtn.transform.DOLocalJump(tequanBtn.transform.localPosition, 10f, 1, 0.5f, false).SetLoops(-1);
                        }
                    }
                });
            }
        }
        else
        {
            if (tequanBtn.gameObject.activeSelf)
            {
                tequanBtn.gameObject.SetActive(false);
            }
        }
        //特权结束
        if (Global_Data.Instance.UpdateTarget && !target.gameObject.activeSelf)
        {
            Global_Data.Instance.UpdateTarget = false;
            Debuger.Log("刷新红点");
            DBManager.Instance.OpenSQLite("sqlite4unity");
            IDataReader reader = DBManager.Instance.ReadFullTable("OpenDate");
            if (reader != null)
            {
                while (reader.Read())
                {
                    Debuger.Log(Global_Data.Instance.redBallTime + "----" + DateTime.Now);
                    // Column d6 of OpenDate holds the date the Target tab was last opened (MoveTo
                    // writes it as yyyy-MM-dd). Any date other than today lights the red dot.
                    string time = reader.GetString(reader.GetOrdinal("d6"));
                    if (!string.IsNullOrEmpty(time))
                    {
                        Global_Data.Instance.redBallTime = DateTime.Parse(time);
                        if (Global_Data.Instance.redBallTime.Date != DateTime.Now.Date)
                        {
                            redBall.SetActive(true);
                        }
                    }
                }
                DBManager.Instance.CloseConnection();
            }
        }
        if (tipTran != null)
        {
            tipTran.position = Bar_Toggle[3].transform.position;
        }
        if (tipTran_V != null)
        {
            tipTran_V.position = Bar_Toggle[2].transform.position;
        }
        //全局所有Panel返回监听
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // Overlays close in a fixed order (GFBG, then the privilege dialog, then SBG), one per
            // back press.
            if (GFBG.activeSelf)
            {
                GFBG.SetActive(false);
            }
            else if (tequanBG.activeSelf)
            {
                tequanBG.SetActive(false);
            }
            else if (SBG.gameObject.activeSelf)
            {
                SBG.gameObject.SetActive(false);
            }
            else if (!UIManager.instance.havePop())//检测每页是否有返回，当/否有时才有退出游戏,单击选项时不会弹出
            {
                // First press starts a 2-second window with a tip. A second press inside it quits.
                // For example, a press 1.5 s later sees 0.5 left and quits, while one after 2 s
                // sees 0 and only shows the tip again.
                if (startFadingTimep == 0)
                {
                    startFadingTimep = 2;
                    UIManager.instance.ShowTips("再按一次返回键退出");
                }
                else
                {
                    Application.Quit();
                    Process.GetCurrentProcess().Kill();
                    GC.Collect();
                    System.Environment.Exit(0);
                }
            }
        }
        // The window counts down by frame time and is clamped at 0; the check above tests for
        // exactly 0.
        startFadingTimep -= Time.deltaTime;
        if (startFadingTimep <= 0)
        {
            startFadingTimep = 0;
        }
    }
    /// <summary>
    /// 更新跳转信号
    /// </summary>
    /// <param name="pageName"></param>
    /// <param name="comePageName"></param>
    void OnUpdate(string pageName, string comePageName)
    {
        if (pageName == this.GetType().ToString())
        {
            if (comePageName == "Course_Select_Panel")
            {
                TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);

                CourseService.getCourseChapter(this, null, (obj) =>
                 {
                     if ("success" == CommonUtil.getStatus(obj))
                     {
                         Create_Chapter_Date(obj);
                     }
                 }, Global_Data.Instance.Chapter_List.Count <= 0);//第一次获取多刷新一页
            }
            else if (comePageName == "Purchase_Panel")
            {
                TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);

                CourseService.getCourseChapter(this, null, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Create_Chapter_Date(obj);
                    }
                }, Global_Data.Instance.Chapter_List.Count <= 0);
            }
            else if (comePageName == "ZuanShi_Panel")
            {
                // Returning from ZuanShi_Panel selects the Target tab (index 3), using the same
                // icon-swap pattern as the store redirects.
                Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                Click(true, 3);
                Bar_Toggle[(int)main_BarType].isOn = true;
                Bar_Toggle[(int)Last_main_BarType].isOn = false;
                BarHeight.transform.position = Bar_Toggle[3].transform.position;
            }
            else if (comePageName == "QR_CodeUI")
            {
                TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
                FirePigBtn.gameObject.SetActive(true);//打开烽火好礼
                FirePigButtonAni = FirePigBtn.transform.DOLocalJump(FirePigBtn.transform.localPosition, 10f, 1, 0.5f, false).SetLoops(-1);
            }
            else if (comePageName == "LoginUI")
            {
                // Login reset: it refreshes user info with login type and coupon count, applies
                // the guide state, resets global indexes, lights the red dot from OpenDate,
                // refetches the fire-pig and server settings, and resets header buttons. It then
                // reconciles the per-user local tables, may open the training reminder, rechecks
                // the 7-day privilege and shows the Game tab.
                onRefreshUserInfo(true, true);
                // NewOldLogic runs before the TrainingPlaying check below, so the isCanTraning
                // value it sets is the one that check reads.
                NewOldLogic();

                Global_Data.Instance.WarTimeUpdateIndex = 0;
                Global_Data.Instance.mapListIndex = 0;

                DBManager.Instance.OpenSQLite("sqlite4unity");
                IDataReader reader = DBManager.Instance.ReadFullTable("OpenDate");
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        string time = reader.GetString(reader.GetOrdinal("d6"));
                        if (!string.IsNullOrEmpty(time))
                        {
                            Global_Data.Instance.redBallTime = DateTime.Parse(time);
                            Debuger.Log("刷新红点" + Global_Data.Instance.redBallTime);
                            if (Global_Data.Instance.redBallTime.Date != DateTime.Now.Date)
                            {
                                redBall.SetActive(true);
                            }
                        }
                    }
                    DBManager.Instance.CloseConnection();
                }
                Global_Data.Instance.InvokeStop = false;

                Global_Data.Instance.reEditorLogin = true;

                UpDatePig(true);
                Global_Data.Instance.haveSetting = false;
                GetGameSettingAndDifficultyg();
                setting.gameObject.SetActive(false);
                QRcode.gameObject.SetActive(true);
                MallBtn.gameObject.SetActive(true);
                if (Global_Data.Instance.isSkinTips == 1)
                {
                    S2.gameObject.SetActive(true);
                }
                VIPBtn.gameObject.SetActive(false);
                Coures_Toggle_View.horizontalNormalizedPosition = 0f;
                BigToFriendBtn.gameObject.SetActive(false);

                //对账户相关数据进行切换
                //判断是否是同一账户
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    /////查询时间表
                    string userid = "";
                    // Only the first row of the user table is read; its userId is the current
                    // account for the comparisons below.
                    IDataReader reader1 = DBManager.Instance.ReadFullTable("user");
                    if (reader1 != null)
                    {
                        while (reader1.Read())
                        {
                            userid = reader1.GetString(reader1.GetOrdinal("userId"));
                            break;
                        }
                    }

                    // GradeTime holds the open time and added time for one user. If any row
                    // belongs to another user, the table is emptied and one row for the current
                    // user is inserted with the current time and 0.
                    IDataReader reader2 = DBManager.Instance.ReadFullTable("GradeTime");
                    if (reader2 != null)
                    {
                        string userid1 = "";
                        while (reader2.Read())
                        {
                            string opentime = reader2.GetString(reader2.GetOrdinal("opentime"));
                            Global_Data.Instance.openTime = Convert.ToDateTime(opentime);

                            Global_Data.Instance.AddTime = reader2.GetInt32(reader2.GetOrdinal("addtime"));

                            userid1 = reader2.GetString(reader2.GetOrdinal("userid"));
                            if (!userid1.Equals(userid))
                            {
                                DBManager.Instance.DeleteAll("GradeTime");
                                Global_Data.Instance.openTime = DateTime.Now;
                                Global_Data.Instance.AddTime = 0;
                                // Values go into the SQL as literals: text fields are wrapped in
                                // single quotes, and quotes inside the user id are doubled.
                                // openTime is written with DateTime's default string form and read
                                // back with Convert.ToDateTime.
                                DBManager.Instance.InsertValues("GradeTime", new string[5] { "0", "'" + Global_Data.Instance.openTime + "'", Global_Data.Instance.AddTime.ToString(), Global_Data.Instance.canSendApp.ToString(), "'" + userid.Replace("'", "''") + "'" });
                            }
                        }
                    }
                    else
                    {
                        Debuger.Log("创建计时表");
                        DBManager.Instance.CreateTable("GradeTime", new string[] { "typeId", "opentime", "addtime", "sendtype", "userid" }, new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT" });
                        Global_Data.Instance.openTime = DateTime.Now;
                        Global_Data.Instance.AddTime = 0;
                        DBManager.Instance.InsertValues("GradeTime", new string[5] { "0", "'" + Global_Data.Instance.openTime + "'", Global_Data.Instance.AddTime.ToString(), Global_Data.Instance.canSendApp.ToString(), "'" + userid.Replace("'", "''") + "'" });
                    }

                    //训练计划
                    reader2 = DBManager.Instance.ReadFullTable("TrainingPlaying");
                    if (reader2 != null)
                    {
                        while (reader2.Read())
                        {
                            Debuger.Log("有数据");
                            int a = reader2.GetInt32(reader2.GetOrdinal("PlanId"));
                            int day = reader2.GetInt32(reader2.GetOrdinal("yuliu1"));
                            int Maxday = reader2.GetInt32(reader2.GetOrdinal("yuliu2"));
                            DateTime open = DateTime.Parse(reader2.GetString(reader2.GetOrdinal("yuliu4")));

                            // && binds tighter than ||, so no reminder shows when the plan's open
                            // date is today or later (compared with TestTime when useTextTime is
                            // set), when guidance still blocks training, or when the day count has
                            // reached Maxday.
                            if (Global_Data.Instance.useTextTime == false && open.Date >= DateTime.Now.Date || Global_Data.Instance.useTextTime && open.Date >= Global_Data.Instance.TestTime.Date || !isCanTraning || day >= Maxday)
                            {
                                break;
                            }
                            else
                            {
                                BlackBtn3.SetActive(true);
                                // yuliu1 is the zero-based day and yuliu2 the plan length. For
                                // example, day 13 of 14 shows the last-day message, day 9 shows
                                // the "day 10" progress message, and day 3 shows the plain "day 4"
                                // question.
                                if (day == Maxday - 1)
                                {
                                    Training_Text.text = "今天是您参加" + PlanName[a] + "的最后一天，为您这些天来的坚持感到骄傲，加油吧，前往训练，为成为数独高手迈出重要的一步！";
                                }
                                else if (day > 7)
                                {
                                    Training_Text.text = "哇！原来今天是您参加" + PlanName[a] + "第" + (day + 1) + "天，是不是实力提升不少了；渴望新的解题技巧？前往训练了解一下吧！";
                                }
                                else
                                {
                                    Training_Text.text = "今天是您参加" + PlanName[a] + "第" + (day + 1) + "天，请问是否现在前往训练呢？";
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        Debuger.Log("创建投资表");
                        DBManager.Instance.CreateTable("TrainingPlaying", new string[] { "PlanId", "yuliu1", "yuliu2", "yuliu3", "yuliu4", "yuliu5" }, new string[] { "INTEGER", "INTEGER", "INTEGER", "INTEGER", "TEXT", "TEXT" });
                    }
                }
                DBManager.Instance.CloseConnection();


                // isTeQuan1 starts false and is only set true by the reply below, so the privilege
                // button stays hidden for an account whose creation time is unknown.
                Global_Data.Instance.isTeQuan1 = false;
                tequanBtn.gameObject.SetActive(false);
                AnswerService.getUserScoringInfo(this, null, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData b = (JsonData)obj;
                        if (b == null)
                            return;
                        if (CommonUtil.hasKey(b, "userScoring"))
                        {
                            if (CommonUtil.hasKey(b["userScoring"], "createdate"))
                            {
                                string day = b["userScoring"]["createdate"].ToString();
                                DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                                // createdate is treated as milliseconds; appending "0000"
                                // multiplies it by 10000, turning it into 100-ns ticks. For
                                // example, 1000 ms becomes 10000000 ticks, one second, which is
                                // added to the Unix epoch in local time.
                                long lTime = long.Parse(day + "0000");
                                System.TimeSpan toNow = new System.TimeSpan(lTime);
                                Global_Data.Instance.createTime = dt.Add(toNow);
                                Global_Data.Instance.updateTime = true;
                                Debuger.Log("创建时间" + Global_Data.Instance.createTime);
                                DateTime NowDay = System.DateTime.Now;
                                // TimeSpan.Days drops partial days, so an account created 7 days
                                // and 23 hours ago still counts as within 7.
                                if ((NowDay - Global_Data.Instance.createTime).Days <= 7)
                                {
                                    Global_Data.Instance.isTeQuan1 = true;
                                }
                            }
                        }
                    }
                });
                if (main_BarType == Main_BarType.Game)
                {
                    TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
                }
                else
                {
                    Title.text = TitleName[1];
                    TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
                    Last_main_BarType = main_BarType;
                    main_BarType = Main_BarType.Game;
                    MovePanel[(int)main_BarType].gameObject.SetActive(true);
                    MovePanel[(int)main_BarType].transform.localPosition = new Vector3(0f * Global_Data.Instance.SceenC, 0f);
                    Bar_Toggle[(int)main_BarType].isOn = true;
                    Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                    MovePanel[(int)Last_main_BarType].gameObject.SetActive(false);
                    Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    Bar_Toggle[(int)Last_main_BarType].isOn = false;
                    BarHeight.transform.position = Bar_Toggle[1].transform.position;
                }
            }
            else if (comePageName == "RegisterUI" || comePageName == "BindingUI")
            {
                onRefreshUserInfo(true, false);
                //切换绑定页面显示
            }
            else if (comePageName == "CardUI")
            {
            }
            else
            {
                TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
            }
        }
    }
    /// <summary>
    /// pageView is looked up here rather than in Awake. Its drag callbacks load the statistics for
    /// whichever page is dragged to, in either direction.
    /// </summary>
    private void Start()
    {
        pageView = UnityHelper.Find(MineScrollView.content, "StatisticsLayout/BottomLayout/pageView").GetComponent<PageView>();
        if (pageView != null)
        {
            pageView.callbackNextDrag = delegate (int index)
            {
                getGameStatisticsByTypeLevel(index);
            };
            pageView.callbackPrevDrag = delegate (int index)
            {
                getGameStatisticsByTypeLevel(index);
            };
        }
    }

    /// <summary>
    /// 获取广告
    /// </summary>
    void GetAdvertising()
    {
        if (isAdvertisingOver)
        {
            if (!ViewAni)
            {
                ViewAni = true;
                All_Page_View.DOVerticalNormalizedPos(1f, 0.3f).OnComplete(() =>
                 {
                     ViewAni = false;
                 });
            }
            List<CouresAdvertising_Button> all = Global_Data.Instance.CouresAdvertising_ButtonList.FindAll(a => a.chapterId.Equals(Global_Data.Instance.Chapter_List[Now_Chapter_Index].chapterId.ToString()));
            for (int i = 0; i < all.Count; i++)
            {
                all[i].gameObject.SetActive(true);
            }
            List<CouresAdvertising_Button> other = Global_Data.Instance.CouresAdvertising_ButtonList.FindAll(a => !a.chapterId.Equals(Global_Data.Instance.Chapter_List[Now_Chapter_Index].chapterId.ToString()));
            for (int i = 0; i < other.Count; i++)
            {
                other[i].gameObject.SetActive(false);
            }
            // Height is 850 plus 582 per visible ad; for example, three ads for the chapter give
            // 2596.
            All_Page_View.content.sizeDelta = new Vector2(0f, 850 + (all.Count * 582));
            return;
        }
        isAdvertisingOver = true;
        CourseService.getCourse(this, null, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                if (obj == null) return;
                JsonData data = (JsonData)obj;
                if (data == null) return;
                if (CommonUtil.hasKey(data, "advertisement"))
                {
                    StartCoroutine(CreateAdvertising(data));
                }
            }
            else
            {
                isAdvertisingOver = false;
            }
        });
    }

    /// <summary>
    /// Builds one button per ad in a single frame and adds each to the global ad list. Then it
    /// applies the same chapter filter and height as GetAdvertising, provided both the ad list and
    /// Chapter_List are non-empty. The yield at the end only makes this a coroutine.
    /// </summary>
    IEnumerator CreateAdvertising(JsonData data)
    {
        // i holds the ad count and k the index; both are declared in the for header.
        for (int i = data["advertisement"].Count, k = 0; k < i; k++)
        {
            //创造对象
            CouresAdvertising_Button cab = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/CouresAdvertising_Button"), ViewLayout).AddComponent<CouresAdvertising_Button>();
            cab.transform.localScale = Vector3.one;
            //图片咯
            if (CommonUtil.hasKey(data["advertisement"][k], "path1"))
            {
                int pid = int.Parse(data["advertisement"][k]["path1"].ToString());
                // Image ids outside 1..10 fall back to 1, and sprite names use id minus 1. For
                // example, path1 4 loads "..._3", while 0 or 11 load "..._0".
                if (pid <= 0 || pid > 10)
                {
                    pid = 1;
                }
                cab.pathId = pid;
                cab.AdvertisingImage.sprite = ResourcesMgr.GetInstance().getSpriteByAb("button_course_advertising_" + (pid - 1));
                cab.Advertising_LittleName.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "text_course_advertising_" + (pid - 1));
                cab.Advertising_LittleName.SetNativeSize();
            }
            cab.AdvertisingName.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_section_" + (data["advertisement"][k]["sectionId"]));
            cab.AdvertisingName.SetNativeSize();
            cab.AdvertisingTips.text = (data["advertisement"][k]["remark"]).ToString();
            cab.chapterId = (data["advertisement"][k]["chapterId"]).ToString();
            cab.sectionId = (data["advertisement"][k]["sectionId"]).ToString();
            cab.sectionName = (data["advertisement"][k]["name"]).ToString();
            cab.TochapterId = (data["advertisement"][k]["toChapterId"]).ToString();
            cab.TosectionId = (data["advertisement"][k]["toSectionId"]).ToString();
            cab.name = "advertisement" + k;
            if (CommonUtil.hasKey(data["advertisement"][k], "unLockWay"))
            {
                cab.unLockWay = int.Parse(data["advertisement"][k]["unLockWay"].ToString());
            }
            // chapterId is 1-based: chapter "3" is Chapter_List[2]. The try badge shows only when
            // the ad has an unlock way and that chapter is still locked.
            if (cab.unLockWay > 0 && Global_Data.Instance.Chapter_List[int.Parse(cab.chapterId) - 1].unLock == 0)
            {
                cab.Advertising_Try.gameObject.SetActive(true);
            }
            else
            {
                cab.Advertising_Try.gameObject.SetActive(false);
            }
            // cab is local to each loop pass, so each button's closure calls
            // TouchAdvertisingButton with its own ad.
            cab.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                TouchAdvertisingButton(cab);
            });
            Global_Data.Instance.CouresAdvertising_ButtonList.Add(cab);
        }
        if (Global_Data.Instance.CouresAdvertising_ButtonList != null && Global_Data.Instance.CouresAdvertising_ButtonList.Count > 0 && Global_Data.Instance.Chapter_List != null && Global_Data.Instance.Chapter_List.Count > 0)
        {
            List<CouresAdvertising_Button> all = Global_Data.Instance.CouresAdvertising_ButtonList.FindAll(a => a.chapterId.Equals(Global_Data.Instance.Chapter_List[Now_Chapter_Index].chapterId.ToString()));
            for (int i = 0; i < all.Count; i++)
            {
                all[i].gameObject.SetActive(true);
            }
            List<CouresAdvertising_Button> other = Global_Data.Instance.CouresAdvertising_ButtonList.FindAll(a => !a.chapterId.Equals(Global_Data.Instance.Chapter_List[Now_Chapter_Index].chapterId.ToString()));
            for (int i = 0; i < other.Count; i++)
            {
                other[i].gameObject.SetActive(false);
            }
            All_Page_View.content.sizeDelta = new Vector2(0f, 850 + (all.Count * 582));
        }
        isAdvertisingOver = true;
        yield return null;
    }

    /// <summary>
    /// 点击广告按钮
    /// </summary>
    /// <param name="cab"></param>
    void TouchAdvertisingButton(CouresAdvertising_Button cab)
    {
        TalkingdataManager.Instance.Event("Main_Panel_CourseGuide_" + cab.sectionName);
        int Chapter_Index = int.Parse(cab.chapterId) - 1;
        //如果没解锁本章
        if (Global_Data.Instance.Chapter_List[Chapter_Index].unLock == 0)
        {
            //如果有试用功能
            if (cab.unLockWay > 0)
            {
                UIManager.instance.ShowUI("TryCourseUI");
                EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_1, cab, null);
                TalkingdataManager.Instance.Event("Course_" + cab.sectionName + "_try_" + this.gameObject.name.Replace("(Clone)", ""));
            }
            else
            {
                UIManager.instance.ShowUI("TryCourseUI");
                EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_2, cab, null);
            }
        }
        else
        {
            var data1 = new Dictionary<string, object>();
            data1.Add("chapterId", cab.chapterId);
            CourseService.getCourseSection(this, data1, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    UIManager.instance.ShowUI("Course_Select_Panel", "Main_Panel");
                    EventCenter.Broadcast(eEventType.STUDY_CHAPTER_TO_SECTION, Global_Data.Instance.Chapter_List[Now_Chapter_Index], obj, cab.sectionId);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        }
    }

    void onMoveToDailyChallenge()
    {
        OpenUI("DailyChallenge_Panel");
        EventCenter.Broadcast(eEventType.ON_UPDATE, "DailyChallenge_Panel", "Main_Panel");
    }

    void onMoveToSpecial()
    {
        OpenUI("SpecialPanel");
        EventCenter.Broadcast(eEventType.ON_UPDATE, "SpecialPanel", "Main_Panel");
    }

    /// <summary>
    /// Records a guide step if it has not been recorded yet, then opens Answer_Select_Panel. The
    /// step is 7 for FinishGuide 1 and 1 for FinishGuide 2, so the two guide paths use different
    /// step numbers for the same screen. The panel opens straight away, without waiting for the
    /// save.
    /// </summary>
    void onMoveToAnswer()
    {
        //第一题
        if (Global_Data.Instance.FinishGuide == 1)
        {
            if (Global_Data.Instance.FinishGuide != 3)
            {
                if (!Global_Data.Instance.GuideType.Exists(a => a == 7))//不存在
                {
                    TalkingdataManager.Instance.Event("新手引导_新手_闯关引导");
                    var data = new Dictionary<string, object>();
                    data.Add("type", 7);
                    UserService.saveGuideSchedule(this, data, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            JsonData b = (JsonData)obj;
                            Debuger.Log("---------------" + b.ToJson());
                            if (!Global_Data.Instance.GuideType.Exists(a => a == 7))
                            {
                                Global_Data.Instance.GuideType.Add(7);
                            }
                            Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                        }
                    });
                }
            }
        }
        else if (Global_Data.Instance.FinishGuide == 2)
        {
            if (Global_Data.Instance.FinishGuide != 3)
            {
                if (!Global_Data.Instance.GuideType.Exists(a => a == 1))//不存在
                {
                    TalkingdataManager.Instance.Event("新手引导_老手_闯关引导");
                    var data = new Dictionary<string, object>();
                    data.Add("type", 1);
                    UserService.saveGuideSchedule(this, data, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            JsonData b = (JsonData)obj;
                            Debuger.Log("---------------" + b.ToJson());
                            if (!Global_Data.Instance.GuideType.Exists(a => a == 1))
                            {
                                Global_Data.Instance.GuideType.Add(1);
                            }
                            Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                        }
                    });
                }
            }
        }
        OpenUI("Answer_Select_Panel");
        EventCenter.Broadcast(eEventType.ON_UPDATE, "Answer_Select_Panel", "Main_Panel");
    }

    /// <summary>
    /// 刷新用户信息
    /// </summary>
    void onRefreshUserInfo(bool getLoginType = false, bool CouponCount = false)
    {
        Dictionary<string, object> cs = new Dictionary<string, object>();
        if (getLoginType)
        {
            cs.Add("loadLoginType", 1);
        }
        if (CouponCount)
        {
            cs.Add("loadCouponCount", 1);//设置加载优惠卷数量
        }
        // loadUserTheme is always sent, because the reply's themeId (or 0 when absent) sets the
        // global SkinType every time.
        cs.Add("loadUserTheme", 1);

        MineController.Instance.getUserMainInfo(this, cs, (obj) =>
        {
            if (obj != null)
            {
                //主题加载
                if (CommonUtil.hasKey(obj, "themeId"))
                {
                    Global_Data.Instance.SkinType = int.Parse(obj["themeId"].ToString());
                }
                else
                {
                    //没有主题初始成白色
                    Global_Data.Instance.SkinType = 0;
                }
                Debuger.Log("用户主题：" + Global_Data.Instance.SkinType);

                string iconPath = "";
                if (CommonUtil.hasKey(obj, "iconPath"))
                {
                    iconPath = obj["iconPath"].ToString();
                }
                // The display name falls back to unionCode when no name is present; if both are
                // missing, the old text stays.
                if (CommonUtil.hasKey(obj, "name"))
                {
                    string name = obj["name"].ToString();
                    NickName.text = name;
                }
                else if (CommonUtil.hasKey(obj, "unionCode"))
                {
                    string unionCode = obj["unionCode"].ToString();
                    NickName.text = unionCode;
                }
                //vip
                if (Global_Data.Instance.isNoPay)
                {
                    if (CommonUtil.hasKey(obj, "vip"))
                    {
                        isVip.gameObject.SetActive(true);
                    }
                    else
                    {
                        isVip.gameObject.SetActive(false);
                    }
                    toVipBtn.gameObject.SetActive(false);
                }
                else if (CommonUtil.hasKey(obj, "vip"))
                {
                    isVip.gameObject.SetActive(true);
                    toVipBtn.gameObject.SetActive(false);
                }
                else
                {
                    toVipBtn.gameObject.SetActive(true);
                    isVip.gameObject.SetActive(false);
                }
                //头像
                if (!string.IsNullOrEmpty(iconPath))
                {
                    headPath.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", iconPath);
                }
                else
                {
                    headPath.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
                }
            }
            MineController.Instance.updateUserDb(obj);


            //设置账户绑定类型
            string loginType1 = Global_Data.Instance.getloginType();
            // The bind label is chosen from the stored login type. An unlisted type keeps the
            // previous text, and the type is passed on to LoginController unchanged.
            if (loginType1 == "yk")
            {
                BangDingButton.transform.GetChild(0).GetComponent<Text>().text = "绑定账号";
            }
            else if (loginType1 == "wx")
            {
                BangDingButton.transform.GetChild(0).GetComponent<Text>().text = "已绑定微信账号";
            }
            else if (loginType1 == "qq")
            {
                BangDingButton.transform.GetChild(0).GetComponent<Text>().text = "已绑定QQ账号";
            }
            else if (loginType1 == "ios")
            {
                BangDingButton.transform.GetChild(0).GetComponent<Text>().text = "已绑定苹果账号";
            }
            else if (loginType1 == "phone")
            {
                BangDingButton.transform.GetChild(0).GetComponent<Text>().text = "已绑定手机账号";
            }
            LoginController.Instance.UpdateLastLoginType(loginType1);

            //卡包
            int cardNum = Global_Data.Instance.GetCardNum();
            // A positive card count lights the My-tab dot and shows the count badge at child 2 of
            // the card button; zero or less hides both.
            if (cardNum > 0)//优惠卷提示1：有可用优惠券时，显示在“卡包“后方显示红点和文字
            {
                //红点
                redBall2.SetActive(true);
                toCardBtn.transform.GetChild(2).gameObject.SetActive(true);
                toCardBtn.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = cardNum.ToString();
            }
            else if (cardNum <= 0)//优惠卷提示2：无优惠券时，显示在“卡包”后方红点
            {
                //没红点
                redBall2.SetActive(false);
                toCardBtn.transform.GetChild(2).gameObject.SetActive(false);
            }
        });
        getUserMoney();
    }
    /// <summary>
    /// 刷新徽章
    /// </summary>
    void onRefreshBadge()
    {
        AchieveController.Instance.getMedalUser(this, 3, null, (obj) =>
        {
            if (obj != null)
            {
                if (CommonUtil.hasKey(obj, "medals"))
                {
                    int totalMeadsNum = obj["medals"].Count;
                    if (totalMeadsNum > 0)
                    {
                        noText.gameObject.SetActive(false);
                        scrollView.gameObject.SetActive(true);

                        for (int i = 0; i < totalMeadsNum; i++)
                        {
                            string medalId_ = "";//徽章Id
                            MedalImg mdg = Instantiate(ResourcesMgr.Get_Prefab("MedalPrefabs/MedalImg")).AddComponent<MedalImg>();
                            if (mdg != null)
                            {
                                if (obj["medals"][i] != null)
                                {
                                    if (CommonUtil.hasKey(obj["medals"][i], "groupType"))
                                    {
                                        //设置徽章影子
                                        string groupType_ = obj["medals"][i]["groupType"].ToString();
                                        mdg.medal.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", groupType_);

                                        //设置徽章
                                        if (CommonUtil.hasKey(obj["medals"][i], "medalId"))
                                        {
                                            string medalId = obj["medals"][i]["medalId"].ToString();
                                            // Ids of 160 and above map downward to sprite names:
                                            // 143 + (160 − id), so 160 uses "143" and 162 uses
                                            // "141". Lower ids use their own number as the sprite
                                            // name.
                                            if (int.Parse(medalId) >= 160)
                                            {
                                                mdg.badge.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", (143 + (160 - int.Parse(medalId))).ToString());
                                            }
                                            else
                                            {
                                                mdg.badge.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", medalId);
                                            }
                                            medalId_ = medalId;
                                        }

                                        //绑定徽章详情页数据
                                        toBadgeDetail(mdg, groupType_, medalId_);
                                    }
                                    //存在
                                    mdg.gameObject.SetActive(true);
                                    //徽章名
                                    if (CommonUtil.hasKey(obj["medals"][i], "name"))
                                    {
                                        string name = obj["medals"][i]["name"].ToString();
                                        if (CommonUtil.hasKey(obj["medals"][i], "order"))
                                        {
                                            name = name + obj["medals"][i]["order"].ToString() + "阶徽章";
                                        }
                                        mdg.medalName.text = name;
                                    }
                                    //获取时间
                                    if (CommonUtil.hasKey(obj["medals"][i], "createDate"))
                                    {
                                        string createTmp = obj["medals"][i]["createDate"].ToString();
                                        if (createTmp != null)
                                        {
                                            // createDate is parsed as a long, converted by
                                            // CommonUtil and shown as year.month.day.
                                            mdg.time.text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(createTmp)), "yyyy.MM.dd");
                                        }
                                        else
                                        {
                                            mdg.time.text = "尚未获取";
                                        }
                                    }
                                    else
                                    {
                                        mdg.time.text = "尚未获取";
                                    }
                                    // Child 0 and its child 0 are greyed or brightened together,
                                    // so both the badge and its outline follow the received state.
                                    if (!CommonUtil.hasKey(obj["medals"][i], "receiveDate"))
                                    {
                                        mdg.transform.GetChild(0).GetComponent<ImageGrey>().Grey();
                                        mdg.transform.GetChild(0).GetChild(0).GetComponent<ImageGrey>().Grey();
                                        if (CommonUtil.hasKey(obj["medals"][i], "medalUserId"))
                                        {
                                            mdg.newImg.gameObject.SetActive(true);
                                            mdg.time.text = "待点亮";
                                        }
                                        else
                                        {
                                            mdg.newImg.gameObject.SetActive(false);
                                        }
                                    }
                                    else
                                    {
                                        mdg.transform.GetChild(0).GetComponent<ImageGrey>().Bright();
                                        mdg.transform.GetChild(0).GetChild(0).GetComponent<ImageGrey>().Bright();
                                    }
                                    // Views are created without a parent and then moved under the
                                    // list content; z is reset to 0 and the scale to 1 so the
                                    // layout shows them at their intended size.
                                    mdg.transform.parent = scrollView.content;
                                    mdg.transform.localPosition = new Vector3(mdg.transform.localPosition.x, mdg.transform.localPosition.y, 0f);
                                    mdg.transform.localScale = new Vector3(1, 1, 1);
                                }
                                imgs.Add(mdg);
                            }
                        }
                    }
                    else
                    {
                        noText.gameObject.SetActive(true);
                        scrollView.gameObject.SetActive(false);
                    }
                }
                else
                {
                    noText.gameObject.SetActive(true);
                    scrollView.gameObject.SetActive(false);
                }
            }
            else
            {
                noText.gameObject.SetActive(true);
                scrollView.gameObject.SetActive(false);
            }
        });
    }
    /// <summary>
    /// Each medal's tap opens BadgeDetailUI and sends the groupType and medal id captured for that
    /// medal.
    /// </summary>
    void toBadgeDetail(MedalImg img, string type, string curMedalId)
    {
        img.onClick.AddListener(
            () =>
            {
                OpenUI("BadgeDetailUI");
                EventCenter.Broadcast(eEventType.BADGEDETAIL, type, curMedalId);//拿到详情页的接口类型
            }
        );
    }
    /// <summary>
    /// Shows the balance and places the recharge button 30 units to the right of the text's
    /// measured length. For example, a 120-unit length puts it at x 150 on its current y.
    /// </summary>
    void getUserMoney()
    {
        MineController.Instance.getUserMoney(this, (obj) =>
        {
            if (obj != null)
            {
                if (CommonUtil.hasKey(obj, "userMoney"))
                {
                    string price = obj["userMoney"].ToString();
                    money.text = price;
                    int length = CommonUtil.CalculateLengthOfText(price, money);
                    Vector3 currentPos = toRechargeBtn.GetComponent<RectTransform>().localPosition;
                    Vector3 toPos = new Vector3(length + 30, currentPos.y, 0f);
                    toRechargeBtn.GetComponent<RectTransform>().localPosition = toPos;
                }
            }
        });
    }

    /// <summary>
    /// FileMode.Open requires an existing file and throws otherwise. File.Open opens it for reading
    /// and writing, and the caller must dispose the stream.
    /// </summary>
    private static FileStream GetSourceStream(string path)
    {
        return File.Open(path, FileMode.Open);
    }

    /// <summary>
    /// Switches tabs: moves the highlight, sets the title, slides the old and new pages, swaps bar
    /// icons and sets the header buttons for the new tab. It loads chapters for Course and Mine
    /// data for Mine, and clears the daily red dot on Target. Calling it with the tab already shown
    /// does nothing.
    /// </summary>
    public void MoveTo(Main_BarType mbt)
    {
        if (main_BarType == mbt)
            return;
        BarHeight.transform.position = Bar_Toggle[(int)mbt].transform.position;
        Title.text = TitleName[(int)mbt];
        TalkingdataManager.Instance.PageBegin("Main_Panel_" + Title.text);
        Last_main_BarType = main_BarType;
        main_BarType = mbt;
        MovePanel[(int)main_BarType].gameObject.SetActive(true);
        // Enum order decides the direction. Game (1) to Mine (4) starts Mine at +1080 × SceenC and
        // slides Game to the left; Mine back to Course starts Course on the left and slides Mine
        // to the right. The old page stays active after it slides out.
        if (Last_main_BarType <= main_BarType)
        {
            MovePanel[(int)main_BarType].localPosition = new Vector3(1080f * Global_Data.Instance.SceenC, 0f);
            MovePanel[(int)Last_main_BarType].DOLocalMoveX(-1080f * Global_Data.Instance.SceenC, 0.5f).OnComplete(() =>
             {
                 // These checks run when the outgoing slide ends, using main_BarType at that
                 // moment. Course loads its ads the first time if chapters exist; Target refreshes
                 // its info; leaving Target calls its OnDisable.
                 if (main_BarType == Main_BarType.Course && !isAdvertisingOver)
                 {
                     if (Global_Data.Instance.Chapter_List.Count > 0)
                     {
                         GetAdvertising();
                     }
                 }
                 else if (main_BarType == Main_BarType.Target)
                 {
                     MovePanel[3].GetComponent<Target>().UpdateTargetInfo();
                 }
                 if (Last_main_BarType == Main_BarType.Target)
                 {
                     MovePanel[3].GetComponent<Target>().OnDisable();
                 }
             });
        }
        else
        {
            MovePanel[(int)main_BarType].localPosition = new Vector3(-1080f * Global_Data.Instance.SceenC, 0f);
            MovePanel[(int)Last_main_BarType].DOLocalMoveX(1080f * Global_Data.Instance.SceenC, 0.5f).OnComplete(() =>
             {
                 if (main_BarType == Main_BarType.Course && !isAdvertisingOver)
                 {
                     if (Global_Data.Instance.Chapter_List.Count > 0)
                     {
                         GetAdvertising();
                     }
                 }
                 else if (main_BarType == Main_BarType.Target)
                 {
                     MovePanel[3].GetComponent<Target>().UpdateTargetInfo();
                 }
                 if (Last_main_BarType == Main_BarType.Target)
                 {
                     MovePanel[3].GetComponent<Target>().OnDisable();
                 }
             });
        }
        Bar_Toggle[(int)Last_main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        // The incoming page slides to x 0 over 0.5 s, the same duration as the outgoing tween.
        MovePanel[(int)main_BarType].DOLocalMoveX(0f * Global_Data.Instance.SceenC, 0.5f);

        switch (mbt)
        {
            case Main_BarType.Course:
                S2.gameObject.SetActive(false);
                setting.gameObject.SetActive(false);
                QRcode.gameObject.SetActive(false);
                MallBtn.gameObject.SetActive(false);
                VIPBtn.gameObject.SetActive(false);

                {
                    var data = new Dictionary<string, object>();
                    CourseService.getCourseChapter(this, data, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            Create_Chapter_Date(obj);
                        }
                    }, Global_Data.Instance.Chapter_List.Count <= 0);//第一次获取多刷新一页
                }
                break;
            case Main_BarType.Tool:
                S2.gameObject.SetActive(false);
                setting.gameObject.SetActive(false);
                QRcode.gameObject.SetActive(false);
                MallBtn.gameObject.SetActive(false);
                VIPBtn.gameObject.SetActive(false);
                // On iOS or when PlatformAD_Index is 6, slot 2 is the embedded store, so it is
                // told to show page 1.
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
                    AndroidPlatform.Instance.PlatformAD_Index == 6)
                {
                    EventCenter.Broadcast(eEventType.STORETYPE, 1, true);
                }
                break;
            case Main_BarType.Game:
                if (Global_Data.Instance.isSkinTips == 1)
                {
                    S2.gameObject.SetActive(true);
                }
                setting.gameObject.SetActive(false);
                QRcode.gameObject.SetActive(true);
                MallBtn.gameObject.SetActive(true);
                VIPBtn.gameObject.SetActive(false);
                break;
            case Main_BarType.Mine:
                S2.gameObject.SetActive(false);
                refreshMedal();
                onRefreshUserInfo(false, true);
                onRefreshBadge();
                getGameStatisticsByTypeLevel(0);
                setting.gameObject.SetActive(true);
                QRcode.gameObject.SetActive(false);
                MallBtn.gameObject.SetActive(false);
                VIPBtn.gameObject.SetActive(false);
                break;
            case Main_BarType.Target:
                S2.gameObject.SetActive(false);
                setting.gameObject.SetActive(false);
                QRcode.gameObject.SetActive(false);
                MallBtn.gameObject.SetActive(false);
                if (AndroidPlatform.Instance.PlatformAD_Index == 6 ||
                    UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                {
                    if (!Global_Data.Instance.getUserisVIP())
                    {
                        VIPBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        VIPBtn.gameObject.SetActive(false);
                    }
                }
                else
                {
                    VIPBtn.gameObject.SetActive(false);
                }
                // The red dot is cleared at most once a day. Today's date is stored in memory and
                // written to OpenDate's d6 column as yyyy-MM-dd, which Update and login read back
                // with DateTime.Parse.
                if (Global_Data.Instance.redBallTime.Date != DateTime.Now.Date)
                {
                    redBall.SetActive(false);
                    Global_Data.Instance.redBallTime = DateTime.Now.Date;
                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                    {
                        DBManager.Instance.UpdateValues("OpenDate", new string[] { "d6" }, new string[] { "'" + DateTime.Now.ToString("yyyy-MM-dd") + "'" }, null, null, null);
                    }
                    DBManager.Instance.CloseConnection();
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the chapter bar and Global_Data.Chapter_List from a chapters reply. Old toggles are
    /// destroyed, one toggle and one Chapter are created per entry, and the toggle for
    /// Now_Chapter_Index is turned on, which fills the progress frame through OnToggleClick. The
    /// try badges on existing ads are then updated.
    /// </summary>
    public void Create_Chapter_Date(object obj)
    {
        if (obj == null)
            return;
        JsonData data = (JsonData)obj;
        if (data == null)
            return;

        // The list is cleared before the count check, so an empty reply leaves Chapter_List empty
        // while the old toggles remain.
        Global_Data.Instance.Chapter_List.Clear();
        int tmp = data["chapters"].Count;

        if (tmp <= 0)
            return;
        //清空原数据
        for (int k = 0; k < Coures_Toggle_List.Count; k++)
        {
            Destroy(Coures_Toggle_List[k].gameObject);
        }

        Coures_Toggle_List.Clear();

        // The animation-state list only grows. When the count does not rise, existing ChapterAni
        // entries, with their First and starType values, survive refreshes so grade upgrades can
        // still animate.
        if (Global_Data.Instance.Chapter_touch_Section_List.Count < tmp)
        {
            Global_Data.Instance.Chapter_touch_Section_List.Clear();
            for (int i = 0; i < tmp; i++)
            {
                //独立出Chapter_touch_Section_List，作为全局变量
                ChapterAni s = new ChapterAni();
                Global_Data.Instance.Chapter_touch_Section_List.Add(s);
            }
        }

        //创造tanks物体
        for (int i = 0; i < tmp; i++)
        {
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Coures_Toggle"), Coures_Toggle_View.content).GetComponent<Toggle>();
            tg.transform.localScale = new Vector3(1, 1, 1);
            //加载title

            tg.name = i.ToString();
            tg.transform.GetChild(1).GetComponent<Text>().text = data["chapters"][i]["name"].ToString();
            int lockStatus = int.Parse(data["chapters"][i]["unLock"].ToString());
            tg.group = Coures_Toggle_View.content.GetComponent<ToggleGroup>();
            tg.isOn = false;

            Coures_Toggle_List.Add(tg);
            //写入全局变量

            Chapter cp = new Chapter();
            cp.chapterId = int.Parse(data["chapters"][i]["chapterId"].ToString());
            cp.sectionNum = int.Parse(data["chapters"][i]["sectionNum"].ToString());
            if (((System.Collections.IDictionary)data["chapters"][i]).Contains("finishSectionNum"))
            {
                cp.finishSectionNum = int.Parse(data["chapters"][i]["finishSectionNum"].ToString());
            }
            cp.exerciseNum = int.Parse(data["chapters"][i]["exerciseNum"].ToString());
            if (CommonUtil.hasKey(data["chapters"][i], "finishExerciseNum"))
            {
                if (data["chapters"][i]["finishExerciseNum"] != null)
                    cp.finishExerciseNum = int.Parse(data["chapters"][i]["finishExerciseNum"].ToString());
            }
            if (CommonUtil.hasKey(data["chapters"][i], "consumptionNum"))
            {
                cp.People = int.Parse(data["chapters"][i]["consumptionNum"].ToString());
            }

            cp.level = int.Parse(data["chapters"][i]["level"].ToString());
            if (((System.Collections.IDictionary)data["chapters"][i]).Contains("lockType"))
            {
                cp.lockType = int.Parse(data["chapters"][i]["lockType"].ToString());
            }
            if (((System.Collections.IDictionary)data["chapters"][i]).Contains("unLockWay"))
            {
                cp.unLockWay = int.Parse(data["chapters"][i]["unLockWay"].ToString());
            }
            if (((System.Collections.IDictionary)data["chapters"][i]).Contains("unLockWayShow"))
            {
                cp.unLockWayShow = int.Parse(data["chapters"][i]["unLockWayShow"].ToString());
            }

            cp.courseId = data["chapters"][i]["courseId"].ToString();
            cp.unLock = int.Parse(data["chapters"][i]["unLock"].ToString());
            cp.Name = data["chapters"][i]["name"].ToString();
            cp.order = int.Parse(data["chapters"][i]["order"].ToString());
            cp.staus = int.Parse(data["chapters"][i]["status"].ToString());
            Global_Data.Instance.Chapter_List.Add(cp);
        }
        // Bar width is 300 per chapter, for example 2400 for eight chapters.
        Coures_Toggle_View.content.sizeDelta = new Vector2(300 * tmp, 110f);
        // Listeners are added only after every toggle exists and is off. Each loop pass has its
        // own tg, so each closure passes its own toggle.
        for (int i = 0; i < Coures_Toggle_List.Count; i++)
        {
            Toggle tg = Coures_Toggle_List[i];
            tg.onValueChanged.AddListener((bool value) => { OnToggleClick(tg, value); });
        }

        // Turning this toggle on runs OnToggleClick, which draws the selected chapter's frame and
        // grade.
        Coures_Toggle_List[Now_Chapter_Index].isOn = true;
        //更新广告状态
        if (isAdvertisingOver)
        {
            for (int k = 0; k < Global_Data.Instance.CouresAdvertising_ButtonList.Count; k++)
            {
                // chapterId is 1-based, so it indexes Chapter_List after subtracting 1, as in
                // CreateAdvertising.
                if (Global_Data.Instance.CouresAdvertising_ButtonList[k].unLockWay > 0 && Global_Data.Instance.Chapter_List[int.Parse(Global_Data.Instance.CouresAdvertising_ButtonList[k].chapterId) - 1].unLock == 0)
                {
                    Global_Data.Instance.CouresAdvertising_ButtonList[k].Advertising_Try.gameObject.SetActive(true);
                }
                else
                {
                    Global_Data.Instance.CouresAdvertising_ButtonList[k].Advertising_Try.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 点击章节按钮呼出课程选择界面
    /// </summary>
    public void OnTouchChapterBtn()
    {
        //如果没解锁则打开电子教材购买界面
        if (Global_Data.Instance.Chapter_List[Now_Chapter_Index].unLock == 0)
        {
            var data1 = new Dictionary<string, object>();
            data1.Add("chapterId", Global_Data.Instance.Chapter_List[Now_Chapter_Index].chapterId);
            CourseService.getCourseSection(this, data1, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    UIManager.instance.ShowUI("Purchase_Panel");
                    EventCenter.Broadcast(eEventType.PURCHASE_DATE, Global_Data.Instance.Chapter_List[Now_Chapter_Index], obj, "");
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
            var data1 = new Dictionary<string, object>();
            data1.Add("chapterId", Global_Data.Instance.Chapter_List[Now_Chapter_Index].chapterId);
            CourseService.getCourseSection(this, data1, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    UIManager.instance.ShowUI("Course_Select_Panel", "Main_Panel");
                    EventCenter.Broadcast(eEventType.STUDY_CHAPTER, Global_Data.Instance.Chapter_List[Now_Chapter_Index], obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        }
    }

    /// <summary>
    /// Bar toggles fire on both turn-on and turn-off; only turn-on moves to the tab, and the
    /// toggle's index is cast to Main_BarType.
    /// </summary>
    public void Click(bool value, int id)
    {
        if (!value)
            return;
        MoveTo((Main_BarType)id);
    }

    /// <summary>
    /// 切换章节
    /// </summary>
    public void OnToggleClick(Toggle to, bool value)
    {
        if (value)
        {
            TalkingdataManager.Instance.PageBegin("Main_Panel_Course_" + to.transform.GetChild(1).GetComponent<Text>().text);
            to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
            bool isSwitch = false;
            // ToggleLoginUpdate forces the switch path once after login, even when the index is
            // unchanged, and is cleared at once.
            if (Now_Chapter_Index != int.Parse(to.name) || ToggleLoginUpdate)
            {
                if (ToggleLoginUpdate)
                {
                    ToggleLoginUpdate = false;
                }
                isSwitch = true;
                int lastFrame = FrameChapterIndex;
                // The frame index flips 0→1→0, so the incoming chapter always uses the frame that
                // is not on screen.
                FrameChapterIndex = (FrameChapterIndex + 1) % 2;
                int lastChapter = Now_Chapter_Index;
                Now_Chapter_Index = int.Parse(to.name);
                if (isAdvertisingOver)
                {
                    GetAdvertising();
                }
                // Moving to a higher chapter places the new frame at x 970 and slides the old one
                // to −970. For example, 0→2 slides in from the right. With the same index (the
                // forced login case), the frames are snapped into place. A lower chapter enters
                // from −970 while the old frame leaves to +970.
                if (Now_Chapter_Index >= lastChapter)
                {
                    Debuger.Log("大于等于" + Now_Chapter_Index + "---" + lastChapter);
                    if (Now_Chapter_Index != lastChapter)
                    {
                        Coures_Frame[FrameChapterIndex].transform.localPosition = new Vector3(970f, 0f, 0f);
                        Coures_Frame[lastFrame].transform.DOLocalMoveX(-970f, 0.3f);
                    }
                    else
                    {
                        Coures_Frame[FrameChapterIndex].transform.localPosition = new Vector3(0f, 0f, 0f);
                        Coures_Frame[lastFrame].transform.localPosition = new Vector3(-970f, 0f, 0f);
                    }
                    // The grade animation waits until the new frame has finished sliding in.
                    Coures_Frame[FrameChapterIndex].transform.DOLocalMoveX(0f, 0.5f).OnComplete(PlayGradeAni);
                }
                else
                {
                    Coures_Frame[FrameChapterIndex].transform.localPosition = new Vector3(-970f, 0f, 0f);
                    Coures_Frame[FrameChapterIndex].transform.DOLocalMoveX(0f, 0.5f).OnComplete(PlayGradeAni);
                    Coures_Frame[lastFrame].transform.DOLocalMoveX(970f, 0.3f);
                }
            }

            Chapter chapter = Global_Data.Instance.Chapter_List[Now_Chapter_Index];
            ChapterAni ani = Global_Data.Instance.Chapter_touch_Section_List[Now_Chapter_Index];
            if (chapter.unLock == 0)
            {
                Coures_Finish_Text[FrameChapterIndex].text = "未开始";
                Coures_Finish_Fill[FrameChapterIndex].fillAmount = 0f;
                Exercises_Finish_Text[FrameChapterIndex].text = "未开始";
                Exercises_Finish_Fill[FrameChapterIndex].fillAmount = 0f;
                // A locked chapter records starType 0 with First set, so after it unlocks any
                // higher grade counts as an upgrade and animates.
                ani.First = true;
                ani.starType = 0;
                Grade[FrameChapterIndex].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "image_course_badge_0");
                Coures_Button.transform.GetChild(0).GetComponent<Text>().text = "了解详情";
                if (Now_Chapter_Index == 0 && !"had_receive".Equals(GiftStatus))
                {
                    GiftButton.gameObject.SetActive(true);
                }
                else
                {
                    GiftButton.gameObject.SetActive(false);
                }
                return;
            }

            //进度
            int exerciseNum = chapter.exerciseNum <= 0 ? 1 : chapter.exerciseNum;
            Coures_Finish_Text[FrameChapterIndex].text = chapter.finishSectionNum + "/" + chapter.sectionNum;
            Coures_Finish_Fill[FrameChapterIndex].fillAmount = (float)chapter.finishSectionNum / chapter.sectionNum;
            Exercises_Finish_Text[FrameChapterIndex].text = (int)((float)chapter.finishExerciseNum / exerciseNum * 100f) + "%";
            Exercises_Finish_Fill[FrameChapterIndex].fillAmount = (float)chapter.finishExerciseNum / chapter.exerciseNum;
            // Progress is the mean of section and exercise completion, in percent. For example,
            // 3/6 sections and 10/20 exercises give 50 × (0.5 + 0.5) = 50; all done gives 100.
            float progress = 50f * ((float)chapter.finishSectionNum / chapter.sectionNum + (float)chapter.finishExerciseNum / exerciseNum);

            //新手礼包
            if (Now_Chapter_Index == 0 && !"had_receive".Equals(GiftStatus))
            {
                GiftButton.gameObject.SetActive(true);
                // Reaching 100 on the first chapter starts the gift bounce once and marks the gift
                // finished, which enables the claim button.
                if (progress >= 100f)
                {
                    if (GiftButtonAni == null)
                    {
                        GiftButtonAni = GiftButton.transform.DOLocalJump(GiftButton.transform.localPosition, 10f, 1, 0.5f, false).SetLoops(-1);
                    }
                    GiftStatus = "had_finsih";
                }
            }
            else
            {
                GiftButton.gameObject.SetActive(false);
            }

            //评级
            int grade = (int)progress;
            int starType;
            if (grade == 0)
            {
                starType = 0;
            }
            else if (grade <= 40)
            {
                starType = 1;
            }
            else if (grade >= 41 && grade <= 80)
            {
                starType = 2;
            }
            else if (grade >= 81 && grade <= 99)
            {
                starType = 3;
            }
            else
            {
                starType = 4;
            }
            // On a chapter's first view the badge is shown directly. Later views show the previous
            // badge and set hasAni when the grade rose, so PlayGradeAni can turn it into the new
            // one.
            if (!ani.First)
            {
                ani.First = true;
                ani.starType = starType;
                Grade[FrameChapterIndex].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "image_course_badge_" + starType);
            }
            else
            {
                int lastStarType = ani.starType;
                ani.starType = starType;
                if (lastStarType < ani.starType)
                {
                    ani.hasAni = true;
                }
                Grade[FrameChapterIndex].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "image_course_badge_" + lastStarType);
            }
            // Without a slide there is no OnComplete to start the animation, so it is called
            // directly here.
            if (!isSwitch)
            {
                PlayGradeAni();
            }
            Coures_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
        }
        else
        {
            to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
        }
    }

    /// <summary>
    /// Binds the highlight and the five bar toggles in enum order. Each toggle's value change goes
    /// to Click with its index, the Game toggle starts selected, and slot 2's icons, label and
    /// title are set for the platform.
    /// </summary>
    private void InitBarButton()
    {
        BarHeight = UnityHelper.Find(base.gameObject.transform, "Bar/barheight").GetComponent<Image>();
        Bar_Toggle[0] = UnityHelper.Find(base.gameObject.transform, "Bar/Bar/Course_Btn").GetComponent<Toggle>();
        Bar_Toggle[1] = UnityHelper.Find(base.gameObject.transform, "Bar/Bar/Play_Btn").GetComponent<Toggle>();
        Bar_Toggle[2] = UnityHelper.Find(base.gameObject.transform, "Bar/Bar/Tool_Btn").GetComponent<Toggle>();
        Bar_Toggle[3] = UnityHelper.Find(base.gameObject.transform, "Bar/Bar/Goals_Btn").GetComponent<Toggle>();
        Bar_Toggle[4] = UnityHelper.Find(base.gameObject.transform, "Bar/Bar/My_Btn").GetComponent<Toggle>();
        for (int i = 0; i < 5; i++)
        {
            // A copy of i is taken in the loop so each closure keeps its own index; capturing i
            // directly would leave all of them with 5.
            int idex = i;
            Bar_Toggle[i].onValueChanged.AddListener((bool value) => { Click(value, idex); });
        }
        // Turning on the Game toggle fires Click(true, 1); MoveTo returns because main_BarType is
        // already Game, so no slide starts.
        Bar_Toggle[(int)main_BarType].isOn = true;
        Bar_Toggle[(int)main_BarType].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || AndroidPlatform.Instance.PlatformAD_Index == 6)
        {
            Bar_Toggle[2].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_homage_vip_normal");
            Bar_Toggle[2].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_homage_vip_height");
            Bar_Toggle[2].transform.GetChild(1).GetComponent<Text>().text = "会员";
            TitleName[2] = "会员";
        }
        else
        {
            Bar_Toggle[2].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_homage_tool_normal");
            Bar_Toggle[2].transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "button_homage_tool_height");
            Bar_Toggle[2].transform.GetChild(1).GetComponent<Text>().text = "工具";
            TitleName[2] = "工具";
        }
    }

    /// <summary>
    /// 获取设置与难度
    /// </summary>
    private void GetGameSettingAndDifficultyg()
    {
        Global_Data.Instance.GetSetting();
        // The CLF entry stays hidden until the server's clfGameLibrary item says otherwise.
        CLF_Btn.gameObject.SetActive(false);
        UserService.getInstallation(this, null, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Global_Data.Instance.haveSetting = true;
                JsonData b = (JsonData)obj;
                Debuger.Log("获取设置：" + b.ToJson());
                if (b != null)
                {
                    if (CommonUtil.hasKey(b, "CONSUME_TYPE_RENAME"))
                    {
                        Global_Data.Instance.CONSUME_TYPE_RENAME = int.Parse(b["CONSUME_TYPE_RENAME"].ToString());
                    }
                    if (CommonUtil.hasKey(b, "CONSUME_TYPE_REMIND"))
                    {
                        Global_Data.Instance.CONSUME_TYPE_REMIND = int.Parse(b["CONSUME_TYPE_REMIND"].ToString());
                    }
                    if (CommonUtil.hasKey(b, "CONSUME_TYPE_TRY_SUDOKU"))
                    {
                        Global_Data.Instance.CONSUME_TYPE_TRY_SUDOKU = int.Parse(b["CONSUME_TYPE_TRY_SUDOKU"].ToString());
                    }
                    if (CommonUtil.hasKey(b, "CONSUME_TYPE_SHIELD_BANNER_AD"))
                    {
                        Global_Data.Instance.CONSUME_TYPE_SHIELD_BANNER_AD = int.Parse(b["CONSUME_TYPE_SHIELD_BANNER_AD"].ToString());
                    }
                    if (CommonUtil.hasKey(b, "errorNum"))
                    {
                        Global_Data.Instance.all_Error_Idex = int.Parse(b["errorNum"].ToString());
                    }
                    Debuger.Log("获取设置");
                    int count = b["installations"].Count;
                    for (int i = 0; i < count; i++)
                    {
                        JsonData item = b["installations"][i];
                        string type = item["type"].ToString();
                        // A non-empty value updates CLF_Value; an empty one keeps the previous
                        // value. Nonzero shows the entry, and the big friend button appears only
                        // while the carousel has no pages.
                        if (type.Equals("clfGameLibrary") && CommonUtil.hasKey(item, "value"))
                        {
                            if (!string.IsNullOrEmpty(item["value"].ToString()))
                            {
                                CLF_Value = int.Parse(item["value"].ToString());
                            }
                            if (CLF_Value == 0)
                            {
                                CLF_Btn.gameObject.SetActive(false);
                                BigToFriendBtn.gameObject.SetActive(false);
                            }
                            else
                            {
                                CLF_Btn.gameObject.SetActive(true);
                                if (HomepageView.toggleArray.Count <= 0)
                                {
                                    BigToFriendBtn.gameObject.SetActive(true);
                                }
                            }
                        }
                        // On non-iOS devices, the ayGift value decides whether the official-gift
                        // button shows: an empty value or 0 hides it.
                        if (type.Equals("ayGift") && Application.platform != RuntimePlatform.IPhonePlayer && CommonUtil.hasKey(item, "value"))
                        {
                            int giftValue = 0;
                            if (!string.IsNullOrEmpty(item["value"].ToString()))
                            {
                                giftValue = int.Parse(item["value"].ToString());
                            }
                            if (giftValue == 0)
                            {
                                GuanfangBtn.gameObject.SetActive(false);
                            }
                            else
                            {
                                GuanfangBtn.gameObject.SetActive(true);
                            }
                        }
                        if (type.Equals("report_num_block"))
                        {
                            Global_Data.Instance.reportNum = int.Parse(item["value"].ToString());
                        }
                        // isTeQuan2 is true unless the item's comma-separated var list contains
                        // one particular version string.
                        if (type.Equals("coupon"))
                        {
                            Global_Data.Instance.isTeQuan2 = true;
                            foreach (string version in item["var"].ToString().Split(','))
                            {
                                if (version.Equals("1.3.21"))
                                {
                                    Global_Data.Instance.isTeQuan2 = false;
                                    break;
                                }
                            }
                        }
                        else if (type.Equals("LanTian"))
                        {
                            Global_Data.Instance.isBlueSky = true;
                        }
                        else if (type.Equals("NewTheme"))
                        {
                            Global_Data.Instance.isSkinTips = int.Parse(item["var"].ToString());
                            if (Global_Data.Instance.isSkinTips == 1)
                            {
                                S2.gameObject.SetActive(true);
                            }
                        }
                        else if (type.Equals("ShieldBannerAdsSeconds"))
                        {
                            Global_Data.Instance.ShieldBannerAdsSeconds = int.Parse(item["value"].ToString());
                            Global_Data.Instance.ShieldBannerAdsSecondsServer = int.Parse(item["value"].ToString());
                            // When the ADClearing preference is positive, the local shield time is
                            // set to 1800 s while the server's value is kept separately.
                            if (PlayerPrefs.GetInt("ADClearing") > 0)
                            {
                                Global_Data.Instance.ShieldBannerAdsSeconds = 1800;
                            }
                        }
                        else if (type.Equals("AutoShowAd"))
                        {
                            Global_Data.Instance.AutoShowAd = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("AdType"))
                        {
                            ADManager.Instance.isShanhu = int.Parse(item["var"].ToString()) == 1;
                        }
                        else if (type.Equals("AddDownloadTask"))
                        {
                            ADManager.Instance.isAddDownloadTask = int.Parse(item["var"].ToString()) == 1;
                        }
                        else if (type.Equals("BannerAdType"))
                        {
                            ADManager.Instance.isShanhuBanner = int.Parse(item["var"].ToString()) == 1;
                        }
                        else if (type.Equals("VivoAd"))
                        {
                            if (int.Parse(item["var"].ToString()) == 1)
                            {
                                ADManager.Instance.isFullFull = true;
                            }
                            else
                            {
                                ADManager.Instance.isFullFull = false;
                                PlayerPrefs.SetInt("LoadSplashAd", 1);
                            }
                        }
                        else if (type.Equals("ErrorRestrictNew"))
                        {
                            // Convert.ToBoolean on an int is true for any nonzero value, so "2"
                            // counts as on, just like "1".
                            Global_Data.Instance.isErrorRestrict = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isErrorRestrict_info = item["info"].ToString();
                            Global_Data.Instance.isErrorRestrict_name = item["name"].ToString();
                            Global_Data.Instance.isErrorRestrict_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("candidateColor"))
                        {
                            Global_Data.Instance.isCandidateColor = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isCandidateColor_info = item["info"].ToString();
                            Global_Data.Instance.isCandidateColor_name = item["name"].ToString();
                            Global_Data.Instance.isCandidateColor_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("ShowColor"))
                        {
                            Global_Data.Instance.isShowColor = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isShowColor_info = item["info"].ToString();
                            Global_Data.Instance.isShowColor_name = item["name"].ToString();
                            Global_Data.Instance.isShowColor_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("IdenticalNum"))
                        {
                            Global_Data.Instance.isIdenticalNum = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isIdenticalNum_info = item["info"].ToString();
                            Global_Data.Instance.isIdenticalNum_name = item["name"].ToString();
                            Global_Data.Instance.isIdenticalNum_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("AutoWipeCandidate"))
                        {
                            Global_Data.Instance.isAutoWipeCandidate = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isAutoWipeCandidate_info = item["info"].ToString();
                            Global_Data.Instance.isAutoWipeCandidate_name = item["name"].ToString();
                            Global_Data.Instance.isAutoWipeCandidate_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("AutoKeyboard"))
                        {
                            Global_Data.Instance.isAutoKeyboard = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isAutoKeyboard_info = item["info"].ToString();
                            Global_Data.Instance.isAutoKeyboard_name = item["name"].ToString();
                            Global_Data.Instance.isAutoKeyboard_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("AutoCandidateError"))
                        {
                            Global_Data.Instance.isAutoCandidateError = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isAutoCandidateError_info = item["info"].ToString();
                            Global_Data.Instance.isAutoCandidateError_name = item["name"].ToString();
                            Global_Data.Instance.isAutoCandidateError_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("AutoInputError"))
                        {
                            Global_Data.Instance.isAutoInputError = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            Global_Data.Instance.isAutoInputError_info = item["info"].ToString();
                            Global_Data.Instance.isAutoInputError_name = item["name"].ToString();
                            Global_Data.Instance.isAutoInputError_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("AiVoice"))
                        {
                            Global_Data.Instance.isAiVoice = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            if (CommonUtil.hasKey(item, "info"))
                            {
                                Global_Data.Instance.isAiVoice_info = item["info"].ToString();
                            }
                            Global_Data.Instance.isAiVoice_name = item["name"].ToString();
                            Global_Data.Instance.isAiVoice_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("BGM"))
                        {
                            Global_Data.Instance.isBGM = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            if (CommonUtil.hasKey(item, "info"))
                            {
                                Global_Data.Instance.isBGM_info = item["info"].ToString();
                            }
                            Global_Data.Instance.isBGM_name = item["name"].ToString();
                            Global_Data.Instance.isBGM_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("TouchVibration"))
                        {
                            Global_Data.Instance.isTouchVibration = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            if (CommonUtil.hasKey(item, "info"))
                            {
                                Global_Data.Instance.isTouchVibration_info = item["info"].ToString();
                            }
                            Global_Data.Instance.isTouchVibration_name = item["name"].ToString();
                            Global_Data.Instance.isTouchVibration_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("Acoustics"))
                        {
                            Global_Data.Instance.isAcoustics = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            if (CommonUtil.hasKey(item, "info"))
                            {
                                Global_Data.Instance.isAcoustics_info = item["info"].ToString();
                            }
                            Global_Data.Instance.isAcoustics_name = item["name"].ToString();
                            Global_Data.Instance.isAcoustics_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("user_model"))
                        {
                            Global_Data.Instance.user_model = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            if (CommonUtil.hasKey(item, "info"))
                            {
                                Global_Data.Instance.user_model_info = item["info"].ToString();
                            }
                            Global_Data.Instance.user_model_name = item["name"].ToString();
                            Global_Data.Instance.user_model_var = int.Parse(item["var"].ToString());
                        }
                        else if (type.Equals("ShowAnimation"))
                        {
                            Global_Data.Instance.ShowAnimation = Convert.ToBoolean(int.Parse(item["value"].ToString()));
                            if (CommonUtil.hasKey(item, "info"))
                            {
                                Global_Data.Instance.ShowAnimation_info = item["info"].ToString();
                            }
                            Global_Data.Instance.ShowAnimation_name = item["name"].ToString();
                            Global_Data.Instance.ShowAnimation_var = int.Parse(item["var"].ToString());
                        }
                    }
                }
            }
        });
        // This code runs straight after the request is sent, not after its reply.
        Now_Chapter_Index = 0;
        ToggleLoginUpdate = true;
        // The gift starts hidden, as received, until checkNoviceReward returns a status, which
        // replaces it as is.
        GiftStatus = "had_receive";
        if (GiftButtonAni != null)
        {
            GiftButtonAni.Kill();
        }
        var data = new Dictionary<string, object>();
        data.Add("type", "NOVICE_COURSE");
        AchieveService.checkNoviceReward(this, data, (obj) =>
        {
            if (obj != null)
            {
                JsonData b = (JsonData)obj;
                Debuger.Log("------------" + b.ToJson());
                if (b != null && CommonUtil.hasKey(b, "status"))
                {
                    GiftStatus = b["status"].ToString();
                }
            }
        });
        Global_Data.Instance.GetDifficulty();
    }

    /// <summary>
    /// 评级徽章动画
    /// </summary>
    private void PlayGradeAni()
    {
        if (Global_Data.Instance.Chapter_touch_Section_List[Now_Chapter_Index].hasAni)
        {
            CoureToggleLock.gameObject.SetActive(true);
            Grade[FrameChapterIndex].transform.parent = MovePanel[0];
            // 360 + 360 × 3 = 1440 degrees, four turns added about the world Y axis, easing out
            // quickly.
            Grade[FrameChapterIndex].transform.DORotate(new Vector3(0, 360 + (360 * 3), 0), 1, RotateMode.WorldAxisAdd).SetEase(Ease.OutExpo);
            Grade[FrameChapterIndex].transform.DOScale(2, 1).OnComplete(() =>
            {
                // The sprite is swapped at full size, mid-animation, to the starType saved in
                // OnToggleClick.
                Grade[FrameChapterIndex].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "image_course_badge_" + Global_Data.Instance.Chapter_touch_Section_List[Now_Chapter_Index].starType);
                Grade[FrameChapterIndex].transform.DOScale(1, 1).SetEase(Ease.InQuart).OnComplete(() =>
                {
                    // The badge returns to the frame it came from before the shake, so later frame
                    // slides move it along with the frame.
                    Grade[FrameChapterIndex].transform.parent = Coures_Frame[FrameChapterIndex].transform;
                    Grade[FrameChapterIndex].transform.DOShakePosition(0.4f, 50f, 100, 90, false, true);
                    Global_Data.Instance.Chapter_touch_Section_List[Now_Chapter_Index].hasAni = false;
                    CoureToggleLock.gameObject.SetActive(false);
                });
            });
        }
    }
}
