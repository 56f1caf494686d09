/*
 * Drives a multi-day plan screen: a list view (Panel1) shows three plans fetched with
 * PlanService.getPlan, and a map view (Panel2) shows one plan's days as up to 16 balls laid out by
 * UpdateBall. Choosing a plan leads through updatePlanUser, getPlanDoing or getPlanFinsh into
 * UpdateBall. Tapping a ball fills Pop1 or Pop2, and onBallBegin fetches the task and opens an
 * answer or course panel through EventCenter broadcasts. A daily coin-sharing offer keeps
 * Global_Data fields in step with the one-row SQLite table TrainingTouzi, and TrainingPlaying
 * records the current day. Update handles the Android back key and counts down to startDate, which
 * gates canDo.
 */
using DG.Tweening;
using UIFrameWork;
using Soduko.Service;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;
using Soduko.Tool;
using Soduko.Sql;

public class Training_Panel : BaseUI
{
    /// <summary>
    /// The three plan buttons, found under Panel1/All/0, 1 and 2; each click calls onXunlianBtn
    /// with its own index.
    /// </summary>
    private Button[] xunlianBtn = new Button[3];
    /// <summary>
    /// Server plan ids as strings, overwritten by getPlan. Callers parse one and subtract 1 to get
    /// a zero-based index, so id "2" selects index 1.
    /// </summary>
    private string[] PlanId = new string[3] { "0", "0", "0" };
    /// <summary>
    /// Starting labels that getPlan replaces with each plan's server "name"; used in analytics page
    /// names and in the day titles sent to the answer and course panels.
    /// </summary>
    private string[] PlanName = new string[3] { "初级训练计划", "中级训练计划", "高级训练计划" };
    /// <summary>
    /// Each plan's server "info" minus one, used as an index into Global_Data.DifficultyName when
    /// the completion popup text is filled.
    /// </summary>
    private int[] PlanInfo = new int[3];


    /// <summary>
    /// Static total day count per plan, from "day". Comparing it with xunlianOverNum decides
    /// throughout whether a plan counts as finished.
    /// </summary>
    private static int[] xunlianDay = new int[3];
    /// <summary>
    /// Static count of completed days per plan, from "number"; set to 0 when the server omits the
    /// key, which marks the plan as not started.
    /// </summary>
    private static int[] xunlianOverNum = new int[3];
    /// <summary>
    /// Per-plan day label (child 4 of the button) and state badge image (child 2), filled in
    /// OnUpdate.
    /// </summary>
    private Text[] xunlianDayText = new Text[3];
    private Image[] xunlianState = new Image[3];

    /// <summary>
    /// Panel1 is the plan list and Panel2 the ball map; the back logic reads Panel2.activeSelf to
    /// tell which one is showing.
    /// </summary>
    private GameObject Panel1, Panel2;
    private Image bgtips;

    /// <summary>
    /// Sixteen day balls. BallBtnPos keeps the rest position of each, recorded in Awake, so
    /// UpdateBall can drop a ball from below and tween it back.
    /// </summary>
    private Button[] BallBtn = new Button[16];
    private Vector3[] BallBtnPos = new Vector3[16];
    /// <summary>
    /// Marker on each ball: a box sprite when the task carries a coupon reward, and a cup on the
    /// plan's last task.
    /// </summary>
    private Button[] BoxBtn = new Button[16];
    /// <summary>
    /// Avatar that UpdateBall places beside the latest unlocked ball once the drop animation ends.
    /// </summary>
    private Image people;
    /// <summary>
    /// Two digit images that together show how many days are unlocked.
    /// </summary>
    private Image[] Day = new Image[2];

    private Button GiveUpBtn;

    private GameObject Page1, Page2;

    /// <summary>
    /// Full-screen backdrop button; its parent holds Pop1 and Pop2, so hiding the parent closes
    /// both.
    /// </summary>
    private Button BG;
    private GameObject Pop1, Pop2;
    private Button Pop1Begin;


    /// <summary>
    /// Container for Pop5, the popup shown after a plan has just been completed.
    /// </summary>
    private GameObject BG1;

    private GameObject Pop5;
    private Button Pop5_Yes, Pop5_No;

    /// <summary>
    /// Container for Pop3 (the sharing offer) and Pop4 (the give-up confirmation); only one of the
    /// two is active at a time.
    /// </summary>
    private GameObject BG2;
    private GameObject Pop3;
    private Button Pop3_Yes, Pop3_No, Pop3_NextTime;
    private GameObject Pop4;
    private Button Pop4_Yes, Pop4_No;

    /// <summary>
    /// Container for Pop6 (message after coins are claimed) and Pop7 (confirmation before accepting
    /// a plan).
    /// </summary>
    private GameObject BG3;
    private GameObject Pop6;
    private Text Pop6_Text;
    private Button Pop6_Yes;

    private GameObject Pop7;
    private Button Pop7_Yes, Pop7_No;

    /// <summary>
    /// Index of the ball tapped last; onBallBegin reads it to choose the task.
    /// </summary>
    private int nowTouchBall = 0;

    /// <summary>
    /// Zero-based index of the plan on screen, i.e. server plan id minus one.
    /// </summary>
    private int nowPlanId = 0;
    private int nowInfo;
    /// <summary>
    /// False while startDate is still ahead of the clock. OnUpdate clears it on a full reload, and
    /// Update sets it back to true once startDate has passed.
    /// </summary>
    private bool canDo;

    /// <summary>
    /// Per-ball task data filled by UpdateBall from data["tasks"][i]. Slots past the task count
    /// keep whatever an earlier call stored.
    /// </summary>
    private string[] ballInfo = new string[16];
    private string[] ballCouponId = new string[16];
    private string[] ballType = new string[16];
    private DateTime[] ballCreateTime = new DateTime[16];
    /// <summary>
    /// Public static so other panels can read the finish state, target value and earned value of
    /// each day.
    /// </summary>
    public static bool[] BallFinish = new bool[16];
    public static int[] ballValue = new int[16];
    public static int[] ballNowValue = new int[16];
    /// <summary>
    /// True only for tasks that have a createDate, i.e. days already unlocked; onTouchBall picks
    /// Pop1 or Pop2 from it.
    /// </summary>
    private bool[] ballCanPlay = new bool[16];
    private string[] couponRewardType = new string[16];
    private string[] couponName = new string[16];

    /// <summary>
    /// Server task ids per ball, sent to getPlanTaskInfoUser when a day is started.
    /// </summary>
    private string[] planTaskId = new string[16];
    /// <summary>
    /// Earliest moment the plan list may be used: the server's planDoing.startDate, or the current
    /// time when there is no plan in progress.
    /// </summary>
    private DateTime startDate = DateTime.Now;

    /// <summary>
    /// 过关帮助
    /// </summary>
    private Button Help;
    private string[] TitleName = new string[3] { "初级训练计划", "中级训练计划", "高级训练计划" };
    /// <summary>
    /// 过关帮助
    /// </summary>
    private Button BG4;
    /// <summary>
    /// Panel2 button that reopens the sharing offer after the user chose "next time".
    /// </summary>
    private Button ShareXingBi;

    /// <summary>
    /// Confirmation text for accepting each plan, indexed by nowPlanId; the size and color tags are
    /// rich-text markup read by UI Text.
    /// </summary>
    private string[] Pop7Tips = new string[] { "该计划包括　<size=50><color=#fd7c01>入门教程</color></size>，<size=50><color=#fd7c01>初级教程</color></size>，<size=50><color=#fd7c01>中级教程I</color></size>　所有解题技巧及配套综合训练题库，是否确定接受此计划？",
                                               "该计划包括　<size=50><color=#fd7c01>中级教程II</color></size>，<size=50><color=#fd7c01>高级教程I</color></size>，<size=50><color=#fd7c01>高级教程II</color></size>　所有解题技巧及配套综合训练题库，是否确定接受此计划？",
                                               "该计划包括　<size=50><color=#fd7c01>高级教程III</color></size>，<size=50><color=#fd7c01>顶级教程</color></size>　所有解题技巧及配套综合训练题库，是否确定接受此计划？"};

    /// <summary>
    /// Set while UpdateBall's ball animation runs; the return button, give-up button and back key
    /// do nothing until the last tween completes.
    /// </summary>
    private bool AniLock;
    /// <summary>
    /// Tag shown under each plan button; only the first three entries have text.
    /// </summary>
    private string[] DayName = new string[10] { "（新手推荐）", "（进阶必备）", "（大神专属）", "", "", "", "", "", "", "" };
    /// <summary>
    /// Index of the last task with a createDate, i.e. the newest unlocked day; UpdateBall sets it
    /// and the avatar, sharing check and TrainingPlaying row all use it.
    /// </summary>
    private int whatStudying;
    /// <summary>
    /// True when sharing is already settled for now (shared on the server, declined, or deferred);
    /// it stops UpdateBall from opening the offer automatically.
    /// </summary>
    private bool haveTouzi;
    /// <summary>
    /// Amounts from getPlanInvest. addValue is also copied into Global_Data.exStar_buffer and only
    /// moves into exStar after savePlanInvest succeeds.
    /// </summary>
    private int investValue;
    private int addValue;
    /// <summary>
    /// Set when the offer appears right after the plan's final day; whichever Pop3 button is
    /// pressed clears it and then opens the completion popup BG1.
    /// </summary>
    private bool isFinishAndTouzi;
    private bool timeLock;
    /// <summary>
    /// Caches every UI reference by hierarchy path or child index and wires all click handlers, so
    /// renaming or reordering scene children breaks these lookups.
    /// </summary>
    public void Awake()
    {

        // Window settings that BaseUI uses when showing this panel.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // Back arrow. On the map of a finished plan it reloads the list through OnUpdate as if
        // coming from Main_Panel instead of closing; e.g. 7 of 7 days with Panel2 open reloads,
        // while 3 of 7 closes the panel.
        RigisterBtnOnClick("Titel/return_Button", delegate (PointerEventData go)
        {
            if (AniLock)
            {
                return;
            }

            if (xunlianOverNum[nowPlanId] > 0 && xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId] && Panel2.activeSelf)
            {
                OnUpdate(GetType().ToString(), "Main_Panel");
            }
            else
            {
                CloseUI();
            }
        });
        Panel1 = UnityHelper.Find(transform, "Panel1").gameObject;
        Panel2 = UnityHelper.Find(transform, "Panel2").gameObject;
        bgtips = UnityHelper.Find(transform, "Panel2/bgtips").GetComponent<Image>();

        Help = UnityHelper.Find(transform, "Help").GetComponent<Button>();
        // The handler reads BG4 only when clicked, so assigning BG4 on the following line is in
        // time.
        Help.onClick.AddListener(() =>
        {
            BG4.gameObject.SetActive(true);
        });
        BG4 = UnityHelper.Find(transform, "BG4").GetComponent<Button>();
        BG4.onClick.AddListener(() =>
        {
            BG4.gameObject.SetActive(false);
        });
        for (int i = 0; i < 3; i++)
        {
            xunlianBtn[i] = UnityHelper.Find(Panel1.transform, "All/" + i).GetComponent<Button>();
            // Copy of the loop index so each listener keeps its own value rather than the final
            // value of i.
            int j = i;
            xunlianBtn[i].onClick.AddListener(delegate ()
            {
                onXunlianBtn(j);
            });

            xunlianState[i] = xunlianBtn[i].transform.GetChild(2).GetComponent<Image>();

            xunlianDayText[i] = xunlianBtn[i].transform.GetChild(4).GetComponent<Text>();
        }

        // Tens and units digit images are children 2 and 3 of the "Day" node.
        Day[0] = UnityHelper.Find(Panel2.transform, "Day").GetChild(2).GetComponent<Image>();
        Day[1] = UnityHelper.Find(Panel2.transform, "Day").GetChild(3).GetComponent<Image>();


        for (int i = 0; i < 16; i++)
        {
            BallBtn[i] = UnityHelper.Find(Panel2.transform, "ball" + i).GetComponent<Button>();
            int j = i;
            BallBtn[i].onClick.AddListener(delegate ()
            {
                onTouchBall(j);
            });
            // Rest position recorded before any animation moves the ball.
            BallBtnPos[i] = BallBtn[i].transform.localPosition;
            BoxBtn[i] = UnityHelper.Find(BallBtn[i].transform, "Box").GetComponent<Button>();
        }

        people = UnityHelper.Find(Panel2.transform, "people").GetComponent<Image>();
        GiveUpBtn = UnityHelper.Find(Panel2.transform, "GiveUp").GetComponent<Button>();
        // Give-up button; the analytics event is sent even when AniLock then blocks it. It opens
        // BG2 showing Pop4 and not Pop3.
        GiveUpBtn.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("Training_Give_Up");
            if (AniLock)
            {
                return;
            }
            BG2.SetActive(true);
            Pop3.SetActive(false);
            Pop4.SetActive(true);

        });

        BG = UnityHelper.Find(transform, "BG/BG").GetComponent<Button>();
        BG.onClick.AddListener(() =>
        {
            BG.transform.parent.gameObject.SetActive(false);
        });
        Pop1 = UnityHelper.Find(transform, "BG/Pop1").gameObject;
        Pop1Begin = UnityHelper.Find(transform, "BG/Pop1/BeginBtn").GetComponent<Button>();
        Pop1Begin.onClick.AddListener(() =>
        {
            onBallBegin();
        });


        Pop2 = UnityHelper.Find(transform, "BG/Pop2").gameObject;

        BG2 = UnityHelper.Find(transform, "BG2").gameObject;
        Pop3 = UnityHelper.Find(transform, "BG2/Pop3").gameObject;
        Pop3_Yes = UnityHelper.Find(Pop3.transform, "Yes").GetComponent<Button>();
        // Accepts the sharing offer. When savePlanInvest succeeds it commits the buffered addValue
        // into exStar, writes the date, exStar and the current coin balance into the TrainingTouzi
        // row, and stamps touziTime with today or TestTime.
        Pop3_Yes.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("Training_Yes");
            PlanService.savePlanInvest(this, null, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    BG2.SetActive(false);
                    ShareXingBi.gameObject.SetActive(false);
                    UIManager.instance.ShowTips("分享成功", 0, 0, 0, true);
                    Debuger.Log(((JsonData)obj).ToJson());
                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                    {

                        // exStar_buffer was filled from addValue when the offer was built.
                        Global_Data.Instance.exStar = Global_Data.Instance.exStar_buffer;
                        if (!Global_Data.Instance.useTextTime)
                        {
                            // Passing null for the condition arguments updates the row with no
                            // filter; the date is wrapped in quotes because Time is a TEXT column.
                            DBManager.Instance.UpdateValues("TrainingTouzi", new string[3] { "Time", "exStar", "myStar" }, new string[3] { "'"+DateTime.Now.ToString("yyyy-MM-dd")+"'", Global_Data.Instance.exStar.ToString(), Global_Data.Instance.myXingBi.ToString() }, null, null, null);
                            Global_Data.Instance.touziTime = DateTime.Now;
                        }
                        else
                        {
                            DBManager.Instance.UpdateValues("TrainingTouzi", new string[3] {"Time", "exStar", "myStar" }, new string[3] { "'"+ Global_Data.Instance.TestTime.ToString("yyyy-MM-dd") + "'", Global_Data.Instance.exStar.ToString(), Global_Data.Instance.myXingBi.ToString() }, null, null, null);
                            Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                        }
                        DBManager.Instance.CloseConnection();

                    }
                    // Called directly to reload the coin balance after the transfer.
                    OnEnable();
                    if (isFinishAndTouzi)
                    {
                        isFinishAndTouzi = false;

                        BG1.SetActive(true); 
                    }
                }
            });
        });
        Pop3_No = UnityHelper.Find(Pop3.transform, "No").GetComponent<Button>();
        // Declines the offer. Writing noShow = 1 makes TouziByDB set haveTouzi on its next read,
        // so UpdateBall stops prompting until a claim or reset puts noShow back to 0.
        Pop3_No.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("Training_No");
            ShareXingBi.gameObject.SetActive(false);
            BG2.SetActive(false);
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.UpdateValues("TrainingTouzi", new string[1] { "noShow" }, new string[1] { "1" }, null, null, null);
                DBManager.Instance.CloseConnection();
            }
            if (isFinishAndTouzi)
            {
                isFinishAndTouzi = false;
                BG1.SetActive(true);
            }
        });
        Pop3_NextTime = UnityHelper.Find(Pop3.transform, "NextTime").GetComponent<Button>();
        // Defers the offer. Writing t1 = '1' fills Global_Data.shaoHou on the next TouziByDB read,
        // which suppresses the automatic prompt while ShareXingBi stays available for a manual
        // reopen.
        Pop3_NextTime.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("Training_Let_Me_SeeSee");
            BG2.SetActive(false);
            ShareXingBi.gameObject.SetActive(true);
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.UpdateValues("TrainingTouzi", new string[1] { "t1" }, new string[1] { "'1'" }, null, null, null);
                DBManager.Instance.CloseConnection();
            }
            if (isFinishAndTouzi)
            {
                isFinishAndTouzi = false;
                BG1.SetActive(true);
            }
        });
        Pop4 = UnityHelper.Find(transform, "BG2/Pop4").gameObject;
        Pop4_Yes = UnityHelper.Find(Pop4.transform, "Yes").GetComponent<Button>();
        // "Yes" here keeps the plan, matching the Training_Give_Up_No event; it only closes the
        // dialog.
        Pop4_Yes.onClick.AddListener(() =>
        {
            BG2.SetActive(false);
            TalkingdataManager.Instance.Event("Training_Give_Up_No");
        });
        Pop4_No = UnityHelper.Find(Pop4.transform, "No").GetComponent<Button>();
        // "No" confirms giving up: after stopPlanUser succeeds it returns to the list, reloads
        // everything through OnUpdate and empties TrainingPlaying.
        Pop4_No.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("Training_Give_Up_Yes");
            PlanService.stopPlanUser(this, null, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    BG2.SetActive(false);
                    Panel2.SetActive(false);
                    Panel1.SetActive(true);
                    OnUpdate("Training_Panel", "Main_Panel");
                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                    {
                        DBManager.Instance.DeleteAll("TrainingPlaying");
                        DBManager.Instance.CloseConnection();
                    }
                }
            });
        });

        BG1 = UnityHelper.Find(transform, "BG1").gameObject;

        Pop5 = UnityHelper.Find(transform, "BG1/Pop5").gameObject;
        Pop5_Yes = UnityHelper.Find(Pop5.transform, "Yes").GetComponent<Button>();
        // Goes to Answer_Select_Panel and broadcasts ON_UPDATE so that panel refreshes as if
        // opened from Main_Panel.
        Pop5_Yes.onClick.AddListener(() =>
        {
            BG1.SetActive(false);
            UIManager.instance.ShowUI("Answer_Select_Panel", "Main_Panel");
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Answer_Select_Panel", "Main_Panel");
        });
        Pop5_No = UnityHelper.Find(Pop5.transform, "No").GetComponent<Button>();
        Pop5_No.onClick.AddListener(() =>
        {
            BG1.SetActive(false);
        });

        BG3 = UnityHelper.Find(transform, "BG3").gameObject;
        Pop6 = UnityHelper.Find(transform, "BG3/Pop6").gameObject;
        Pop6_Text = UnityHelper.Find(Pop6.transform, "Tips").GetComponent<Text>();
        Pop6_Yes = UnityHelper.Find(Pop6.transform, "Sure").GetComponent<Button>();
        Pop6_Yes.onClick.AddListener(() =>
        {
            BG3.SetActive(false);
        });
        Pop7 = UnityHelper.Find(transform, "BG3/Pop7").gameObject;
        Pop7_Yes = UnityHelper.Find(Pop7.transform, "Yes").GetComponent<Button>();
        // Accepts a new plan: updatePlanUser registers it, then getPlanDoing loads its tasks for
        // UpdateBall. isAni is false, so the completion popup cannot be triggered from here.
        Pop7_Yes.onClick.AddListener(() =>
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("planId", PlanId[nowPlanId]);
            PlanService.updatePlanUser(this, args, delegate (object obj)
            {

                if ("success" == CommonUtil.getStatus(obj))
                {
                    Debuger.Log(((JsonData)obj).ToJson());
                    PlanService.getPlanDoing(this, null, delegate (object obj2)
                    {
                        JsonData json3 = (JsonData)obj2;
                        Debuger.Log(json3.ToJson());
                        // Only the presence of "canDo" is checked here, not its value.
                        if (CommonUtil.hasKey(json3, "canDo"))
                        {
                            BG3.SetActive(false);
                            Panel1.SetActive(false);
                            UpdateBall(json3, false);
                        }
                    });
                }
            });
        });

        Pop7_No = UnityHelper.Find(Pop7.transform, "No").GetComponent<Button>();
        Pop7_No.onClick.AddListener(() =>
        {
            BG3.SetActive(false);
        });

        ShareXingBi = UnityHelper.Find(Panel2.transform, "ShareXingBi").GetComponent<Button>();
        // Manual reopen of the sharing offer. A "balanceInvest" key means sharing is already done
        // and only sets haveTouzi. Otherwise Pop3 opens only if the balance covers investValue and
        // exceeds the stored myStar; e.g. last 120, investValue 50, myStar 100 opens it, but last
        // 100 with myStar 100 does not.
        ShareXingBi.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("Training_ReLook");
            PlanService.getPlanInvest(this, null, delegate (object obj)
            {
                JsonData json = (JsonData)obj;
                Debuger.Log(json.ToJson());
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if (CommonUtil.hasKey(json, "balanceInvest"))
                    {
                        haveTouzi = true;
                    }
                    else
                    {
                        int last = int.Parse(json["lastValue"].ToString());
                        investValue = int.Parse(json["investValue"].ToString());
                        addValue = int.Parse(json["addValue"].ToString());
                        Global_Data.Instance.exStar_buffer = addValue;
                        Debuger.Log(last + "---" + investValue + "---" + Global_Data.Instance.myStar);
                        if (last >= investValue && last > Global_Data.Instance.myStar)
                        {
                            BG2.SetActive(true);
                            Pop3.SetActive(true);
                            Pop4.SetActive(false);
                            TalkingdataManager.Instance.PageBegin("Training_Panel_ShareMoney_" + PlanName[nowPlanId]);
                            (Pop3.transform.GetChild(1).GetComponent<Text>()).text = "恭喜完成今天课程！请问愿意分享" + investValue + "星币吗？分享后明天上线即可双倍领取！";
                            (Pop3.transform.GetChild(3).GetComponent<Text>()).text = "我的星币：" + last;
                            (Pop3.transform.GetChild(4).GetChild(0).GetComponent<Text>()).text = "分享" + investValue + "星币";
                        }

                    }
                }
                else if ("amount_error" == CommonUtil.getStatus(obj))
                {

                }
            });
        });

        // Every ON_UPDATE broadcast reaches OnUpdate, which acts only when the target page name is
        // this type's name.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);//广播监听器。监听全局UI监听
        // The inputcode buttons on both panels open StarStore_Panel.
        UnityHelper.Find(Panel1.transform, "inputcode").GetComponent<Button>().onClick.AddListener(gotoStore);
        UnityHelper.Find(Panel2.transform, "inputcode").GetComponent<Button>().onClick.AddListener(gotoStore);
    }

    private void gotoStore()
    {
        OpenUI("StarStore_Panel");
    }

    /// <summary>
    /// Handles refresh broadcasts addressed to this panel. Coming from Main_Panel it reloads
    /// everything: guide progress, plan list, current plan and start time. From any other page
    /// (such as the answer or course panels) it only reloads the balls of an unfinished plan, with
    /// isAni true so finishing the last day can raise the completion popup.
    /// </summary>
    void OnUpdate(string pageName, string comePageName)
    {
        if (pageName == GetType().ToString())
        {
            Debuger.Log("刷新一次");


            if (comePageName == "Main_Panel")
            {

                // A FinishGuide of 1 reports guide step 2 and a FinishGuide of 2 reports step 3,
                // each only if GuideType does not already hold that step.
                if (Global_Data.Instance.FinishGuide == 1)
                {
                    if (Global_Data.Instance.FinishGuide != 3)
                    {
                        if (!Global_Data.Instance.GuideType.Exists(a => a == 2))
                        {
                            TalkingdataManager.Instance.Event("新手引导_新手_训练计划");
                            Dictionary<string, object> args = new Dictionary<string, object>();
                            args.Add("type", 2);
                            UserService.saveGuideSchedule(this, args, delegate (object obj)
                            {
                                if ("success" == CommonUtil.getStatus(obj))
                                {
                                    JsonData json = (JsonData)obj;
                                    Debuger.Log("---------------" + json.ToJson());
                                    // Checked again in the callback because GuideType can change
                                    // while the request is pending, which keeps the step from
                                    // being added twice.
                                    if (!Global_Data.Instance.GuideType.Exists(a => a == 2))
                                    {
                                        Global_Data.Instance.GuideType.Add(2);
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
                        if (!Global_Data.Instance.GuideType.Exists(a => a == 3))
                        {
                            TalkingdataManager.Instance.Event("新手引导_老手_训练计划");
                            Dictionary<string, object> args = new Dictionary<string, object>();
                            args.Add("type", 3);
                            UserService.saveGuideSchedule(this, args, delegate (object obj)
                            {
                                if ("success" == CommonUtil.getStatus(obj))
                                {
                                    JsonData json = (JsonData)obj;
                                    Debuger.Log("---------------" + json.ToJson());
                                    if (!Global_Data.Instance.GuideType.Exists(a => a == 3))
                                    {
                                        Global_Data.Instance.GuideType.Add(3);
                                    }


                                    Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                                }
                            });
                        }
                    }
                }
                // Both views stay hidden until getPlan answers. canDo is cleared so Update
                // re-evaluates it against the new startDate.
                Panel1.SetActive(false);
                Panel2.SetActive(false);
                canDo = false;
                PlanService.getPlan(this, null, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData json = (JsonData)obj;
                        Debuger.Log(json.ToJson());
                        // Per-plan arrays hold three entries, so the response is expected to carry
                        // at most three plans.
                        int pl = json["plans"].Count;
                        for (int i = 0; i < pl; i++)
                        {
                            PlanId[i] = json["plans"][i]["planId"].ToString();
                            // The same tag is written to the label and to its first child Text.
                            xunlianDayText[i].text = DayName[i];
                            (xunlianDayText[i].transform.GetChild(0).GetComponent<Text>()).text = DayName[i];
                            xunlianDay[i] = int.Parse(json["plans"][i]["day"].ToString());
                            // Server info is one-based; e.g. info 3 stores index 2 for
                            // DifficultyName.
                            PlanInfo[i] = int.Parse(json["plans"][i]["info"].ToString()) - 1;

                            // A "number" key means the plan has started. At number >= day (e.g. 7
                            // of 7) the badge shows the done sprite; at 3 of 7 it shows the
                            // continue sprite with "3/7".
                            if (CommonUtil.hasKey(json["plans"][i], "number"))
                            {
                                xunlianOverNum[i] = int.Parse(json["plans"][i]["number"].ToString());
                                xunlianState[i].color = new Color(1, 1, 1, 1);
                                if (xunlianOverNum[i] >= xunlianDay[i])
                                {
                                    (xunlianState[i].transform.GetChild(0).GetComponent<Text>()).text = "已完成";
                                    (xunlianState[i].transform.GetChild(0).GetComponent<Text>()).color = Color.white;
                                    xunlianState[i].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_button0");
                                }
                                else
                                {
                                    xunlianState[i].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_button1");
                                    (xunlianState[i].transform.GetChild(0).GetComponent<Text>()).text = "继续训练（" + xunlianOverNum[i] + "/" + xunlianDay[i] + "）";
                                    (xunlianState[i].transform.GetChild(0).GetComponent<Text>()).color = Color.white;
                                }
                            }
                            else
                            {
                                // Not started: the badge image is made fully transparent and only
                                // its text shows, in a fixed color.
                                xunlianOverNum[i] = 0;
                                xunlianState[i].color = new Color(0, 0, 0, 0);
                                (xunlianState[i].transform.GetChild(0).GetComponent<Text>()).text = "尚未开始";
                                (xunlianState[i].transform.GetChild(0).GetComponent<Text>()).color = Color_Table.GetColor("#8C8951");
                            }

                            PlanName[i] = json["plans"][i]["name"].ToString();
                        }
                        // A planDoing entry describes the user's active plan. With a planId, its
                        // tasks are fetched; a canDo of "0" or a finished plan shows the list and
                        // checks the sharing table, and any other case opens the ball map
                        // directly.
                        if (CommonUtil.hasKey(json, "planDoing"))
                        {
                            if (CommonUtil.hasKey(json["planDoing"], "planId") && !string.IsNullOrEmpty(json["planDoing"]["planId"].ToString()))
                            {
                                // Server plan ids are one-based, so id 1 becomes index 0.
                                nowPlanId = int.Parse(json["planDoing"]["planId"].ToString()) - 1;
                                PlanService.getPlanDoing(this, null, delegate (object obj2)
                                {
                                    if ("success" == CommonUtil.getStatus(obj2))
                                    {
                                        JsonData json2 = (JsonData)obj2;
                                        Debuger.Log(json2.ToJson());
                                        if (CommonUtil.hasKey(json2, "canDo"))
                                        {

                                            // canDo arrives as a JSON value and is compared in its
                                            // string form.
                                            if (json2["canDo"].ToString().Equals("0") || xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId])
                                            {
                                                Panel1.SetActive(true);
                                                TouziByDB();
                                            }
                                            else
                                            {
                                                UpdateBall(json2, false);
                                            }
                                        }
                                    }
                                });
                            }
                            else
                            {
                                Panel1.SetActive(true);
                            }
                            // startDate is read from planDoing whether or not a planId was
                            // present; a start time in the future keeps canDo false, and Update
                            // then shows the countdown.
                            startDate = CommonUtil.convertLongDateTime(long.Parse(json["planDoing"]["startDate"].ToString()));
                            // With useTextTime set, Global_Data.TestTime stands in for the device
                            // clock, here and in every other date comparison in this class.
                            if (!Global_Data.Instance.useTextTime)
                            {
                                if (startDate > DateTime.Now)
                                {
                                    canDo = false;
                                }
                                Debuger.Log("开始时间" + startDate + "----" + DateTime.Now + "----" + canDo.ToString());
                            }
                            else
                            {
                                if (startDate > Global_Data.Instance.TestTime)
                                {
                                    canDo = false;
                                }
                                Debuger.Log("开始时间" + startDate + "----" + Global_Data.Instance.TestTime + "----" + canDo.ToString());
                            }
                        }
                        else
                        {
                            // With no plan in progress, startDate becomes the current time, so the
                            // list unlocks on the next frame.
                            if (!Global_Data.Instance.useTextTime)
                            {
                                startDate = DateTime.Now;
                                Debuger.Log("开始时间" + startDate + "----" + DateTime.Now + "----" + canDo.ToString());
                            }
                            else
                            {
                                startDate = Global_Data.Instance.TestTime;
                                Debuger.Log("开始时间" + startDate + "----" + Global_Data.Instance.TestTime + "----" + canDo.ToString());
                            }
                            Panel1.SetActive(true);
                        }
                    }
                });
            }
            else
            {
                // Returning from another page reloads only an unfinished plan; the view of a
                // finished plan is left as it is.
                if (xunlianOverNum[nowPlanId] < xunlianDay[nowPlanId])
                {
                    Panel1.SetActive(false);
                    Panel2.SetActive(false);
                    PlanService.getPlanDoing(this, null, delegate (object obj2)
                    {
                        if ("success" == CommonUtil.getStatus(obj2))
                        {
                            JsonData json2 = (JsonData)obj2;
                            Debuger.Log(json2.ToJson());
                            if (CommonUtil.hasKey(json2, "canDo"))
                            {

                                // isAni true lets UpdateBall prepare the completion popup if this
                                // return finished the final day.
                                UpdateBall(json2, true);
                            }
                        }
                    });
                }
            }

        }

    }

    /// <summary>
    /// Click on plan button what. While the start time is still ahead and the plan is unfinished,
    /// only the remaining time is shown. Otherwise a finished plan opens in review through
    /// getPlanFinsh, a plan never started asks for confirmation with Pop7, and a started one is
    /// made current with updatePlanUser before its tasks load.
    /// </summary>
    private void onXunlianBtn(int what)
    {
        // Finished plans stay reachable during the countdown so they can still be reviewed.
        if (!canDo && xunlianOverNum[what] < xunlianDay[what])
        {
            // Only the hour, minute and second parts are shown, each padded to two digits; e.g. 1
            // h 5 min 9 s reads 01:05:09.
            TimeSpan howTimeLeft = startDate - DateTime.Now;
            string hour = (howTimeLeft.Hours).ToString().PadLeft(2, '0');
            string minute = (howTimeLeft.Minutes).ToString().PadLeft(2, '0');
            string second = (howTimeLeft.Seconds).ToString().PadLeft(2, '0');
            UIManager.instance.ShowTips(hour + ":" + minute + ":" + second + "后才能重新开启训练", 0, 0, 0, true);
        }
        else
        {
            // nowPlanId is switched before the branches below, so the popup text and later calls
            // use the chosen plan.
            nowPlanId = int.Parse(PlanId[what]) - 1;

            // A finished plan is loaded from getPlanFinsh rather than getPlanDoing.
            if (xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId])
            {
                Debuger.Log("已经完成过的训练" + xunlianOverNum[nowPlanId] + "--" + xunlianDay[nowPlanId]);
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("planId", PlanId[what]);
                PlanService.getPlanFinsh(this, args, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData json2 = (JsonData)obj;
                        Debuger.Log(json2.ToJson());

                        Panel1.SetActive(false);
                        UpdateBall(json2, false);
                    }
                });
            }
            else
            {
                Debuger.Log("未完成过的训练" + PlanId[what]);
                // Zero completed days means the plan was never started, so the user must confirm
                // through Pop7 before updatePlanUser runs.
                if (xunlianOverNum[what] <= 0)
                {
                    BG3.SetActive(true);
                    Pop7.SetActive(true);
                    (Pop7.transform.GetChild(1).GetComponent<Text>()).text = Pop7Tips[nowPlanId];
                    Pop6.SetActive(false);
                }
                else
                {
                    Dictionary<string, object> args = new Dictionary<string, object>();
                    args.Add("planId", PlanId[what]);
                    // A plan with progress is made current on the server first, then its tasks are
                    // fetched.
                    PlanService.updatePlanUser(this, args, delegate (object obj)
                    {

                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            Debuger.Log(((JsonData)obj).ToJson());
                            PlanService.getPlanDoing(this, null, delegate (object obj2)
                            {
                                JsonData json3 = (JsonData)obj2;
                                Debuger.Log(json3.ToJson());
                                if (CommonUtil.hasKey(json3, "canDo"))
                                {

                                    Panel1.SetActive(false);
                                    UpdateBall(json3, false);
                                }
                            });
                        }
                    });
                }
            }
        }
    }
    /// <summary>
    /// Starts the day stored in nowTouchBall. The give-up button is shown only for an unfinished
    /// plan, and such a plan is played in order. The task type in the first planTaskInfos entry
    /// then picks the destination: "game" opens Training_AnswerSelect_Panel, and "course" loads the
    /// course section and opens Course_Select_Panel.
    /// </summary>
    private void onBallBegin()
    {
        if (xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId])
        {
            GiveUpBtn.gameObject.SetActive(false);
        }
        else
        {
            GiveUpBtn.gameObject.SetActive(true);
        }
        // In an unfinished plan a day may start only once the day before it is finished; e.g.
        // tapping day 4 (index 3) with BallFinish[2] false only shows a tip. Review of a finished
        // plan skips this rule.
        if (nowTouchBall > 0 && BallFinish[nowTouchBall - 1] == false && xunlianOverNum[nowPlanId] < xunlianDay[nowPlanId])
        {
            UIManager.instance.ShowTips("请先完成前面未完成的关卡", 0, 0, 0, true);
        }
        else
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // Looks up the task by the server id stored for this ball.
            args.Add("planTaskId", planTaskId[nowTouchBall]);
            PlanService.getPlanTaskInfoUser(this, args, delegate (object obj)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    Debuger.Log(json.ToJson());
                    if (CommonUtil.hasKey(json, "planTaskInfos"))
                    {
                        BG.transform.parent.gameObject.SetActive(false);
                        // Only the first task info entry is inspected.
                        if (json["planTaskInfos"][0]["type"].Equals("game"))
                        {

                            UIManager.instance.ShowUI("Training_AnswerSelect_Panel", "Training_Panel");
                            // The title combines plan name and one-based day number; index 0 gives
                            // day 1.
                            EventCenter.Broadcast<JsonData, string, string>(eEventType.TRAINING_ANSWER_DATE, json, PlanName[nowPlanId] + "_第" + (nowTouchBall + 1) + "天", planTaskId[nowTouchBall]);
                        }
                        else if (json["planTaskInfos"][0]["type"].Equals("course"))
                        {
                            // For a course, the task info id is kept in Global_Data before the
                            // section request, and the broadcast carries the section data, the
                            // day's creation time and the title.
                            Dictionary<string, object> args2 = new Dictionary<string, object>();
                            args2.Add("sectionIds", json["planTaskInfos"][0]["courseSectionId"].ToString());
                            Global_Data.Instance.Training_planTaskInfoId = json["planTaskInfos"][0]["planTaskInfoId"].ToString();
                            CourseService.getCourseSection(this, args2, delegate (object obj2)
                            {
                                if ("success" == CommonUtil.getStatus(obj2))
                                {
                                    JsonData json2 = (JsonData)obj2;
                                    Debuger.Log(json2.ToJson());
                                    UIManager.instance.ShowUI("Course_Select_Panel", "Training_Panel");
                                    EventCenter.Broadcast<JsonData, DateTime, string>(eEventType.TRAINING_TO_COURSE, json2, ballCreateTime[nowTouchBall], PlanName[nowPlanId] + "_第" + (nowTouchBall + 1) + "天");
                                }
                                else
                                {
                                    UIManager.instance.ShowTips("获取失败", 0, 0, 0, true);
                                    Debuger.Log("获取失败");
                                }
                            });


                        }
                    }
                }
            });
        }

    }
    /// <summary>
    /// Fills the day popup for ball what and records it as the current ball. Unlocked days get Pop1
    /// with the task text and a start button; locked days get Pop2, a preview of the rewards. Both
    /// show the coupon name only when the task has a coupon reward, plus the coin reward.
    /// </summary>
    private void onTouchBall(int what)
    {
        nowTouchBall = what;
        // The ball's target value is published in Global_Data before either popup opens.
        Global_Data.Instance.Training_value = ballValue[what];
        // ballCanPlay comes from UpdateBall: true only when the task has a createDate.
        if (ballCanPlay[what])
        {
            BG.transform.parent.gameObject.SetActive(true);
            Pop2.SetActive(false);
            Pop1.SetActive(true);
            (Pop1.transform.GetChild(2).GetComponent<Text>()).text = ballInfo[what];
            (Pop1.transform.GetChild(2).GetComponent<Text>()).text = ballInfo[what];
            // An empty couponRewardType, which UpdateBall stores when the key is absent, hides the
            // coupon row.
            if (!String.IsNullOrEmpty(couponRewardType[what]))
            {
                Pop1.transform.GetChild(5).GetChild(0).gameObject.SetActive(true);
                Pop1.transform.GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text = couponName[what];
            }
            else
            {
                Pop1.transform.GetChild(5).GetChild(0).gameObject.SetActive(false);
            }
            (Pop1.transform.GetChild(5).GetChild(1).GetChild(0).GetComponent<Text>()).text = "星币 X" + ballValue[what];
        }
        else
        {
            // Pop2 has no start button wired in Awake; it is information only.
            BG.transform.parent.gameObject.SetActive(true);
            Pop1.SetActive(false);
            Pop2.SetActive(true);
            if (!String.IsNullOrEmpty(couponRewardType[what]))
            {
                Pop2.transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
                Pop2.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = couponName[what];
            }
            else
            {
                Pop2.transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
            }
            (Pop2.transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>()).text = "星币 X" + ballValue[what];
        }
    }
    /// <summary>
    /// Rebuilds the ball map from data["tasks"], then runs the sharing checks and records progress.
    /// isAni is true only when returning from a task page; together with a just-finished plan, it
    /// lets the completion popup be queued behind the sharing offer.
    /// </summary>
    private void UpdateBall(JsonData data, bool isAni)
    {
        // AniLock stays set until the last ball's tween completes.
        isFinishAndTouzi = false;
        AniLock = true;
        Panel2.SetActive(true);
        TalkingdataManager.Instance.PageBegin("Training_Panel_" + PlanName[nowPlanId]);

        // Title art is chosen by plan index, e.g. index 2 loads image_training_name2.
        bgtips.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_name" + nowPlanId);
        int taskCount = data["tasks"].Count;
        // The avatar is hidden (scale zero, tilted 45 degrees) until the drop animation ends.
        people.transform.eulerAngles = new Vector3(0, 0, 45);
        people.transform.localScale = Vector3.zero;
        int sum = 0;
        // All 16 balls are hidden first, so slots past the task count stay hidden.
        for (int i = 0; i < 16; i++)
        {
            // Each ball is moved to y = -1060 and then tweened back up to its recorded position.
            BallBtn[i].transform.localPosition = new Vector3(BallBtn[i].transform.localPosition.x, -1060, 0);
            BallBtn[i].gameObject.SetActive(false);
            BoxBtn[i].gameObject.SetActive(false);
            if (i < taskCount)
            {
                BallBtn[i].gameObject.SetActive(true);
                if (i == taskCount - 1)
                {

                    // The delay uses integer division, so balls 0-4 wait 0 s, 5-9 wait 0.1 s,
                    // 10-14 wait 0.2 s and ball 15 waits 0.3 s. The last task has the largest
                    // delay and ends no earlier than any other, so only its tween places the
                    // avatar and clears AniLock.
                    BallBtn[i].transform.DOLocalMove(BallBtnPos[i], 1.5f).SetDelay(0.1f * (i / 5)).SetEase(Ease.OutBounce).OnComplete(delegate ()
                    {
                        // whatStudying is read when the tween ends, after the loop has finished
                        // setting it; the avatar sits 70 units left of and 40 units above that
                        // ball.
                        people.transform.localPosition = (BallBtn[whatStudying].transform.localPosition + new Vector3(-70, 40, 0));
                        people.transform.DOScale(0.4f, 0.25f);
                        people.transform.DORotate(new Vector3(0, 0, 0), 0.6f);
                        AniLock = false;
                    });
                }
                else
                {
                    BallBtn[i].transform.DOLocalMove(BallBtnPos[i], 1.5f).SetDelay(0.1f * (i / 5)).SetEase(Ease.OutBounce);
                }

                // Only the presence of "finish" matters, not its value.
                if (CommonUtil.hasKey(data["tasks"][i], "finish"))
                {

                    BallFinish[i] = true;
                }
                else
                {
                    BallFinish[i] = false;
                }

                ballInfo[i] = data["tasks"][i]["info"].ToString();
                if (CommonUtil.hasKey(data["tasks"][i], "couponId"))
                {
                    ballCouponId[i] = data["tasks"][i]["couponId"].ToString();
                }
                else
                {
                    ballCouponId[i] = "";
                }

                if (CommonUtil.hasKey(data["tasks"][i], "type"))
                {
                    ballType[i] = data["tasks"][i]["type"].ToString();
                }
                else
                {
                    ballType[i] = "";
                }
                // Missing values count as 0, so the progress label shows e.g. "0/0".
                if (CommonUtil.hasKey(data["tasks"][i], "value"))
                {
                    ballValue[i] = int.Parse(data["tasks"][i]["value"].ToString());
                }
                else
                {
                    ballValue[i] = 0;
                }
                if (CommonUtil.hasKey(data["tasks"][i], "getValue"))
                {
                    ballNowValue[i] = int.Parse(data["tasks"][i]["getValue"].ToString());
                }
                else
                {
                    ballNowValue[i] = 0;
                }

                (BallBtn[i].transform.Find("jindu").GetComponent<Text>()).text = ballNowValue[i] + "/" + ballValue[i];
                // A createDate marks the day as unlocked. Because the loop runs in order,
                // whatStudying ends as the highest unlocked index.
                if (CommonUtil.hasKey(data["tasks"][i], "createDate"))
                {
                    ballCreateTime[i] = CommonUtil.convertLongDateTime(long.Parse(data["tasks"][i]["createDate"].ToString()));
                    whatStudying = i;
                    // A full score, including 0 of 0, shows the perfect mark. Otherwise a day
                    // created today gets one sprite and an older unfinished day another.
                    if (ballNowValue[i] == ballValue[i])
                    {
                        (BallBtn[i].transform.Find("perfect").gameObject).SetActive(true);
                        BallBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_ball1");
                    }
                    else
                    {
                        (BallBtn[i].transform.Find("perfect").gameObject).SetActive(false);
                        if (!Global_Data.Instance.useTextTime)
                        {
                            if (ballCreateTime[i].Date == DateTime.Now.Date)
                            {
                                BallBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_ball2");
                                
                            }
                            else
                            {
                                BallBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_ball3");
                            }
                        }
                        else
                        {
                            if (ballCreateTime[i].Date == Global_Data.Instance.TestTime.Date)
                            {
                                BallBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_ball2");
                            }
                            else
                            {
                                BallBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_ball3");
                            }
                        }
                    }
                    // sum counts unlocked days for the digit display.
                    ballCanPlay[i] = true;
                    sum++;
                }
                else
                {
                    ballCanPlay[i] = false;
                    (BallBtn[i].transform.Find("perfect").gameObject).SetActive(false);
                    BallBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_ball0");
                }

                // A coupon reward shows the box marker; without one the strings are cleared so
                // onTouchBall hides the coupon row.
                if (CommonUtil.hasKey(data["tasks"][i], "couponRewardType"))
                {
                    couponRewardType[i] = data["tasks"][i]["couponRewardType"].ToString();
                    couponName[i] = data["tasks"][i]["couponName"].ToString();
                    BoxBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_box");
                    BoxBtn[i].image.SetNativeSize();
                    BoxBtn[i].gameObject.SetActive(true);
                }
                else
                {
                    BoxBtn[i].gameObject.SetActive(false);
                    couponRewardType[i] = "";
                    couponName[i] = "";
                }
                // The last task always shows the cup, replacing any box set just above.
                if (i == taskCount - 1)
                {
                    BoxBtn[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", "image_training_cup");
                    BoxBtn[i].image.SetNativeSize();
                    BoxBtn[i].gameObject.SetActive(true);
                }
                // The task id is read unconditionally, so every task is expected to carry
                // planTaskId.
                planTaskId[i] = data["tasks"][i]["planTaskId"].ToString();
            }
            // The digit sprites are named by number: 7 unlocked days shows the single image "7",
            // while 12 shows "1" and "2". This runs on every loop pass, and the final pass leaves
            // the total.
            if (sum < 10)
            {
                Day[0].gameObject.SetActive(true);
                Day[0].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", sum.ToString());
                Day[1].gameObject.SetActive(false);
            }
            else
            {
                Day[0].gameObject.SetActive(true);
                Day[1].gameObject.SetActive(true);
                Day[0].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", (sum / 10).ToString());
                Day[1].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Training", (sum % 10).ToString());
            }


        }
        // Reset before TouziByDB so only the stored row (and a possible claim) decides whether
        // sharing is settled.
        haveTouzi = false;
        TouziByDB();
        // Logging only; the two branches differ just in which clock is printed.
        if (!Global_Data.Instance.useTextTime)
        {
            Debuger.Log(Global_Data.Instance.noShow + "询问是否投资" + haveTouzi.ToString() + "---" + ballCreateTime[whatStudying] + "----" + DateTime.Now + "----" + BallFinish[whatStudying].ToString());
        }
        else
        {
            Debuger.Log(Global_Data.Instance.noShow + "询问是否投资" + haveTouzi.ToString() + "---" + ballCreateTime[whatStudying] + "----" + Global_Data.Instance.TestTime + "----" + BallFinish[whatStudying].ToString());
        }
        // The offer opens automatically only when sharing is unsettled, neither declined (noShow
        // 0) nor deferred (shaoHou empty), and the newest unlocked day was created on today's date
        // and is finished. Each half of the condition applies to one clock mode.
        if (!haveTouzi && Global_Data.Instance.noShow == 0 && String.IsNullOrEmpty(Global_Data.Instance.shaoHou) && (ballCreateTime[whatStudying].Date == DateTime.Now.Date && BallFinish[whatStudying] == true && !Global_Data.Instance.useTextTime || !haveTouzi && Global_Data.Instance.noShow == 0 && String.IsNullOrEmpty(Global_Data.Instance.shaoHou) &&   ballCreateTime[whatStudying].Date == Global_Data.Instance.TestTime.Date && BallFinish[whatStudying] == true && Global_Data.Instance.useTextTime))
        {

                PlanService.getPlanInvest(this, null, delegate (object obj)
                {
                    JsonData json = (JsonData)obj;
                    Debuger.Log(json.ToJson());
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        // A "balanceInvest" key means the server already holds a share, so nothing
                        // is shown.
                        if (CommonUtil.hasKey(json, "balanceInvest"))
                        {
                            haveTouzi = true;
                        }
                        else
                        {
                            // Unlike the ShareXingBi path, this shows Pop3 without comparing the
                            // balance with investValue or myStar.
                            int last = int.Parse(json["lastValue"].ToString());
                            investValue = int.Parse(json["investValue"].ToString());
                            addValue = int.Parse(json["addValue"].ToString());
                            Global_Data.Instance.exStar_buffer = addValue;
                            Debuger.Log(last + "---" + investValue + "---" + Global_Data.Instance.myStar);
                            BG2.SetActive(true);
                            Pop3.SetActive(true);
                            Pop4.SetActive(false);
                            TalkingdataManager.Instance.PageBegin("Training_Panel_ShareMoney_" + PlanName[nowPlanId]);
                            (Pop3.transform.GetChild(1).GetComponent<Text>()).text = "恭喜完成今天课程！请问愿意分享" + investValue + "星币吗？分享后明天上线即可双倍领取！";
                            (Pop3.transform.GetChild(3).GetComponent<Text>()).text = "我的星币：" + last;
                            (Pop3.transform.GetChild(4).GetChild(0).GetComponent<Text>()).text = "分享" + investValue + "星币";

                            // planDoing, when present, refreshes the completed and total day
                            // counts for this plan.
                            if (CommonUtil.hasKey(data, "planDoing") && CommonUtil.hasKey(data["planDoing"], "number"))
                            {
                                xunlianOverNum[nowPlanId] = int.Parse(data["planDoing"]["number"].ToString());
                                xunlianDay[nowPlanId] = int.Parse(data["planDoing"]["day"].ToString());
                                // Just finished (e.g. 7 of 7) after returning from a task: the
                                // completion popup is queued for after the sharing choice, and its
                                // text names the new difficulty level taken from PlanInfo.
                                if (xunlianOverNum[nowPlanId] > 0 && xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId] && isAni)
                                {
                                    isFinishAndTouzi = true;
                                    (Pop5.transform.GetChild(2).GetComponent<Text>()).text = "能力提升至【" + Global_Data.Instance.DifficultyName[PlanInfo[nowPlanId]] + "】级别";
                                    (Pop5.transform.GetChild(3).GetComponent<Text>()).text = "尝试挑战" + Global_Data.Instance.DifficultyName[PlanInfo[nowPlanId]] + "级别的题目吧";
                                }
                                // A finished plan no longer offers giving up, and its progress row
                                // is removed.
                                if (xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId])
                                {
                                    GiveUpBtn.gameObject.SetActive(false);
                                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                                    {
                                        DBManager.Instance.DeleteAll("TrainingPlaying");
                                        DBManager.Instance.CloseConnection();
                                    }
                                }
                            }
                        }
                    }
                    else if ("amount_error" == CommonUtil.getStatus(obj))
                    {

                    }
                });
        }
        // Runs right after the request above is sent, without waiting for its answer. A finished
        // plan empties TrainingPlaying, while an unfinished one rewrites it as a single row.
        if (xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId])
        {
            GiveUpBtn.gameObject.SetActive(false);
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.DeleteAll("TrainingPlaying");
                DBManager.Instance.CloseConnection();
            }
        }
        else
        {
            GiveUpBtn.gameObject.SetActive(true);
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.DeleteAll("TrainingPlaying");
                // Row values are: plan index, one-based current day, total days, 0, the current
                // day's creation date and an empty text. E.g. plan index 1 with whatStudying 4 of
                // 21 days stores 1, 5, 21, 0, date, ''.
                DBManager.Instance.InsertValues("TrainingPlaying", new string[6] { nowPlanId.ToString(), (whatStudying + 1).ToString(), xunlianDay[nowPlanId].ToString(), "0", "'" + ballCreateTime[whatStudying].ToString("yyyy-MM-dd") +"'", "''" });
                DBManager.Instance.CloseConnection();
            }
        }
    }

    /// <summary>
    /// Loads the TrainingTouzi row into Global_Data and settles yesterday's share. A missing table
    /// is created, and an empty table gets a default row. A stored row sets haveTouzi when sharing
    /// was declined or deferred, and if its date is before today, receivePlanInvest pays out the
    /// share and resets the row. Requests answer after this method returns.
    /// </summary>
    private void TouziByDB()
    {
        // When the database cannot be opened, nothing here runs and haveTouzi keeps its current
        // value.
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            ShareXingBi.gameObject.SetActive(false);
            // A null reader is treated as a missing table and handled in the final branch.
            System.Data.IDataReader reader = DBManager.Instance.ReadFullTable("TrainingTouzi");
            if (reader != null)
            {
                bool have = false;
                while (reader.Read())
                {
                    Debuger.Log("有数据");
                    // Fields are read by column name, so the column order used at creation does
                    // not matter here.
                    Global_Data.Instance.touziTime = DateTime.Parse(reader.GetString(reader.GetOrdinal("Time")));
                    Global_Data.Instance.noShow = reader.GetInt32(reader.GetOrdinal("noShow"));
                    Global_Data.Instance.exStar = reader.GetInt32(reader.GetOrdinal("exStar"));
                    Global_Data.Instance.myStar = reader.GetInt32(reader.GetOrdinal("myStar"));
                    Global_Data.Instance.shaoHou = reader.GetString(reader.GetOrdinal("t1"));
                    Debuger.Log(Global_Data.Instance.touziTime + "---" + Global_Data.Instance.noShow + "---" + Global_Data.Instance.exStar + "---");
                    // Declined (noShow 1) or deferred (t1 non-empty) both count as settled. The
                    // manual button reappears only when the offer was deferred, not declined, and
                    // no stake is pending (exStar <= 0).
                    if (Global_Data.Instance.noShow == 1 || !String.IsNullOrEmpty(Global_Data.Instance.shaoHou))
                    {
                        haveTouzi = true;
                        // exStar above zero means coins were shared and wait to be claimed, so the
                        // button stays hidden.
                        if (!String.IsNullOrEmpty(Global_Data.Instance.shaoHou) && Global_Data.Instance.noShow == 0 && Global_Data.Instance.exStar <= 0)
                        {
                            ShareXingBi.gameObject.SetActive(true);
                        }

                    }
                    // Compares calendar dates only; a row stamped yesterday gives a difference of
                    // 1 and triggers the claim, while one stamped earlier today gives 0.
                    if ((DateTime.Now.Date - Global_Data.Instance.touziTime.Date).Days > 0 && !Global_Data.Instance.useTextTime || (Global_Data.Instance.TestTime.Date - Global_Data.Instance.touziTime.Date).Days > 0 && Global_Data.Instance.useTextTime)
                    {
                        ShareXingBi.gameObject.SetActive(false);
                        // Claim request; its answer arrives later and reopens the database on its
                        // own.
                        PlanService.receivePlanInvest(this, null, delegate (object obj)
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                JsonData json = (JsonData)obj;
                                Debuger.Log(json.ToJson());
                                if (CommonUtil.hasKey(json, "addValue"))
                                {
                                    BG3.SetActive(true);
                                    Pop7.SetActive(false);
                                    Pop6.SetActive(true);
                                    Pop6_Text.text = "成功领取" + json["addValue"] + "星币";
                                    haveTouzi = false;
                                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                                    {

                                        // The server balance replaces the local one on both
                                        // panels, and myStar is set to match so the ShareXingBi
                                        // check compares against it.
                                        Global_Data.Instance.myXingBi = int.Parse(json["balance"]["lastValue"].ToString());
                                        (Panel1.transform.GetChild(1).GetComponent<Text>()).text = Global_Data.Instance.myXingBi.ToString();
                                        (Panel2.transform.GetChild(1).GetComponent<Text>()).text = Global_Data.Instance.myXingBi.ToString();
                                        // myStar mirrors the synced balance for later comparisons
                                        // in the ShareXingBi handler.
                                        Global_Data.Instance.myStar = Global_Data.Instance.myXingBi;
                                        if (!Global_Data.Instance.useTextTime)
                                        {
                                            Global_Data.Instance.touziTime = DateTime.Now;
                                        }
                                        else
                                        {
                                            Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                                        }
                                        DBManager.Instance.UpdateValues("TrainingTouzi", new string[3] { "noShow", "exStar", "myStar" }, new string[3] { "0", "0", Global_Data.Instance.myXingBi.ToString() }, null, null, null);
                                        DBManager.Instance.CloseConnection();
                                    }
                                }

                            }
                            else
                            {
                                // A failed claim clears noShow, exStar and t1 and restamps the row
                                // with today, so a new offer can appear on the next finished day.
                                haveTouzi = false;
                                Global_Data.Instance.noShow = 0;
                                Global_Data.Instance.exStar = 0;
                                Global_Data.Instance.shaoHou = "";
                                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                                {
                                    if (!Global_Data.Instance.useTextTime)
                                    {
                                        Global_Data.Instance.touziTime = DateTime.Now;
                                        // Writes Time, noShow, exStar and t1 together, keeping the
                                        // stored row in line with the values just set in
                                        // Global_Data.
                                        DBManager.Instance.UpdateValues("TrainingTouzi", new string[4] { "Time", "noShow","exStar","t1" }, new string[4] { "'" + DateTime.Now.ToString("yyy-MM-dd") + "'", "0", "0","''"}, null, null, null);
                                    }
                                    else
                                    {
                                        Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                                        DBManager.Instance.UpdateValues("TrainingTouzi", new string[4] { "Time", "noShow", "exStar","t1" }, new string[4] { "'" + Global_Data.Instance.TestTime.ToString("yyy-MM-dd") + "'", "0", "0","''" }, null, null, null);
                                    }

                                    DBManager.Instance.CloseConnection();
                                }
                            }
                        });
                    }
                    // Only the first row is used.
                    have = true;
                    break;
                }
                // The table exists but holds no row: defaults are set in Global_Data and written
                // as a new row.
                if (!have)
                {
                    Debuger.Log("有表，没数据");
                    Global_Data.Instance.noShow = 0;
                    Global_Data.Instance.exStar = 0;
                    Global_Data.Instance.myStar = Global_Data.Instance.myXingBi;
                    Global_Data.Instance.shaoHou = "";
                    if (!Global_Data.Instance.useTextTime)
                    {
                        Global_Data.Instance.touziTime = DateTime.Now;
                       // Six values in column order: Time, noShow, exStar, myStar, t1 and t2.
                       reader= DBManager.Instance.InsertValues("TrainingTouzi", new string[6] { "'" + DateTime.Now.ToString("yyy-MM-dd") + "'", "0", "0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                    }
                    else
                    {
                        Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                       reader= DBManager.Instance.InsertValues("TrainingTouzi", new string[6] { "'" + Global_Data.Instance.TestTime.ToString("yyy-MM-dd") + "'", "0", "0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                    }
                    // The server is asked to pay out even for a fresh row, so a share recorded on
                    // the server still gets claimed.
                    PlanService.receivePlanInvest(this, null, delegate (object obj)
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            JsonData json = (JsonData)obj;
                            Debuger.Log("尝试同步一下投资记录---" + json.ToJson());
                            // The payout message shows only when the answer has addValue, but the
                            // balance below is synced on any success, so "balance" must be
                            // present.
                            if (CommonUtil.hasKey(json, "addValue"))
                            {
                                BG3.SetActive(true);
                                Pop7.SetActive(false);
                                Pop6.SetActive(true);
                                Pop6_Text.text = "成功领取" + json["addValue"] + "星币";
                            }
                            // Balance and the zeroed share fields are written back as in the claim
                            // branch above.
                            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                            {

                                Global_Data.Instance.myXingBi = int.Parse(json["balance"]["lastValue"].ToString());
                                (Panel1.transform.GetChild(1).GetComponent<Text>()).text = Global_Data.Instance.myXingBi.ToString();
                                (Panel2.transform.GetChild(1).GetComponent<Text>()).text = Global_Data.Instance.myXingBi.ToString();
                                Global_Data.Instance.myStar = Global_Data.Instance.myXingBi;
                                if (!Global_Data.Instance.useTextTime)
                                {
                                    Global_Data.Instance.touziTime = DateTime.Now;
                                }
                                else
                                {
                                    Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                                }
                                DBManager.Instance.UpdateValues("TrainingTouzi", new string[3] { "noShow", "exStar", "myStar" }, new string[3] { "0", "0", Global_Data.Instance.myXingBi.ToString() }, null, null, null);
                                DBManager.Instance.CloseConnection();
                            }
                            
                        }
                    });
                }
            }
            else
            {
                // Creates the six-column table, then inserts the same default row as the
                // empty-table branch.
                Debuger.Log("创建投资表");
                Global_Data.Instance.noShow = 0;
                Global_Data.Instance.exStar = 0;
                Global_Data.Instance.myStar = Global_Data.Instance.myXingBi;
                Global_Data.Instance.shaoHou = "";
                if (!Global_Data.Instance.useTextTime)
                {
                    Global_Data.Instance.touziTime = DateTime.Now;
                    // TEXT for the date and the two string flags, INTEGER for the counters.
                    DBManager.Instance.CreateTable("TrainingTouzi", new string[6] { "Time", "noShow", "exStar", "myStar", "t1", "t2" }, new string[6] { "TEXT", "INTEGER", "INTEGER", "INTEGER", "TEXT", "TEXT" });
                    reader = DBManager.Instance.InsertValues("TrainingTouzi", new string[6] { "'" + DateTime.Now.ToString("yyy-MM-dd") + "'", "0","0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                }
                else
                {
                    Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                    DBManager.Instance.CreateTable("TrainingTouzi", new string[6] { "Time", "noShow", "exStar", "myStar", "t1", "t2" }, new string[6] { "TEXT", "INTEGER", "INTEGER", "INTEGER", "TEXT", "TEXT" });
                    reader = DBManager.Instance.InsertValues("TrainingTouzi", new string[6] { "'" + Global_Data.Instance.TestTime.ToString("yyy-MM-dd") + "'", "0","0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                }

            }
            // Closes the connection opened at the start; callbacks open their own.
            DBManager.Instance.CloseConnection();
            Debuger.Log("-----------------"+DateTime.Now.ToString("yyy-MM-dd"));
        }
    }
    /// <summary>
    /// Each time the panel is enabled, and after a successful share, the coin balance is fetched
    /// again and written to both panels and to Global_Data.myXingBi.
    /// </summary>
    void OnEnable()
    {
        PlanService.getPlanBalance(this, null, delegate (object obj)
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData json = (JsonData)obj;
                Debuger.Log(json.ToJson());
                // The balance arrives under balance.lastValue as text; the int.Parse below expects
                // a whole number.
                string last = json["balance"]["lastValue"].ToString();
                (Panel1.transform.GetChild(1).GetComponent<Text>()).text = last;
                (Panel2.transform.GetChild(1).GetComponent<Text>()).text = last;
                Global_Data.Instance.myXingBi = int.Parse(last);
            }
        });
    }
    void OnDisable()
    {
    }
    void Start()
    {

    }
    /// <summary>
    /// Runs every frame: on Android the Escape key closes the topmost overlay, and while canDo is
    /// false the start countdown is refreshed.
    /// </summary>
    void Update()
    {
        // Overlays are checked in a fixed order, and only the first one open is closed.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (AniLock)
                {
                    return;
                }

                // Closes the Pop1/Pop2 container.
                if (BG.transform.parent.gameObject.activeSelf)
                {
                    BG.transform.parent.gameObject.SetActive(false);
                }
                else if (BG1.gameObject.activeSelf)
                {
                    BG1.SetActive(false);
                }
                else if (BG2.gameObject.activeSelf)
                {
                    // BG2 closes only for the give-up dialog; the sharing offer needs an explicit
                    // choice.
                    if (Pop4.gameObject.activeSelf)
                    {
                        BG2.SetActive(false);
                        TalkingdataManager.Instance.Event("Training_Give_Up_No");
                    }
                }
                else if (BG3.gameObject.activeSelf)
                {
                    // BG3 closes only for the plan confirmation; the claim message needs its Sure
                    // button.
                    if (Pop7.gameObject.activeSelf)
                    {
                        BG3.SetActive(false);
                    }
                }
                else if (BG4.gameObject.activeSelf)
                {
                    BG4.gameObject.SetActive(false);
                }
                else
                {
                    // With no overlay open, the key does the same as the return button.
                    if (AniLock)
                    {
                        return;
                    }
                    if (xunlianOverNum[nowPlanId] > 0 && xunlianOverNum[nowPlanId] >= xunlianDay[nowPlanId] && Panel2.activeSelf)
                    {
                        OnUpdate("Training_Panel", "Main_Panel");
                    }
                    else
                    {
                        CloseUI();
                    }
                }
            }
        }
        // timeLock, when set, skips the countdown refresh.
        if (timeLock)
        {
            return;
        }
        // canDo is cleared by OnUpdate and set back to true here once startDate has passed, which
        // also hides the countdown label.
        if (!canDo)
        {
            // The device clock or TestTime serves as now, depending on useTextTime; both branches
            // work the same way.
            if (!Global_Data.Instance.useTextTime)
            {
                // A start time 90 seconds ahead shows "00:01:30" in Panel1's child 4; as in
                // onXunlianBtn, only the hours, minutes and seconds are shown.
                if (startDate > DateTime.Now)
                {
                    TimeSpan howTimeLeft = startDate - DateTime.Now;
                    string hour = (howTimeLeft.Hours).ToString().PadLeft(2, '0');
                    string minute = (howTimeLeft.Minutes).ToString().PadLeft(2, '0');
                    string second = (howTimeLeft.Seconds).ToString().PadLeft(2, '0');
                    (Panel1.transform.GetChild(4).GetComponent<Text>()).text = "倒计时：" + hour + ":" + minute + ":" + second;
                    // The label is switched on only when it is hidden, so it is not toggled every
                    // frame.
                    if (!Panel1.transform.GetChild(4).gameObject.activeSelf)
                    {
                        canDo = false;
                        Panel1.transform.GetChild(4).gameObject.SetActive(true);
                    }
                    canDo = false;

                }
                else
                {
                    // Time reached: the label is hidden and plan buttons unlock.
                    if (Panel1.transform.GetChild(4).gameObject.activeSelf)
                    {
                        Panel1.transform.GetChild(4).gameObject.SetActive(false);
                    }
                    canDo = true;
                }
            }
            else
            {
                if (startDate > Global_Data.Instance.TestTime)
                {
                    TimeSpan howTimeLeft = startDate - Global_Data.Instance.TestTime;
                    string hour = (howTimeLeft.Hours).ToString().PadLeft(2, '0');
                    string minute = (howTimeLeft.Minutes).ToString().PadLeft(2, '0');
                    string second = (howTimeLeft.Seconds).ToString().PadLeft(2, '0');
                    (Panel1.transform.GetChild(4).GetComponent<Text>()).text = "倒计时：" + hour + ":" + minute + ":" + second;
                    if (!Panel1.transform.GetChild(4).gameObject.activeSelf)
                    {
                        canDo = false;
                        Panel1.transform.GetChild(4).gameObject.SetActive(true);
                    }
                    canDo = false;

                }
                else
                {
                    if (Panel1.transform.GetChild(4).gameObject.activeSelf)
                    {
                        Panel1.transform.GetChild(4).gameObject.SetActive(false);
                    }
                    canDo = true;
                }
            }
        }
        else
        {
            // With canDo true, the label is only kept hidden.
            if (Panel1.transform.GetChild(4).gameObject.activeSelf)
            {
                Panel1.transform.GetChild(4).gameObject.SetActive(false);
            }
        }
    }
}
