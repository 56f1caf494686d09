/*
 * Drives one star-coin shop item with a purchase limit. Awake binds the widgets and the limit
 * label, and the Buy button sends planShopId to the server unless the limit is reached. After a
 * successful purchase the local count and label are updated, and a second request refreshes
 * Global_Data.Instance.myXingBi from the returned balance.
 */
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class StarGoods : MonoBehaviour
{
    public Image hot;
    public Image bookname;
    public Text Name;
    public Button Buy;
    public int num;
    public int exnum;
    public GameObject NumObj;
    public GameObject exNumObj;
    public Image[] buyNum = new Image[4];
    public Image[] exbuyNum = new Image[4];
    public string planShopId;
    public string couponId;
    public int unLockWay;
    public int unLockWayShow;
    public bool unLock;
    /// <summary>
    /// Time is the purchase limit and BuyTime the number bought so far; a Time of 0 or less means
    /// no limit.
    /// </summary>
    public int Time;
    public int BuyTime;
    public Text BuyTips;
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
        bookname = UnityHelper.Find(transform, "book").GetComponent<Image>();
        Name = UnityHelper.Find(transform, "Name").GetComponent<Text>();
        Buy = UnityHelper.Find(transform, "Buy").GetComponent<Button>();
        Buy.onClick.AddListener(onBuyButtonClick);
        // Unlike the other lookups this uses transform.Find, so "xiangou" must be a direct child.
        BuyTips = transform.Find("xiangou").GetChild(0).GetComponent<Text>();
    }

    void onBuyButtonClick()
    {
        // With Time 3 and BuyTime 3, for example, the limit tip is shown and no request is sent.
        if(Time > 0 && BuyTime >= Time)
        {
            UIManager.instance.ShowTips("该商品已到达购买上限", 0, 0, 0, true);
            return;
        }
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("planShopId", planShopId);
        PlanService.buyPlanShop(this, data, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                Debuger.Log("购买成功");
                UIManager.instance.ShowTips("购买成功", 0, 0, 0, true);
                BuyTime++;
                // The label shows bought over limit on a second line, such as 2/3 after the second
                // of three purchases.
                BuyTips.text = "限购\n" + BuyTime + "/" + Time;
                PlanService.getPlanBalance(this, null, (obj2) =>
                {
                    if ("success" == CommonUtil.getStatus(obj2))
                    {
                        JsonData jd = (JsonData)obj2;
                        Debuger.Log(jd.ToJson());
                        // The balance comes from balance.lastValue as a string, and int.Parse
                        // throws if it is not a whole number.
                        string value = jd["balance"]["lastValue"].ToString();
                        Global_Data.Instance.myXingBi = int.Parse(value);
                    }
                });
            }
            else
            {
                // Only this status gets the not-enough-star-coins tip; any other failure shows the
                // generic failure tip.
                if (((JsonData)obj)["status"].ToString().Equals("withdrawamountmorethanwalletamount"))
                {
                    UIManager.instance.ShowTips("星币不足", 0, 0, 0, true);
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
