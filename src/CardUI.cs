/*
 * Lists the user's coupon tickets. Each time the panel is enabled, it discards the tickets it
 * built before and asks AchieveService for the user's coupons. It then creates one ticket prefab
 * per entry under the scroll view's content, and an added ShareTicket component receives the
 * entry's icon, name, info and raw JSON. The same reply decides whether the conversion button,
 * which opens the invitation-code panel, is shown. ShareTicketList is shared state: the request
 * callback fills it, and Update reads it to show the empty-state image while no listed ticket is
 * active.
 */
using System.Collections.Generic;
using LitJson;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Soduko.Tool;
using Soduko.Service;

public class CardUI : BaseUI
{
    /// <summary>
    /// Maps a coupon's rewardType to the numeric suffix of its logo sprite name; object and course
    /// share logo 0. A rewardType that is not a key here makes the dictionary lookup in OnEnable
    /// throw.
    /// </summary>
    Dictionary<string, int> logoIndex = new Dictionary<string, int>();
    List<ShareTicket> ShareTicketList = new List<ShareTicket>();

    Image noTicket;
    ScrollRect ticketView;
    Button conversion_Btn;
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        logoIndex.Add("vip", 3);
        logoIndex.Add("ticket", 1);
        logoIndex.Add("object", 0);
        logoIndex.Add("course", 0);
        logoIndex.Add("gameway", 2);

        // Returning broadcasts ON_UPDATE with Main_Panel as the target page and CardUI as the
        // source page.
        RigisterBtnOnClick("Titel/return_Button", (eventData) =>
        {
            CloseUI();
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "CardUI");
        });

        noTicket = UnityHelper.Find(this.transform, "Level_Page/noticket").GetComponent<Image>();
        ticketView = UnityHelper.Find(this.transform, "Level_Page/ticketView").GetComponent<ScrollRect>();

        conversion_Btn = UnityHelper.Find(this.transform, "Titel/conversion_Button").GetComponent<Button>();
        conversion_Btn.onClick.AddListener(delegate {
            OpenUI("InvitationCodeUI");
            EventCenter.Broadcast(eEventType.CODE_TYPE, 0);
        });
    }

    private void OnEnable()
    {
        // The button is hidden first, so the previous opening's state does not show while the
        // request is pending. It stays hidden unless the reply carries an installation object.
        conversion_Btn.gameObject.SetActive(false);

        for (int i = 0; i < ShareTicketList.Count; i++)
        {
            // Old tickets are destroyed and the list is cleared before the new request, so
            // reopening the panel never stacks a second copy of each ticket.
            Destroy(ShareTicketList[i].gameObject);
        }
        ShareTicketList.Clear();
        AchieveService.getCouponUser(this, null, delegate (object obj)
        {
            var status = CommonUtil.getStatus(obj);
            if (status == "success")
            {
                JsonData data = (JsonData)obj;
                Debuger.Log(data.ToJson());

                if (CommonUtil.hasKey(data, "installation"))
                {
                    if(CommonUtil.hasKey(data["installation"], "var"))
                    {
                        // The button is hidden when the comma-separated var value contains an
                        // entry exactly equal to the literal below, and shown otherwise. An
                        // installation object without var also shows it.
                        var rs = data["installation"]["var"].ToString().Split(',');
                        var flag = true;
                        for (int i = 0; i < rs.Length; i++)
                        {
                            if (rs[i].Equals("1.3.21"))
                            {
                                Debuger.Log(rs[i]);
                                flag = false;
                                break;
                            }
                        }
                        conversion_Btn.gameObject.SetActive(flag);
                    }else
                        conversion_Btn.gameObject.SetActive(true);
                }

                var LevelCount = data["couponUsers"].Count;
                if (LevelCount > 0)
                {
                    for (int i = 0; i < LevelCount; i++)
                    {
                        // AddComponent attaches a new ShareTicket to each instantiated prefab, and
                        // its gameObject is what OnEnable destroys on the next opening.
                        var prefab = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Ticket_Prefab"), ticketView.content).AddComponent<ShareTicket>();

                        if (CommonUtil.hasKey(data["couponUsers"][i], "rewardType"))
                        {
                            prefab.rewardType = data["couponUsers"][i]["rewardType"].ToString();
                            prefab.ticket_type.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_sharefriend_logo_" + logoIndex[data["couponUsers"][i]["rewardType"].ToString()]);
                        }
                        if(CommonUtil.hasKey(data["couponUsers"][i], "name"))
                        {
                            prefab.ticket_name.text = data["couponUsers"][i]["name"].ToString();
                        }else                            
                            prefab.ticket_name.text = "";

                        if(CommonUtil.hasKey(data["couponUsers"][i], "info"))
                        {
                            prefab.ticket_info.text = data["couponUsers"][i]["info"].ToString();
                        }else                            
                            prefab.ticket_info.text = "";


                        prefab.data = data["couponUsers"][i];
                        // Coupons with no receiveDate get an interactable button; for the others,
                        // the prefab's own interactable setting is left unchanged.
                        if (!CommonUtil.hasKey(data["couponUsers"][i], "receiveDate")) {
                            prefab.ticket_button.interactable = true;
                        }
                        ShareTicketList.Add(prefab);
                    }
                    // Content height is a 100-unit margin plus 242 per ticket, e.g. 3 tickets give
                    // 100 + 726 = 826. With zero tickets the height is left as it was.
                    ticketView.content.sizeDelta = new Vector2(0, 100 + 242 * LevelCount);
                }
                Debuger.Log("kkkkk"+data.ToJson());
            }
            else
            {
                UIManager.instance.ShowTips("徽章获取失败");
            }
        });

    }

    void Start()
    {

    }

    void Update()
    {
        // The empty-state image shows when the list is empty or every ticket's object is inactive.
        // For example, with 3 tickets all inactive, count is 3, which is not below 3, so the image
        // shows.
        bool isNo = true;
        var count = 0;
        for (int i = 0; i < ShareTicketList.Count; i++)
        {
            if(!ShareTicketList[i].gameObject.activeSelf){
                count++;
            }
        }
        if (ShareTicketList.Count > 0 && count<ShareTicketList.Count)
        {
            isNo = false;
        }
        if (isNo)
        {
            noTicket.gameObject.SetActive(true);
        }
        else {
            noTicket.gameObject.SetActive(false);
        }
        //通用安卓返回按钮
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // Unlike the return button, this close path sends no ON_UPDATE broadcast.
            CloseUI();
        }
    }
}
