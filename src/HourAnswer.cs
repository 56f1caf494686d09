/*
 * Drives one entry in the hourly challenge list: Awake binds the entry's text, image and button
 * children, and two click handlers decide what happens next. Tapping the entry either broadcasts
 * it as an old puzzle or calls GoToPlay. GoToPlay first looks in the local SQLite table
 * AnswerTemporaryData for saved progress under libraryId and, if none is restored, asks
 * AnswerService for the puzzle. Both paths fill the shared Global_Data.Instance.record_Answer[6]
 * slot, open the board panel chosen by gameType and broadcast GAME_INFO, whose last argument is
 * true for resumed progress and false for a fresh puzzle. The data fields are read here but not
 * set, so they must hold the entry's values before any tap.
 */
using Soduko;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class HourAnswer : MonoBehaviour
{
    /// <summary>
    /// Label of the puzzle; a fresh download stores it as record_Answer[6].name, which GAME_INFO
    /// then carries.
    /// </summary>
    public string order;
    /// <summary>
    /// Time of the puzzle's slot; the tap handler compares it with now, and a fresh download copies
    /// it into HourPlayingAnswerDay.
    /// </summary>
    public DateTime orderTime;
    /// <summary>
    /// Key for both the local saved-progress lookup and the two server requests.
    /// </summary>
    public string libraryId;
    public string level;
    public string allStatisticsChallengeId;
    /// <summary>
    /// Chooses the board panel: 9 opens FourPanel, 27 SixPanel, 1 Answer_Panel, 23 DiagonalPanel,
    /// 24 ParityPanel, 25 KillerPanel and 26 GreaterthanPanel, while any other value opens none; it
    /// is also part of the analytics event name.
    /// </summary>
    public int gameType;
    public int finishUserNum;
    public int openUserNum;
    public int allTime;
    public Text texOrder;
    public Text texDay;
    public Text texTime;
    public Text textTese;
    public Text tiaozhanNum;
    public Text averageNum;
    /// <summary>
    /// Three slots, one per child gray_kuang/best/1 to 3, each with a time and a name Text.
    /// </summary>
    public Text[] besttime = new Text[3];
    public Text[] bestname = new Text[3];
    /// <summary>
    /// Two slots from gray_kuang/mine/1 and 2; mychengji holds each time child, mytime each name
    /// child and mypaiming each paiming child.
    /// </summary>
    public Text[] mychengji = new Text[2];
    public Text[] mytime = new Text[2];
    public Text[] mypaiming = new Text[2];
    /// <summary>
    /// While this object is active, the tap handler treats the puzzle as old even inside its hour.
    /// </summary>
    public GameObject finish;
    public Image new_or_out;
    public Image up_dowm;
    public Button HeightHandRePay;
    public Text DayLine;
    public Button SelfBtn;

    /// <summary>
    /// Resolves every child by path under this transform and wires both buttons, so these path
    /// strings must match the prefab hierarchy.
    /// </summary>
    void Awake()
    {
        texOrder = UnityHelper.Find(transform, "TiTitle/order").GetComponent<Text>();
        texDay = UnityHelper.Find(transform, "TiTitle/day").GetComponent<Text>();
        texTime = UnityHelper.Find(transform, "TiTitle/time").GetComponent<Text>();
        textTese = UnityHelper.Find(transform, "TiTitle/tese").GetComponent<Text>();
        tiaozhanNum = UnityHelper.Find(transform, "tiaozhanNum").GetComponent<Text>();
        averageNum = UnityHelper.Find(transform, "averageNum").GetComponent<Text>();
        for (int i = 0; i < 3; i++)
        {
            // (i + 1) turns index 0 into child "1", so i = 2 reads gray_kuang/best/3/time.
            besttime[i] = UnityHelper.Find(transform, "gray_kuang/best/" + (i + 1) + "/time").GetComponent<Text>();
            bestname[i] = UnityHelper.Find(transform, "gray_kuang/best/" + (i + 1) + "/name").GetComponent<Text>();
        }
        for (int i = 0; i < 2; i++)
        {

            mychengji[i] = UnityHelper.Find(transform, "gray_kuang/mine/" + (i + 1) + "/time").GetComponent<Text>();
            mytime[i] = UnityHelper.Find(transform, "gray_kuang/mine/" + (i + 1) + "/name").GetComponent<Text>();
            mypaiming[i] = UnityHelper.Find(transform, "gray_kuang/mine/" + (i + 1) + "/paiming").GetComponent<Text>();

        }


        this.finish = UnityHelper.Find(transform, "finish").gameObject;
        this.new_or_out = UnityHelper.Find(transform, "new_or_guoqi").GetComponent<Image>();
        // Only the second mine row has an up_down arrow image.
        this.up_dowm= UnityHelper.Find(transform, "gray_kuang/mine/2/up_down").GetComponent<Image>();

        HeightHandRePay = UnityHelper.Find(transform, "HeightHandRePay").GetComponent<Button>();
        // Opens the replay panel first, then broadcasts this entry so listeners get its fields.
        HeightHandRePay.onClick.AddListener(() => {

            UIManager.instance.ShowUI("HourRePlay_Panel");
            EventCenter.Broadcast<HourAnswer>(eEventType.HOURANSWER_LOOKBUTTON, this);

        });

        // The Button on this same GameObject acts as the play tap for the whole entry.
        SelfBtn = transform.GetComponent<Button>();
        SelfBtn.onClick.AddListener(() =>
        {

            // ts1 counts whole calendar days between the slot's date and today; ts2 is the exact
            // elapsed time.
            TimeSpan ts1 = DateTime.Now.Date - orderTime.Date;
            TimeSpan ts2 = DateTime.Now - orderTime;
            // Old means another calendar day, the same day with at least one hour gone, or already
            // finished. Example: slot 10:00 and now 10:45 give Days 0 and Hours 0, so play goes
            // on; at 11:05 Hours is 1 and the entry is old.
            if (ts1.Days != 0||( ts1.Days == 0 && ts2.Hours > 0)|| finish.activeSelf)
            {
                EventCenter.Broadcast(eEventType.HOURANSWER_DO_OLD, this);
                return;
            }
            // Logged only for playable taps; gameType 9 with level "2" gives the event
            // HourAnswer_9_2.
            TalkingdataManager.Instance.Event("HourAnswer_" + gameType + "_" + level);
            GoToPlay();
        });
    }

    /// <summary>
    /// Tries local saved progress first and falls back to the server; either way record_Answer[6]
    /// is written before a board panel is shown.
    /// </summary>
    public void GoToPlay()
    {
        Debuger.Log("题目ID" + libraryId);
        // isNew becomes true only when a saved row is restored; it stays false if the database
        // cannot be opened or holds no matching row, which sends control to the server request.
        bool isNew = false;
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))//打开数据库连接
        {
            // Rows are read in order and only the first one whose typeId is 6 is used; rows with
            // other typeIds are skipped.
            IDataReader re_Data = DBManager.Instance.ReadWhereTable("AnswerTemporaryData", libraryId);//读库 
            if (re_Data != null)
            {
                while (re_Data.Read())
                {
                    Debuger.Log("========");

                    if (re_Data.GetInt32(re_Data.GetOrdinal("typeId")) == 6)
                    {
                        // Copies the saved board strings and fields into record_Answer[6], the
                        // same slot the fresh-download path fills.
                        Global_Data.Instance.record_Answer[6].libraryId = re_Data.GetString(re_Data.GetOrdinal("libraryId"));
                        Global_Data.Instance.record_Answer[6].buttonIndex = re_Data.GetInt32(re_Data.GetOrdinal("buttonIndex")).ToString();
                        Global_Data.Instance.record_Answer[6].AnswerNum = re_Data.GetInt32(re_Data.GetOrdinal("AnswerNum")).ToString();
                        Global_Data.Instance.record_Answer[6].level = re_Data.GetInt32(re_Data.GetOrdinal("level"));
                        Global_Data.Instance.record_Answer[6].sudokuAnswer = re_Data.GetString(re_Data.GetOrdinal("sudokuAnswer"));
                        Global_Data.Instance.record_Answer[6].sudokuInfo = re_Data.GetString(re_Data.GetOrdinal("sudokuInfo"));
                        Global_Data.Instance.record_Answer[6].data = re_Data.GetString(re_Data.GetOrdinal("data"));
                        Global_Data.Instance.record_Answer[6].final_data = re_Data.GetString(re_Data.GetOrdinal("finaldata"));
                        Global_Data.Instance.record_Answer[6].association_data = re_Data.GetString(re_Data.GetOrdinal("associationdata"));
                        Global_Data.Instance.record_Answer[6].name = re_Data.GetString(re_Data.GetOrdinal("name"));

                        // Restores the timer, and ex_GameTimeIndex starts equal to it.
                        Global_Data.Instance.GameTimeIndex = re_Data.GetInt32(re_Data.GetOrdinal("gametime"));
                        Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                        // Restores the error, tip, had-tips and resurgence counters, so the
                        // resumed game continues from the saved counts.
                        Global_Data.Instance.errorIndex = re_Data.GetInt32(re_Data.GetOrdinal("errorindex")); ;
                        Global_Data.Instance.tipsIndex = re_Data.GetInt32(re_Data.GetOrdinal("tipsindex")); ;
                        Global_Data.Instance.haveTipsIndex = re_Data.GetInt32(re_Data.GetOrdinal("havetipsindex")); ;
                        Global_Data.Instance.resurgenceIndex = re_Data.GetInt32(re_Data.GetOrdinal("resurgenceIndex")); ;

                        // true as the last GAME_INFO argument marks resumed progress; this path
                        // leaves HourPlayingAnswerDay as it was.
                        if (gameType == 9)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }
                        else if (gameType == 27)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }
                        else if (gameType == 1)
                        {
                            UIManager.instance.ShowUI("Answer_Panel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }
                        else if (gameType == 23)
                        {
                            UIManager.instance.ShowUI("DiagonalPanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }
                        else if (gameType == 24)
                        {
                            UIManager.instance.ShowUI("ParityPanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }
                        else if (gameType == 25)
                        {
                            UIManager.instance.ShowUI("KillerPanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }
                        else if (gameType == 26)
                        {
                            UIManager.instance.ShowUI("GreaterthanPanel");
                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, true);
                        }

                        // Set even when gameType matches no panel, so no download follows in that
                        // case either.
                        isNew = true;
                        Debuger.Log("此题已经做过了");
                        break;
                    }
                }
            }
            // Closed only when it was opened, after the read loop ends or breaks.
            DBManager.Instance.CloseConnection(); //关闭数据库连接
        }
        if (!isNew)//新题
        {
            // The request carries isRandom 0 and this entry's libraryId.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("isRandom", 0);
            data.Add("libraryId", libraryId);
            AnswerService.getGame(this, data, delegate (object obj)
            {
                // Any non-success status shows a tip and logs libraryId instead of opening a
                // board.
                if ("success" == CommonUtil.getStatus(obj))
                {
                    LitJson.JsonData jd = (LitJson.JsonData)obj;
                    if (jd == null)
                    {
                        return;
                    }
                    Debuger.Log(jd.ToJson());
                    Global_Data.Instance.record_Answer[6].libraryId = jd["gameInfo"]["libraryId"].ToString();
                    string sudokuData = jd["gameInfo"]["sudokuAnswer"].ToString();
                    string sudokuInfo = jd["gameInfo"]["sudokuInfo"].ToString();
                    Global_Data.Instance.record_Answer[6].sudokuAnswer = sudokuData;
                    Global_Data.Instance.record_Answer[6].sudokuInfo = sudokuInfo;
                    // int.Parse throws if the server's level is not integer text.
                    Global_Data.Instance.record_Answer[6].level = int.Parse(jd["gameInfo"]["level"].ToString());
                    // Clears saved progress so the board starts empty; buttonIndex ends as the
                    // gameType text after its second assignment.
                    Global_Data.Instance.record_Answer[6].data = "";
                    Global_Data.Instance.record_Answer[6].buttonIndex = "";
                    Global_Data.Instance.record_Answer[6].name = order;
                    Global_Data.Instance.record_Answer[6].buttonIndex = gameType.ToString();
                    Global_Data.Instance.HourPlayingAnswerDay = orderTime;
                    Debuger.Log(gameType);
                    // false as the last GAME_INFO argument marks a fresh puzzle.
                    if (gameType == 9)
                    {
                        UIManager.instance.ShowUI("FourPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }
                    else if (gameType == 27)
                    {
                        UIManager.instance.ShowUI("SixPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }
                    else if (gameType == 1)
                    {
                        UIManager.instance.ShowUI("Answer_Panel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }
                    else if (gameType == 23)
                    {
                        UIManager.instance.ShowUI("DiagonalPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }
                    else if (gameType == 24)
                    {
                        UIManager.instance.ShowUI("ParityPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }
                    else if (gameType == 25)
                    {
                        UIManager.instance.ShowUI("KillerPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }
                    else if (gameType == 26)
                    {
                        UIManager.instance.ShowUI("GreaterthanPanel");
                        EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.HOUR_CHALLENGE, Global_Data.Instance.record_Answer[6].name, false);
                    }

                    // After the board is shown, status 2 is reported for this libraryId to mark it
                    // opened. The outcome is only logged, and the board stays open either way. The
                    // board's page hid this row, so the request runs on the UIManager.
                    Dictionary<string, object> dicOpen = new Dictionary<string, object>();
                    dicOpen.Add("libraryId", libraryId);
                    dicOpen.Add("status", 2);
                    AnswerService.challengeSaveOrUpdateGameLog(UIManager.instance, dicOpen, delegate (object open)
                    {
                        if ("success" == CommonUtil.getStatus(open))
                        {
                            Debuger.Log("打开");
                        }
                    });
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败：" + libraryId);
                }
            });


        }
    }



    /// <summary>
    /// Empty; all setup is done in Awake.
    /// </summary>
    void Start()
    {

    }


    void Update()
    {

    }




}
