/*
 * Runs a three-section store screen for courses, special sudoku types and discount packs, plus a
 * popup for buying the two blue-sky game types. A STORE_COURSE_SPICEAL_SUPER event passes a
 * section index, and OnStoreUpdate destroys that section's old items, requests fresh data from a
 * service, and builds one prefab item per returned record. A BLUE_SKY_BUTTON event opens the popup
 * through ButtonClick, which fills nowAnserType, nowZuanshi and buyZuanshi; the popup's Buy
 * handler then reads them. Update applies share-based unlocks reported through
 * Global_Data.ShareBlueSky and handles the Android back key the same way as the return button.
 */
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using System;
using Soduko.Tool;
using Soduko.Service;
using Soduko;
using LitJson;

/// <summary>
/// Panel that shows one store section at a time; the three item lists below hold the items
/// currently built in each section's scroll view.
/// </summary>
public class SuperStorePanel : BaseUI
{
    //store
    private int[] spriteIndex = new[] { 0, 0, 1, 0, 0, 3, 2, 0, 0, 0, 0, 4, 2, 5, 0, 0, 0, 0, 0, 0 };
    private GameObject Course;
    private ScrollRect CourseView;
    /// <summary>
    /// Course items built by the last section-0 refresh; destroyed and cleared before each new
    /// request.
    /// </summary>
    private List<CourseGoods> cg_List = new List<CourseGoods>();
    private GameObject Special;
    private ScrollRect SpecialView;
    /// <summary>
    /// Special-type items from the last section-1 refresh; ButtonClick, the Buy reply and Update
    /// all search this list by answerType.
    /// </summary>
    private List<SpecialGoods> sg_List = new List<SpecialGoods>();
    private GameObject Super;
    private ScrollRect SuperView;
    private List<GiftBag> gb_List = new List<GiftBag>();
    private Text titleName;
    private GameObject BG;
    private Button BGBlack;
    private Text BuyTitle;
    private Text BuyInfo;
    private Button Share;
    private Button Buy;
    private Text your_zhuanshi;
    private Text buy_zhuanshi;
    private Text buy_zhuanshi_ex;
    /// <summary>
    /// Blue-sky type whose popup is open; set by ButtonClick and read by the Buy and Share
    /// handlers.
    /// </summary>
    private AnswerType nowAnserType;
    /// <summary>
    /// Diamonds the user owns, as parsed from the last successful money reply; it keeps its
    /// previous value when a reply fails or has no userMoney.
    /// </summary>
    private int nowZuanshi;
    /// <summary>
    /// Price of the item shown in the popup, parsed from its unLockWay string.
    /// </summary>
    private int buyZuanshi;
    /// <summary>
    /// True while a money request from ButtonClick is pending, so Buy does nothing until the
    /// balance is known.
    /// </summary>
    private bool buyLock = false;
    /// <summary>
    /// Where the return button goes: 1 returns to Main_Panel, any other value returns to StoreUI
    /// over Main_Panel; set by OnStoreUpdate.
    /// </summary>
    private int IsMain;
    /// <summary>
    /// Sets the UI form type and mode, wires the return button, caches the section roots and their
    /// scroll views, then builds the buy popup.
    /// </summary>
    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        //“返回”按钮
        RigisterBtnOnClick("RetBtn", go =>
        {
            // The broadcast flag matches the chosen destination: true when going back to the main
            // screen, false when going back to the store.
            if (IsMain == 1)
            {
                //返回主界面
                UIManager.instance.ShowUI("Main_Panel");
                //开启回调
                EventCenter.Broadcast(eEventType.STORETYPE, -1 , true);
            }
            else
            {
                UIManager.instance.ShowUI("StoreUI", "Main_Panel");
                //开启回调
                EventCenter.Broadcast(eEventType.STORETYPE, -1, false);
            }
        });

        // Paths and child indices below depend on the prefab hierarchy; reordering children would
        // bind the wrong ScrollRect.
        titleName = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        //store
        Course = UnityHelper.Find(transform, "Course").gameObject;
        // The course scroll view is the first child of its section, while the special and super
        // sections keep theirs at child index 3.
        CourseView = Course.transform.GetChild(0).GetComponent<ScrollRect>();
        Special = UnityHelper.Find(transform, "Special").gameObject;
        SpecialView = Special.transform.GetChild(3).GetComponent<ScrollRect>();
        Super = UnityHelper.Find(transform, "Super").gameObject;
        SuperView = Super.transform.GetChild(3).GetComponent<ScrollRect>();

        // Must run in Awake because ButtonClick and the Buy handler use the popup references it
        // caches.
        initBlueSkyBuy();
    }
    /// <summary>
    /// Listeners are added on enable and removed on disable in matching pairs, so a hidden panel
    /// gets no store or popup events and handlers are not registered twice.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<int, int>(eEventType.STORE_COURSE_SPICEAL_SUPER, OnStoreUpdate); //需要传参
        EventCenter.AddListener<AnswerType>(eEventType.BLUE_SKY_BUTTON, ButtonClick);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<int, int>(eEventType.STORE_COURSE_SPICEAL_SUPER, OnStoreUpdate);
        EventCenter.RemoveListener<AnswerType>(eEventType.BLUE_SKY_BUTTON, ButtonClick);
    }

    /// <summary>
    /// Caches the popup's controls and wires its three buttons; the background button only hides
    /// the popup.
    /// </summary>
    private void initBlueSkyBuy()
    {
        BG = UnityHelper.Find(transform, "BG").gameObject;
        BGBlack = UnityHelper.Find(transform, "BG/BlackBtn").GetComponent<Button>();
        BGBlack.onClick.AddListener(() =>
        {
            BG.SetActive(false);
        });
        BuyTitle = UnityHelper.Find(transform, "BG/WriteBG/Header/name").GetComponent<Text>();
        BuyInfo = UnityHelper.Find(transform, "BG/WriteBG/Introduce").GetComponent<Text>();
        Share = UnityHelper.Find(transform, "BG/WriteBG/ShareKuang/ShareBtn").GetComponent<Button>();
        // Sharing closes the popup, opens ShareUI and tells it which blue-sky type is being
        // shared; a successful share comes back through Global_Data.ShareBlueSky and is handled in
        // Update.
        Share.onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
            OpenUI("ShareUI");
            EventCenter.Broadcast(eEventType.SHAREBLUE, nowAnserType);
        });
        Buy = UnityHelper.Find(transform, "BG/WriteBG/buy_img/buy_btn_txt").GetComponent<Button>();
        // Buys the item in the popup when the cached balance covers the price, otherwise sends the
        // user to a top-up screen.
        Buy.onClick.AddListener(() =>
        {
            // Ignores taps while ButtonClick's balance request is still pending, so the comparison
            // below never uses a stale balance.
            if (buyLock) {
                return;
            }
            // Both values are cached: nowZuanshi from the last money reply and buyZuanshi from the
            // item's price, e.g. 120 owned against a price of 100 goes on to buy.
            if (nowZuanshi >= buyZuanshi)
            {
                // 购买标准蓝天
                Dictionary<string, object> data = new Dictionary<string, object>();
                // Only the two blue-sky types add a type code to the request, 11 for six and 12
                // for nine, matching the codes the special section maps from.
                if (nowAnserType == AnswerType.BlUESKY_SIX)
                    data.Add("type", 11);
                else if (nowAnserType == AnswerType.BlUESKY_NINE)
                    data.Add("type", 12);

                // On success the popup closes and the matching special item is switched in place
                // to the greyed owned state, without reloading the section.
                AnswerService.getGameTypeUnlock(this, data, obj =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        BG.SetActive(false);
                        SpecialGoods nowSp = sg_List.Find(a => a.answerType == nowAnserType);
                        nowSp.unLock = true;
                        Debuger.Log("购买成功");
                        UIManager.instance.ShowTips("购买成功",0.0f,0.0f,0.0f, true);
                        nowSp.Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                        nowSp.Buy.transform.GetChild(0).GetComponent<Text>().text = "已拥有";
                    }
                    else
                    {
                        Debuger.Log("解锁失败");
                    }
                });
            }
            else
            {
                // 如果当前有内购权限，去钻石商城
                if (Global_Data.Instance.isNoPay)
                {
                    OpenUI("ZuanShi_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "ZuanShi_Panel", "SuperStorePanel");
                }
                else // 去充值中心
                {
                    UIManager.instance.ShowUI("NoMoneyUI");
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                }
            }
        });
        your_zhuanshi = UnityHelper.Find(transform, "BG/WriteBG/diamond_img/diamond_txt").GetComponent<Text>();
        buy_zhuanshi = UnityHelper.Find(transform, "BG/WriteBG/ZuanshiImage/ZuanshiText").GetComponent<Text>();
        buy_zhuanshi_ex = UnityHelper.Find(transform, "BG/WriteBG/ZuanshiImage/exZuanshiText").GetComponent<Text>();
    }

    /// <summary>
    /// Opens the popup for a blue-sky type: it starts an async balance request and fills the popup
    /// at once from the item already in sg_List.
    /// </summary>
    private void ButtonClick(AnswerType answerType)
    {
        nowAnserType = answerType;
        // Locked until the balance reply arrives; the reply clears the lock whether or not it
        // reports success.
        buyLock = true;
        Soduko.Service.AnswerService.getGameUserMoneyInfo(this, new Dictionary<string, object>(),obj =>
        {
            buyLock = false;
            if ("success" == CommonUtil.getStatus(obj))
            {
                if (obj == null) return;
                JsonData data = (JsonData)obj;
                if (data == null) return;

                // The balance text is shown as returned; nowZuanshi only changes when the value is
                // non-empty.
                if (CommonUtil.hasKey(data["money"], "userMoney"))
                {
                    your_zhuanshi.text = "您当前拥有钻石: " + data["money"]["userMoney"];
                    if (!string.IsNullOrEmpty(data["money"]["userMoney"].ToString()))
                    {
                        nowZuanshi = int.Parse(data["money"]["userMoney"].ToString());
                    }
                }
            }
        });
        // The popup is shown and filled before the balance reply arrives, so only the balance text
        // updates later.
        BG.SetActive(true);
        // Needs the special section to have been loaded, because the item for this type is taken
        // from sg_List.
        SpecialGoods nowSp = sg_List.Find(a => a.answerType == answerType);
        BuyTitle.text = nowSp.Name.text;
        BuyInfo.text = nowSp.info;
        buy_zhuanshi.text = nowSp.numdiamond;
        // An empty price string leaves buyZuanshi at the previous popup's price.
        if (!string.IsNullOrEmpty(nowSp.numdiamond))
        {
            buyZuanshi = int.Parse(nowSp.numdiamond);
        }
        // The second price line is hidden when the shown price equals the actual price, e.g. both
        // "100"; with "80" and "100" the second line shows "100".
        if (nowSp.exnumdiamond.Equals(nowSp.numdiamond))
        {
            buy_zhuanshi_ex.gameObject.SetActive(false);
        }
        else
        {
            buy_zhuanshi_ex.text = nowSp.exnumdiamond;
            buy_zhuanshi_ex.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches to section `what` (0 courses, 1 special types, 2 discount packs), clears its old
    /// items and rebuilds them from the service reply; other values change nothing but IsMain.
    /// </summary>
    private void OnStoreUpdate(int what, int isMain)
    {
        // A value of 2 keeps the previous return target, so callers can change sections without
        // changing where the return button leads.
        if (isMain != 2)
        {
            IsMain = isMain;
        }

        // Each section starts page tracking, sets the title, shows only its own root and scrolls
        // its view back to the top.
        if (what == 0)
        {
            TalkingdataManager.Instance.PageBegin("SuperStorePanel_Course");
            titleName.text = "教程专区";
            // Old items are destroyed before the request so a reply never adds to an earlier list.
            for (int i = 0; i < cg_List.Count; i++)
            {
                GameObject.Destroy(cg_List[i].gameObject);
            }
            cg_List.Clear();
            Course.gameObject.SetActive(true);
            Special.gameObject.SetActive(false);

            CourseView.verticalNormalizedPosition = 1.0f;
            Super.gameObject.SetActive(false);
            Dictionary<string, object> data = new Dictionary<string, object>();
            // isShop 1 is sent with the course and special requests; the pack request sends only
            // its ids.
            data.Add("isShop", 1);
            CourseService.getCourseChapter(this, data, obj =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData objC = (JsonData)obj;
                    for (int i = objC["chapters"].Count, count = 0; count < i; count++)
                    {
                        // Chapters without unLockWay or with a price of zero or less are not
                        // listed.
                        if (!CommonUtil.hasKey(objC["chapters"][count], "unLockWay"))
                            continue;
                        if (int.Parse(objC["chapters"][count]["unLockWay"].ToString()) <= 0)
                            continue;
                        CourseGoods sg = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/CourseGoods"), CourseView.content).AddComponent<CourseGoods>();
                        sg.Name.text = objC["chapters"][count]["name"].ToString();
                        if (objC["chapters"][count]["unLock"].ToString() == "1")
                        {
                            sg.unLock = true;
                            sg.Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                            sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "已拥有";
                        }
                        else
                        {
                            sg.unLock = false;
                            sg.Buy.image.color = new Color(1.0f, 1.0f, 1.0f, 1f);
                            sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "购买";
                        }
                        sg.chapterId = objC["chapters"][count]["chapterId"].ToString();
                        sg.courseId = objC["chapters"][count]["courseId"].ToString();
                        sg.unLockWay = int.Parse(objC["chapters"][count]["unLockWay"].ToString());
                        sg.unLockWayShow = int.Parse(objC["chapters"][count]["unLockWayShow"].ToString());
                        // Writes the price as digit sprites from right to left, filling slots 3,
                        // 2, 1 and 0 in order; e.g. 120 sets slot 3 to "jiage0", slot 2 to
                        // "jiage2" and slot 1 to "jiage1", and unused slots keep their prefab
                        // state.
                        int buysNum = sg.unLockWay;
                        int numcount = 0;
                        while (buysNum > 0)
                        {
                            int num = buysNum % 10;
                            sg.buyNum[3 - numcount].gameObject.SetActive(true);
                            sg.buyNum[3 - numcount].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "jiage" + num);
                            buysNum /= 10;
                            numcount++;
                        }
                        // The second price is only drawn, with the same digit method, when it
                        // differs from the actual price.
                        if (sg.unLockWay == sg.unLockWayShow)
                        {
                            sg.exNumObj.SetActive(false);
                        }
                        else
                        {
                            buysNum = sg.unLockWayShow;
                            numcount = 0;
                            while (buysNum > 0)
                            {
                                int num = buysNum % 10;
                                sg.exbuyNum[3 - numcount].gameObject.SetActive(true);
                                sg.exbuyNum[3 - numcount].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "jiage" + num);
                                buysNum /= 10;
                                numcount++;
                            }
                        }
                        if (CommonUtil.hasKey(objC["chapters"][count], "recommend") && objC["chapters"][count]["recommend"].ToString() == "1")
                        {
                            sg.hot.gameObject.SetActive(true);
                        }
                        // The chapter image index is the chapter id minus 2, e.g. chapter 5 uses
                        // "dengji_3".
                        sg.bookname.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "dengji_" + (int.Parse(sg.chapterId) - 2));
                        cg_List.Add(sg);
                    }
                    // Items sit three to a row at 455 units per row plus 40; e.g. 7 items give 7/3
                    // = 2 rows plus 1 for the remainder, so height 40 + 455 * 3 = 1405.
                    CourseView.content.sizeDelta = new Vector2(0, 40 + (455) * (cg_List.Count / 3 + (cg_List.Count % 3 > 0 ? 1 : 0)));
                }
            }, true);
        }
        else if (what == 1)
        {
            TalkingdataManager.Instance.PageBegin("SuperStorePanel_Special");
            titleName.text = "特色数独专区";
            Course.gameObject.SetActive(false);
            Special.gameObject.SetActive(true);
            Super.gameObject.SetActive(false);

            SpecialView.verticalNormalizedPosition = 1.0f;
            for (int i = 0; i < sg_List.Count; i++)
            {
                GameObject.Destroy(sg_List[i].gameObject);
            }
            sg_List.Clear();
            Dictionary<string, object> data = new Dictionary<string, object>();
            // The type list is sent as one comma-separated string.
            data.Add("types", "3,6,11,12,13,14,20,22,38,39");
            data.Add("isShop", 1);
            AnswerService.getGameTypeUnlockInfo(this, data, obj =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData objC = (JsonData)obj;
                    for (int i = objC["gameType"].Count, count = 0; count < i; count++)
                    {
                        SpecialGoods sg = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SpecialGoods"), SpecialView.content).AddComponent<SpecialGoods>();
                        sg.Name.text = objC["gameType"][count]["name"].ToString();
                        sg.EgName = objC["gameType"][count]["enName"].ToString();
                        // Server type codes map to AnswerType: 11, 12, 13, 14, 38 and 39 have
                        // named values; any other code of 15 or more becomes code + 1 and any
                        // lower code becomes code - 1, e.g. 20 gives (AnswerType)21 and 3 gives
                        // (AnswerType)2.
                        if (int.Parse(objC["gameType"][count]["type"].ToString()) == 11)
                            sg.answerType = AnswerType.BlUESKY_SIX;
                        else if (int.Parse(objC["gameType"][count]["type"].ToString()) == 12)
                            sg.answerType = AnswerType.BlUESKY_NINE;
                        else if (int.Parse(objC["gameType"][count]["type"].ToString()) == 13)
                            sg.answerType = AnswerType.SPECIAL_KILLER;
                        else if (int.Parse(objC["gameType"][count]["type"].ToString()) == 14)
                            sg.answerType = AnswerType.SPECIAL_GREATERTHAN;
                        else if (int.Parse(objC["gameType"][count]["type"].ToString()) == 38)
                            sg.answerType = AnswerType.SPECIAL_CONTINUE_SIX;
                        else if (int.Parse(objC["gameType"][count]["type"].ToString()) == 39)
                            sg.answerType = AnswerType.SPECIAL_CONTINUE_NINE;
                        else if (int.Parse(objC["gameType"][count]["type"].ToString()) >= 15)
                            sg.answerType = (AnswerType)(int.Parse(objC["gameType"][count]["type"].ToString()) + 1);
                        else
                            sg.answerType = (AnswerType)(int.Parse(objC["gameType"][count]["type"].ToString()) - 1);
                        sg.info = objC["gameType"][count]["info"].ToString();
                        // The info text is also stored in Global_Data.SpecialTips, indexed by the
                        // mapped AnswerType value.
                        Global_Data.Instance.SpecialTips[(int)sg.answerType] = sg.info;
                        sg.numdiamond = objC["gameType"][count]["unLockWay"].ToString();
                        sg.exnumdiamond = objC["gameType"][count]["unLockWayShow"].ToString();

                        // isFunPlay for each type is reset on each load and set back to true only
                        // in the VIP trial case below.
                        Global_Data.Instance.isFunPlay[(int)sg.answerType] = false;
                        if (!objC["gameType"][count]["unLock"].ToString().Equals("1"))
                        {
                            // For a locked type, vipFunPlay is read straight from the freshly
                            // added component; blue-sky types always stay purchasable, while other
                            // types in VIP play get a greyed trial label.
                            if (!sg.vipFunPlay)
                            {
                                sg.unLock = false;
                                sg.Buy.image.color = new Color(1.0f, 1.0f, 1.0f, 1f);
                                if (sg.answerType == AnswerType.BlUESKY_SIX || sg.answerType == AnswerType.BlUESKY_NINE)
                                {
                                    sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "购买或分享";
                                }
                                else
                                {
                                    sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "购买";
                                }
                            }else {
                                if (sg.answerType == AnswerType.BlUESKY_SIX || sg.answerType == AnswerType.BlUESKY_NINE)
                                {
                                    sg.unLock = false;
                                    sg.Buy.image.color = new Color(1.0f, 1.0f, 1.0f, 1f);
                                    sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "购买或分享";
                                }
                                else
                                {
                                    Global_Data.Instance.isFunPlay[(int)sg.answerType] = true;
                                    sg.unLock = false;
                                    sg.Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                                    sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "VIP体验中";
                                }
                            }
                        }
                        else
                        {
                            sg.unLock = true;
                            sg.Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                            sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "已拥有";
                        }
                        // Blue-sky types share one logo, while others pick one of seven tag images
                        // from Global_Data.spriteIndex modulo 7.
                        if (sg.answerType == AnswerType.BlUESKY_SIX || sg.answerType == AnswerType.BlUESKY_NINE)
                        {
                            sg.logoname.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "image_bluesky_logo");
                        }
                        else
                        {
                            Debuger.Log(sg.answerType + "-" + (int)sg.answerType);
                            sg.logoname.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "image_specialtysudoku_tag_big_" + Global_Data.Instance.spriteIndex[(int)sg.answerType] % 7);
                        }
                        sg.unLockWay = int.Parse(objC["gameType"][count]["unLockWay"].ToString());
                        sg.unLockWayShow = int.Parse(objC["gameType"][count]["unLockWayShow"].ToString());
                        // Same right-to-left digit layout as the course items, using slots 3 down
                        // to 0.
                        int buysNum = sg.unLockWay;
                        int numcount = 0;
                        while (buysNum > 0)
                        {
                            int num = buysNum % 10;
                            sg.buyNum[3 - numcount].gameObject.SetActive(true);
                            sg.buyNum[3 - numcount].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "jiage" + num);
                            buysNum /= 10;
                            numcount++;
                        }
                        if (sg.unLockWay == sg.unLockWayShow)
                        {
                            sg.exNumObj.SetActive(false);
                        }
                        else
                        {
                            buysNum = sg.unLockWayShow;
                            numcount = 0;
                            while (buysNum > 0)
                            {
                                int num = buysNum % 10;
                                sg.exbuyNum[3 - numcount].gameObject.SetActive(true);
                                sg.exbuyNum[3 - numcount].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "jiage" + num);
                                buysNum /= 10;
                                numcount++;
                            }
                        }

                        if (CommonUtil.hasKey(objC["gameType"][count], "recommend") && objC["gameType"][count]["recommend"].ToString() == "1")
                        {
                            sg.hot.gameObject.SetActive(true);
                        }
                        sg_List.Add(sg);
                    }
                    // Uses the same three-per-row height rule as the course section.
                    SpecialView.content.sizeDelta = new Vector2(0, 40 + (455) * (sg_List.Count / 3 + (sg_List.Count % 3 > 0 ? 1 : 0)));
                }
            });
        }
        else if (what == 2)
        {
            TalkingdataManager.Instance.PageBegin("SuperStorePanel_Reduced");
            titleName.text = "超值优惠专区";
            Course.gameObject.SetActive(false);
            Special.gameObject.SetActive(false);
            Super.gameObject.SetActive(true);

            for (int i = 0; i < gb_List.Count; i++)
            {
                GameObject.Destroy(gb_List[i].gameObject);
            }
            gb_List.Clear();
            SuperView.verticalNormalizedPosition = 1.0f;
            Dictionary<string, object> data = new Dictionary<string, object>();
            // Pack ids are requested as one comma-separated string; the reply carries shopPacks
            // plus the gameTypes and chapters lists used below to decide ownership.
            data.Add("ids", "1,2,3,4,5,6,7");
            AchieveService.getShopPackUser(this, data, obj =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData objC = (JsonData)obj;
                    Debuger.Log(objC.ToJson());
                    for (int i = objC["shopPacks"].Count, count = 0; count < i; count++)
                    {
                        GiftBag gb = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/GiftBag"), SuperView.content).AddComponent<GiftBag>();
                        gb.Info.text = objC["shopPacks"][count]["info"].ToString();
                        gb.libaoName.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_mall_libao_" + objC["shopPacks"][count]["shopPackId"].ToString());
                        gb.libaoName.SetNativeSize();
                        gb.shopPackId = int.Parse(objC["shopPacks"][count]["shopPackId"].ToString());
                        // endDate is read as milliseconds since 1970-01-01 and turned into a local
                        // DateTime; packs without it hide their timer row.
                        if (CommonUtil.hasKey(objC["shopPacks"][count], "endDate"))
                        {
                            DateTime dtOld = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                            // Multiplying by 10000 turns milliseconds into DateTime ticks of 100
                            // ns, e.g. 1000 ms becomes 10,000,000 ticks, or one second.
                            long lTime = long.Parse(objC["shopPacks"][count]["endDate"].ToString()) * 10000;
                            TimeSpan toNow = new System.TimeSpan(lTime);
                            gb.dt = dtOld.Add(toNow);
                        }
                        else
                        {
                            gb.TimeTime.transform.parent.gameObject.SetActive(false);
                        }
                        // Without a path key, gb.path keeps the component's existing value, which
                        // decides the branch below.
                        if (CommonUtil.hasKey(objC["shopPacks"][count], "path"))
                        {
                            gb.path = int.Parse(objC["shopPacks"][count]["path"].ToString());
                        }
                        //蓝天套装
                        if (gb.path == 1)
                        {
                            // Path 1 packs contain game types: each id in otherId counts once if
                            // any gameTypes entry has that type and unLock "1"; e.g. otherId
                            // "11,12" with only 11 unlocked gives 1 of 2, so the pack stays
                            // buyable.
                            gb.libaoLogo.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_mall_box_2");
                            string[] ids = objC["shopPacks"][count]["otherId"].ToString().Split(',');
                            int gameTypeNum = objC["gameTypes"].Count;
                            int haveCount = 0;
                            for (int x = 0; x < ids.Length; x++)
                            {
                                for (int y = 0; y < gameTypeNum; y++)
                                {
                                    if (objC["gameTypes"][y]["type"].ToString() == ids[x].ToString() && objC["gameTypes"][y]["unLock"].ToString() == "1")
                                    {
                                        haveCount++;
                                        break;
                                    }
                                }
                            }
                            // A pack is marked owned only when every listed id is already
                            // unlocked; an id repeated in otherId is counted each time it appears.
                            if (haveCount >= ids.Length)
                            {
                                gb.unLock = true;
                                gb.Buy.image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "button_mall_buy2");
                                gb.allhave.SetActive(true);
                            }
                        }//课程专区套装
                        else
                        {
                            // Other packs contain course chapters and use the same counting rule
                            // against the chapters list by chapterId.
                            gb.libaoLogo.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_mall_box_1");
                            string[] ids = objC["shopPacks"][count]["otherId"].ToString().Split(',');
                            int gameTypeNum = objC["chapters"].Count;
                            int haveCount = 0;
                            for (int x = 0; x < ids.Length; x++)
                            {
                                for (int y = 0; y < gameTypeNum; y++)
                                {
                                    if (objC["chapters"][y]["chapterId"].ToString() == ids[x].ToString() && objC["chapters"][y]["unLock"].ToString() == "1")
                                    {
                                        haveCount++;
                                        break;
                                    }
                                }
                            }
                            if (haveCount >= ids.Length)
                            {
                                gb.unLock = true;
                                gb.Buy.image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "button_mall_buy2");
                                gb.allhave.SetActive(true);
                            }
                        }
                        // The discount is the price over the listed price times ten, e.g. 80 and
                        // 100 give 8.0 and 75 and 100 give 7.5.
                        int nowAll = int.Parse(objC["shopPacks"][count]["unLockWay"].ToString());
                        int nowEx = int.Parse(objC["shopPacks"][count]["unLockWayShow"].ToString());
                        float nowPrice = ((float)nowAll / (float)nowEx) * 10;
                        // Whole values drop the decimal: 8.0 gives 80 % 10 == 0 and shows "8",
                        // while 7.5 gives 75 % 10 == 5 and shows "7.5".
                        if ((int)(nowPrice * 10) % 10 == 0)
                            gb.zhekou.transform.GetChild(0).GetComponent<Text>().text = (int)nowPrice + "折";
                        else
                            gb.zhekou.transform.GetChild(0).GetComponent<Text>().text = nowPrice.ToString("0.0") + "折";
                        gb.jiage.text = objC["shopPacks"][count]["unLockWay"].ToString();
                        gb.exjiage.text = objC["shopPacks"][count]["unLockWayShow"].ToString();
                        // The crossed-out listed price is hidden when the actual price is not
                        // lower.
                        if (nowAll >= nowEx)
                            gb.exjiage.gameObject.SetActive(false);
                        gb_List.Add(gb);
                    }
                    // Packs stack one per row at 365 units each plus 40, e.g. 7 packs give 40 +
                    // 365 * 7 = 2595.
                    SuperView.content.sizeDelta = new Vector2(0, 40 + (365) * gb_List.Count);
                }
            });
        }
    }
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // Polls the share result each frame; a nonzero value is an AnswerType unlocked by sharing.
        if(Global_Data.Instance.ShareBlueSky > 0) {
            if(Special.gameObject.activeSelf && sg_List.Count > 0) {
                // The matching item is only updated if the special section is visible and loaded;
                // otherwise it shows the server's state on the next refresh.
                SpecialGoods nowSp = sg_List.Find(a => a.answerType == (AnswerType)Global_Data.Instance.ShareBlueSky);
                if (nowSp != null) {
                    nowSp.unLock = true;
                    nowSp.Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    nowSp.Buy.transform.GetChild(0).GetComponent<Text>().text = "已拥有";
                }
            }
            // The flag is cleared after the first frame that sees it, whether or not an item was
            // updated.
            Global_Data.Instance.ShareBlueSky = 0;
        }

        // The Android back key follows the same IsMain rule and broadcast as the return button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            //返回主界面 
            if (IsMain == 1)
            {
                //返回主界面
                UIManager.instance.ShowUI("Main_Panel");
                //开启回调
                EventCenter.Broadcast(eEventType.STORETYPE, -1, true);
            }
            else
            {
                UIManager.instance.ShowUI("StoreUI", "Main_Panel");
                //开启回调
                EventCenter.Broadcast(eEventType.STORETYPE, -1, false);
            }
        }
    }



}
