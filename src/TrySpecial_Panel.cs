/*
 * Runs a pop-up that grants one more play of a special sudoku mode through a full-screen video, a
 * fixed diamond price, or a jump to the bulk purchase screen. Two events open it. PURCHASE_SPECIAL
 * comes from an answer button and sets Where to 0. PURCHASE_SPECIAL2 comes from the results panel
 * and sets Where to 1. Each handler stores its source, looks up the matching Special_Button for
 * the discount label and refreshes the balance. After a video or a successful trySudokuGame call,
 * the stored source resumes play: GoToPlay on the answer button or onNext on the results panel.
 */
using UIFrameWork;
using Soduko.Tool;
using Soduko.Service;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Xml.Serialization;

public class TrySpecial_Panel : BaseUI
{
    public Button BG;

    public GameObject One;
    public Button Moive;
    public Button Buy;
    public Text yourNum;
    /// <summary>
    /// Balance parsed from the server reply. The open handlers reset it to 0 until that reply
    /// arrives.
    /// </summary>
    public int zuanshiIndex;
    Button BuyAll;

    public GameObject Two;
    public Button TwoYes;
    public Button TwoNo;

    public GameObject Three;
    public Button ThreeYes;
    public Button ThreeNo;

    Button AllBuy;
    /// <summary>
    /// Special_Button whose answerType matches the current source. It stays null when SB_List has
    /// no match.
    /// </summary>
    Special_Button SB;

    Text Zhe;

    private int Where;//这是钻石选量界面需要用到

    /// <summary>
    /// Sources stored by the open handlers. Where decides which one is resumed.
    /// </summary>
    private Answer_Button nowAB;
    private GameResults_Panel nowGS;

    void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        BG = UnityHelper.Find(transform, "BG").GetComponent<Button>();
        BG.onClick.AddListener(delegate () {
            CloseUI();
        });

        // Bulk purchase: closes, opens SpecialBuyUI and broadcasts SPECIAL_NOCLICK with the
        // current SB.
        AllBuy = UnityHelper.Find(transform, "BuyKuang/1/BuyAll").GetComponent<Button>();
        AllBuy.onClick.AddListener(delegate () {
            //跳转！
            CloseUI();
            UIManager.instance.ShowUI("SpecialBuyUI");
            //用来停层让别的钻石体验不能进
            EventCenter.Broadcast<Special_Button>(eEventType.SPECIAL_NOCLICK,SB);
        });

        One = UnityHelper.Find(transform, "BuyKuang/1").gameObject;
        Moive = UnityHelper.Find(transform, "BuyKuang/1/Moive").GetComponent<Button>();
        Moive.onClick.AddListener(delegate () {
            // The callback does not look at succ. Once it runs, the pop-up closes and play resumes
            // from the source chosen by Where.
            ADManager.Instance.ShowExpressFullScreenVideoAd((succ) => {
                CloseUI();
                if (Where == 0)
                {
                    nowAB.GoToPlay();
                }
                else if (Where == 1)
                {
                    nowGS.onNext();
                }
            });
        });

        Buy = UnityHelper.Find(transform, "BuyKuang/1/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(delegate () {

            // The price is the global CONSUME_TYPE_TRY_SUDOKU, not a per-mode value. With a price
            // of 5, a balance of 3 goes straight to the not-enough branch.
            if (zuanshiIndex >= Global_Data.Instance.CONSUME_TYPE_TRY_SUDOKU)
            {
                //进行购买
                Dictionary<string, object> says = new Dictionary<string, object>();
                says.Add("libraryId", nowAB.libraryId);
                //后台去判断这个是否扣费
                AnswerService.trySudokuGame(this, says, (object obj_zhifu) =>
                {
                    // A failed trySudokuGame reply is routed the same way as too few diamonds: to
                    // ZuanShi_Panel when isNoPay is set, otherwise to NoMoneyUI.
                    if ("success" == CommonUtil.getStatus(obj_zhifu))
                    {
                        CloseUI();
                        if (Where == 0)
                        {
                            nowAB.GoToPlay();
                        }
                        else if (Where == 1)
                        {
                            nowGS.onNext();
                        }
                    }
                    else
                    {
                        //如果没钱，会停留在钻石体验界面（改变过的界面）
                        Boolean b = Global_Data.Instance.isNoPay;
                        if (b)
                        {
                            //这个是他想要的节点
                            CloseUI();
                            OpenUI("ZuanShi_Panel");
                            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "ZuanShi_Panel", "TryCourseUI");
                        }
                        else
                        {
                            CloseUI();
                            OpenUI("NoMoneyUI");
                        }
                    }
                });
            }
            else
            {
                Boolean b = Global_Data.Instance.isNoPay;
                if (b)
                {
                    //这个是他想要的节点
                    CloseUI();
                    OpenUI("ZuanShi_Panel");
                    EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "ZuanShi_Panel", "TryCourseUI");
                }
                else
                {
                    CloseUI();
                    OpenUI("NoMoneyUI");
                }
            }
        });
        yourNum = UnityHelper.Find(transform, "BuyKuang/1/yourNum").GetComponent<Text>();

        // Label for the discount figure computed from the matched Special_Button.
        Zhe = UnityHelper.Find(transform, "BuyKuang/Zhe/Text").GetComponent<Text>();

        //播放本节广告
        EventCenter.AddListener<Answer_Button>(eEventType.PURCHASE_SPECIAL, onPurchasSpecial);
        //播放下节广告（结算界面）
        EventCenter.AddListener<GameResults_Panel>(eEventType.PURCHASE_SPECIAL2, onPurchasSpecial2);
    }
    private void onPurchasSpecial(Answer_Button AB)
    {       
        // Looks up the Special_Button for this answer type. The discount label is refreshed only
        // when a match exists, so it otherwise keeps its previous text.
        SB = Global_Data.Instance.SB_List.Find(a => a.answerType == AB.answerType);
        if (SB != null)
        {
            // The discount is numdiamond divided by exnumdiamond, times 10, shown with one
            // decimal. For example, 8 and 10 give 8.0 followed by the 折 suffix.
            Zhe.text = (float.Parse(SB.numdiamond) / float.Parse(SB.exnumdiamond) * 10).ToString("0.0") + "折";
        }      
        // The Buy button's first child holds its caption, which shows the fixed price followed by
        // the diamond-trial text.
        Buy.transform.GetChild(0).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_TRY_SUDOKU + "钻石体验";
        nowAB = AB;
        Where = 0;

        zuanshiIndex = 0;
        yourNum.text = "你当前拥有钻石：-";

        UserService.findUserMoneyByUserId(this, null, (object moneyObj) =>
        {
            if ("success" == CommonUtil.getStatus(moneyObj))
            {
                JsonData jd = (JsonData)moneyObj;
                if (jd != null && jd["money"]["userMoney"] != null)
                {
                    yourNum.text = "你当前拥有钻石：" + jd["money"]["userMoney"];
                    zuanshiIndex = int.Parse(jd["money"]["userMoney"] + "");
                }
            }
            else
            {
                Debuger.Log("获取宝石数失败");
            }
        });
    }
    private void onPurchasSpecial2(GameResults_Panel GS)
    {
        // Same setup as onPurchasSpecial, but the mode comes from the results panel's nowType and
        // Where becomes 1.
        SB = Global_Data.Instance.SB_List.Find(a => a.answerType == GS.nowType);
        if (SB != null)
        {
            Zhe.text = (float.Parse(SB.numdiamond) / float.Parse(SB.exnumdiamond) * 10).ToString("0.0") + "折";
        }      
        nowGS = GS;
        Where = 1;
        Buy.transform.GetChild(0).GetComponent<Text>().text = Global_Data.Instance.CONSUME_TYPE_TRY_SUDOKU + "钻石体验";
        zuanshiIndex = 0;
        yourNum.text = "你当前拥有钻石：-";
        UserService.findUserMoneyByUserId(this, null, (object moneyObj) =>
        {
            if ("success" == CommonUtil.getStatus(moneyObj))
            {
                JsonData jd = (JsonData)moneyObj;
                if (jd != null && jd["money"]["userMoney"] != null)
                {
                    yourNum.text = "你当前拥有钻石：" + jd["money"]["userMoney"];
                    // Same parsing as in onPurchasSpecial. A failed request leaves the balance at
                    // 0.
                    zuanshiIndex = int.Parse(jd["money"]["userMoney"] + "");
                }
            }
            else
            {
                Debuger.Log("获取宝石数失败");
            }
        });
    }

    /// <summary>
    /// Lets the Android back key close the pop-up.
    /// </summary>
    private void Update()
    {
        //安卓返回按键绑定
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }

    void OnEnable()
    {
    }
}
