/*
 * Shows the hourly challenge screen. A row of toggles, one per challenge type fetched from
 * AnswerService, each owns a bar of hour entries that is filled from per-date statistics.
 * Selecting a toggle loads today's entries for that bar. Dragging the scroll view past its top
 * arms a refresh of today, dragging past its bottom arms loading the previous day, and OnUp
 * carries out the armed action on release. The header shows points, day rank, week rank and a look
 * count, and an entry raising HOURANSWER_DO_OLD opens a replay dialog that spends a free look or
 * plays a video ad before requesting the replay. NowAnswerBar, dayIndex and nowOldHourAnswer are
 * shared state for the drag, load and replay paths, and entry objects are destroyed whenever a bar
 * is deselected or the panel closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Soduko.Service;
using LitJson;
using Soduko.Tool;
using Soduko.Sql;
using System.Data;
using System.Linq;
using DG.Tweening;
using System;

public class HourChallenge_Panel : BaseUI
{

	/// <summary>
	/// Reference portrait layout size. Its width/height ratio of 0.5625 is the baseline that Awake
	/// compares the screen against.
	/// </summary>
	float standard_width = 1080f;

	float standard_height = 1920f;

	/// <summary>
	/// Screen size is captured once in Awake and is not read again.
	/// </summary>
	private float device_width;

    private float device_height;

    /// <summary>
    /// Factor by which the screen is taller than the 1080x1920 ratio. It stays 0 when the screen is
    /// as wide or wider, and that 0 is what makes solong false.
    /// </summary>
    private float adjustor;

    /// <summary>
    /// True only when adjustor was set, that is on screens narrower than the reference ratio.
    /// OnDrag then scales its 1920 reference height by adjustor.
    /// </summary>
    private bool solong;

    private ScrollRect Challenge_Toggle_View;

    private ScrollRect AllView;

    private RectTransform scrollRectContent;

    /// <summary>
    /// Player name read from the local SQLite user row in OnEnable. Best-time rows whose name
    /// equals it are coloured as wins; it stays empty if no row or name is found.
    /// </summary>
    private string UserName = "";

    
	/// <summary>
	/// Pull hints that Awake finds inside the scrolled content. text_up gets the refresh hints and
	/// text_down gets the load-more hints.
	/// </summary>
	public GameObject text_up;
	public GameObject text_down;

	/// <summary>
	/// Hooks used on drag release. Awake points them at OnRefresh, OnAppend and OnUpdateTextObj,
	/// and every call site checks for null first.
	/// </summary>
	public OperatDelegate onRefresh;
	public OperatDelegate onAppend;
	public OperatObjDelegate onUpdateTextObj;

	/// <summary>
	/// Pull distance in pixels that must be passed before a release triggers a refresh or a
	/// load-more. It is also added to the height of the toggle row.
	/// </summary>
	private const int OPEAT_HEIGHT = 100;

	/// <summary>
	/// Pending action for the next drag release: -1 is none, 0 refreshes today and 1 appends the
	/// previous day. OnDrag sets it and OnUp consumes and resets it.
	/// </summary>
	private int opeartType;
	/// <summary>
	/// Last hint code (0 to 4, see OnUpdateTextObj) shown during a drag, so the hint text is
	/// rewritten only when the code changes. One value serves both the top hint and the bottom
	/// hint.
	/// </summary>
	private int textup_status;
	private int textdown_status;

    //挑战通过 UI

    private Image SuccBar;

    /// <summary>
    /// Label over SuccBar. Both are set to half alpha and then faded out when an older day is
    /// appended successfully.
    /// </summary>
    private Text SuccBarT;

    //帮助UI

    private Button BG;

    /// <summary>
    /// One bar per challenge type, created once from the server list and kept for the panel's
    /// lifetime. Index 0 is the type selected by default.
    /// </summary>
    public List<HourAnswerBar> ChallengeGameTypeDate_List = new List<HourAnswerBar>();

    /// <summary>
    /// The bar whose toggle is on. OnToggleClick sets it, and the drag, refresh, append and close
    /// paths read it, so a selection must exist before those paths run.
    /// </summary>
    private HourAnswerBar NowAnswerBar;

    //顶栏

    private Text MyJifen;
    private Text Mydaypaiming;
    private Text Myweekpaiming;
    private Text Myhavelook;

    //再战一次

    private Button BG2;

    /// <summary>
    /// Replay dialog buttons. Look1 and Look2 request replays with statisticsType 1 and 2, and DoEx
    /// plays the old challenge again.
    /// </summary>
    private Button Look1;

    private Button Look2;

    private Button DoEx;

    public void Awake()
    {


        device_width = Screen.width;
        device_height = Screen.height;
        float standard_HorW = standard_width / standard_height;
        float device_HorW = device_width / device_height;

        // Example: a 1080x2340 screen has a ratio of about 0.4615 against 0.5625, so adjustor
        // becomes about 1.219. A 1080x1920 or wider screen skips this, and adjustor keeps its
        // default 0.
        if (device_HorW < standard_HorW)
        {
            adjustor = standard_HorW / device_HorW;

        }

        if (adjustor == 0)
        {
            solong = false;

        }
        else
        {
            solong = true;

        }

        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Titel/RetBtn", delegate (PointerEventData go)
        {
            OnClose();
            
        });

        RigisterBtnOnClick("Titel/Bang", delegate (PointerEventData go)
        {
            Bang();

        });

        RigisterBtnOnClick("Titel/Help", delegate (PointerEventData go)
        {
            Help();
        });
        Challenge_Toggle_View = UnityHelper.Find(transform, "Challenge_Date/Challenge_Toggle_View").GetComponent<ScrollRect>();

        AllView = UnityHelper.Find(transform, "AllView").GetComponent<ScrollRect>();
        scrollRectContent = AllView.content;
        // The hints are children of the scroll content, so they move with it and appear above or
        // below the list as it is dragged.
        this.text_up = UnityHelper.Find(AllView.content, "UpText").gameObject;
        this.text_down = UnityHelper.Find(AllView.content, "DownText").gameObject;

        // Drag updates the hint and arms an action on every move, and EndDrag runs it. The action
        // therefore reflects where the content was at the moment of release.
        AddTriggersListener(AllView.gameObject, EventTriggerType.Drag, OnDrag);

        //up to Refresh
        AddTriggersListener(AllView.gameObject, EventTriggerType.EndDrag, OnUp);
        //down to LoadMore

        this.opeartType = -1;

        this.onRefresh = OnRefresh;
        this.onAppend = OnAppend;
        this.onUpdateTextObj = OnUpdateTextObj;

        BG = UnityHelper.Find(transform, "BG").GetComponent<Button>();

        // Tapping anywhere on the help overlay hides it.
        BG.onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });

        MyJifen= UnityHelper.Find(transform, "Bar/Bar/My/Num").GetComponent<Text>();

        Mydaypaiming= UnityHelper.Find(transform, "Bar/Bar/Day/Num").GetComponent<Text>();

        Myweekpaiming= UnityHelper.Find(transform, "Bar/Bar/Week/Num").GetComponent<Text>();

        Myhavelook= UnityHelper.Find(transform, "Bar/Bar/Look/Num").GetComponent<Text>();

        SuccBar = UnityHelper.Find(transform, "SuccBar").GetComponent<Image>();//挑战本日通关

        SuccBarT = UnityHelper.Find(transform, "SuccBar/Text").GetComponent<Text>();



        BG2 = UnityHelper.Find(transform, "BG2/BG2").GetComponent<Button>();

        BG2.onClick.AddListener(() =>
        {
            // BG2 is the backdrop child, so hiding its parent closes the whole replay dialog.
            BG2.transform.parent.gameObject.SetActive(false);
        });

        Look1 = UnityHelper.Find(transform, "BG2/kuang/Btn0").GetComponent<Button>();

        Look1.onClick.AddListener(() =>
        {
            RePlayButton(1);

        });

        Look2 = UnityHelper.Find(transform, "BG2/kuang/Btn1").GetComponent<Button>();


        Look2.onClick.AddListener(() =>
        {
            RePlayButton(2);
        });

        DoEx = UnityHelper.Find(transform, "BG2/kuang/Btn2").GetComponent<Button>();


        DoEx.onClick.AddListener(() =>
        {
            BG2.transform.parent.gameObject.SetActive(false);
            // Relies on nowOldHourAnswer having been set by onHourAnswerOldBtn before the dialog
            // was shown.
            nowOldHourAnswer.GoToPlay();
        });

    }

    /// <summary>
    /// Requests a replay of the challenge in nowOldHourAnswer and opens AnalyseUI. Three server
    /// calls are chained: the game for the library id, then the replay for that id and Type, then a
    /// daily tool record whose success lowers the local look count.
    /// </summary>
    private void RePlayButton(int Type,bool isAD=false)
    {

        // With no free looks left, a full-screen video ad is shown first. Its callback re-enters
        // with isAD true, which skips this check and keeps the same Type.
        if (Global_Data.Instance.haveLook <= 0 &&!isAD)
        {

            ADManager.Instance.ShowExpressFullScreenVideoAd(delegate (int i) {
                RePlayButton(Type, true);
            });
           
            return;
        }

        

        // The replay is counted under a different analytics event depending on whether it was paid
        // with an ad or with a free look.
        if (isAD)
        {
            TalkingdataManager.Instance.Event("HourRePlay_movie");
        }
        else
        {
            TalkingdataManager.Instance.Event("HourRePlay_free");
        }

        Dictionary<string, object> gdata = new Dictionary<string, object>();
        gdata.Add("isRandom", 0);
        gdata.Add("libraryId", nowOldHourAnswer.libraryId);

        // Each nested request continues only on a success status. On failure nothing is shown and
        // the dialog stays open.
        AnswerService.getGame(this, gdata, delegate (object library_obj) {
            if ("success" == CommonUtil.getStatus(library_obj))
            {

                JsonData library_data = (JsonData)library_obj;

                Debuger.Log(library_data.ToJson());

                Dictionary<string, object> rdata = new Dictionary<string, object>();
                rdata.Add("libraryId", nowOldHourAnswer.libraryId);
                rdata.Add("statisticsType", Type);
                AnswerService.getGameReplayByLibraryId(this, rdata, delegate (object obj)
                {

                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Dictionary<string, object> cdata = new Dictionary<string, object>();
                        cdata.Add("type", "vr");//vr 次数类型
                        cdata.Add("isFree", 1);//是否免费	0：不免费；	1：免费
                        // This record runs alongside the rest of the callback: the UI opens right
                        // away, and haveLook drops only if the record succeeds. It is sent with
                        // isFree 1 whether or not an ad was watched.
                        AnswerService.setToolsDaily(this, cdata, delegate (object odd)
                        {
                            if ("success" == CommonUtil.getStatus(odd))
                            {
                                Global_Data.Instance.haveLook--;
                            }
                            else
                            {
                                
                                Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                            }
                        });

                        JsonData data = (JsonData)obj;
                        Debuger.Log(data.ToJson());

                        BG2.transform.parent.gameObject.SetActive(false);

                        string username = ""; //玩家名称
                        if (CommonUtil.hasKey(data, "tagName"))
                            username = data["tagName"].ToString();

                        string touserid = ""; //玩家用户id，是否赞过踩过有关系
                        if (CommonUtil.hasKey(data, "tagUserId"))
                            touserid = data["tagUserId"].ToString();

                        // The praise and report flags fall back to 0 whenever appraiseLog or its
                        // keys are missing, so no values from an earlier replay are left in
                        // Global_Data.
                        if (CommonUtil.hasKey(data, "appraiseLog"))
                        {
                            if (CommonUtil.hasKey(data["appraiseLog"], "praise"))
                                Global_Data.Instance.ZanBtn = int.Parse(data["appraiseLog"]["praise"].ToString());
                            else
                                Global_Data.Instance.ZanBtn = 0;

                            if (CommonUtil.hasKey(data["appraiseLog"], "report"))
                                Global_Data.Instance.CaiBtn = int.Parse(data["appraiseLog"]["report"].ToString());
                            else
                                Global_Data.Instance.CaiBtn = 0;
                        }
                        else
                        {
                            Global_Data.Instance.ZanBtn = 0;
                            Global_Data.Instance.CaiBtn = 0;
                        }
                        
                        //ZanBtn = 1；赞

                        //CaiBtn = 1；踩
                        UIManager.instance.ShowUI("AnalyseUI");
                        // Passes the game data, replay data, player name and user id to
                        // HOURANSWER_REPLAY listeners, with a fixed 2 as the last argument.
                        EventCenter.Broadcast(eEventType.HOURANSWER_REPLAY, library_data, data, username, touserid, 2);





                    }


                });

            }
        });

    }


    /// <summary>
    /// Destroys the selected bar's entries and their day separators and resets its day counter
    /// before closing, so the next open starts from an empty list. Other bars are emptied when
    /// their toggles turn off.
    /// </summary>
    public void OnClose()
    {

        if (NowAnswerBar != null)
        {
            foreach (var i in NowAnswerBar.HourAnswer_List)
            {
                if (i.DayLine!=null)
                {


                Destroy(i.DayLine.gameObject);
                }

                Destroy(i.gameObject);
            }


            NowAnswerBar.HourAnswer_List.Clear();

            // dayIndex counts loaded days from 1. Resetting it allows the full load-more range
            // again next time.
            NowAnswerBar.dayIndex = 1;
        }



        CloseUI();
    }

    /// <summary>
    /// Runs on every drag move and sorts the content position into four bands. Each band updates
    /// the hint text and the pending action that OnUp will run.
    /// </summary>
    public void OnDrag(BaseEventData data)
    {
        // Bottom threshold: the negated rect.y, minus the reference height (scaled by adjustor on
        // tall screens), minus the view's sizeDelta.y. Example: rect.y -3000, solong false and
        // sizeDelta.y 0 give max 1080, so load-more arms at 1180 or beyond.
        float max = - scrollRectContent.rect.y - 1920f * (solong ? adjustor : 1) - AllView.GetComponent<RectTransform>().sizeDelta.y;

        Debuger.Log(scrollRectContent.rect.y + "---"+Screen.height+"---" + AllView.GetComponent<RectTransform>().sizeDelta.y + "---"+ scrollRectContent.anchoredPosition.y);
        Debuger.Log(max);
        // Bands are checked in this order: 100 or more past max arms an append; just past max only
        // shows a hint; 100 or more above the top arms a refresh; just above the top only shows a
        // hint. Inside the list, nothing changes.
        if (scrollRectContent.anchoredPosition.y >= max + OPEAT_HEIGHT)
        {
            //松开可以加载更多
            if (NowAnswerBar.dayIndex < 7)
            {
                // A dayIndex below 7 means older days can still be loaded. At 7 the hint switches
                // to "no more data" and append is disarmed.
                if (textup_status != 2)
                {
                    textup_status = 2;
                    if (onUpdateTextObj != null)
                    {
                        onUpdateTextObj(text_down, 2);
                    }
                }
                this.opeartType = 1;
            }
            else
            {
                if (textup_status != 3)
                {
                        textup_status = 3;
                        if (onUpdateTextObj != null)
                        {
                            onUpdateTextObj(text_down, 3);
                        }
                    }
                    this.opeartType = -1;
            }

        }
        else if (scrollRectContent.anchoredPosition.y > max)
        {
            //上拉可以加载更多
            if (NowAnswerBar.dayIndex < 7)
            {

                if (textup_status != 4)
                {
                    textup_status = 4;
                    if (onUpdateTextObj != null)
                    {
                        onUpdateTextObj(text_down, 4);
                    }
                }
            }
            else
            {
                if (textup_status != 3)
                {
                    textup_status = 3;
                    if (onUpdateTextObj != null)
                    {
                        onUpdateTextObj(text_down, 3);
                    }
                }
            }
            // Moving back into this band from the armed band disarms the append, so backing off
            // before release cancels it.
            this.opeartType = -1;

        }
        else if (scrollRectContent.anchoredPosition.y <= -OPEAT_HEIGHT)
        {
            //松开可以刷新
            if (textup_status != 0)
            {
                textup_status = 0;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_up, 0);
                }
            }
            // Arms a refresh of today.
            this.opeartType = 0;
        }
        else if (scrollRectContent.anchoredPosition.y < 0)
        {
            //下拉可以刷新
            if (textup_status != 1)
            {
                textup_status = 1;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_up, 1);
                }
            }
            // Not pulled far enough, so any armed refresh is cancelled.
            this.opeartType = -1;
        }

    }

    /// <summary>
    /// Runs the action armed by the last drag. Vertical scrolling is switched off before each call,
    /// and OnRefresh and OnAppend switch it back on when they start.
    /// </summary>
    public void OnUp(BaseEventData data)
    {
        if (this.opeartType == 0)
        {
            //刷新
            if (this.onRefresh != null)
            {
                AllView.vertical = false;
                this.onRefresh();
            }
        }
        else if (this.opeartType == 1)
        {
            //追加
            if (NowAnswerBar.dayIndex < 7)
            {
                // dayIndex is checked again at release because the response to an earlier append
                // may have raised it after this drag armed the action.
                if (this.onAppend != null)
                {
                    AllView.vertical = false;
                    this.onAppend();
                }
            }



        }

        // Always disarms, so a release without a fresh threshold crossing does nothing.
        this.opeartType = -1;
    }

    /// <summary>
    /// Maps a hint code to text on the given object: 0 is release to refresh, 1 is pull down to
    /// refresh, 2 is release to load more, 3 is no more data, and 4 is pull up to load more. Any
    /// other code shows "unknow".
    /// </summary>
    private void OnUpdateTextObj(GameObject obj, int type)
    {

        Text text = obj.GetComponent<Text>();
        switch (type)
        {
            case 0:

                Debuger.Log("松开可以刷新");
                text.text = ("松开可以刷新"); break;
            case 1:

                Debuger.Log("下拉可以刷新");
                text.text = ("下拉可以刷新"); break;
            case 2:
                Debuger.Log("松开可以加载更多");
                text.text = "松开可以加载更多"; break;
            case 3:
                Debuger.Log("没有更多数据了");
                text.text = "没有更多数据了"; break;
            case 4:

                Debuger.Log("上拉可以加载更多");
                text.text = "上拉可以加载更多"; break;
            default:
                Debuger.Log("unknow");
                text.text = "unknow"; break;
        }

    }

    /// <summary>
    /// Reloads today's hours into the selected bar. Existing entries are matched by order and
    /// updated in place.
    /// </summary>
    private void OnRefresh()
    {
        Debuger.Log("刷新数据");
        AllView.vertical = true;
        string DayTime= DateTime.Now.ToString("yyyy-MM-dd");
        UpdateOneDay(NowAnswerBar, DayTime, true);
    }

    private void OnAppend()
    {
        Debuger.Log("追加数据");
        AllView.vertical = true;
        // Index 0 is the earliest hour because UpdateOneDay sorts the list by orderTime in
        // ascending order, so this requests the calendar day before the oldest loaded entry. The
        // list must not be empty.
        string DayTime = NowAnswerBar.HourAnswer_List[0].orderTime.AddDays(-1).ToString("yyyy-MM-dd");
        // addday makes the response raise dayIndex and scroll to the bottom, but only if it brings
        // any challenges.
        UpdateOneDay(NowAnswerBar, DayTime,false,true);
    }

    private void Help()
    {
        // Shows the help overlay. Tapping it or pressing the Android back key hides it.
        BG.gameObject.SetActive(true);


    }

    private void Bang()
    {

        // Opens the ranking list panel, with this panel's name as the second argument.
        UIManager.instance.ShowUI("HourChallengeList_Panel", "HourChallenge_Panel");

    }

    public delegate void OperatDelegate();

    public delegate void OperatObjDelegate(GameObject obj, int index);



    /// <summary>
    /// Reads the player name from the local user table before the listeners are added, so best-time
    /// highlighting can use it. Every branch of the loop breaks, so only the first row is examined,
    /// and an empty userInfo or a missing name leaves UserName unchanged.
    /// </summary>
    void OnEnable()
    {
        bool openDataBase = DBManager.Instance.OpenSQLite("sqlite4unity");

        JsonData oldUserInfo = null;

        if (openDataBase)
        {
            IDataReader reader = DBManager.Instance.ReadFullTable("user");
            if (null != reader)
            {
                while (reader.Read())
                {

                    string oldInfo = reader.GetString(reader.GetOrdinal("userInfo"));

                    if (string.IsNullOrEmpty(oldInfo))
                    {
                        break;
                    }

                    oldUserInfo = JsonMapper.ToObject(oldInfo);


                    if (!CommonUtil.hasKey(oldUserInfo, "name"))
                    {
                        break;
                    }

                    else
                    {
                        UserName = oldUserInfo["name"].ToString();

                        break;
                    }

                }
            }

            // The connection is closed only if it was opened, and the reader is not used after
            // this point.
            DBManager.Instance.CloseConnection();
        }


        // Listeners are added on every enable and removed in OnDisable, so repeated show and hide
        // cycles do not stack handlers.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);

        EventCenter.AddListener<HourAnswer>(eEventType.HOURANSWER_DO_OLD, onHourAnswerOldBtn);
        // The header figures are requested again on each enable.
        UpdateMyBar();
    }
    void OnDisable()
    {

        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
        EventCenter.RemoveListener<HourAnswer>(eEventType.HOURANSWER_DO_OLD, onHourAnswerOldBtn);
    }

    /// <summary>
    /// Handles a request from an old entry. It fetches the remaining daily look count into haveLook
    /// and opens the replay dialog when a non-null response arrives. nowOldHourAnswer is set
    /// synchronously, so it is in place before the dialog can be used.
    /// </summary>
    private void onHourAnswerOldBtn(HourAnswer ha)
    {




        Dictionary<string, object> tdata = new Dictionary<string, object>();
        tdata.Add("type", "vr");
        AnswerService.getToolsDaily(this, tdata, delegate (object obj)
        {

            JsonData data = (JsonData)obj;

            if (data != null)
            {
                // The count parsed from lastNum is the value RePlayButton checks before falling
                // back to an ad.
                Global_Data.Instance.haveLook =int.Parse( data["lastNum"].ToString());
                BG2.transform.parent.gameObject.SetActive(true);
            }



        });
        nowOldHourAnswer = ha;
    }

    HourAnswer nowOldHourAnswer;

    /// <summary>
    /// Reacts only to ON_UPDATE messages aimed at this panel's type name. Coming from Main_Panel
    /// resets to the first type and today; from anywhere else, the selected bar reloads the day in
    /// HourPlayingAnswerDay.
    /// </summary>
    void OnUpdate(string pageName, string comePageName)
    {

        if (pageName == GetType().ToString())
        {


            if (comePageName == "Main_Panel")
            {
                Challenge_Toggle_View.horizontalNormalizedPosition = 0;
                GetChallengeGameType(true, DateTime.Now.ToString("yyyy-MM-dd"));

            }
            else
            {
                GetChallengeGameType(false, Global_Data.Instance.HourPlayingAnswerDay.ToString("yyyy-MM-dd"));
            }
        }

    }
    /// <summary>
    /// Fills the header from the points and rank response. A missing key shows "--", except a
    /// missing value key, which shows 0 for the look count. A failed request changes nothing.
    /// </summary>
    void UpdateMyBar()
    {
        AnswerService.getMyPointsOrder(this, null, delegate (object sdata) {
            if ("success" == CommonUtil.getStatus(sdata))
            {
                JsonData tdata = (JsonData)sdata;
                Debuger.Log(tdata.ToJson());

                if (CommonUtil.hasKey(tdata,"allNum"))
                {
                    MyJifen.text = tdata["allNum"].ToString();
                }
                else
                {
                    MyJifen.text = "--";
                }    
                
                if (CommonUtil.hasKey(tdata,"day"))
                {
                    if (CommonUtil.hasKey(tdata["day"],"order"))
                    {
                        Mydaypaiming.text = tdata["day"]["order"].ToString();
                    }
                    else
                    {
                        Mydaypaiming.text ="--";
                    }
                }
                else
                {
                    Mydaypaiming.text = "--";
                }
                if (CommonUtil.hasKey(tdata,"week"))
                {
                    if (CommonUtil.hasKey(tdata["week"],"order"))
                    {
                        Myweekpaiming.text = tdata["week"]["order"].ToString();
                    }
                    else
                    {
                        Myweekpaiming.text = "--";
                    }
                }
                else
                {
                    Myweekpaiming.text = "--";
                }
                if (CommonUtil.hasKey(tdata,"value"))
                {
                    Myhavelook.text = tdata["value"].ToString();
                }
                else
                {
                    Myhavelook.text = "0";
                }

            }


        });


    }
    /// <summary>
    /// Creates the type bars on the first call and afterwards only reselects or reloads. With
    /// isbegin, every toggle is turned off and then the first is turned on, which fires
    /// OnToggleClick for both changes. The first type is therefore cleared and reloaded with today
    /// even if it was already selected.
    /// </summary>
    void GetChallengeGameType( bool isbegin, string DayTime)
    {

        if (ChallengeGameTypeDate_List.Count>0)
        {
            if (isbegin)
            {
                for (int i = 0; i < ChallengeGameTypeDate_List.Count; i++)
                {
                    ChallengeGameTypeDate_List[i].toggle.isOn = false;
                }
                ChallengeGameTypeDate_List[0].toggle.isOn = true;
            }
            else
            {

            // Reloads DayTime into the current bar, relying on NowAnswerBar having been set by an
            // earlier toggle.
            UpdateOneDay(NowAnswerBar, DayTime,false);
            }
        }
        else
        {


        AnswerService.getChallengeGameTypeList(this, null, delegate (object obj) {
            if ("success" == CommonUtil.getStatus(obj))
            {

                JsonData data = (JsonData)obj;

                Debuger.Log(data.ToJson());

                // The size of gameTypeList decides how many bars and toggles are created.
                int i = data["gameTypeList"].Count;

                // Each type toggle takes 300 of width; for example, 4 types give a content size of
                // 1200 x 110.
                Challenge_Toggle_View.content.sizeDelta = new Vector2(300 * i, OPEAT_HEIGHT + 10);

                // Checked again inside the callback because two calls made before the first
                // response would both pass the outer check and each create bars.
                if (ChallengeGameTypeDate_List.Count == 0)
                {
                    for (int p = 0; p < i; p++)
                    {


                        // Each type gets a bar under the scroll content and a toggle in the shared
                        // ToggleGroup, which keeps at most one type on at a time.
                        HourAnswerBar HAB = UnityEngine.GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/HourAnswerBar"), AllView.content).AddComponent<HourAnswerBar>();
                        HAB.level = int.Parse(data["gameTypeList"][p]["level"].ToString());
                        HAB.name = data["gameTypeList"][p]["name"].ToString();
                        HAB.type = int.Parse(data["gameTypeList"][p]["type"].ToString());

                        Toggle toggle = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Coures_Toggle"), Challenge_Toggle_View.content).GetComponent<Toggle>();

                        toggle.transform.GetChild(1).GetComponent<Text>().text = HAB.name;
                        toggle.group = Challenge_Toggle_View.content.GetComponent<ToggleGroup>();
                        toggle.isOn = false;
                        HAB.toggle = toggle;


                        ChallengeGameTypeDate_List.Add(HAB);

                    }



                    // Listeners are attached only after every toggle exists and is off, so
                    // creating the toggles fires no loads. hab is a local per iteration, so each
                    // lambda keeps its own bar.
                    for (int q = 0; q < ChallengeGameTypeDate_List.Count; q++)
                    {
                        Toggle toggle = ChallengeGameTypeDate_List[q].toggle;
                        HourAnswerBar hab = ChallengeGameTypeDate_List[q];
                        toggle.onValueChanged.AddListener(delegate (bool value) {
                            OnToggleClick(hab, value);

                        });

                    }
                    // Turning the first toggle on runs OnToggleClick, which selects that bar and
                    // loads today.
                    ChallengeGameTypeDate_List[0].toggle.isOn = true;
                }
            }
        });
        }
    }

    

    /// <summary>
    /// Fetches one date's challenges for a bar's type and merges them into its entry list. It
    /// creates entries for unseen orders and updates existing ones, then re-sorts, rebuilds the
    /// sibling order, sets badges and resizes the scroll content. The today flag is not read here;
    /// addday marks a load-more request.
    /// </summary>
    void UpdateOneDay(HourAnswerBar hab, string DayTime,bool today=false,bool addday=false)
    {
        Dictionary<string, object> parameter = new Dictionary<string, object>();
        parameter.Add("date", DayTime);
        parameter.Add("type", hab.type);

        AnswerService.getChallengeStatisticsByDate(this, parameter, delegate (object obj) {
            if ("success" == CommonUtil.getStatus(obj))
            {

                JsonData data = (JsonData)obj;

                Debuger.Log(data.ToJson());

                int i = data["challenges"].Count;

                // An append that returns nothing leaves dayIndex unchanged, so the user can pull
                // again for the same day.
                if (addday&&i>0)
                {
                    NowAnswerBar.dayIndex++;
                    // Jumps to the bottom and briefly shows SuccBar: it is set to half alpha, then
                    // faded to 0 over 0.2s after a 0.5s delay.
                    AllView.verticalNormalizedPosition = 0;
                    Color color = SuccBar.color;
                    color.a = 0.5f;
                    SuccBar.color = color;

                    color = SuccBarT.color;
                    color.a = 0.5f;
                    SuccBarT.color = color;

                    SuccBar.DOFade(0, 0.2f).SetDelay(.5f);
                    SuccBarT.DOFade(0, 0.2f).SetDelay(.5f);

                }




                // Walks the response backwards. Order strings identify entries, so reloading a day
                // updates existing objects instead of duplicating them.
                for (int p = i - 1; p >= 0; p--)
                {
                    
                    string orderday = data["challenges"][p]["order"].ToString();
                    HourAnswer ha = hab.HourAnswer_List.Find(m => m.order.Equals(orderday));
                    if (ha==null)
                    {
                        ha= UnityEngine.GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/HourAnswer"), hab.transform).AddComponent<HourAnswer>();
                        hab.HourAnswer_List.Add(ha);


                    }
                    // The replay button starts hidden and is shown again further down when the
                    // player has a record or the hour is not the current one.
                    ha.HeightHandRePay.gameObject.SetActive(false);
                    ha.order = orderday;
                    // order is read as yyyy, MM, dd and HH digits, and an hour of 24 or more
                    // belongs to the next calendar day. Example: hour 24 becomes 00:00 and hour 25
                    // becomes 01:00 of the following day.
                    if (int.Parse(orderday.Substring(8, 2)) >= 24)
                    {
                        ha.orderTime = Convert.ToDateTime(orderday.Substring(0, 4) + "-" + orderday.Substring(4, 2) + "-" + orderday.Substring(6, 2));
                        // Only the hour-24 entry gets a day separator. It is labelled with the
                        // MM-dd of the date written in order, before the one-day shift below, and
                        // is created once and kept across reloads.
                        if (orderday.Substring(8, 2).Equals("24"))
                        {
                            if (ha.DayLine==null)
                            {
                                ha.DayLine = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/DayLine"), hab.transform).GetComponent<Text>();
                                ha.DayLine.text = ha.orderTime.Month.ToString().PadLeft(2, '0') + "-" + ha.orderTime.Day.ToString().PadLeft(2, '0');
                            }
                            

                        }
                        ha.orderTime = ha.orderTime.AddDays(1);
                        ha.orderTime = ha.orderTime.AddHours(int.Parse(orderday.Substring(8, 2))-24);
                    }
                    else
                    {
                        ha.orderTime = Convert.ToDateTime(orderday.Substring(0, 4) + "-" + orderday.Substring(4, 2) + "-" + orderday.Substring(6, 2) + " " + orderday.Substring(8, 2) + ":00:00");
                    }
                    // Shows the MMddHH digits of order, so an hour above 23 appears as written
                    // rather than shifted.
                    ha.texOrder.text = "[" + ha.order.Substring(4, 6) + "]";

                    ha.texDay.text = ha.orderTime.Month.ToString().PadLeft(2, '0') + "-" + ha.orderTime.Day.ToString().PadLeft(2, '0');

                    ha.texTime.text = ha.orderTime.Hour.ToString().PadLeft(2, '0') + ":00";

                    ha.gameType = int.Parse(data["challenges"][p]["gameType"].ToString());


                    // Bars of type 5 label each entry by gameType 23 to 26. Any other gameType
                    // gives empty brackets.
                    if (hab.type == 5)
                    {

                        string tese = "";
                        if (ha.gameType == 23)
                        {
                            tese = "对角线";

                        }
                        else if (ha.gameType == 24)
                        {
                            tese = "奇偶";
                        }
                        else if (ha.gameType == 25)
                        {
                            tese = "杀手";

                        }
                        else if (ha.gameType == 26)
                        {
                            tese = "数比";
                        }

                        ha.textTese.text = "【" + tese + "】";

                    }
                    else
                    {
                        ha.textTese.text = "";
                    }

                    ha.openUserNum = int.Parse(data["challenges"][p]["openUserNum"].ToString());

                    ha.finishUserNum = int.Parse(data["challenges"][p]["finishUserNum"].ToString());
                    ha.tiaozhanNum.text = "挑战人数：" + ha.finishUserNum + "/" + ha.openUserNum;

                    // allTime arrives as a total and becomes a per-finisher average through
                    // integer division; for example, 600 over 4 finishers gives 150. With no
                    // finishers, the raw value is kept.
                    ha.allTime = int.Parse(data["challenges"][p]["allTime"].ToString());
                    if (ha.finishUserNum > 0)
                    {
                        ha.allTime = ha.allTime / ha.finishUserNum;

                        
                    }
                    ha.averageNum.text ="平均用时："+Global_Data.Instance.Get_HMS_Time(ha.allTime);



                    ha.libraryId = data["challenges"][p]["libraryId"].ToString();
                    //1
                    if (CommonUtil.hasKey(data["challenges"][p], "name1"))
                    {
                        // There are up to three best results, each a name plus a time formatted
                        // from a long timestamp, coloured as a win when the name matches UserName.
                        // A missing name key leaves that slot's previous text and colour in place.
                        ha.bestname[0].text = data["challenges"][p]["name1"].ToString();
                        ha.besttime[0].text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data["challenges"][p]["date1"].ToString())), "HH:mm:ss");

                        if (ha.bestname[0].text.Equals(UserName))
                        {
                            ha.bestname[0].color = Color_Table.GetColor(Color_Table.HOUR_WIN_COLOR);
                            ha.besttime[0].color = Color_Table.GetColor(Color_Table.HOUR_WIN_COLOR);

                        }
                        else
                        {

                            ha.bestname[0].color = Color_Table.GetColor(Color_Table.HOUR_NORMAL_COLOR);
                            ha.besttime[0].color = Color_Table.GetColor(Color_Table.HOUR_NORMAL_COLOR);
                        }
                    }
                    //2
                    if (CommonUtil.hasKey(data["challenges"][p], "name2"))
                    {
                        ha.bestname[1].text = data["challenges"][p]["name2"].ToString();
                        ha.besttime[1].text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data["challenges"][p]["date2"].ToString())), "HH:mm:ss");

                        if (ha.bestname[1].text.Equals(UserName))
                        {
                            ha.bestname[1].color = Color_Table.GetColor(Color_Table.HOUR_WIN_COLOR);
                            ha.besttime[1].color = Color_Table.GetColor(Color_Table.HOUR_WIN_COLOR);

                        }
                        else
                        {
                            ha.bestname[1].color = Color_Table.GetColor(Color_Table.HOUR_NORMAL_COLOR);
                            ha.besttime[1].color = Color_Table.GetColor(Color_Table.HOUR_NORMAL_COLOR);
                        }
                    }
                    //3
                    if (CommonUtil.hasKey(data["challenges"][p], "name3"))
                    {
                        ha.bestname[2].text = data["challenges"][p]["name3"].ToString();
                        ha.besttime[2].text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data["challenges"][p]["date3"].ToString())), "HH:mm:ss");

                        if (ha.bestname[2].text.Equals(UserName))
                        {
                            ha.bestname[2].color = Color_Table.GetColor(Color_Table.HOUR_WIN_COLOR);
                            ha.besttime[2].color = Color_Table.GetColor(Color_Table.HOUR_WIN_COLOR);

                        }
                        else
                        {
                            ha.bestname[2].color = Color_Table.GetColor(Color_Table.HOUR_NORMAL_COLOR);
                            ha.besttime[2].color = Color_Table.GetColor(Color_Table.HOUR_NORMAL_COLOR);
                        }
                    }
                    //个人成绩

                    if (CommonUtil.hasKey(data["challenges"][p], "myCreateDate"))
                    {
                        // A personal record shows the replay button even for the current hour.
                        ha.HeightHandRePay.gameObject.SetActive(true);
                        // mychengji[0] holds the clock time of the player's submission, and
                        // mychengji[1] holds the duration.
                        ha.mychengji[0].text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data["challenges"][p]["myCreateDate"].ToString())), "HH:mm:ss");



                    }
                    else
                    {
                        ha.mychengji[0].text = "--:--:--";
                    }




                    //个人排名
                    if (CommonUtil.hasKey(data["challenges"][p], "myOrder"))
                    {
                        // Both rank labels show the same myOrder, or (-) when it is absent.
                        ha.mypaiming[0].text = "(" + data["challenges"][p]["myOrder"].ToString() + ")";

                    }
                    else
                    {
                        ha.mypaiming[0].text = "(-)";
                    }
                    if (CommonUtil.hasKey(data["challenges"][p], "myOrder"))
                    {
                        ha.mypaiming[1].text = "(" + data["challenges"][p]["myOrder"].ToString() + ")";

                    }
                    else
                    {
                        ha.mypaiming[1].text = "(-)";
                    }

                    if (CommonUtil.hasKey(data["challenges"][p], "myTime"))
                    {
                        // The arrow compares the player's seconds with the average computed above:
                        // faster shows up, slower shows down, and equal hides it. It is also
                        // hidden when there is no myOrder.
                        int myseconds = int.Parse(data["challenges"][p]["myTime"].ToString());


                        if (myseconds < ha.allTime)
                        {
                            ha.up_dowm.gameObject.SetActive(true);
                            ha.up_dowm.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_hourchallenge_up");
                        }
                        else if (myseconds > ha.allTime)
                        {
                            ha.up_dowm.gameObject.SetActive(true);
                            ha.up_dowm.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_hourchallenge_down");
                        }
                        else
                        {
                            ha.up_dowm.gameObject.SetActive(false);

                        }
                        ha.mychengji[1].text = Global_Data.Instance.Get_HMS_Time(myseconds);

                        if (!CommonUtil.hasKey(data["challenges"][p], "myOrder"))
                        {

                            ha.up_dowm.gameObject.SetActive(false);
                        }

                        ha.finish.SetActive(true);

                    }
                    else
                    {
                        // With no personal time, the text shows a placeholder and the finish mark
                        // and arrow are hidden.
                        ha.mychengji[1].text = "--:--";
                        ha.finish.SetActive(false);
                        ha.up_dowm.gameObject.SetActive(false);

                    }


                }

                // The counts are taken after merging, so the height covers every loaded day, not
                // just this response.
                int allGame = hab.HourAnswer_List.Count;
                int allDayLine = 0;

                //排序
                hab.HourAnswer_List = hab.HourAnswer_List.OrderBy(m => m.orderTime).ToList();

                // The list is sorted ascending and each item is moved to first sibling in turn, so
                // the newest hour ends on top. A day line is moved first and then its entry above
                // it, which leaves the separator right below the hour-24 entry.
                for (int p = 0; p < hab.HourAnswer_List.Count; p++)
                {

                    if (hab.HourAnswer_List[p].DayLine != null)
                    {
                        allDayLine++;
                        hab.HourAnswer_List[p].DayLine.transform.SetAsFirstSibling();
                    }   
                    hab.HourAnswer_List[p].transform.SetAsFirstSibling();

                    // Only today's entry for the current hour is marked new. All others are marked
                    // out and get their replay button.
                    if (hab.HourAnswer_List[p].orderTime.Date== DateTime.Now.Date)
                    {
                        if (hab.HourAnswer_List[p].orderTime.Hour== DateTime.Now.Hour)
                        {

                            hab.HourAnswer_List[p].new_or_out .sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_hourchallenge_new");
                        }
                        else
                        {
                            hab.HourAnswer_List[p].new_or_out.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_hourchallenge_out");
                            hab.HourAnswer_List[p].HeightHandRePay.gameObject.SetActive(true);
                        }

                    }
                    else
                    {
                        hab.HourAnswer_List[p].new_or_out.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_hourchallenge_out");
                        hab.HourAnswer_List[p].HeightHandRePay.gameObject.SetActive(true);
                    }

                }
                int allheight = 40 + 440 * allGame + 70 * allDayLine;
                if (allheight <= AllView.GetComponent<RectTransform>().rect.height)
                {
                    AllView.content.sizeDelta = new Vector2(0, AllView.GetComponent<RectTransform>().rect.height);
                }
                else
                {
                    AllView.content.sizeDelta = new Vector2(0, allheight);
                }

            }
        });

    }

    /// <summary>
    /// Toggle handler for one type bar. On selection, the bar is shown at full scale, marked
    /// current, loaded with today, and the view scrolls to the top. On deselection, it is hidden by
    /// zero scale and its entries are destroyed, so switching back reloads from scratch.
    /// </summary>
    public void OnToggleClick(HourAnswerBar hab, bool value)
    {
        if (value)
        {
            TalkingdataManager.Instance.PageBegin("HourChallenge_Panel_" + hab.name);
            NowAnswerBar = hab;
            hab.transform.localScale = new Vector3(1,1,1);
            hab.toggle.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");


            string DayTime= DateTime.Now.ToString("yyyy-MM-dd");
            UpdateOneDay(hab, DayTime, true);
            // Set right after the request is sent, before its response arrives, so the view starts
            // at the top for the new type.
            AllView.verticalNormalizedPosition = 1;
        }
        else
        {
            hab.toggle.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
            hab.transform.localScale = Vector3.zero;

            foreach (var i in hab.HourAnswer_List)
            {
                if (i.DayLine != null)
                {


                    Destroy(i.DayLine.gameObject);
                }

                Destroy(i.gameObject);
            }


            hab.HourAnswer_List.Clear();

            // Resets the load-more counter so this bar can again load older days up to the limit.
            hab.dayIndex = 1;

        }

       




    }

    void Start()
    {
    }


    /// <summary>
    /// On Android, the back key closes the innermost open layer first: the help overlay, then the
    /// replay dialog, then the panel.
    /// </summary>
    void Update()
    {

        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            //按安卓系统返回键响应的事件
            if (BG.gameObject.activeSelf)
            {
                BG.gameObject.SetActive(false);

            }
            else if (BG2.transform.parent.gameObject.activeSelf)
            {
                BG2.transform.parent.gameObject.SetActive(false);

            }
            else
            {
                OnClose();
            }
        }


    }
}
