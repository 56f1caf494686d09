/*
 * Drives the level-select screen for two puzzle sets, little cards and exercises, each with its
 * own tab, scroll list of numbered buttons and fetched-once flag. Choosing a tab through
 * onBarBtnClick sets NowIndex and NowAnswerType together. PostPage then either reuses the buttons
 * already built or asks the server for the library list, builds buttons with CreateAnswerButton
 * and then runs CheckDB. CheckDB looks in the local SQLite table AnswerTemporaryData for a saved
 * unfinished puzzle of the current type, loads it into Global_Data, marks its button and can slide
 * up a continue popup. The popup's buttons go through onLeaveBtnClick, and an ON_UPDATE event
 * resets the flags and reloads the screen.
 */
using DG.Tweening;
using LitJson;
using Sql = Soduko.Sql;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class Pig_Select_Panel : BaseUI
{
    private Button[] Bar_Btn = new Button[2];
    /// <summary>
    /// Kept in step with NowIndex by onBarBtnClick; its int value indexes Global_Data.record_Answer
    /// and is compared with the typeId column of the saved-game table.
    /// </summary>
    private AnswerType NowAnswerType = AnswerType.PIG_LITTLECARD;//火星猪小卡片是0 火星猪练习册是1
    private Text Title_Name;
    /// <summary>
    /// Selected tab, 0 or 1. OnUpdate writes -1 here before calling onBarBtnClick so its same-tab
    /// early return does not skip the reload. Because it starts at 0, a click on tab 0 returns
    /// early until something sets it to -1.
    /// </summary>
    private int NowIndex = 0;
    private Transform Level_Page;
    public ScrollRect LevelScroll;
    /// <summary>
    /// Buttons for tab 0 are kept in build order, so position k holds the button labelled k+1;
    /// CheckDB and onLeaveBtnClick index it with the saved buttonIndex minus one.
    /// </summary>
    public List<Answer_Button> list_Answer_Btn_littlecard = new List<Answer_Button>();
    private Transform Exercise_Page;
    public ScrollRect ExerciseScroll;
    public List<Answer_Button> list_Answer_Btn_exercise = new List<Answer_Button>();
    private Transform BG;
    private Transform Level_ContinueBar;//火星小猪关卡选择继续菜单
    private Button Level_Continue_Btn;//关卡选择继续菜单继续按钮
    private Button Level_Restart_Btn;//关卡选择继续菜单重新开始按钮
    private Button Level_GiveUp_Btn;//关卡选择继续菜单放弃挑战按钮
    private Button ExitButton; //关卡选择继续菜单离开按钮


    /// <summary>
    /// Cleared when a popup choice is taken and set back only when the 0.4 s slide-down tween
    /// completes, so clicks made during the animation are dropped.
    /// </summary>
    private bool canTouch = true;
    /// <summary>
    /// Set only after a successful fetch for tab 0; while it is true, PostPage skips the server
    /// call and only rechecks the database.
    /// </summary>
    private bool LittlePageUpdate = false;//小卡片是否已经获取过数据
    private bool ExercisesUpdate = false;//练习册是否已经获取过数据


    private void Awake()
    {
        currentUIType.type = UIFormType.Normal; //是否隐藏之前界面
        currentUIType.mode = UIFormShowMode.Normal;//叠加态
        currentUIType.lucenyType = UIFormLucenyType.Lucency; //半透明的


        //两个标签页
        Bar_Btn[0] = UnityHelper.Find(transform, "PatternSelect/CustomsPass_Btn").GetComponent<Button>();//小卡片
        Bar_Btn[1] = UnityHelper.Find(transform, "PatternSelect/Exercise_Btn").GetComponent<Button>();//练习册


        //标题处的文字 
        Title_Name = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();


        //返回按钮
        RigisterBtnOnClick("Titel/return_Button", go =>
        {
            CloseUI();
        });
        //火星猪小卡片
        RigisterBtnOnClick("PatternSelect/CustomsPass_Btn", go =>
        {
            onBarBtnClick(0);
        });
        //火星猪练习简
        RigisterBtnOnClick("PatternSelect/Exercise_Btn", go =>
        {
            onBarBtnClick(1);
        });


        //两个滑动列表
        Level_Page = UnityHelper.Find(transform, "Level_Page");//火星猪小卡片关卡选择页
        LevelScroll = UnityHelper.Find(transform, "Level_Page/Scroll View").GetComponent<ScrollRect>();
        Exercise_Page = UnityHelper.Find(transform, "Exercise_Page");//火星猪练习册界面
        ExerciseScroll = UnityHelper.Find(transform, "Exercise_Page/Scroll View").GetComponent<ScrollRect>();


        //弹窗部分
        BG = UnityHelper.Find(transform, "BG");
        RigisterBtnOnClick(BG, go =>
        {
            CloseBGAll();
        });
        Level_ContinueBar = UnityHelper.Find(transform, "BG/ContinueBar");
        Level_Continue_Btn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Continue_Btn").GetComponent<Button>();
        Level_Continue_Btn.gameObject.AddComponent<Btn_Color_Changing>();
        Level_Restart_Btn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Restart_Btn").GetComponent<Button>();
        Level_Restart_Btn.gameObject.AddComponent<Btn_Color_Changing>();
        Level_GiveUp_Btn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_GiveUp_Btn").GetComponent<Button>();
        Level_GiveUp_Btn.gameObject.AddComponent<Btn_Color_Changing>();
        ExitButton = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/ExitButton").GetComponent<Button>();
        ExitButton.gameObject.AddComponent<Btn_Color_Changing>();


        RigisterBtnOnClick(Level_Continue_Btn.transform, go =>
        {
            onLeaveBtnClick(0);
        });
        RigisterBtnOnClick(Level_Restart_Btn.transform, go =>
        {
            onLeaveBtnClick(1);
        });
        RigisterBtnOnClick(Level_GiveUp_Btn.transform, go =>
        {
            onLeaveBtnClick(2);
        });
        RigisterBtnOnClick(ExitButton.transform, go =>
        {
            onLeaveBtnClick(3);
        });


        // Paired with the RemoveListener in OnDestroy; OnUpdate ignores events whose page name is
        // not this class's type name.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void Start()
    {
        // Only the exercise page is hidden here; the little-card page stays as the scene left it
        // until onBarBtnClick toggles the two.
        Exercise_Page.gameObject.SetActive(false);
    }
    private void OnUpdate(string pageName, string comePageName)
    {
        if (pageName == GetType().ToString())
        {
            Debuger.Log("收到了刷新信息" + pageName + "--" + comePageName);
            // Arriving from Main_Panel, both tabs are refetched, both scrolls go back to the top,
            // and the little-card tab opens with the continue popup allowed.
            if (comePageName == "Main_Panel")
            {
                NowIndex = -1;
                NowAnswerType = AnswerType.PIG_LITTLECARD;
                LittlePageUpdate = false;
                ExercisesUpdate = false;
                LevelScroll.verticalNormalizedPosition=1;
                ExerciseScroll.verticalNormalizedPosition=1;
                onBarBtnClick(0);
            }
            else
            {
                // Returning from any other page, the current tab is rebuilt with upBar false, so
                // CheckDB only marks the saved button and does not raise the popup.
                LittlePageUpdate = false;
                ExercisesUpdate = false;
                // NowIndex is stashed and then set to -1, so onBarBtnClick does not return early
                // for the same tab.
                int a = NowIndex;
                NowIndex = -1;
                onBarBtnClick(a, false);
            }      
        }
    }
    //只保留离开按钮
    private void CloseBGAll()
    {
        // Clicking the dimmed background acts like the popup's exit button, id 3, which only
        // slides the popup away.
        onLeaveBtnClick(3);
    }
    /// <summary>
    /// 检查是否有本地的数据
    /// </summary>
    /// <param name="isShow"></param>
    /// <returns></returns>
    private bool CheckDB(bool isShow)
    {
        bool isContinue = false;
        if (Sql.DBManager.Instance.OpenSQLite("sqlite4unity"))//如果成功打开了数据库
        {
            System.Data.IDataReader read = Sql.DBManager.Instance.ReadFullTable("AnswerTemporaryData");//读取匹配类型的列
            if (read != null)
            {
                while (read.Read())
                {
                    if (read.GetInt32(read.GetOrdinal("typeId")) == (int)NowAnswerType)
                    {
                        isContinue = true;
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].libraryId = read.GetString(read.GetOrdinal("libraryId"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex = read.GetInt32(read.GetOrdinal("buttonIndex")).ToString();
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].AnswerNum = read.GetInt32(read.GetOrdinal("AnswerNum")).ToString();
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].level = read.GetInt32(read.GetOrdinal("level"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].sudokuAnswer = read.GetString(read.GetOrdinal("sudokuAnswer"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].sudokuInfo = read.GetString(read.GetOrdinal("sudokuInfo"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].data = read.GetString(read.GetOrdinal("data"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].final_data = read.GetString(read.GetOrdinal("finaldata"));
                        Global_Data.Instance.record_Answer[(int)NowAnswerType].association_data = read.GetString(read.GetOrdinal("associationdata"));
                        Global_Data.Instance.GameTimeIndex = read.GetInt32(read.GetOrdinal("gametime"));
                        Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                        Global_Data.Instance.errorIndex = read.GetInt32(read.GetOrdinal("errorindex"));
                        Global_Data.Instance.tipsIndex = read.GetInt32(read.GetOrdinal("tipsindex"));
                        Global_Data.Instance.haveTipsIndex = read.GetInt32(read.GetOrdinal("havetipsindex"));
                        Global_Data.Instance.resurgenceIndex = read.GetInt32(read.GetOrdinal("resurgenceIndex"));
                        if (NowIndex == 0)
                        {
                            // The button lists must already be built, which is why PostPage calls
                            // CheckDB after CreateAnswerButton; for example, a buttonIndex of "5"
                            // marks list element 4.
                            list_Answer_Btn_littlecard[int.Parse(Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex) - 1].transform.GetChild(3).gameObject.SetActive(true);
                        }
                        else if (NowIndex == 1)
                        {
                            list_Answer_Btn_exercise[int.Parse(Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex) - 1].transform.GetChild(3).gameObject.SetActive(true);
                        }
                        if (isShow)
                        {
                            BG.gameObject.SetActive(true);
                            Level_ContinueBar.GetChild(0).GetComponent<Text>().text = "您正在挑战<color=#FF0000>【" + (NowIndex == 0 ? "火星猪小卡片" : "火星猪练习册") + "-" + Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex + "】</color>\n是否继续？";
                            // The move is relative. onLeaveBtnClick moves the bar by -820, so each
                            // show must be matched by one dismissal for the bar to end where it
                            // started.
                            Level_ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, 820, 0), 0.4f);
                        }
                        Debuger.Log("有未完成关卡");
                        break;
                    }
                }
            }
            else//如果没有creat这张表
            {
                Debuger.Log("创建题目缓存表");
                Sql.DBManager.Instance.CreateTable("AnswerTemporaryData",
               new string[]
                { "typeId",
               "libraryId",
               "buttonIndex",
               "AnswerNum",
               "sudokuAnswer",
               "sudokuInfo",
               "level",
               "data",
               "finaldata",
                "associationdata",
               "name",
               "gametime",
               "errorindex",
               "tipsindex",
               "havetipsindex",
               "resurgenceIndex"
                },
               new string[]
               {
               "INTEGER",
               "TEXT",
               "INTEGER",
               "INTEGER",
               "TEXT",
               "TEXT",
               "INTEGER",
               "TEXT",
               "TEXT",
               "TEXT",
               "TEXT",
               "INTEGER",
               "INTEGER",
               "INTEGER",
               "INTEGER",
               "INTEGER"
               });
            }
        }
        Sql.DBManager.Instance.CloseConnection();//关闭连接
        return isContinue;
    }
    /// <summary>
    /// 向服务器发送信息
    /// </summary>
    private void PostPage(int index,bool isCheckDB=true)
    {
        // If the tab was already filled by an earlier successful fetch, its buttons are kept and
        // only the saved-game check runs.
        if ((index == 0 && LittlePageUpdate) || (index == 1 && ExercisesUpdate))
        {
            CheckDB(isCheckDB);
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        if (index == 0)
        {
            // Server library type: "7" for the little cards, "7_1" for the exercises; the level
            // sent is always 1 here.
            data.Add("type", "7");
        }
        else
        {
            data.Add("type", "7_1");
        }

        data.Add("level", 1);

        AnswerService.getSudokuLibraryUserInfo(this, data, delegate (object obj)
        {
            // A reply for a tab that is no longer selected is ignored, so that tab is fetched again.
            if (index != NowIndex)
            {
                return;
            }
            // The loaded flag is set only on success, so a failed request is retried the next time
            // the tab is selected.
            if ("success".Equals(CommonUtil.getStatus(obj)))
            {
                if (index == 0)
                {
                    LittlePageUpdate = true;
                }
                else if (index == 1)
                {
                    ExercisesUpdate = true;
                }
                Debuger.Log(((JsonData)obj).ToJson());
                // Buttons are built before CheckDB because CheckDB indexes into the new list.
                CreateAnswerButton(obj);
                //检查数据库里面是否有该类型数据存在
                CheckDB(isCheckDB);
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败");
            }
        });
    }

    /// <summary>
    /// 创建谜题按钮
    /// </summary>
    /// <param name="obj"></param>
    private void CreateAnswerButton(object obj)
    {
        //先销毁填充的所有button
        if (NowIndex == 0)
        {
            // The current tab's old buttons are destroyed and its list cleared before the reply is
            // read, so a null reply leaves the tab empty.
            int a = list_Answer_Btn_littlecard.Count;
            for (int i = 0; i < a; i++)
            {
                Destroy(list_Answer_Btn_littlecard[i].gameObject);
            }
            list_Answer_Btn_littlecard.Clear();
        }
        else
        {
            int a = list_Answer_Btn_exercise.Count;
            for (int i = 0; i < a; i++)
            {
                Destroy(list_Answer_Btn_exercise[i].gameObject);
            }
            list_Answer_Btn_exercise.Clear();
        }

        JsonData js = (JsonData)obj;
        if (null == js)
        {
            return;
        }

        // The element count under suoukuLibrary sets both the number of buttons and the stored
        // AnswerNum for the current type.
        int num = js["suoukuLibrary"].Count;
        Global_Data.Instance.record_Answer[(int)NowAnswerType].AnswerNum = num.ToString();
        for (int k = 0; k < num; k++)
        {
            // Each prefab instance goes under the current tab's scroll content; the label k+1
            // gives the 1-based numbering that saved buttonIndex values refer to.
            Answer_Button but = UnityEngine.Object.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Answer_Btn"), NowIndex == 0 ? LevelScroll.content : ExerciseScroll.content).AddComponent<Answer_Button>();
            but.transform.localScale = Vector3.one;
            but.Num.text = (k + 1).ToString();
            but.answerType = NowAnswerType;
            but.libraryId = js["suoukuLibrary"][k]["libraryId"].ToString();
            // Child 4 of the button is shown only when the library entry has a logId key.
            if (CommonUtil.hasKey(js["suoukuLibrary"][k], "logId"))
            {
                but.transform.GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                but.transform.GetChild(4).gameObject.SetActive(false);
            }
            if (NowIndex == 0)
            {
                list_Answer_Btn_littlecard.Add(but);
            }
            else
            {
                list_Answer_Btn_exercise.Add(but);
            }
        }

        //改变滑动列表的长度
        if (NowIndex == 0)
        {
            // Height is 50 plus 220 per row of four, rounding up: 9 buttons make 2 full rows plus
            // 1 partial row, so the height is 50 + 220*3 = 710.
            LevelScroll.content.sizeDelta = new Vector2(0, 50 + 220 * (num / 4 + (num % 4 > 0 ? 1 : 0)));
        }
        else
        {
            ExerciseScroll.content.sizeDelta = new Vector2(0, 50 + 220 * (num / 4 + (num % 4 > 0 ? 1 : 0)));
        }
    }
    /// <summary>
    ///  顶端按钮的点击事件
    /// </summary>
    /// <param name="i"></param>
    public void onBarBtnClick(int i,bool upBar=true)
    {
        // Selecting the tab already shown does nothing; callers that need a reload set NowIndex to
        // -1 first.
        if (NowIndex == i)
        {
            return;
        }
        NowIndex = i;
        // Child 0 is the selected marker and child 1 the label; (i + 1) % 2 is the other of the
        // two tabs.
        Bar_Btn[i].transform.GetChild(0).gameObject.SetActive(true);
        Bar_Btn[(i + 1) % 2].transform.GetChild(0).gameObject.SetActive(false);
        Bar_Btn[i].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181F6");
        Bar_Btn[(i + 1) % 2].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8A9199");
        //把本界面的谜题题种类设定
        if (i == 0)
        {
            NowAnswerType = AnswerType.PIG_LITTLECARD;
            Level_Page.gameObject.SetActive(true);
            Exercise_Page.gameObject.SetActive(false);
        }
        else
        {
            NowAnswerType = AnswerType.PIG_EXERCISES;
            Level_Page.gameObject.SetActive(false);
            Exercise_Page.gameObject.SetActive(true);
        }

        //如果index为0 相当于选择火星猪小卡片模式
        //如果index为1 相当于选择火星猪练习册模式

        //本地查找 没有再去拿游戏服取数据
        PostPage(NowIndex, upBar);
    }
    /// <summary>
    /// 离开菜单按钮点击事件
    /// </summary>
    /// <param name="id"></param>
    public void onLeaveBtnClick(int id)
    {
        if (!canTouch)
        {
            return;
        }
        canTouch = false;
        // Ids: 0 resumes the save, 1 restarts the same puzzle, 2 discards the save, 3 only
        // dismisses the popup.
        if (id == 0)  //继续页面
        {
            OpenUI("Answer_Panel");
            // This is the same broadcast as for id 1 except the last argument, true here and false
            // there; the type and the saved buttonIndex identify the puzzle.
            EventCenter.Broadcast<AnswerType, string, bool>(eEventType.GAME_INFO, NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex, true);
        }
        else if (id == 1)//重新挑战页面
        {
            OpenUI("Answer_Panel");
            EventCenter.Broadcast<AnswerType, string, bool>(eEventType.GAME_INFO, NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex, false);
        }
        else if (id == 2)//放弃挑战
        {
            // Discarding hides the child-3 marker that CheckDB set, then deletes every row of this
            // type from AnswerTemporaryData.
            if (NowIndex == 0)
            {
                list_Answer_Btn_littlecard[int.Parse(Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex) - 1].transform.GetChild(3).gameObject.SetActive(false);
            }
            else if (NowIndex == 1)
            {
                list_Answer_Btn_exercise[int.Parse(Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex) - 1].transform.GetChild(3).gameObject.SetActive(false);
            }
            if (Sql.DBManager.Instance.OpenSQLite("sqlite4unity"))//如果成功打开了数据库
            {
                Sql.DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)NowAnswerType).ToString() });//从数据库中删除该类型的缓存数据
            }
            Sql.DBManager.Instance.CloseConnection();//关闭连接
        }
        // Every id slides the bar back down and hides BG when the tween ends, which also
        // re-enables input.
        Level_ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, -820, 0), 0.4f).OnComplete(() => {
            BG.gameObject.SetActive(false);
            canTouch = true;
        });
    }
    /// <summary>
    /// 安卓返回键关闭界面
    /// </summary>
    private void Update()
    {
        // Escape is how Unity reports the Android back key; on other platforms this check does
        // nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }

    public void OnDestroy()
    {

        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
}
