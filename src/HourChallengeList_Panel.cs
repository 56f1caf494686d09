/*
 * Shows a three-tab ranking list with pull-down-to-refresh and a summary row for the player's own
 * rank and points. Awake finds the UI parts, wires the tab toggles and the drag events, and
 * selects tab 0. Selecting a tab, enabling the panel or releasing a pull-down all call UpdateDate.
 * UpdateDate requests the ranking for the current tab and fills that tab's rows, reusing rows
 * already created. NowTableBar is the shared state that decides which tab a response writes into,
 * and the Tlist, ListGameObject and ToggleBtn arrays are all indexed by that tab number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HourChallengeList_Panel : UIFrameWork.BaseUI
{
    private float standard_width = 1080f;
    private float standard_height = 1920f;
    private float device_width = 0f;
    private float device_height = 0f;
    /// <summary>
    /// Stays 0 when the screen is at least as wide, relative to its height, as 1080x1920. Otherwise
    /// it holds how much taller the screen is than that ratio, and OnDrag uses it to scale its 1920
    /// height.
    /// </summary>
    private float adjustor = 0;
    private bool solong = false;
    //关卡ScrollRect
    ScrollRect Challenge_Toggle_View;
    /// <summary>
    /// Indexed by tab number 0 to 2, like ListGameObject and Tlist.
    /// </summary>
    private Toggle[] ToggleBtn = new Toggle[3];


    //每日ScrollView
    ScrollRect AllView;
    private RectTransform scrollRectContent;

    public GameObject text_up;
    public GameObject text_down;

    private GameObject[] ListGameObject = new GameObject[3];

    public delegate void OperatDelegate();
    public OperatDelegate onRefresh;
    public OperatDelegate onAppend;

    public delegate void OperatObjDelegate(GameObject obj, int index);
    public OperatObjDelegate onUpdateTextObj;

    /// <summary>
    /// Used only as a rank cutoff: a player whose order is above 100 is shown as not ranked.
    /// </summary>
    private const int OPEAT_HEIGHT = 100;

    /// <summary>
    /// -1 means release does nothing, 0 means release refreshes and 1 means release calls onAppend.
    /// OnDrag sets it and OnUp reads it and resets it.
    /// </summary>
    private int opeartType;
    private int textup_status;
    private int textdown_status;

    private int NowTableBar;


    private Text myorder;
    private Text myname;
    private Text myjifen;
    /// <summary>
    /// One pool of row transforms per tab, kept across refreshes so rows are reused instead of
    /// created again.
    /// </summary>
    List<Transform>[] Tlist = new List<Transform>[3];
    public void Awake()
    {
        device_width = Screen.width;
        device_height = Screen.height;
        float standar = standard_width / standard_height;
        float device = device_width / device_height;
        // Example: at 1080x2340, device is about 0.4615 and standar is 0.5625, so adjustor is
        // about 1.219 and solong becomes true. At 1080x1920 or wider, adjustor stays 0 and solong
        // stays false.
        if (device < standar)
        {
            adjustor = standar / device;
        }
        if (adjustor == 0)
        {
            solong = false;
        }
        else
        {
            solong = true;
        }
        this.currentUIType.type = UIFrameWork.UIFormType.Normal;
        this.currentUIType.mode = UIFrameWork.UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFrameWork.UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Titel/RetBtn", (go) =>
        {
            this.CloseUI();
        });

        Challenge_Toggle_View = UIFrameWork.UnityHelper.Find(transform, "Challenge_Date/Challenge_Toggle_View").GetComponent<ScrollRect>();

        AllView = UIFrameWork.UnityHelper.Find(transform, "AllView").GetComponent<ScrollRect>();
        scrollRectContent = AllView.content;

        text_up = UIFrameWork.UnityHelper.Find(AllView.content, "UpText").gameObject;

        text_down = UIFrameWork.UnityHelper.Find(AllView.content, "DownText").gameObject;
    
        // Pull-to-refresh is driven by the drag and pointer-up events of the list's ScrollRect.
        AddTriggersListener(AllView.gameObject, EventTriggerType.Drag, OnDrag);
        AddTriggersListener(AllView.gameObject, EventTriggerType.PointerUp, OnUp);

        opeartType = -1;

        // OnDrag and OnUp call through these public delegates and skip them when they are null.
        onRefresh = OnRefresh;
        onAppend = OnAppend;
        onUpdateTextObj = OnUpdateTextObj;
        //关卡菜单栏

        for (int i = 0; i < 3; i++)
        {
            // Copies the loop index so each listener keeps its own tab number. A C# for loop
            // shares one variable, so the lambdas would otherwise all see 3.
            int me=i;
            ToggleBtn[i] = Challenge_Toggle_View.content.GetChild(i).GetComponent<Toggle>();
            ToggleBtn[i].group = Challenge_Toggle_View.content.GetComponent<ToggleGroup>();

            // The toggle's name becomes its tab number, and OnToggleClick parses it back with
            // int.Parse.
            ToggleBtn[i].name = i.ToString();
            ToggleBtn[i].onValueChanged.AddListener((value) => OnToggleClick(ToggleBtn[me], value));

            // The tab containers are taken from content children starting at index 2, so the first
            // two children are skipped.
            ListGameObject[i] = AllView.content.GetChild(i+2).gameObject;

            Tlist[i] = new List<Transform>();
        }

        NowTableBar = 0;

        // If toggle 0 was off, this raises onValueChanged, which runs OnToggleClick for tab 0.
        // That shows its container, colours its label and requests its data.
        ToggleBtn[0].isOn = true;
        // The first three children of Myjifen/Title hold the player's order, name and points, in
        // that order.
        myorder = UIFrameWork.UnityHelper.Find(transform, "Myjifen/Title").GetChild(0).GetComponent<Text>();
        myname = UIFrameWork.UnityHelper.Find(transform, "Myjifen/Title").GetChild(1).GetComponent<Text>();
        myjifen = UIFrameWork.UnityHelper.Find(transform, "Myjifen/Title").GetChild(2).GetComponent<Text>();
        
    }

    public void OnDrag(BaseEventData data)
    {

        // b is the bottom limit of scrolling, built from the content rect, the 1920 design height
        // (scaled by adjustor on tall screens) and the viewport's sizeDelta height.
        float b = (-scrollRectContent.rect.y - 1920 * (solong ? adjustor : 1)) - AllView.GetComponent<RectTransform>().sizeDelta.y;

        // Past the bottom limit, whether by 100 or more or by any amount, the lower text shows the
        // no-more-data status and release does nothing. The value 3 is stored so the text is set
        // only once per drag.
        if (scrollRectContent.anchoredPosition.y >= b + 100)
        {
            if (textup_status != 3)
            {
                textup_status = 3;
                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_down, (int)UIFrameWork.TextStatus.Noting);
                }
            }

            opeartType = -1;

            return;
        }

        if (scrollRectContent.anchoredPosition.y > b)
        {
            if (textup_status != 3)
            {
                textup_status = 3;

                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_down, (int)UIFrameWork.TextStatus.Noting);
                }
            }
            opeartType = -1;

            return;
        }

        // Pulled down by 100 or more, for example anchoredPosition.y = -120, the upper text shows
        // the release prompt and release is armed for a refresh.
        if (scrollRectContent.anchoredPosition.y <= -100)
        {
            if (textup_status != (int)UIFrameWork.TextStatus.Pushtorefresh)
            {
                textup_status = (int)UIFrameWork.TextStatus.Pushtorefresh;

                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_up, (int)UIFrameWork.TextStatus.Pushtorefresh);
                }
            }
            opeartType = 0;
            return;
        }

        // A smaller pull, for example y = -40, only shows the pull-down prompt and leaves release
        // disarmed.
        if (scrollRectContent.anchoredPosition.y < 0)
        {
            if (textup_status != (int)UIFrameWork.TextStatus.Refresh)
            {
                textup_status = (int)UIFrameWork.TextStatus.Refresh;

                if (onUpdateTextObj != null)
                {
                    onUpdateTextObj(text_up, (int)UIFrameWork.TextStatus.Refresh);
                }
            }
            opeartType = -1;
            return;
        }
    }

    public void OnUp(BaseEventData data)
    {
        Debuger.Log("Up"+ opeartType);
        if (opeartType == 0)
        {
            if (onRefresh != null)
            {
                // Vertical scrolling is disabled before the callback runs, and OnRefresh or
                // OnAppend turns it back on.
                AllView.vertical = false;
                onRefresh();
            }

        }
        else if (opeartType == 1)
        {
            if (onAppend != null)
            {
                AllView.vertical = false;
                onAppend();
            }

        }
        opeartType = -1;
        // Resetting the status lets the next drag update the prompt text again.
        textup_status = -1;
    }

    private void OnUpdateTextObj(GameObject obj, int type)
    {
        Text objText = obj.GetComponent<Text>();
        // Each status value maps to one fixed prompt string, and any other value shows "unknow".
        switch (type)
        {
            case (int)UIFrameWork.TextStatus.Pushtorefresh:
                Debuger.Log("松开可以刷新");
                objText.text = "松开可以刷新";
                break;
            case (int)UIFrameWork.TextStatus.Refresh:
                Debuger.Log("下拉可以刷新");
                objText.text = "下拉可以刷新";
                break;
            case (int)UIFrameWork.TextStatus.PushToAppend:
                Debuger.Log("松开可以加载更多");
                objText.text = "松开可以加载更多";
                break;
            case (int)UIFrameWork.TextStatus.Noting:
                Debuger.Log("没有更多数据了");
                objText.text = "没有更多数据了";
                break;
            case (int)UIFrameWork.TextStatus.Append:
                Debuger.Log("上拉可以加载更多");
                objText.text = "上拉可以加载更多";
                break;
            default:
                Debuger.Log("unknow");
                objText.text = "unknow";
                break;
        }
    }


    private void OnRefresh()
    {
        Debuger.Log("刷新数据");
        AllView.vertical = true;

        // Reloads whichever tab is currently selected.
        UpdateDate(NowTableBar);
    }

    private void OnAppend()
    {
        Debuger.Log("追加数据");
        AllView.vertical = true;
    }

    private void OnEnable()
    {
        // Reloads the current tab each time the panel is shown, so reopening the panel shows fresh
        // data.
        UpdateDate(NowTableBar);
    }


    private void OnDisable()
    {

    }
    void UpdateDate(int type)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();


        // Maps tab 0, 1 and 2 to request types 9, 8 and 7. Any other value sends the request with
        // no "type" entry.
        if (type == 0)
        {
            dic.Add("type", 9);
        }
        else if (type == 1)
        {
            dic.Add("type", 8);
        }
        else if (type == 2)
        {
            dic.Add("type", 7);
        }

        // Rows are written into the tab selected when the response arrives (NowTableBar); a
        // response for a tab that is no longer selected is ignored.
        Soduko.Service.AnswerService.getPointsOrder(this, dic, obj => {
            if (type != NowTableBar) return;
            if ("success" == Soduko.Tool.CommonUtil.getStatus(obj))
            {
                LitJson.JsonData jsonData = (LitJson.JsonData)obj;
                Debuger.Log(jsonData.ToJson());


                if (Soduko.Tool.CommonUtil.hasKey(jsonData, "myLogOrder"))
                {
                    if (Soduko.Tool.CommonUtil.hasKey( jsonData["myLogOrder"],"order"))
                    {
                        int o = int.Parse(jsonData["myLogOrder"]["order"] + "");
                        // For example, order 57 shows "57", while order 150 shows the not-ranked
                        // label.
                        if (o > OPEAT_HEIGHT)
                        {
                            myorder.text = "未上榜";
                        }
                        else
                        {
                            myorder.text = o + "";
                        }
                    }
                    if (Soduko.Tool.CommonUtil.hasKey(jsonData["myLogOrder"],"point"))
                    {
                       myjifen.text = jsonData["myLogOrder"]["point"] + "";
                    }
                }
                else
                {
                    myorder.text = "--";
                    myjifen.text = "--";
                }

                myname.text ="我的";
               

                int logOrderCount = jsonData["logOrder"].Count;

                for (int i = 0; i < logOrderCount; i++)
                {

                    // Reuses pooled row i when it exists. Otherwise it creates a row from the
                    // JiFenLine prefab under the tab's container and adds it to the pool. Either
                    // way the rank text is i + 1, a missing name gives an empty text and a missing
                    // point gives "?".
                    if (i >= Tlist[NowTableBar].Count)
                    {
                       
                        Transform s = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/JiFenLine"), ListGameObject[NowTableBar].transform).transform;
                        s.GetChild(0).GetChild(0).GetComponent<Text>().text = (i + 1) + "";
                        if (Soduko.Tool.CommonUtil.hasKey(jsonData["logOrder"][i],"name"))
                        {
                            s.GetChild(0).GetChild(1).GetComponent<Text>().text = jsonData["logOrder"][i]["name"] + "";
                        }
                        else
                        {
                            s.GetChild(0).GetChild(1).GetComponent<Text>().text = "";
                        }
                        if (Soduko.Tool.CommonUtil.hasKey(jsonData["logOrder"][i], "point"))
                        {

                            s.GetChild(0).GetChild(2).GetComponent<Text>().text = jsonData["logOrder"][i]["point"] + "";

                        }
                        else
                        {
                            s.GetChild(0).GetChild(2).GetComponent<Text>().text = "?";
                        }


                        Tlist[NowTableBar].Add(s);
                        // Only the first three rows enable an extra child, at index i + 2: rows 0,
                        // 1 and 2 enable children 2, 3 and 4.
                        if (i < 3)
                        {
                            s.GetChild(i + 2).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        Transform s = Tlist[NowTableBar][i];
                        // A pooled row may have been hidden by a shorter earlier response, so it
                        // is shown again here.
                        s.gameObject.SetActive(true);

                        s.GetChild(0).GetChild(0).GetComponent<Text>().text = (i+1)+"";

                        if (Soduko.Tool.CommonUtil.hasKey(jsonData["logOrder"][i],"name"))
                        {
                            s.GetChild(0).GetChild(1).GetComponent<Text>().text = jsonData["logOrder"][i]["name"] + "";

                        }
                        else
                        {
                            s.GetChild(0).GetChild(1).GetComponent<Text>().text ="";
                        }
                        if(Soduko.Tool.CommonUtil.hasKey(jsonData["logOrder"][i], "point"))
                        {
                            s.GetChild(0).GetChild(2).GetComponent<Text>().text = jsonData["logOrder"][i]["point"] + "";

                        }
                        else
                        {
                            s.GetChild(0).GetChild(2).GetComponent<Text>().text = "?";
                        }
                        if (i < 3)
                        {
                            s.GetChild(i + 2).gameObject.SetActive(true);
                        }
                    }
                }



                // Hides pooled rows beyond the new count. For example, with 12 pooled rows and 8
                // returned, rows 8 to 11 are hidden.
                for(int i=logOrderCount; i< Tlist[NowTableBar].Count; i++)
                {
                    Tlist[NowTableBar][i].gameObject.SetActive(false);
                }
                // Each row takes 90 units, and the content is never shorter than the viewport. For
                // example, 8 rows give 720, which is raised to a 1400 viewport height, while 25
                // rows give 2250.
                int height = 90 * logOrderCount;
                if (height<= AllView.GetComponent<RectTransform>().rect.height)
                {
                    AllView.content.sizeDelta = new Vector2(0, AllView.GetComponent<RectTransform>().rect.height);
                }
                else
                {
                    AllView.content.sizeDelta = new Vector2(0, height);
                }
               

                  

            }
        });
    }

    /// <summary>
    /// Inside the ToggleGroup, switching tabs raises false on the old toggle, which greys its label
    /// and hides its container. It raises true on the new toggle, which selects it, colours its
    /// label, requests its data and scrolls to the top.
    /// </summary>
    public void OnToggleClick(Toggle to, bool value) {

        if (value)
        {
            NowTableBar = int.Parse(to.name);
            ListGameObject[int.Parse(to.name)].gameObject.SetActive(true);
            to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
            UpdateDate(NowTableBar);

            // A verticalNormalizedPosition of 1 is the top of the list.
            AllView.verticalNormalizedPosition = 1;
        }
        else
        {
            to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
            ListGameObject[int.Parse(to.name)].gameObject.SetActive(false);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        // On Android, the Escape key is the back button, so pressing it closes the panel.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }
}
