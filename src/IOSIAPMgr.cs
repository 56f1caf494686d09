/*
 * Drives the iOS recharge and VIP membership page. On enable it asks the server for the product
 * list and builds one Recharge button per "zs" entry and one Vip toggle per "vip" entry, while
 * productId tracks the chosen product. Purchases start through IOSBridge.BuyProduct, and receipts
 * come back to successCB, either through the PAY_TO_UPDATE_VIP event or through the RePay button.
 * successCB keys each receipt by its 32-character MD5 and keeps it in Global_Data's payDict and
 * the SQLite pay_data table until the server answers success or had_handle; on other answers it
 * resends the receipt. curRecharge works as a one-purchase-at-a-time lock, and OnDisable destroys
 * the built items so the next enable rebuilds them.
 */
using LitJson;
using Soduko.Controller;
using Soduko.Enum;
using Soduko.Sql;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class IOSIAPMgr : BaseUI
{
    /// <summary>
    /// Product id sent to the server with each receipt. It is set from the recommended Vip entry,
    /// from Vip toggle changes or by init, and successCB reads it again to decide whether to
    /// refresh VIP info.
    /// </summary>
    public string productId;
    /// <summary>
    /// Prefab loaded in Awake and instantiated once for every "zs" entry in the product list.
    /// </summary>
    private GameObject recharge;
    public ScrollRect scrollView;
    public ScrollRect scrollVip;
    /// <summary>
    /// Both lists hold the items built by getRechargeList; refreshRecharge destroys their
    /// GameObjects and empties them.
    /// </summary>
    private List<Recharge> list = new List<Recharge>();
    private List<Vip> listVip = new List<Vip>();
    /// <summary>
    /// Recharge whose purchase is in flight. While it is non-null, further Recharge taps are
    /// refused; successCB, failCB and getIAPStatus clear it when a purchase ends.
    /// </summary>
    private Recharge curRecharge;

    public ToggleGroup toggleGroup;
    /// <summary>
    /// Auto-renew toggle: when it is on, the selected Vip maps to its typeRenew instead of its
    /// type.
    /// </summary>
    private Toggle toggle;
    public Text kaitongText;
    public Button kaitong;
    private Text expireDate;

    public Text label;
    private Text autoText;

    /// <summary>
    /// Current user's VIP JSON, taken from the list reply or the user info reply; OnDisable resets
    /// it to null, which changes how the Vip toggle handler fills the label.
    /// </summary>
    private JsonData vipData;
    public Button RePay;

    /// <summary>
    /// Recomputes productId from whichever Vip toggle is on: its typeRenew when auto-renew is on,
    /// else its type. If no Vip is on, productId keeps its old value; if several are on, the last
    /// one in listVip wins.
    /// </summary>
    public void init()
    {
        foreach (Vip vip in listVip)
        {
            if (toggle.isOn)
            {
                if (vip.transform.GetComponent<Toggle>().isOn)
                {
                    productId = vip.typeRenew;
                }
            }
            else
            {
                if (vip.transform.GetComponent<Toggle>().isOn)
                {
                    productId = vip.type;
                }
            }
        }
    }

    /// <summary>
    /// The Find paths must match the prefab hierarchy. Besides looking up widgets, this wires the
    /// RePay button and subscribes successCB to PAY_TO_UPDATE_VIP.
    /// </summary>
    private void Awake()
    {
        toggleGroup = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/SelectPanel/ScrollView/Viewport/Content").GetComponent<ToggleGroup>();
        // The "as" cast gives null if the resource is not a GameObject, and Instantiate in
        // getRechargeList depends on this value.
        recharge = (Resources.Load("RechargePrefabs/Recharge") as GameObject);
        scrollView = UnityHelper.Find(transform, "RechargePage/RechargeScrollView").GetComponent<ScrollRect>();
        scrollVip = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/SelectPanel/ScrollView").GetComponent<ScrollRect>();
        toggle = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/SelectPanel/Toggle").GetComponent<Toggle>();

        kaitongText = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/PrivilegePanel/Kaitong/Text").GetComponent<Text>();
        kaitong = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/PrivilegePanel/Kaitong").GetComponent<Button>();
        expireDate = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/MyPanel/ExpireDate").GetComponent<Text>();
        label = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/SelectPanel/Toggle/Label").GetComponent<Text>();
        autoText = UnityHelper.Find(transform, "MemberPage/MemberPageView/Viewport/Content/SelectPanel/AutoText").GetComponent<Text>();

        RePay = UnityHelper.Find(transform, "RePay").GetComponent<Button>();
        // RePay hides itself, then replays every stored receipt through successCB, reading the
        // receipt text from the pay_data column of each row in pay_data.
        RePay.onClick.AddListener(() =>
        {
            RePay.gameObject.SetActive(false);
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                IDataReader reader = DBManager.Instance.ReadFullTable("pay_data");
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        string transactionReceipt = reader.GetString(reader.GetOrdinal("pay_data"));
                        // successCB only inserts a receipt whose MD5 is not yet in payDict, so a
                        // replay of a receipt still held there is not stored a second time.
                        successCB(transactionReceipt);
                    }
                }
            }
            DBManager.Instance.CloseConnection();
        });

        kaitong.onClick.AddListener(kongTongVip);

        // Any PAY_TO_UPDATE_VIP broadcast carrying a receipt string runs successCB, the same path
        // RePay uses.
        EventCenter.AddListener<string>(eEventType.PAY_TO_UPDATE_VIP, successCB);

    }

    /// <summary>
    /// Click handler of the open-membership button; it logs the current productId through
    /// Debuger.LogError, which prints only while canLogic is set.
    /// </summary>
    private void kongTongVip()
    {
        Debuger.LogError("productId:" + productId);
    }

    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Called from a Recharge tap after curRecharge has been set; passes the product id and this
    /// GameObject to IOSBridge.BuyProduct.
    /// </summary>
    public void toRecharge(string s)
    {
        IOSBridge.BuyProduct(s, gameObject);
    }

    /// <summary>
    /// Turns the in-flight Recharge button and the open-membership button on or off together, so no
    /// second purchase starts while one runs; the null checks allow calls when no Recharge is
    /// selected.
    /// </summary>
    private void setInteractable(bool flag)
    {
        if (curRecharge != null)
        {
            curRecharge.rechargeBtn.interactable = flag;
        }
        if (kaitong != null)
        {
            kaitong.interactable = flag;
        }
    }

    /// <summary>
    /// Expects "receipt:identifier" and completes the transaction named after the first colon; a
    /// string without a colon makes s[1] throw IndexOutOfRangeException.
    /// </summary>
    private void verifyPruchase(string str)
    {
        string[] s = str.Split(':');
        string TransactionReceipt = s[0];
        string TransactionIdentifier = s[1];
        IOSBridge.CompleteTransactionByIdentifier(TransactionIdentifier);
    }

    /// <summary>
    /// Handles one receipt: it releases the purchase lock, records the receipt under its MD5, then
    /// posts it to the server with productId. Success and had_handle both drop the record, and
    /// other statuses resend the same receipt while its index is at most 3. A null response only
    /// stops the loading overlay and keeps the record.
    /// </summary>
    private void successCB(string transactionReceipt)
    {
        Debuger.Log("支付回调信息");
        setInteractable(true);
        curRecharge = null;
        // With an empty receipt there is nothing to send, so only the loading overlay stops and
        // nothing is stored.
        if (string.IsNullOrEmpty(transactionReceipt))
        {
            Debuger.Log("交易失败--没有返回收据");
            UIManager.instance.StopPayLoading();
            return;
        }
        // The MD5 of the full receipt is the key both in payDict and in the MD5 column of
        // pay_data, so a resend or a RePay replay finds the same record.
        string md5TR = CommonUtil.md5Encrypt(transactionReceipt, 32);
        if (!Global_Data.Instance.payDict.ContainsKey(md5TR))
        {
            PayData payData = new PayData();
            payData.data = transactionReceipt;
            // index counts server resends of this receipt and starts at 0.
            payData.index = 0;
            Global_Data.Instance.payDict.Add(md5TR, payData);
            if(DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                // Single quotes inside the receipt are doubled so it fits the quoted SQL literal;
                // the remaining columns get the index, two empty strings and two zeros.
                DBManager.Instance.InsertValues("pay_data", "'" + md5TR + "'", "'" + transactionReceipt.Replace("'", "''") + "'",
                    payData.index.ToString(), "''", "''", "0", "0");
                DBManager.Instance.CloseConnection();
            }
        }
        else
        {
            Debuger.Log("属于重发的");
        }
        Debuger.Log("successCB payload:" + transactionReceipt);
        // productId is read here and again inside the callback, where it decides the VIP refresh
        // and the analytics event name.
        BaseController<MineController>.Instance.investUserMoneyIAP(this, productId, transactionReceipt, obj =>
        {
            UIManager.instance.StopPayLoading();
            if (obj != null)
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    // On success the record leaves both pay_data and payDict, so neither a resend
                    // nor RePay can send it again.
                    if (Global_Data.Instance.payDict.ContainsKey(md5TR))
                    {
                        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                        {
                            DBManager.Instance.DeleteValuesAND("pay_data", new string[] { "MD5" }, new string[] { "=" }, new string[] { "'" + md5TR + "'" });
                            DBManager.Instance.CloseConnection();
                        }
                        Global_Data.Instance.payDict.Remove(md5TR);
                    }
                    UIManager.instance.ShowTips("支付成功");
                    EventCenter.Broadcast(eEventType.REFRESH_USERINFO);

                    // Only product ids containing "vip" refresh the membership panel; any
                    // non-empty id still logs the analytics success event.
                    if (!string.IsNullOrEmpty(productId))
                    {
                        if (productId.Contains("vip"))
                        {
                            EventCenter.Broadcast(eEventType.REFRESH_USERINFO);
                            // Fetches fresh user info, writes its vip object into the cached user
                            // db, and updates the expiry text and auto-renew controls from it.
                            BaseController<MineController>.Instance.getUserMainInfo(this, null, data =>
                            {
                                if (data != null)
                                {
                                    JsonData userDb = BaseController<MineController>.Instance.getUserDb();
                                    if (CommonUtil.hasKey(data, "vip"))
                                    {
                                        vipData = data["vip"];
                                        userDb["vip"] = vipData;
                                        if (CommonUtil.hasKey(vipData, "enddate"))
                                        {
                                            string enddate = (string)vipData["enddate"].ToString();
                                            if (null != enddate)
                                            {
                                                expireDate.gameObject.SetActive(true);
                                                // enddate goes through long.Parse and
                                                // CommonUtil.convertLongDateTime and is shown as
                                                // yyyy-MM-dd plus the expiry suffix; a non-numeric
                                                // enddate makes long.Parse throw.
                                                expireDate.text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(enddate)), "yyyy-MM-dd") + "到期";
                                                expireDate.fontSize = 30;
                                                expireDate.color = Color_Table.GetColor("#D4D4D4");

                                            }
                                        }
                                        if (CommonUtil.hasKey(vipData, "vipType"))
                                        {
                                            // A vipType containing "renew" is treated as active
                                            // auto-renewal: the toggle is hidden and switched off,
                                            // the expiry text gets a suffix, and autoText shows
                                            // the selected Vip's info.
                                            if (vipData["vipType"].ToString().Contains("renew"))
                                            {
                                                toggle.gameObject.SetActive(false);
                                                toggle.isOn = false;
                                                autoText.gameObject.SetActive(true);
                                                expireDate.text += "（已开通自动续费）";

                                                foreach (Vip v in listVip)
                                                {
                                                    if(v.transform.GetComponent<Toggle>().isOn)
                                                    {
                                                        autoText.text = v.info;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Otherwise the auto-renew toggle is offered again,
                                                // though only on an iPhone player.
                                                if (Application.platform == RuntimePlatform.IPhonePlayer)
                                                {
                                                    toggle.gameObject.SetActive(true);
                                                }
                                                autoText.gameObject.SetActive(false);
                                            }
                                        }
                                    }
                                    BaseController<MineController>.Instance.updateUserDb(userDb);
                                }
                            });

                            // Resets every Vip item to its plain price, hiding the renewal price
                            // and both discount badges. This runs at once, without waiting for the
                            // user info reply.
                            foreach (Vip vip in listVip)
                            {
                                vip.moneyRenew.gameObject.SetActive(false);
                                vip.money.gameObject.SetActive(true);
                                vip.lijian.gameObject.SetActive(false);
                                vip.lijianRed.gameObject.SetActive(false);
                            }

                        }
                        TalkingdataManager.Instance.Event("Recharge_" + productId + "_success");
                    }
                }
                else if ("had_handle" == CommonUtil.getStatus(obj))
                {
                    //已经处理过
                    if (Global_Data.Instance.payDict.ContainsKey(md5TR))
                    {
                        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                        {
                            DBManager.Instance.DeleteValuesAND("pay_data", new string[] { "MD5" }, new string[] { "=" }, new string[] { "'" + md5TR + "'" });
                            DBManager.Instance.CloseConnection();
                        }
                        Global_Data.Instance.payDict.Remove(md5TR);
                    }
                }
                else
                {
                    // Any other status counts as a failed check. Tracing index from 0: the
                    // failures bring it to 1, 2, 3 and 4, each with a resend. When the fifth
                    // server call also fails, index is 4 and the else branch gives up.
                    if (Global_Data.Instance.payDict.ContainsKey(md5TR))
                    {
                        if (Global_Data.Instance.payDict[md5TR].index <= 3)
                        {
                            Global_Data.Instance.payDict[md5TR].index++;
                            // The resend goes back through successCB, which finds the MD5 already
                            // in payDict and skips storing it again.
                            successCB(Global_Data.Instance.payDict[md5TR].data);
                        }
                        else
                        {
                            Debuger.Log("交易失败--investUserMoneyIAP已重发了3次");
                            // The record leaves payDict but stays in pay_data, so the RePay button
                            // shown next can replay it from the database.
                            Global_Data.Instance.payDict.Remove(md5TR);
                            RePay.gameObject.SetActive(true);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Only the exact status 交易失败 releases the lock, logs a "defeated" event for the current
    /// Recharge and stops the overlay; any non-empty status is also shown as a tip.
    /// </summary>
    private void failCB(string status)
    {
        if (!string.IsNullOrEmpty(status))
        {
            if (status=="交易失败")
            {
                if (curRecharge != null)
                {
                    TalkingdataManager.Instance.Event("Recharge_" + curRecharge.type + "_defeated");
                }
                setInteractable(true);
                UIManager.instance.StopPayLoading();
                curRecharge = null;
            }
            UIManager.instance.ShowTips(status);
        }
    }

    /// <summary>
    /// Maps purchase status text to UI state. Failure or already-purchased ends the purchase and
    /// re-enables the buttons, while 正在交易 shows the loading overlay and locks the buttons. Every
    /// non-empty status also appears as a tip.
    /// </summary>
    private void getIAPStatus(string status)
    {
        {
            if (!string.IsNullOrEmpty(status))
            {
                if (status == "交易失败" || status == "已购买过")
                {
                    UIManager.instance.StopPayLoading();
                    setInteractable(true);
                    curRecharge = null;
                }
                else if (status == "正在交易")
                {
                    UIManager.instance.ShowPayLoading("", Color.white);
                    setInteractable(false);
                }
                UIManager.instance.ShowTips(status);
            }
        }
    }

    /// <summary>
    /// Requests the iOS product list and builds the page. Types containing "zs" become Recharge
    /// buttons in scrollView, types containing "vip" become grouped Vip toggles in scrollVip, and
    /// other types are skipped. The "zs" test runs first, so a type containing both becomes a
    /// Recharge.
    /// </summary>
    private void getRechargeList()
    {
        string platform = "ios";
        platform = "ios";
        BaseController<MineController>.Instance.getRechargeList(this, platform, data =>
        {
            if (data != null)
            {
                if (CommonUtil.hasKey(data, "vip"))
                {
                    // The user's current VIP state from the list reply, read later by the Vip
                    // toggle handler.
                    vipData = data["vip"];
                }

                if (CommonUtil.hasKey(data, "rechargeList"))
                {
                    JsonData rechargeList = data["rechargeList"];
                    int count = rechargeList.Count;
                    if (rechargeList != null)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            JsonData rechargeInfo = rechargeList[i];
                            if (rechargeInfo != null)
                            {
                                //实例化Recharge物体 
                                if (CommonUtil.hasKey(rechargeInfo, "type"))
                                {
                                    String type = (String)rechargeInfo["type"].ToString();
                                    if (type.Contains("zs"))
                                    {
                                        Recharge rc = GameObject.Instantiate(recharge).AddComponent<Recharge>();
                                        if (rc != null)
                                        {
                                            rc.imageType.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", type);
                                            rc.type = type;
                                            if (CommonUtil.hasKey(rechargeInfo, "money"))
                                            {
                                                // The price shows as a whole number only when the
                                                // double converts exactly to an int: 6.0 gives "6元",
                                                // while 6.5 converts to 6, fails the comparison and
                                                // shows "6.5元".
                                                double f = double.Parse(rechargeInfo["money"].ToString());
                                                int n = System.Convert.ToInt32(f);
                                                if(n == f)
                                                {
                                                    rc.rechargeBtn.transform.GetChild(0).GetComponent<Text>().text = n.ToString() + "元";
                                                }
                                                else
                                                {
                                                    rc.rechargeBtn.transform.GetChild(0).GetComponent<Text>().text = f.ToString() + "元";
                                                }
                                            }
                                            if (CommonUtil.hasKey(rechargeInfo, "value"))
                                            {
                                                String value = (String)rechargeInfo["value"].ToString();
                                                rc.value.text = value;
                                            }
                                            if (CommonUtil.hasKey(rechargeInfo, "recommend"))
                                            {
                                                String recommend = (String)rechargeInfo["recommend"].ToString();
                                                // A recommend value equal to the SUCCESS string
                                                // turns the hot badge on; without the key, the badge
                                                // stays as the prefab has it.
                                                if (StringEnum.GetStringValue(ResultType.SUCCESS) == recommend)
                                                {
                                                    rc.hot.gameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    rc.hot.gameObject.SetActive(false);
                                                }
                                            }

                                            // Every tap logs a touch event, but the purchase
                                            // starts only while curRecharge is null, so one
                                            // Recharge purchase runs at a time.
                                            rc.callback = (String rechargeType) =>
                                            {
                                                TalkingdataManager.Instance.Event("Recharge_" + type + "_touch");
                                                if (curRecharge == null)
                                                {
                                                    curRecharge = rc;
                                                    toRecharge(rechargeType);
                                                }
                                                else
                                                {
                                                    UIManager.instance.ShowTips("交易中");
                                                }
                                            };
                                            // Setting parent keeps the world transform, so local z
                                            // and scale are reset to fit the scroll content.
                                            rc.transform.parent = scrollView.content;
                                            rc.transform.localPosition = new Vector3(rc.transform.localPosition.x, rc.transform.localPosition.y, 0);
                                            rc.transform.localScale = Vector3.one;
                                            list.Add(rc);
                                        }
                                    }
                                    else if (type.Contains("vip"))
                                    {
                                        Vip vip = GameObject.Instantiate(ResourcesMgr.Get_Prefab("RechargePrefabs/Vip")).AddComponent<Vip>();
                                        if (vip != null)
                                        {
                                            vip.type = type;

                                            if (CommonUtil.hasKey(rechargeInfo, "typeRenew"))
                                            {
                                                vip.typeRenew = (String)rechargeInfo["typeRenew"].ToString();
                                            }

                                            if (CommonUtil.hasKey(rechargeInfo, "name"))
                                            {
                                                vip.vipTitle.text = (String)rechargeInfo["name"].ToString();

                                            }

                                            if (CommonUtil.hasKey(rechargeInfo, "info"))
                                            {
                                                vip.info = (String)rechargeInfo["info"].ToString();
                                            }

                                            if (CommonUtil.hasKey(rechargeInfo, "infoRenew"))
                                            {
                                                vip.infoRenew = (String)rechargeInfo["infoRenew"].ToString();
                                            }

                                            if (CommonUtil.hasKey(rechargeInfo, "money"))
                                            {
                                                double f = double.Parse(rechargeInfo["money"].ToString());
                                                
                                                // The price text starts with "¥", which the toggle
                                                // handler later strips with Substring(1) to build
                                                // the button text.
                                                vip.money.text = "¥" + rechargeInfo["money"].ToString();
                                                if (CommonUtil.hasKey(rechargeInfo, "value"))
                                                {
                                                    // value picks the divisor for the per-day price: 12
                                                    // divides by 365, 3 by 90 and any other number by
                                                    // 30. For example, money 30 with value 3 gives 0.33.
                                                    // A non-integer value makes int.Parse throw.
                                                    int n = int.Parse(rechargeInfo["value"].ToString());
                                                    Debug.Log(int.Parse(rechargeInfo["value"].ToString()));
                                                    if(n == 12)
                                                    {
                                                        vip.perMonth.text = "<size=40>" + (f / 365).ToString("0.00") + "</size><size=40> 元/天</size>";
                                                    }
                                                    else if(n == 3)
                                                    {
                                                        vip.perMonth.text = "<size=40>" + (f / 90).ToString("0.00") + "</size><size=40> 元/天</size>";
                                                    }
                                                    else
                                                    {
                                                        vip.perMonth.text = "<size=40>" + (f / 30).ToString("0.00") + "</size><size=40> 元/天</size>";
                                                    }
                                                }
                                                if (CommonUtil.hasKey(rechargeInfo, "moneyRenew"))
                                                {
                                                    double moneyRenew = double.Parse(rechargeInfo["moneyRenew"].ToString());
                                                    vip.moneyRenew.text = "¥" + rechargeInfo["moneyRenew"].ToString();
                                                    if (CommonUtil.hasKey(rechargeInfo, "value"))
                                                    {
                                                        int n = int.Parse(rechargeInfo["value"].ToString());
                                                        if (n == 12)
                                                        {
                                                            vip.perMonthRenew.text = "<size=40>" + (moneyRenew / 365).ToString("0.00") + "</size><size=40> 元/天</size>";
                                                        }
                                                        else if (n == 3)
                                                        {
                                                            vip.perMonthRenew.text = "<size=40>" + (moneyRenew / 90).ToString("0.00") + "</size><size=40> 元/天</size>";
                                                        }
                                                        else
                                                        {
                                                            vip.perMonthRenew.text = "<size=40>" + (moneyRenew / 30).ToString("0.00") + "</size><size=40> 元/天</size>";
                                                        }
                                                    }

                                                    // Both discount badges show the price minus the
                                                    // renewal price, truncated to int: money 30 and
                                                    // moneyRenew 25.5 give "立减4元".
                                                    vip.lijian.transform.GetChild(0).GetComponent<Text>().text = "立减" + (int)(f - moneyRenew) + "元";
                                                    vip.lijianRed.transform.GetChild(0).GetComponent<Text>().text = "立减" + (int)(f - moneyRenew) + "元";
                                                }
                                            }
                                            if (CommonUtil.hasKey(rechargeInfo, "recommend"))
                                            {
                                                String recommend = (String)rechargeInfo["recommend"].ToString();
                                                // The recommended Vip is switched on before it joins
                                                // the group and before its listener is added, so
                                                // this does not run the handler below; its button
                                                // text, productId and autoText are set directly
                                                // instead.
                                                if (StringEnum.GetStringValue(ResultType.SUCCESS) == recommend)
                                                {
                                                    vip.recommend.gameObject.SetActive(true);
                                                    vip.transform.GetComponent<Toggle>().isOn = true;
                                                    if (CommonUtil.hasKey(rechargeInfo, "money"))
                                                    {
                                                        kaitongText.text = "立即以" + rechargeInfo["money"].ToString() + "元开通";
                                                    }
                                                    productId = vip.type;
                                                    autoText.text = vip.info;
                                                }
                                                else
                                                {
                                                    vip.recommend.gameObject.SetActive(false);
                                                }

                                            }

                                            if (CommonUtil.hasKey(rechargeInfo, "preferent"))
                                            {
                                                vip.preferent = (String)rechargeInfo["preferent"].ToString();
                                            }

                                            vip.transform.parent = scrollVip.content;
                                            vip.transform.localPosition = new Vector3(vip.transform.localPosition.x, vip.transform.localPosition.y, 0);
                                            vip.transform.localScale = Vector3.one;
                                            // Joining toggleGroup lets the selection of one Vip
                                            // switch the others off, and each of those changes
                                            // runs its own handler.
                                            vip.transform.GetComponent<Toggle>().group = toggleGroup;


                                            // With auto-renew on, the selected Vip puts its
                                            // renewal price on the button and sets productId to
                                            // typeRenew, and items with preferent swap to the red
                                            // badge. With auto-renew off, the plain price and type
                                            // are used, preferent badges hide, and autoText takes
                                            // the item's info.
                                            vip.transform.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
                                            {
                                                Debuger.Log("vip toggle:" + isOn);
                                                Debuger.Log("toggle toggle:" + toggle.isOn);
                                                if (toggle.isOn)
                                                {
                                                    if (isOn)
                                                    {
                                                        if (!string.IsNullOrEmpty(vip.preferent))
                                                        {
                                                            vip.lijian.gameObject.SetActive(false);
                                                            vip.lijianRed.gameObject.SetActive(true);
                                                        }
                                                        // Substring(1) drops the leading "¥" added when the
                                                        // price texts were filled, leaving the number for
                                                        // the button text.
                                                        kaitongText.text = "立即以" + vip.moneyRenew.text.Substring(1, vip.moneyRenew.text.Length - 1) + "元开通";
                                                        productId = vip.typeRenew;
                                                    }
                                                    else
                                                    {
                                                        if (!string.IsNullOrEmpty(vip.preferent))
                                                        {
                                                            vip.lijian.gameObject.SetActive(true);
                                                            vip.lijianRed.gameObject.SetActive(false);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (isOn)
                                                    {
                                                        kaitongText.text = "立即以" + vip.money.text.Substring(1, vip.money.text.Length - 1) + "元开通";
                                                        productId = vip.type;
                                                    }

                                                    if (!string.IsNullOrEmpty(vip.preferent))
                                                    {

                                                        vip.lijian.gameObject.SetActive(false);
                                                        vip.lijianRed.gameObject.SetActive(false);
                                                    }
                                                   

                                                    // When the list reply carried no vip object, the
                                                    // toggle label is also reset to its auto-renew
                                                    // prompt.
                                                    if (vipData != null)
                                                    {
                                                        Debuger.Log(vipData.ToJson());
                                                        if (CommonUtil.hasKey(vipData, "vipType"))
                                                        {
                                                            if (vipData["vipType"].ToString().Contains("renew"))
                                                            {
                                                                vip.lijian.gameObject.SetActive(false);
                                                                vip.lijianRed.gameObject.SetActive(false);
                                                                autoText.text = vip.info;
                                                            }
                                                            else
                                                            {
                                                                autoText.text = vip.info;
                                                            }
                                                        }

                                                    }
                                                    else
                                                    {
                                                        Debuger.Log("vip:" + vip.info);
                                                        label.text = "勾选自动续费";
                                                        autoText.text = vip.info;
                                                        
                                                    }
                                                }
                                            });

                                            listVip.Add(vip);
                                        }

                                    }
                                }
                            }
                        }

                        // Content height is 250 per entry plus 46 per gap, one less of each: 5
                        // entries give 250*4 + 46*3 = 1138. count is the length of the whole
                        // rechargeList, including Vip and skipped entries.
                        scrollView.content.sizeDelta = new Vector2(0, 250 * (count - 1) + 46 * (count - 2));
                    }
                }
            }
        });
    }

    /// <summary>
    /// Destroys every built item and empties both lists, so the next getRechargeList starts from an
    /// empty page.
    /// </summary>
    private void refreshRecharge()
    {
        foreach (Recharge R in list)
        {
            GameObject.Destroy(R.gameObject);
        }
        foreach (Vip V in listVip)
        {
            GameObject.Destroy(V.gameObject);
        }
        listVip.Clear();
        list.Clear();
    }

    /// <summary>
    /// Requests a fresh list, resets the auto-renew controls, and shows RePay as soon as the first
    /// row is found in pay_data, returning at that row.
    /// </summary>
    private void OnEnable()
    {
        getRechargeList();
        toggle.isOn = false;
        toggle.gameObject.SetActive(false);
        autoText.gameObject.SetActive(true);
        RePay.gameObject.SetActive(false);
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            IDataReader reader = DBManager.Instance.ReadFullTable("pay_data");
            if (reader != null)
            {
                while (reader.Read())
                {
                    RePay.gameObject.SetActive(true);
                    return;
                }
            }
        }
        DBManager.Instance.CloseConnection();
    }

    /// <summary>
    /// Clearing vipData and the built items makes the next OnEnable rebuild the page from a new
    /// server reply.
    /// </summary>
    private void OnDisable()
    {
        vipData = null;
        refreshRecharge();
    }


}
