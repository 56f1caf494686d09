/*
 * Drives one special sudoku store item. Awake binds the item widgets, the two rows of four digit
 * images and the Buy and Look buttons. Look opens SpecialBuyUI and broadcasts this item. Buy goes
 * through onBuyButtonClick, which shows a tip, forwards blue-sky types on BLUE_SKY_BUTTON, or maps
 * answerType to a numeric type and asks the server to unlock it. A successful unlock sets unLock
 * and greys the button; an insufficient-balance reply opens the diamond or no-money panel, chosen
 * by Global_Data.Instance.isNoPay.
 */
using LitJson;
using Soduko.Enum;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class SpecialGoods : MonoBehaviour
{
    public Image hot;
    public Image logoname;
    public Text Name;
    public string EgName;
    public Button Buy;
    public Button Look;
    public int num;
    public int exnum;
    public GameObject NumObj;
    public GameObject exNumObj;
    /// <summary>
    /// Four digit images per price row, filled in Awake from the children of NumObj and of the
    /// first child of exNumObj.
    /// </summary>
    public Image[] buyNum = new Image[4];
    public Image[] exbuyNum = new Image[4];
    public int unLockWay;
    public int unLockWayShow;
    public bool unLock;
    public string info;
    public string people;
    public string numdiamond;
    public string exnumdiamond;
    public AnswerType answerType;
    public Button SelfButton;
    public bool vipFunPlay;
    void Awake()
    {
        NumObj = UnityHelper.Find(transform, "zuan").GetChild(1).gameObject;
        exNumObj = UnityHelper.Find(transform, "zuan").GetChild(2).gameObject;
        for (int i = 0; i < 4; i++)
        {
            buyNum[i] = NumObj.transform.GetChild(i).GetComponent<Image>();
            exbuyNum[i] = exNumObj.transform.GetChild(0).GetChild(i).GetComponent<Image>();
        }

        hot = UnityHelper.Find(transform, "hot").GetComponent<Image>();
        logoname = UnityHelper.Find(transform, "book").GetComponent<Image>();
        Name = UnityHelper.Find(transform, "Name").GetComponent<Text>();
        Buy = UnityHelper.Find(transform, "Buy").GetComponent<Button>();
        Buy.onClick.AddListener(onBuyButtonClick);

        Look = UnityHelper.Find(transform, "Look").GetComponent<Button>();
        Look.onClick.AddListener(() =>
        {
            // Owned items, VIP-unlocked items and the two blue-sky types do not open the purchase
            // popup.
            if (unLock || vipFunPlay || answerType == AnswerType.BlUESKY_SIX || answerType == AnswerType.BlUESKY_NINE) return;
            UIManager.instance.ShowUI("SpecialBuyUI");
            EventCenter.Broadcast(eEventType.SPECIAL_NOCLICK2, this);
        });
    }

    void onBuyButtonClick()
    {
        TalkingdataManager.Instance.Event("SpecialGoods_buy_touch_" + answerType);
        if (unLock)
        {
            UIManager.instance.ShowTips("此数独已拥有", 0, 0, 0, true);
            return ;
        }
        else if (vipFunPlay && answerType != AnswerType.BlUESKY_SIX && answerType != AnswerType.BlUESKY_NINE)
        {
            UIManager.instance.ShowTips("vip会员享受免广告体验特色数独，无需购买", 0, 0, 0, true);
            return;
        }
        else if(answerType == AnswerType.BlUESKY_SIX || answerType == AnswerType.BlUESKY_NINE)
        {
            EventCenter.Broadcast(eEventType.BLUE_SKY_BUTTON, answerType);
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        if(answerType == AnswerType.BlUESKY_SIX)
        {
            data.Add("type", 11);
        }
        else if (answerType == AnswerType.BlUESKY_NINE)
        {
            data.Add("type", 12);
        }
        else if (answerType == AnswerType.SPECIAL_KILLER)
        {
            data.Add("type", 13);
        }
        else if (answerType == AnswerType.SPECIAL_GREATERTHAN)
        {
            data.Add("type", 14);
        }
        else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
        {
            data.Add("type", 38);
        }
        else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
        {
            data.Add("type", 39);
        }
        else if((int)answerType >= 16)
        {
            data.Add("type", (int)answerType - 1);
        }
        else
        {
            data.Add("type", (int)answerType + 1);
            Debuger.Log("type:" + ((int)answerType + 1));
        }
        AnswerService.getGameTypeUnlock(this, data, (obj) =>
        {
            Debuger.Log(((JsonData)obj).ToJson());
            if ("success" == CommonUtil.getStatus(obj))
            {
                TalkingdataManager.Instance.Event("SpecialGoods_buy_success_" + answerType);
                unLock = true;
                Debuger.Log("购买成功");
                UIManager.instance.ShowTips("购买成功", 0, 0, 0, true);
                // The button is tinted half grey at half alpha and its first child's label is
                // replaced with the owned text; the button stays clickable, but the unLock check
                // then stops further requests.
                Buy.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                Buy.transform.GetChild(0).GetComponent<Text>().text = "已拥有";
            }
            else
            {
                // The reply is read as JsonData with a "status" key; this status means the balance
                // is too low for the unlock.
                if (((JsonData)obj)["status"].ToString().Equals("withdrawamountmorethanwalletamount"))
                {
                    if (Global_Data.Instance.isNoPay)
                    {
                        UIManager.instance.ShowUI("ZuanShi_Panel");
                        EventCenter.Broadcast(eEventType.ON_UPDATE, "ZuanShi_Panel", "SuperStorePanel");
                    }
                    else
                    {
                        UIManager.instance.ShowUI("NoMoneyUI");
                        EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败", 0, 0, 0, true);
                    Debuger.Log("获取失败");
                }
            }
        });
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
