/*
 * Shows a horizontally paged detail view for one group of medals, and claims medals the server
 * reports as owned but not yet received. While the component is enabled, a BADGEDETAIL broadcast
 * carrying a group type and a medal id calls getMedalUserGroupByType. That method fetches the
 * group, builds one MedalDetail page and one toggle per entry, and stores each entry's JSON in
 * dict under its index. Page drags go through dragReceiveMedal to setToggleMedal, which fills the
 * date, holder count and share button and may call receiveMedal. OnDisable tears every page down,
 * so each opening rebuilds from scratch.
 */
using System.Collections.Generic;
using Soduko.Tool;
using Soduko.Controller;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFrameWork;
using LitJson;
using Soduko;

public class BadgeDetailUI : BaseUI {

    public PageView pageView;

    /// <summary>
    /// medals, toggles and dict are filled together for each entry and emptied together in
    /// refreshToggleAndMedal. dict maps a page index to that entry's JSON, which the share button
    /// and the drag handlers look up by the PageView's index.
    /// </summary>
    readonly List<MedalDetail> medals = new List<MedalDetail>();
    readonly List<Toggle> toggles = new List<Toggle>();
    readonly Dictionary<int, JsonData> dict = new Dictionary<int, JsonData>();

    public Toggle toggle;
    public ToggleGroup toggleGroup;
    public Text rd;
    public Text receiveSum;
    public Button shareBtn;

    void Awake()
    {

        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        pageView = UnityHelper.Find(base.transform, "PageView").GetComponent<PageView>();
        toggle = Resources.Load<Toggle>("MedalPrefabs/Toggle");
        toggleGroup = UnityHelper.Find(base.transform, "Panel/MedalLayout/PageView/toggleGroup").GetComponent<ToggleGroup>();

        RigisterBtnOnClick("RetBtn", (PointerEventData go) =>
        {
            CloseUI();
        });

        rd = UnityHelper.Find(base.transform, "ReceiveDate").GetComponent<Text>();
        receiveSum = UnityHelper.Find(base.transform, "ReceiveSum").GetComponent<Text>();
        shareBtn = UnityHelper.Find(base.transform, "ShareBtn").GetComponent<Button>();
        shareBtn.onClick.AddListener(() =>
        {
            // The shared medal is the JSON of the page the PageView currently shows. The share
            // screen is requested before SHARE_BADGE is broadcast with that medal.
            JsonData curMedal = dict[pageView.getcurIndex()];
            UIManager.instance.ShowUI("ShareBadgeUI", null);
            EventCenter.Broadcast(eEventType.SHARE_BADGE, curMedal);
        });
    }

    void Update()
    {
        // On Android the back key closes the screen, the same as RetBtn.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            } 
        }
    }

    /// <summary>
    /// Called through BADGEDETAIL with the group type and the tapped medal id; -1 is passed to the
    /// controller as is. A null response, a missing "medals" key or an empty array leaves the
    /// screen with no pages.
    /// </summary>
    void getMedalUserGroupByType(string type, string curMedalId)
    {
        AchieveController.Instance.getMedalUser(this, -1, type, obj =>
        {
            if (obj != null)
            {
                if (CommonUtil.hasKey(obj, "medals"))
                {
                    int medalsCount = obj["medals"].Count;
                    if (medalsCount > 0)
                    {
                        // indexNum stays 0 unless an entry's medalId equals curMedalId, so the
                        // view starts on the first page when nothing matches or curMedalId is
                        // empty.
                        int indexNum = 0;
                        for (int i = 0; i < medalsCount; i++)
                        {
                            JsonData medalJson = obj["medals"][i];
                            if (medalJson != null)
                            {
                                GameObject go = Instantiate(ResourcesMgr.Get_Prefab("MedalPrefabs/MedalDetail"));

                                MedalDetail curMedal = go.AddComponent<MedalDetail>();

                                if (CommonUtil.hasKey(obj["medals"][i], "groupType"))
                                {
                                    string curGroupType = obj["medals"][i]["groupType"].ToString();

                                    curMedal.medal.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", curGroupType);

                                    if (CommonUtil.hasKey(medalJson, "medalId"))
                                    {
                                        string medalId = medalJson["medalId"].ToString();

                                        if (!string.IsNullOrEmpty(curMedalId) && curMedalId == medalId)
                                        {
                                            indexNum = i;
                                        }

                                        //处理进阶
                                        if (int.Parse(medalId) >= 160)
                                        {
                                            // Ids from 160 upward map to a sprite name counting
                                            // down from 143, so medalId 165 gives 143 + (160 -
                                            // 165) = 138. Lower ids use the id itself as the
                                            // sprite name.
                                            curMedal.badge.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", (143 + (160 - int.Parse(medalId))).ToString());
                                        }
                                        else
                                        {
                                            curMedal.badge.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", medalId);
                                        }
                                    }
                                }

                                if (CommonUtil.hasKey(medalJson, "name"))
                                {
                                    string name = medalJson["name"].ToString();
                                    if (CommonUtil.hasKey(medalJson, "order"))
                                    {
                                        // With an order key the title becomes name, then order,
                                        // then "阶徽章"; for example, order 2 appends "2阶徽章".
                                        name += medalJson["order"].ToString() + "阶徽章";
                                    }

                                    curMedal.text.text = name;
                                }

                                if (CommonUtil.hasKey(medalJson, "info"))
                                {
                                    curMedal.info.text = medalJson["info"].ToString();
                                }

                                // An entry without receiveDate has both its medal frame and its
                                // badge drawn grey. receiveMedal brightens them again after a
                                // claim.
                                if (!CommonUtil.hasKey(medalJson, "receiveDate"))
                                {
                                    curMedal.transform.GetChild(0).GetComponent<ImageGrey>().Grey();
                                    curMedal.transform.GetChild(0).GetChild(0).GetComponent<ImageGrey>().Grey();
                                }
                                else
                                {
                                    curMedal.transform.GetChild(0).GetComponent<ImageGrey>().Bright();
                                    curMedal.transform.GetChild(0).GetChild(0).GetComponent<ImageGrey>().Bright();
                                }

                                curMedal.transform.parent = pageView.rect.content.transform;
                                curMedal.transform.localScale = Vector3.one;
                                // Pages sit side by side 995 units apart on x, which matches the
                                // content width of 995 × medalsCount set after the loop.
                                curMedal.GetComponent<RectTransform>().localPosition = new Vector2(995 * i, 0);

                                Toggle medalToggle = Instantiate(toggle, toggleGroup.transform);
                                medalToggle.group = toggleGroup;
                                medalToggle.transform.localScale = Vector3.one;

                                medals.Add(curMedal);
                                toggles.Add(medalToggle);
                                // The key is the array index i, the same value used for the page
                                // position, so a lookup by page index finds this entry.
                                dict.Add(i, medalJson);
                                // Only the first entry fills the date, count and share-button
                                // fields now; other pages fill them when they are dragged to.
                                if (i == 0)
                                {
                                    setToggleMedal(medalJson, i);
                                }

                                // Drags in both directions pass the page just landed on to
                                // dragReceiveMedal.
                                pageView.callbackPrevDrag = index =>
                                {
                                    dragReceiveMedal(index);
                                };

                                pageView.callbackNextDrag = index =>
                                {
                                    dragReceiveMedal(index);
                                };
                            }
                        }
                        pageView.rect.content.sizeDelta = new Vector2(995 * medalsCount, 0);
                        // The content width is set before initialize. pagemustTo then jumps to the
                        // tapped medal only when it is not already the first page.
                        pageView.initialize();
                        if (indexNum > 0)
                        {
                            pageView.pagemustTo(indexNum);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Shows the share button only when the entry has medalUserId. The date line shows receiveDate
    /// as yyyy.MM.dd plus " 获得" when it is positive, and the not-yet-obtained text otherwise. A
    /// missing or non-positive medalSumNum shows 0 holders.
    /// </summary>
    void setToggleMedal(JsonData curMedal, int index)
    {
        string medalUserId = "";
        long receiveDate = 0;

        if (CommonUtil.hasKey(curMedal, "medalUserId"))
        {
            medalUserId = curMedal["medalUserId"].ToString();

            shareBtn.gameObject.SetActive(true);
        }
        else
        {
            rd.text = "尚未获得";

            shareBtn.gameObject.SetActive(false);
        }
        if (CommonUtil.hasKey(curMedal, "receiveDate"))
        {
            receiveDate = (long)curMedal["receiveDate"];
            if (receiveDate > 0)
            {
                rd.text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(receiveDate), "yyyy.MM.dd") + " 获得";
            }
            else
            {
                rd.text = "尚未获得";
            }

        }
        else
        {
            rd.text = "尚未获得";
        }
        if (CommonUtil.hasKey(curMedal, "medalSumNum"))
        {
            int sum = (int)curMedal["medalSumNum"];
            if (sum > 0)
            {
                receiveSum.text = string.Format("已有{0:G}人获得", sum);
            }
            else
            {
                receiveSum.text = string.Format("已有{0:G}人获得", 0);
            }
        }
        else
        {
            receiveSum.text = string.Format("已有{0:G}人获得", 0);
        }

        // receiveDate is still 0 here when its key was absent, so an owned entry without a date
        // also starts a claim.
        if (!string.IsNullOrEmpty(medalUserId) && receiveDate <= 0)
        {
            receiveMedal(curMedal, index);
        }
    }

    /// <summary>
    /// Receives the page index now shown and renames that page object to the index. A null entry in
    /// dict leaves the fields unchanged.
    /// </summary>
    private void dragReceiveMedal(int index)
    {
        medals[index].name = index.ToString();
        if (index >= 0)
        {
            JsonData curMedal = dict[index];
            if (curMedal != null)
            {
                setToggleMedal(curMedal, index);
            }
        }
    }

    /// <summary>
    /// Sends a claim for the entry's medalId; without that key nothing is sent. The callback
    /// updates both the page and the cached JSON in place, so later drags to this page see a
    /// positive receiveDate and do not claim again.
    /// </summary>
    void receiveMedal(JsonData curMedal, int index)
    {
        if (CommonUtil.hasKey(curMedal, "medalId"))
        {
            string medalID = curMedal["medalId"].ToString();

            AchieveController.Instance.receiveRewardMedal(this, medalID, (data) =>
            {
                string medalUserId = "";

                //收集后效果
                if (index >= 0)
                {
                    // The claimed page is found as the index-th child of the PageView content and
                    // brightened like an owned medal.
                    pageView.rect.content.GetChild(index).GetChild(0).GetComponent<ImageGrey>().Bright();
                    pageView.rect.content.GetChild(index).GetChild(0).GetChild(0).GetComponent<ImageGrey>().Bright();
                }
                
                //打开应用市场评分
                if (Global_Data.Instance.canSendApp == 1)
                {
                    Global_Data.Instance.canSendApp = 2;
                    Global_Data.Instance.SaveGrade();
                    UIManager.instance.ShowAppGrade();
                }

                if (CommonUtil.hasKey(data, "medalUserId"))
                {
                    medalUserId = data["medalUserId"].ToString();
                    curMedal["medalUserId"] =medalUserId;
                    shareBtn.gameObject.SetActive(true);
                }
                else
                {
                    rd.text = "尚未获得";
                    shareBtn.gameObject.SetActive(false);
                }

                // Writing the current timestamp into receiveDate makes setToggleMedal take the
                // dated branch the next time this page is shown.
                curMedal["receiveDate"] = CommonUtil.toTimestamp(DateTime.Now);

                rd.text = DateTime.Now.ToString("yyyy.MM.dd") + " 获得";
                if (CommonUtil.hasKey(curMedal, "medalSumNum"))
                {
                    receiveSum.text = string.Format("已有{0:G}人获得", (int)curMedal["medalSumNum"]);
                }
                else
                {
                    // When the server gives no count, the claimer is counted as the first holder.
                    curMedal["medalSumNum"] =1;
                    receiveSum.text = string.Format("已有{0:G}人获得",1);
                }
            });
        }
    }

    /// <summary>
    /// The BADGEDETAIL listener exists only while the screen is enabled, so a broadcast must come
    /// after the screen is shown.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<string, string>(eEventType.BADGEDETAIL, getMedalUserGroupByType);
    }

    private void OnDisable()
    {
        // Pages are torn down on every disable, before the listener is removed.
        refreshToggleAndMedal();
        EventCenter.RemoveListener<string, string>(eEventType.BADGEDETAIL, getMedalUserGroupByType);
    }

    /// <summary>
    /// Destroys all page and toggle objects, empties the three collections, moves the content back
    /// to x = 0 and calls pageView.destroy. Because dict is emptied, the next build's dict.Add
    /// calls for keys 0, 1, 2… do not collide with keys left from before.
    /// </summary>
    void refreshToggleAndMedal()
    {
        foreach (MedalDetail m in medals)
        {
            Destroy(m.gameObject);
        }
        foreach (Toggle t in toggles)
        {
            Destroy(t.gameObject);
        }
        medals.Clear();
        toggles.Clear();
        dict.Clear();

        pageView.rect.content.localPosition = new Vector2(0, pageView.rect.content.localPosition.y);
        pageView.destroy();
    }

}
