/*
 * Runs the theme (skin) shop. On the first enable it builds one toggle per theme from the server's
 * theme list, plus a default toggle. On later enables it updates the price, ownership and
 * selection of the existing toggles. Choosing a toggle sets nowTS through ToggleChange, and the
 * use button reports that theme to the server, stores it in Global_Data and marks it as in use
 * through usingTS. A toggle's buy button calls onBuyButton, which records BuySkin and fetches the
 * diamond count into zuanshiIndex; the dialog's buy button then either buys and applies the theme
 * or sends the user to a top-up screen.
 */
using UnityEngine;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine.UI;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using Soduko;
/// <summary>
/// 皮肤商店UI
/// </summary>
public class Skin_Panel : BaseUI
{
    /// <summary>
    /// 已拥有的主题
    /// </summary>
    private List<int> haveSkin = new List<int>();

    /// <summary>
    /// Taken from the scroll view's content, which is also the parent of every generated toggle, so
    /// selecting one theme turns the others off.
    /// </summary>
    private ToggleGroup TGroup;
    private ScrollRect skinView;
    private Button useBtn;    //使用按钮
    /// <summary>
    /// Activated and moved to the last child of the content after each generated toggle, so it
    /// always follows the theme cells.
    /// </summary>
    private GameObject QiDai;
    public Button BG;   //关闭按钮
    public Text zuanshiNum;
    /// <summary>
    /// Diamond count parsed in onBuyButton. It starts at 0 and keeps the last value fetched, and
    /// the dialog's buy button compares it with the price.
    /// </summary>
    private int zuanshiIndex;
    /// <summary>
    /// Theme chosen for purchase by onBuyButton; the dialog's buy handler reads its price text and
    /// themeId.
    /// </summary>
    private Skin_Toggle BuySkin;
    public Button Moive; //看影片按钮
    public Button Buy;       //购买按钮

    private Text buyTips;
    //主题列表
    private List<Skin_Toggle> Skin_Toggle_List = new List<Skin_Toggle>();

    /// <summary>
    /// Default theme toggle. Its themeId is never assigned, so it keeps the field default of 0, and
    /// it is not added to Skin_Toggle_List.
    /// </summary>
    private Skin_Toggle dst;   //默认主题
    //选中主题
    private Skin_Toggle nowTS = null;
    //使用中主题
    private Skin_Toggle usingTS = null;

    #region 方法

    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        //注册一个针对返回按钮的点击事件
        RigisterBtnOnClick("Titel/return_Button", (a) =>
        {
            // Closes the panel, then broadcasts ON_UPDATE with the main panel's name so that
            // listeners on that event can refresh.
            CloseUI();
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Main_Panel", "CardUI");
        });
        skinView = UnityHelper.Find(this.transform, "SkinView").GetComponent<ScrollRect>();
        QiDai = UnityHelper.Find(this.transform, "QiDai").gameObject;
        TGroup = skinView.content.GetComponent<ToggleGroup>();
        //使用按钮
        useBtn = UnityHelper.Find(this.transform, "UseBtn").GetComponent<Button>();
        useBtn.onClick.AddListener(() =>
        {
            // An active price label is the "not owned" marker: OnEnable shows nowNum only for
            // themes missing from haveSkin, and a successful purchase hides it.
            if (nowTS.nowNum.gameObject.activeSelf)
            {
                UIManager.instance.ShowTips("无法使用未购买主题");
            }
            else
            {
                #region
                Debuger.Log("用户主题：" + nowTS.themeId);
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("themeId", nowTS.themeId);
                dic.Add("isUsing", 1);
                // The reply is ignored, so the local state below changes whatever the server
                // answers.
                AchieveService.updateUserTheme(this, dic, (obj2) =>
                {
                });
                #endregion
                UIManager.instance.ShowTips("已使用" + nowTS.name.text);
                // Stores the theme id as the current skin and raises the change flag in
                // Global_Data.
                Global_Data.Instance.SkinType = nowTS.themeId;
                Global_Data.Instance.SkinTypeChange = true;
                // Moves the "yes" in-use marker from the previous theme to this one, so only the
                // newest applied theme shows it.
                if (usingTS != null)
                {
                    usingTS.yes.SetActive(false);
                }
                usingTS = nowTS;
                usingTS.yes.SetActive(true);

                CloseUI();
            }
        });
        #region 看影片
        // BG is the first child of the "BG" object. That object, reached as BG.transform.parent,
        // is the purchase dialog that is shown and hidden throughout.
        BG = UnityHelper.Find(this.transform, "BG").GetChild(0).GetComponent<Button>();
        BG.onClick.AddListener(() =>
        {
            BG.transform.parent.gameObject.gameObject.SetActive(false);
        });
        buyTips = UnityHelper.Find(this.transform, "BG/BuyKuang/Tips").GetComponent<Text>();
        //所拥有钻石的数量
        zuanshiNum = UnityHelper.Find(this.transform, "BG/BuyKuang/zuanshiNum").GetComponent<Text>();
        //观看视频的按钮
        Moive = UnityHelper.Find(this.transform, "BG/BuyKuang/Moive").GetComponent<Button>();
        // The video button only hides the dialog; no other action is attached here.
        Moive.onClick.AddListener(() =>
        {
            BG.transform.parent.gameObject.gameObject.SetActive(false);
        });
        //购买按钮
        Buy = UnityHelper.Find(this.transform, "BG/BuyKuang/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(() =>
        {
            // The price is the nowNum text that OnEnable wrote from unlockWay. For example, with
            // 500 diamonds and a price of 300 the purchase request is sent; with 200 the else
            // branch runs.
            if (zuanshiIndex >= int.Parse(BuySkin.nowNum.text))
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("themeId", BuySkin.themeId);

                // On success the bought theme is also reported as in use, so buying applies it at
                // once.
                AchieveService.addUserTheme(this, dic, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Dictionary<string, object> diction = new Dictionary<string, object>();
                        diction.Add("themeId", BuySkin.themeId);
                        diction.Add("isUsing", 1);
                        AchieveService.updateUserTheme(this, diction, (obj2) =>
                        {
                        });
                        Global_Data.Instance.SkinType = BuySkin.themeId;
                        Global_Data.Instance.SkinTypeChange = true;
                        // Hides the price, discount badge and buy button and restores the white
                        // background, the same look OnEnable gives to owned themes.
                        BuySkin.exNum.gameObject.SetActive(false);
                        BuySkin.nowNum.gameObject.SetActive(false);
                        BuySkin.zheNum.transform.parent.gameObject.SetActive(false);
                        BuySkin.BuyBtn.gameObject.SetActive(false);
                        BuySkin.bg.color = Color.white;

                        // Turns off the old selection and selects the bought toggle, so nowTS and
                        // usingTS both point to it.
                        if (nowTS != null)
                        {
                            nowTS.toggle.isOn = false;
                        }
                        BuySkin.toggle.isOn = true;
                        nowTS = BuySkin;

                        if (usingTS != null)
                        {
                            usingTS.yes.SetActive(false);
                        }
                        usingTS = nowTS;
                        usingTS.yes.SetActive(true);
                        // Records ownership locally; the next OnEnable clears haveSkin and reloads
                        // it from the server.
                        haveSkin.Add(BuySkin.themeId);
                        BG.transform.parent.gameObject.gameObject.SetActive(false);

                        UIManager.instance.ShowTips("购买成功并使用");
                    }
                    else
                    {
                        // A refused purchase takes the same fallback as having too few diamonds.
                        BG.transform.parent.gameObject.gameObject.SetActive(false);
                        // isNoPay chooses the target: either the diamond panel opened with an
                        // ON_UPDATE broadcast, or NoMoneyUI with NOMONEY_OR_NOVIP 0.
                        if (Global_Data.Instance.isNoPay)
                        {
                            OpenUI("ZuanShi_Panel");
                            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "ZuanShi_Panel", "Purchase_Panel");
                        }
                        else
                        {
                            UIManager.instance.ShowUI("NoMoneyUI");
                            EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
                        }
                    }
                });
            }
            else
            {
                // Local check failed: the known diamond count is below the price.
                BG.transform.parent.gameObject.gameObject.SetActive(false);
                if (Global_Data.Instance.isNoPay)
                {
                    OpenUI("ZuanShi_Panel");
                    EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "ZuanShi_Panel", "Purchase_Panel");
                }
                else
                {
                    UIManager.instance.ShowUI("NoMoneyUI");
                    EventCenter.Broadcast<int>(eEventType.NOMONEY_OR_NOVIP, 0);
                }
            }
        });
        #endregion
    }

    /// <summary>
    /// An empty Skin_Toggle_List marks the first enable, when the toggles are built; after that the
    /// existing toggles are updated in place. Both paths read userThemeList (owned ids) and
    /// themeList (all themes with their price fields) from getThemeList.
    /// </summary>
    private void OnEnable()
    {
        if (Skin_Toggle_List.Count > 0)
        {
            // When SkinType is 0, dst is selected and marked in use here. It is not in
            // Skin_Toggle_List, so the reply handler below never reaches it.
            if(Global_Data.Instance.SkinType == 0) {
            	if (nowTS != null)
                {
                    nowTS.toggle.isOn = false;
                }
                if (dst != null)
                {
                    dst.toggle.isOn = true;
                    nowTS = dst;
                    if (usingTS != null)
                    {
                        usingTS.yes.SetActive(false);
                    }
                    usingTS = nowTS;
                    usingTS.yes.SetActive(true);
                }
            }
            
            // Cleared before the request, so ownership reflects only this reply.
            haveSkin.Clear();
            AchieveService.getThemeList(this, null, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData result = (JsonData)obj;
                    Debuger.Log(result.ToJson());

                    if (CommonUtil.hasKey(result, "userThemeList"))
                    {
                        int count = result["userThemeList"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            haveSkin.Add(int.Parse(result["userThemeList"][i]["themeId"].ToString()));
                        }
                    }
                    
                    if (CommonUtil.hasKey(result, "themeList"))
                    {
                        int count = result["themeList"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            int index = i;
                            // Matches each server entry to an existing toggle by themeId; entries
                            // with no matching toggle are skipped.
                            Skin_Toggle st = Skin_Toggle_List.Find((a) => { return a.themeId == int.Parse(result["themeList"][index]["themeId"].ToString()); });
                            if (st != null)
                            {
                                st.exNum.text = result["themeList"][index]["unlockWayShow"].ToString();
                                st.nowNum.text = result["themeList"][index]["unlockWay"].ToString();
                                st.name.text = result["themeList"][index]["name"].ToString();

                                if (!haveSkin.Contains(st.themeId))
                                {
                                    st.exNum.gameObject.SetActive(true);
                                    st.nowNum.gameObject.SetActive(true);
                                    st.name.gameObject.SetActive(true);
                                    int a = int.Parse(result["themeList"][index]["unlockWay"].ToString());
                                    int b = int.Parse(result["themeList"][index]["unlockWayShow"].ToString());
                                    // a is the actual price (unlockWay) and b is the shown price
                                    // (unlockWayShow), giving a tenths-based discount. For
                                    // example, 80/100 gives x=8.0, (int)80%10 is 0, and the label
                                    // is "8折". For 75/100, x=7.5, (int)75%10 is 5, and the label
                                    // is "7.5折".
                                    float x = (float)a / (float)b * 10;
                                    if ((int)(x * 10) % 10 == 0)
                                    {
                                        st.zheNum.text = (int)x + "折";
                                    }
                                    else
                                    {
                                        st.zheNum.text = x.ToString("0.0") + "折";
                                    }

                                    st.zheNum.transform.parent.gameObject.SetActive(true);
                                    st.BuyBtn.gameObject.SetActive(true);
                                    // The buy button opens the purchase dialog for this toggle
                                    // through onBuyButton.
                                    st.BuyBtn.onClick.AddListener(() => { onBuyButton(st); });
                                    // A gray background marks an unowned theme; owned themes get
                                    // white.
                                    st.bg.color = Color.gray;
                                }
                                else
                                {
                                    st.exNum.gameObject.SetActive(false);
                                    st.nowNum.gameObject.SetActive(false);
                                    st.zheNum.transform.parent.gameObject.SetActive(false);
                                    st.BuyBtn.gameObject.SetActive(false);
                                    st.bg.color = Color.white;
                                }

                                // Selects the toggle of the current skin and moves the in-use
                                // marker to it; every other toggle is switched off.
                                if (st.themeId == Global_Data.Instance.SkinType)
                                {
                                    if (nowTS != null)
                                    {
                                        nowTS.toggle.isOn = false;
                                    }
                                    st.toggle.isOn = true;

                                    nowTS = st;
                                    if (usingTS != null)
                                    {
                                        usingTS.yes.SetActive(false);
                                    }
                                    usingTS = nowTS;
                                    usingTS.yes.SetActive(true);
                                }
                                else
                                {
                                    st.toggle.isOn = false;
                                }
                            }
                           
                        }
                    }
                    
                }
            });
        }
        else
        {
            //注册toggle
            dst = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/skin_Toggle"), skinView.content).AddComponent<Skin_Toggle>();//生成主题
            // dst joins the same group and gets the same handlers as the generated toggles, but no
            // server text is written to it.
            dst.toggle.group = TGroup;
            dst.toggle.onValueChanged.AddListener((value) => { ToggleChange(dst, value); });
            dst.BuyBtn.onClick.AddListener(() => { onBuyButton(dst); });
            #region 读取数据表
            // Because dst's themeId is 0, this selects dst only when SkinType is 0.
            if (dst.themeId == Global_Data.Instance.SkinType)
            {
                if (nowTS != null)
                {
                    nowTS.toggle.isOn = false;
                }
                dst.toggle.isOn = true;
                nowTS = dst;
                //选中皮肤
                if (usingTS != null)
                {
                    usingTS.yes.SetActive(false);
                }
                usingTS = nowTS;
                usingTS.yes.SetActive(true);
            }
            else
            {
                dst.toggle.isOn = false;
            }
            #endregion
            // Loads the "skin_0" sprite from the "skin_beach" bundle in a coroutine. The Loading
            // overlay stays visible if no sprite comes back.
            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_0", (Sprite sp) =>
            {
                if (sp != null)
                {
                    dst.bg.sprite = sp;
                    dst.Loading.SetActive(false);
                }
            }));
            // First-build request; each themeList entry becomes a new toggle.
            AchieveService.getThemeList(this, null, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData result = (JsonData)obj;
                    Debuger.Log(result.ToJson());
                    if (CommonUtil.hasKey(result, "userThemeList"))
                    {
                        int count = result["userThemeList"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            haveSkin.Add(int.Parse(result["userThemeList"][i]["themeId"].ToString()));
                        }
                    }
                    
                    if (CommonUtil.hasKey(result, "themeList"))
                    {
                        int count = result["themeList"].Count;
                        for (int i = 0; i < count; i++)
                        {
                            int index = i;
                            Skin_Toggle st = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/skin_Toggle"), skinView.content).AddComponent<Skin_Toggle>();//生成主题
                            st.toggle.group = TGroup;
                            st.toggle.onValueChanged.AddListener((value) => { ToggleChange(st, value); });
                            // themeId is set before the SkinType comparison and before being added
                            // to the list, since both rely on it.
                            st.themeId = int.Parse(result["themeList"][index]["themeId"].ToString());
                            
                            #region 数据库
                            // Selects the current skin's toggle and shows its in-use marker.
                            if (st.themeId == Global_Data.Instance.SkinType)
                            {
                                if (nowTS != null)
                                {
                                    nowTS.toggle.isOn = false;
                                }
                                st.toggle.isOn = true;

                                nowTS = st;
                                usingTS = st;
                                usingTS.yes.SetActive(true);
                            }
                            else
                            {
                                st.toggle.isOn = false;
                            }
                            #endregion
                            st.exNum.text = result["themeList"][index]["unlockWayShow"].ToString();
                            st.nowNum.text = result["themeList"][index]["unlockWay"].ToString();
                            st.name.text = result["themeList"][index]["name"].ToString();

                            // Only unowned themes get the price, discount badge, buy button and
                            // gray background; owned ones keep the prefab's default state.
                            if (!haveSkin.Contains(st.themeId))
                            {
                                st.exNum.gameObject.SetActive(true);
                                st.nowNum.gameObject.SetActive(true);
                                st.name.gameObject.SetActive(true);
                                int a = int.Parse(result["themeList"][index]["unlockWay"].ToString());
                                int b = int.Parse(result["themeList"][index]["unlockWayShow"].ToString());
                                float x = (float)a / (float)b * 10;
                                if ((int)(x * 10) % 10 == 0)
                                {
                                    st.zheNum.text = (int)x + "折";
                                }
                                else
                                {
                                    st.zheNum.text = x.ToString("0.0") + "折";
                                }

                                st.zheNum.transform.parent.gameObject.SetActive(true);
                                st.BuyBtn.gameObject.SetActive(true);
                                st.BuyBtn.onClick.AddListener(() => { onBuyButton(st); });
                                st.bg.color = Color.gray;
                            }
                            // The sprite name is "skin_" plus the themeId, loaded from the same
                            // bundle as the default.
                            StartCoroutine(BundleManager.Instance.Get_UI_Sprite_Bandle("skin_beach", ("skin_" + st.themeId), (Sprite sp) =>
                            {
                                if (sp != null)
                                {
                                    st.bg.sprite = sp;
                                    st.Loading.SetActive(false);
                                }
                            }));
                            Skin_Toggle_List.Add(st);
                            QiDai.gameObject.SetActive(true);
                            QiDai.transform.SetAsLastSibling();
                        }
                        // Rows are two items wide and rounded up, with 2 extra items counted
                        // besides the themes. For example, count=5 gives (7)/2=3 plus 7%2=1, so 4
                        // rows and a height of 50+920*4=3730.
                        skinView.content.sizeDelta = new Vector2(0, 50 + 920 * ((2 + count) / 2 + ((2 + count) % 2)));
                    }
                }
            });
        }
    }

    /// <summary>
    /// Prepares the purchase dialog for ST: it sets BuySkin, fills the tip with price and name,
    /// shows the dialog, writes CONSUME_ONE_KEY into BuyKuang's third child, and then fetches the
    /// diamond count.
    /// </summary>
    private void onBuyButton(Skin_Toggle ST)
    {
        BuySkin = ST;
        buyTips.text = "需要花费" + BuySkin.nowNum.text + "钻石购买" + BuySkin.name.text;
        BG.transform.parent.gameObject.gameObject.SetActive(true);
        UnityHelper.Find(this.transform, "BG/BuyKuang").GetChild(2).GetComponent<Text>().text = Global_Data.Instance.CONSUME_ONE_KEY.ToString();//每次消费数量

        // Shows zero until the money request answers. zuanshiIndex keeps its previous value
        // meanwhile, and a failed request only logs.
        zuanshiNum.text = "你当前拥有钻石：0";
        Soduko.Service.UserService.findUserMoneyByUserId(this, null, (moneyObj) =>
        {
            if (CommonUtil.getStatus(moneyObj) == "success")
            {
                JsonData jd = (JsonData)moneyObj;
                if (jd != null && jd["money"]["userMoney"] != null)
                {
                    zuanshiNum.text = "你当前拥有钻石：" + jd["money"]["userMoney"];//钻石数量
                    // This value is what the dialog's buy button compares with the theme price.
                    zuanshiIndex = int.Parse(jd["money"]["userMoney"].ToString());
                }
            }
            else
            {
                Debuger.Log("获取宝石数失败");
            }
        });

    }
    //选项改变
    private void ToggleChange(Skin_Toggle ST, bool value)
    {
        // Only the toggle turning on updates nowTS; the off event of the old selection is ignored.
        if (value)
        {
            nowTS = ST;
        }
    }
    #endregion


    #region
    private void Start()
    {

    }

    private void Update()
    {
        // On Android the back key (Escape) closes the panel, without the ON_UPDATE broadcast that
        // the return button sends.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }
    #endregion
}
