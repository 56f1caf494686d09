using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星币商城: the training camp's store, opened by its inputcode buttons. Each opening lists the
/// goods sold for star coins, one StarGoods card each, which buys it. Return (or the Android back
/// key) goes back to the camp.
/// </summary>
public class StarStore_Panel : BaseUI
{
    private ScrollRect GoodsView;
    private List<StarGoods> sg_List = new List<StarGoods>();
    private Text titleName;

    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        //“返回”按钮
        RigisterBtnOnClick("RetBtn", go =>
        {
            CloseUI();
        });
        titleName = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        titleName.text = "星币商城";
        GoodsView = UnityHelper.Find(transform, "GoodsView").GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        // Old cards are destroyed before refetching, so the counts bought are the server's.
        for (int i = 0; i < sg_List.Count; i++)
        {
            GameObject.Destroy(sg_List[i].gameObject);
        }
        sg_List.Clear();
        GoodsView.verticalNormalizedPosition = 1.0f;
        PlanService.getPlanShop(this, null, obj =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData objC = (JsonData)obj;
                for (int i = objC["planShops"].Count, count = 0; count < i; count++)
                {
                    JsonData good = objC["planShops"][count];
                    StarGoods sg = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/StarGoods"), GoodsView.content).AddComponent<StarGoods>();
                    sg.Name.text = good["name"].ToString();
                    sg.Buy.transform.GetChild(0).GetComponent<Text>().text = "兑换";
                    sg.planShopId = good["planShopId"].ToString();
                    sg.couponId = good["couponId"].ToString();
                    sg.unLockWay = int.Parse(good["unLockWay"].ToString());
                    sg.unLockWayShow = int.Parse(good["unLockWayShow"].ToString());
                    sg.Time = int.Parse(good["time"].ToString());
                    sg.BuyTime = int.Parse(good["buyTime"].ToString());
                    // The limit reads, for example, "限购\n1/2"; a good without a limit hides it.
                    if (sg.Time > 0)
                        sg.BuyTips.text = "限购\n" + sg.BuyTime + "/" + sg.Time;
                    else
                        sg.BuyTips.transform.parent.gameObject.SetActive(false);
                    ShowPrice(sg.buyNum, sg.unLockWay);
                    // The crossed-out original price appears only when it differs from the price.
                    if (sg.unLockWay == sg.unLockWayShow)
                        sg.exNumObj.SetActive(false);
                    else
                        ShowPrice(sg.exbuyNum, sg.unLockWayShow);
                    if (CommonUtil.hasKey(good, "recommend") && good["recommend"].ToString() == "1")
                    {
                        sg.hot.gameObject.SetActive(true);
                    }
                    sg_List.Add(sg);
                }
                // Three cards per row, as the other stores lay out theirs.
                GoodsView.content.sizeDelta = new Vector2(0, 40 + (455) * (sg_List.Count / 3 + (sg_List.Count % 3 > 0 ? 1 : 0)));
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
            }
        });
    }

    /// <summary>
    /// Draws a price right-aligned in four digit slots, as the other stores' cards do; prices stay
    /// below 10000.
    /// </summary>
    private void ShowPrice(Image[] slots, int price)
    {
        for (int numcount = 0; price > 0; numcount++)
        {
            slots[3 - numcount].gameObject.SetActive(true);
            slots[3 - numcount].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "jiage" + price % 10);
            price /= 10;
        }
    }

    void Update()
    {
        // The Android back key repeats RetBtn.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }
}
