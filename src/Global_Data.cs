using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using LitJson;
using Soduko.Const;
using Soduko.Sql;
using UnityEngine;

/// <summary>
/// 全局数据: the game's state shared by every page, one instance for the run.
/// </summary>
public class Global_Data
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
    /// 红点时间: the day the target tab's red dot was last cleared.
    /// </summary>
    public DateTime redBallTime;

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
    /// 不支付: with it on, a diamond shortfall shows a tip (or the diamond page) instead of the
    /// NoMoneyUI store offer, and the recharge entries are hidden.
    /// </summary>
    public bool isNoPay = false;

    #endregion

    #region 设置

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

    #endregion

    #region 会员与广告

    /// <summary>
    /// 去广告时长: the seconds one banner-free purchase lasts (the server's ShieldBannerAdsSeconds).
    /// </summary>
    private int outBannerSeconds = 1800;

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
        return DateTime.Now < time.AddSeconds(outBannerSeconds);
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
    /// 保存引导进度: the guide step Main_Panel replays on its next start (0 = none), kept in
    /// PlayerPrefs under Constant.KeyValueDB + KeyValuName.GuideJinDu.
    /// </summary>
    public void SaveGuidePlan(int plan)
    {
        PlayerPrefs.SetInt(Constant.KeyValueDB + KeyValuName.GuideJinDu, plan);
        PlayerPrefs.Save();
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
