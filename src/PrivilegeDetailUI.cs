/*
 * Shows a VIP privilege detail page with five tabs, each pairing a top button with a bottom panel
 * inside a scroll view. Awake sets the form type, resolves the buttons and panels by fixed paths,
 * wires each tab to setInit with its PrivilegeType and index, and picks the platform's
 * purchase-notes block and content height. While the object is enabled it listens for
 * PRIVILEGEDETAIL, whose handler stores the product id and button text and opens the requested
 * tab. successCB, failCB and getIAPStatus react to payment results by closing the page, forwarding
 * the receipt, or toggling the pay-loading overlay with a tip.
 */
using Soduko.Enum;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrivilegeDetailUI : BaseUI
{
    /// <summary>
    /// Index 0 to 4 in gameObjects and in panels must refer to the same tab, because setInit uses
    /// one index for both arrays.
    /// </summary>
    private Button[] gameObjects = new Button[5];

    private Transform[] panels = new Transform[5];

    /// <summary>
    /// Holds the PrivilegeType of the tab last opened through setInit.
    /// </summary>
    private PrivilegeType curType;

    /// <summary>
    /// Filled from the PRIVILEGEDETAIL event before the open button is used.
    /// </summary>
    public string productId;

    public Text kaitongText;

    private ScrollRect PrivilegeDetailView;

    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("RetBtn", (go) =>
        {
            CloseUI();
        });
        gameObjects[0] = UnityHelper.Find(transform, "TopPanelView/Viewport/Content/TopPanel/GameObject1").GetComponent<Button>();
        gameObjects[1] = UnityHelper.Find(transform, "TopPanelView/Viewport/Content/TopPanel/GameObject2").GetComponent<Button>();
        gameObjects[2] = UnityHelper.Find(transform, "TopPanelView/Viewport/Content/TopPanel/GameObject3").GetComponent<Button>();
        gameObjects[3] = UnityHelper.Find(transform, "TopPanelView/Viewport/Content/TopPanel/GameObject4").GetComponent<Button>();
        gameObjects[4] = UnityHelper.Find(transform, "TopPanelView/Viewport/Content/TopPanel/GameObject5").GetComponent<Button>();
        PrivilegeDetailView = UnityHelper.Find(transform, "PrivilegeDetailView").GetComponent<ScrollRect>();

        panels[0] = UnityHelper.Find(PrivilegeDetailView.content, "BottomPanel/Panel1");
        panels[1] = UnityHelper.Find(PrivilegeDetailView.content, "BottomPanel/Panel2");
        panels[2] = UnityHelper.Find(PrivilegeDetailView.content, "BottomPanel/Panel3");
        panels[3] = UnityHelper.Find(PrivilegeDetailView.content, "BottomPanel/Panel4");
        panels[4] = UnityHelper.Find(PrivilegeDetailView.content, "BottomPanel/Panel5");
        kaitongText = UnityHelper.Find(PrivilegeDetailView.content, "BottomPanel/Kaitong/Text").GetComponent<Text>();


        // Each tab passes both its type and its array index; the index alone decides which button
        // and panel become active.
        gameObjects[0].onClick.AddListener(() =>
        {
            setInit(PrivilegeType.FUPAN, 0);
        });
        gameObjects[1].onClick.AddListener(() =>
        {
            setInit(PrivilegeType.FANBEI, 1);
        });
        gameObjects[2].onClick.AddListener(() =>
        {
            setInit(PrivilegeType.JIANCUO, 2);
        });
        gameObjects[3].onClick.AddListener(() =>
        {
            setInit(PrivilegeType.CHANGEWAN, 3);
        });
        gameObjects[4].onClick.AddListener(() =>
        {
            setInit(PrivilegeType.OUTAD, 4);
        });
        RigisterBtnOnClick("Kaitong", (go) =>
        {
            kongTongVip();
        });

        // The iOS and Android notes blocks get the same two links, each opening PrivacyUI and then
        // broadcasting MINE_PRIVACY with 3 or 4; because PrivacyUI is opened first, a listener it
        // adds when shown would already be in place when the value is sent.
        UnityHelper.Find(PrivilegeDetailView.content, "IOS/purchaseNotes/Text1").GetComponent<Button>().onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 3);
        });
        UnityHelper.Find(PrivilegeDetailView.content, "IOS/purchaseNotes/Text2").GetComponent<Button>().onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 4);
        });

        UnityHelper.Find(PrivilegeDetailView.content, "Android/purchaseNotes/Text1").GetComponent<Button>().onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 3);
        });
        UnityHelper.Find(PrivilegeDetailView.content, "Android/purchaseNotes/Text2").GetComponent<Button>().onClick.AddListener(() =>
        {

            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 4);
        });

        // Only one notes block is shown; any platform other than iPhone, the editor included, gets
        // the Android block and the shorter content height.
        if (Application.platform == RuntimePlatform.Android)
        {
            UnityHelper.Find(PrivilegeDetailView.content, "Android").gameObject.SetActive(true);
            PrivilegeDetailView.content.sizeDelta = new Vector2(0, 2220);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnityHelper.Find(PrivilegeDetailView.content, "IOS").gameObject.SetActive(true);
            PrivilegeDetailView.content.sizeDelta = new Vector2(0, 3600);
        }
        else
        {
            UnityHelper.Find(PrivilegeDetailView.content, "Android").gameObject.SetActive(true);
            PrivilegeDetailView.content.sizeDelta = new Vector2(0, 2220);
        }

    }
    /// <summary>
    /// Only logs the current productId.
    /// </summary>
    private void kongTongVip()
    {
        Debuger.LogError("productId:" + productId);
    }
    /// <summary>
    /// Every call also records an analytics event with the tab index and resets the scroll view to
    /// the top, which is a normalized position of 1.
    /// </summary>
    private void setInit(PrivilegeType type, int index)
    {
        TalkingdataManager.Instance.Event("Recharge_vip_look_" + index);
        PrivilegeDetailView.verticalNormalizedPosition = 1;
        curType = type;
        // Covers all five tabs: the chosen one hides child 0, shows child 1, tints its label
        // (child 2) and shows its panel, while the others get the reverse state and the grey tint.
        for (int i = 0; i < 5; ++i)
        {
            if (i == index)
            {
                gameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                gameObjects[i].transform.GetChild(1).gameObject.SetActive(true);
                gameObjects[i].transform.GetChild(2).GetComponent<Text>().color = new Color(231 / 255f, 194 / 255f, 0.5692308f, 1);
                panels[i].gameObject.SetActive(true);
            }
            else
            {
                gameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                gameObjects[i].transform.GetChild(1).gameObject.SetActive(false);
                gameObjects[i].transform.GetChild(2).GetComponent<Text>().color = new Color(138 / 255f, 145 / 255f, 153 / 255f, 1);
                panels[i].gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Escape is checked only on Android, where the hardware back key reports it, and it closes the
    /// page.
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
    /// A non-empty receipt closes the page and forwards the receipt on PAY_TO_UPDATE_VIP; an empty
    /// one only stops the pay-loading overlay.
    /// </summary>
    void successCB(string transactionReceipt)
    {
        Debuger.Log("支付回调信息");
        if (!string.IsNullOrEmpty(transactionReceipt))
        {
            CloseUI();
            EventCenter.Broadcast(eEventType.PAY_TO_UPDATE_VIP, transactionReceipt);
        }
        else
        {
            UIManager.instance.StopPayLoading();
        }
    }
    /// <summary>
    /// An empty status does nothing; any other status is shown as a tip, and the transaction-failed
    /// status also stops the loading overlay first.
    /// </summary>
    void failCB(string status)
    {
        if (!string.IsNullOrEmpty(status))
        {
            if (status == "交易失败")
            {
                UIManager.instance.StopPayLoading();
            }
            UIManager.instance.ShowTips(status, 0, 0, 0, true);
        }
    }
    /// <summary>
    /// The failed and already-bought statuses stop the loading overlay, the in-progress status
    /// starts it, and every non-empty status is then shown as a tip.
    /// </summary>
    void getIAPStatus(string status)
    {
        if (!string.IsNullOrEmpty(status))
        {
            if (status == "交易失败" || status == "已购买过")
            {
                UIManager.instance.StopPayLoading();
            }
            else if (status == "正在交易")
            {
                UIManager.instance.ShowPayLoading("", Color.white);
            }
            UIManager.instance.ShowTips(status, 0, 0, 0, true);
        }

    }
    /// <summary>
    /// A type outside the five handled values still sets productId and the text but leaves the tab
    /// selection as it was.
    /// </summary>
    void initPrivilege(PrivilegeType privilegeType, string id, string text)
    {
        productId = id;
        kaitongText.text = text;
        if (privilegeType == PrivilegeType.FUPAN)
        {
            setInit(PrivilegeType.FUPAN, 0);
        }
        else if (privilegeType == PrivilegeType.FANBEI)
        {
            setInit(PrivilegeType.FANBEI, 1);
        }
        else if (privilegeType == PrivilegeType.JIANCUO)
        {
            setInit(PrivilegeType.JIANCUO, 2);
        }
        else if (privilegeType == PrivilegeType.CHANGEWAN)
        {
            setInit(PrivilegeType.CHANGEWAN, 3);
        }
        else if (privilegeType == PrivilegeType.OUTAD)
        {
            setInit(PrivilegeType.OUTAD, 4);
        }
    }

    /// <summary>
    /// Unity runs Awake before OnEnable, so the fields initPrivilege uses are set before the
    /// listener can fire; the removal in OnDisable means events sent while the page is hidden are
    /// not received.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<PrivilegeType, string, string>(eEventType.PRIVILEGEDETAIL, initPrivilege);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<PrivilegeType, string, string>(eEventType.PRIVILEGEDETAIL, initPrivilege);
    }
}
