using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using LitJson;
using Soduko.Const;
using Soduko.Sql;
using Soduko.Tool;
using UnityEngine;

/// <summary>
/// 全局数据: the game's state shared by every page, one instance for the run.
/// </summary>
public partial class Global_Data
{
    private static readonly Global_Data _instance = new Global_Data();
    public static Global_Data Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 日志开关: Debuger writes only while it is on.
    /// </summary>
    public bool canLogic = false;
    /// <summary>
    /// 加载完成: set by the loading screen before the login screen opens.
    /// </summary>
    public bool LoadingFinish = false;
    /// <summary>
    /// 使用测试时间: the test clock (TestTime) stands for today.
    /// </summary>
    public bool useTextTime = false;
    /// <summary>
    /// 测试时间: the debug overlay's clock (Log sets and advances it by days); the training and
    /// course pages read it for today while useTextTime is on. Starts at the moment the game starts.
    /// </summary>
    public DateTime TestTime = DateTime.Now;
    /// <summary>
    /// 红点时间: the day the target tab's red dot was last cleared.
    /// </summary>
    public DateTime redBallTime;
    /// <summary>
    /// 刷新每日目标: asks for the daily targets to be read again; the Target tab reloads its rows
    /// on its next frame, the home page its red dot while the tab is hidden, and each clears it.
    /// </summary>
    public bool UpdateTarget = false;
    /// <summary>
    /// 屏幕比例: how much wider or taller the screen is than the 1080x1920 layout, the larger
    /// over the smaller factor, so at least 1 (1 on 1080x1920, 1.21875 on 1080x2340); Main_Panel
    /// sets it in Awake and slides its tabs by 1080 × SceenC.
    /// </summary>
    public float SceenC = 1f;
    /// <summary>
    /// 停止定时请求: the user logged out (LogoutUI, MyUI); a login (Main_Panel) or a confirmed
    /// network error (LoginAskUI) clears it.
    /// </summary>
    public bool InvokeStop = false;
    /// <summary>
    /// 已重新登录: set by Main_Panel each time a login opens it.
    /// </summary>
    public bool reEditorLogin = false;

    #region 题目与难度

    /// <summary>
    /// record_Answer的长度: one slot for every AnswerType (0..36) and slot 37, the training quiz's
    /// (Exercises_Panel).
    /// </summary>
    private const int RECORD_COUNT = 38;

    /// <summary>
    /// 题目记录: the puzzle of each mode, indexed by (int)AnswerType. Each slot holds its own
    /// Answer from the start, with AnswerType set to the slot (nothing else sets it); the board's
    /// nowAswer is the slot's object, and the AnswerTemporaryData row of the mode mirrors it.
    /// </summary>
    public Answer[] record_Answer = NewRecords();

    /// <summary>
    /// 难度名: the names of the six levels, DifficultyName[level - 1]. The level pages add "难度"
    /// ("【入门难度-3】"), the boards "：NN" ("入门：07").
    /// </summary>
    public string[] DifficultyName = new string[] { "入门", "初级", "中级", "高级", "专家", "大师" };

    /// <summary>
    /// 蓝天难度名: the level names of the BlueSky packs (BlUESKY_SIX/NINE), whose level buttons read
    /// "N星难度"; BlueSky_DifficultyName[level - 1].
    /// </summary>
    public string[] BlueSky_DifficultyName = new string[] { "一星", "二星", "三星", "四星", "五星", "六星" };

    /// <summary>
    /// 宫格索引: [box, k] = the board index (0..80) of the k-th cell of box `box`, both counted
    /// row-major (box 4 is the centre, its cells 30, 31, 32, 39, ...), as Cell.BlockIndex numbers
    /// boxes.
    /// </summary>
    public int[,] BlickIndex = NewBlickIndex();

    /// <summary>
    /// 候选数底色: the hint pages' candidate backgrounds. 0 none (clear), 1 a candidate kept or
    /// filled in (green), 2 a candidate removed (red), 3 the second colour, weak links and chain
    /// ends (blue), 4 the highlighted digit and strong links (orange). White text sits on 1..4.
    /// </summary>
    public Color[] color_houxuianshu = new Color[]
    {
        Color.clear,
        Color_Table.GetColor("#00B050"),
        Color_Table.GetColor("#FF4D4F"),
        Color_Table.GetColor("#00B0F0"),
        Color_Table.GetColor("#FF9500"),
    };

    /// <summary>
    /// 课程步骤: the steps of the lesson section on show (Course_Panel fills it from
    /// GET_SECTION_STEP); Sudoku_Checkerboard_Course pages through it.
    /// </summary>
    public List<Step> Step_List = new List<Step>();

    /// <summary>
    /// 随机难度键: the random puzzle's level chosen last (0..5, DifficultyName's index), kept in
    /// PlayerPrefs under this key.
    /// </summary>
    private const string DifficultyKey = "Difficulty";

    /// <summary>
    /// 随机难度: the random puzzle's level chosen last (0..5, DifficultyName's index); the random
    /// page shows it and opens its statistics page on it. Read at login (GetDifficulty), kept by
    /// SaveDifficulty.
    /// </summary>
    public int Difficulty = 0;

    /// <summary>
    /// 读取难度: sets Difficulty to the level kept on the device, 0 (入门) when none was kept or the
    /// kept value is no level, and returns it.
    /// </summary>
    public int GetDifficulty()
    {
        int level = PlayerPrefs.GetInt(DifficultyKey, 0);
        if (level < 0 || level >= DifficultyName.Length)
        {
            level = 0;
        }
        Difficulty = level;
        return level;
    }

    /// <summary>
    /// 保存难度: keeps Difficulty on the device.
    /// </summary>
    public void SaveDifficulty()
    {
        PlayerPrefs.SetInt(DifficultyKey, Difficulty);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 关卡列表缓存: the getSudokuLibraryUserInfo reply of each mode and difficulty, by
    /// "&lt;AnswerType&gt;_&lt;level&gt;" ("NORMAL_LEVEL_1"); the level table builds its buttons from it,
    /// and a won level's logId is written into it (GameResults_Panel), so it is asked once a run.
    /// </summary>
    public Dictionary<string, JsonData> AnswerButton_List = new Dictionary<string, JsonData>();

    /// <summary>
    /// 特色数独按钮: the special modes' buttons of the special page (SpecialPanel adds them), each
    /// with its answerType, lock and trial state; empty until that page was built.
    /// </summary>
    public List<Special_Button> SB_List = new List<Special_Button>();

    /// <summary>
    /// 丝路按钮: the silk road page's seven buttons, SB_Array[(int)type - 30].
    /// </summary>
    public Special_Button[] SB_Array = new Special_Button[7];

    /// <summary>
    /// 丝路名: the level table's title for the silk road types, SilkRoadName[(int)type - 30].
    /// </summary>
    public string[] SilkRoadName = new string[] { "丝路九宫", "丝路锯齿", "丝路对角线", "丝路奇偶", "丝路不连续", "丝路BL", "丝路杀手" };

    /// <summary>
    /// 特色规则: each mode's rules text, by (int)AnswerType, from the store's goods (their info);
    /// empty until read.
    /// </summary>
    public string[] SpecialTips = NewTexts();

    /// <summary>
    /// 体验中: by (int)AnswerType, the mode is played as a paid trial of a locked special mode.
    /// </summary>
    public bool[] isFunPlay = new bool[RECORD_COUNT];

    private static string[] NewTexts()
    {
        string[] texts = new string[RECORD_COUNT];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = "";
        }
        return texts;
    }

    /// <summary>
    /// 连接: the numbers joined by the separator, as the hint texts list candidates ("1、5、8").
    /// </summary>
    public string Connect(int[] values, string separator)
    {
        if (values == null)
        {
            return "";
        }
        return string.Join(separator, values);
    }

    private static Answer[] NewRecords()
    {
        Answer[] records = new Answer[RECORD_COUNT];
        for (int i = 0; i < records.Length; i++)
        {
            records[i] = new Answer();
            records[i].AnswerType = (AnswerType)i;
        }
        return records;
    }

    private static int[,] NewBlickIndex()
    {
        int[,] index = new int[9, 9];
        for (int box = 0; box < 9; box++)
        {
            for (int k = 0; k < 9; k++)
            {
                int row = box / 3 * 3 + k / 3;
                int col = box % 3 * 3 + k % 3;
                index[box, k] = row * 9 + col;
            }
        }
        return index;
    }

    #endregion

    #region 游戏进行中

    /// <summary>
    /// 游戏时间: seconds played in the game on the board; the boards add Time.deltaTime while not
    /// paused. Saved whole (gametime).
    /// </summary>
    public float GameTimeIndex = 0f;
    /// <summary>
    /// 上次整秒: the whole seconds of GameTimeIndex last seen (set with it on load/new game).
    /// </summary>
    public int ex_GameTimeIndex = 0;
    /// <summary>
    /// 错误次数: mistakes in the game in play (errorindex).
    /// </summary>
    public int errorIndex = 0;
    /// <summary>
    /// 错误上限: the game is lost when errorIndex reaches it; the server's errorNum replaces it.
    /// </summary>
    public int all_Error_Idex = 3;
    /// <summary>
    /// 提示使用次数: hints used in the game in play (tipsindex), sent as remindNum.
    /// </summary>
    public int tipsIndex = 0;
    /// <summary>
    /// 剩余免费提示: free hints left in the game in play (havetipsindex); a new game gives 1, 2 for
    /// VIP and CILIFANG_NINE, 0 in war and puzzle games.
    /// </summary>
    public int haveTipsIndex = 1;
    /// <summary>
    /// 复活次数: revives left in the game in play (resurgenceIndex); a new game gives 1.
    /// </summary>
    public int resurgenceIndex = 1;
    /// <summary>
    /// 一键候选剩余: free auto-notes uses left today (getToolsDaily "cd" lastNum).
    /// </summary>
    public int haveOneKey = 0;
    /// <summary>
    /// 一键候选价格: diamonds for one auto-notes use (getToolsDaily "cd" value).
    /// </summary>
    public int CONSUME_ONE_KEY = 10;
    /// <summary>
    /// 提示价格: diamonds for one hint (getInstallation CONSUME_TYPE_REMIND).
    /// </summary>
    public int CONSUME_TYPE_REMIND = 10;
    /// <summary>
    /// 改名价格: diamonds for a new nickname (getInstallation CONSUME_TYPE_RENAME).
    /// </summary>
    public int CONSUME_TYPE_RENAME = 10;
    /// <summary>
    /// 体验价格: diamonds for one trial game of a locked special puzzle (getInstallation
    /// CONSUME_TYPE_TRY_SUDOKU).
    /// </summary>
    public int CONSUME_TYPE_TRY_SUDOKU = 10;
    /// <summary>
    /// 去广告价格: diamonds for one banner-free period (getInstallation
    /// CONSUME_TYPE_SHIELD_BANNER_AD).
    /// </summary>
    public int CONSUME_TYPE_SHIELD_BANNER_AD = 10;
    /// <summary>
    /// 悔棋步骤: the undo steps of the game in play, the latest on top.
    /// </summary>
    public Stack<Recall_Step> Recall_Date_Step = new Stack<Recall_Step>();
    /// <summary>
    /// 地图对战: the board plays a map battle cell (War_Panel); nothing of it is kept locally.
    /// </summary>
    public bool isWarGame = false;
    /// <summary>
    /// 拼图对战: the board plays a picture puzzle cell (Puzzle_Panel); nothing of it is kept locally.
    /// </summary>
    public bool isWarGame_Puzzle = false;
    /// <summary>
    /// 皮肤: the theme in use, 0 = the default look (no skin), else the server's themeId.
    /// </summary>
    public int SkinType = 0;
    /// <summary>
    /// 皮肤已变: SkinType changed; the open board reapplies its look once and clears it.
    /// </summary>
    public bool SkinTypeChange = false;
    /// <summary>
    /// 蓝天数独: the server offers the BlueSky packs (its LanTian installation); the special page
    /// shows their entry.
    /// </summary>
    public bool isBlueSky = false;
    /// <summary>
    /// 举报上限: a puzzle reported this many times counts as blocked (the server's
    /// report_num_block installation); until it is read no count reaches it.
    /// </summary>
    public int reportNum = int.MaxValue;
    /// <summary>
    /// 新皮肤提示: the server's NewTheme installation var; 1 shows the home page's skin-trial tip.
    /// </summary>
    public int isSkinTips = 0;
    /// <summary>
    /// 不支付: with it on, a diamond shortfall shows a tip (or the diamond page) instead of the
    /// NoMoneyUI store offer, and the recharge entries are hidden.
    /// </summary>
    public bool isNoPay = false;

    #endregion

    #region 设置

    /// <summary>
    /// 已获取设置: the server's installations were read since the last login (Main_Panel clears
    /// it at login and sets it on the reply); the settings page reads them itself while it is off.
    /// </summary>
    public bool haveSetting = false;

    // A new player's settings: the newbie preset ("1,1,1,1,1" for ErrorRestrictNew, ShowColor,
    // IdenticalNum, AutoKeyboard, candidateColor) with sound, voice and vibration on; the server's
    // installations replace them once read.

    /// <summary>
    /// 新手模式: all the helps below act as on (the settings page locks them).
    /// </summary>
    public bool user_model = false;
    /// <summary>
    /// 错误限制: mistakes are checked and counted against all_Error_Idex (ErrorRestrictNew).
    /// </summary>
    public bool isErrorRestrict = true;
    /// <summary>
    /// 高亮行列宫: the selected cell's row, column and box are tinted.
    /// </summary>
    public bool isShowColor = true;
    /// <summary>
    /// 高亮相同数字: cells holding the selected digit are tinted.
    /// </summary>
    public bool isIdenticalNum = true;
    /// <summary>
    /// 自动清除候选数: placing a digit removes it from the marks of its row, column and box.
    /// </summary>
    public bool isAutoWipeCandidate = true;
    /// <summary>
    /// 候选数高亮: marks equal to the selected digit are coloured.
    /// </summary>
    public bool isCandidateColor = true;
    /// <summary>
    /// 自动键盘: the keypad shows how many of each digit are left.
    /// </summary>
    public bool isAutoKeyboard = true;
    /// <summary>
    /// 候选数检查: a mark that clashes with a placed digit is refused.
    /// </summary>
    public bool isAutoCandidateError = true;
    /// <summary>
    /// 答案检查: a digit is checked against the solution (off: only clashes count).
    /// </summary>
    public bool isAutoInputError = true;
    /// <summary>
    /// 完成动画: a finished row, column or box plays its animation.
    /// </summary>
    public bool ShowAnimation = true;
    /// <summary>
    /// AI语音: the hint pages are read aloud.
    /// </summary>
    public bool isAiVoice = true;
    /// <summary>
    /// 音效: button and move sounds.
    /// </summary>
    public bool isAcoustics = true;
    /// <summary>
    /// 背景音乐: the skin's music.
    /// </summary>
    public bool isBGM = true;
    /// <summary>
    /// 触摸震动: vibration on touch.
    /// </summary>
    public bool isTouchVibration = true;

    // 设置项说明: for each setting, the server's installation entry: X_name the label, X_info the
    // explanation under it, X_var 1 when the settings page offers the switch (0 until the server's
    // installations are read).

    public string user_model_name = "";
    public string user_model_info = "";
    public int user_model_var = 0;
    public string isErrorRestrict_name = "";
    public string isErrorRestrict_info = "";
    public int isErrorRestrict_var = 0;
    public string isShowColor_name = "";
    public string isShowColor_info = "";
    public int isShowColor_var = 0;
    public string isIdenticalNum_name = "";
    public string isIdenticalNum_info = "";
    public int isIdenticalNum_var = 0;
    public string isAutoWipeCandidate_name = "";
    public string isAutoWipeCandidate_info = "";
    public int isAutoWipeCandidate_var = 0;
    public string isCandidateColor_name = "";
    public string isCandidateColor_info = "";
    public int isCandidateColor_var = 0;
    public string isAutoKeyboard_name = "";
    public string isAutoKeyboard_info = "";
    public int isAutoKeyboard_var = 0;
    public string isAutoCandidateError_name = "";
    public string isAutoCandidateError_info = "";
    public int isAutoCandidateError_var = 0;
    public string isAutoInputError_name = "";
    public string isAutoInputError_info = "";
    public int isAutoInputError_var = 0;
    public string ShowAnimation_name = "";
    public string ShowAnimation_info = "";
    public int ShowAnimation_var = 0;
    public string isAiVoice_name = "";
    public string isAiVoice_info = "";
    public int isAiVoice_var = 0;
    public string isAcoustics_name = "";
    public string isAcoustics_info = "";
    public int isAcoustics_var = 0;
    public string isBGM_name = "";
    public string isBGM_info = "";
    public int isBGM_var = 0;
    public string isTouchVibration_name = "";
    public string isTouchVibration_info = "";
    public int isTouchVibration_var = 0;

    /// <summary>
    /// 本地设置键: the settings page keeps each rule it saves on the device as PlayerPrefs int
    /// (1 on, 0 off) under "Setting_" + the field's name ("Setting_isErrorRestrict").
    /// </summary>
    private const string SettingKey = "Setting_";

    /// <summary>
    /// 读取本地设置: the settings kept on the device, before the server's installations replace
    /// them: user_model, isErrorRestrict, isShowColor, isIdenticalNum, isAutoWipeCandidate,
    /// isAutoKeyboard, isAutoCandidateError, isAutoInputError, isAiVoice and isAcoustics, each from
    /// its "Setting_" key; a key never written keeps the field as it is. isCandidateColor,
    /// ShowAnimation, isBGM and isTouchVibration are kept on the server only.
    /// </summary>
    public void GetSetting()
    {
        user_model = LoadSetting("user_model", user_model);
        isErrorRestrict = LoadSetting("isErrorRestrict", isErrorRestrict);
        isShowColor = LoadSetting("isShowColor", isShowColor);
        isIdenticalNum = LoadSetting("isIdenticalNum", isIdenticalNum);
        isAutoWipeCandidate = LoadSetting("isAutoWipeCandidate", isAutoWipeCandidate);
        isAutoKeyboard = LoadSetting("isAutoKeyboard", isAutoKeyboard);
        isAutoCandidateError = LoadSetting("isAutoCandidateError", isAutoCandidateError);
        isAutoInputError = LoadSetting("isAutoInputError", isAutoInputError);
        isAiVoice = LoadSetting("isAiVoice", isAiVoice);
        isAcoustics = LoadSetting("isAcoustics", isAcoustics);
    }

    /// <summary>
    /// 新手/老手设置: the preset the guide's first choice picks, the values Main_Panel sends the
    /// server as ErrorRestrictNew, ShowColor, IdenticalNum, AutoKeyboard, candidateColor: a newbie
    /// (true) "1,1,1,1,1", an expert (false) "0,1,0,0,1". The rules the settings page keeps on the
    /// device are stored as it stores them; candidateColor is kept on the server only.
    /// </summary>
    public void ChangeNewOrOldSetting(bool isNew)
    {
        isErrorRestrict = isNew;
        isShowColor = true;
        isIdenticalNum = isNew;
        isAutoKeyboard = isNew;
        isCandidateColor = true;
        StoreSetting("isErrorRestrict", isErrorRestrict);
        StoreSetting("isShowColor", isShowColor);
        StoreSetting("isIdenticalNum", isIdenticalNum);
        StoreSetting("isAutoKeyboard", isAutoKeyboard);
        PlayerPrefs.Save();
    }

    private static bool LoadSetting(string name, bool current)
    {
        if (!PlayerPrefs.HasKey(SettingKey + name))
        {
            return current;
        }
        return PlayerPrefs.GetInt(SettingKey + name) != 0;
    }

    private static void StoreSetting(string name, bool value)
    {
        PlayerPrefs.SetInt(SettingKey + name, value ? 1 : 0);
    }

    #endregion

    #region 会员与广告

    /// <summary>
    /// 去广告时长: the seconds one banner-free purchase lasts: the server's ShieldBannerAdsSeconds
    /// installation, or 1800 while PlayerPrefs "ADClearing" is above 0.
    /// </summary>
    public int ShieldBannerAdsSeconds = 1800;
    /// <summary>
    /// 服务器去广告时长: the server's ShieldBannerAdsSeconds as sent.
    /// </summary>
    public int ShieldBannerAdsSecondsServer = 1800;
    /// <summary>
    /// 自动插屏: the server's AutoShowAd installation var; 0 lets finished games count toward a
    /// full-screen ad, any other value stops it.
    /// </summary>
    public int AutoShowAd = 0;

    /// <summary>
    /// 待确认收据: the App Store receipts sent for checking and not yet confirmed, by the MD5 of
    /// the receipt (IOSIAPMgr; the "pay_data" table keeps them across runs).
    /// </summary>
    public Dictionary<string, PayData> payDict = new Dictionary<string, PayData>();
    /// <summary>
    /// 特权条件1: the account is at most 7 days old (getUserScoringInfo's createdate); cleared at
    /// each login until the reply comes.
    /// </summary>
    public bool isTeQuan1 = false;
    /// <summary>
    /// 特权条件2: the server offers the coupon installation and this version is not in its var
    /// list. The privilege entry shows while both conditions hold.
    /// </summary>
    public bool isTeQuan2 = false;

    /// <summary>
    /// 会员已到期: 1 when the stored user's membership has ended (its "vip" holds an "enddate",
    /// milliseconds since 1970, now past), else 0: never a member (no vip, 0 or false), a member
    /// without an end date, or one whose end is still to come.
    /// </summary>
    public int isVipEndTime()
    {
        JsonData info = StoredUserInfo();
        if (info == null || !info.ContainsKey("vip"))
        {
            return 0;
        }
        JsonData vip = info["vip"];
        if (vip == null || !vip.IsObject || !vip.ContainsKey("enddate") || vip["enddate"] == null)
        {
            return 0;
        }
        long end;
        if (!long.TryParse(vip["enddate"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out end))
        {
            return 0;
        }
        return CommonUtil.convertLongDateTime(end) <= DateTime.Now ? 1 : 0;
    }

    /// <summary>
    /// 是否会员: whether the logged-in user (the "user" table's userInfo, kept by
    /// CommonUtil.initLoginStorage) has a "vip" field that is true or a positive number; false
    /// when no user or no such field is stored.
    /// </summary>
    public bool getUserisVIP()
    {
        bool vip = false;
        try
        {
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                IDataReader reader = DBManager.Instance.ReadFullTable(Constant.USER);
                if (reader != null && reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.GetName(i) == "userInfo" && !reader.IsDBNull(i))
                        {
                            JsonData info = JsonMapper.ToObject(reader.GetString(i));
                            if (info != null && info.IsObject && info.ContainsKey("vip"))
                            {
                                vip = IsPositive(info["vip"]);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debuger.Log("getUserisVIP: " + e.Message);
            vip = false;
        }
        DBManager.Instance.CloseConnection();
        return vip;
    }

    /// <summary>
    /// 免广告时间: whether a banner-free period bought with an ad or diamonds is still running;
    /// time is the moment it began (it lasts the banner-free seconds), stored as DateTime text under
    /// PlayerPrefs key Constant.KeyValueDB + KeyValuName.OutBannerTime. False with nothing stored.
    /// </summary>
    public bool haveOutBannerTime(out DateTime time)
    {
        time = DateTime.MinValue;
        string saved = PlayerPrefs.GetString(Constant.KeyValueDB + KeyValuName.OutBannerTime, "");
        if (string.IsNullOrEmpty(saved))
        {
            return false;
        }
        if (!DateTime.TryParse(saved, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
        {
            time = DateTime.MinValue;
            return false;
        }
        return DateTime.Now < time.AddSeconds(ShieldBannerAdsSeconds);
    }

    /// <summary>
    /// 保存免广告时间: a banner-free period begins now (bought with diamonds or a rewarded ad on
    /// the results page); haveOutBannerTime reads it back.
    /// </summary>
    public void SaveRemoveBannerTime()
    {
        PlayerPrefs.SetString(Constant.KeyValueDB + KeyValuName.OutBannerTime, DateTime.Now.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    private static bool IsPositive(JsonData value)
    {
        if (value == null)
        {
            return false;
        }
        if (value.IsBoolean)
        {
            return (bool)value;
        }
        string text = value.ToString();
        bool flag;
        if (bool.TryParse(text, out flag))
        {
            return flag;
        }
        double number;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return number > 0;
        }
        return false;
    }

    #endregion

    #region 引导

    /// <summary>
    /// 引导类型: 0 the player has not chosen yet (the guide's first step shows), 1 the newbie
    /// path, 2 the expert path, 3 the guide is finished. Read at login with getFinishGuide.
    /// </summary>
    public int FinishGuide = 0;
    /// <summary>
    /// 已完成引导步骤: the guide steps done (the server's guideSchedules types, 1..7).
    /// </summary>
    public List<int> GuideType = new List<int>();
    /// <summary>
    /// 引导计时: seconds played since the last guide step was done; the next step waits for 8,
    /// 15, 25, 35 minutes of it.
    /// </summary>
    public float GuideTime = 0f;

    /// <summary>
    /// 读取引导类型: from the stored user (table "user", userInfo): 3 when its "finishGuide" is
    /// set (true or a positive number), else its "guideType" when 1 or 2, else 0: a new player,
    /// whose user holds neither, starts the guide.
    /// </summary>
    public int getFinishGuide()
    {
        JsonData info = StoredUserInfo();
        if (info == null)
        {
            return 0;
        }
        if (info.ContainsKey("finishGuide") && IsPositive(info["finishGuide"]))
        {
            return 3;
        }
        if (info.ContainsKey("guideType") && info["guideType"] != null)
        {
            int type;
            if (int.TryParse(info["guideType"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out type)
                && (type == 1 || type == 2))
            {
                return type;
            }
        }
        return 0;
    }

    /// <summary>
    /// 读取引导进度: the guide step SaveGuidePlan kept (0 = none, as a new player has).
    /// </summary>
    public int GetGuidePlan()
    {
        return PlayerPrefs.GetInt(Constant.KeyValueDB + KeyValuName.GuideJinDu, 0);
    }

    /// <summary>
    /// 保存引导进度: the guide step Main_Panel replays on its next start (0 = none), kept in
    /// PlayerPrefs under Constant.KeyValueDB + KeyValuName.GuideJinDu.
    /// </summary>
    public void SaveGuidePlan(int plan)
    {
        PlayerPrefs.SetInt(Constant.KeyValueDB + KeyValuName.GuideJinDu, plan);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 保存引导计时: keeps GuideTime (seconds) in PlayerPrefs under Constant.KeyValueDB +
    /// KeyValuName.GuideTime; a guide step done sets it to 0 and saves it.
    /// </summary>
    public void updateGuideTime()
    {
        PlayerPrefs.SetFloat(Constant.KeyValueDB + KeyValuName.GuideTime, GuideTime);
        PlayerPrefs.Save();
    }

    #endregion

    #region 用户与评分

    /// <summary>
    /// 登录方式: the stored user's "loginType" (table "user", userInfo, kept by
    /// CommonUtil.initLoginStorage): "yk" a guest, "wx", "qq", "ios", "phone" or "test"; "" when
    /// no user is stored.
    /// </summary>
    public string getloginType()
    {
        JsonData info = StoredUserInfo();
        if (info == null || !info.ContainsKey("loginType") || info["loginType"] == null)
        {
            return "";
        }
        return info["loginType"].ToString();
    }

    /// <summary>
    /// 注册时间: when the account was made (getUserScoringInfo's createdate, local time), read
    /// after each login.
    /// </summary>
    public DateTime createTime;
    /// <summary>
    /// 已获取注册时间: createTime has been read from the server.
    /// </summary>
    public bool updateTime = false;
    /// <summary>
    /// 评分计时开始: the GradeTime row's opentime, when this user's rating clock began on the
    /// device (now for a user new to it).
    /// </summary>
    public DateTime openTime;
    /// <summary>
    /// 评分计时累计: the GradeTime row's addtime, 0 for a user new to the device.
    /// </summary>
    public int AddTime = 0;
    /// <summary>
    /// 评分提示: 0 not due, 1 due (the next win or reward shows the rating prompt and moves it to
    /// 2), 2 shown; the GradeTime row's sendtype.
    /// </summary>
    public int canSendApp = 0;

    /// <summary>
    /// 保存评分计时: writes openTime, AddTime and canSendApp into the GradeTime row (the one row
    /// Main_Panel keeps for the logged-in user, typeId 0); with no such table nothing is written.
    /// </summary>
    public void SaveGrade()
    {
        try
        {
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE) && DBManager.Instance.ReadFullTable(Constant.GradeTime) != null)
            {
                DBManager.Instance.UpdateParameters(Constant.GradeTime, new string[] { "opentime", "addtime", "sendtype" },
                    new object[] { openTime.ToString(), AddTime, canSendApp }, new string[] { "typeId" }, new object[] { 0 });
            }
        }
        catch (DbException e)
        {
            Debug.LogError("GradeTime: " + e.Message);
        }
        DBManager.Instance.CloseConnection();
    }

    /// <summary>
    /// The stored user's JSON (first row of table "user", column userInfo), or null when none is
    /// stored or it can't be read.
    /// </summary>
    private JsonData StoredUserInfo()
    {
        JsonData info = null;
        try
        {
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                IDataReader reader = DBManager.Instance.ReadFullTable(Constant.USER);
                if (reader != null && reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.GetName(i) == "userInfo" && !reader.IsDBNull(i))
                        {
                            info = JsonMapper.ToObject(reader.GetString(i));
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debuger.Log("StoredUserInfo: " + e.Message);
            info = null;
        }
        DBManager.Instance.CloseConnection();
        if (info == null || !info.IsObject)
        {
            return null;
        }
        return info;
    }

    /// <summary>
    /// 卡包数量: the usable coupons of the stored user ("couponCount", sent when the user's main
    /// info is asked with loadCouponCount), 0 when it holds none.
    /// </summary>
    public int GetCardNum()
    {
        JsonData info = StoredUserInfo();
        if (info == null || !info.ContainsKey("couponCount") || info["couponCount"] == null)
        {
            return 0;
        }
        int count;
        if (!int.TryParse(info["couponCount"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
        {
            return 0;
        }
        return count;
    }

    #endregion

    #region 课程

    /// <summary>
    /// 章节列表: the course chapters of the last getCourseChapter reply, in its order.
    /// </summary>
    public List<Chapter> Chapter_List = new List<Chapter>();
    /// <summary>
    /// 章节动画状态: one per chapter, by Chapter_List's index (grade badge shown, section last
    /// studied); kept across refreshes while the chapter count doesn't grow.
    /// </summary>
    public List<ChapterAni> Chapter_touch_Section_List = new List<ChapterAni>();
    /// <summary>
    /// 课程广告按钮: the course tab's advertisement buttons (getCourse's advertisement), each
    /// shown only with its chapter.
    /// </summary>
    public List<CouresAdvertising_Button> CouresAdvertising_ButtonList = new List<CouresAdvertising_Button>();

    #endregion

    #region 地图对战

    /// <summary>
    /// 刷新冷却: seconds left before the map battle list may be refreshed again (30 after a
    /// refresh); 0 at each login.
    /// </summary>
    public float WarTimeUpdateIndex = 0f;
    /// <summary>
    /// 地图序号: the map battle's map chosen in the map list; 0 at each login.
    /// </summary>
    public int mapListIndex = 0;
    /// <summary>
    /// 地图: the chosen map battle's id and its size in cells (getMapBattleInfoList).
    /// </summary>
    public string mapId;
    public int row;
    public int col;
    /// <summary>
    /// 地图结束 / 已领奖: the chosen map's isFinished and the user's isGetReward (1 = yes).
    /// </summary>
    public int isWarGameFinish;
    public int isWarGameGift;
    /// <summary>
    /// 拼图地图: the same for the picture puzzle map, with its picture and photo addresses.
    /// </summary>
    public float WarTimeUpdateIndex_Puzzle = 0f;
    public int mapListIndex_Puzzle = 0;
    public string mapId_Puzzle;
    public int row_Puzzle;
    public int col_Puzzle;
    public int isWarGameFinish_Puzzle;
    public int isWarGameGift_Puzzle;
    public string puzzleMapUrl;
    public string puzzlePhotoUrl;
    /// <summary>
    /// 相册图片: the photo book's downloaded photos, by the md5 of their address.
    /// </summary>
    public Dictionary<string, Sprite> BookPhotoList = new Dictionary<string, Sprite>();
    /// <summary>
    /// 题型名称: a map cell's game name, by (int)AnswerType.
    /// </summary>
    public string[] AnswerTypeNmae = AnswerTypeNames();

    private static string[] AnswerTypeNames()
    {
        string[] names = NewTexts();
        names[(int)AnswerType.CLASSIC] = "经典数独";
        names[(int)AnswerType.SPECIAL_DIAGONAL] = "对角线数独";
        names[(int)AnswerType.SPECIAL_FOUR] = "四宫数独";
        names[(int)AnswerType.SPECIAL_PARITY] = "奇偶数独";
        names[(int)AnswerType.SPECIAL_SIX] = "六宫数独";
        names[(int)AnswerType.SPECIAL_KILLER] = "杀手数独";
        names[(int)AnswerType.SPECIAL_GREATERTHAN] = "数比数独";
        names[(int)AnswerType.SPECIAL_CONTINUE_FOUR] = "四宫连续";
        names[(int)AnswerType.SPECIAL_CONTINUE_SIX] = "六宫连续";
        names[(int)AnswerType.SPECIAL_CONTINUE_NINE] = "连续数独";
        return names;
    }

    #endregion

    #region 网络图片

    /// <summary>
    /// 保存网络图片: the cache copy of a downloaded picture at path (a banner's is
    /// persistentDataPath/&lt;md5(url)&gt;.png), which the caller loads instead of the address
    /// next time: the texture's PNG encoding.
    /// </summary>
    public void SaveNetImage(Texture2D texture, string path)
    {
        if (texture == null || string.IsNullOrEmpty(path))
        {
            return;
        }
        System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());
    }

    #endregion

    #region 题目缓存 AnswerTemporaryData

    // 题目缓存: the game in play of each mode, one row per typeId; the hour challenge and the
    // training quiz keep one row per libraryId (CreateNewAnswerDBLibrary). A row is written whole
    // when a game starts; later saves refresh the row of that typeId and libraryId only, so games
    // that were never started as a row (war, picture puzzle, guide, skin trial) are not kept.

    private static readonly string[] AnswerColumns = new string[]
    {
        "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level",
        "data", "finaldata", "associationdata", "name", "gametime", "errorindex", "tipsindex",
        "havetipsindex", "resurgenceIndex"
    };

    private static readonly string[] AnswerColumnTypes = new string[]
    {
        "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER",
        "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER",
        "INTEGER", "INTEGER"
    };

    /// <summary>
    /// 新建题目缓存: a new game of the answer's mode; its row (by typeId) is written whole, the
    /// counters from this instance.
    /// </summary>
    public void CreateNewAnswerDB(Answer answer)
    {
        if (answer == null)
        {
            return;
        }
        WriteAnswerRow(answer, "typeId", (int)answer.AnswerType);
    }

    /// <summary>
    /// 新建题目缓存(按题库ID): as CreateNewAnswerDB, for the modes kept per puzzle (hour
    /// challenge, training quiz): the row of the answer's libraryId is written whole.
    /// </summary>
    public void CreateNewAnswerDBLibrary(Answer answer)
    {
        if (answer == null)
        {
            return;
        }
        WriteAnswerRow(answer, "libraryId", Text(answer.libraryId));
    }

    /// <summary>
    /// 保存题目: after a move or an undo, the answer's moves, board and marks, with the time.
    /// </summary>
    public void SaveAnswerDB(Answer answer)
    {
        if (answer == null)
        {
            return;
        }
        RefreshRow(answer,
            new string[] { "data", "finaldata", "associationdata", "gametime" },
            new object[] { Text(answer.data), Text(answer.final_data), Text(answer.association_data), (int)GameTimeIndex });
    }

    /// <summary>
    /// 保存时间: GameTimeIndex (whole seconds) of the answer's game, on leaving or pausing the app.
    /// </summary>
    public void SaveAnswerTime(Answer answer)
    {
        if (answer == null)
        {
            return;
        }
        RefreshRow(answer, new string[] { "gametime" }, new object[] { (int)GameTimeIndex });
    }

    /// <summary>
    /// 保存错误数: errorIndex of the mode's game in play.
    /// </summary>
    public void SaveAnswerError(AnswerType type)
    {
        RefreshRow(Record(type), new string[] { "errorindex" }, new object[] { errorIndex });
    }

    /// <summary>
    /// 保存提示数: tipsIndex and haveTipsIndex of the mode's game in play.
    /// </summary>
    public void SaveTipsIndex(AnswerType type)
    {
        RefreshRow(Record(type), new string[] { "tipsindex", "havetipsindex" }, new object[] { tipsIndex, haveTipsIndex });
    }

    /// <summary>
    /// 保存复活数: resurgenceIndex of the mode's game in play.
    /// </summary>
    public void SaveResurgenceIndex(AnswerType type)
    {
        RefreshRow(Record(type), new string[] { "resurgenceIndex" }, new object[] { resurgenceIndex });
    }

    /// <summary>
    /// The mode's record, or null for a value outside record_Answer.
    /// </summary>
    private Answer Record(AnswerType type)
    {
        int index = (int)type;
        if (index < 0 || index >= record_Answer.Length)
        {
            return null;
        }
        return record_Answer[index];
    }

    /// <summary>
    /// Writes the whole row of the answer over the rows whose keyColumn holds key, or adds it.
    /// </summary>
    private void WriteAnswerRow(Answer answer, string keyColumn, object key)
    {
        object[] row = new object[]
        {
            (int)answer.AnswerType, Text(answer.libraryId), Number(answer.buttonIndex), Number(answer.AnswerNum),
            Text(answer.sudokuAnswer), Text(answer.sudokuInfo), answer.level,
            Text(answer.data), Text(answer.final_data), Text(answer.association_data), Text(answer.name),
            (int)GameTimeIndex, errorIndex, tipsIndex, haveTipsIndex, resurgenceIndex
        };
        try
        {
            if (OpenAnswerTable())
            {
                int changed = DBManager.Instance.UpdateParameters(Constant.AnswerTemporaryData, AnswerColumns, row,
                    new string[] { keyColumn }, new object[] { key });
                if (changed == 0)
                {
                    DBManager.Instance.InsertParameters(Constant.AnswerTemporaryData, row);
                }
            }
        }
        catch (DbException e)
        {
            Debug.LogError("AnswerTemporaryData: " + e.Message);
        }
        DBManager.Instance.CloseConnection();
    }

    /// <summary>
    /// Sets the columns of the row of the answer's typeId and libraryId; no row, no change.
    /// </summary>
    private void RefreshRow(Answer answer, string[] columns, object[] values)
    {
        if (answer == null)
        {
            return;
        }
        try
        {
            if (OpenAnswerTable())
            {
                DBManager.Instance.UpdateParameters(Constant.AnswerTemporaryData, columns, values,
                    new string[] { "typeId", "libraryId" }, new object[] { (int)answer.AnswerType, Text(answer.libraryId) });
            }
        }
        catch (DbException e)
        {
            Debug.LogError("AnswerTemporaryData: " + e.Message);
        }
        DBManager.Instance.CloseConnection();
    }

    /// <summary>
    /// Opens the database, creating the table when missing (the schema the readers create).
    /// </summary>
    private bool OpenAnswerTable()
    {
        if (!DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
        {
            return false;
        }
        if (DBManager.Instance.ReadFullTable(Constant.AnswerTemporaryData) == null)
        {
            DBManager.Instance.CreateTable(Constant.AnswerTemporaryData, AnswerColumns, AnswerColumnTypes);
        }
        return true;
    }

    /// <summary>
    /// Text columns never hold NULL: the readers call ToString on them.
    /// </summary>
    private static string Text(string value)
    {
        return value ?? "";
    }

    /// <summary>
    /// buttonIndex and AnswerNum are INTEGER columns read with GetInt32: a text that is no number
    /// ("" for a random game) is kept as 0.
    /// </summary>
    private static int Number(string value)
    {
        int number;
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
        {
            return number;
        }
        return 0;
    }

    #endregion
}
