/*
 * Difficulty-selection screen for one special Sudoku variant. An ON_SPECIAL_UPDATE event drives
 * OnUpdate, which sets the title and help text, asks AnswerService for the variant's level library
 * and fills up to six difficulty buttons through UpdateLevel_Page. It then checks the local SQLite
 * table AnswerTemporaryData for an unfinished game. CheckDB copies any saved row into Global_Data
 * and can raise a continue/restart/give-up dialog; onDifficultyBtnClick starts a new puzzle only
 * when no saved row exists. onLeaveBtnClick opens the board panel matching the variant, deletes
 * the saved row, or just dismisses the dialog, and NowAnswerType is the state all of these share.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using UIFrameWork;
using System.Data;
using Soduko.Service;
using Soduko.Tool;
using Soduko.Sql;

public class SpecialSelectPanel : BaseUI
{
    /// <summary>
    /// 难易选择按钮
    /// </summary>
    public Button[] ButtonArray = new Button[6];

    /// <summary>
    /// 标题
    /// </summary>
    private Text Title_Name;
    /// <summary>
    /// 数独类型
    /// </summary>
    AnswerType NowAnswerType;


    private Transform Level_Page;
    /// <summary>
    /// 难度滚动条
    /// </summary>
    public ScrollRect ButtonScroll;
    /// <summary>
    /// 继续、重新开始、放弃 面板
    /// </summary>
    private Transform BG;
    /// <summary>
    /// 继续UI
    /// </summary>
    private Transform ContinueBar;
    private Button helpBtn;
    private Button BGhelp;
    private Text SudokuTips;
    private Text SudokuName;
    private Button ContinueBtn;
    private Button RestartBtn;
    private Button GiveUpBtn;
    private Button ExitBtn;
    /// <summary>
    /// 解锁全部难度
    /// </summary>
    private Button AllBuy;


    /// <summary>
    /// Indexed directly by (int)AnswerType for the title, help heading and continue prompt, so each
    /// position must match the enum's numeric value.
    /// </summary>
    string[] Name = {
            "", "", "对角线数独", "", "四宫数独", "奇偶数独", "杀手数独", "", "", "", "", "六宫数独", "杀手数独",
            "数比数独", "", "", "四宫对角线", "四宫奇偶", "四宫杀手", "六宫对角线", "六宫奇偶", "六宫杀手",  "四宫数比",
            "六宫数比", "", "", "", "四宫连续", "六宫连续", "连续数独", "", "", "", "", "", "", "", "", "", "" };

    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        Title_Name = UIFrameWork.UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        Title_Name.text = "";

        // Title bar back button; Back closes the panel and tells the previous page to refresh.
        RigisterBtnOnClick("Titel/return_Button", delegate (PointerEventData go) { Back(); });


        Level_Page = UIFrameWork.UnityHelper.Find(transform, "Level_Page");
        ButtonScroll = UIFrameWork.UnityHelper.Find(transform, "Level_Page/Scroll View").GetComponent<ScrollRect>();



        // Children are taken by position, so the scroll content must hold the six level buttons as
        // its first six children, named Level_Btn_1 to Level_Btn_6 for the registrations below.
        for (int i = 0; i < 6; i++)
        {
            ButtonArray[i] = ButtonScroll.content.GetChild(i).GetComponent<Button>();
            // Copying to index gives each closure its own 1-based difficulty; capturing i would
            // leave every handler with the loop's final value 6.
            int index = i + 1;
            RigisterBtnOnClick("Level_Page/Scroll View/Viewport/Content/Level_Btn_" + (i + 1), delegate (PointerEventData go) { onDifficultyBtnClick(index); });
        }

        BG = UIFrameWork.UnityHelper.Find(transform, "BG");
        // Tapping the dimmed backdrop behaves like the exit button (id 3), only sliding the dialog
        // away.
        RigisterBtnOnClick(BG, delegate (PointerEventData go) { onLeaveBtnClick(3); });

        ContinueBar = UIFrameWork.UnityHelper.Find(transform, "BG/ContinueBar");

        ContinueBtn = UIFrameWork.UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Continue_Btn").GetComponent<Button>();
        RestartBtn = UIFrameWork.UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Restart_Btn").GetComponent<Button>();
        GiveUpBtn = UIFrameWork.UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_GiveUp_Btn").GetComponent<Button>();
        ExitBtn = UIFrameWork.UnityHelper.Find(transform, "BG/ContinueBar/All_Button/ExitButton").GetComponent<Button>();


        // Ids 0 to 3 map to continue, restart, give up and exit in onLeaveBtnClick.
        RigisterBtnOnClick(ContinueBtn.transform, delegate (PointerEventData go) { onLeaveBtnClick(0); });
        RigisterBtnOnClick(RestartBtn.transform, delegate (PointerEventData go) { onLeaveBtnClick(1); });
        RigisterBtnOnClick(GiveUpBtn.transform, delegate (PointerEventData go) { onLeaveBtnClick(2); });
        RigisterBtnOnClick(ExitBtn.transform, delegate (PointerEventData go) { onLeaveBtnClick(3); });


        SudokuTips = UIFrameWork.UnityHelper.Find(transform, "BGhelp/kuang/tips").GetComponent<Text>();
        SudokuName = UIFrameWork.UnityHelper.Find(transform, "BGhelp/kuang/name").GetComponent<Text>();
        helpBtn = UIFrameWork.UnityHelper.Find(transform, "help").GetComponent<Button>();
        // Text is built from NowAnswerType at click time, so the help reflects whichever variant
        // was last stored; BGhelp is read inside the lambda, and it is assigned below during
        // Awake.
        helpBtn.onClick.AddListener(() =>
        {
            SudokuTips.text = Global_Data.Instance.SpecialTips[(int)NowAnswerType];
            SudokuName.text = Name[(int)NowAnswerType] + "规则";
            BGhelp.gameObject.SetActive(true);
        });

        BGhelp= UIFrameWork.UnityHelper.Find(transform, "BGhelp").GetComponent<Button>();

        // Tapping anywhere on the help overlay closes it.
        BGhelp.onClick.AddListener(() =>
        {
            BGhelp.gameObject.SetActive(false);
        });

        AllBuy = UIFrameWork.UnityHelper.Find(transform, "Titel/Buy").GetComponent<Button>();
        // Opens the purchase UI, then broadcasts the Special_Button entry whose answerType matches
        // the current variant.
        AllBuy.onClick.AddListener(() =>
        {
            UIManager.instance.ShowUI("SpecialBuyUI");
            EventCenter.Broadcast<Special_Button>(eEventType.SPECIAL_NOCLICK, Global_Data.Instance.SB_List.Find(a => a.answerType == NowAnswerType));
        });

        // Removed again in OnDestroy; OnUpdate is how this panel receives its variant and source
        // page.
        EventCenter.AddListener<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, OnUpdate);  
    }
    void Back()
    {
        // The broadcast names the page to refresh first and this panel as the source, the same
        // (pageName, comePageName) order OnUpdate expects.
        CloseUI();
        EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "SpecialPanel", "SpecialSelectPanel");
    }
    void Start()
    {

    }
    /// <summary>
    /// Returns true when AnswerTemporaryData holds a row whose typeId equals NowAnswerType; isShow
    /// additionally opens the continue dialog. Even with isShow false, the saved fields are copied
    /// into Global_Data and the matching level button's child 4 marker is shown.
    /// </summary>
    bool CheckDB(bool isShow)
    {
        // Markers are cleared first so a button stays marked only if the current variant still has
        // a saved row.
        for (int i = 0; i < 6; i++)
        {
            ButtonArray[i].transform.GetChild(4).gameObject.SetActive(false);
        }


        bool isContinue = false;//断点

        // If the database cannot be opened the method skips everything and returns false, which
        // lets onDifficultyBtnClick start a new game.
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            // A null reader is treated as a missing table, which the else branch creates.
            IDataReader reader = DBManager.Instance.ReadFullTable("AnswerTemporaryData");

            if (reader != null)
            {
                while (reader.Read())
                {
                    // Only the first row for this variant is used; the break below stops the scan.
                    if (reader.GetInt32(reader.GetOrdinal("typeId")) == (int)NowAnswerType)
                    {
                        isContinue = true;

                        Global_Data.Instance.record_Answer[(int)NowAnswerType].libraryId = reader.GetString(reader.GetOrdinal("libraryId"));

                        // buttonIndex and AnswerNum are stored as INTEGER columns but kept as
                        // strings in record_Answer.
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex = reader.GetInt32(reader.GetOrdinal("buttonIndex")).ToString();
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].AnswerNum = reader.GetInt32(reader.GetOrdinal("AnswerNum")).ToString();

                        Global_Data.Instance.record_Answer[(int)NowAnswerType].level = reader.GetInt32(reader.GetOrdinal("level"));

                        Global_Data.Instance.record_Answer[(int)NowAnswerType].sudokuAnswer = reader.GetString(reader.GetOrdinal("sudokuAnswer"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].sudokuInfo = reader.GetString(reader.GetOrdinal("sudokuInfo"));

                        Global_Data.Instance.record_Answer[(int)NowAnswerType].data = reader.GetString(reader.GetOrdinal("data"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].final_data = reader.GetString(reader.GetOrdinal("finaldata"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].association_data = reader.GetString(reader.GetOrdinal("associationdata"));

                        Global_Data.Instance.GameTimeIndex = reader.GetInt32(reader.GetOrdinal("gametime"));
                        // Keeps an int copy of the restored elapsed time alongside GameTimeIndex.
                        Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;

                        Global_Data.Instance.errorIndex=reader.GetInt32(reader.GetOrdinal("errorindex"));
                        Global_Data.Instance.tipsIndex=reader.GetInt32(reader.GetOrdinal("tipsindex"));
                        Global_Data.Instance.haveTipsIndex=reader.GetInt32(reader.GetOrdinal("havetipsindex"));
                        Global_Data.Instance.resurgenceIndex = reader.GetInt32(reader.GetOrdinal("resurgenceIndex"));
                        // level is 1-based, so level 3 marks ButtonArray[2]; the stored level must
                        // be 1 to 6.
                        ButtonArray[Global_Data.Instance.record_Answer[(int)NowAnswerType].level - 1].transform.GetChild(4).gameObject.SetActive(true);

                        if (isShow)
                        {
                            Debuger.Log("有未完成关卡");
                            BG.gameObject.SetActive(true);
                            // The prompt combines the variant name, the difficulty name at index
                            // level-1 and the puzzle's buttonIndex.
                            ContinueBar.GetChild(0).GetComponent<Text>().text = "您正在挑战<color=#FF0000>【" + Name[(int)NowAnswerType] + " " + Global_Data.Instance.DifficultyName[Global_Data.Instance.record_Answer[(int)NowAnswerType].level - 1] + "难度-" + Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex + "】</color>\n是否继续？";
                            // Slides the bar up by 820 units over 0.4 s; onLeaveBtnClick slides it
                            // back by the same amount, so the two moves must stay paired.
                            ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, 820, 0), 0.4f);
                        }

                        break;
                    }
                }            
            }
            else
            {
                Debuger.Log("创建题目缓存表");
                // Column names and types are parallel arrays of 16 entries and must stay in the
                // same order as each other.
                DBManager.Instance.CreateTable("AnswerTemporaryData", new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata", "associationdata", "name", "gametime" ,"errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" }, new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTGER" });
            }
        
            // Reached after both the read and the create branch, so the connection opened above is
            // closed either way.
            DBManager.Instance.CloseConnection();

        }



        return isContinue;
    }
    /// <summary>
    /// 进入ui背景
    /// </summary>
    void OnUpdate(string pageName, string comePageName, AnswerType answerType)
    {

        // Ignores events addressed to other pages; GetType().ToString() yields this class name.
        if (pageName == this.GetType().ToString())
        {
            // Reports the page start under a name that includes the variant.
            TalkingdataManager.Instance.PageBegin("SpecialPanel_"+answerType.ToString());

            Title_Name.text = Name[(int)answerType];
            helpBtn.transform.GetComponent<Text>().text = "什么是" + Name[(int)answerType] + "？";
            // The underline under the help link uses twice as many underscores as the link text
            // has characters, e.g. 8 characters give 16 underscores.
            int length = helpBtn.transform.GetComponent<Text>().text.Length;

            string str = "";
            for (int i = 0; i < length * 2; i++)
                str += "_";
            helpBtn.transform.GetChild(0).GetComponent<Text>().text = str;

            // The purchase button hides when the variant is already unlocked or playable through
            // VIP; this method only hides it.
            Special_Button _temp= Global_Data.Instance.SB_List.Find(a => a.answerType == answerType);
            if (!_temp.islock || _temp.vipFunPlay)
            {
                AllBuy.gameObject.SetActive(false);
            }

            // All buttons stay hidden until the server reply arrives; UpdateLevel_Page re-shows
            // those it has data for.
            for (int i = 0; i < ButtonArray.Length; i++)
            {
                ButtonArray[i].gameObject.SetActive(false);
            }



            Dictionary<string, System.Object> getLevelLibrary = new Dictionary<string, System.Object>();

            // The server type code differs from the enum value: four variants have fixed codes,
            // other values of 16 and above send value minus 1 (e.g. 20 sends 19), and the rest
            // send value plus 1 (e.g. 5 sends 6).
            if (answerType == AnswerType.SPECIAL_SIX)
                getLevelLibrary.Add("type", 10);
            else if (answerType == AnswerType.SPECIAL_CONTINUE_FOUR)
                getLevelLibrary.Add("type", 37);            
            else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
                getLevelLibrary.Add("type", 38);
           else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
                getLevelLibrary.Add("type", 39);
            else if ((int)answerType >= 16)
                getLevelLibrary.Add("type", (int)answerType - 1);
  
            else
            {
                getLevelLibrary.Add("type", (int)answerType + 1);
                Debuger.Log("type:" + ((int)answerType + 1));
            }
            
            // The callback passes the whole reply to UpdateLevel_Page only when
            // CommonUtil.getStatus reports "success"; otherwise a failure tip is shown and the
            // buttons stay hidden.
            AnswerService.getLevelLibrary(this,getLevelLibrary,(obj) => {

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

            // NowAnswerType is replaced only when arriving from SpecialPanel; from any other page
            // the stored variant is kept and its save is checked without the dialog, while the
            // request above always uses the event's answerType.
            if (comePageName == "SpecialPanel")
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
    /// 选择难度
    /// </summary>
    /// <param name="id"></param>
    public void onDifficultyBtnClick(int id)
    {
        // When a saved game exists, CheckDB(true) opens the continue dialog instead, so a new
        // puzzle starts only when there is no saved row; id is the 1-based difficulty.
        if (!CheckDB(true))
        {
            OpenUI("Answer_Table_Panel");
            // Broadcasts the variant and 1-based difficulty after opening Answer_Table_Panel.
            EventCenter.Broadcast(eEventType.TOUCH_DIFFICULTY, NowAnswerType, id);
        }

    }
    void UpdateLevel_Page(object obj)
    {

        if (obj == null)
        {
            return;
        }

        // The cast throws unless the reply is a LitJson JsonData.
        JsonData data = (JsonData)obj;

        if (data == null)
        {
            return;
        }
        Debuger.Log(data.ToJson());

        // data must contain levelLibrary as an array whose entries each carry myNum and num.
        int length = data["levelLibrary"].Count;

        //如果当前数据量少于默认数量 某些按钮则不显示
        for (int i = 0; i < ButtonArray.Length; i++)
        {
            if (i < length)
            {
                ButtonArray[i].gameObject.SetActive(true);
                ButtonArray[i].transform.GetChild(1).GetComponent<Text>().text = "（" + data["levelLibrary"][i]["myNum"] + "/" + data["levelLibrary"][i]["num"] + "）";
                // Counts are compared as strings; when myNum equals num child 2 is shown, and
                // child 3 is hidden in both branches.
                if (data["levelLibrary"][i]["myNum"].ToString() == data["levelLibrary"][i]["num"].ToString())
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
        // Content height grows by 171 per shown level, e.g. 6 levels give 46 + 6 × 171 − 10 =
        // 1062.
        ButtonScroll.content.sizeDelta = new Vector2(0, (46 + length * (150 + 21) - 10));
    }
    /// <summary>
    /// Set while the dialog tween runs and cleared in its completion callback, so repeated taps
    /// during the 0.4 s slide are ignored.
    /// </summary>
    bool buttonLock = false;
    /// <summary>
    ///  退出UI界面按钮
    /// </summary>
    public void onLeaveBtnClick(int id)
    {
        if (buttonLock)
            return;
        buttonLock = true;

        // Continue and restart open the same board panel for each variant and differ only in the
        // last GAME_INFO argument; a variant matching no branch opens no panel but still
        // broadcasts.
        if (id == 0)
        {
            Debuger.Log("继续游戏");

            if (NowAnswerType == AnswerType.SPECIAL_DIAGONAL)
            {
                OpenUI("DiagonalPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_FOUR || NowAnswerType == AnswerType.SPECIAL_FOUR_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_FOUR_PARITY || NowAnswerType == AnswerType.SPECIAL_FOUR_KILLER || NowAnswerType == AnswerType.SPECIAL_FOUR_GREATERTHAN|| NowAnswerType == AnswerType.SPECIAL_CONTINUE_FOUR)
            {
                OpenUI("FourPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_PARITY)
            {
                OpenUI("ParityPanel");

            }else if (NowAnswerType == AnswerType.SPECIAL_SIX || NowAnswerType == AnswerType.SPECIAL_SIX_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_SIX_PARITY || NowAnswerType == AnswerType.SPECIAL_SIX_KILLER || NowAnswerType == AnswerType.SPECIAL_SIX_GREATERTHAN||NowAnswerType==AnswerType.SPECIAL_CONTINUE_SIX)
            {
                OpenUI("SixPanel");

            }else if (NowAnswerType == AnswerType.SPECIAL_KILLER)
            {
                OpenUI("KillerPanel");

            }else if (NowAnswerType == AnswerType.SPECIAL_GREATERTHAN)
            {
                OpenUI("GreaterthanPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_CONTINUE_NINE)
            {
                OpenUI("ContinuePanel");

            }
            //游戏主界面开始游戏
            EventCenter.Broadcast(eEventType.GAME_INFO, NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex, true);

            
        }
        else if (id == 1)
        {
            if (NowAnswerType == AnswerType.SPECIAL_DIAGONAL)
            {
                OpenUI("DiagonalPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_FOUR || NowAnswerType == AnswerType.SPECIAL_FOUR_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_FOUR_PARITY || NowAnswerType == AnswerType.SPECIAL_FOUR_KILLER || NowAnswerType == AnswerType.SPECIAL_FOUR_GREATERTHAN || NowAnswerType == AnswerType.SPECIAL_CONTINUE_FOUR)
            {
                OpenUI("FourPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_PARITY)
            {
                OpenUI("ParityPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_SIX || NowAnswerType == AnswerType.SPECIAL_SIX_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_SIX_PARITY || NowAnswerType == AnswerType.SPECIAL_SIX_KILLER || NowAnswerType == AnswerType.SPECIAL_SIX_GREATERTHAN|| NowAnswerType==AnswerType.SPECIAL_CONTINUE_SIX)
            {
                OpenUI("SixPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_KILLER)
            {
                OpenUI("KillerPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_GREATERTHAN)
            {
                OpenUI("GreaterthanPanel");

            }
            else if (NowAnswerType == AnswerType.SPECIAL_CONTINUE_NINE)
            {
                OpenUI("ContinuePanel");

            }
            //游戏主界面开始游戏 题目是新的
            EventCenter.Broadcast(eEventType.GAME_INFO, NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex, false);


        }
        else if (id == 2)
        {

            // Give up clears every in-progress marker and deletes this variant's saved row, so the
            // next difficulty tap starts a new game.
            for (int i = 0; i < 6; i++)
            {
                ButtonArray[i].transform.GetChild(4).gameObject.SetActive(false);
            }


            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)NowAnswerType).ToString() });
            }
            DBManager.Instance.CloseConnection();
        }
        // Every id, including 3 (exit), ends by sliding the bar back down and hiding the backdrop
        // once the tween completes.
        ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, -820, 0), 0.4f).OnComplete(delegate ()
        {
            BG.gameObject.SetActive(false);
            buttonLock = false;
        });

    }




    /// <summary>
    /// On Android the Escape (back) key closes the top layer first: the continue dialog, then the
    /// help overlay, otherwise the whole panel.
    /// </summary>
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (BG.gameObject.activeSelf)
            {
                onLeaveBtnClick(3);
            }
            else if (BGhelp.gameObject.activeSelf)
            {
                BGhelp.gameObject.SetActive(false);
            }
            else
            {
                Back();
            }
        }
    }



    public void OnDestroy()
    {
        // Pairs with the AddListener in Awake so a destroyed panel no longer receives
        // ON_SPECIAL_UPDATE.
        EventCenter.RemoveListener<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, OnUpdate);

    }
}
