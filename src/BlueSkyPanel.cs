/*
 * Builds the menu for the two blue sky challenge entries and their diamond purchase overlay. Each
 * time the panel is enabled, GetDate asks the server about game types 11 and 12 and fills the two
 * Special_Button entries created in Awake with names, completion, price and lock state. While
 * enabled, the panel listens for BLUE_SKY_BUTTON events. ButtonClick opens the selection panel for
 * an unlocked entry. For a locked entry it opens the BG overlay and fetches the user's diamond
 * balance. The Buy handler then compares the stored balance with the stored price to unlock, open
 * the diamond panel or show NoMoneyUI.
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 蓝天挑战选择界面
/// </summary>
public class BlueSkyPanel : BaseUI
{
    #region -field-

    private ScrollRect Scroll_View;

    /// <summary>
    /// 挑战关卡信息
    /// </summary>
    private Special_Button[] BlueSkyBtn = new Special_Button[2];

    /// <summary>
    /// 购买界面
    /// </summary>
    private GameObject BG;

    /// <summary>
    /// 黑色背景按钮
    /// </summary>
    private Button BGBlack;

    /// <summary>
    /// 界面标题
    /// </summary>
    private Text BuyTitle;

    /// <summary>
    /// 界面介绍
    /// </summary>
    private Text BuyInfo;

    /// <summary>
    /// 分享按钮
    /// </summary>
    private Button Share;

    /// <summary>
    /// 购买按钮
    /// </summary>
    private Button Buy;

    /// <summary>
    /// 你的钻石
    /// </summary>
    private Text your_zhuanshi;

    /// <summary>
    /// 购买钻石
    /// </summary>
    private Text buy_zhuanshi;
    /// <summary>
    /// Secondary price text, shown only when the server's unLockWayShow value differs from
    /// unLockWay.
    /// </summary>
    private Text buy_zhuanshi_ex;

    /// <summary>
    /// Set by ButtonClick and read later by the Share and Buy handlers, both for the request type
    /// and for the analytics event names.
    /// </summary>
    private AnswerType nowAnserType;
    /// <summary>
    /// Balance parsed from the money reply; ButtonClick resets it to 0, so it stays 0 if the reply
    /// has no userMoney.
    /// </summary>
    private int nowZuanshi;
    private int buyZuanshi;

    private Button BGhelpBtn;
    private Button BGhelpCloseBtn;
    /// <summary>
    /// True while the balance request started in ButtonClick is pending, so a Buy click cannot
    /// compare against the reset balance of 0.
    /// </summary>
    private bool buyLock;


    #endregion

    #region -method-

    private void Awake()
    {
        //界面打开设置
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        //返回
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) =>
        {
            CloseUI();
        });

        Scroll_View = transform.Find("Scroll View").GetComponent<ScrollRect>();

        // ButtonClick maps BlUESKY_SIX to index 0 and BlUESKY_NINE to index 1, matching the order
        // of these two lookups.
        BlueSkyBtn[0] = UnityHelper.Find(Scroll_View.content, "Final/BlueSkySixBtn").gameObject.AddComponent<Special_Button>();
        BlueSkyBtn[1] = UnityHelper.Find(Scroll_View.content, "Final/BlueSkyNineBtn").gameObject.AddComponent<Special_Button>();

        //购买
        BG = UnityHelper.Find(transform, "BG").gameObject;
        BGBlack = UnityHelper.Find(transform, "BG/BlackBtn").GetComponent<Button>();
        // Clicking the dark backdrop only hides the purchase overlay; the panel stays open.
        BGBlack.onClick.AddListener(delegate
        {
            BG.SetActive(false);
        });
        BuyTitle = UnityHelper.Find(transform, "BG/WriteBG/Header/name").GetComponent<Text>();
        BuyInfo = UnityHelper.Find(transform, "BG/WriteBG/Introduce").GetComponent<Text>();

        Share = UnityHelper.Find(transform, "BG/WriteBG/ShareKuang/ShareBtn").GetComponent<Button>();
        Share.onClick.AddListener(delegate
        {
            // Sharing logs an analytics event, hides the overlay, opens ShareUI and broadcasts the
            // current type so the share screen knows which challenge it is for.
            TalkingdataManager.Instance.Event("BlueSky_touch_Share_" + nowAnserType);

            BG.gameObject.SetActive(false);
            OpenUI("ShareUI");
            EventCenter.Broadcast(eEventType.SHAREBLUE, nowAnserType);
        });

        Buy = UnityHelper.Find(transform, "BG/WriteBG/buy_img/buy_btn_txt").GetComponent<Button>();
        Buy.onClick.AddListener(delegate
        {
            if (buyLock)
                return;

            // Example: balance 50 and price 30 sends an unlock request; balance 20 falls through
            // to the isNoPay check below.
            if (nowZuanshi >= buyZuanshi)
            {
                Dictionary<string, System.Object> dic_data = new Dictionary<string, System.Object>();
                // Codes 11 and 12 are the same type ids requested in GetDate; any other
                // nowAnserType sends an empty dictionary.
                if (nowAnserType == AnswerType.BlUESKY_SIX)
                {
                    dic_data.Add("type", 11);
                }
                else if (nowAnserType == AnswerType.BlUESKY_NINE)
                {
                    dic_data.Add("type", 12);
                }
                // On success the overlay closes and the selection panel opens for the bought type;
                // on failure the result is only logged and the overlay stays open.
                AnswerService.getGameTypeUnlock(this, dic_data, delegate (System.Object obj) {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        TalkingdataManager.Instance.Event("BlueSky_Success_Buy_" + nowAnserType);

                        UIManager.instance.ShowTips("解锁成功！", 0, 0, 0, true);
                        BG.SetActive(false);
                        OpenUI("BlueSkySelectPanel");
                        EventCenter.Broadcast(eEventType.ON_SPECIAL_UPDATE, "BlueSkySelectPanel", "BlueSkyPanel", nowAnserType);
                    }
                    else
                    {
                        Debuger.Log("解锁失败");
                    }
                });
                return;
            }
            else if (Global_Data.Instance.isNoPay)
            {
                OpenUI("ZuanShi_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "ZuanShi_Panel", "BlueSkyPanel");
            }
            else
            {
                UIManager.instance.ShowUI("NoMoneyUI", null);
                EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                return;
            }
        });

        your_zhuanshi = UnityHelper.Find(transform, "BG/WriteBG/diamond_img/diamond_txt").GetComponent<Text>();
        buy_zhuanshi = UnityHelper.Find(transform, "BG/WriteBG/ZuanshiImage/ZuanshiText").GetComponent<Text>();
        buy_zhuanshi_ex = UnityHelper.Find(transform, "BG/WriteBG/ZuanshiImage/exZuanshiText").GetComponent<Text>();


        BGhelpBtn = UnityHelper.Find(transform, "Titel/help").GetComponent<Button>();
        // This listener reads BGhelpCloseBtn, which is assigned only below; that works because the
        // delegate runs on click, after Awake has finished.
        BGhelpBtn.onClick.AddListener(delegate
        {
            BGhelpCloseBtn.gameObject.SetActive(true);
        });
        BGhelpCloseBtn = UnityHelper.Find(transform, "BGhelp").GetComponent<Button>();
        BGhelpCloseBtn.onClick.AddListener(delegate
        {
            BGhelpCloseBtn.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// The data is reloaded on every enable, so lock states are refreshed when the panel is shown
    /// again after an unlock. The listener is added here and removed in OnDisable, so only an
    /// active panel handles button events.
    /// </summary>
    private void OnEnable()
    {
        buyLock = false;
        GetDate();
        EventCenter.AddListener<AnswerType>(eEventType.BLUE_SKY_BUTTON, ButtonClick);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<AnswerType>(eEventType.BLUE_SKY_BUTTON, ButtonClick);
    }
    private void ButtonClick(AnswerType answerType)
    {
        nowAnserType = answerType;

        // Any type other than the two blue sky types falls back to index 0.
        int i = 0;
        
        switch (answerType)
        {
            case AnswerType.BlUESKY_SIX: i = 0; break;
            case AnswerType.BlUESKY_NINE: i = 1; break;
        }

        //判断锁定状态
        if (BlueSkyBtn[i].islock)
        {
            // Balance and price are cleared before the new request, so values left from the
            // previously opened entry are not reused.
            nowZuanshi = 0;
            buyZuanshi = 0;
            buyLock = true;

            // The callback clears buyLock whatever the outcome, then sets the balance text and
            // value only when the reply has money.userMoney.
            AnswerService.getGameUserMoneyInfo(this, new Dictionary<string, System.Object>(), delegate (System.Object t)
            {
                buyLock = false;

                if ("success" == CommonUtil.getStatus(t))
                {
                    if (t == null)
                    {
                        return;
                    }

                    JsonData jd = (JsonData)t;

                    if (jd == null)
                    {
                        return;
                    }

                    if (CommonUtil.hasKey(jd["money"], "userMoney"))
                    {
                        your_zhuanshi.text = "您当前拥有钻石: " + jd["money"]["userMoney"].ToString();
                        if (!string.IsNullOrEmpty(jd["money"]["userMoney"].ToString()))
                        {
                            nowZuanshi = int.Parse(jd["money"]["userMoney"].ToString());
                        }
                    }
                }
            });

            // The overlay is filled from the button data at once, while the balance request may
            // still be pending.
            TalkingdataManager.Instance.Event("BlueSky_touch_ShareBuy_" + nowAnserType);

            BG.SetActive(true);
            BuyTitle.text = BlueSkyBtn[i].Names.text;
            BuyInfo.text = BlueSkyBtn[i].info;
            buy_zhuanshi.text = BlueSkyBtn[i].numdiamond;
            // If the price string is empty, buyZuanshi keeps the 0 set above.
            if (!string.IsNullOrEmpty(BlueSkyBtn[i].numdiamond))
            {
                buyZuanshi = int.Parse(BlueSkyBtn[i].numdiamond);
            }

            // Matching prices show only one figure; otherwise the unLockWayShow value is shown as
            // well.
            if (BlueSkyBtn[i].exnumdiamond.Equals(BlueSkyBtn[i].numdiamond))
            {
                buy_zhuanshi_ex.gameObject.SetActive(false);
            }
            else
            {
                buy_zhuanshi_ex.text = BlueSkyBtn[i].exnumdiamond;
                buy_zhuanshi_ex.gameObject.SetActive(true);
            }
            
        }
        else
        {
            OpenUI("BlueSkySelectPanel");
            EventCenter.Broadcast(eEventType.ON_SPECIAL_UPDATE, "BlueSkySelectPanel", "BlueSkyPanel", nowAnserType);
        }
    }

    /// <summary>
    /// 获取蓝天挑战数据
    /// </summary>
    private void GetDate()
    {
        Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();

        data.Add("types", "11,12");
        // The reply's gameType entries fill BlueSkyBtn in reply order, and each entry's answerType
        // comes from its own type field.
        AnswerService.getGameTypeUnlockInfo(this, data, delegate (System.Object result)
        {
            if ("success" == CommonUtil.getStatus(result))
            {
                JsonData js_Result = (JsonData)result;
                Debuger.Log(js_Result.ToJson());
                int count = js_Result["gameType"].Count;

                for (int i = 0; i < count; i++)
                {
                    BlueSkyBtn[i].Names.text = js_Result["gameType"][i]["name"].ToString();
                    BlueSkyBtn[i].EgName.text = js_Result["gameType"][i]["enName"].ToString();
                    if (int.Parse(js_Result["gameType"][i]["type"].ToString()) == 11)
                    {
                        BlueSkyBtn[i].answerType = AnswerType.BlUESKY_SIX;
                    }
                    else if (int.Parse(js_Result["gameType"][i]["type"].ToString()) == 12)
                    {
                        BlueSkyBtn[i].answerType = AnswerType.BlUESKY_NINE;
                    }

                    int userNumber = 0;
                    int sumNumber = 0;
                    userNumber = int.Parse(js_Result["gameType"][i]["userNumber"].ToString());
                    sumNumber = int.Parse(js_Result["gameType"][i]["sumNumber"].ToString());
                    //是否满足服务器提供的解锁条件
                    if (sumNumber != 0)
                    {
                        //满足显示完成度
                        if ((userNumber * 100.0f / sumNumber) >= 100)
                        {
                            BlueSkyBtn[i].CompleteDegree.text = ((userNumber * 100.0f / sumNumber)) + "%";
                        }
                        //不满足区间显示完成度
                        else
                        {
                            BlueSkyBtn[i].CompleteDegree.text = ((userNumber * 100.0f / sumNumber)).ToString("0.00") + "%";
                        }
                    }
                    //显示完成度
                    else
                    {
                        // With sumNumber 0 no division is done, and the text is "0.00%".
                        BlueSkyBtn[i].CompleteDegree.text = ((sumNumber)).ToString("0.00") + "%";
                    }

                    BlueSkyBtn[i].info = js_Result["gameType"][i]["info"].ToString();
                    // The info text is also stored globally, indexed by the enum's integer value,
                    // for use by other screens.
                    Global_Data.Instance.SpecialTips[(int)BlueSkyBtn[i].answerType] = BlueSkyBtn[i].info;
                    BlueSkyBtn[i].people = js_Result["gameType"][i]["consumptionNum"].ToString() + "人已购买";                   //显示购买人数
                    BlueSkyBtn[i].numdiamond = js_Result["gameType"][i]["unLockWay"].ToString();                                  //显示需要钻石数
                    BlueSkyBtn[i].exnumdiamond = js_Result["gameType"][i]["unLockWayShow"].ToString();                                  //显示需要钻石数
                    // The isFunPlay flag for this type is reset on every reload.
                    Global_Data.Instance.isFunPlay[(int)BlueSkyBtn[i].answerType] = false;

                    //已解锁则显示完成度，选择要挑战的题型难度
                    if (js_Result["gameType"][i]["unLock"].ToString().Equals("1"))
                    {
                        BlueSkyBtn[i].Unlock_img.gameObject.SetActive(false);
                        BlueSkyBtn[i].CompleteDegree.gameObject.SetActive(true);
                        BlueSkyBtn[i].vip_img.gameObject.SetActive(false);
                        BlueSkyBtn[i].islock = false;
                    }
                    //未解锁显示解锁，购买可解锁
                    else
                    {
                        BlueSkyBtn[i].CompleteDegree.gameObject.SetActive(false);
                        BlueSkyBtn[i].vipFunPlay = Global_Data.Instance.getUserisVIP();                 //当前是不是vip 玩家vip
                        BlueSkyBtn[i].Unlock_img.gameObject.SetActive(true);
                        BlueSkyBtn[i].vip_img.gameObject.SetActive(false);
                        BlueSkyBtn[i].islock = true;
                    }
                }
            }
        });
    }

    private void Start()
    {

    }

    private void Update()
    {
        // The ShareBlueSky counter is reset to 0 on every frame while this panel is active.
        if (Global_Data.Instance.ShareBlueSky > 0)
        {
            Global_Data.Instance.ShareBlueSky = 0;
        }

        // On Android the back key first closes an open purchase overlay; only a press with the
        // overlay hidden closes the panel.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (BG.activeSelf)
            {
                BG.SetActive(false);
                return;
            }
            CloseUI();
        }
    }

    #endregion
}
