/*
 * Lets the player pick one of up to six difficulty levels for the BLUESKY_SIX and BLUESKY_NINE
 * answer types, and resume, restart or discard a saved unfinished game. When another page
 * broadcasts ON_SPECIAL_UPDATE naming this panel, OnUpdate fetches the level list from
 * AnswerService to fill the buttons. It also calls CheckDB, which reads the AnswerTemporaryData
 * SQLite table into Global_Data and marks the level that holds a saved game. A difficulty click
 * opens BlueSkyTablePanel only when no save exists; otherwise the continue bar slides in and
 * onLeaveBtnClick handles the choice. NowAnswerType is shared by all of these and is assigned only
 * in OnUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UIFrameWork;
using LitJson;
using Soduko.Tool;
using DG.Tweening;
using Soduko.Service;
using Soduko.Sql;
public class BlueSkySelectPanel : BaseUI
{
    void Awake()
    {
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;
        Title_Name = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        Title_Name.text = "";
        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            Back();
        });
        Level_Page = UnityHelper.Find(transform, "Level_Page");
        ButtonScroll = UnityHelper.Find(transform, "Level_Page/Scroll View").GetComponent<ScrollRect>();
        for (int i = 0; i < 6; i++)
        {
            // ButtonArray assumes the content's first six children are the Level_Btn buttons in
            // order, because clicks are bound by name while CheckDB and UpdateLevel_Page index the
            // array by position.
            ButtonArray[i] = ButtonScroll.content.GetChild(i).GetComponent<Button>();
            // j copies i + 1 because every lambda would otherwise capture the single loop
            // variable, and after the loop each button would report 7.
            int j = i + 1;
            RigisterBtnOnClick("Level_Page/Scroll View/Viewport/Content/Level_Btn_" + (i + 1), (go) =>
            {
                onDifficultyBtnClick(j);
            }); ;
        }
        BG = UnityHelper.Find(transform, "BG");
        // Clicking the dimmed background acts like the exit button (id 3): the continue bar slides
        // away and the saved game is left untouched.
        RigisterBtnOnClick(BG, (go) =>
        {
            onLeaveBtnClick(3);
        });
        ContinueBar = UnityHelper.Find(transform, "BG/ContinueBar");
        ContinueBtn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Continue_Btn").GetComponent<Button>();
        RestartBtn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Restart_Btn").GetComponent<Button>();
        GiveUpBtn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_GiveUp_Btn").GetComponent<Button>();
        ExitBtn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/ExitButton").GetComponent<Button>();
        RigisterBtnOnClick(ContinueBtn.transform, (go) =>
        {
            onLeaveBtnClick(0);
        });
        RigisterBtnOnClick(RestartBtn.transform, (go) =>
        {
            onLeaveBtnClick(1);
        });
        RigisterBtnOnClick(GiveUpBtn.transform, (go) =>
        {
            onLeaveBtnClick(2);
        });
        RigisterBtnOnClick(ExitBtn.transform, (go) =>
        {
            onLeaveBtnClick(3);
        });
        SudokuTips = UnityHelper.Find(transform, "BGhelp/kuang/tips").GetComponent<Text>();
        SudokuName = UnityHelper.Find(transform, "BGhelp/kuang/name").GetComponent<Text>();
        helpBtn = UnityHelper.Find(transform, "Titel/help").GetComponent<Button>();
        // The listener reads BGhelp when clicked, so assigning BGhelp a few lines below is in
        // time; the rule text and title are indexed by the current NowAnswerType.
        helpBtn.onClick.AddListener(() =>
        {
            SudokuTips.text = Global_Data.Instance.SpecialTips[(int)NowAnswerType];
            SudokuName.text = Name[(int)NowAnswerType]+"规则";
            BGhelp.gameObject.SetActive(true);
        });
        BGhelp = UnityHelper.Find(transform, "BGhelp").GetComponent<Button>();
        BGhelp.onClick.AddListener(() =>
        {
            BGhelp.gameObject.SetActive(false);
        });

        // Subscribed in Awake and removed only in OnDestroy, so the panel still receives updates
        // while it is closed.
        EventCenter.AddListener<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, OnUpdate);
    }

    
    /// <summary>
    /// Display names indexed by the integer value of AnswerType, since CheckDB, OnUpdate and the
    /// help button look them up with a cast, so the entry order must follow the enum.
    /// </summary>
    private string[] Name = new string[] { "", "", "对角线数独", "", "四宫数独", "奇偶数独", "杀手数独", "", "", "", "", "六宫数独", "杀手数独","数比数独", "六宫数独体验包", "九宫数独体验包", "", "", "", "", "" };
    /// <summary>
    /// Closes this panel and broadcasts ON_UPDATE with SpecialPanel as the target page and
    /// SpecialSelectPanel as the second argument.
    /// </summary>
    void Back()
    {
        CloseUI();
        EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "SpecialPanel", "SpecialSelectPanel");
    }
    #region 缓存

    public Button[] ButtonArray = new Button[6];

    #endregion
    // Use this for initialization
    void Start()
    {

    }

    Text Title_Name;
    private AnswerType NowAnswerType;
    Transform Level_Page;
    public ScrollRect ButtonScroll;
    /// <summary>
    /// Returns true when AnswerTemporaryData holds a row whose typeId equals NowAnswerType. The
    /// first such row is copied into record_Answer for that type and into the shared time, error,
    /// tips and resurgence counters, and the matching level button gets its marker. With isShow the
    /// continue bar is also filled and slid in. All markers are cleared first, so a discarded save
    /// leaves none behind.
    /// </summary>
    bool CheckDB(bool isShow)
    {
        for (int i = 0; i < 6; i++)
        {
            ButtonArray[i].transform.GetChild(4).gameObject.SetActive(false);
        }

        bool isLoad = false;
        // If the database cannot be opened nothing is read and false is returned, which callers
        // treat as no saved game.
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            var dataReader = DBManager.Instance.ReadFullTable("AnswerTemporaryData");
            if (dataReader != null)
            {
                while (dataReader.Read())
                {
                    if (dataReader.GetInt32(dataReader.GetOrdinal("typeId")) == (int)NowAnswerType) {
                        isLoad = true;
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].libraryId = dataReader.GetString(dataReader.GetOrdinal("libraryId"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex = dataReader.GetInt32(dataReader.GetOrdinal("buttonIndex")).ToString();
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].AnswerNum = dataReader.GetInt32(dataReader.GetOrdinal("AnswerNum")).ToString();
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].level= dataReader.GetInt32(dataReader.GetOrdinal("level"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].sudokuAnswer = dataReader.GetString(dataReader.GetOrdinal("sudokuAnswer"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].sudokuInfo = dataReader.GetString(dataReader.GetOrdinal("sudokuInfo"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].data = dataReader.GetString(dataReader.GetOrdinal("data"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].final_data = dataReader.GetString(dataReader.GetOrdinal("finaldata"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].association_data = dataReader.GetString(dataReader.GetOrdinal("associationdata"));
                        Global_Data.Instance.GameTimeIndex = dataReader.GetInt32(dataReader.GetOrdinal("gametime"));
                        Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                        Global_Data.Instance.errorIndex = dataReader.GetInt32(dataReader.GetOrdinal("errorindex"));
                        Global_Data.Instance.tipsIndex = dataReader.GetInt32(dataReader.GetOrdinal("tipsindex"));
                        Global_Data.Instance.haveTipsIndex = dataReader.GetInt32(dataReader.GetOrdinal("havetipsindex"));
                        Global_Data.Instance.resurgenceIndex = dataReader.GetInt32(dataReader.GetOrdinal("resurgenceIndex"));
                        
                        // The six type's fourth button starts difficulty 5 (see
                        // onDifficultyBtnClick), so a saved level 5 marks ButtonArray[3]; any
                        // other level L marks ButtonArray[L - 1], e.g. level 2 marks the second
                        // button.
                        if (NowAnswerType == AnswerType.BlUESKY_SIX && Global_Data.Instance.record_Answer[(int)NowAnswerType].level - 1 == 4) {
                            ButtonArray[3].transform.GetChild(4).gameObject.SetActive(true);
                        }
                        else {
                            ButtonArray[Global_Data.Instance.record_Answer[(int)NowAnswerType].level - 1].transform.GetChild(4).gameObject.SetActive(true);
                        }
                        
                        if (isShow)
                        {
                            Debuger.Log("有未完成关卡");
                            BG.gameObject.SetActive(true);
                            // The prompt joins the type name, the difficulty name at index level -
                            // 1 and the saved buttonIndex.
                            ContinueBar.GetChild(0).GetComponent<Text>().text = "您正在挑战<color=#FF0000>【" + Name[(int)NowAnswerType] +" "+ Global_Data.Instance.BlueSky_DifficultyName[Global_Data.Instance.record_Answer[(int)NowAnswerType].level-1] +  "难度-" + Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex + "】</color>\n是否继续？";
                            // Slides the bar up 820 units over 0.4 s; onLeaveBtnClick moves it
                            // down by the same amount, so the two offsets must stay equal.
                            ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, 820, 0), 0.4f);
                        }

                        // Only the first matching row is used.
                        break;
                    }
                }
            }
            else
            {
                // A null reader is taken to mean the table does not exist yet, so it is created
                // empty and the result stays false.
                Debuger.Log("创建题目缓存表");
                DBManager.Instance.CreateTable("AnswerTemporaryData", new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum","sudokuAnswer","sudokuInfo", "level", "data", "finaldata", "associationdata", "name", "gametime", "errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" },
                new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT","TEXT","INTEGER", "TEXT","TEXT","TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTGER" });
            }
            DBManager.Instance.CloseConnection();
        }
        return isLoad;
    }
    /// <summary>
    /// Acts only when the broadcast names this class. The title follows the passed answerType, and
    /// the level list is requested with type 11 for BLUESKY_SIX or 12 for BLUESKY_NINE (no type for
    /// any other). A successful reply fills the buttons through UpdateLevel_Page.
    /// </summary>
    void OnUpdate(string pageName, string comePageName, AnswerType answerType)
    {
        if (pageName == this.GetType().ToString())
        {
            Title_Name.text = Name[(int)answerType];

            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (answerType == AnswerType.BlUESKY_SIX) {
                dic.Add("type", 11);
            }
            else if (answerType == AnswerType.BlUESKY_NINE) {
                dic.Add("type", 12);
            }


            AnswerService.getLevelLibrary(this, dic,  (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    UpdateLevel_Page(obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });

            // Only an arrival from BlueSkyPanel adopts answerType and shows the continue prompt.
            // Other arrivals, such as Back in BlueSkyTablePanel, keep the stored NowAnswerType and
            // only refresh the saved-level marker. CheckDB is called right after the request is
            // issued, without waiting for its callback.
            if (comePageName == "BlueSkyPanel")
            {
                NowAnswerType = answerType;
                CheckDB(true);
            }
            else
            {
                CheckDB(false);
            }
        }
    }

    /// <summary>
    /// For the six type, button 4 is sent as difficulty 5: clicking Level_Btn_4 gives j = 4 and
    /// then id = 5. Other buttons pass their position 1 to 6. A saved game takes priority, because
    /// CheckDB(true) shows the continue prompt and the table opens only when none exists.
    /// </summary>
    public void onDifficultyBtnClick(int id)
    {
        if (id == 4 && AnswerType.BlUESKY_SIX == NowAnswerType) {
            id = 5;
        }
        if (!CheckDB(true))
        {
            if (id > 1)
            {
                var isFun = Global_Data.Instance.isFunPlay[(int)NowAnswerType];
            }
            // The table panel is opened before TOUCH_DIFFICULTY is broadcast, because it listens
            // for that event only while enabled.
            OpenUI("BlueSkyTablePanel");
            EventCenter.Broadcast<AnswerType, int>(eEventType.TOUCH_DIFFICULTY, NowAnswerType, id);
        }
        
    }

    /// <summary>
    /// Shows one button for each levelLibrary entry, up to six, and hides the rest. Each button
    /// shows the level and myNum/num. When myNum equals num (compared as text) the third child is
    /// shown, otherwise it is hidden; the fourth child is hidden in both cases.
    /// </summary>
    void UpdateLevel_Page(object obj) {
        if (obj == null)
        {
            return;
        }
        JsonData data = ((JsonData)obj);
        if (data == null)
        {
            return;
        }
        Debuger.Log(data.ToJson());
        int ToScrollCount = data["levelLibrary"].Count;
        for (int i = 0; i < ButtonArray.Length; i++)
        {
            if (i < ToScrollCount)
            {
                ButtonArray[i].gameObject.SetActive(true);
                ButtonArray[i].transform.GetChild(0).GetComponent<Text>().text = data["levelLibrary"][i]["level"] + "星难度";
                ButtonArray[i].transform.GetChild(1).GetComponent<Text>().text = "（" + data["levelLibrary"][i]["myNum"] + "/"+ data["levelLibrary"][i]["num"] + "）";
                if ((data["levelLibrary"][i]["myNum"]).ToString() == (data["levelLibrary"][i]["num"]).ToString())
                {
                    ButtonArray[i].transform.GetChild(2).gameObject.SetActive(true);
                    ButtonArray[i].transform.GetChild(3).gameObject.SetActive(false);
                }
                else
                {
                    ButtonArray[i].transform.GetChild(3).gameObject.SetActive(false);
                    ButtonArray[i].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
            else
            {
                ButtonArray[i].gameObject.SetActive(false);
            }
        }
        // Content height is 46 + count × 171 − 10; with six entries that is 46 + 1026 − 10 = 1062.
        ButtonScroll.content.sizeDelta = new Vector2(0, 46 + ToScrollCount * (151 + 20) - 10);
    }

    /// <summary>
    /// Drops repeat clicks until the slide-down tween completes; otherwise each click would start
    /// another 820-unit move.
    /// </summary>
    private bool buttonLock;
    /// <summary>
    /// id 0 continues and id 1 restarts the saved game; both open SixPanel or Answer_Panel by type
    /// and broadcast GAME_INFO with the saved buttonIndex. id 2 deletes this type's saved rows and
    /// clears the markers, and id 3 only closes the bar. Every id ends by sliding the bar down and
    /// hiding BG.
    /// </summary>
    public void onLeaveBtnClick(int id)
    {
        if (buttonLock)
            return;
        buttonLock = true;
        if (id == 0)
        {
            Debuger.Log("继续游戏");
            if (NowAnswerType == AnswerType.BlUESKY_SIX)
            {
                OpenUI("SixPanel");
            }
            else if (NowAnswerType == AnswerType.BlUESKY_NINE)
            {
                OpenUI("Answer_Panel");
            }
            
            // Within this method, the true here versus false in the restart branch is the only
            // difference between continuing and restarting.
            EventCenter.Broadcast<AnswerType, string, bool>(eEventType.GAME_INFO, NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex, true);

        }
        else if (id == 1)//重玩
        {
            if (NowAnswerType == AnswerType.BlUESKY_SIX)
            {
                OpenUI("SixPanel");
            }
            else if (NowAnswerType == AnswerType.BlUESKY_NINE)
            {
                OpenUI("Answer_Panel");
            }
            EventCenter.Broadcast<AnswerType, string, bool>(eEventType.GAME_INFO, NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex, false);

        }
        else if (id == 2)
        {
            for (int i = 0; i < 6; i++)
            {
                ButtonArray[i].transform.GetChild(4).gameObject.SetActive(false);
            }

            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                // Deletes only the rows whose typeId equals NowAnswerType, so saves of other types
                // remain.
                DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)NowAnswerType).ToString() });
            }
            DBManager.Instance.CloseConnection();

        }

        ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, -820, 0), 0.4f).OnComplete(() =>
        {
            BG.gameObject.SetActive(false);
            buttonLock = false;
        });
    }
    Transform BG;
    Transform ContinueBar;
    Button helpBtn;
    Button BGhelp;
    Text SudokuTips;
    Text SudokuName;
    Button ContinueBtn;
    Button RestartBtn;
    Button GiveUpBtn;
    Button ExitBtn;
    // Update is called once per frame
    void Update()
    {
        // Escape works as the back button only in the Windows player.
        if ((Application.platform == RuntimePlatform.WindowsPlayer && Input.GetKeyDown(KeyCode.Escape)))
        {
            Back();
        }
    }
    /// <summary>
    /// 释放资源
    /// </summary>
    public void OnDestroy()
    {
        EventCenter.RemoveListener<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, OnUpdate);
    }
}
