/*
 * Runs the daily-challenge calendar screen: picking a day fills a detail panel with that day's
 * stats, and from there the player can start or resume that day's puzzle, watch a replay, or open
 * the monthly reward panel. A day pick arrives as a DateDayButton event, which stores the button
 * and writes the day into the calendar component; the start and replay paths all read that shared
 * selection. Starting first looks in the local SQLite table AnswerTemporaryData for a saved daily
 * game and may route through an ad popup that calls back into the start path. It then either
 * resumes the saved game or asks the server for the day's puzzle and opens Answer_Panel. The
 * overlay panels share one backdrop button, and onBlackBtn closes all of them together.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using LitJson;
using UIFrameWork;
using Soduko.Tool;
using Soduko.Service;


/// <summary>
/// Builds on BaseUI, whose currentUIType, OpenUI, CloseUI and RigisterBtnOnClick are used here;
/// every EventCenter listener added in Awake is removed in OnDestroy.
/// </summary>
public class DailyChallenge_Panel : BaseUI
{
    private Text Title_Name;

    private Transform BG;
    /// <summary>
    /// Calendar component added to this object in Awake; its SelectYear, SelectMonth and SelectDay
    /// are the selection that every date string in this panel is built from.
    /// </summary>
    private GenerateCalendar GenerateCalendar;
    /// <summary>
    /// Detail panel for the picked day, holding the start, replay and best-replay buttons and the
    /// stat texts; only onDateDayButton shows it.
    /// </summary>
    private Transform MonthChangs;
    private Button StartChallengeBtn;
    private Button ReviewBtn;
    private Text Month_txt;

    /// <summary>
    /// Two digit images for the picked day: index 0 shows the tens digit and is hidden for days 1
    /// to 9, and index 1 shows the units digit.
    /// </summary>
    private Image[] Month_Num = new Image[2];
    private Text ChangesNum;
    private Text BestPlayer;
    private Text DefuNum;

    private Button RewardBtn;//每月奖励栏
    /// <summary>
    /// Backdrop behind every overlay; its active state is what the Android back key checks to
    /// choose between closing overlays and leaving the panel.
    /// </summary>
    private Button BlackBtn;
    private Button Best_btn;
    private StarReward StarAndRewardPanel;

    /// <summary>
    /// Prompt shown when the saved daily game belongs to a different day than the one selected.
    /// </summary>
    private Transform ContinusAsk;
    private Text Ask;
    private Button ContinueBtn;
    private Button SureBtn;
    private Button ExitBtn;
    /// <summary>
    /// Last day button received through UPDATE_DAILYPLAYBTN; the replay paths read its libraryId,
    /// logId and fastestUserId, and it stays null until a day is picked.
    /// </summary>
    private DateDayButton NowTouchDay;

    /// <summary>
    /// Month names indexed by month minus one, so the twelve entries cover months 1 to 12.
    /// </summary>
    private string[] MuthAcronym = {
        "January ",
        "February",
        "March",
        "April",
        "May",
        "June",
        "July",
        "August",
        "Septemper",
        "October",
        "November",
        "December"
        };

    /// <summary>
    /// Finds every child widget by path and wires it up. The two EventCenter subscriptions at the
    /// end are paired with removals in OnDestroy, so any new subscription here needs a matching
    /// removal there.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // The calendar is added at runtime rather than looked up, so GenerateCalendar is set once
        // Awake has run.
        GenerateCalendar = gameObject.AddComponent<GenerateCalendar>();
        Title_Name = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        Title_Name.text = "每日挑战";
        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            ExitUI();
        });
        BG = UnityHelper.Find(transform, "BG");
        MonthChangs = UnityHelper.Find(transform, "MonthChangs");
        StartChallengeBtn = UnityHelper.Find(MonthChangs, "Play_btn").GetComponent<Button>();
        // The button always passes AskAD true, so a click goes through the ad check; only the ad
        // callback re-enters with false.
        StartChallengeBtn.onClick.AddListener(() => {
            onStartChallengeClick(true);
        });
        ReviewBtn = UnityHelper.Find(MonthChangs, "Fupan_btn").GetComponent<Button>();
        ReviewBtn.onClick.AddListener(onReviewClick);
        Month_txt = UnityHelper.Find(MonthChangs, "calendar/Month_txt").GetComponent<Text>();
        Month_Num[0] = UnityHelper.Find(MonthChangs, "calendar/MonthAll/Num1").GetComponent<Image>();
        Month_Num[1] = UnityHelper.Find(MonthChangs, "calendar/MonthAll/Num2").GetComponent<Image>();

        ChangesNum = UnityHelper.Find(MonthChangs, "ChangesNum").GetComponent<Text>();
        BestPlayer = UnityHelper.Find(MonthChangs, "BestPlayer").GetComponent<Text>();
        DefuNum = UnityHelper.Find(MonthChangs, "DefuNum").GetComponent<Text>();

        Best_btn = UnityHelper.Find(MonthChangs, "Best_btn").GetComponent<Button>();
        Best_btn.onClick.AddListener(GoToRePlayBest);

        RewardBtn = UnityHelper.Find(transform, "RewardBtn").GetComponent<Button>();
        RewardBtn.onClick.AddListener(onRewardClick);
        BlackBtn = UnityHelper.Find(transform, "BlackBtn").GetComponent<Button>();
        BlackBtn.onClick.AddListener(onBlackBtn);
        // StarReward is added to the existing child and given the reward button's transform; the
        // panel starts hidden until onRewardClick opens it.
        StarAndRewardPanel = UnityHelper.Find(transform, "StarAndRewardPanel").gameObject.AddComponent<StarReward>();
        StarAndRewardPanel.RewardBtn = RewardBtn.transform;
        StarAndRewardPanel.gameObject.SetActive(false);


        ContinusAsk = UnityHelper.Find(transform, "ContinusAsk");
        Ask = UnityHelper.Find(transform, "ContinusAsk/Ask").GetComponent<Text>();
        ContinueBtn = UnityHelper.Find(transform, "ContinusAsk/all/continue").GetComponent<Button>();
        ContinueBtn.onClick.AddListener(onContinue);
        SureBtn = UnityHelper.Find(transform, "ContinusAsk/all/sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onNewGame);
        ExitBtn = UnityHelper.Find(transform, "ContinusAsk/all/exit").GetComponent<Button>();
        // Exit on the prompt reuses the backdrop handler, so it only closes the overlays and
        // leaves the saved daily record as it is.
        ExitBtn.onClick.AddListener(onBlackBtn);
        // Each UPDATE_DAILYPLAYBTN broadcast carrying a DateDayButton lands in onDateDayButton.
        EventCenter.AddListener<DateDayButton>(eEventType.UPDATE_DAILYPLAYBTN, onDateDayButton);
        // ON_UPDATE carries the page being shown and the page it came from; OnUpdate filters on
        // both.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);

    }
    /// <summary>
    /// Acts only when this panel is the target page and it was reached from Main_Panel,
    /// Answer_Panel or GameResults_Panel; from any other page it does nothing.
    /// </summary>
    private void OnUpdate(string pageName, string comePageName) {
        if (pageName == this.GetType().ToString()) {
            if (comePageName == "Main_Panel" || comePageName == "Answer_Panel" || comePageName == "GameResults_Panel") {
                //新版引导
                if (Global_Data.Instance.FinishGuide == 1) {
                    if (Global_Data.Instance.FinishGuide != 3) {
                        if (!Global_Data.Instance.GuideType.Exists(a => a == 3)) {
                            TalkingdataManager.Instance.Event("新手引导_新手_每日挑战");
                            Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();

                            dic.Add("type", 3);
                            // The local GuideType list is updated only when the server answers
                            // success; after a failed save the step stays unrecorded, so a later
                            // visit sends it again.
                            UserService.saveGuideSchedule(this, dic, (object obj) => {
                                if ("success" == CommonUtil.getStatus(obj)) {
                                    JsonData DailyChallenge_data = (JsonData)obj;
                                    Debuger.Log("---------------" + DailyChallenge_data.ToJson());
                                    if (!Global_Data.Instance.GuideType.Exists(a => a == 3)) {
                                        Global_Data.Instance.GuideType.Add(3);
                                    }
                                    Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                                }
                            });
                        }
                    }
                } else if (Global_Data.Instance.FinishGuide == 2) {
                    if (Global_Data.Instance.FinishGuide != 3) {
                        if (!Global_Data.Instance.GuideType.Exists(a => a == 2)) {
                            TalkingdataManager.Instance.Event("新手引导_老手_每日挑战");
                            Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();

                            dic.Add("type", 2);
                            UserService.saveGuideSchedule(this, dic, (object obj) => {
                                if ("success" == CommonUtil.getStatus(obj)) {
                                    JsonData DailyChallenge_data = (JsonData)obj;
                                    Debuger.Log("---------------" + DailyChallenge_data.ToJson());
                                    if (!Global_Data.Instance.GuideType.Exists(a => a == 2)) {
                                        Global_Data.Instance.GuideType.Add(2);
                                    }

                                    Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                                }
                            });
                        }
                    }
                }

                // The refresh runs right after the guide request is sent, without waiting for its
                // callback, so the calendar does not depend on the guide result.
                GenerateCalendar.OnUpdate();
                // Shown unconditionally here, but Update recomputes this button's visibility every
                // frame from the selected month.
                RewardBtn.gameObject.SetActive(true);
                StarAndRewardPanel.ReceiveStatus();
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
        // The reward button is visible only while the calendar shows the current year and month;
        // browsing to any other month hides it on the next frame.
        if (GenerateCalendar.SelectYear == DateTime.Now.Year)
        {
            if (GenerateCalendar.SelectMonth == DateTime.Now.Month)
            {
                RewardBtn.gameObject.SetActive(true);
            }
            else
            {
                RewardBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            RewardBtn.gameObject.SetActive(false);
        }

        // On Android, the back key closes the overlays first when the backdrop is up, otherwise it
        // leaves the panel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (BlackBtn.gameObject.activeSelf)
                {
                    onBlackBtn();
                }
                else
                {
                    ExitUI();
                }
            }
        }
    }

    /// <summary>
    /// Fills the detail panel for a tapped day. Player counts, best time and best player come from
    /// static members of DateDayButton, while level, month and day come from the passed button.
    /// </summary>
    void onDateDayButton(DateDayButton ddb)
    {
        NowTouchDay = ddb;
        GenerateCalendar.SelectDay = ddb.Day;
        GenerateCalendar.SelectDayBtn = ddb;
        BlackBtn.gameObject.SetActive(true);
        MonthChangs.gameObject.SetActive(true);

        ChangesNum.text = "挑战人数：" + DateDayButton.finishUserNum + "/" + DateDayButton.openUserNum;
        // leastTime is a whole number of seconds as a string; "125" gives min 2 and sec 5, shown
        // as 02:05 after left-padding. int.Parse throws if the string is not an integer.
        int min = int.Parse(DateDayButton.leastTime) / 60;
        int sec = (int.Parse(DateDayButton.leastTime)) % 60;
        string st = min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
        BestPlayer.text = "最佳：" + DateDayButton.bestPlayer + "（" + st + "）";
        // Both lookups are 1-based: level 1 reads DifficultyName[0] and month 1 reads the first
        // month name.
        DefuNum.text = "难度：" + Global_Data.Instance.DifficultyName[ddb.level - 1];
        Month_txt.text = MuthAcronym[ddb.Month - 1];

        // Day 17 gives tens digit 1 in Num1 and units 7 in Num2; day 5 gives tens 0, so Num1 is
        // hidden and only Num2 shows 5.
        if (ddb.Day / 10 > 0)
        {
            Month_Num[0].gameObject.SetActive(true);
            Month_Num[0].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "num_dailychallenges_" + (ddb.Day / 10));
        }
        else
        {
            Month_Num[0].gameObject.SetActive(false);
        }
        Month_Num[1].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "num_dailychallenges_" + (ddb.Day % 10));
    }

    /// <summary>
    /// Single exit used by the title return button and the Android back key.
    /// </summary>
    private void ExitUI()
    {
        CloseUI();
    }


    /// <summary>
    /// 核实当前是否有未完成的挑战
    /// </summary>
    private void onStartChallengeClick(bool AskAD = true)
    {
        // AskAD true lets the ad popup run first, and the ad callback re-enters with false to skip
        // it. All work depends on the local database opening; if OpenSQLite returns false, the
        // click does nothing.
        if (Soduko.Sql.DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            // A null reader is handled as a missing table, which the else branch creates.
            System.Data.IDataReader temporary_readerIDR = Soduko.Sql.DBManager.Instance.ReadFullTable("AnswerTemporaryData");
            if (temporary_readerIDR != null)
            {
                bool isContinue = false;
                while (temporary_readerIDR.Read())
                {
                    // typeId 3 marks the daily-challenge slot, matching record_Answer[3]; the loop
                    // breaks after the first such row, so only that one is used.
                    if (temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("typeId")) == 3)
                    {
                        // Every saved column is copied back into the shared record and global
                        // counters, which is what onContinue relies on to resume the game.
                        Global_Data.Instance.record_Answer[3].libraryId = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("libraryId"));
                        Global_Data.Instance.record_Answer[3].buttonIndex = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("buttonIndex")).ToString();
                        Global_Data.Instance.record_Answer[3].AnswerNum = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("AnswerNum")).ToString();
                        Global_Data.Instance.record_Answer[3].level = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("level"));
                        Global_Data.Instance.record_Answer[3].sudokuAnswer = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("sudokuAnswer"));
                        Global_Data.Instance.record_Answer[3].sudokuInfo = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("sudokuInfo"));
                        Global_Data.Instance.record_Answer[3].data = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("data"));
                        Global_Data.Instance.record_Answer[3].final_data = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("finaldata"));
                        Global_Data.Instance.record_Answer[3].association_data = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("associationdata"));
                        Global_Data.Instance.record_Answer[3].name = temporary_readerIDR.GetString(temporary_readerIDR.GetOrdinal("name"));

                        Global_Data.Instance.GameTimeIndex = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("gametime"));
                        Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                        Global_Data.Instance.errorIndex = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("errorindex"));
                        Global_Data.Instance.tipsIndex = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("tipsindex"));
                        Global_Data.Instance.haveTipsIndex = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("havetipsindex"));
                        Global_Data.Instance.resurgenceIndex = temporary_readerIDR.GetInt32(temporary_readerIDR.GetOrdinal("resurgenceIndex"));
                        Debuger.Log("有未完成关卡");

                        // Built the same way as the date in initDailyAnswer, with no zero padding,
                        // so the saved name minus its daily prefix matches only when the saved
                        // game is for the selected day.
                        string currdate = GenerateCalendar.SelectYear.ToString() + "-" + GenerateCalendar.SelectMonth.ToString() + "-" + GenerateCalendar.SelectDay.ToString();
                        if (Global_Data.Instance.record_Answer[3].name.Replace("每日挑战", "") == currdate)
                        {
                            // Ad gate, repeated in all three start paths. It applies only to
                            // non-VIP players with AskAD true and SkinType 0, and shows
                            // ADClear_PopUp when no ADClear date is stored or that date is on an
                            // earlier calendar day. It then returns, and the DESTROY_Banner
                            // callback re-runs this method with AskAD false.
                            if (!Global_Data.Instance.getUserisVIP() & AskAD && (Global_Data.Instance.SkinType == 0))
                            {
                                string ADStr = PlayerPrefs.GetString("ADClear");
                                if (string.IsNullOrEmpty(ADStr))
                                {
                                    Debug.Log("新弹");
                                    UIManager.instance.ShowUI("ADClear_PopUp");
                                    EventCenter.Broadcast<Action<int>>(eEventType.DESTROY_Banner, (i) => {
                                        onStartChallengeClick(false);
                                    });
                                    return;
                                }
                                else
                                {
                                    // Only the Date parts are compared, so a stored time late
                                    // yesterday still counts as one day ago; Convert.ToDateTime
                                    // throws if the stored string does not parse as a date.
                                    DateTime LastADTime = Convert.ToDateTime(ADStr);
                                    TimeSpan TS = DateTime.Now.Date - LastADTime.Date;
                                    if (TS.Days > 0)
                                    {
                                        Debug.Log("第二天要弹了");
                                        UIManager.instance.ShowUI("ADClear_PopUp");
                                        EventCenter.Broadcast<Action<int>>(eEventType.DESTROY_Banner, (i) => {
                                            onStartChallengeClick(false);
                                        });
                                        return;
                                    }
                                }
                            }
                            // Same-day save: resume straight away without asking.
                            onContinue();
                        }
                        else
                        {
                            // Different-day save: the prompt hides its continue button, leaving
                            // only starting the selected day (onNewGame, which overwrites the
                            // daily record) or exiting.
                            BlackBtn.gameObject.SetActive(true);
                            MonthChangs.gameObject.SetActive(false);
                            ContinusAsk.gameObject.SetActive(true);
                            Ask.text = Global_Data.Instance.record_Answer[3].name + "的挑战进度将会丢失\n确定开始当前挑战？";
                            ContinueBtn.gameObject.SetActive(false);
                        }
                        isContinue = true;
                        break;
                    }
                }
                // No daily row in the table: pass the ad gate, close the overlays and fetch the
                // selected day's puzzle.
                if (!isContinue)
                {
                    if (!Global_Data.Instance.getUserisVIP() & AskAD && (Global_Data.Instance.SkinType == 0))
                    {
                        string ADStr = PlayerPrefs.GetString("ADClear");
                        if (string.IsNullOrEmpty(ADStr))
                        {
                            Debug.Log("新弹");
                            UIManager.instance.ShowUI("ADClear_PopUp");
                            EventCenter.Broadcast<Action<int>>(eEventType.DESTROY_Banner, (i) => {
                                onStartChallengeClick(false);
                            });
                            return;
                        }
                        else
                        {
                            DateTime LastADTime = Convert.ToDateTime(ADStr);
                            TimeSpan TS = DateTime.Now.Date - LastADTime.Date;
                            if (TS.Days > 0)
                            {
                                Debug.Log("第二天要弹了");
                                UIManager.instance.ShowUI("ADClear_PopUp");
                                EventCenter.Broadcast<Action<int>>(eEventType.DESTROY_Banner, (i) => {
                                    onStartChallengeClick(false);
                                });
                                return;
                            }
                        }
                    }

                    BlackBtn.gameObject.SetActive(false);
                    MonthChangs.gameObject.SetActive(false);

                    initDailyAnswer();
                }
            }
            else
            {
                // Table missing: same ad gate, then the table is created before fetching, so the
                // next start finds a readable table.
                if (!Global_Data.Instance.getUserisVIP() & AskAD && (Global_Data.Instance.SkinType == 0))
                {
                    string ADStr = PlayerPrefs.GetString("ADClear");
                    if (string.IsNullOrEmpty(ADStr))
                    {
                        Debug.Log("新弹");
                        UIManager.instance.ShowUI("ADClear_PopUp");
                        EventCenter.Broadcast<Action<int>>(eEventType.DESTROY_Banner, (i) => {
                            onStartChallengeClick(false);
                        });
                        return;
                    }
                    else
                    {
                        DateTime LastADTime = Convert.ToDateTime(ADStr);
                        TimeSpan TS = DateTime.Now.Date - LastADTime.Date;
                        if (TS.Days > 0)
                        {
                            Debug.Log("第二天要弹了");
                            UIManager.instance.ShowUI("ADClear_PopUp");
                            EventCenter.Broadcast<Action<int>>(eEventType.DESTROY_Banner, (i) => {
                                onStartChallengeClick(false);
                            });
                            return;
                        }
                    }
                }

                Debuger.Log("创建题目缓存表");
                // Column names and types are paired by index, sixteen each, and match the columns
                // read back above; level, for example, is INTEGER and is read with GetInt32.
                Soduko.Sql.DBManager.Instance.CreateTable("AnswerTemporaryData",
                   new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata", "associationdata", "name", "gametime", "errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" },
                   new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTEGER" });

                initDailyAnswer();
            }
            // Closes the connection opened at the top of the method.
            Soduko.Sql.DBManager.Instance.CloseConnection();
        }
    }

    /// <summary>
    /// Opens Answer_Panel and broadcasts GAME_INFO with the restored record's name and true;
    /// initDailyAnswer sends false for a freshly fetched game.
    /// </summary>
    private void onContinue()
    {
        OpenUI("Answer_Panel");
        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.DAILY_CHALLENGE, Global_Data.Instance.record_Answer[3].name, true);
        onBlackBtn();
    }
    /// <summary>
    /// Start-new choice on the prompt: fetches the selected day's puzzle, replacing the daily
    /// record, then closes the overlays.
    /// </summary>
    private void onNewGame()
    {
        initDailyAnswer();
        onBlackBtn();
    }

    /// <summary>
    /// Fetches the selected day's puzzle, stores it in record_Answer[3], logs the start on the
    /// server and then opens Answer_Panel. Any failure shows a tip and leaves the panel as it is.
    /// </summary>
    private void initDailyAnswer()
    {
        //一天只有当天的挑战才看广告
        if (ADManager.Instance.fullIndex_DailyChallenge == 0)
        {
            if (GenerateCalendar.SelectDay == DateTime.Now.Day)
            {
                if (GenerateCalendar.SelectMonth == DateTime.Now.Month)
                {
                    if (GenerateCalendar.SelectYear == DateTime.Now.Year)
                    {
                        Debuger.Log("做的是今天的题目");
                        ADManager.Instance.fullIndex_DailyChallenge = 1;
                    }
                }
            }
        }


        //连接服务器拿数据

        Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
        // Unpadded date that serves as both the request key and, with the daily prefix, the game
        // name that onStartChallengeClick later compares against.
        string date = GenerateCalendar.SelectYear.ToString() + "-" + GenerateCalendar.SelectMonth.ToString() + "-" + GenerateCalendar.SelectDay.ToString();
        dic.Add("date", date);
        AnswerService.getDailyGame(this, dic, (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData data = (JsonData)obj;
                // A success response without gameInfo means the server has no puzzle for that day.
                if (!CommonUtil.hasKey(data, "gameInfo"))
                {
                    UIManager.instance.ShowTips("该天没有挑战数据", 0f, 0f, 0f);
                    return;
                }
                Global_Data.Instance.record_Answer[3].libraryId = data["gameInfo"]["libraryId"].ToString();
                Global_Data.Instance.record_Answer[3].sudokuAnswer = data["gameInfo"]["sudokuAnswer"].ToString();
                Global_Data.Instance.record_Answer[3].sudokuInfo = data["gameInfo"]["sudokuInfo"].ToString();

                // buttonIndex stores the selected month, not the day.
                Global_Data.Instance.record_Answer[3].buttonIndex = GenerateCalendar.SelectMonth.ToString();

                // level is optional; when absent, record_Answer[3].level keeps its previous value.
                if (CommonUtil.hasKey(data["gameInfo"], "level"))
                {
                    Global_Data.Instance.record_Answer[3].level = int.Parse(data["gameInfo"]["level"].ToString());
                }
                Dictionary<string, System.Object> dic1 = new Dictionary<string, System.Object>();
                dic1.Add("date", date);
                // The start is logged with status 2 first; Answer_Panel opens only after this save
                // succeeds.
                dic1.Add("status", 2);
                AnswerService.saveDailyOrUpdateGameLog(this, dic1, (object open) =>
                {
                    if ("success" == CommonUtil.getStatus(open))
                    {
                        UIManager.instance.ShowUI("Answer_Panel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.DAILY_CHALLENGE, "每日挑战" + date, false);
                    }
                    else
                    {
                        UIManager.instance.ShowTips("发送开启失败", 0f, 0f, 0f);
                        return;
                    }
                });


            }
            else
            {
                UIManager.instance.ShowTips("获取失败", 0f, 0f, 0f);
                return;
            }
        });
    }

    /// <summary>
    /// The reward panel opens together with the backdrop, so the backdrop or the back key can close
    /// it.
    /// </summary>
    void onRewardClick()
    {
        BlackBtn.gameObject.SetActive(true);
        StarAndRewardPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes every overlay at once; the backdrop, the prompt's exit button, the Android back key,
    /// onContinue and onNewGame all use it.
    /// </summary>
    void onBlackBtn()
    {
        StarAndRewardPanel.gameObject.SetActive(false);
        BlackBtn.gameObject.SetActive(false);
        ContinusAsk.gameObject.SetActive(false);
        MonthChangs.gameObject.SetActive(false);
    }

    /// <summary>
    /// 查看复盘
    /// </summary>
    void onReviewClick()
    {
        // Nothing happens until a day has been picked. Replay is allowed when the picked day is
        // finished (FinishImg showing), when it is not today, or when canLogic is set; only
        // today's unfinished challenge gets the refusal tip.
        if (NowTouchDay != null)
        {
            //判断是否可以查看，只有完成后才可以查看
            if (NowTouchDay.FinishImg.gameObject.activeSelf || (NowTouchDay.Day + "-" + NowTouchDay.Month + "-" + NowTouchDay.Year != DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year) || Global_Data.Instance.canLogic)
            {
                BlackBtn.gameObject.SetActive(false);
                ContinueBtn.gameObject.SetActive(false);
                MonthChangs.gameObject.SetActive(false);
                GoToRePlay();
            }
            else
            {
                UIManager.instance.ShowTips("未完成当天挑战，无法观看当天最佳复盘", 0f, 0f, 0f);
            }
        }
    }
    /// <summary>
    /// Removes the two listeners added in Awake so the event center no longer calls this destroyed
    /// panel.
    /// </summary>
    public void OnDestroy()
    {
        EventCenter.RemoveListener<DateDayButton>(eEventType.UPDATE_DAILYPLAYBTN, onDateDayButton);
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }

    /// <summary>
    /// 获取最佳复盘
    /// </summary>
    void GoToRePlayBest()
    {
        // Best-replay button: loads the puzzle by NowTouchDay.libraryId, then the replay by
        // NowTouchDay.logId, and sends both results to AnalyseUI together through
        // SEND_ANALYSE_DATA.
        Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
        dic.Add("isRandom", 0);
        dic.Add("libraryId", NowTouchDay.libraryId);
        AnswerService.getGame(this, dic, (object library_obj) =>
        {
            if ("success" == CommonUtil.getStatus(library_obj))
            {
                JsonData library_data = (JsonData)library_obj;
                //获取复盘数据
                Debuger.Log("查看" + NowTouchDay.logId);
                // An empty logId means there is no replay to fetch, so nothing opens.
                if (!string.IsNullOrEmpty(NowTouchDay.logId))
                {
                    Dictionary<string, System.Object> dic1 = new Dictionary<string, System.Object>();
                    dic1.Add("logId", NowTouchDay.logId);
                    AnswerService.getGameReplayByLogId(this, dic1, (object analyse_obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(analyse_obj))
                        {
                            JsonData analyse_data = (JsonData)analyse_obj;
                            // A replay object without replayInfo counts as having no replay data
                            // and shows a tip instead of opening AnalyseUI.
                            if (CommonUtil.hasKey(analyse_data["replay"], "replayInfo"))
                            {
                                Debuger.Log("复盘数据" + analyse_data["replay"]["replayInfo"].ToJson());
                                UIManager.instance.ShowUI("AnalyseUI");
                                EventCenter.Broadcast(eEventType.SEND_ANALYSE_DATA, library_data, analyse_data);
                            }
                            else
                            {
                                UIManager.instance.ShowTips("没有复盘数据", 0f, 0f, 0f);
                                return;
                            }
                        }
                        else
                        {
                            UIManager.instance.ShowTips("获取失败", 0f, 0f, 0f);
                            return;
                        }

                    });
                }
            }
            else
            {
                UIManager.instance.ShowTips("获取失败", 0f, 0f, 0f);
            }
            return;
        });
    }

    /// <summary>
    /// 连接服务器获取最佳复盘
    /// </summary>
    void GoToRePlay()
    {
        // Same two-step load as GoToRePlayBest, but the replay is looked up by libraryId plus
        // NowTouchDay.fastestUserId instead of a log id.
        Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>();
        dic.Add("isRandom", 0);
        dic.Add("libraryId", NowTouchDay.libraryId);
        AnswerService.getGame(this, dic, (object library_obj) =>
        {
            if ("success" == CommonUtil.getStatus(library_obj))
            {
                JsonData library_data = (JsonData)library_obj;
                Dictionary<string, System.Object> dic1 = new Dictionary<string, System.Object>();
                dic1.Add("libraryId", NowTouchDay.libraryId);
                dic1.Add("tagUserId", NowTouchDay.fastestUserId);
                AnswerService.getGameReplayByLibraryId(this, dic1, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData analyse_data = (JsonData)obj;
                        Debuger.Log(analyse_data.ToJson());
                        if (CommonUtil.hasKey(analyse_data["replay"], "replayInfo"))
                        {
                            // exUIName names this panel, so AnalyseUI can return here.
                            UIManager.instance.ShowUI("AnalyseUI", exUIName: "DailyChallenge_Panel");
                            EventCenter.Broadcast(eEventType.SEND_ANALYSE_DATA, library_data, analyse_data);
                        }
                        else
                        {
                            UIManager.instance.ShowTips("没有复盘数据", 0f, 0f, 0f);
                            return;
                        }
                    }
                });
            }
            else
            {
                UIManager.instance.ShowTips("获取失败", 0f, 0f, 0f);
                return;
            }
        });
    }
}
