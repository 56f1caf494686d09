/*
 * Shows the shared list of map photo entries in a recycling vertical scroll view, with
 * pull-to-refresh at the top and pull-to-load-more at the bottom. An ON_UPDATE broadcast naming
 * this panel clears the global BookButtonList and the cells, then requests page one. UpdateDate
 * requests a later page and merges the results into the same list. Both turn each map record into
 * a Book_Button: an entry with the same mapId is updated, otherwise a new entry is added and
 * GetBanner is started for it, and then the scroll view's count is set and its cells refilled.
 * OnDrag sorts the content offset into a refresh or append zone and OnUp acts on that zone when
 * the drag ends, so the two share opeartType and textup_status.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using UnityEngine.EventSystems;
using LitJson;
using Soduko.Tool;

public class Book_Panel : BaseUI
{
    /// <summary>
    /// Reference portrait resolution; Awake compares the device aspect ratio with 1080/1920 =
    /// 0.5625.
    /// </summary>
    private float standard_width = 1080;
    private float standard_height = 1920;
    private float device_width = 0f;
    private float device_height = 0f;
    /// <summary>
    /// Stays 0 unless the screen is narrower, relative to its height, than the reference; then it
    /// is the factor that OnDrag applies to the reference height 1920.
    /// </summary>
    private float adjustor = 0f;
    /// <summary>
    /// True exactly when Awake gave adjustor a non-zero value.
    /// </summary>
    private bool solong = false;

    private List<Transform> Tlist = new List<Transform>();

    private GameObject Ranking;
    private LoopVerticalScrollRect AllView1;

    private RectTransform scrollRectContent1;

    /// <summary>
    /// Pull distance in content units past either edge before releasing triggers a refresh or an
    /// append.
    /// </summary>
    private const int OPEAT_HEIGHT = 100;
    /// <summary>
    /// Action chosen by OnDrag and carried out by OnUp: -1 none, 0 refresh, 1 append.
    /// </summary>
    private int opeartType;
    public GameObject text_up;
    public GameObject text_down;
    public delegate void OperatObjDelegate(GameObject obj, int index);
    public delegate void OperatDelegate();
    /// <summary>
    /// Public hooks that OnDrag and OnUp call through; Awake binds them to OnRefresh, OnAppend and
    /// OnUpdateTextObj, and each call site checks for null, so a cleared hook just skips that step.
    /// </summary>
    public OperatDelegate onRefresh;
    public OperatDelegate onAppend;
    public OperatObjDelegate onUpdateTextObj;
    /// <summary>
    /// Last prompt state sent to onUpdateTextObj, shared by the top and bottom texts; OnDrag calls
    /// the hook only when this changes, and OnUp resets it to -1 so the next drag sends its first
    /// state again.
    /// </summary>
    private int textup_status;
    private int textdown_status;
    private int nowUpdateType;
    /// <summary>
    /// Page number sent with the map photo list request; OnUpdate resets it to 1 and UpdateDate
    /// advances it.
    /// </summary>
    public int page=1;
    /// <summary>
    /// Page size sent as showCount; UpdateDate also compares the list count with it to decide
    /// whether to advance the page.
    /// </summary>
    public int PAGE_NUM=20;

    // Use this for initialization
    public void Awake()
    {

        // Tells the UI framework base class how to show this panel.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // Example: a 1080x2340 screen gives an aspect of 0.4615 against the reference 0.5625, so
        // adjustor becomes about 1.219 and solong is true; a 1536x2048 screen gives 0.75, so
        // adjustor stays 0.
        device_width = Screen.width;
        device_height = Screen.height;

        float _device_standrad_aspect = standard_width / standard_height;
        float _device_aspect = device_width / device_height;

        if (_device_aspect < _device_standrad_aspect)
        {
            adjustor = _device_standrad_aspect / _device_aspect;
        }
        if (adjustor == 0)
        {
            solong = false;
        }
        else solong = true;

        // The return button closes this panel.
        RigisterBtnOnClick("Titel/RetBtn", (PointerEventData go) =>
        {
            CloseUI();
        });
        // The content is cached because OnDrag reads its rect and anchoredPosition on every drag
        // event.
        AllView1 = UnityHelper.Find(transform, "VerticalScroll_Grid").GetComponent<LoopVerticalScrollRect>();
        scrollRectContent1 = AllView1.content;

        // The prompt texts are children of the scroll view; OnUpdateTextObj writes into them and
        // OnUp clears both.
        text_up = UnityHelper.Find(AllView1.transform, "UpText").gameObject;
        text_down = UnityHelper.Find(AllView1.transform, "DownText").gameObject;

        // Drag updates the zone and prompt continuously, and EndDrag performs the chosen action,
        // so a refresh or append happens only when the finger is lifted.
        AddTriggersListener(AllView1.gameObject, EventTriggerType.Drag, OnDrag);
        AddTriggersListener(AllView1.gameObject, EventTriggerType.EndDrag, OnUp);

        // No action is pending until a drag reaches a zone.
        opeartType = -1;
        onRefresh = new OperatDelegate(OnRefresh);
        onAppend = new OperatDelegate(OnAppend);
        onUpdateTextObj = new OperatObjDelegate(OnUpdateTextObj);
    }
    void Start()
    {

    }
    /// <summary>
    /// Listening only while enabled, with the matching removal in OnDisable, keeps a disabled panel
    /// from reloading on ON_UPDATE broadcasts.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<string,string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<string,string>(eEventType.ON_UPDATE, OnUpdate);
    }

    private void OnUpdate(string pageName,string comePageName)
    {
        // GetType().ToString() yields "Book_Panel", the same name OnRefresh broadcasts, so a
        // pull-to-refresh comes back here.
        if(pageName == this.GetType().ToString())
        {
            // The global list, the page counter and every existing cell are reset before the
            // request, so the reply rebuilds the view from scratch.
            Global_Data.Instance.BookButtonList.Clear();
            page = 1;
            for (int j = AllView1.content.childCount - 1; j >= 0; j--)
            {
                GameObject.Destroy(AllView1.content.GetChild(j).gameObject);
            }
            Dictionary<string, object> param_second = new Dictionary<string, object>();
            param_second.Add("status",1);
            param_second.Add("isNewMap", 1);
            param_second.Add("page", page);
            param_second.Add("showCount", PAGE_NUM);

            // The callback runs when the reply arrives; any status other than "success" leaves the
            // list empty and the cells destroyed.
            War_Service.puzzlecooperateGetMapPhotoList(this,param_second,(object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData objects = ((JsonData)obj);
                    Debug.Log(objects.ToJson());
                    for (int i = 0; i < objects["mapList"].Count; i++)
                    {
                        // isFinished defaults to 0 when the record lacks it; int.Parse throws on a
                        // non-numeric value.
                        int mapShowStatus = 0;
                        if (CommonUtil.hasKey(objects["mapList"][i], "isFinished"))
                        {
                            mapShowStatus = int.Parse(objects["mapList"][i]["isFinished"].ToString());
                        }
                        string mapId = objects["mapList"][i]["mapId"].ToString();
                        // Since the list was cleared, a match here can come from an earlier record
                        // with the same mapId in this reply.
                        Book_Button temp_BB = Global_Data.Instance.BookButtonList.Find(a => a.mapId == mapId);
                        
                        // An existing entry is updated in place, and no new image download starts
                        // for it, even when puzzlePhotoUrl changed.
                        if (temp_BB!=null)
                        {
                            if (CommonUtil.hasKey(objects["mapList"][i], "answer"))
                            {
                                // Name first takes the raw answer value and is then replaced by
                                // the question that answer points to; for example, answer 2
                                // selects the key question2, and without that key Name keeps the
                                // raw answer.
                                temp_BB.Name = objects["mapList"][i]["answer"].ToString();
                                temp_BB.mapId = objects["mapList"][i]["mapId"].ToString();
                                string Name = "question" + objects["mapList"][i]["answer"].ToString();
                                if (CommonUtil.hasKey(objects["mapList"][i], Name))
                                {
                                    temp_BB.Name = objects["mapList"][i][Name].ToString();
                                }
                            }
                            // Keys question1 to question4 fill answers 0 to 3; a missing key
                            // leaves that slot as it was.
                            if (CommonUtil.hasKey(objects["mapList"][i], "question1"))
                            {
                                temp_BB.answers[0] = objects["mapList"][i]["question1"].ToString();
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question2"))
                            {
                                temp_BB.answers[1] = objects["mapList"][i]["question2"].ToString();
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question3"))
                            {
                                temp_BB.answers[2] = objects["mapList"][i]["question3"].ToString();
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question4"))
                            {
                                temp_BB.answers[3] = objects["mapList"][i]["question4"].ToString();
                            }
                            temp_BB.url = objects["mapList"][i]["puzzlePhotoUrl"].ToString();
                            temp_BB.isFinish = mapShowStatus;
                            // isHave is true only when userMapInfo.isReceivePhoto exists, is
                            // non-empty and parses to more than 0; for example "1" gives true,
                            // while "0" or a missing key gives false.
                            if (CommonUtil.hasKey(objects["mapList"][i]["userMapInfo"], "isReceivePhoto"))
                            {
                                if (!string.IsNullOrEmpty(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) && int.Parse(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) > 0)
                                {
                                    temp_BB.isHave = true;
                                }
                                else
                                {
                                    temp_BB.isHave = false;
                                }
                            }
                            else
                            {
                                temp_BB.isHave = false;
                            }
                        }
                        else
                        {
                            Book_Button Book_B = new Book_Button();
                            Book_B.mapId = objects["mapList"][i]["mapId"].ToString();
                            // Unlike the update branch, a new entry gets a Name only when the
                            // matching question key exists; otherwise Name stays null.
                            if (CommonUtil.hasKey(objects["mapList"][i], "answer"))
                            {
                                string Name = "question" + objects["mapList"][i]["answer"].ToString();
                                if (CommonUtil.hasKey(objects["mapList"][i], Name))
                                {
                                    Book_B.Name = objects["mapList"][i][Name].ToString();
                                }
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question1"))
                            {
                                Book_B.answers[0] = objects["mapList"][i]["question1"].ToString();
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question2"))
                            {
                                Book_B.answers[1] = objects["mapList"][i]["question2"].ToString();
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question3"))
                            {
                                Book_B.answers[2] = objects["mapList"][i]["question3"].ToString();
                            }
                            if (CommonUtil.hasKey(objects["mapList"][i], "question4"))
                            {
                                Book_B.answers[3] = objects["mapList"][i]["question4"].ToString();
                            }
                            Book_B.url = objects["mapList"][i]["puzzlePhotoUrl"].ToString();
                            Book_B.isFinish = mapShowStatus;
                            if (CommonUtil.hasKey(objects["mapList"][i]["userMapInfo"], "isReceivePhoto"))
                            {
                                if (!string.IsNullOrEmpty(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) && int.Parse(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) > 0)
                                {
                                    Book_B.isHave = true;
                                }
                                else
                                {
                                    Book_B.isHave = false;
                                }
                            }
                            else
                            {
                                Book_B.isHave = false;
                            }
                            // The download fills MyPhoto later, so MyPhoto may still be null when
                            // the cells are refilled below.
                            StartCoroutine(GetBanner(Book_B.url, Book_B));
                            Global_Data.Instance.BookButtonList.Add(Book_B);
                        }
                    }
                    // Set to 0 after a refresh, whereas UpdateDate uses 1.0; totalCount then tells
                    // the loop view how many entries the shared list holds before the cells are
                    // refilled.
                    AllView1.verticalNormalizedPosition = 0;
                    AllView1.totalCount = Global_Data.Instance.BookButtonList.Count;
                    AllView1.RefillCells();
                }
            });
        }
    }

    /// <summary>
    /// On each drag event, sorts the current content offset into a zone, moves the top prompt with
    /// the content, updates the prompt text when the zone changes and records the action for OnUp.
    /// </summary>
    public void OnDrag(BaseEventData data)
    {
        // maxVal combines the content rect's y, the reference height 1920 (scaled by adjustor on
        // narrow screens) and the view's sizeDelta height; it is the offset past which the bottom
        // zones start, and its sign picks which test those zones use.
        float maxVal = -scrollRectContent1.rect.y - 1920 * (solong ? adjustor : 1) - AllView1.GetComponent<RectTransform>().sizeDelta.y;
        Debug.Log(maxVal + "====" + scrollRectContent1.rect.y + "====" + AllView1.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log(scrollRectContent1.anchoredPosition.y);
        // Pulled down by 100 or more: releasing refreshes.
        if (scrollRectContent1.anchoredPosition.y <= -OPEAT_HEIGHT)
        {
            text_up.transform.localPosition = new Vector2(0, scrollRectContent1.anchoredPosition.y);
            if (textup_status != 0)
            {
                textup_status = 0;
                if (onUpdateTextObj != null)
                    onUpdateTextObj(text_up, (int)textup_status);
            }
            opeartType = 0;
        }
        else if (scrollRectContent1.anchoredPosition.y < 0)
        {
            // Pulled down by less than 100: the prompt follows the content, but releasing does
            // nothing.
            text_up.transform.localPosition = new Vector2(0, scrollRectContent1.anchoredPosition.y);
            if (textup_status != 1)
            {
                textup_status = 1;
                if (onUpdateTextObj != null)
                    onUpdateTextObj(text_up, (int)textup_status);
            }

            opeartType = -1;
        }
        else if (scrollRectContent1.anchoredPosition.y >= maxVal + OPEAT_HEIGHT && maxVal > 0 || (scrollRectContent1.anchoredPosition.y > OPEAT_HEIGHT && maxVal < 0))
        {
            // Because && binds before ||, this zone needs an offset of at least maxVal + 100 with
            // a positive maxVal, or more than 100 with a negative maxVal; for example, maxVal 500
            // needs 600. Releasing here appends, and the bottom text gets the new state.
            if (textup_status != 2)
            {
                textup_status = 2;
                if (onUpdateTextObj != null)
                    onUpdateTextObj(text_down, (int)textup_status);
            }
            opeartType = 1;
        }
        else if( ((scrollRectContent1.anchoredPosition.y > maxVal) && maxVal > 0) || (scrollRectContent1.anchoredPosition.y >0&maxVal<0))
        {
            // Past the bottom edge but short of the threshold, such as offset 550 with maxVal 500
            // or offset 50 with maxVal -200, so releasing does nothing; when maxVal is exactly 0,
            // neither bottom zone matches.
            if (textup_status != 4)
            {
                textup_status = 4;
                if (onUpdateTextObj != null)
                    onUpdateTextObj(text_down, (int)textup_status);
            }
            opeartType = -1;
        }
    }

    /// <summary>
    /// Runs at the end of a drag: clears both prompts, then starts the action recorded by the last
    /// drag event.
    /// </summary>
    public void OnUp(BaseEventData data)
    {
        text_up.GetComponent<Text>().text = "";
        text_down.GetComponent<Text>().text = "";

        Debuger.Log("Up" + opeartType);
        if (opeartType == 0)
        {
            if (onRefresh != null)
            {
                // Vertical scrolling is switched off before the action and switched back on inside
                // OnRefresh or OnAppend.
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

        // Resetting both values means a tap or a new drag starts with no pending action.
        opeartType = -1;
        textup_status = -1;
    }

    /// <summary>
    /// Writes the prompt for a state into the given text object: 0 and 1 are the two top states set
    /// in OnDrag, 2 and 4 are the two bottom ones, 3 has its own prompt, and any other value shows
    /// "unknow".
    /// </summary>
    private void OnUpdateTextObj(GameObject obj, int type)
    {
        Debug.Log(type);
        Text txt = obj.GetComponent<Text>();
        switch (type)
        {
            case 0:
                Debuger.Log("松开可以刷新");
                txt.text = "松开可以刷新";
                break;
            case 1:
                Debuger.Log("下拉可以刷新");
                txt.text = "下拉可以刷新";
                break;
            case 2:
                Debuger.Log("松开可以加载更多");
                txt.text = "松开可以加载更多";
                break;
            case 3:
                Debuger.Log("没有更多数据了");
                txt.text = "没有更多数据了";
                break;
            case 4:
                Debuger.Log("上拉可以加载更多");
                txt.text = "上拉可以加载更多";
                break;
            default:
                Debuger.Log("unknow");
                txt.text = "unknow";
                break;
        }
    }

    /// <summary>
    /// Does not call the service itself; it broadcasts ON_UPDATE with this panel's name, which
    /// OnUpdate matches, so a refresh reloads page one.
    /// </summary>
    private void OnRefresh()
    {
        Debuger.Log("刷新数据");
        AllView1.vertical = true;
        EventCenter.Broadcast<string,string>(eEventType.ON_UPDATE, "Book_Panel", "Puzzle_Panel");
    }

    private void OnAppend()
    {
        Debuger.Log("追加数据");
        AllView1.vertical = true;
        UpdateDate(nowUpdateType);
        
    }
    /// <summary>
    /// Requests a page and merges it into the shared list without clearing the list or destroying
    /// cells, so records whose mapId is already listed are updated rather than duplicated.
    /// </summary>
    private void UpdateDate(int type)
    {
        Dictionary<string, object> param_second = new Dictionary<string, object>();
        param_second.Add("status", 1);
        param_second.Add("isNewMap", 1);
        // The page advances only once the list holds at least PAGE_NUM entries: with 20 listed
        // after the first page this asks for page 2, with 40 after a second full page it asks for
        // page 3, and a first page of 12 entries re-requests page 1.
        if (Global_Data.Instance.BookButtonList.Count >= PAGE_NUM)
        {
            page ++;
        }
        param_second.Add("page", page);
        param_second.Add("showCount", PAGE_NUM);

        War_Service.puzzlecooperateGetMapPhotoList(this, param_second, (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData objects = ((JsonData)obj);
                Debug.Log(objects.ToJson());
                for (int i = 0; i < objects["mapList"].Count; i++)
                {
                    int mapShowStatus = 0;
                    if (CommonUtil.hasKey(objects["mapList"][i], "isFinished"))
                    {
                        mapShowStatus = int.Parse(objects["mapList"][i]["isFinished"].ToString());
                    }
                    string mapId = objects["mapList"][i]["mapId"].ToString();
                    // Matching by mapId is what keeps a re-requested page from adding duplicate
                    // entries.
                    Book_Button temp_BB = Global_Data.Instance.BookButtonList.Find(a => a.mapId == mapId);

                    if (temp_BB != null)
                    {
                        if (CommonUtil.hasKey(objects["mapList"][i], "answer"))
                        {
                            temp_BB.Name = objects["mapList"][i]["answer"].ToString();
                            temp_BB.mapId = objects["mapList"][i]["mapId"].ToString();
                            string Name = "question" + objects["mapList"][i]["answer"].ToString();
                            if (CommonUtil.hasKey(objects["mapList"][i], Name))
                            {
                                temp_BB.Name = objects["mapList"][i][Name].ToString();
                            }
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question1"))
                        {
                            temp_BB.answers[0] = objects["mapList"][i]["question1"].ToString();
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question2"))
                        {
                            temp_BB.answers[1] = objects["mapList"][i]["question2"].ToString();
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question3"))
                        {
                            temp_BB.answers[2] = objects["mapList"][i]["question3"].ToString();
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question4"))
                        {
                            temp_BB.answers[3] = objects["mapList"][i]["question4"].ToString();
                        }
                        temp_BB.url = objects["mapList"][i]["puzzlePhotoUrl"].ToString();
                        temp_BB.isFinish = mapShowStatus;
                        if (CommonUtil.hasKey(objects["mapList"][i]["userMapInfo"], "isReceivePhoto"))
                        {
                            if (!string.IsNullOrEmpty(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) && int.Parse(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) > 0)
                            {
                                temp_BB.isHave = true;
                            }
                            else
                            {
                                temp_BB.isHave = false;
                            }
                        }
                        else
                        {
                            temp_BB.isHave = false;
                        }
                    }
                    else
                    {
                        Book_Button Book_B = new Book_Button();
                        Book_B.mapId = objects["mapList"][i]["mapId"].ToString();
                        if (CommonUtil.hasKey(objects["mapList"][i], "answer"))
                        {
                            string Name = "question" + objects["mapList"][i]["answer"].ToString();
                            if (CommonUtil.hasKey(objects["mapList"][i], Name))
                            {
                                Book_B.Name = objects["mapList"][i][Name].ToString();
                            }
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question1"))
                        {
                            Book_B.answers[0] = objects["mapList"][i]["question1"].ToString();
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question2"))
                        {
                            Book_B.answers[1] = objects["mapList"][i]["question2"].ToString();
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question3"))
                        {
                            Book_B.answers[2] = objects["mapList"][i]["question3"].ToString();
                        }
                        if (CommonUtil.hasKey(objects["mapList"][i], "question4"))
                        {
                            Book_B.answers[3] = objects["mapList"][i]["question4"].ToString();
                        }
                        Book_B.url = objects["mapList"][i]["puzzlePhotoUrl"].ToString();
                        Book_B.isFinish = mapShowStatus;
                        if (CommonUtil.hasKey(objects["mapList"][i]["userMapInfo"], "isReceivePhoto"))
                        {
                            if (!string.IsNullOrEmpty(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) && int.Parse(objects["mapList"][i]["userMapInfo"]["isReceivePhoto"].ToString()) > 0)
                            {
                                Book_B.isHave = true;
                            }
                            else
                            {
                                Book_B.isHave = false;
                            }
                        }
                        else
                        {
                            Book_B.isHave = false;
                        }
                        // Only entries that are new to the list start an image download.
                        StartCoroutine(GetBanner(Book_B.url, Book_B));
                        Global_Data.Instance.BookButtonList.Add(Book_B);
                    }
                }
                // Set to 1.0 here, against 0 after a refresh, before the cell count is updated and
                // the cells refilled.
                AllView1.verticalNormalizedPosition = 1.0f;
                AllView1.totalCount = Global_Data.Instance.BookButtonList.Count;
                AllView1.RefillCells();
            }
        });
    }

    /// <summary>
    /// Resolves the photo for one entry in three steps, each keyed by the MD5 of the URL: the
    /// in-memory BookPhotoList dictionary, then a PNG of that name under persistentDataPath, then
    /// the network. A successful download is cached in memory and written to disk, so later calls
    /// stop at an earlier step.
    /// </summary>
    private IEnumerator GetBanner(string url, Book_Button BB)
    {
        string fileName = CommonUtil.md5Encrypt(url, 32);
        // {0:G} on a string adds nothing, so the path is persistentDataPath followed by
        // /<hash>.png.
        string DataPath = Application.persistentDataPath + string.Format("/{0:G}.png", fileName);
        if (Global_Data.Instance.BookPhotoList.ContainsKey(fileName))
        {
            // A cached sprite is assigned at once, without yielding.
            BB.MyPhoto = Global_Data.Instance.BookPhotoList[fileName];
        }
        else
        {
            if (File.Exists(DataPath))
            {
                Debuger.Log("存在文件" + DataPath);
                string realPath = "file:///";
                if (Application.platform == RuntimePlatform.Android)
                {
                    realPath = "file://";
                }
                using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(realPath + DataPath))
                {
                    yield return www.SendWebRequest();
                    // On any error the entry keeps whatever MyPhoto it had, and nothing is cached.
                    if (www.isHttpError || www.isNetworkError)
                    {
                        Debuger.Log(www.error);
                    }
                    else
                    {
                        Texture2D texture = DownloadHandlerTexture.GetContent(www);
                        // Each short wait yields, so texture handling, caching and saving are
                        // spread over later frames.
                        yield return new WaitForSeconds(0.01f);
                        // The sprite covers the whole texture with a centred pivot and is stored
                        // under the hash, so other entries with the same URL reuse it.
                        Sprite webSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        Global_Data.Instance.BookPhotoList[fileName] = webSprite;
                        BB.MyPhoto = webSprite;
                        yield return new WaitForSeconds(0.01f);
                    }
                }
            }
            else
            {
                using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
                {
                    yield return www.SendWebRequest();

                    if (www.isHttpError || www.isNetworkError)
                    {
                        // A failed download leaves MyPhoto unset and writes nothing to disk, so
                        // the next call tries the network again.
                        Debuger.Log(www.error);
                    }
                    else
                    {
                        Texture2D texture = DownloadHandlerTexture.GetContent(www);
                        yield return new WaitForSeconds(0.01f);
                        Sprite webSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        Global_Data.Instance.BookPhotoList[fileName] = webSprite;
                        BB.MyPhoto = webSprite;
                        yield return new WaitForSeconds(0.01f);
                        // Saving to DataPath lets a later call load from the file branch instead
                        // of downloading.
                        Global_Data.Instance.SaveNetImage(texture, DataPath);
                        yield return new WaitForSeconds(0.01f);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Closes this panel and broadcasts CHANGE_WARMAP with the given index for listeners elsewhere.
    /// </summary>
    private void onClick(int Index)
    {
        CloseUI();
        EventCenter.Broadcast(eEventType.CHANGE_WARMAP, Index);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
