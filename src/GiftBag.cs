/*
 * Drives one gift-pack card in the store. Awake binds the card's child widgets by path and wires
 * the buy button, which checks the local flags and then asks the server to buy the pack identified
 * by shopPackId. A successful reply sets unLock, swaps the button sprite and shows the owned
 * marker; an insufficient-balance reply opens the diamond panel or the no-money panel, chosen by
 * Global_Data.Instance.isNoPay. Update counts down to dt while the timer's parent is visible and
 * sets isOver when it runs out, after which the buy handler refuses.
 */
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class GiftBag : MonoBehaviour
{
    public Image bgImage;
    public Image libaoLogo;//礼包logo
    public Image libaoName;//礼包名称
    public Text Info;//礼包信息
    public Text jiage;//现在价格
    public Text exjiage;//原价
    public Image zhekou;//是否打折
    public GameObject allhave;//全部拥有提示
    public Button Buy;
    /// <summary>
    /// shopPackId is sent as the "shopPackId" request field and appended to analytics event names,
    /// so it has to be set before the button is pressed.
    /// </summary>
    public int shopPackId = 1;
    public bool unLock;
    public bool isOver;
    public bool isVIP;
    /// <summary>
    /// With isVIP set, a path of 1 blocks the purchase with the member tip; any other path lets a
    /// VIP buy.
    /// </summary>
    public int path = 1;
    public Text TimeTime;
    /// <summary>
    /// Defaults to the time the component is created, so unless a deadline is assigned the
    /// countdown reaches zero on the first visible Update and marks the pack as over.
    /// </summary>
    public DateTime dt = DateTime.Now;
    void Awake()
    {
        bgImage = transform.GetComponent<Image>();
        libaoLogo = UnityHelper.Find(transform, "libaoLogo").GetComponent<Image>();
        libaoName = UnityHelper.Find(transform, "libaoName").GetComponent<Image>();
        Info = UnityHelper.Find(transform, "info").GetComponent<Text>();
        jiage = UnityHelper.Find(transform, "xianmai/Num").GetComponent<Text>();
        exjiage = UnityHelper.Find(transform, "xianmai/exNum").GetComponent<Text>();
        zhekou = UnityHelper.Find(transform, "zhekou").GetComponent<Image>();
        allhave = UnityHelper.Find(transform, "allhave").gameObject;

        Buy = UnityHelper.Find(transform, "Buy").GetComponent<Button>();
        TimeTime = UnityHelper.Find(transform, "LastTime").GetComponent<Text>();
        Buy.onClick.AddListener(() =>
        {
            TalkingdataManager.Instance.Event("GiftBag_buy_touch_" + shopPackId);
            //已买过的不能买
            if (unLock)
            {
                UIManager.instance.ShowTips("礼包内容已拥有，无需购买", 0, 0, 0, true);
                return;
            }
            if (isVIP && path == 1)
            {
                UIManager.instance.ShowTips("会员畅玩特色数独", 0, 0, 0, true);
                return;
            }
            if (isOver)
            {
                UIManager.instance.ShowTips("活动截止，无法购买", 0, 0, 0, true);
                return;
            }
            Debuger.Log(shopPackId);
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("shopPackId", shopPackId);
            AchieveService.buyShopPackUser(this, data, (obj) =>
             {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("GiftBag_buy_success_" + shopPackId);
                    Debuger.Log(((JsonData)obj).ToJson());
                    Debuger.Log("购买成功");
                    UIManager.instance.ShowTips("购买成功", 0, 0, 0, true);
                    unLock = true;
                    Buy.image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "button_mall_buy2");
                    allhave.SetActive(true);
                    if (shopPackId == 4)
                    {
                        EventCenter.Broadcast(eEventType.STORE_COURSE_SPICEAL_SUPER, 2, 2);
                    }
                }
                else
                {
                    // The reply is read as JsonData with a "status" key; this status means the
                    // wallet balance is below the price.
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
        });
    }

    private void Update()
    {
        if(TimeTime.transform.parent.gameObject.activeSelf)
        {
            // Once expired, the label stays at zero and the sprite swap is not repeated every
            // frame.
            if (isOver) return;
            TimeSpan ts = dt - DateTime.Now;
            if (ts.TotalSeconds <= 0)
            {
                TimeTime.text = "剩余时间 00:00:00";
                isOver = true;
                Buy.image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "button_mall_buy2");
                return;
            }
            // Days are folded into the hour field, so hours can exceed 23: 1 day 3 h 5 min 9 s
            // shows 27:05:09.
            TimeTime.text = "剩余时间 " + (ts.Days * 24 + ts.Hours).ToString().PadLeft(2, '0') + ":" + ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0');
        }
    }
}
