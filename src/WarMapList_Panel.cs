/*
 * Shows a scrollable list of war maps loaded from one of two server lists. It supports
 * pull-down-to-refresh and closes itself when a map is picked. An ON_WARMAPLIST_UPDATE broadcast,
 * heard only while the panel is enabled, calls UpdateDate with a list type. The server reply fills
 * pooled rows kept in Tlist, and the type is remembered so a later pull-down repeats the same
 * request. Drag frames move opeartType and textup_status through a small state machine, and
 * releasing the drag runs the armed callback. Clicking a row closes the panel and broadcasts
 * CHANGE_WARMAP with that row's index.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WarMapList_Panel : BaseUI
{
    private float device_width;
    private float device_height;
    private float adjustor;//比例
    /// <summary>
    /// solong and adjustor scale standard_height in OnDrag's bottom limit; while solong is false
    /// the factor is 1 and 1920 is used as is.
    /// </summary>
    private bool solong;

    private GameObject Ranking;
    private ScrollRect AllView1;
    private RectTransform scrollRectContent1;
    /// <summary>
    /// Row pool where entry i shows item i of the latest mapList. Rows are created only when a
    /// reply has more items than the pool, and are hidden rather than destroyed when it has fewer.
    /// </summary>
    private List<Transform> Tlist = new List<Transform>();

    public delegate void OperatDelegate();

    public GameObject text_up;

    public GameObject text_down;

    /// <summary>
    /// 刷新数据回调
    /// </summary>
    public OperatDelegate onRefresh;
    /// <summary>
    /// 追加数据回调
    /// </summary>
    public OperatDelegate onAppend;
    /// <summary>
    /// 更新文字
    /// </summary>
    public delegate void OperatObjDelegate(GameObject obj,int index);

    /// <summary>
    /// Receives a hint text object and a status code that OnUpdateTextObj turns into a message.
    /// OnDrag calls it only when the stored status changes.
    /// </summary>
    public OperatObjDelegate onUpdateTextObj;
    /// <summary>
    /// 下拉刷新追加触发距离
    /// </summary>
    const int OPEAT_HEIGHT = 100;
    /// <summary>
    /// 操作类型
    /// </summary>
    private int opeartType;
    /// <summary>
    /// Last hint status sent, so the text is rewritten only on a change. OnUp sets it to -1, which
    /// makes the next drag send its hint again.
    /// </summary>
    private int textup_status;
    private int textdown_status;
    private float standard_width = 1080f;
    private float standard_height = 1920f;
    /// <summary>
    /// List type of the last UpdateDate call; OnRefresh passes it back so a pull-down reloads the
    /// same server list.
    /// </summary>
    private int nowUpdateType = 0;
    
    /// <summary>
    /// Wires the panel once: display mode, the back button, the scroll view and the two hint texts
    /// inside its content, and the Drag and EndDrag listeners. The three delegates are assigned
    /// here, so they are null until Awake runs.
    /// </summary>
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("Titel/RetBtn",(go)=>{ CloseUI();});
        Ranking = UnityHelper.Find(transform, "Ranking").gameObject;
        AllView1 = UnityHelper.Find(transform, "Ranking/AllView").GetComponent<ScrollRect>();
        scrollRectContent1 = AllView1.content;
        //添加拖拽事件
        text_up=UnityHelper.Find(AllView1.content,"UpText").gameObject;
        text_down=UnityHelper.Find(AllView1.content,"DownText").gameObject;
        AddTriggersListener(AllView1.gameObject, EventTriggerType.Drag,OnDrag);
        AddTriggersListener(AllView1.gameObject, EventTriggerType.EndDrag,OnUp);
        // -1 means release does nothing, 0 means release refreshes and 1 means release appends;
        // the panel starts disarmed.
        opeartType = -1;
        onRefresh=OnRefresh;
        onAppend=OnAppend;
        onUpdateTextObj=OnUpdateTextObj;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable ties list updates to the panel being active;
    /// a broadcast while it is disabled is not received.
    /// </summary>
    private void OnEnable()
    {
        //监听事件
        EventCenter.AddListener<int>(eEventType.ON_WARMAPLIST_UPDATE,UpdateDate);
    }

    public void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.ON_WARMAPLIST_UPDATE,UpdateDate);
    }
    /// <summary>
    /// 滑动到底部应该做的操作
    /// </summary>
    /// <param name="data"></param>
    public void OnDrag(BaseEventData data)
    {
        // Upper limit for anchoredPosition.y before the bottom state. It is built from the negated
        // content rect y, minus the reference height (scaled by adjustor when solong is set),
        // minus the scroll view's sizeDelta height.
        float scrollRectButtom = -scrollRectContent1.rect.y - standard_height * (solong ? adjustor : 1) - AllView1.GetComponent<RectTransform>().sizeDelta.y;
        //如果滑动到底部
        if (scrollRectContent1.anchoredPosition.y >= scrollRectButtom + OPEAT_HEIGHT)
        {
            if(textup_status!=3){
                textup_status=3;
                onUpdateTextObj?.Invoke(text_down,3);
            }
            opeartType = -1;
            return;
        }
        // Any position above the limit, here or in the branch before, gives the same result:
        // status 3 goes to text_down and the panel disarms.
        if (scrollRectContent1.anchoredPosition.y > scrollRectButtom)
        {
            if(textup_status!=3){
                textup_status=3;
                onUpdateTextObj?.Invoke(text_down,3);
            }
            opeartType = -1;
            return;
        }
        //如果下拉到顶部
        if (scrollRectContent1.anchoredPosition.y <= -OPEAT_HEIGHT)
        {
            // Pulled down past the trigger distance: y = -120 sends status 0 and arms a refresh.
            // Moving back to y = -50 before release takes the next branch and disarms it.
            // Positions between 0 and the bottom limit match no branch and keep the previous
            // frame's state.
            if(textup_status!=0){
                textup_status=0;
                onUpdateTextObj?.Invoke(text_up,0);
            }
            opeartType = 0;//刷新
            return;
        }
        else if (scrollRectContent1.anchoredPosition.y < 0)
        {
            if(textup_status!=1){
                textup_status=1;
                onUpdateTextObj?.Invoke(text_up,1);
            }
            opeartType = -1;
            return;
        }
    }

    /// <summary>
    /// Vertical scrolling is turned off before the armed callback runs, and the callback turns it
    /// back on, as OnRefresh and OnAppend do. Both flags are reset so the next drag starts disarmed
    /// and resends its hint.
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
        opeartType = -1;
        textup_status = -1;
    }

    /// <summary>
    /// Sets obj's Text component from the status code, so obj must carry a Text. Codes outside 0 to
    /// 4 show "unknow".
    /// </summary>
    private void OnUpdateTextObj(GameObject obj,int type)
    {
        Text txt = obj.GetComponent<Text>();
        switch (type)
        {
            case 0:Debuger.Log("松开可以刷新");;txt.text="松开可以刷新";break;
            case 1:Debuger.Log("下拉可以刷新");;txt.text="下拉可以刷新";break;
            case 2:Debuger.Log("松开可以加载更多");;txt.text="松开可以加载更多";break;
            case 3:Debuger.Log("没有更多数据了");;txt.text="没有更多数据了";break;
            case 4:Debuger.Log("上拉可以加载更多");;txt.text="上拉可以加载更多";break;
            default:Debuger.Log("unknow");;txt.text="unknow";break;
        }
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    private void OnRefresh()
    {
        // Re-enables the scrolling that OnUp disabled, then reloads with the last list type. The
        // rows change only when the server reply arrives.
        Debuger.Log("刷新数据");
        AllView1.vertical = true;
        UpdateDate(nowUpdateType);
    }

    /// <summary>
    /// 追加数据
    /// </summary>
    private void OnAppend()
    {
        Debuger.Log("追加数据");
        AllView1.vertical = true;
    }
    /// <summary>
    /// Type 0 requests getMapBattleInfoList and any other value requests
    /// puzzlecooperateGetMapBattleInfoList, both with status 1 and isNewMap 1. The two callbacks
    /// fill rows the same way and differ only in row height. A reply that is not "success", or that
    /// has no mapList, leaves the rows unchanged.
    /// </summary>
    private void UpdateDate(int type)
    {
        nowUpdateType = type;
        if(type == 0) 
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("status",1);
            dic.Add("isNewMap",1);
			War_Service.getMapBattleInfoList(this, dic, obj=>{
                if (CommonUtil.getStatus(obj) == "success")
                {
                    JsonData result = (JsonData)obj;

                    Debug.Log("-------------" + result.ToJson());

                    if (CommonUtil.hasKey(result, "mapList"))
                    {
                        int count = result["mapList"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            // New rows are parented under the content's third child and get their
                            // click listener once, capturing i. A reused row keeps that listener,
                            // so row i always reports index i.
                            if (i >= Tlist.Count)
                            {
                                Transform toggle = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/WarMapButton"),scrollRectContent1.transform.GetChild(2)).transform;
                                if (CommonUtil.hasKey(result["mapList"][i], "name"))
                                {
                                    toggle.GetChild(0).GetComponent<Text>().text = result["mapList"][i]["name"].ToString();
                                }
                                DateTime tmp = DateTime.Now;
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime"))
                                {
                                    // long.Parse throws on an endTime that is not a whole number,
                                    // which ends the callback before the remaining rows are
                                    // filled.
                                    toggle.GetChild(1).GetComponent<Text>().text = (CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))).ToString("yyyy-MM-dd  HH:mm:ss");
                                }
                                // Child 2 is shown only while the end time is still in the future;
                                // a missing endTime hides it.
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime") && tmp<(CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))))
                                {
                                    toggle.GetChild(2).gameObject.SetActive(true);
                                }
                                else
                                {
                                    toggle.GetChild(2).gameObject.SetActive(false);
                                }
                                int index= i;
                                toggle.GetComponent<Button>().onClick.AddListener(()=>{onClick(index);});
                                Tlist.Add(toggle);
                            }
                            else
                            {
                                // Reused rows are reactivated because an earlier, shorter reply
                                // may have hidden them. A missing name or endTime leaves that
                                // row's previous text in place.
                                Transform toggle = Tlist[i];
                                toggle.gameObject.SetActive(true);
                                if (CommonUtil.hasKey(result["mapList"][i], "name"))
                                {
                                    toggle.GetChild(0).GetComponent<Text>().text = result["mapList"][i]["name"].ToString();
                                }
                                DateTime tmp = DateTime.Now;
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime"))
                                {
                                    toggle.GetChild(1).GetComponent<Text>().text = (CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))).ToString("yyyy-MM-dd  HH:mm:ss");
                                }
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime") && tmp<(CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))))
                                {
                                    toggle.GetChild(2).gameObject.SetActive(true);
                                }
                                else
                                {
                                    toggle.GetChild(2).gameObject.SetActive(false);
                                }
                            }
                        }

                        // Hides pool rows beyond this reply, e.g. 8 pooled rows and 5 items hide
                        // rows 5 to 7.
                        for (int i = count; i < Tlist.Count; i++)
                        {
                            Tlist[i].gameObject.SetActive(false);
                        }
                        
                        //根据条目数目设置滚动界面大小
                        int height=160*count;
                        // Content height is 160 per row but never less than the scroll view
                        // height. For example, 5 rows give 800, which is raised to the view height
                        // if the view is taller.
                        if(height<=AllView1.GetComponent<RectTransform>().rect.height){
                            AllView1.content.sizeDelta = new Vector2(0,AllView1.GetComponent<RectTransform>().rect.height);
                        }else{
                            AllView1.content.sizeDelta = new Vector2(0,height);
                        }
                    }
                }
            });
        }
        else 
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("status",1);
            dic.Add("isNewMap",1);
			War_Service.puzzlecooperateGetMapBattleInfoList(this, dic, obj=>{
                if (CommonUtil.getStatus(obj) == "success")
                {
                    JsonData result = (JsonData)obj;

                    Debug.Log("-------------" + result.ToJson());

                    if (CommonUtil.hasKey(result, "mapList"))
                    {
                        int count = result["mapList"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            if (i >= Tlist.Count)
                            {
                                Transform toggle = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/WarMapButton"),scrollRectContent1.transform.GetChild(2)).transform;
                                if (CommonUtil.hasKey(result["mapList"][i], "name"))
                                {
                                    toggle.GetChild(0).GetComponent<Text>().text = result["mapList"][i]["name"].ToString();
                                }
                                DateTime tmp = DateTime.Now;
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime"))
                                {
                                    toggle.GetChild(1).GetComponent<Text>().text = (CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))).ToString("yyyy-MM-dd  HH:mm:ss");
                                }
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime") && tmp<(CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))))
                                {
                                    toggle.GetChild(2).gameObject.SetActive(true);
                                }
                                else
                                {
                                    toggle.GetChild(2).gameObject.SetActive(false);
                                }
                                int index= i;
                                toggle.GetComponent<Button>().onClick.AddListener(()=>{onClick(index);});
                                Tlist.Add(toggle);
                            }
                            else
                            {
                                Transform toggle = Tlist[i];
                                toggle.gameObject.SetActive(true);
                                if (CommonUtil.hasKey(result["mapList"][i], "name"))
                                {
                                    toggle.GetChild(0).GetComponent<Text>().text = result["mapList"][i]["name"].ToString();
                                }
                                DateTime tmp = DateTime.Now;
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime"))
                                {
                                    toggle.GetChild(1).GetComponent<Text>().text = (CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))).ToString("yyyy-MM-dd  HH:mm:ss");
                                }
                                if (CommonUtil.hasKey(result["mapList"][i], "endTime") && tmp<(CommonUtil.convertLongDateTime(long.Parse(result["mapList"][i]["endTime"].ToString()))))
                                {
                                    toggle.GetChild(2).gameObject.SetActive(true);
                                }
                                else
                                {
                                    toggle.GetChild(2).gameObject.SetActive(false);
                                }
                            }
                        }

                        for (int i = count; i < Tlist.Count; i++)
                        {
                            Tlist[i].gameObject.SetActive(false);
                        }
                        
                        //根据条目数目设置滚动界面大小
                        int height=90*count;
                        if(height<=AllView1.GetComponent<RectTransform>().rect.height){
                            AllView1.content.sizeDelta = new Vector2(0,AllView1.GetComponent<RectTransform>().rect.height);
                        }else{
                            AllView1.content.sizeDelta = new Vector2(0,height);
                        }
                    }
                }
            });
        }
    }
    /// <summary>
    /// Index is the row's position in the most recent mapList; the panel closes before the
    /// broadcast goes out.
    /// </summary>
    private void onClick(int Index){
        CloseUI();
        EventCenter.Broadcast(eEventType.CHANGE_WARMAP,Index);
    }
    

    // Update is called once per frame
    void Update()
    {

    }
}
