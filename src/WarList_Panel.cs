/*
 * Shows a map battle's ranking list and its reward list in one panel, in two modes chosen by
 * war_Type: 0 uses Global_Data mapId and the battle service calls, any other value uses
 * mapId_Puzzle and the puzzlecooperate calls. Two toggles switch between the ranking tab (index 0)
 * and the rewards tab (index 1), and each selection calls UpdateDate, which requests data from
 * War_Service and fills reusable row objects kept in Tlist. An ON_WARLIST_UPDATE event, heard only
 * while the panel is enabled, sets the mode and forces the ranking tab. Dragging the ranking list
 * updates a hint text, and releasing it far enough down reloads the data through onRefresh. Every
 * frame, Update shows the gift button only while the current mode's game is finished and its
 * reward is unclaimed.
 */
using UIFrameWork;
using UnityEngine;
using System.Collections.Generic;
using Soduko.Tool;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Relies on BaseUI for currentUIType, RigisterBtnOnClick, CloseUI and AddTriggersListener, all
/// used in Awake to register the panel and its input.
/// </summary>
public class WarList_Panel : BaseUI
{
    private float device_width;
    private float device_height;
    private float adjustor;
    /// <summary>
    /// In OnDrag, when solong is true the 1920 reference height is multiplied by adjustor;
    /// otherwise it is multiplied by 1.
    /// </summary>
    private bool solong;
    private float standard_width = 1080;
    private float standard_height = 1920;
    //通用选项卡显示
    ScrollRect Challenge_Toggle_View;
    /// <summary>
    /// Holds the two tab toggles. Each toggle's name is set to its index in Awake, and
    /// OnToggleClick parses that name back to pick the tab.
    /// </summary>
    Toggle[] ToggleBtn = new Toggle[2];
    /// <summary>
    /// Holds one pool of row transforms per tab: index 0 holds ranking rows (JiFenLine) and index 1
    /// holds reward rows (Warjiang). Rows are reused by position on each reload. Surplus rows are
    /// hidden and not destroyed, so a pool only grows.
    /// </summary>
    List<Transform>[] Tlist = new List<Transform>[2];

    GameObject Ranking;
    /// <summary>
    /// Header text of the score column. UpdateDate rewrites it on every call with the label for the
    /// current mode.
    /// </summary>
    Text zhanji;
    ScrollRect AllView1;
    RectTransform scrollRectContent1;
    public delegate void OperatDelegate();
    /// <summary>
    /// Hint texts inside the ranking content. OnDrag passes them to onUpdateTextObj: text_up for
    /// the pull-down states and text_down for the bottom state.
    /// </summary>
    public GameObject text_up;
    public GameObject text_down;
    /// <summary>
    /// Awake sets these delegates to this class's private handlers. OnDrag and OnUp check them for
    /// null before calling them, so they can be cleared or replaced from outside.
    /// </summary>
    public OperatDelegate onRefresh;
    public OperatDelegate onAppend;
    public delegate void OperatObjDelegate(GameObject obj, int index);
    public OperatObjDelegate onUpdateTextObj;
    /// <summary>
    /// Fields of the "my rank" row. The ranking callbacks reset them to placeholders and fill them
    /// only when the current user appears in the list.
    /// </summary>
    Text myorder;
    Text myname;
    Text myjifen;
    //操作类型
    private const int OPEAT_HEIGHT = 100;
    /// <summary>
    /// Holds the pending release action: -1 means none, 0 means refresh and 1 means append. OnDrag
    /// sets it, and OnUp acts on it and resets it to -1.
    /// </summary>
    int opeartType;

    // 0 下拉刷新 1 上拉加载
    int textup_status;
    int textdown_status;

    GameObject Awards;
    ScrollRect AllView2;
    RectTransform scrollRectContent2;
    Button GiftBtn;

    /// <summary>
    /// Index of the selected tab (0 ranking, 1 rewards). Response callbacks compare against it to
    /// drop replies for a tab that is no longer shown.
    /// </summary>
    int NowTableBar;

    bool isFirst;
    
    /// <summary>
    /// Mode selector: 0 selects the battle calls and flags, and any other value selects the puzzle
    /// cooperation calls and flags. Only on_WarListUpdate sets it.
    /// </summary>
    int war_Type = 0;

    /// <summary>
    /// Finds every child by fixed path or child index, so renaming or reordering children in the
    /// panel's hierarchy breaks these lookups. It runs before OnEnable, so the toggles and lists
    /// exist before the first update event arrives.
    /// </summary>
    public void Awake()
    {
        // Registers the panel with the UI framework as a normal form with the Lucency transparency
        // type.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("Titel/RetBtn", go => {
            CloseUI();

        });


        Ranking = UnityHelper.Find(transform, "Ranking").gameObject;
        // Reaches the score column header through a fixed chain of first children under Ranking,
        // then its third child.
        zhanji = Ranking.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>();
        AllView1 = UnityHelper.Find(transform, "Ranking/AllView").GetComponent<ScrollRect>();
        scrollRectContent1 = AllView1.content;
        text_up = UnityHelper.Find(AllView1.content, "UpText").gameObject;
        text_down = UnityHelper.Find(AllView1.content, "DownText").gameObject;
        // Drag feeds the pull-state tracking in OnDrag, and EndDrag (finger release) runs OnUp,
        // which acts on the tracked state.
        AddTriggersListener(AllView1.gameObject, EventTriggerType.Drag, OnDrag);
        AddTriggersListener(AllView1.gameObject, EventTriggerType.EndDrag, OnUp);
        // No release action is pending until a drag reaches a threshold.
        opeartType = -1;
        onRefresh = OnRefresh;
        onAppend = OnAppend;
        onUpdateTextObj = OnUpdateTextObj;

        myorder = UnityHelper.Find(transform, "Myjifen/Title").GetChild(0).GetComponent<Text>();
        myname = UnityHelper.Find(transform, "Myjifen/Title").GetChild(1).GetComponent<Text>();
        myjifen = UnityHelper.Find(transform, "Myjifen/Title").GetChild(2).GetComponent<Text>();

        Awards = UnityHelper.Find(transform, "Awards").gameObject;
        AllView2 = UnityHelper.Find(transform, "Awards/AllView").GetComponent<ScrollRect>();
        scrollRectContent2 = AllView2.content;

        //挑战
        Challenge_Toggle_View = UnityHelper.Find(transform, "Challenge_Date/Challenge_Toggle_View").GetComponent<ScrollRect>();
        // Wires both tabs. tindex copies i because the lambda would otherwise capture the shared
        // loop variable and see 2 when it runs.
        for (int i = 0; i < 2; i++)
        {
            var tindex = i;
            ToggleBtn[i] = Challenge_Toggle_View.content.GetChild(i).GetComponent<Toggle>();
            // Putting both toggles in the content's ToggleGroup makes them mutually exclusive, so
            // selecting one raises a false change on the other.
            ToggleBtn[i].group = Challenge_Toggle_View.content.GetComponent<ToggleGroup>();
            // Naming the toggle by its index lets OnToggleClick recover the tab number with
            // int.Parse(to.name).
            ToggleBtn[i].name = i.ToString();
            ToggleBtn[i].onValueChanged.AddListener((bool value) => {
                OnToggleClick(ToggleBtn[tindex],value);
            });
            // Each tab starts with an empty row pool. UpdateDate fills it lazily as responses
            // arrive.
            Tlist[i] = new List<Transform>();
        }


        Challenge_Toggle_View = UnityHelper.Find(transform, "Challenge_Date/Challenge_Toggle_View").GetComponent<ScrollRect>();
        GiftBtn = UnityHelper.Find(transform, "Titel/GiftBtn").GetComponent<Button>();
        // Claims the reward for the current mode. On a "success" status the matching gift flag
        // becomes 1, and Update then hides the button on the next frame. On any other status only
        // a failure tip ("领取失败") is shown and the flag is left as it was.
        GiftBtn.onClick.AddListener(delegate {
            if (war_Type == 0)
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                // The battle claim is keyed by mapId. The puzzle branch below uses mapId_Puzzle.
                parm.Add("mapId", Global_Data.Instance.mapId);

                War_Service.recieveMapBattleReward(this, parm, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        UIManager.instance.ShowTips("领取成功");
                        Global_Data.Instance.isWarGameGift = 1;
                    }
                    else
                    {
                        UIManager.instance.ShowTips("领取失败");
                    }
                });
            }
            else
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("mapId", Global_Data.Instance.mapId_Puzzle);

                War_Service.puzzlecooperateRecieveMapBattleReward(this, parm, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        UIManager.instance.ShowTips("领取成功");
                        Global_Data.Instance.isWarGameGift_Puzzle = 1;
                    }
                    else
                    {
                        UIManager.instance.ShowTips("领取失败");
                    }
                });
            }
           
        });


        
    }
    /// <summary>
    /// The listener is added here and removed in OnDisable, so the panel reacts to list updates
    /// only while it is active and leaves no handler behind when hidden.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.ON_WARLIST_UPDATE, on_WarListUpdate);
    }

    public void OnDisable()
    {

        EventCenter.RemoveListener<int>(eEventType.ON_WARLIST_UPDATE, on_WarListUpdate);

    }
    /// <summary>
    /// Sets the mode and always returns to the ranking tab. If another tab is selected, setting
    /// ToggleBtn[0].isOn raises its change event, which runs OnToggleClick and reloads. If tab 0 is
    /// already on, setting isOn to true changes nothing and fires no event. That branch hides
    /// Ranking and calls OnToggleClick directly. Ranking becomes visible again only when the new
    /// ranking response succeeds.
    /// </summary>
    private void on_WarListUpdate(int type)
    {
        Debug.Log(type);
        war_Type = type;
        
        if (NowTableBar  != 0)
        {
            NowTableBar = 0;
            ToggleBtn[0].isOn = true;
            Awards.gameObject.SetActive(false);
        }
        else
        {
            NowTableBar = 0;
            ToggleBtn[0].isOn = true;
            Awards.gameObject.SetActive(false);
            Ranking.gameObject.SetActive(false);
            OnToggleClick(ToggleBtn[0], true);

        }
    }
    /// <summary>
    /// Tracks how far the ranking content is dragged. maxpos = -content rect.y - 1920 x factor -
    /// the view's sizeDelta.y. For example, with -rect.y = 3000, factor 1 and sizeDelta.y = 0,
    /// maxpos is 1080, so any y above 1080 shows the "no more data" hint. The branches are tested
    /// in order, so the bottom checks win before the pull-down checks.
    /// </summary>
    public void OnDrag(BaseEventData data)
    {
        // The factor is adjustor when solong is true and 1 otherwise.
        float maxpos = -scrollRectContent1.rect.y - 1920 * (solong ? adjustor : 1) - AllView1.GetComponent<RectTransform>().sizeDelta.y;
        if (scrollRectContent1.anchoredPosition.y >= maxpos + OPEAT_HEIGHT)
        {
            // textup_status guards every branch, so a hint text is rewritten only when the state
            // changes and not on every drag event. The bottom branches also store their state in
            // this field.
            if (textup_status != 3)
            {
                textup_status = 3;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_down, 3);
                }
            }
            opeartType = -1;
        }
        else if (scrollRectContent1.anchoredPosition.y > maxpos)
        {

            if (textup_status != 3)
            {
                textup_status = 3;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_down, 3);
                }
            }
            opeartType = -1;
        }
        else if (scrollRectContent1.anchoredPosition.y <= -OPEAT_HEIGHT)
        {
            if (textup_status != 0)
            {
                textup_status = 0;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_up, 0);
                }
            }
            opeartType = 0;
        }
        else if (scrollRectContent1.anchoredPosition.y < 0)
        {
            if (textup_status != 1)
            {
                textup_status = 1;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_up, 1);
                }
            }
            opeartType = -1;
        }
    }
    /// <summary>
    /// Runs on drag end and carries out the action that OnDrag armed. Vertical scrolling is
    /// switched off before the handler runs, and the handler is expected to switch it back on.
    /// </summary>
    public void OnUp(BaseEventData data)
    {
        Debuger.Log("Up" + opeartType);
        if (opeartType == 0)
        {
            if (onRefresh != null)
            {
                AllView1.vertical = false;
                onRefresh();
            }
        }
        else if (opeartType == 1)
        {
            if (onAppend != null)
            {
                AllView1.vertical = false;
                onAppend();
            }
        }

        // Both fields are reset so the next drag starts fresh and rewrites its hint text even if
        // the state matches the last one.
        opeartType = -1;
        textup_status = -1;
    }
    /// <summary>
    /// Maps a state code to the hint text: 0 "release to refresh", 1 "pull down to refresh", 2
    /// "release to load more", 3 "no more data", 4 "pull up to load more". Any other code shows
    /// "unknow". The object must carry a Text component.
    /// </summary>
    private void OnUpdateTextObj(GameObject obj, int type)
    {
        Text text = obj.GetComponent<Text>();
        switch (type)
        {
            case 0:
                Debuger.Log("松开可以刷新");
                text.text = "松开可以刷新";
                break;
            case 1:
                Debuger.Log("下拉可以刷新");
                text.text = "下拉可以刷新";
                break;
            case 2:
                Debuger.Log("松开可以加载更多");
                text.text = "松开可以加载更多";
                break;
            case 3:
                Debuger.Log("没有更多数据了");
                text.text = "没有更多数据了";
                break;
            case 4:
                Debuger.Log("上拉可以加载更多");
                text.text = "上拉可以加载更多";
                break;
            default:
                Debuger.Log("unknow");
                text.text = "unknow";
                break;
        }
    }
    /// <summary>
    /// Turns scrolling back on right away, before the reload completes, then requests fresh data
    /// for the current tab with the current mode.
    /// </summary>
    private void OnRefresh()
    {
        Debuger.Log("刷新数据");
        AllView1.vertical = true;
        UpdateDate(NowTableBar);
    }
    /// <summary>
    /// Only turns scrolling back on. No data is requested here.
    /// </summary>
    private void OnAppend()
    {
        Debuger.Log("追加数据");
        AllView1.vertical = true;
    }
    /// <summary>
    /// Handles both edges of a tab change. On selection it sets NowTableBar from the toggle name,
    /// resets the tab's scroll view to the top (normalized position 1 is the top), colours the
    /// label blue and requests data. The rewards panel is shown at once, while the ranking panel is
    /// shown only when its response succeeds. On deselection it hides the panel for the tab held in
    /// NowTableBar, not the toggle's own index, and greys the label.
    /// </summary>
    public void OnToggleClick(Toggle to, bool value)
    {

        if (value)
        {

            NowTableBar = int.Parse(to.name);
            if (NowTableBar == 0)
            {
                AllView1.verticalNormalizedPosition = 1f;
                to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
            }
            else
            {
                Awards.gameObject.SetActive(true);
                AllView2.verticalNormalizedPosition = 1f;
                to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
            }
            UpdateDate(NowTableBar);
        }
        else
        {
            if (NowTableBar == 0)
            {
                Ranking.gameObject.SetActive(false);
                to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
            }
            else
            {
                Awards.gameObject.SetActive(false);
                to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
            }
        }
    }
    /// <summary>
    /// Requests the data for tab type in the current mode and fills the matching list when the
    /// reply arrives. type and mode are captured at request time. Each callback returns early if
    /// the tab or the mode has changed since, so a late reply cannot overwrite the list now shown.
    /// Example: the ranking is requested in mode 0, then the user opens rewards; the reply arrives
    /// with type 0 while NowTableBar is 1, and it is dropped.
    /// </summary>
    private void UpdateDate(int type)
    {
        int mode = war_Type;
        if (war_Type == 0)
        {
            // The score column header reads "战绩" in mode 0 and "贡献度" in the other mode.
            zhanji.text = "战绩";
            if (type == 0)
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("mapId", Global_Data.Instance.mapId);

                War_Service.getMapBattleRanking(this, parm, (obj) =>
                {
                    if (type != NowTableBar || mode != war_Type) return;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Ranking.gameObject.SetActive(true);

                        // The current user's id stays empty when the reply has no userInfo.userId.
                        // In that case no row can match, and the my-rank fields keep their
                        // placeholders.
                        string userid = "";


                        JsonData whole = (JsonData)obj;
                        Debuger.Log(whole.ToJson());
                        if (CommonUtil.hasKey(whole, "userInfo"))
                        {
                            if (CommonUtil.hasKey(whole["userInfo"], "userId"))
                            {
                                userid = whole["userInfo"]["userId"].ToString();
                            }
                        }

                        
                        // The my-rank fields are reset before the loop so values from an earlier
                        // reply do not linger when the user is absent from this one.
                        myorder.text = "--";
                        myjifen.text = "--";
                        myname.text = "我的";
                       
                        // The number of entries in userList decides how many rows are shown. Rank
                        // numbers come from list position, so the list is taken as already ordered
                        // by rank.
                        int userCount = whole["userList"].Count;

                        for (int i = 0; i < userCount; i++)
                        {
                            // A pooled row is reused when one exists at this position. Otherwise a
                            // new row is created and added to the pool below.
                            if (Tlist[NowTableBar].Count > i)
                            {
                                Transform line = Tlist[NowTableBar][i];
                                line.gameObject.SetActive(true);
                                line.GetChild(0).GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                                // A missing name shows as empty text and a missing cellNum shows
                                // as "?". The row layout is child 0, holding rank, name and score
                                // texts, then marker children.
                                if (CommonUtil.hasKey(whole["userList"][i], "name"))
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = whole["userList"][i]["name"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = "";
                                }

                                if (CommonUtil.hasKey(whole["userList"][i], "cellNum"))
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = whole["userList"][i]["cellNum"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = "?";
                                }


                                // The first three rows each switch on one marker child: child 2
                                // for first place, child 3 for second and child 4 for third. A row
                                // keeps its pool position across reloads, so the same row always
                                // holds the same place and its marker stays correct.
                                if (i < 3)
                                {
                                    line.GetChild(i + 2).gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                // New ranking rows are parented to the third child of the ranking
                                // content, so that child is the list container.
                                Transform line = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/JiFenLine"), scrollRectContent1.transform.GetChild(2)).transform;
                                line.GetChild(0).GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                                if (CommonUtil.hasKey(whole["userList"][i], "name"))
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = whole["userList"][i]["name"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = "";
                                }

                                if (CommonUtil.hasKey(whole["userList"][i], "cellNum"))
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = whole["userList"][i]["cellNum"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = "?";
                                }
                                Tlist[NowTableBar].Add(line);
                                if (i < 3)
                                {
                                    line.GetChild(i + 2).gameObject.SetActive(true);
                                }


                            }

                            // The row whose userId equals the current user's id supplies the
                            // my-rank position and score. The score falls back to "--" when
                            // cellNum is absent.
                            if (CommonUtil.hasKey(whole["userList"][i], "userId"))
                            {
                                if (!string.IsNullOrEmpty(userid))
                                {
                                    if (userid == whole["userList"][i]["userId"].ToString()) {

                                        myorder.text = (i + 1).ToString();

                                        if (CommonUtil.hasKey(whole["userList"][i], "cellNum"))
                                        {
                                            myjifen.text = whole["userList"][i]["cellNum"].ToString();
                                        }
                                        else
                                        {
                                            myjifen.text = "--";
                                        }
                                
                                    }
                                   
                                }
                            }
                        }

                        // Hides pooled rows beyond this reply's length. Example: 12 rows from an
                        // earlier reply and 8 now leaves rows 8 to 11 hidden.
                        for (int i = userCount; i < Tlist[NowTableBar].Count; i++)
                        {
                            Tlist[NowTableBar][i].gameObject.SetActive(false);
                        }
                        // Content height is 90 units per row, but never less than the view height.
                        // Example: with a 1200-unit view, 10 users give 900 and the height is
                        // raised to 1200, while 20 users give 1800.
                        int Count = userCount * 90;
                        if (Count <= AllView1.GetComponent<RectTransform>().rect.height)
                        {
                            AllView1.content.sizeDelta = new Vector2(0, AllView1.GetComponent<RectTransform>().rect.height);
                        }
                        else
                        {
                            AllView1.content.sizeDelta = new Vector2(0, Count);
                        }


                    }
                });
            }
            else
            {
                // The rewards tab in mode 0 lists the rewards for mapId. It does not touch the
                // Ranking panel or the my-rank fields.
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("mapId", Global_Data.Instance.mapId);

                War_Service.getMapBattleRewardList(this, parm, (obj) =>
                {
                    if (type != NowTableBar || mode != war_Type) return;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData whole = (JsonData)obj;
                        Debuger.Log(whole.ToJson());
                        // Each reward row has a rank text at child 0 and a description at child 1.
                        // A missing rankTxt shows as empty text and a missing desc shows as "?".
                        int jiangshuCount = whole["rewardList"].Count;
                        for (int i = 0; i < jiangshuCount; i++)
                        {
                            if (Tlist[NowTableBar].Count > i)
                            {
                                Transform line = Tlist[NowTableBar][i];
                                line.gameObject.SetActive(true);
                                if (CommonUtil.hasKey(whole["rewardList"][i], "rankTxt"))
                                {
                                    line.GetChild(0).GetComponent<Text>().text = whole["rewardList"][i]["rankTxt"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetComponent<Text>().text = "";
                                }


                                if (CommonUtil.hasKey(whole["rewardList"][i], "desc"))
                                {
                                    line.GetChild(1).GetComponent<Text>().text = whole["rewardList"][i]["desc"].ToString();
                                }
                                else
                                {
                                    line.GetChild(1).GetComponent<Text>().text = "?";
                                }

                            }
                            else
                            {
                                // New reward rows are parented to the third child of the rewards
                                // content and pooled under the rewards tab.
                                Transform line = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Warjiang"), scrollRectContent2.transform.GetChild(2)).transform;

                                if (CommonUtil.hasKey(whole["rewardList"][i], "rankTxt"))
                                {
                                    line.GetChild(0).GetComponent<Text>().text = whole["rewardList"][i]["rankTxt"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetComponent<Text>().text = "";
                                }


                                if (CommonUtil.hasKey(whole["rewardList"][i], "desc"))
                                {
                                    line.GetChild(1).GetComponent<Text>().text = whole["rewardList"][i]["desc"].ToString();
                                }
                                else
                                {
                                    line.GetChild(1).GetComponent<Text>().text = "?";
                                }

                                Tlist[NowTableBar].Add(line);

                            }
                        }

                        // Hides reward rows left over from a longer earlier reply.
                        for (int i = jiangshuCount; i < Tlist[NowTableBar].Count; i++)
                        {
                            Tlist[NowTableBar][i].gameObject.SetActive(false);
                        }
                        // Reward content height is 190 units per row with no minimum. Example: 5
                        // rewards give 950 units, and an empty list gives 0.
                        AllView2.content.sizeDelta = new Vector2(0, jiangshuCount * 190);
                    }
                });
            }
        }
        else
        {
            // The non-zero mode repeats the same ranking and reward filling as mode 0, with
            // mapId_Puzzle and the puzzlecooperate service calls.
            zhanji.text = "贡献度";
            if (type == 0)
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("mapId", Global_Data.Instance.mapId_Puzzle);

                // The stale-reply check and the row pooling work exactly as in the mode 0 ranking
                // branch above.
                War_Service.puzzlecooperateGetMapBattleRanking(this, parm, (obj) =>
                {
                    if (type != NowTableBar || mode != war_Type) return;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Ranking.gameObject.SetActive(true);

                        string userid = "";
                        JsonData whole = (JsonData)obj;
                        Debuger.Log(whole.ToJson());
                        if (CommonUtil.hasKey(whole, "userInfo"))
                        {
                            if (CommonUtil.hasKey(whole["userInfo"], "userId"))
                            {
                                userid = whole["userInfo"]["userId"].ToString();
                            }
                        }


                        myorder.text = "--";
                        myjifen.text = "--";
                        myname.text = "我的";
                        int userCount = whole["userList"].Count;

                        for (int i = 0; i < userCount; i++)
                        {
                            if (Tlist[NowTableBar].Count > i)
                            {
                                Transform line = Tlist[NowTableBar][i];
                                line.gameObject.SetActive(true);
                                line.GetChild(0).GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                                if (CommonUtil.hasKey(whole["userList"][i], "name"))
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = whole["userList"][i]["name"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = "";
                                }

                                if (CommonUtil.hasKey(whole["userList"][i], "cellNum"))
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = whole["userList"][i]["cellNum"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = "?";
                                }


                                if (i < 3)
                                {
                                    line.GetChild(i + 2).gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                Transform line = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/JiFenLine"), scrollRectContent1.transform.GetChild(2)).transform;
                                line.GetChild(0).GetChild(0).GetComponent<Text>().text = (i + 1).ToString();
                                if (CommonUtil.hasKey(whole["userList"][i], "name"))
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = whole["userList"][i]["name"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(1).GetComponent<Text>().text = "";
                                }

                                if (CommonUtil.hasKey(whole["userList"][i], "cellNum"))
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = whole["userList"][i]["cellNum"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetChild(2).GetComponent<Text>().text = "?";
                                }
                                Tlist[NowTableBar].Add(line);
                                if (i < 3)
                                {
                                    line.GetChild(i + 2).gameObject.SetActive(true);
                                }


                            }

                            if (CommonUtil.hasKey(whole["userList"][i], "userId"))
                            {
                                if (!string.IsNullOrEmpty(userid))
                                {
                                    if (userid == whole["userList"][i]["userId"].ToString())
                                    {

                                        myorder.text = (i + 1).ToString();

                                        if (CommonUtil.hasKey(whole["userList"][i], "cellNum"))
                                        {
                                            myjifen.text = whole["userList"][i]["cellNum"].ToString();
                                        }
                                        else
                                        {
                                            myjifen.text = "--";
                                        }

                                    }

                                }
                            }
                        }

                        for (int i = userCount; i < Tlist[NowTableBar].Count; i++)
                        {
                            Tlist[NowTableBar][i].gameObject.SetActive(false);
                        }
                        // Same height rule as mode 0: 90 units per row, raised to the view height
                        // when shorter.
                        int Count = userCount * 90;
                        if (Count <= AllView1.GetComponent<RectTransform>().rect.height)
                        {
                            AllView1.content.sizeDelta = new Vector2(0, AllView1.GetComponent<RectTransform>().rect.height);
                        }
                        else
                        {
                            AllView1.content.sizeDelta = new Vector2(0, Count);
                        }


                    }
                });
            }
            else
            {
                Dictionary<string, object> parm = new Dictionary<string, object>();
                parm.Add("mapId", Global_Data.Instance.mapId_Puzzle);

                // The puzzle rewards list uses the same 190-unit rows and hiding of leftover rows
                // as the mode 0 rewards.
                War_Service.puzzlecooperateGetMapBattleRewardList(this, parm, (obj) =>
                {
                    if (type != NowTableBar || mode != war_Type) return;
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData whole = (JsonData)obj;
                        Debuger.Log(whole.ToJson());
                        int jiangshuCount = whole["rewardList"].Count;
                        for (int i = 0; i < jiangshuCount; i++)
                        {
                            if (Tlist[NowTableBar].Count > i)
                            {
                                Transform line = Tlist[NowTableBar][i];
                                line.gameObject.SetActive(true);
                                if (CommonUtil.hasKey(whole["rewardList"][i], "rankTxt"))
                                {
                                    line.GetChild(0).GetComponent<Text>().text = whole["rewardList"][i]["rankTxt"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetComponent<Text>().text = "";
                                }


                                if (CommonUtil.hasKey(whole["rewardList"][i], "desc"))
                                {
                                    line.GetChild(1).GetComponent<Text>().text = whole["rewardList"][i]["desc"].ToString();
                                }
                                else
                                {
                                    line.GetChild(1).GetComponent<Text>().text = "?";
                                }

                            }
                            else
                            {
                                Transform line = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Warjiang"), scrollRectContent2.transform.GetChild(2)).transform;

                                if (CommonUtil.hasKey(whole["rewardList"][i], "rankTxt"))
                                {
                                    line.GetChild(0).GetComponent<Text>().text = whole["rewardList"][i]["rankTxt"].ToString();
                                }
                                else
                                {
                                    line.GetChild(0).GetComponent<Text>().text = "";
                                }


                                if (CommonUtil.hasKey(whole["rewardList"][i], "desc"))
                                {
                                    line.GetChild(1).GetComponent<Text>().text = whole["rewardList"][i]["desc"].ToString();
                                }
                                else
                                {
                                    line.GetChild(1).GetComponent<Text>().text = "?";
                                }

                                Tlist[NowTableBar].Add(line);

                            }
                        }

                        for (int i = jiangshuCount; i < Tlist[NowTableBar].Count; i++)
                        {
                            Tlist[NowTableBar][i].gameObject.SetActive(false);
                        }
                        AllView2.content.sizeDelta = new Vector2(0, jiangshuCount * 190);
                    }
                });
            }
        }

    }
    /// <summary>
    /// Recomputes the gift button's visibility every frame from the Global_Data flags for the
    /// current mode. The button shows only when the finish flag is 1 and the gift flag is 0, so a
    /// successful claim hides it on the next frame without any explicit call.
    /// </summary>
    private void Update()
    {
        if (war_Type == 0)
        {
            if(Global_Data.Instance.isWarGameFinish == 1 && Global_Data.Instance.isWarGameGift == 0)
            {
                GiftBtn.gameObject.SetActive(true);
            }else
            GiftBtn.gameObject.SetActive(false);
        }
        else
        {
            // The non-zero mode reads the puzzle flags instead of the battle ones.
            if (Global_Data.Instance.isWarGameFinish_Puzzle == 1 && Global_Data.Instance.isWarGameGift_Puzzle == 0)
            {
                GiftBtn.gameObject.SetActive(true);
            }
            else
                GiftBtn.gameObject.SetActive(false);
        }
        

    }

}
