/*
 * Shows a chapter's sections for purchase in a Unity panel and lets the user buy the chapter. The
 * panel fills itself only when a PURCHASE_DATE event arrives while it is enabled. onPurchaseDate
 * then rebuilds the section tags and the swipeable advertising pages from the JSON "sections"
 * array, sets the prices, jumps to the requested section and asks the server for the diamond
 * balance. Swiping reads Purchase_Section_Date_List by page index, so that list and the pages must
 * keep the same order. Buying sends an unlock request, then fetches the sections, and broadcasts
 * STUDY_CHAPTER only if both calls succeed.
 */
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Purchase_Panel : BaseUI
{
    /// <summary>
    /// One entry per section of the last loaded JSON, in array order, so its index matches the page
    /// index reported by the page view.
    /// </summary>
    private List<Purchase_Section_Date> Purchase_Section_Date_List = new List<Purchase_Section_Date>();
    private Chapter chapter;
    private Text Title;
    private ScrollRect Bill_View;
    private RectTransform View_BG;
    private Text SectionTitel;
    private Text Describe;
    private Transform SectionArray;
    private Button BuyBtutton;
    private Text Money;
    private Text exMoney;
    private Text zuanshiNum;
    /// <summary>
    /// Set from the balance reply at the end of onPurchaseDate.
    /// </summary>
    private int have_zhuanshi;
    private Transform Section_tag;
    private Text people;
    private Image Advertising_Num;
    private PageView Advertising_PageView;

    private List<Image> Advertising_Image_List = new List<Image>();

    private void Awake()
    {

        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        Button Return_Button = transform.Find("Titel/return_Button").GetComponent<Button>();
        Return_Button.onClick.AddListener(delegate ()
        {
            CloseUI();
            // The same ON_UPDATE broadcast (target "Main_Panel", source "Purchase_Panel") is sent
            // by onSuccess and by the Android back key, so all exits refresh the main panel the
            // same way.
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Main_Panel", "Purchase_Panel");
        });

        Title = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        Bill_View = UnityHelper.Find(gameObject.transform, "Bill_View").GetComponent<ScrollRect>();
        SectionTitel = UnityHelper.Find(Bill_View.content, "Titel").GetComponent<Text>();
        Describe = UnityHelper.Find(Bill_View.content, "Describe").GetComponent<Text>();
        SectionArray = UnityHelper.Find(Bill_View.content, "SectionArray");
        people = UnityHelper.Find(Bill_View.content, "people").GetComponent<Text>();
        // Random.Range with ints excludes the upper bound, so this shows 900 to 2999 until
        // onPurchaseDate replaces it with chapter.People.
        people.text = UnityEngine.Random.Range(900, 3000) + " 人已购买";
        // The tag prefab is loaded once here and instantiated once per section in onPurchaseDate.
        Section_tag = Resources.Load<Transform>("ButtonPrefabs/Section_tag");
        BuyBtutton = UnityHelper.Find(transform, "MoneyAndButton/BuyBtutton").GetComponent<Button>();
        RigisterBtnOnClick(BuyBtutton.transform, go =>
        {
            onBuyButtonClick();
        });
        Money = UnityHelper.Find(transform, "MoneyAndButton/Money/Money/Num").GetComponent<Text>();
        exMoney = UnityHelper.Find(transform, "MoneyAndButton/Money/Money/exNum").GetComponent<Text>();
        zuanshiNum = UnityHelper.Find(transform, "zuanshiNum").GetChild(0).GetComponent<Text>();

        Advertising_Num = UnityHelper.Find(Bill_View.content, "Advertising_Num").GetComponent<Image>();
        // The PageView is added at runtime, and both drag directions report the new page index to
        // dragReceiveMedal.
        Advertising_PageView = UnityHelper.Find(Bill_View.content, "Advertising_PageView").gameObject.AddComponent<PageView>();
        Advertising_PageView.callbackPrevDrag = new CallBack<int>(index => { dragReceiveMedal(index); });
        Advertising_PageView.callbackNextDrag = new CallBack<int>(index => { dragReceiveMedal(index); });

    }
    void dragReceiveMedal(int index)
    {
        
        // The index is expected to lie within the list, which holds because the list and the pages
        // are built from the same sections array.
        SectionTitel.text = Purchase_Section_Date_List[index].Name;
        Describe.text = Purchase_Section_Date_List[index].Remark;
    }

    private void OnEnable()
    {
        // The listener exists only while the panel is enabled, so a PURCHASE_DATE broadcast sent
        // before enabling does not fill the panel.
        EventCenter.AddListener<Chapter, object,string>(eEventType.PURCHASE_DATE, onPurchaseDate);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener<Chapter,object, string>(eEventType.PURCHASE_DATE, onPurchaseDate);
    }
    /// <summary>
    /// 购买按钮
    /// </summary>
    void onBuyButtonClick()
    {
        // Relies on chapter having been set by onPurchaseDate; before that it is null.
        TalkingdataManager.Instance.Event("Purchase_Panel_touchbuy_" + chapter.Name);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("chapterId", chapter.chapterId);

        // The unlock call comes first, and the sections are requested only after it reports
        // success.
        CourseService.saveCourseChapterUnlock(this, data, new Action<object>((object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                TalkingdataManager.Instance.Event("Purchase_Panel_touchbuy_success_" + chapter.Name);
                Debuger.Log("购买成功");
                UIManager.instance.ShowTips("购买成功",0,0,0,true);
                Dictionary<string, object> data1 = new Dictionary<string, object>();
                data1.Add("chapterId", chapter.chapterId);

                CourseService.getCourseSection(this, data1, new Action<object>((object objok) =>
                {
                    if ("success" == CommonUtil.getStatus(objok))
                    {
                        UIManager.instance.ShowUI("Course_Select_Panel", "Main_Panel");
                        // The chapter is marked unlocked before the broadcast, so STUDY_CHAPTER
                        // receivers see unLock = 1 together with the section reply.
                        chapter.unLock = 1;
                        EventCenter.Broadcast<Chapter,object>(eEventType.STUDY_CHAPTER,chapter,objok);
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败",0,0,0,true);
                        Debuger.Log("获取失败");
                    }
                }));
            }
            else
            {                
                // Only the insufficient-balance status leads to a top-up screen; any other failure
                // status shows the generic failure tip.
                if (((JsonData)obj)["status"].ToString().Equals("withdrawamountmorethanwalletamount"))
                {
                    // Global_Data.isNoPay decides between opening the in-app ZuanShi_Panel and
                    // showing NoMoneyUI.
                    if (Global_Data.Instance.isNoPay)
                    {
                        OpenUI("ZuanShi_Panel");
                        EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "ZuanShi_Panel", "Purchase_Panel");
                    }
                    else
                    {
                        UIManager.instance.ShowUI("NoMoneyUI", null);
                        EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
                        Debuger.Log("余额不足");
                    }                    
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败",0,0,0,true);
                    Debuger.Log("获取失败");
                }
            }
        }));


    }

    /// <summary>
    /// 点击试听按钮
    /// </summary>
    /// <param name="section"></param>
    void onTouchSection(Section section)
    {
        Debuger.Log("section" + section.name);        
        // This is the same unLockWay > 0 test that set isTry and showed the page's third child; it
        // picks TRY_COURSE_1 or TRY_COURSE_2 after TryCourseUI is shown, with no button passed.
        if (section.unLockWay > 0)
        {
            UIManager.instance.ShowUI("TryCourseUI", null);
            EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_1, null, section);
        }
        else
        {
            UIManager.instance.ShowUI("TryCourseUI", null);
            EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_2, null, section);
        }
        // "(Clone)" is stripped so instantiated panels report the same event name as the prefab.
        TalkingdataManager.Instance.Event("Course_" + section.name + "_try_" + gameObject.name.Replace("(Clone)", ""));
    }

    void onPurchaseDate(Chapter chapter,object obj, string sectionId)
    {

        TalkingdataManager.Instance.PageBegin("Purchase_Panel_" + chapter.Name);
        // Maps chapter levels 2 to 5 onto sprite suffixes 0 to 3; anything outside falls back to
        // 3, e.g. level 1 gives -1, which becomes 3, and level 7 gives 5, which also becomes 3.
        int index = chapter.level - 2;
        if (index < 0 || index > 3)
        {
            index = 3;
        }
        Advertising_Num.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/GameResults", "image_course_difficulty_" + index + "_CHS");
        this.chapter = chapter;
        people.text = chapter.People + " 人已购买";
        // A null payload returns after the header is updated but before the sections are rebuilt,
        // so the previous chapter's sections stay on screen.
        if (obj == null)
        {
            return;
        }
        JsonData json = (JsonData)obj;
        if (json == null)
        {
            return;
        }

        // The old tags are destroyed first so that repeated openings do not stack tags from
        // earlier chapters.
        for (int i = 0; i < Purchase_Section_Date_List.Count; i++)
        {
            GameObject.Destroy(Purchase_Section_Date_List[i].tag.gameObject);
        }
        Purchase_Section_Date_List.Clear();
        int array_length = json["sections"].Count;
        Debuger.Log(array_length);
        for (int i = 0; i < array_length; i++)
        {
            Purchase_Section_Date Date = new Purchase_Section_Date();
            Date.Name = json["sections"][i]["name"].ToString();
            Date.Remark = json["sections"][i]["remark"].ToString();

            Transform tag = GameObject.Instantiate<Transform>(Section_tag);
            tag.parent = SectionArray;
            // Setting parent keeps the world scale, so localScale is reset to keep the prefab's
            // own size under SectionArray.
            tag.localScale = new Vector3(1, 1, 1);
            tag.GetChild(0).GetComponent<Text>().text = Date.Name;
            Date.tag = tag;//注入组件
            Purchase_Section_Date_List.Add(Date);//注入进链表
        }
        // Requires at least one section, because index 0 is read unconditionally.
        SectionTitel.text = Purchase_Section_Date_List[0].Name;
        Describe.text = Purchase_Section_Date_List[0].Remark;
        Title.text = chapter.Name;
        Money.text = chapter.unLockWay.ToString();
        exMoney.text = chapter.unLockWayShow.ToString();
        // Compares the displayed strings, e.g. unLockWay 30 and unLockWayShow 30 hide the second
        // price, while 30 and 50 show it.
        if (Money.text == exMoney.text)
        {
            exMoney.gameObject.SetActive(false);
        }
        else
        {
            exMoney.gameObject.SetActive(true);
        }
        Debuger.Log(json.ToJson());
        // Destroy takes effect only at the end of the frame, so DetachChildren below also removes
        // the old pages from content at once, keeping them out of the new layout.
        for (int i = 0; i < Advertising_Image_List.Count; i++)
        {
            GameObject.Destroy(Advertising_Image_List[i].gameObject);
        }
        Advertising_Image_List.Clear();
        Advertising_PageView.rect.content.DetachChildren();


        int index1 = 0;
        for (int i = 0; i < array_length; i++)
        {

            Image img = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/PurchaseCouresAdvertising"), Advertising_PageView.rect.content).GetComponent<Image>();
            img.transform.localScale = Vector3.one;
            if (CommonUtil.hasKey(json["sections"][i], "path1"))
            {
                // path1 is treated as one-based, so path1 3 selects "button_course_advertising_2"
                // and "text_course_advertising_2"; without path1, suffix 0 is used and the text
                // child is hidden.
                img.sprite = ResourcesMgr.GetInstance().getSpriteByAb("button_course_advertising_" + (int.Parse(json["sections"][i]["path1"].ToString()) - 1));
                img.transform.GetChild(1).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "text_course_advertising_" + (int.Parse(json["sections"][i]["path1"].ToString()) - 1));
                img.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
            }
            else
            {
                img.sprite = ResourcesMgr.GetInstance().getSpriteByAb("button_course_advertising_" + 0);
                img.transform.GetChild(1).gameObject.SetActive(false);
            }
            // index1 stays 0 when no sectionId matches; if several match, the last one wins.
            if (sectionId.Equals(json["sections"][i]["sectionId"].ToString()))
            {
                index1 = i;
            }
            img.transform.GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_section_" + json["sections"][i]["sectionId"].ToString());
            img.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
            // level, remark, sectionId, hadFinishExercise, chapterId, name and courseId are read
            // without a hasKey check, so every section must carry them; the guarded fields keep
            // Section's defaults when absent.
            Section section = new Section();
            section.level = int.Parse(json["sections"][i]["level"].ToString());
            section.remark = json["sections"][i]["remark"].ToString();
            section.sectionId = json["sections"][i]["sectionId"].ToString();
            if (CommonUtil.hasKey(json["sections"][i], "lockType"))
            {
                section.lockType = json["sections"][i]["lockType"].ToString();
            }
            if (CommonUtil.hasKey(json["sections"][i], "hadFinishCourse"))
            {
                section.hadFinishCourse = json["sections"][i]["hadFinishCourse"].ToString();
            }

            section.hadFinishExercise = json["sections"][i]["hadFinishExercise"].ToString();
            section.chapterId = json["sections"][i]["chapterId"].ToString();
            section.name = json["sections"][i]["name"].ToString();
            section.courseId = json["sections"][i]["courseId"].ToString();
            if (CommonUtil.hasKey(json["sections"][i], "path1"))
            {
                section.path1 = int.Parse(json["sections"][i]["path1"].ToString());
            }
            if (CommonUtil.hasKey(json["sections"][i], "var1"))
            {
                section.var1 = int.Parse(json["sections"][i]["var1"].ToString());
            }
            if (CommonUtil.hasKey(json["sections"][i], "var2"))
            {
                section.var2 = int.Parse(json["sections"][i]["var2"].ToString());
            }
            if (CommonUtil.hasKey(json["sections"][i], "var3"))
            {
                section.var3 = int.Parse(json["sections"][i]["var3"].ToString());
            }
            if (CommonUtil.hasKey(json["sections"][i], "toChapterId"))
            {
                section.toChapterId = json["sections"][i]["toChapterId"].ToString();
            }
            if (CommonUtil.hasKey(json["sections"][i], "toSectionId"))
            {
                section.toSectionId = json["sections"][i]["toSectionId"].ToString();
            }
            if (CommonUtil.hasKey(json["sections"][i], "unLockWay"))
            {
                section.unLockWay = int.Parse(json["sections"][i]["unLockWay"].ToString());
            }
            // A positive unLockWay marks the section as a trial and shows the page's third child
            // as its badge.
            if (section.unLockWay > 0)
            {
                section.isTry = true;
                img.transform.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                img.transform.GetChild(2).gameObject.SetActive(false);
            }
           
            // section is declared inside the loop body, so each listener captures its own page's
            // section.
            img.transform.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                onTouchSection(section);
            });

            Advertising_Image_List.Add(img);
        }
        // Each page is 962 wide and 362 high, e.g. 4 sections give 3848 by 362; the size must be
        // set before initialize, and the position is reset to 0 before jumping to index1.
        Advertising_PageView.rect.content.sizeDelta = new Vector2(962 * array_length, 362);
        Advertising_PageView.initialize();
        Advertising_PageView.rect.horizontalNormalizedPosition = 0;
        Advertising_PageView.pagemustTo(index1);
        // The balance request runs asynchronously after the pages are built, so the diamond text
        // updates later and only on a success status.
        UserService.findUserMoneyByUserId(this, null, new Action<object>((object moneyObj) =>
        {
            if ("success" == CommonUtil.getStatus(moneyObj))
            {
                JsonData moneyJson = (JsonData)moneyObj;
                if (moneyJson != null && moneyJson["money"]["userMoney"] != null)
                {
                    zuanshiNum.text = "你当前拥有钻石：" + moneyJson["money"]["userMoney"].ToString();
                    have_zhuanshi = int.Parse(moneyJson["money"]["userMoney"].ToString());
                }
            }
        }));
    }

    void onSuccess()
    {
        // Closes the panel the same way as the return button.
        CloseUI();
        EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE,"Main_Panel", "Purchase_Panel");

    }

    public void OnDestroy()
    {
    }

    void Start()
    {

    }

    void Update()
    {
        // On Android the back key closes this panel only when UIManager reports no pop-up open, so
        // a pop-up is left to handle the key first.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!UIManager.instance.havePop())
                {
                    CloseUI();
                    EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Main_Panel", "Purchase_Panel");
                }
                
            }
        }
    }
}
