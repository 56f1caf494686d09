/*
 * Renders one purchasable course chapter and handles its two buttons. Awake finds the child
 * widgets by path and registers the Look and Buy click handlers. Look opens the purchase panel
 * with the chapter's section data, first filling the shared chapter list in Global_Data if it is
 * still empty. Buy asks the server to unlock the chapter, then marks the item owned, or routes the
 * user to a top-up screen when the balance is short. Both handlers read chapterId and unLock when
 * clicked, so these must hold the right values by then.
 */
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class CourseGoods : MonoBehaviour
{
    public Image hot;
    public Image bookname;
    public Text Name;
    public Button Buy;
    public Button Look;
    /// <summary>
    /// Filled in Awake from the first four children of NumObj; the array length and the loop bound
    /// of 4 must stay equal.
    /// </summary>
    public Image[] buyNum = new Image[4];
    public Image[] exbuyNum = new Image[4];
    public int num;
    public int exnum;

    public GameObject NumObj;
    public GameObject exNumObj;
    public string chapterId;
    public string courseId;
    public int unLockWay;
    public int unLockWayShow;
    public bool unLock;

    void Awake()
    {
        // Both digit groups hang under the "zuan" node: NumObj is its second child and exNumObj
        // its third. The loop below needs at least four image children under each, or GetChild
        // throws.
        NumObj = UnityHelper.Find(transform, "zuan").GetChild(1).gameObject;
        exNumObj = UnityHelper.Find(transform, "zuan").GetChild(2).gameObject;
        for(int i=0;i<4;i++)
        {
            buyNum[i] = NumObj.transform.GetChild(i).GetComponent<Image>();
            // The extra digits sit one level deeper, under exNumObj's first child.
            exbuyNum[i] = exNumObj.transform.GetChild(0).GetChild(i).GetComponent<Image>();
        }
        hot = UnityHelper.Find(transform, "hot").GetComponent<Image>();
        bookname = UnityHelper.Find(transform, "book/bookname").GetComponent<Image>();
        Name = UnityHelper.Find(transform, "Name").GetComponent<Text>();
        Buy = UnityHelper.Find(transform, "Buy").GetComponent<Button>();
        Buy.onClick.AddListener(onBuyButtonClick);
        Look = UnityHelper.Find(transform, "Look").GetComponent<Button>();
        Look.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("CourseGoods_look_" + Name.text);

            // An unlocked chapter opens no preview; the analytics event above is still sent.
            if (unLock)
                return;

            // The chapter list is fetched only while it is empty. Parsed chapters are appended to
            // the shared Global_Data list, so other code reads the same entries.
            if (Global_Data.Instance.Chapter_List.Count <= 0)
            {
                CourseService.getCourseChapter(this, null, delegate (object obj)
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData chapter_data = (JsonData)obj;
                        int count = chapter_data["chapters"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            Chapter chapterData = new Chapter();

                            chapterData.chapterId = int.Parse(chapter_data["chapters"][i]["chapterId"].ToString());
                            chapterData.sectionNum = int.Parse(chapter_data["chapters"][i]["sectionNum"].ToString());
                            // Optional keys are checked before parsing. chapterId, sectionNum,
                            // exerciseNum, level, courseId, unLock, name, order and status are
                            // read directly, so a missing key or a non-numeric value for them
                            // fails inside this callback.
                            if (((IDictionary)chapter_data["chapters"][i]).Contains("finishSectionNum"))
                            {
                                chapterData.finishSectionNum = int.Parse(chapter_data["chapters"][i]["finishSectionNum"].ToString());
                            }
                            chapterData.exerciseNum = int.Parse(chapter_data["chapters"][i]["exerciseNum"].ToString());
                            // finishExerciseNum is also skipped when the key is present but holds
                            // null.
                            if (CommonUtil.hasKey(chapter_data["chapters"][i], "finishExerciseNum") && chapter_data["chapters"][i]["finishExerciseNum"] != null)
                            {
                                chapterData.finishExerciseNum = int.Parse(chapter_data["chapters"][i]["finishExerciseNum"].ToString());
                            }
                            if (CommonUtil.hasKey(chapter_data["chapters"][i], "consumptionNum"))
                            {
                                // The server's consumptionNum is stored in People.
                                chapterData.People = int.Parse(chapter_data["chapters"][i]["consumptionNum"].ToString());
                            }

                            chapterData.level = int.Parse(chapter_data["chapters"][i]["level"].ToString());
                            if (((IDictionary)chapter_data["chapters"][i]).Contains("lockType"))
                            {
                                chapterData.lockType = int.Parse(chapter_data["chapters"][i]["lockType"].ToString());
                            }
                            if (((IDictionary)chapter_data["chapters"][i]).Contains("unLockWay"))
                            {
                                chapterData.unLockWay = int.Parse(chapter_data["chapters"][i]["unLockWay"].ToString());
                            }
                            if (((IDictionary)chapter_data["chapters"][i]).Contains("unLockWayShow"))
                            {
                                chapterData.unLockWayShow = int.Parse(chapter_data["chapters"][i]["unLockWayShow"].ToString());
                            }
                           
                            chapterData.courseId = chapter_data["chapters"][i]["courseId"].ToString();
                            chapterData.unLock = int.Parse(chapter_data["chapters"][i]["unLock"].ToString());
                            chapterData.Name = chapter_data["chapters"][i]["name"].ToString();
                            chapterData.order = int.Parse(chapter_data["chapters"][i]["order"].ToString());
                            chapterData.staus = int.Parse(chapter_data["chapters"][i]["status"].ToString());

                            Global_Data.Instance.Chapter_List.Add(chapterData);
                        }

                        // The section request is made only after the loop, so the Find below
                        // searches the newly filled list.
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        dict.Add("chapterId", chapterId);
                        CourseService.getCourseSection(this, dict, delegate (object obj2) {
                            if ("success" == CommonUtil.getStatus(obj2))
                            {
                                UIManager.instance.ShowUI("Purchase_Panel", "SuperStorePanel");
                                // The string chapterId is parsed so it can be compared with the
                                // integer ids in the list. Find yields null when no chapter
                                // matches.
                                Chapter chapter = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(chapterId));
                                EventCenter.Broadcast(eEventType.PURCHASE_DATE, chapter, obj2, "");
                            }
                            else
                            {
                                UIManager.instance.ShowTips("获取失败");
                                Debuger.Log("获取失败");
                            }
                        });
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                },true);
            
            }
            else
            {
                // With the list already cached, this goes straight to the same section request and
                // panel as the path above.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("chapterId", chapterId);
                CourseService.getCourseSection(this, dict, delegate (object obj) {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        UIManager.instance.ShowUI("Purchase_Panel", "SuperStorePanel");
                        Chapter chapter = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(chapterId));
                        EventCenter.Broadcast(eEventType.PURCHASE_DATE, chapter, obj, "");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                });
            }
        });
    }

    /// <summary>
    /// A sold chapter only shows a tip. Otherwise the item becomes owned after two server calls in
    /// a row: the unlock request, then a section fetch.
    /// </summary>
    void onBuyButtonClick()
    {
        TalkingdataManager.Instance.Event("CourseGoods_buy_touch_"+ Name.text);
        if (unLock)
        {
            UIManager.instance.ShowTips("此教程已购买");
            return;
        }
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("chapterId", chapterId);
        // A success status from the unlock alone does not flip unLock; the follow-up section fetch
        // must also succeed.
        CourseService.saveCourseChapterUnlock(this, dict, delegate (object obj) {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Debuger.Log("购买成功");
                UIManager.instance.ShowTips("购买成功");
                Dictionary<string, object> dict1 = new Dictionary<string, object>();
                dict1.Add("chapterId", chapterId);
                CourseService.getCourseSection(this, dict1, delegate (object objok) {
                    if ("success" == CommonUtil.getStatus(objok))
                    {
                        TalkingdataManager.Instance.Event("CourseGoods_buy_success_" + Name.text);
                        unLock = true;
                        UIManager.instance.ShowTips("购买成功");
                        // The button is greyed to half opacity and its first child's label is
                        // replaced, but it stays clickable. Later clicks reach the unLock early
                        // return and show the already-bought tip.
                        Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                        Buy.transform.GetChild(0).GetComponent<Text>().text = "已拥有";
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                });
            }
            else
            {
                // The status string tells a short balance apart from other errors. The cast
                // expects the response to be a JsonData with a "status" key.
                if (((JsonData)obj)["status"].ToString().Equals("withdrawamountmorethanwalletamount"))
                {
                    //钥匙不够走弹框
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowUI("ZuanShi_Panel");
                        EventCenter.Broadcast(eEventType.ON_UPDATE,"ZuanShi_Panel", "Course_Panel");
                    }
                    else
                    {
                        UIManager.instance.ShowUI("NoMoneyUI");
                        
                        // The argument 0 goes with this purchase case. The statistics record
                        // callback sends the same event with 1 when the user is not a VIP.
                        EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                        Debuger.Log("余额不足");
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            }
        });
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
