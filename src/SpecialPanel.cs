/*
 * Drives a panel with two views: a grid of category buttons (StarView) and a scrolling list
 * (Scroll View) of per-mode buttons kept in the shared Global_Data.Instance.SB_List. When an
 * ON_UPDATE event names this panel, it asks AnswerService for unlock data on the ids in
 * specialType. The first time, it builds the list buttons from a prefab; after that, it refreshes
 * the existing ones. The Four, Six and Nine buttons filter that shared list by answerType, switch
 * to the list view and set isNextPage. The return button and the Android back key read isNextPage
 * to step back to the category view before closing the panel.
 */
using Soduko;
using Soduko.Model;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
public class SpecialPanel : BaseUI
{

    /// <summary>
    /// List view whose content holds the generated mode buttons under its second child; its height
    /// is recomputed whenever the list is filled or filtered.
    /// </summary>
    ScrollRect Scroll_View;

    /// <summary>
    /// Category view shown first; its content holds the Final/... buttons looked up in Awake.
    /// </summary>
    ScrollRect StarView;

    Button BlueSktBtn,FourBtn,SixBtn,NineBtn;



    /// <summary>
    /// Comma-separated type ids sent as the "types" field of the unlock-info request; each entry
    /// the server returns is mapped to an AnswerType in UpdateCharacteristicsInfo.
    /// </summary>
    string specialType = "3,5,6,10,13,14,15,16,17,18,19,20,21,22,37,38,39";
    void Awake()
    {
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // The return button goes through onClose, so while the filtered list is open it goes back
        // to the category view instead of closing the panel.
        RigisterBtnOnClick("Titel/return_Button", (go) => {
            onClose();
        });
        Scroll_View = transform.Find("Scroll View").GetComponent<ScrollRect>();
        StarView = transform.Find("StarView").GetComponent<ScrollRect>();
        BlueSktBtn = UnityHelper.Find(StarView.content, "Final/BlueSkyBtn").GetComponent<Button>();
        // Whether this button is visible is set again in OnEnable from
        // Global_Data.Instance.isBlueSky.
        BlueSktBtn.onClick.AddListener(()=> {
            OpenUI("BlueSkyPanel");
        });
        FourBtn = UnityHelper.Find(StarView.content, "Final/FourBtn").GetComponent<Button>();
        FourBtn.onClick.AddListener(()=> {
            // Acts only once UpdateCharacteristicsInfo has filled the shared list; with an empty
            // list the click does nothing.
            if (Global_Data.Instance.SB_List.Count > 0)
            {
                isNextPage = true;
                TalkingdataManager.Instance.PageBegin("SpecialPanel_Four");
                StarView.gameObject.SetActive(false);
                Scroll_View.gameObject.SetActive(true);
                // Every button is hidden first, so only the group selected below stays visible in
                // the shared list.
                for (int i = 0; i < Global_Data.Instance.SB_List.Count; i++)
                {
                    Global_Data.Instance.SB_List[i].gameObject.SetActive(false);
                }
                List<Special_Button> list = Global_Data.Instance.SB_List.FindAll(a => a.answerType == AnswerType.SPECIAL_FOUR || a.answerType == AnswerType.SPECIAL_FOUR_DIAGONAL || a.answerType == AnswerType.SPECIAL_FOUR_KILLER
                || a.answerType == AnswerType.SPECIAL_FOUR_PARITY || a.answerType == AnswerType.SPECIAL_FOUR_GREATERTHAN || a.answerType == AnswerType.SPECIAL_CONTINUE_FOUR);
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].gameObject.SetActive(true);
                }
                // Content height is a 158 base plus 306 for each shown button and one extra slot;
                // for example 5 matches give 158 + 306 * 6 = 1994.
                Scroll_View.content.sizeDelta = new Vector2(0,158 + 306 * (list.Count + 1));
            }


        });
        SixBtn = UnityHelper.Find(StarView.content, "Final/SixBtn").GetComponent<Button>();
        // Same steps as the Four button for the six-mode group; it switches views even when the
        // shared list is empty, giving a content height of 158 + 306 = 464.
        SixBtn.onClick.AddListener(()=> {
            isNextPage = true;
            StarView.gameObject.SetActive(false);
            Scroll_View.gameObject.SetActive(true);
            TalkingdataManager.Instance.PageBegin("SpecialPanel_Six");
            for (int i = 0; i < Global_Data.Instance.SB_List.Count; i++)
            {
                Global_Data.Instance.SB_List[i].gameObject.SetActive(false);
            }
            List<Special_Button> list = Global_Data.Instance.SB_List.FindAll(a => a.answerType == AnswerType.SPECIAL_SIX || a.answerType == AnswerType.SPECIAL_SIX_DIAGONAL || a.answerType == AnswerType.SPECIAL_SIX_KILLER
                || a.answerType == AnswerType.SPECIAL_SIX_PARITY || a.answerType == AnswerType.SPECIAL_SIX_GREATERTHAN || a.answerType == AnswerType.SPECIAL_CONTINUE_SIX);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(true);
            }
            Scroll_View.content.sizeDelta = new Vector2(0, 158 + 306 * (list.Count + 1));
        });
        NineBtn = UnityHelper.Find(StarView.content, "Final/NineBtn").GetComponent<Button>();
        // Nine group: the filter keeps SPECIAL_DIAGONAL, SPECIAL_KILLER, SPECIAL_PARITY,
        // SPECIAL_GREATERTHAN and SPECIAL_CONTINUE_NINE.
        NineBtn.onClick.AddListener(()=> {
            isNextPage = true;
            StarView.gameObject.SetActive(false);
            Scroll_View.gameObject.SetActive(true);
            TalkingdataManager.Instance.PageBegin("SpecialPanel_Nine");
            for (int i = 0; i < Global_Data.Instance.SB_List.Count; i++)
            {
                Global_Data.Instance.SB_List[i].gameObject.SetActive(false);
            }
            List<Special_Button> list = Global_Data.Instance.SB_List.FindAll(a => a.answerType == AnswerType.SPECIAL_DIAGONAL 
            || a.answerType == AnswerType.SPECIAL_KILLER || a.answerType == AnswerType.SPECIAL_PARITY || a.answerType == AnswerType.SPECIAL_GREATERTHAN || a.answerType == AnswerType.SPECIAL_CONTINUE_NINE);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(true);
            }
            Scroll_View.content.sizeDelta = new Vector2(0, 158 + 306 * (list.Count + 1));
        });
    }
    /// <summary>
    /// Two-step back: from the list view it only swaps back to the category view and clears
    /// isNextPage; from the category view it closes the panel through CloseUI.
    /// </summary>
    void onClose()
    {
        if (isNextPage == true)
        {
            isNextPage = false;
            Scroll_View.gameObject.SetActive(false);
            StarView.gameObject.SetActive(true);
            return;
        }
        CloseUI();

    }
    /// <summary>
    /// True while the filtered list view is showing; the Four, Six and Nine buttons set it, and
    /// onClose and OnUpdate clear it.
    /// </summary>
    bool isNextPage;
    private void OnEnable()
    {
        // Requests a full-screen video ad load each time the panel becomes active.
        ADManager.Instance.LoadExpressFullScreenVideoAd();
        // Added here and removed in OnDisable, so each enable adds one handler and a disabled
        // panel receives no ON_UPDATE calls.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
        // The BlueSky entry appears only when Global_Data.Instance.isBlueSky is true.
        if (Global_Data.Instance.isBlueSky == true)
        {
            BlueSktBtn.gameObject.SetActive(true);
        }
        else
        {
            BlueSktBtn.gameObject.SetActive(false);
        }
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
    void onDestory()
    {

    }
    /// <summary>
    /// Handles ON_UPDATE; pageName must equal this type's name, which is "SpecialPanel" because the
    /// class is declared outside any namespace.
    /// </summary>
    void OnUpdate(string pageName, string comePageName)
    {


        if (pageName == this.GetType().ToString())
        {
            // Returning from Main_Panel while the list was open resets the panel to the category
            // view.
            if (comePageName == "Main_Panel" && isNextPage == true)
            {
                isNextPage = false;
                Scroll_View.gameObject.SetActive(false);
                StarView.gameObject.SetActive(true);
            }
            // Guide step 4 is reported at most once: it is skipped when FinishGuide is 3 or when 4
            // is already in GuideType.
            if (Global_Data.Instance.FinishGuide != 3)
            {
                if (!Global_Data.Instance.GuideType.Exists(a => a == 4))
                {
                    // The event name picks one of two labels depending on whether FinishGuide is
                    // 1.
                    TalkingdataManager.Instance.Event("新手引导_" + (Global_Data.Instance.FinishGuide == 1 ? "新手" : "老手") + "_特色数独");
                    Dictionary<string, object> dataList = new Dictionary<string, object>();
                    dataList.Add("type", 4);
                    UserService.saveGuideSchedule(this, dataList, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            var response = (LitJson.JsonData)obj;
                            Debuger.Log("---------------" + response.ToJson());
                            // Checked again inside the callback because the reply arrives later
                            // and GuideType may have changed since the request; the check keeps 4
                            // from being added twice.
                            if (!Global_Data.Instance.GuideType.Exists(a => a == 4))
                            {
                                Global_Data.Instance.GuideType.Add(4);

                            }
                            Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                        }
                    });
                }
            }
            // Runs on every matching event, whether or not the guide step was sent.
            UpdateCharacteristicsInfo();
        }
    }
    /// <summary>
    /// Requests unlock info for specialType and applies each returned entry to a Special_Button. If
    /// SB_List already has buttons, each entry's button is found by answerType and updated in
    /// place. Otherwise one button per entry is built from the prefab, added to SB_List, and the
    /// panel is reset to the category view. Both branches show the failure tip when the status is
    /// not "success".
    /// </summary>
    public void UpdateCharacteristicsInfo()
    {
        Dictionary<string, object> dataList = new Dictionary<string, object>();
        if (Global_Data.Instance.SB_List.Count > 0)
        {

            dataList = new Dictionary<string, object>();
            dataList.Add("types", specialType);
            AnswerService.getGameTypeUnlockInfo(this, dataList, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    // The first child of the list content is hidden once a successful reply
                    // arrives.
                    Scroll_View.content.GetChild(0).gameObject.SetActive(false);
                    if (obj == null) return;
                    var response = (LitJson.JsonData)obj;
                    if (response == null) return;
                    Debuger.Log(response.ToJson());
                    int Count = response["gameType"].Count;
                    for (int i = 0; i < Count; i++)
                    {
                        AnswerType speciaType;
                        // Server ids map to AnswerType by fixed rules: 10, 13, 14, 37, 38 and 39
                        // go to named values, other ids of 15 or more shift up by one, and the
                        // rest shift down by one. For example, id 15 becomes enum value 16 and id
                        // 5 becomes value 4.
                        if (int.Parse(response["gameType"][i]["type"].ToString()) == 10)
                        {
                            speciaType = AnswerType.SPECIAL_SIX;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 13)
                        {
                            speciaType = AnswerType.SPECIAL_KILLER;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 14)
                        {
                            speciaType = AnswerType.SPECIAL_GREATERTHAN;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 37)
                        {
                            speciaType = AnswerType.SPECIAL_CONTINUE_FOUR;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 38)
                        {
                            speciaType = AnswerType.SPECIAL_CONTINUE_SIX;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 39)
                        {
                            speciaType = AnswerType.SPECIAL_CONTINUE_NINE;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) >= 15)
                        {
                            speciaType = (AnswerType)(int.Parse(response["gameType"][i]["type"].ToString()) + 1);

                        }
                        else
                        {
                            speciaType = (AnswerType)(int.Parse(response["gameType"][i]["type"].ToString()) - 1);

                        }
                        // The refresh branch creates no buttons, so it relies on a button already
                        // existing in SB_List for every returned type.
                        Special_Button special = Global_Data.Instance.SB_List.Find(s => s.answerType == speciaType);

                        special.Names.text = response["gameType"][i]["name"].ToString();
                        special.EgName.text = response["gameType"][i]["enName"].ToString();

                        // Completion is userNumber over sumNumber as a percentage. For a = 3 and b
                        // = 8 the result is 37.5, shown as "37.50%". At 100 or more the default
                        // float format is used, so 8 of 8 shows "100%".
                        float a = int.Parse(response["gameType"][i]["userNumber"].ToString());
                        float b = int.Parse(response["gameType"][i]["sumNumber"].ToString());
                        if (b != 0)
                        {
                            if ((a * 100) / b >= 100)
                            {
                                special.CompleteDegree.text = ((a * 100) / b).ToString() + "%";

                            }
                            else
                            {
                                special.CompleteDegree.text = ((a * 100) / b).ToString("0.00") + "%";
                            }
                        }
                        else
                        {
                            // With sumNumber 0 this prints b itself, which gives "0.00%".
                            special.CompleteDegree.text = ((b)).ToString("0.00") + "%";

                        }
                        special.info = response["gameType"][i]["info"].ToString();
                        // The tip text and the fun-play flag are stored in shared arrays indexed
                        // by the AnswerType's integer value.
                        Global_Data.Instance.SpecialTips[(int)special.answerType] = special.info;
                        special.people = response["gameType"][i]["consumptionNum"].ToString() + "人已购买";
                        special.numdiamond = response["gameType"][i]["unLockWay"].ToString();
                        special.exnumdiamond = response["gameType"][i]["unLockWayShow"].ToString();
                        // Reset to false on every refresh, then set true only for a locked mode
                        // when the user is VIP.
                        Global_Data.Instance.isFunPlay[(int)special.answerType] = false;
                        // unLock "1" means unlocked: completion shows and islock is false.
                        // Otherwise completion is hidden. A VIP user gets the VIP badge and islock
                        // false, while a non-VIP user gets the lock image and islock true.
                        if (response["gameType"][i]["unLock"].ToString().Equals("1"))
                        {
                            special.Unlock_img.gameObject.SetActive(false);
                            special.CompleteDegree.gameObject.SetActive(true);
                            special.vip_img.gameObject.SetActive(false);
                            special.islock = false;
                        }
                        else
                        {
                            special.CompleteDegree.gameObject.SetActive(false);
                            special.vipFunPlay = Global_Data.Instance.getUserisVIP();
                            if (special.vipFunPlay)
                            {
                                special.Unlock_img.gameObject.SetActive(false);
                                special.vip_img.gameObject.SetActive(true);
                                Global_Data.Instance.isFunPlay[(int)special.answerType] = true;
                                special.islock = false;
                            }
                            else
                            {
                                special.Unlock_img.gameObject.SetActive(true);
                                special.vip_img.gameObject.SetActive(false);
                                special.islock = true;
                            }
                        }
                        // Sprite names use the per-type indices modulo 6 and 7, so suffixes stay
                        // within 0-5 for the background and 0-6 for the tag; an index of 9 gives
                        // button_specialtysudoku_3.
                        special.SelfImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "button_specialtysudoku_" + (Global_Data.Instance.BGspriteIndex[(int)special.answerType]) % 6);
                        special.Title_img.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "image_specialtysudoku_tag_big_" + ((Global_Data.Instance.spriteIndex[(int)special.answerType]) % 7));
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                }
            });
        }
        else
        {

            dataList = new Dictionary<string, object>();
            dataList.Add("types", specialType);
            // First-load branch: the same request and the same per-entry rules, but buttons are
            // created rather than looked up.
            AnswerService.getGameTypeUnlockInfo(this, dataList, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    Scroll_View.content.GetChild(0).gameObject.SetActive(false);
                    if (obj == null) return;
                    var response = (LitJson.JsonData)obj;
                    if (response == null) return;
                    Debuger.Log(response.ToJson());
                    int Count = response["gameType"].Count;
                    for (int i = 0; i < Count; i++)
                    {
                        // Each button is parented to the content's second child, and its
                        // Special_Button component is added at runtime before its fields are
                        // filled.
                        Special_Button special = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Special_Button"), Scroll_View.content.GetChild(1)).AddComponent<Special_Button>();

                        special.Names.text = response["gameType"][i]["name"].ToString();
                        special.EgName.text = response["gameType"][i]["enName"].ToString();
                        if (int.Parse(response["gameType"][i]["type"].ToString()) == 10)
                        {
                            special.answerType = AnswerType.SPECIAL_SIX;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 13)
                        {
                            special.answerType = AnswerType.SPECIAL_KILLER;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 14)
                        {
                            special.answerType = AnswerType.SPECIAL_GREATERTHAN;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 37)
                        {
                            special.answerType = AnswerType.SPECIAL_CONTINUE_FOUR;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 38)
                        {
                            special.answerType = AnswerType.SPECIAL_CONTINUE_SIX;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) == 39)
                        {
                            special.answerType = AnswerType.SPECIAL_CONTINUE_NINE;
                        }
                        else if (int.Parse(response["gameType"][i]["type"].ToString()) >= 15)
                        {
                            special.answerType = (AnswerType)(int.Parse(response["gameType"][i]["type"].ToString()) + 1);

                        }
                        else
                        {
                            Debug.Log("================================" + int.Parse(response["gameType"][i]["type"].ToString()));
                            special.answerType = (AnswerType)(int.Parse(response["gameType"][i]["type"].ToString()) - 1);

                        }
                        float a = int.Parse(response["gameType"][i]["userNumber"].ToString());
                        float b = int.Parse(response["gameType"][i]["sumNumber"].ToString());
                        if (b != 0)
                        {
                            if ((a * 100) / b >= 100)
                            {
                                special.CompleteDegree.text = ((a * 100) / b).ToString() + "%";

                            }
                            else
                            {
                                special.CompleteDegree.text = ((a * 100) / b).ToString("0.00") + "%";
                            }
                        }
                        else
                        {
                            special.CompleteDegree.text = ((b)).ToString("0.00") + "%";

                        }
                        special.info = response["gameType"][i]["info"].ToString();
                        Global_Data.Instance.SpecialTips[(int)special.answerType] = special.info;
                        special.people = response["gameType"][i]["consumptionNum"].ToString() + "人已购买";
                        special.numdiamond = response["gameType"][i]["unLockWay"].ToString();
                        special.exnumdiamond = response["gameType"][i]["unLockWayShow"].ToString();
                        Global_Data.Instance.isFunPlay[(int)special.answerType] = false;
                        if (response["gameType"][i]["unLock"].ToString().Equals("1"))
                        {
                            special.Unlock_img.gameObject.SetActive(false);
                            special.CompleteDegree.gameObject.SetActive(true);
                            special.vip_img.gameObject.SetActive(false);
                            special.islock = false;
                        }
                        else
                        {
                            special.CompleteDegree.gameObject.SetActive(false);
                            special.vipFunPlay = Global_Data.Instance.getUserisVIP();
                            if (special.vipFunPlay)
                            {
                                special.Unlock_img.gameObject.SetActive(false);
                                special.vip_img.gameObject.SetActive(true);
                                Global_Data.Instance.isFunPlay[(int)special.answerType] = true;
                                special.islock = false;
                            }
                            else
                            {
                                special.Unlock_img.gameObject.SetActive(true);
                                special.vip_img.gameObject.SetActive(false);
                                special.islock = true;
                            }
                        }
                        special.SelfImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "button_specialtysudoku_" + (Global_Data.Instance.BGspriteIndex[(int)special.answerType]) % 6);
                        special.Title_img.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "image_specialtysudoku_tag_big_" + ((Global_Data.Instance.spriteIndex[(int)special.answerType]) % 7));
                        // Adding to the shared list makes later calls take the refresh branch and
                        // lets the Four, Six and Nine buttons filter these buttons.
                        Global_Data.Instance.SB_List.Add(special);
                    }
                    // The height counts every created button, before any group filter is applied.
                    Scroll_View.content.sizeDelta = new Vector2(0, 158 + 306 * (Count + 1));
                    // After the first load the category view is shown and the list hidden,
                    // whichever view was open.
                    StarView.gameObject.SetActive(true);
                    Scroll_View.gameObject.SetActive(false);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                }
            });
        }


    }
    private void Start()
    {

    }
    /// <summary>
    /// The Android back key routes through onClose, matching the return button's two-step
    /// behaviour.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onClose();
            }
        }
    }
}
