/*
 * A Unity screen for picking a sudoku game, with two tabs. The level tab shows six difficulty
 * buttons with progress counts from the server. The random-exercise tab shows per-difficulty
 * statistics in a swipeable page view, plus continue, restart and new-game buttons. Awake wires
 * every button and two EventCenter listeners. Update events from other panels then go through
 * onBarBtnClick or PostPage, which request server data and read the local SQLite table
 * AnswerTemporaryData for unfinished games. A saved game is loaded into
 * Global_Data.record_Answer[0] for random play or record_Answer[1] for levels. One BG overlay
 * hosts either the difficulty bar or the continue bar, BGType records which one is showing, and
 * canTouch blocks clicks while a slide animation runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UIFrameWork;
using LitJson;
using System;
using Soduko.Service;
using Soduko.Sql;
using DG.Tweening;
using Soduko.Tool;
using System.Data;

public class Answer_Select_Panel : UIFrameWork.BaseUI
{
    /// <summary>
    /// Index 0 is the level tab and index 1 the random tab. On each button, child 0 is the
    /// highlight marker and child 1 is the label Text recoloured by onBarBtnClick.
    /// </summary>
    Button[] Bar_Btn = new Button[2];                     //页面切换按钮数组
    /// <summary>
    /// Index i holds difficulty i + 1. Child 1 shows the progress text, child 2 marks a fully
    /// completed difficulty, and child 3 marks an unfinished saved level.
    /// </summary>
    public Button[] ButtonArray = new Button[6];            //选择难度按钮数组
    /// <summary>
    /// These five arrays are indexed by difficulty 0 to 5, in the same order as the page view's
    /// content children, so UpdateExercise_Page can write into the page for whichever difficulty
    /// was queried.
    /// </summary>
    Text[] AchieveNumText = new Text[6];                  //完美通关数脚本控制相应组件
    Text[] ErrorDetectionNumText = new Text[6];           //开启纠错使用数脚本控制相应组件
    Text[] HintUseNumText = new Text[6];                  //使用提示数脚本控制相应组件
    Text[] BestLapText = new Text[6];                     //最佳时间脚本控制相应组件
    Text[] AverageScoresText = new Text[6];               //平均时间脚本控制相应组件
    /// <summary>
    /// Set to false when a slide animation starts in onChangeDifficulty or onLeaveBtnClick, and set
    /// back to true only in the tween's OnComplete or on a failed request. This stops a second tap
    /// from stacking another relative move.
    /// </summary>
    bool canTouch = true;   //防止重复点击判断，

    private Text Title_Name;                    //显示标题
    /// <summary>
    /// The current tab, 0 for levels and 1 for random. Its default of 0 matches Awake leaving
    /// Level_Page visible and hiding Exercise_Page.
    /// </summary>
    int NowIndex;
    Transform Level_Page;
    public ScrollRect ButtonScroll;                       //无尽模式题库
    Transform Exercise_Page;                    //随机模式
    public PageView SR_Player_Date;                       //页面的翻页控制代码
    /// <summary>
    /// Written by both drag callbacks of SR_Player_Date, so it follows the page the user last
    /// swiped to.
    /// </summary>
    public int PageViewIndex;                             //PageView选择的难度
    Transform DefaultDifficulty;
    Transform BG;                                         //界面打开时的遮罩
    Transform DifficultyBar;                              //难度选择框
    Button Continue_Game_Btn;                   //继续游戏
    Button Restart_Game_Btn;                    //重新开始
    Button New_Game_Btn;                        //开始新局

    Transform Level_ContinueBar;                //关卡继续页面
    Button Level_Continue_Btn;                  //关卡继续按钮
    Button Level_Restart_Btn;                   //关卡重新开始按钮
    Button Level_GiveUp_Btn;                    //关卡放弃按钮
    Button ExitButton;              //点击空白处退出

    /// <summary>
    /// True while BG shows the difficulty bar, false while it shows the level continue bar.
    /// CloseBGAll reads it to pick the matching close path.
    /// </summary>
    bool BGType;                             //判断显示的背景是难度选择的还是继续游戏的

    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;//继续往下层穿透

        // The two tab buttons are also registered below through RigisterBtnOnClick. Both end in
        // onBarBtnClick, which ignores a click on the already active tab.
        Bar_Btn[0] = UnityHelper.Find(transform, "PatternSelect/CustomsPass_Btn").GetComponent<Button>();       //获取页面切换按钮
        Bar_Btn[1] = UnityHelper.Find(transform, "PatternSelect/Exercise_Btn").GetComponent<Button>();

        Title_Name = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();                        //获取标题文本

        Title_Name.text = "九宫数独";                                    //修改第一个界面的标题名

        // The return button closes the panel, then hides the banner. On Android with ADManager's
        // isShanhuBanner set, it calls the current activity's hideBanner method through JNI;
        // otherwise it asks ADManager to dispose the banner.
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) =>
        {
            CloseUI();
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = jo.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
                
        });
        RigisterBtnOnClick("PatternSelect/CustomsPass_Btn", (PointerEventData go) =>
        {
            onBarBtnClick(0);
        });
        RigisterBtnOnClick("PatternSelect/Exercise_Btn", (PointerEventData go) =>
        {
            onBarBtnClick(1);
        });

        Level_Page = UnityHelper.Find(transform, "Level_Page");
        ButtonScroll = UnityHelper.Find(transform, "Level_Page/Scroll View").GetComponent<ScrollRect>();           //无尽模式的按钮

        // The first six children of the scroll content are taken as the difficulty buttons. ID is
        // copied inside the loop because a C# for loop shares one variable i across iterations, so
        // without the copy every closure would see the final value.
        for (int i = 0; i < 6; i++)
        {
            ButtonArray[i] = ButtonScroll.content.GetChild(i).GetComponent<Button>();                               //获取滚动条里的无尽模式的按钮

            int ID = i + 1;
            ButtonArray[i].onClick.AddListener(() =>
            {
                onDifficultyBtnClick(ID);
            });
        }

        // Exercise_Page is looked up before its children because DefaultDifficulty and the page
        // view live under it. The page is hidden only after the statistics texts have been
        // collected.
        Exercise_Page = UnityHelper.Find(transform, "Exercise_Page");                       //获取随机模式界面
        

        DefaultDifficulty = UnityHelper.Find(transform, "Exercise_Page/DefaultDifficulty");
        // Tapping the current-difficulty box on the random tab slides the difficulty bar up over
        // the BG mask.
        RigisterBtnOnClick(DefaultDifficulty, (PointerEventData go) =>
        {
            onShowDifficultyBar();
        });

        BG = UnityHelper.Find(transform, "BG");                                             //获取界面打开时的遮罩
        // A tap on the mask itself closes whichever bar is open, the same path the Android back
        // key takes in Update.
        RigisterBtnOnClick(BG, (PointerEventData go) =>
        {
            CloseBGAll();
        });
        DifficultyBar = UnityHelper.Find(transform, "BG/DifficultyBar");
        Level_ContinueBar = UnityHelper.Find(transform, "BG/ContinueBar");
        // The difficulty bar's second child has seven buttons named "0" to "6". Names 0 to 5 pick
        // a difficulty, and 6 is the close entry, which onChangeDifficulty treats as
        // slide-down-only. index is copied for the same closure reason as above.
        for(int i = 0; i < 7; i++)
        {
            int index = i;
            DifficultyBar.GetChild(1).Find(i.ToString()).GetComponent<Button>().onClick.AddListener(() =>
            {
                onChangeDifficulty(index);
            });
            DifficultyBar.GetChild(1).Find(i.ToString()).gameObject.AddComponent <Btn_Color_Changing>();
        }

        Continue_Game_Btn = UnityHelper.Find(transform, "All_Btn/Continue_Game_Btn").GetComponent<Button>();
        Restart_Game_Btn = UnityHelper.Find(transform, "All_Btn/Restart_Game_Btn").GetComponent<Button>();
        New_Game_Btn = UnityHelper.Find(transform, "All_Btn/New_Game_Btn").GetComponent<Button>();

        // The three random-tab buttons map to onExerciseBtnClick ids: 0 resumes the saved game, 1
        // restarts it, and 2 opens the difficulty bar to start a new one.
        Continue_Game_Btn.onClick.AddListener(() =>
        {
            onExerciseBtnClick(0);
        });
        Restart_Game_Btn.onClick.AddListener(() =>
        {
            onExerciseBtnClick(1);
        });
        New_Game_Btn.onClick.AddListener(() =>
        {
            onExerciseBtnClick(2);
        });

        // The four continue-bar buttons map to onLeaveBtnClick ids: 0 continue, 1 restart, 2 give
        // up, and 3 just close. They are registered through RigisterBtnOnClick on their
        // transforms, not through onClick.
        Level_Continue_Btn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Continue_Btn").GetComponent<Button>();
        Level_Continue_Btn.gameObject.AddComponent<Btn_Color_Changing>();
        Level_Restart_Btn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_Restart_Btn").GetComponent<Button>();
        Level_Restart_Btn.gameObject.AddComponent<Btn_Color_Changing>();
        Level_GiveUp_Btn = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/Level_GiveUp_Btn").GetComponent<Button>();
        Level_GiveUp_Btn.gameObject.AddComponent<Btn_Color_Changing>();
        ExitButton = UnityHelper.Find(transform, "BG/ContinueBar/All_Button/ExitButton").GetComponent<Button>();
        ExitButton.gameObject.AddComponent<Btn_Color_Changing>();


        RigisterBtnOnClick(Level_Continue_Btn.transform, (PointerEventData go) =>
        {
            onLeaveBtnClick(0);
        });
        RigisterBtnOnClick(Level_Restart_Btn.transform, (PointerEventData go) =>
        {
            onLeaveBtnClick(1);
        });
        RigisterBtnOnClick(Level_GiveUp_Btn.transform, (PointerEventData go) =>
        {
            onLeaveBtnClick(2);
        });
        RigisterBtnOnClick(ExitButton.transform, (PointerEventData go) =>
        {
            onLeaveBtnClick(3);
        });

        // Other panels broadcast these events to ask this panel to refresh. Both listeners are
        // removed in OnDestroy with the same signatures so no dead handler stays subscribed.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
        EventCenter.AddListener<string,string,int>(eEventType.ON_UPDATE_INDEX, OnUpdateIndex);

        // The PageView component is added at runtime. Its rect content must already hold six
        // pages, each with the statistics children laid out as read below.
        SR_Player_Date = UnityHelper.Find(transform, "Exercise_Page/LevelMessage/pageView").gameObject.AddComponent<PageView>();//挂上翻页控制脚本
        for (int i = 0; i < 6; i++)
        {
            // In each page, child 1's child 1 holds the perfect-clear count, children 2 and 3 the
            // error-check and hint counts, and children 4 and 5 each hold the best and average
            // time text as their first child.
            AchieveNumText[i] = SR_Player_Date.rect.content.GetChild(i).GetChild(1).GetChild(1).GetComponent<Text>();       //获取完美通关数组件
            ErrorDetectionNumText[i] = SR_Player_Date.rect.content.GetChild(i).GetChild(2).GetComponent<Text>();            //获取开启纠错使用数组件
            HintUseNumText[i] = SR_Player_Date.rect.content.GetChild(i).GetChild(3).GetComponent<Text>();                   //获取使用提示数组件
            BestLapText[i] = SR_Player_Date.rect.content.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>();          //获取最佳时间数组件
            AverageScoresText[i] = SR_Player_Date.rect.content.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>();    //获取平均时间数组件

        }
        Exercise_Page.gameObject.SetActive(false);            //先暂时隐藏随机模式界面

        // Swiping in either direction stores the new page index and fetches that difficulty's
        // statistics from the server.
        SR_Player_Date.callbackNextDrag = (int index) =>
        {
            PageViewIndex = index;
            UpdatePageView(index);
        };
        SR_Player_Date.callbackPrevDrag = (int index) =>
        {
            PageViewIndex = index;
            UpdatePageView(index);
        };
        // The random tab opens on the difficulty saved in Global_Data, both in the label's third
        // child and in the page view position.
        DefaultDifficulty.GetChild(2).GetComponent<Text>().text = Global_Data.Instance.DifficultyName[Global_Data.Instance.Difficulty];      //随机数独右下角的难度修改
        SR_Player_Date.pagemustTo(Global_Data.Instance.Difficulty);               //刷进来的时候就更新页面的数据
    }

    void Start()
    {
    }
    /// <summary>
    /// Handles a request to show a given tab. If the tab differs, switching it also reloads it
    /// without popping the continue bar. If it is already showing, PostPage runs with its default
    /// isCheckDB true, so an unfinished level brings up the continue bar.
    /// </summary>
    private void OnUpdateIndex(string pageName,string comePageName,int Index)
    {
        if (pageName == this.GetType().ToString())
        {
            if (NowIndex != Index)
            {
                onBarBtnClick(Index);
            }
            else
            {
                PostPage(Index);
            }
        }
    }
    /// <summary>
    /// 接收到自己的刷新时调用
    /// </summary>
    /// <param name="pageName"></param>
    /// <param name="comePageName"></param>
    private void OnUpdate(string pageName, string comePageName)
    {
        // The event is global, so the panel compares the target name with its own type name and
        // ignores refreshes meant for other panels.
        if (pageName == this.GetType().ToString())
        {
            Debuger.Log("收到了刷新信息" + pageName + "--" + comePageName);
            // Coming back from anywhere other than Main_Panel refreshes the current tab quietly.
            // Arriving from Main_Panel always lands on the level tab, and only the PostPage(0)
            // branch passes isCheckDB true. So the continue prompt appears on entry only when the
            // level tab was already current.
            if (comePageName != "Main_Panel")
            {
                PostPage(NowIndex, false);
            }
            else
            {
                
                if (NowIndex != 0)
                {
                    onBarBtnClick(0);
                }
                else
                {
                    PostPage(0);
                }

            }
            
        }
    }
    /// <summary>
    /// Routes a close request to the close path of the open bar. Both targets respect canTouch, so
    /// closing during a running slide is ignored.
    /// </summary>
    void CloseBGAll()//这个是判断现在打开的界面是哪一个
    {
        Debuger.Log(DifficultyBar.position.y);
        if (BGType)
        {

            onChangeDifficulty(6);
        }
        else
        {
            onLeaveBtnClick(3);
        }
    }
    /// <summary>
    /// BGType is set before the mask appears so a later mask tap or back key closes the difficulty
    /// bar rather than the continue bar. The 1020 upward move is undone by the matching -1020 move
    /// in onChangeDifficulty, since the moves are relative.
    /// </summary>
    void onShowDifficultyBar()
    {
        BGType = true;
        BG.gameObject.SetActive(true);
        DifficultyBar.DOBlendableLocalMoveBy(new Vector3(0, 1020, 0), 0.4f);
    }
    /// <summary>
    /// Handles the difficulty bar. Id 6 just slides the bar away. Ids 0 to 5 store the new
    /// difficulty and request a random puzzle for it, and on success open Answer_Panel with the
    /// puzzle placed in record_Answer[0]. AskAD false skips the ad prompt on the retry.
    /// </summary>
    void onChangeDifficulty(int id,bool AskAD = true)
    {
        if (!canTouch)
            return;
        
        // canTouch is cleared before the ad check. That is why each retry callback below first
        // sets it back to true; otherwise the guard at the top would reject the retried call.
        canTouch = false;
        if (id == 6)
        {
            DifficultyBar.DOBlendableLocalMoveBy(new Vector3(0, -1020, 0), 0.4f).OnComplete(()=> {
                BG.gameObject.SetActive(false);
                canTouch = true;
            });
            return;
        }
        else
        {
            // The ad prompt applies only to non-VIP users with SkinType 0. It shows when
            // PlayerPrefs "ADClear" is empty or holds a date before today. For example, a value
            // stored yesterday gives TS.Days of 1 and prompts, while one stored today gives 0 and
            // goes straight on.
            if (!(Global_Data.Instance.getUserisVIP()) && AskAD && Global_Data.Instance.SkinType == 0) {
                var b_Time = PlayerPrefs.GetString("ADClear");
                if (string.IsNullOrEmpty(b_Time))
                {
                    //弹窗
                    Debug.Log("新弹");
                    UIManager.instance.ShowUI("ADClear_PopUp");
                    // The callback rides on the DESTROY_Banner broadcast. When it is invoked, it
                    // re-runs this method for the same id with AskAD false, so the second pass
                    // goes straight to the request.
                    EventCenter.Broadcast(eEventType.DESTROY_Banner, (int i)=> {
                        canTouch = true;
                        onChangeDifficulty(id, false );
                    });
                    return;
                }
                else
                {
                    DateTime BTime = Convert.ToDateTime(b_Time);
                    var TS = DateTime.Now.Date - BTime.Date;
                    if (TS.Days > 0)
                    {
                        //弹窗
                        Debug.Log("第二天要弹了");
                        UIManager.instance.ShowUI("ADClear_PopUp");
                        EventCenter.Broadcast(eEventType.DESTROY_Banner, (int i) => { canTouch = true; onChangeDifficulty(id, false); });
                        return;
                    }
                }
            }
            
            Debuger.Log("切换难度" + id);
            // The difficulty is saved and shown before the network reply arrives. The server level
            // is one-based, so Difficulty 2 is sent as level 3.
            Global_Data.Instance.Difficulty = id;
            Global_Data.Instance.SaveDifficulty();                                                      //存储难度
            DefaultDifficulty.GetChild(2).GetComponent<Text>().text = Global_Data.Instance.DifficultyName[id];      //修改随机数独的难度
            Dictionary<string, object> post_date = new Dictionary<string, object>();                    //使用字典存储
            post_date.Add("isRandom", 1);                                                               //是否为随机
            post_date.Add("type", 1);                                                                   //数独种类
            post_date.Add("level", Global_Data.Instance.Difficulty + 1);                                //选择的难度
            // isRandom 1 and type 1 ask the server for one random puzzle of the chosen level. The
            // reply is handled asynchronously in the callback below.
            AnswerService.getGame(this, post_date, (object obj) =>                                        //发送网络请求获取需要的数独题目的数据
            {

                if ("success" == CommonUtil.getStatus(obj))
                {
                    // Answer_Panel is opened before the puzzle fields are filled in. The GAME_INFO
                    // broadcast at the end is what hands it the random puzzle to play.
                    OpenUI("Answer_Panel");     //这里打开游戏界面
                    JsonData data = (JsonData)obj;
                    if(data == null)
                    {
                        return;
                    }                    
                    Global_Data.Instance.record_Answer[0].libraryId = data["gameInfo"]["libraryId"].ToString();                     //记录随机数独题目库id
                    string ANSWER = data["gameInfo"]["sudokuAnswer"].ToString();                                                    //获取题目答案
                    string INFO = data["gameInfo"]["sudokuInfo"].ToString();                                                        //获取题目数据
                    Global_Data.Instance.record_Answer[0].sudokuAnswer = ANSWER;                                                    //存储数独答案
                    Global_Data.Instance.record_Answer[0].sudokuInfo = INFO;                                                        //存储数独数据
                    Global_Data.Instance.record_Answer[0].level = int.Parse(data["gameInfo"]["level"].ToString());                  //存储随机数独难度
                    // Clearing data drops any moves kept from an earlier random game. The
                    // broadcast's final false then tells the game panel to start fresh rather than
                    // resume.
                    Global_Data.Instance.record_Answer[0].data = "";                                                                //存储随机数独用户之后的操作
                    EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.NORMAL_EXERCISE, "Random", false);                       //传给游戏界面选择的数独类型

                    DifficultyBar.DOBlendableLocalMoveBy(new Vector3(0, -1020, 0), 0.4f).OnComplete(() =>
                    {
                        BG.gameObject.SetActive(false);
                        canTouch = true;
                    }); ;
                    return;

                }
                else
                {
                    // On failure the bar stays open and canTouch is re-enabled at once so the user
                    // can pick again.
                    canTouch = true;
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                    return;
                }
            });
        }
    }
    /// <summary>
    /// Finds an unfinished level game, the row with typeId 1 in AnswerTemporaryData. It loads that
    /// row into record_Answer[1] and the shared timing and counter fields, and marks its difficulty
    /// button. With isShow true it also opens the continue bar. It returns true only when such a
    /// row was found.
    /// </summary>
    bool CheckDB(bool isShow)
    {
        bool isReturn = false;
        //全部先隐藏
        for (int i = 0; i < 6; i++)
        {
            // Every unfinished marker is cleared first, so after the scan at most one button shows
            // it: the one for the first typeId 1 row.
            ButtonArray[i].transform.GetChild(3).gameObject.SetActive(false);
        }
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            IDataReader reader = DBManager.Instance.ReadFullTable("AnswerTemporaryData");
            // A null reader is taken to mean the table does not exist yet. The table is then
            // created with the sixteen columns both readers expect, and the method returns false.
            if (reader != null)
            {
                while (reader.Read())
                {
                    Int32 idNum = reader.GetInt32(reader.GetOrdinal("typeId"));
                    if (idNum == 1)
                    {
                        isReturn = true;
                        Global_Data.Instance.record_Answer[1].libraryId = reader.GetString(reader.GetOrdinal("libraryId")).ToString();
                        Global_Data.Instance.record_Answer[1].buttonIndex = reader.GetInt32(reader.GetOrdinal("buttonIndex")).ToString();
                        Global_Data.Instance.record_Answer[1].AnswerNum = reader.GetInt32(reader.GetOrdinal("AnswerNum")).ToString();
                        Global_Data.Instance.record_Answer[1].level = reader.GetInt32(reader.GetOrdinal("level"));
                        Global_Data.Instance.record_Answer[1].sudokuAnswer = reader.GetString(reader.GetOrdinal("sudokuAnswer")).ToString();
                        Global_Data.Instance.record_Answer[1].sudokuInfo = reader.GetString(reader.GetOrdinal("sudokuInfo")).ToString();
                        Global_Data.Instance.record_Answer[1].data = reader.GetString(reader.GetOrdinal("data")).ToString();
                        Global_Data.Instance.record_Answer[1].final_data = reader.GetString(reader.GetOrdinal("finaldata")).ToString();
                        Global_Data.Instance.record_Answer[1].association_data = reader.GetString(reader.GetOrdinal("associationdata")).ToString();
                        Global_Data.Instance.GameTimeIndex = reader.GetInt32(reader.GetOrdinal("gametime"));
                        // ex_GameTimeIndex gets a copy of the restored game time as an int, taken
                        // right after GameTimeIndex is set from the row.
                        Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                        Global_Data.Instance.errorIndex = reader.GetInt32(reader.GetOrdinal("errorindex"));
                        Global_Data.Instance.tipsIndex = reader.GetInt32(reader.GetOrdinal("tipsindex"));
                        Global_Data.Instance.haveTipsIndex = reader.GetInt32(reader.GetOrdinal("havetipsindex"));
                        Global_Data.Instance.resurgenceIndex = reader.GetInt32(reader.GetOrdinal("resurgenceIndex"));
                        // The saved level is one-based, so level 3 lights child 3 of
                        // ButtonArray[2].
                        ButtonArray[Global_Data.Instance.record_Answer[1].level - 1].transform.GetChild(3).gameObject.SetActive(true);
                        if (isShow)
                        {
                            BGType = false;
                            BG.gameObject.SetActive(true);
                            // The prompt names the difficulty and the saved button index, for
                            // example level 3 and buttonIndex 12 give the third DifficultyName
                            // entry followed by "难度-12". The bar then slides up 820, matching the
                            // -820 move in onLeaveBtnClick.
                            Level_ContinueBar.GetChild(0).GetComponent<Text>().text = "您正在挑战<color=#FF0000>" + "【" + Global_Data.Instance.DifficultyName[Global_Data.Instance.record_Answer[1].level - 1] +
                                                                                   "难度-" + Global_Data.Instance.record_Answer[1].buttonIndex + "】</color>\n是否继续？";
                            Level_ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, 820, 0), 0.4f);
                        }
                        Debuger.Log("有未完成关卡");
                        break;
                    }
                }
            }
            else
            {
                Debuger.Log("创建题目缓存表");
                DBManager.Instance.CreateTable("AnswerTemporaryData", new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata","associationdata", "name", "gametime", "errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" }, new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTEGER" });
            }
        }
        // The connection is closed on every path, including when opening failed.
        DBManager.Instance.CloseConnection();
        return isReturn;
    }

    /// <summary>
    /// Loads a tab's data. Tab 0 requests the level library and scans for an unfinished level,
    /// where isCheckDB decides whether the continue bar pops up. Any other index refreshes the
    /// random tab from the typeId 0 row of the local table.
    /// </summary>
    void PostPage(int index,bool isCheckDB =true)
    {
        if(index == 0)
        {
            Dictionary<string, object> post_date = new Dictionary<string, object>();                    //使用字典存储
            post_date.Add("type", 2);  
            // type 2 asks for the level library. The reply fills the buttons through
            // UpdateLevel_Page whenever it arrives, while CheckDB below runs at once, without
            // waiting for it.
            AnswerService.getLevelLibrary(this, post_date, (object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))                 //network request
                {
                    UpdateLevel_Page(obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                    return;
                }
            });
            //读取临时表是否存储有数据
            CheckDB(isCheckDB);            
        }
        else//如果选择的是随机数独页面
        {
            // Both buttons start hidden and are shown again only if a saved random game is found,
            // so without one only New_Game_Btn stays visible.
            Continue_Game_Btn.gameObject.SetActive(false);
            Restart_Game_Btn.gameObject.SetActive(false);
            if (SR_Player_Date != null)
            {
                SR_Player_Date.pagemustTo(Global_Data.Instance.Difficulty);        //切换pageview
            }

            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                IDataReader reader = DBManager.Instance.ReadFullTable("AnswerTemporaryData");           //读取AnswerTemporaryData表
                if (reader != null)
                { 
                    // Only the first row with typeId 0 is used, and its level (one-based) picks
                    // the DifficultyName shown on the continue button, so level 1 shows the first
                    // name.
                    while (reader.Read())
                    {
                        Int32 idNum = reader.GetInt32(reader.GetOrdinal("typeId"));
                        if (idNum == 0)                                                             //读取随机数独题目
                        {
                            Global_Data.Instance.record_Answer[0].libraryId = reader.GetString(reader.GetOrdinal("libraryId")).ToString();
                            Global_Data.Instance.record_Answer[0].sudokuAnswer = reader.GetString(reader.GetOrdinal("sudokuAnswer")).ToString();
                            Global_Data.Instance.record_Answer[0].sudokuInfo = reader.GetString(reader.GetOrdinal("sudokuInfo")).ToString();
                            Global_Data.Instance.record_Answer[0].level = reader.GetInt32(reader.GetOrdinal("level"));
                            Global_Data.Instance.record_Answer[0].data = reader.GetString(reader.GetOrdinal("data")).ToString();
                            Global_Data.Instance.record_Answer[0].final_data = reader.GetString(reader.GetOrdinal("finaldata")).ToString();
                            Global_Data.Instance.record_Answer[0].association_data = reader.GetString(reader.GetOrdinal("associationdata")).ToString();
                            Global_Data.Instance.GameTimeIndex = reader.GetInt32(reader.GetOrdinal("gametime"));
                            Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                            Global_Data.Instance.errorIndex = reader.GetInt32(reader.GetOrdinal("errorindex"));
                            Global_Data.Instance.tipsIndex = reader.GetInt32(reader.GetOrdinal("tipsindex"));
                            Global_Data.Instance.haveTipsIndex = reader.GetInt32(reader.GetOrdinal("havetipsindex"));
                            Global_Data.Instance.resurgenceIndex = reader.GetInt32(reader.GetOrdinal("resurgenceIndex"));
                            Continue_Game_Btn.gameObject.SetActive(true);
                            Continue_Game_Btn.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.DifficultyName[Global_Data.Instance.record_Answer[0].level - 1];
                            Restart_Game_Btn.gameObject.SetActive(true);
                            break;
                        }
                    }
                }
                else
                {
                    Debuger.Log("创建题目缓存表");
                    DBManager.Instance.CreateTable("AnswerTemporaryData", new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata", "associationdata", "name", "gametime", "errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" }, new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTEGER" });
                }
            }
            DBManager.Instance.CloseConnection();
        }
    }

    /// <summary>
    /// Requests statistics for one difficulty. who holds the page index the reply belongs to, so a
    /// late reply still lands on the page it was asked for.
    /// </summary>
    private void UpdatePageView(int index)                                                                              //更新难度选择界面游戏结果统计
    {
        Dictionary<string, object> post_date = new Dictionary<string, object>();                                        //使用字典存储
        post_date.Add("type", 1);                                                                                       //数独种类
        post_date.Add("level", index + 1);                                                                              //按照难度进行查询                             
        int who = index;          //指针接入
        AnswerService.getGameStatisticsByTypeLevel(this, post_date, (object obj) =>                                     //发送网络请求 
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                UpdateExercise_Page(obj, who);
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败");
                return;
            }
        });
    }
    /// <summary>
    /// Fills one difficulty page of statistics. When the reply has no statistics object, the
    /// counters show 0 and both times show " --:--".
    /// </summary>
    private void UpdateExercise_Page(object obj, int who)        //刷新随机数独界面
    {
        if (obj == null)
        {
            return;
        }
        JsonData data = (JsonData)obj;
        if (data == null)
        {
            Debuger.Log(11111);
            return;
        }
        if (data["statistics"] == null)          //如果获取到的统计数据是空的 表示什么都还没做
        {
            AchieveNumText[who].text = "0";                                 //完整完成数量
            ErrorDetectionNumText[who].text = "0";                          //开启纠错文字
            HintUseNumText[who].text = "0";                                 //提示使用数量文字
            BestLapText[who].text = " --:--";                               //最佳时间
            AverageScoresText[who].text = " --:--";                         //平均时间

        }
        else
        {
            AchieveNumText[who].text = data["statistics"]["finishNum"].ToString();                                                //完整完成数量
            ErrorDetectionNumText[who].text = data["statistics"]["checkNum"].ToString() ;                                         //开启纠错文字
            HintUseNumText[who].text = data["statistics"]["remindNum"].ToString();                                                //提示使用数量文字
            // Times arrive in seconds and are shown as zero-padded minutes and seconds, so a
            // fastestTime of 125 becomes "02:05".
            int fasttime = int.Parse(data["statistics"]["fastestTime"].ToString());
            BestLapText[who].text = (fasttime / 60).ToString().PadLeft(2, '0') + ":" + (fasttime %60).ToString().PadLeft(2, '0');//最佳时间
            // The average is allTime divided by finishNum, parsed back from the text just written.
            // For example, 600 seconds over 4 clears gives 150, shown as "02:30". With zero clears
            // the total is shown as is, and a result of 0 or less is raised to 1 second.
            int time = int.Parse(data["statistics"]["allTime"].ToString());
            int finishNum = int.Parse(AchieveNumText[who].text);
            if (finishNum > 0)
                time = time / finishNum;
            if (time <= 0)
                time = 1;
            AverageScoresText[who].text = (time / 60).ToString().PadLeft(2, '0') + ":" + (time % 60).ToString().PadLeft(2, '0');//平均时间
        }
    }
    /// <summary>
    /// Updates the first levelLibrary.Count level buttons with "(myNum/num)" progress and shows the
    /// completed marker when the two values match as strings. It then sizes the scroll content to
    /// that count.
    /// </summary>
    private void UpdateLevel_Page(object obj)                               //更新无尽模式界面
    {
        if (obj == null)
        {
            return;
        }
        JsonData data = (JsonData)obj;
        if (data == null)
        {
            return;
        }
        int a = data["levelLibrary"].Count;                                 //按照获取到的数据量来刷新无尽模式 会有部分按钮隐藏
        for (int i = 0; i < a; i++)
        {
            // The loop indexes ButtonArray directly, so the reply is expected to hold at most six
            // entries.
            ButtonArray[i].gameObject.SetActive(true);
            ButtonArray[i].transform.GetChild(1).GetComponent<Text>().text = "（" + data["levelLibrary"][i]["myNum"] + "/" + data["levelLibrary"][i]["num"] + "）";
            if (data["levelLibrary"][i]["myNum"].ToString() == data["levelLibrary"][i]["num"].ToString())
            {
                ButtonArray[i].transform.GetChild(2).gameObject.SetActive(true);//表示该难度完成的
            }
            else
            {
                ButtonArray[i].transform.GetChild(2).gameObject.SetActive(false);
            }

        }


        // Each row takes 171 units plus 46 of padding, minus 10. For six entries that gives 46 +
        // 1026 - 10 = 1062.
        ButtonScroll.content.sizeDelta = new Vector2(0, (46 + a * 171) - 10);//计算高度
    }
    /// <summary>
    /// Switches tabs: highlights the chosen tab, greys the other one ((i + 1) % 2, so 1 gives 0),
    /// shows the matching page and reloads it with the continue prompt suppressed. Clicking the
    /// active tab does nothing.
    /// </summary>
    public void onBarBtnClick(int i)//切换页面 传入点击的下标
    {
        if (NowIndex == i)
        {
            return;
        }
        NowIndex = i;
        Bar_Btn[i].transform.GetChild(0).gameObject.SetActive(true);              //将对应的文字置黄 并打开帽子
        Bar_Btn[(i + 1) % 2].transform.GetChild(0).gameObject.SetActive(false);

        Bar_Btn[i].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181F6");
        Bar_Btn[(i + 1) % 2].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8A9199");

        if (i == 0)
        {
            Level_Page.gameObject.SetActive(true);               //打开对应的页面
            Exercise_Page.gameObject.SetActive(false);
        }
        else
        {
            Level_Page.gameObject.SetActive(false);
            Exercise_Page.gameObject.SetActive(true);
        }
        PostPage(NowIndex, false);
    }
    /// <summary>
    /// id is the one-based difficulty from ButtonArray. An unfinished level takes priority:
    /// CheckDB(true) opens the continue bar instead of the level table, and the table panel opens
    /// only when no level is saved.
    /// </summary>
    public void onDifficultyBtnClick(int id)//选择进入无尽模式的关卡 传入难度
    {
        if (CheckDB(true))
        {
            //有未完成
        }
        else
        {
            OpenUI("Answer_Table_Panel");
            EventCenter.Broadcast(eEventType.TOUCH_DIFFICULTY, AnswerType.NORMAL_LEVEL, id);
        }
    }
    /// <summary>
    /// Handles the continue bar. 0 resumes the saved level and 1 restarts it, both through
    /// GAME_INFO with the saved buttonIndex and true or false for resume. 2 deletes the saved level
    /// and clears the markers, and 3 only closes. Every case then slides the bar down and
    /// re-enables input when the tween ends.
    /// </summary>
    public void onLeaveBtnClick(int id)//出现了关卡未完成
    {
        if (!canTouch)
        {
            return;
        }
        canTouch = false;
        if (id == 0)                                      //继续
        {
            OpenUI("Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.NORMAL_LEVEL, Global_Data.Instance.record_Answer[1].buttonIndex, true);
        }
        else if (id == 1)                                //重新开始
        {
            OpenUI("Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.NORMAL_LEVEL, Global_Data.Instance.record_Answer[1].buttonIndex, false);
        }
        else if (id == 2)                              //放弃游戏
        {
            for (int i = 0; i < 6; i++)
            {
                ButtonArray[i].transform.GetChild(3).gameObject.SetActive(false);
            }
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))                              //删除关卡的临时记录
            {
                // Only rows with typeId 1 are removed, so a saved random game (typeId 0) is kept.
                DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { 1.ToString() });
            }
            DBManager.Instance.CloseConnection();
        }

        Level_ContinueBar.DOBlendableLocalMoveBy(new Vector3(0, -820, 0), 0.4f).OnComplete(() =>
        {
            BG.gameObject.SetActive(false);
            canTouch = true;
        }); 

    }

    /// <summary>
    /// Handles the random tab. 0 opens Answer_Panel to resume the game in record_Answer[0]
    /// (GAME_INFO resume true), 1 replays it from the start (false), and 2 opens the difficulty
    /// bar. The first two pass the same ad check as onChangeDifficulty, and each retry runs with
    /// AskAD false.
    /// </summary>
    public void onExerciseBtnClick(int id,bool AskAD = true)          //点击开始随机数独的页面
    {
        if (id == 0)
        {
            //直接讲临时缓存表发送到答题框逻辑界面
            
            if (!(Global_Data.Instance.getUserisVIP()) && AskAD && Global_Data.Instance.SkinType == 0)
            {
                var b_Time = PlayerPrefs.GetString("ADClear");
                if (string.IsNullOrEmpty(b_Time))
                {
                    //弹窗
                    Debug.Log("新弹");
                    UIManager.instance.ShowUI("ADClear_PopUp");
                    EventCenter.Broadcast(eEventType.DESTROY_Banner, (int i) => { onExerciseBtnClick(id, false); });
                    return;
                }
                else
                {
                    DateTime BTime = Convert.ToDateTime(b_Time);
                    var TS = DateTime.Now.Date - BTime.Date;
                    if (TS.Days > 0)
                    {
                        //弹窗
                        Debug.Log("第二天要弹了");
                        UIManager.instance.ShowUI("ADClear_PopUp");
                        EventCenter.Broadcast(eEventType.DESTROY_Banner, (int i) => { onExerciseBtnClick(id, false); });
                        return;
                    }
                }
            }
            OpenUI("Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.NORMAL_EXERCISE, "Random", true);
        }
        else if (id == 1)
        {
            //重新开始
            
            if (!(Global_Data.Instance.getUserisVIP()) && AskAD && Global_Data.Instance.SkinType == 0)
            {
                var b_Time = PlayerPrefs.GetString("ADClear");
                if (string.IsNullOrEmpty(b_Time))
                {
                    //弹窗
                    Debug.Log("新弹");
                    UIManager.instance.ShowUI("ADClear_PopUp");
                    EventCenter.Broadcast(eEventType.DESTROY_Banner, (int i) => { onExerciseBtnClick(id, false); });
                    return;
                }
                else
                {
                    DateTime BTime = Convert.ToDateTime(b_Time);
                    var TS = DateTime.Now.Date - BTime.Date;
                    if (TS.Days > 0)
                    {
                        //弹窗
                        Debug.Log("第二天要弹了");
                        UIManager.instance.ShowUI("ADClear_PopUp");
                        EventCenter.Broadcast(eEventType.DESTROY_Banner, (int i) => { onExerciseBtnClick(id, false); });
                        return;
                    }
                }
            }

            OpenUI("Answer_Panel");
            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.NORMAL_EXERCISE, "Random", false);
        }
        else if (id == 2)
        {
            onShowDifficultyBar();
            //难度选择

        }
    }

    /// <summary>
    /// On Android the back key first closes whichever bar is over the mask, and only closes the
    /// panel when the mask is hidden.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (BG.gameObject.activeSelf)
            {
                CloseBGAll();
            }
            else
            {
                CloseUI();
            }
        }
    }
    /// <summary>
    /// Unsubscribes both handlers added in Awake so EventCenter keeps no reference to the destroyed
    /// panel.
    /// </summary>
    public void OnDestroy()
    {
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
        EventCenter.RemoveListener<string, string, int>(eEventType.ON_UPDATE_INDEX, OnUpdateIndex);
    }
}
