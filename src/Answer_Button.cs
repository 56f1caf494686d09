/*
 * Turns a tap on a level button into opening the matching puzzle panel or a replay view. Click
 * turns away locked levels, hides or disposes the banner, and sends locked special modes to a
 * trial panel; otherwise it calls GoToPlay or GoToRePlay. GoToPlay may first show an ad prompt
 * that calls it back with AskAD false. It then fills
 * Global_Data.Instance.record_Answer[(int)answerType] from one of three sources: the button's own
 * Answer, Info and level, a cached row in the local SQLite table AnswerTemporaryData, or
 * AnswerService.getGame. Each source ends by showing the panel for the answer type and
 * broadcasting GAME_INFO.
 */
using LitJson;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects an Image and a Button on the same object and at least three children in the order Awake
/// reads them. Apart from the four UI references Awake fills, this class only reads its fields, so
/// they must hold their values before Click runs.
/// </summary>
public class Answer_Button : MonoBehaviour
{

    public Image buttonImage;

    public Image Lock;

    public bool isFinish = false;

    public Image Pen = null;

    public bool isPen = false;

    public Text Num = null;

    /// <summary>
    /// Puzzle id sent to AnswerService.getGame. It is also compared with a cached row's libraryId
    /// to decide whether that row can be resumed.
    /// </summary>
    public string libraryId = "";

    /// <summary>
    /// Replay record id; GoToRePlay asks for a replay only when this is non-empty.
    /// </summary>
    public string logID = "";

    /// <summary>
    /// Picks the panel to open. Its integer value also indexes Global_Data.Instance.record_Answer
    /// and is matched against the typeId column of the cache table.
    /// </summary>
    public AnswerType answerType = AnswerType.NORMAL_LEVEL;

    /// <summary>
    /// When Answer and Info are both non-empty and level is above zero, GoToPlay uses these three
    /// values directly and skips both the cache and the server.
    /// </summary>
    public string Answer = "";
    public string Info = "";
    public int clf_type;

    #region 挑战模式替换

    /// <summary> 完成挑战数量 </summary>
    public int must_Num = 0;

    /// <summary> 关卡是否上锁(只控制界面是否显示锁状态) </summary>
    public bool isLock = false;

    #endregion

    /// <summary>
    /// When true, Click opens the replay view instead of a game, and a locked button shows the
    /// no-replay tip instead of the must_Num tip.
    /// </summary>
    public bool RePlay = false;
    public int level;

    /// <summary>
    /// Binds by child order: child 0 is the lock image, child 1 the number text, child 2 the pen
    /// image. Reordering the prefab's children would bind the wrong objects or leave nulls, and
    /// Num.text is later stored as buttonIndex and sent with GAME_INFO.
    /// </summary>
    void Awake()
    {
        buttonImage = GetComponent<Image>();
        Lock = transform.GetChild(0).GetComponent<Image>();
        Num = transform.GetChild(1).GetComponent<Text>();
        Pen = transform.GetChild(2).GetComponent<Image>();

        this.GetComponent<Button>().onClick.AddListener(Click);
    }

    /// <summary>
    /// Order matters here. The lock check returns before any banner handling, and the replay branch
    /// returns before the special-mode check, so replays never go to the trial panel.
    /// </summary>
    public void Click()
    {
        if (isLock)
        {
            if (RePlay)
            {
                UIManager.instance.ShowTips("该关卡未完成，没有复盘数据");
            }
            else
            {
                UIManager.instance.ShowTips("请先完成关卡:" + must_Num);
            }

            return;
        }

        // On Android with isShanhuBanner set, the banner is hidden through the Java method
        // hideBanner on the current Unity activity. On any other platform, or when the flag is
        // off, ADManager disposes the banner instead.
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }

        // Looks up the special-mode entry for this answer type. A null result means SB_List has no
        // entry for the type, and a non-replay click goes straight to GoToPlay.
        Special_Button sb = Global_Data.Instance.SB_List.Find(a => a.answerType == answerType);
        if (RePlay)
        {
            GoToRePlay();
            return;
        }
        // A locked mode without vipFunPlay records the event Play_Special_Movie_ plus the type
        // name through TalkingdataManager, opens TrySpecial_Panel, and broadcasts PURCHASE_SPECIAL
        // with this button as the payload instead of starting the game.
        if (sb != null && sb.islock && !sb.vipFunPlay)
        {
            TalkingdataManager.Instance.Event("Play_Special_Movie_" + answerType);
            UIManager.instance.ShowUI("TrySpecial_Panel");
            EventCenter.Broadcast(eEventType.PURCHASE_SPECIAL, this);
        }
        else
        {
            GoToPlay();
        }

    }

    /// <summary>
    /// Makes two chained requests: the puzzle by libraryId, then the replay by logID. The second
    /// request starts only inside the first one's success callback. AnalyseUI then gets
    /// SEND_ANALYSE_DATA with the puzzle first and the replay second. With an empty logID the
    /// puzzle is fetched and nothing further happens, with no tip.
    /// </summary>
    void GoToRePlay()
    {
        Debuger.Log("题目ID" + libraryId); //根据启始id获取整局信息
        Dictionary<string, object> getGameData = new Dictionary<string, object>();
        // Sends the same isRandom 0 plus libraryId request that GoToPlay's server path makes.
        getGameData.Add("isRandom", 0);
        getGameData.Add("libraryId", libraryId);
        AnswerService.getGame(this, getGameData, (library_obj) =>
        {


            if ("success" != CommonUtil.getStatus(library_obj))
            {
                UIManager.instance.ShowTips("获取失败");
                return;
            }
            JsonData library_data = (JsonData)library_obj;
            Debuger.Log("查看" + logID);
            if (!string.IsNullOrEmpty(logID))
            {

                Dictionary<string, object> analyseData = new Dictionary<string, object>();
                analyseData.Add("logId", logID);
                AnswerService.getGameReplayByLogId(this, analyseData, (analyse_obj) =>
                {
                    if ("success" != CommonUtil.getStatus(analyse_obj))
                    {
                        UIManager.instance.ShowTips("获取失败");
                        return;
                    }

                    JsonData analyse_data = (JsonData)analyse_obj;
                    // A successful response can still lack replay content. When the replay object
                    // has no replayInfo key, the player sees a no-data tip and AnalyseUI is not
                    // opened.
                    if (CommonUtil.hasKey(analyse_data["replay"], "replayInfo") == false)
                    {
                        UIManager.instance.ShowTips("没有复盘数据");
                        return;
                    }

                    Debuger.Log("复盘数据" + analyse_data["replay"]["replayInfo"].ToJson());
                    //跳转到复盘详情
                    UIManager.instance.ShowUI("AnalyseUI");
                    EventCenter.Broadcast(eEventType.SEND_ANALYSE_DATA, library_data, analyse_data);
                });
            }

        });
    }

    /// <summary>
    /// Passing AskAD false skips the ad prompt. The prompt's callback passes false so that
    /// re-entering GoToPlay does not show the prompt again.
    /// </summary>
    public void GoToPlay(bool AskAD = true)
    {
        #region 自定义跳过广告

        // The prompt is considered only when the user is not VIP, AskAD is true, SkinType is 0,
        // PlatformAD_Index is 5 and isFullFull is off. If any of these fails, the method goes
        // straight to loading the puzzle.
        if (
            !Global_Data.Instance.getUserisVIP()
            &&
            AskAD
            &&
            Global_Data.Instance.SkinType == 0
            &&
            AndroidPlatform.Instance.PlatformAD_Index == 5
            &&
            !ADManager.Instance.isFullFull
        )
        {
            // PlayerPrefs returns an empty string when ADClear was never stored, which shows the
            // prompt at once. This method only reads the key and never writes it.
            string date = PlayerPrefs.GetString("ADClear");
            if (string.IsNullOrEmpty(date))
            {
                Debug.Log("新弹");
                UIManager.instance.ShowUI("ADClear_PopUp");
                // The prompt gets a callback through DESTROY_Banner. When it is called, its int
                // argument is ignored and GoToPlay runs again with AskAD false. Because of the
                // return below, the puzzle loads only if that callback fires.
                EventCenter.Broadcast(eEventType.DESTROY_Banner, new Action<int>(

                    (i) =>
                    {
                        GoToPlay(false);
                    })
                );

                return;
            }
            else
            {
                // Convert.ToDateTime throws if the stored text does not parse as a date.
                DateTime oldDate = Convert.ToDateTime(date);//上次记录的时间
                DateTime nowDate = DateTime.Now;//当前时间
                // Comparing .Date values ignores the time of day. For example, stored 23:50 on one
                // day and now 00:10 the next gives span.Days 1, so the prompt shows, while a later
                // time on the same day gives 0. A stored date in the future gives a negative count
                // and no prompt.
                TimeSpan span = nowDate.Date - oldDate.Date;//计算日期差值

                if (span.Days > 0)
                {
                    Debug.Log("第二天要弹了");
                    UIManager.instance.ShowUI("ADClear_PopUp");
                    EventCenter.Broadcast(eEventType.DESTROY_Banner, new Action<int>(

                        (i) =>
                        {
                            GoToPlay(false);
                        })
                    );
                    return;
                }
            }
        }

        #endregion

        // Button-supplied puzzle. Only these six slot fields are written; AnswerNum, final_data,
        // association_data and the Global_Data counters keep their earlier values. data is reset
        // to an empty string, while the cache path restores it.
        if (!string.IsNullOrEmpty(Answer) && !string.IsNullOrEmpty(Info) && level > 0)//跳转自定义难度
        {
            Global_Data.Instance.record_Answer[(int)answerType].libraryId = this.libraryId;
            Global_Data.Instance.record_Answer[(int)answerType].sudokuAnswer = Answer;
            Global_Data.Instance.record_Answer[(int)answerType].sudokuInfo = Info;
            Global_Data.Instance.record_Answer[(int)answerType].level = level;
            Global_Data.Instance.record_Answer[(int)answerType].data = "";
            // buttonIndex stores the button's label text, the same text sent with GAME_INFO.
            Global_Data.Instance.record_Answer[(int)answerType].buttonIndex = Num.text;

            // This type-to-panel chain is repeated in the cache and server paths. A new type must
            // be added to all three. An unmatched type opens no panel, but GAME_INFO is still
            // broadcast.
            if (answerType == AnswerType.NORMAL_LEVEL || answerType == AnswerType.BlUESKY_NINE || answerType == AnswerType.PIG_LITTLECARD || answerType == AnswerType.PIG_EXERCISES)
            {
                // Several types share a panel. Every SPECIAL_FOUR variant, CILIFANG_FOUR and
                // SPECIAL_CONTINUE_FOUR open FourPanel, and the matching SIX types plus
                // BlUESKY_SIX open SixPanel. CILIFANG_NINE shares Answer_Panel with NORMAL_LEVEL.
                UIManager.instance.ShowUI("Answer_Panel");
            }
            else if (answerType == AnswerType.SPECIAL_DIAGONAL)
            {
                UIManager.instance.ShowUI("DiagonalPanel");
            }
            else if (answerType == AnswerType.SPECIAL_FOUR)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.SPECIAL_PARITY)
            {
                UIManager.instance.ShowUI("ParityPanel");
            }
            else if (answerType == AnswerType.SPECIAL_SIX || answerType == AnswerType.BlUESKY_SIX)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.SPECIAL_KILLER)
            {
                UIManager.instance.ShowUI("KillerPanel");
            }
            else if (answerType == AnswerType.SPECIAL_GREATERTHAN)
            {
                UIManager.instance.ShowUI("GreaterthanPanel");
            }
            else if (answerType == AnswerType.SPECIAL_FOUR_DIAGONAL)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.SPECIAL_FOUR_PARITY)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.SPECIAL_FOUR_KILLER)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.SPECIAL_SIX_DIAGONAL)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.SPECIAL_SIX_PARITY)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.SPECIAL_SIX_KILLER)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.SPECIAL_FOUR_GREATERTHAN)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.SPECIAL_SIX_GREATERTHAN)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.CILIFANG_FOUR)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.CILIFANG_SIX)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.CILIFANG_NINE)
            {
                UIManager.instance.ShowUI("Answer_Panel");
            }
            else if (answerType == AnswerType.SPECIAL_CONTINUE_FOUR)
            {
                UIManager.instance.ShowUI("FourPanel");
            }
            else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
            {
                UIManager.instance.ShowUI("SixPanel");
            }
            else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
            {
                UIManager.instance.ShowUI("ContinuePanel");
            }
            else if ((int)answerType >= 30 && (int)answerType <= 36)
            {
                // Integer values 30 to 36 inclusive open SilkRoadAnswerPanel. This range test
                // comes last, so a value in that range that equals one of the named types above
                // opens that type's panel instead.
                UIManager.instance.ShowUI("SilkRoadAnswerPanel");
            }
            // The third GAME_INFO argument is false here and on the server path. It is true only
            // when a cached game is resumed.
            EventCenter.Broadcast(eEventType.GAME_INFO, answerType, Num.text, false);

            return;
        }
        else
        {
            //做一个临时缓存判断
            bool isCache = false;
            // Cache lookup in the local SQLite database sqlite4unity. isCache stays false if the
            // database does not open, if no row matches this type, or if the table had to be
            // created.
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                // A null reader is treated as a missing table. The table is then created empty, so
                // the first play of any type goes to the server.
                IDataReader AnswerTable = DBManager.Instance.ReadFullTable("AnswerTemporaryData");
                if (AnswerTable != null)
                {
                    while (AnswerTable.Read())
                    {

                        // Rows are matched by typeId only. The first match is copied and the loop
                        // stops, so at most one cached game per answer type is used, and libraryId
                        // is checked only after the loop.
                        if (AnswerTable.GetInt32(AnswerTable.GetOrdinal("typeId")) == (int)answerType)
                        {
                            isCache = true;
                            // Copying happens before the libraryId check, so a row for another
                            // puzzle still overwrites this slot and the counters. The server path
                            // then replaces libraryId, answer, info, level, data and buttonIndex,
                            // but AnswerNum, final_data, association_data and the counters stay as
                            // read here.
                            Global_Data.Instance.record_Answer[(int)answerType].libraryId = AnswerTable.GetString(AnswerTable.GetOrdinal("libraryId"));
                            Global_Data.Instance.record_Answer[(int)answerType].buttonIndex = AnswerTable.GetInt32(AnswerTable.GetOrdinal("buttonIndex")).ToString();
                            Global_Data.Instance.record_Answer[(int)answerType].AnswerNum = AnswerTable.GetInt32(AnswerTable.GetOrdinal("AnswerNum")).ToString();
                            Global_Data.Instance.record_Answer[(int)answerType].level = AnswerTable.GetInt32(AnswerTable.GetOrdinal("level"));
                            Global_Data.Instance.record_Answer[(int)answerType].sudokuAnswer = AnswerTable.GetString(AnswerTable.GetOrdinal("sudokuAnswer"));
                            Global_Data.Instance.record_Answer[(int)answerType].sudokuInfo = AnswerTable.GetString(AnswerTable.GetOrdinal("sudokuInfo"));
                            Global_Data.Instance.record_Answer[(int)answerType].data = AnswerTable.GetString(AnswerTable.GetOrdinal("data"));
                            Global_Data.Instance.record_Answer[(int)answerType].final_data = AnswerTable.GetString(AnswerTable.GetOrdinal("finaldata"));
                            Global_Data.Instance.record_Answer[(int)answerType].association_data = AnswerTable.GetString(AnswerTable.GetOrdinal("associationdata"));
                            // gametime, errorindex, tipsindex, havetipsindex and resurgenceIndex
                            // go into single fields on Global_Data, not into the per-type slot.
                            // ex_GameTimeIndex receives an int copy of the same time.
                            Global_Data.Instance.GameTimeIndex = AnswerTable.GetInt32(AnswerTable.GetOrdinal("gametime"));
                            Global_Data.Instance.ex_GameTimeIndex = (int)Global_Data.Instance.GameTimeIndex;
                            Global_Data.Instance.errorIndex = AnswerTable.GetInt32(AnswerTable.GetOrdinal("errorindex"));
                            Global_Data.Instance.tipsIndex = AnswerTable.GetInt32(AnswerTable.GetOrdinal("tipsindex"));
                            Global_Data.Instance.haveTipsIndex = AnswerTable.GetInt32(AnswerTable.GetOrdinal("havetipsindex"));
                            Global_Data.Instance.resurgenceIndex = AnswerTable.GetInt32(AnswerTable.GetOrdinal("resurgenceIndex"));
                            break;
                        }
                    }
                }
                else
                {
                    Debuger.Log("创建题目缓存表");
                    // The two arrays pair by position: 16 names with 16 SQLite types. A new column
                    // needs its type at the same index in the other array, and the readers above
                    // look columns up by these names. The name column is created but not read
                    // here.
                    string[] columns_name = new string[] { "typeId", "libraryId", "buttonIndex", "AnswerNum", "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata", "associationdata", "name", "gametime", "errorindex", "tipsindex", "havetipsindex", "resurgenceIndex" };
                    string[] columns_type = new string[] { "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTEGER" };
                    DBManager.Instance.CreateTable("AnswerTemporaryData", columns_name, columns_type);
                }
            }
            // Runs whether or not OpenSQLite succeeded.
            DBManager.Instance.CloseConnection();
            // Resumes only when the cached row is for this exact puzzle. A row for another
            // libraryId of the same type falls through to the server request.
            if (isCache && Global_Data.Instance.record_Answer[(int)answerType].libraryId == libraryId)
            {
                if (answerType == AnswerType.NORMAL_LEVEL || answerType == AnswerType.BlUESKY_NINE || answerType == AnswerType.PIG_LITTLECARD || answerType == AnswerType.PIG_EXERCISES)
                {
                    UIManager.instance.ShowUI("Answer_Panel");
                }
                else if (answerType == AnswerType.SPECIAL_DIAGONAL)
                {
                    UIManager.instance.ShowUI("DiagonalPanel");
                }
                else if (answerType == AnswerType.SPECIAL_FOUR)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.SPECIAL_PARITY)
                {
                    UIManager.instance.ShowUI("ParityPanel");
                }
                else if (answerType == AnswerType.SPECIAL_SIX || answerType == AnswerType.BlUESKY_SIX)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.SPECIAL_KILLER)
                {
                    UIManager.instance.ShowUI("KillerPanel");
                }
                else if (answerType == AnswerType.SPECIAL_GREATERTHAN)
                {
                    UIManager.instance.ShowUI("GreaterthanPanel");
                }
                else if (answerType == AnswerType.SPECIAL_FOUR_DIAGONAL)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.SPECIAL_FOUR_PARITY)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.SPECIAL_FOUR_KILLER)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.SPECIAL_SIX_DIAGONAL)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.SPECIAL_SIX_PARITY)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.SPECIAL_SIX_KILLER)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.SPECIAL_FOUR_GREATERTHAN)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.SPECIAL_SIX_GREATERTHAN)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.CILIFANG_FOUR)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.CILIFANG_SIX)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.CILIFANG_NINE)
                {
                    UIManager.instance.ShowUI("Answer_Panel");
                }
                else if (answerType == AnswerType.SPECIAL_CONTINUE_FOUR)
                {
                    UIManager.instance.ShowUI("FourPanel");
                }
                else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
                {
                    UIManager.instance.ShowUI("SixPanel");
                }
                else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
                {
                    UIManager.instance.ShowUI("ContinuePanel");
                }
                else if ((int)answerType >= 30 && (int)answerType <= 36)
                {
                    UIManager.instance.ShowUI("SilkRoadAnswerPanel");
                }
                EventCenter.Broadcast(eEventType.GAME_INFO, answerType, Num.text, true);
                return;
            }
            else
            {
                Debuger.Log("题目ID" + libraryId);
                Dictionary<string, object> getGameData = new Dictionary<string, object>();
                getGameData.Add("isRandom", 0);
                getGameData.Add("libraryId", libraryId);
                // The request is asynchronous: GoToPlay returns before the puzzle arrives, and the
                // panel opens only inside this callback on success.
                AnswerService.getGame(this, getGameData, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData data = (JsonData)obj;
                        // A null payload after a success status ends silently, with no tip and no
                        // panel.
                        if (data is null)
                        {
                            return;
                        }

                        Debuger.Log(data.ToJson());
                        // Values come from the gameInfo object of the response. level goes through
                        // int.Parse, which throws if the text is not an integer.
                        Global_Data.Instance.record_Answer[(int)answerType].libraryId = data["gameInfo"]["libraryId"].ToString();
                        string value = data["gameInfo"]["sudokuAnswer"].ToString();
                        string value2 = data["gameInfo"]["sudokuInfo"].ToString();
                        Global_Data.Instance.record_Answer[(int)answerType].sudokuAnswer = value;
                        Global_Data.Instance.record_Answer[(int)answerType].sudokuInfo = value2;
                        Global_Data.Instance.record_Answer[(int)answerType].level = int.Parse(data["gameInfo"]["level"].ToString());
                        Global_Data.Instance.record_Answer[(int)answerType].data = "";
                        Global_Data.Instance.record_Answer[(int)answerType].buttonIndex = Num.text;

                        if (answerType == AnswerType.NORMAL_LEVEL || answerType == AnswerType.BlUESKY_NINE || answerType == AnswerType.PIG_LITTLECARD || answerType == AnswerType.PIG_EXERCISES)
                        {
                            UIManager.instance.ShowUI("Answer_Panel");
                        }
                        else if (answerType == AnswerType.SPECIAL_DIAGONAL)
                        {
                            UIManager.instance.ShowUI("DiagonalPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_FOUR)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_PARITY)
                        {
                            UIManager.instance.ShowUI("ParityPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_SIX || answerType == AnswerType.BlUESKY_SIX)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_KILLER)
                        {
                            UIManager.instance.ShowUI("KillerPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_GREATERTHAN)
                        {
                            UIManager.instance.ShowUI("GreaterthanPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_FOUR_DIAGONAL)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_FOUR_PARITY)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_FOUR_KILLER)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_SIX_DIAGONAL)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_SIX_PARITY)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_SIX_KILLER)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_FOUR_GREATERTHAN)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_SIX_GREATERTHAN)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.CILIFANG_FOUR)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.CILIFANG_SIX)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.CILIFANG_NINE)
                        {
                            UIManager.instance.ShowUI("Answer_Panel");
                        }
                        else if (answerType == AnswerType.SPECIAL_CONTINUE_FOUR)
                        {
                            UIManager.instance.ShowUI("FourPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
                        {
                            UIManager.instance.ShowUI("SixPanel");
                        }
                        else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
                        {
                            UIManager.instance.ShowUI("ContinuePanel");
                        }
                        else if ((int)answerType >= 30 && (int)answerType <= 36)
                        {
                            UIManager.instance.ShowUI("SilkRoadAnswerPanel");
                        }
                        EventCenter.Broadcast(eEventType.GAME_INFO, answerType, Num.text, false);
                    }
                    else
                    {
                        // On failure the method shows a tip and logs the requested libraryId.
                        // record_Answer keeps whatever the cache step left in it.
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败：" + libraryId);
                    }
                });
            }
        }
    }

}
