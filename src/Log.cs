/*
 * Provides an in-game debug panel that copies Unity log messages into a scrolling list of Text
 * objects. It lets a tester move a server-side virtual date, switch the backend base URL and
 * unbind the login. It also drives the update-prompt dialog for the app version. Settings are kept
 * in a local SQLite database through DBManager, which is opened and closed around each access: the
 * chosen base URL index, the panel on/off flag (canLogic) and the last dismissed version. Awake
 * wires the buttons and restores the base URL. Start restores the panel flag, syncs the virtual
 * date and requests version info, and its callback tq decides whether the update dialog appears.
 */
using LitJson;
using Soduko.Const;
using Soduko.Controller;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class Log : MonoBehaviour
{
    public Font font;
    private Transform ALL;
    private ScrollRect LogView;
    private Dropdown IP;
    private Button showButton;
    private Text showButtonText;

    private Image MustUpdateBG;
    private ScrollRect texView;
    private Text MustUpdateTitle;
    private Text MustUpdateInfo;
    private Button MustUpdateBtn;
    private Button MustNoUpdateBtn;
    private Toggle NoAsk;
    private Text best_v;

    private Button SureBtn;
    private InputField IPInput;

    private Button ClearBtn;
    private Button AddBtn;
    private Text XNTime;
    private Button GetTimeBtn;
    private Button JieChuBtn;

    /// <summary>
    /// Holds one entry per accepted log message in arrival order, so index 0 is the oldest; its
    /// Count is what TrimExcessLogs compares against maxLogs.
    /// </summary>
    private readonly List<Log_Data> logs = new List<Log_Data>();
    /// <summary>
    /// Runs parallel to logs: each accepted message adds one Text here, so index 0 is the oldest
    /// displayed line.
    /// </summary>
    private List<Text> logs_Text = new List<Text>();

    [Header("显示字体大小")]
    public float FontSize = 30;
    [Header("是否保留一定数量的日志")]
    public bool restrictLogCount = true;
    [Header("在删除旧的日志之前保持日志的数量")]
    private int maxLogs = 100;
    /// <summary>
    /// Stores the message and stack trace already wrapped in size rich-text tags; the list of these
    /// is only counted and trimmed, not displayed.
    /// </summary>
    struct Log_Data
    {
        public string message;
        public string stackTrace;
        public LogType type;
    }

    /// <summary>
    /// Every lookup uses a fixed hierarchy path, some under this object and some under its parent,
    /// so renaming a child in the scene breaks the matching Find call.
    /// </summary>
    private void Awake()
    {


        ClearBtn = transform.Find("ALL/ClearBtn").GetComponent<Button>();
        // Resets the virtual date to the device's current date and time and pushes it to the
        // server; the response is ignored.
        ClearBtn.onClick.AddListener(() =>
        {
            XNTime.text = "虚拟时间：" + System.DateTime.Now.ToString("yyyy-MM-dd");
            Global_Data.Instance.TestTime = System.DateTime.Now;
            var jsonObj = new Dictionary<string, object>();
            jsonObj.Add("date", Global_Data.Instance.TestTime.ToString("yyyy-MM-dd"));
            jsonObj.Add("time", Global_Data.Instance.TestTime.ToString("HH:mm:ss"));
            PlanService.setSystemDate(this, jsonObj, obj =>
            {
            });
        });
        AddBtn = transform.Find("ALL/AddBtn").GetComponent<Button>();
        // Advances the virtual date by one day, sends it to the server, then reads the server date
        // back to confirm the change.
        AddBtn.onClick.AddListener(() =>
        {
            Global_Data.Instance.TestTime = Global_Data.Instance.TestTime.AddDays(1);
            // Keeps the advanced day but replaces the time of day with the device's current clock;
            // for example, a virtual time of 5 May 09:00 clicked at 14:30 becomes 6 May 14:30.
            Global_Data.Instance.TestTime = new DateTime(Global_Data.Instance.TestTime.Year, Global_Data.Instance.TestTime.Month, Global_Data.Instance.TestTime.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);

            Debuger.Log("新建的时间" + Global_Data.Instance.TestTime);
            XNTime.text = "虚拟时间：" + Global_Data.Instance.TestTime.ToString("yyyy-MM-dd");
            var jsonObj = new Dictionary<string, object>();
            jsonObj.Add("date", Global_Data.Instance.TestTime.ToString("yyyy-MM-dd"));
            jsonObj.Add("time", Global_Data.Instance.TestTime.ToString("HH:mm:ss"));
            PlanService.setSystemDate(this, jsonObj, obj =>
            {
                PlanService.getSystemDate(this, null, obj2 =>
                {
                    if ("success" == CommonUtil.getStatus(obj2))
                    {
                        JsonData json = (JsonData)obj2;
                        Debuger.Log(json.ToJson());
                        long light = long.Parse(json["date"].ToString());
                        DateTime lastSystemTime = CommonUtil.convertLongDateTime(light);
                        // If the server still reports a different date, the local virtual date is
                        // reverted to the server's value so both stay in agreement, and an error
                        // is logged.
                        if (lastSystemTime.Date != Global_Data.Instance.TestTime.Date)
                        {
                            Global_Data.Instance.TestTime = lastSystemTime;
                            XNTime.text = "虚拟时间：" + Global_Data.Instance.TestTime.ToString("yyyy-MM-dd");
                            Debuger.LogError("修改服务器时间失败");
                        }
                    }
                });
            });
        });
        GetTimeBtn = transform.Find("ALL/GetTimeBtn").GetComponent<Button>();
        // Replaces the virtual date with the server's date; the server sends it as a long that
        // CommonUtil.convertLongDateTime turns into a DateTime.
        GetTimeBtn.onClick.AddListener(() =>
        {

            PlanService.getSystemDate(this, null, obj =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    long light = long.Parse(json["date"].ToString());
                    Global_Data.Instance.TestTime = CommonUtil.convertLongDateTime(light);
                    XNTime.text = "虚拟时间：" + Global_Data.Instance.TestTime.ToString("yyyy-MM-dd");
                }
            });
        });
        JieChuBtn = transform.Find("ALL/JieChuBtn").GetComponent<Button>();
        // Asks LoginController to unbind the current login type; the outcome is only reported
        // through the log, where a failure may mean it was already unbound.
        JieChuBtn.onClick.AddListener(() =>
        {
            LoginController.Instance.BindingCut(this, Global_Data.Instance.getloginType(), isSucc =>
            {
                if (isSucc)
                {
                    Debuger.LogError("解绑成功");
                }
                else
                {
                    Debuger.LogError("解绑失败，可能已经解绑");
                }
            });

        });
        XNTime = transform.Find("ALL/XNTime").GetComponent<Text>();
        XNTime.text = "虚拟时间：" + System.DateTime.Now.ToString("yyyy-MM-dd");
        ALL = transform.Find("ALL");
        LogView = ALL.Find("LogView").GetComponent<ScrollRect>();
        LogView.content.sizeDelta = new Vector2(0, 0);
        IP = ALL.Find("IP").GetComponent<Dropdown>();
        showButton = transform.Find("showButton").GetComponent<Button>();
        // The show button toggles the ALL container through onClick, which does nothing while
        // canLogic is false.
        showButton.onClick.AddListener(onClick);
        showButtonText = showButton.transform.GetChild(0).GetComponent<Text>();

        MustUpdateBG = transform.parent.Find("MustUpdate").GetComponent<Image>();
        texView = transform.parent.Find("MustUpdate/WriteBG/Scroll View").GetComponent<ScrollRect>();
        MustUpdateTitle = transform.parent.Find("MustUpdate/WriteBG/Title/Text").GetComponent<Text>();
        // Reaches the info Text by child index beneath the scroll view, so the dialog's child
        // order must stay as it is.
        MustUpdateInfo = texView.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();
        MustUpdateBtn = transform.parent.Find("MustUpdate/WriteBG/AB/Exit").GetComponent<Button>();
        MustUpdateBtn.onClick.AddListener(() =>
        {
            Application.OpenURL(Global_Data.Instance.UpdateURL);
        });
        MustNoUpdateBtn = transform.parent.Find("MustUpdate/WriteBG/AB/No").GetComponent<Button>();
        // Closes the update dialog. When "don't ask again" is on and a latest version is known,
        // the dialog first stores that version in Update_Versions so tq stops prompting for it.
        MustNoUpdateBtn.onClick.AddListener(() =>
        {
            if (NoAsk.isOn && tips_v != null && tips_v != "")
            {
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    // Single quotes in the version are doubled before it is inserted as a quoted
                    // SQL literal; the condition Versions IS NOT NULL targets the existing row.
                    DBManager.Instance.UpdateValues("Update_Versions", new string[] { "Versions" }, new string[] { "'" + tips_v.Replace("'", "''") + "'" }, "Versions", " IS NOT ", "NULL");
                    DBManager.Instance.CloseConnection();
                }
                MustUpdateBG.gameObject.SetActive(false);
            }
            else
            {
                MustUpdateBG.gameObject.SetActive(false);
            }
        });
        NoAsk = transform.parent.Find("MustUpdate/WriteBG/Toggle").GetComponent<Toggle>();
        best_v = transform.parent.Find("MustUpdate/WriteBG/v").GetComponent<Text>();

        SureBtn = transform.parent.Find("Log/ALL/SureBtn").GetComponent<Button>();
        SureBtn.onClick.AddListener(() =>
        {
            PlayerPrefs.SetString("ADClear", "");
        });
        IPInput = transform.parent.Find("Log/ALL/InputField").GetComponent<InputField>();
        // Restores the saved base URL index. If the base_url table does not exist, it is created
        // with the dropdown's current value so the next launch finds a row.
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            IDataReader reader1 = DBManager.Instance.ReadFullTable("base_url");
            if (reader1 != null)
            {
                while (reader1.Read())
                {
                    // Only the first row is read; the loop breaks after it. The stored integer
                    // indexes both the dropdown and str_IP.
                    int index = reader1.GetInt32(reader1.GetOrdinal("base_url"));
                    // This runs before the onValueChanged listener is added at the end of Awake,
                    // so restoring the saved index does not trigger the clear-and-quit handler.
                    IP.value = index;
                    Debuger.Log(str_IP[index]);
                    Constant.base_url = str_IP[index];
                    break;
                }
            }
            else
            {
                Constant.base_url = str_IP[IP.value];
                Debuger.Log("创建IP表");
                DBManager.Instance.CreateTable("base_url", new string[] { "base_url" }, new string[] { "INTEGER" });
                DBManager.Instance.InsertValues("base_url", new string[] { IP.value+"" });

            }
        }

        DBManager.Instance.CloseConnection();
        // Registered last, after all setup, so only a user's change of the dropdown reaches
        // OnToggleValueChanged.
        IP.onValueChanged.AddListener(OnToggleValueChanged);
    }
    // Start is called before the first frame update
    void Start()
    {
        // Syncs the virtual date from the server at start; if the status is not success, the label
        // keeps the device date set in Awake.
        PlanService.getSystemDate(this, null, obj =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData json = (JsonData)obj;
                long light = long.Parse(json["date"].ToString());
                Global_Data.Instance.TestTime = CommonUtil.convertLongDateTime(light);
                XNTime.text = "虚拟时间：" + Global_Data.Instance.TestTime.ToString("yyyy-MM-dd");
            }
        });
        // Restores canLogic from the first row of On_Off_Log, where 0 means off and any other
        // value means on. If the table is missing, it is created holding the current flag as 1 or
        // 0.
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            IDataReader reader1 = DBManager.Instance.ReadFullTable("On_Off_Log");
            if (reader1 != null)
            {
                while (reader1.Read())
                {

                    int index = reader1.GetInt32(reader1.GetOrdinal("onoff"));
                    if (index == 0)
                        Global_Data.Instance.canLogic = false;
                    else
                    {
                        Global_Data.Instance.canLogic = true;
                    }
                    break;
                }
            }
            else
            {
                Debuger.Log("创建计时表");
                DBManager.Instance.CreateTable("On_Off_Log", new string[] { "onoff" }, new string[] { "INTEGER" });
                DBManager.Instance.InsertValues("On_Off_Log", new string[] { Global_Data.Instance.canLogic ? "1" : "0" });
            }
        }

        DBManager.Instance.CloseConnection();

        Debuger.Log("aaaaa");

        // When the platform index is 3, calls an initialisation method on the current Android
        // activity through the Java bridge.
        if (AndroidPlatform.Instance.PlatformAD_Index == 3)
        {
            Debuger.Log("调用启动oppo");
            var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("initOPPO");
        }
        Dictionary<string, object> di = new Dictionary<string, object>();
        di.Add("type", "AndroidVersion");
        // Requests version info of type AndroidVersion; tq receives the reply and fills the update
        // dialog.
        UserService.getUpdateVersion(this, di, tq);
    }

    // Update is called once per frame
    void Update()
    {

        // While the panel is disabled, the show button and its label are made fully transparent
        // rather than deactivated, and the guide label is not refreshed.
        if (!Global_Data.Instance.canLogic)
        {

            showButton.image.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            showButtonText.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            return;
        }
        else
        {
            showButton.image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            showButtonText.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        }

        // FinishGuide selects the label: 3 shows completion, 1 and 2 show GuideTime truncated to
        // whole seconds, for example 12.7 shows as 12. Any other value leaves the previous text.
        if (Global_Data.Instance.FinishGuide == 3)
        {
            showButtonText.text = "新手引导已完成";
        }
        else if (Global_Data.Instance.FinishGuide == 1)
        {
            showButtonText.text = ((int)Global_Data.Instance.GuideTime) + "秒(新手)";
        }
        else if (Global_Data.Instance.FinishGuide == 2)
        {
            showButtonText.text = ((int)Global_Data.Instance.GuideTime) + "秒(老手)";
        }

    }

    /// <summary>
    /// Switching servers persists the new index, wipes the locally cached user and training tables,
    /// and resets guide, ad and VIP state before ending the process, so the next launch starts
    /// clean against the new base URL.
    /// </summary>
    void OnToggleValueChanged(int value)
    {
        Constant.base_url = str_IP[value];

        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            Debuger.Log("切换了IP" + value);
            DBManager.Instance.UpdateValues("base_url", new string[] { "base_url" }, new string[] { value + "" }, "base_url", " IS NOT ", "NULL");
            DBManager.Instance.DeleteAll("user");
            DBManager.Instance.DeleteAll("AnswerTemporaryData");
            DBManager.Instance.DeleteAll("TrainingTouzi");
            DBManager.Instance.DeleteAll("TrainingPlaying");
            DBManager.Instance.DeleteAll("user_set");
            DBManager.Instance.DeleteAll("user_set_new");
            // Sets column d6 of every OpenDate row to yesterday's date; passing null for the
            // condition arguments means the update is not limited to matching rows.
            DBManager.Instance.UpdateValues("OpenDate", new string[] { "d6" }, new string[] { "'" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "'" }, null, null, null);
            DBManager.Instance.CloseConnection();
        }
        // Guide progress, ad counters and the VIP look time are reset and saved through their own
        // methods, so the cleared state persists across the restart.
        Global_Data.Instance.GuideTime = 0;
        Global_Data.Instance.updateGuideTime();
        Global_Data.Instance.SaveGuidePlan(0);
        Global_Data.Instance.GuideType.Clear();
        Global_Data.Instance.Chapter_touch_Section_List.Clear();
        ADManager.Instance.fullIndex_gameResults = 0;
        ADManager.Instance.fullIndex_DailyChallenge = 0;
        ADManager.Instance.SaveFullADIndex();
        Global_Data.Instance.SaveVipEndTimeLook(0);
        // Several shutdown calls are made in a row: Application.Quit alone only requests a quit,
        // while killing the process ends it at once.
        Application.Quit();
        Process.GetCurrentProcess().Kill();
        System.GC.Collect();
        Environment.Exit(0);

    }

    public void onClick()
    {
        if (!Global_Data.Instance.canLogic)
            return;
        ALL.gameObject.SetActive(!ALL.gameObject.activeSelf);
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// Each message that is not dropped produces a new Text under the log view's content. Messages
    /// are dropped while canLogic is false and for warnings. Errors are shown in red and every
    /// other accepted type in black.
    /// </summary>
    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (!Global_Data.Instance.canLogic)
            return;
        if (type == LogType.Warning) return;
        // The size tags use FontSize, while the displayed Text below gets the raw message with a
        // fixed size of 30.
        Log_Data data = new Log_Data()
        {
            message = "<size=" + FontSize + ">" + message + "</size>",
            stackTrace = "<size=" + FontSize + ">" + stackTrace + "</size>",
            type = type
        };
        logs.Add(data);

        GameObject g = new GameObject();
        Text logText = g.AddComponent<Text>();

        logText.font = font;
        logText.text = message;
        logText.fontSize = 30;
        logText.horizontalOverflow = HorizontalWrapMode.Overflow;
        logText.verticalOverflow = VerticalWrapMode.Truncate;
        logText.transform.parent = LogView.content;
            // Inserted as first sibling, so the newest message appears at the top of the list.
            logText.transform.SetAsFirstSibling();
        logText.transform.localScale = new Vector3(1, 1, 1);
        // Sizes the line to the full screen width and to the height the text needs; horizontal
        // overflow is set to Overflow, so long lines extend past that width instead of wrapping.
        logText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
        logText.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, logText.preferredHeight);
        if (type == LogType.Error)
        {
            logText.color = Color.red;
        }
        else
        {
            logText.color = Color.black;
        }

        logs_Text.Add(logText);
        TrimExcessLogs();

        // Grows the content height by the line's height plus 20 units of spacing so the scroll
        // range covers every line.
        LogView.content.sizeDelta += new Vector2(0, (20 + logText.preferredHeight));
    }

    /// <summary>
    /// Keeps logs at most maxLogs long when restrictLogCount is set. With maxLogs 100, the 101st
    /// message gives amountToRemove 1, which drops the oldest entry and its Text.
    /// </summary>
    private void TrimExcessLogs()
    {
        if (!restrictLogCount)
            return;

        // Mathf.Max clamps to zero while the list is still within the limit.
        int amountToRemove = Mathf.Max(logs.Count - maxLogs, 0);

        if (amountToRemove == 0)
            return;

        logs.RemoveRange(0, amountToRemove);

        // The content height shrinks by the same height plus 20 that was added for that line in
        // HandleLog, and the oldest Text object is destroyed.
        LogView.content.sizeDelta -= new Vector2(0, (20 + logs_Text[0].preferredHeight));
        Destroy(logs_Text[0].gameObject);
        logs_Text.RemoveRange(0, amountToRemove);

    }
    /// <summary>
    /// Holds the latest version string from the server, filled by tq; until then it is empty and
    /// the dialog's dismiss button stores nothing.
    /// </summary>
    string tips_v = "";
    /// <summary>
    /// Candidate base URLs, indexed by the dropdown value and by the integer stored in the base_url
    /// table, so their order must match the dropdown options.
    /// </summary>
    string[] str_IP = new string[] { "https://api.example", "https://test.example", "http://203.0.113.10:80", "http://203.0.113.20", "http://192.168.0.8:8090" };
    /// <summary>
    /// Reads the server's version info and encodes three version strings as integers: v for the
    /// installed app, t from "var" as the minimum required, and s from "value" as the latest. A
    /// missing key leaves its number at 0. v below t shows a forced update; otherwise v below s
    /// shows an optional one.
    /// </summary>
    private void tq(object obj)
    {

        JsonData json = (JsonData)obj;
        if (json != null)
        {
            Debuger.Log("--------------------" + json.ToJson());
            if (CommonUtil.hasKey(json, "version"))
            {
                if (CommonUtil.hasKey(json["version"], "name"))
                {
                    AndroidPlatform.Instance.PlatfromName = json["version"]["name"].ToString();
                }
                int t = 0, v = 0, s = 0;
                // Each dot-separated part is weighted 10000, 100, then 1; for example "1.2.3"
                // gives 10000 + 200 + 3 = 10203. A fourth part gets weight 0, since integer
                // division turns 1 into 0.
                string[] b = Application.version.Split('.');
                int ns = 10000;
                for (int i = 0; i < b.Length; i++)
                {
                    v += ns * int.Parse(b[i]);
                    ns = ns / 100;
                }
                if (CommonUtil.hasKey(json["version"], "var"))
                {
                    string[] a = json["version"]["var"].ToString().Split('.');
                    ns = 10000;
                    for (int i = 0; i < a.Length; i++)
                    {
                        t += ns * int.Parse(a[i]);
                        ns = ns / 100;
                    }
                }
                if (CommonUtil.hasKey(json["version"], "value"))
                {
                    Constant.NEW_VERSION = json["version"]["value"].ToString();
                    string[] c = json["version"]["value"].ToString().Split('.');
                    tips_v = json["version"]["value"].ToString();
                    best_v.text = "最新版本号：" + tips_v;
                    ns = 10000;
                    for (int i = 0; i < c.Length; i++)
                    {
                        s += ns * int.Parse(c[i]);
                        ns = ns / 100;
                    }
                }
                if (CommonUtil.hasKey(json["version"], "name"))
                {
                    MustUpdateTitle.text = json["version"]["name"].ToString();
                }
                if (CommonUtil.hasKey(json["version"], "info"))
                {
                    MustUpdateInfo.text = json["version"]["info"].ToString();
                }
                // Resizes the scroll content to the info text's preferred height so all of it can
                // be scrolled into view.
                texView.content.sizeDelta = new Vector2(0, MustUpdateInfo.preferredHeight);
                if (CommonUtil.hasKey(json["version"], "url"))
                {
                    Global_Data.Instance.UpdateURL = json["version"]["url"].ToString();
                }

                // Forced case: only the update button is shown, and the dismiss button and "don't
                // ask" toggle are hidden, so the dialog cannot be closed from here.
                if (v < t)
                {
                    MustUpdateBG.gameObject.SetActive(true);
                    MustUpdateBtn.gameObject.SetActive(true);
                    MustNoUpdateBtn.gameObject.SetActive(false);
                    NoAsk.gameObject.SetActive(false);
                    //强制
                }
                else if (v < s)
                {
                    // Optional case: the prompt is skipped when the stored dismissed version
                    // equals tips_v, which MustNoUpdateBtn writes after the user chose not to be
                    // asked again.
                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                    {

                        IDataReader reader1 = DBManager.Instance.ReadFullTable("Update_Versions");
                        if (reader1 != null)
                        {
                            while (reader1.Read())
                            {

                                string index = reader1.GetString(reader1.GetOrdinal("Versions"));
                                if (!tips_v.Equals(index))
                                {
                                    MustUpdateBG.gameObject.SetActive(true);
                                    MustUpdateBtn.gameObject.SetActive(true);
                                    MustNoUpdateBtn.gameObject.SetActive(true);
                                    NoAsk.gameObject.SetActive(true);
                                    NoAsk.isOn = false;
                                }
                                break;
                            }
                        }
                        else
                        {
                            // No Update_Versions table yet means nothing was dismissed, so the
                            // optional prompt is shown and the table is created with the installed
                            // version as its single row.
                            MustUpdateBG.gameObject.SetActive(true);
                            MustUpdateBtn.gameObject.SetActive(true);
                            MustNoUpdateBtn.gameObject.SetActive(true);
                            NoAsk.gameObject.SetActive(true);
                            NoAsk.isOn = false;
                            DBManager.Instance.CreateTable("Update_Versions", new string[] { "Versions", "yuliu1", "yuliu2", "yuliu3" }, new string[] { "TEXT", "TEXT", "TEXT", "TEXT" });
                            DBManager.Instance.InsertValues("Update_Versions", new string[] { "'" + Application.version + "'", "''", "''", "''" });
                        }

                        DBManager.Instance.CloseConnection();
                    }

                }
            }
        }
    }
}
