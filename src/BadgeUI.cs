/*
 * Lists every medal group as a vertical scroll of MedalType sections, each holding a grid of Medal
 * cells three to a row, and shows the user's medal count. Each time the screen is enabled it
 * clears the previous cells and requests the count and the grouped list again; disable and destroy
 * remove the cells. Tapping a cell opens BadgeDetailUI and broadcasts BADGEDETAIL with the cell's
 * group type and medal id, which that screen uses to build its pages.
 */
using Soduko.Controller;
using Soduko.Tool;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFrameWork;
using LitJson;
using Soduko;

public class BadgeUI : BaseUI
{

    public Text medalNum;

    public ScrollRect scrollView;

    /// <summary>
    /// Every cell and section created is tracked here so refreshMedal can destroy it later.
    /// </summary>
    List<Medal> medalList = new List<Medal>();
    List<MedalType> medalTypeList = new List<MedalType>();

    public void Awake()
    {
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        medalNum = UnityHelper.Find(base.gameObject.transform, "MedalNum").GetComponent<Text>();
        scrollView = UnityHelper.Find(base.gameObject.transform, "ScrollView").GetComponent<ScrollRect>();

        RigisterBtnOnClick("RetBtn", go =>
        {
            CloseUI();
        });
    }

    void Start()
    {
        
    }

    /// <summary>
    /// On Android the back key closes the screen, the same as RetBtn.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            } 
        }
    }

    /// <summary>
    /// Shows the count from medalNum.userMeldalNum in the response. If any level is missing, the
    /// previous text stays.
    /// </summary>
    void getMedalNum()
    {
        AchieveController.Instance.getMedalNum(this, obj =>
        {
            if (obj != null)
            {
                if(CommonUtil.hasKey(obj, "medalNum"))
                {
                    JsonData num = obj["medalNum"];

                    if (CommonUtil.hasKey(num, "userMeldalNum"))
                    {
                        medalNum.text = num["userMeldalNum"].ToString();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Builds sections and cells from the "medals" array of groups, and sizes every scroll area
    /// from heights summed along the way.
    /// </summary>
    void getMedalUser()
    {
        AchieveController.Instance.getMedalUserGroupByType(this, obj =>
        {
            if (obj != null)
            {
                if (CommonUtil.hasKey(obj, "medals"))
                {
                    int medalsCount = obj["medals"].Count;
                    // contentHeight adds up the heights of all sections, while height starts at 0
                    // again for each section.
                    int contentHeight = 0;
                    for (int i = 0; i < medalsCount; i++)
                    {
                        JsonData medalType = obj["medals"][i];
                        if (medalType != null)
                        {
                            int height = 0;

                            // MedalType's Awake runs as the component is added to the active
                            // object, so medalList and medalTypeName are ready on the next lines.
                            MedalType mt = Instantiate(ResourcesMgr.Get_Prefab("MedalPrefabs/MedalType"), scrollView.content).AddComponent<MedalType>();
                            if (mt != null)
                            {
                                if (CommonUtil.hasKey(medalType, "groupName"))
                                {
                                    // A group name adds a 95-unit header.
                                    contentHeight += 95;
                                    height += 95;
                                    mt.medalTypeName.text = medalType["groupName"].ToString();
                                }

                                if (CommonUtil.hasKey(medalType, "medals"))
                                {
                                    JsonData medals = medalType["medals"];
                                    if (medals != null)
                                    {
                                        int count = medals.Count;
                                        for (int j = 0; j < count; j++)
                                        {
                                            string curMedalId = "";

                                            Medal m = Instantiate(ResourcesMgr.Get_Prefab("MedalPrefabs/Medal"), mt.medalList.content).AddComponent<Medal>();
                                            if (m != null)
                                            {
                                                // Rows start at j = 0, 3, 6…, and each row adds 350,
                                                // so 5 medals make 2 rows and 700. The divider line
                                                // shows at every row start except the first.
                                                if (j % 3 == 0)
                                                {
                                                    contentHeight += 350;
                                                    height += 350;
                                                    if (j > 0)
                                                    {
                                                        m.line.gameObject.SetActive(true);
                                                    }
                                                }

                                                // The sprite, the badge and the click handler all
                                                // depend on groupType, so a cell without it gets no
                                                // click handler. A cell without medalId opens the
                                                // detail view with an empty id.
                                                if (CommonUtil.hasKey(medals[j], "groupType"))
                                                {
                                                    string curGroupType = medals[j]["groupType"].ToString();
                                                    m.medal.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", curGroupType);

                                                    if (CommonUtil.hasKey(medals[j], "medalId"))
                                                    {
                                                        string curMedalId1 = medals[j]["medalId"].ToString();

                                                        if (int.Parse(curMedalId1) >= 160)
                                                        {
                                                            // Uses the same sprite naming as the detail screen:
                                                            // ids from 160 upward give 143 + (160 - id), so 170
                                                            // gives 133.
                                                            m.badge.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", (143 + (160 - int.Parse(curMedalId1))).ToString());
                                                        }
                                                        else
                                                        {
                                                            m.badge.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", curMedalId1);
                                                        }

                                                        curMedalId = curMedalId1;
                                                    }

                                                    //跳转到徽章详情
                                                    toBadgeDetail(m, curGroupType, curMedalId);
                                                }

                                                if (CommonUtil.hasKey(medals[j], "name"))
                                                {
                                                    string name = medals[j]["name"].ToString();
                                                    m.text.text = name;
                                                }

                                                // Only the presence of isNew matters; its value is
                                                // not read.
                                                if (CommonUtil.hasKey(medals[j], "isNew"))
                                                {
                                                    m.newImg.gameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    m.newImg.gameObject.SetActive(false);
                                                }

                                                // Cells without receiveDate grey the frame and the
                                                // badge, which is child 1 under the frame in Medal's
                                                // layout.
                                                if (!CommonUtil.hasKey(medals[j], "receiveDate"))
                                                {
                                                    m.transform.GetChild(0).GetComponent<ImageGrey>().Grey();
                                                    m.transform.GetChild(0).GetChild(1).GetComponent<ImageGrey>().Grey();
                                                }
                                                else
                                                {
                                                    m.transform.GetChild(0).GetComponent<ImageGrey>().Bright();
                                                    m.transform.GetChild(0).GetChild(1).GetComponent<ImageGrey>().Bright();
                                                }

                                            }

                                            m.transform.localScale = Vector3.one;
                                            medalList.Add(m);
                                        }
                                    }
                                }
                            }
                            mt.transform.localScale = Vector3.one;
                            // Example: a named group with 5 medals has height 95 + 700 = 795,
                            // which gives a 1000 × 705 grid viewport and content, and a 1020 × 825
                            // section.
                            mt.medalList.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, height - 90);
                            mt.medalList.content.sizeDelta = new Vector2(0, height - 90);
                            mt.GetComponent<RectTransform>().sizeDelta = new Vector2(1020, height + 30);
                            medalTypeList.Add(mt);
                        }
                    }
                    // The outer content adds 55 per group on top of the summed heights; two groups
                    // of 795 give 1590 + 110 = 1700.
                    scrollView.content.sizeDelta = new Vector2(0, contentHeight + medalsCount * 55);
                }

            }
        });
    }

    /// <summary>
    /// Runs once per cell, and the listener captures that cell's type and medal id. OpenUI comes
    /// first because BadgeDetailUI listens for BADGEDETAIL only while enabled.
    /// </summary>
    void toBadgeDetail(Medal md, string type, string curMedalId)
    {
        md.onClick.AddListener(() =>
        {
            OpenUI("BadgeDetailUI");
            EventCenter.Broadcast(eEventType.BADGEDETAIL, type, curMedalId);
        });
    }

    //刷新界面
    void refreshMedal()
    {
        // Destroys every tracked cell and section and empties both lists, so the next fetch starts
        // from an empty scroll content.
        foreach (Medal m in medalList)
        {
            Destroy(m.gameObject);
        }
        medalList.Clear();

        foreach (MedalType mt in medalTypeList)
        {
            Destroy(mt.gameObject);
        }
        medalTypeList.Clear();
    }

    void destroy()
    {
        refreshMedal();
    }

    void OnDestroy()
    {
        destroy();
    }

    void refreshList()
    {
        // Clears before both requests, so cells from the previous enable are gone before new ones
        // arrive.
        refreshMedal();
        getMedalNum();
        getMedalUser();
    }

    private void OnEnable()
    {
        refreshList();
    }

    private void OnDisable()
    {
        destroy();
    }
}
