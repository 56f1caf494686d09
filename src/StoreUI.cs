/*
 * Builds and runs a store screen with three tabs: mall, recharge and membership. Awake wires
 * buttons that open other UIs and broadcast EventCenter events carrying the data those UIs need.
 * Tab changes all go through onBarBtnClick, called either from the tab buttons or from a STORETYPE
 * event via setCurTab, which also records whether the purchase began on the home page. An
 * IOSIAPMgr component added to the same object supplies the product id, button text, scroll views
 * and set-up for the membership page. Each time the object is enabled, unless paying is turned
 * off, it requests the user's main info and fills in nickname, avatar, VIP expiry and the
 * auto-renew controls.
 */
using System;
using System.Linq;
using LitJson;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Soduko.Controller;
using Soduko.Enum;
using Soduko.Model;
using Soduko.Tool;

public class StoreUI : BaseUI 
{
    public Image headPath;
    public Text  NickName;
    private ScrollRect MemberPageView;
    /// <summary>
    /// Roots of the three tab pages; onBarBtnClick keeps exactly one of them active.
    /// </summary>
    private Transform Mall,Recharge,Member;
    private Text titleName;
    private Text expireDate;
    /// <summary>
    /// Written only by setInit.
    /// </summary>
    private PrivilegeType curType;
    /// <summary>
    /// Filled in Awake from the component added there; broadcast and onBarBtnClick read its
    /// members, so Awake must run before any tab or privilege click.
    /// </summary>
    private IOSIAPMgr mgr;
    private Toggle toggle;
    private Text autoText;
    private Button CoursePrefecture,SpecialPrefecture,SuperPrefecture,SkinPrefecture;
    //当前选项索引
    public int curIndex = -1;
    //顶部条按钮
    private Button[] barButtons = new Button[3];
    /// <summary>
    /// Five privilege entries in the member page, ordered FUPAN, FANBEI, JIANCUO, CHANGEWAN, OUTAD
    /// to match the click handlers and initPrivilege.
    /// </summary>
    private Button[] gameObjects = new Button[5];
    public int barNum = 3;
    public bool isMain;//是否从首页购买
    /// <summary>
    /// Set only by setCurTab from the STORETYPE event and sent as 1 or 0 with each zone broadcast;
    /// the public isMain above is separate and is read only by Update.
    /// </summary>
    private bool IsMain;
    private void Awake()
    {
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // The component is added first and then fetched back so that mgr refers to the IOSIAPMgr
        // on this same object.
        gameObject.AddComponent<IOSIAPMgr>();
        mgr = this.gameObject.GetComponent<IOSIAPMgr>();
       
        RigisterBtnOnClick("RetBtn", (PointerEventData go) =>
        {
            CloseUI();
        });

        MemberPageView = UnityHelper.Find (transform, "MemberPage/MemberPageView").GetComponent<ScrollRect> ();
        NickName = UnityHelper.Find(MemberPageView.content, "MyPanel/NickName").GetComponent<Text>();
        headPath = UnityHelper.Find(MemberPageView.content, "MyPanel/HeadPath/Image").GetComponent<Image>();
        titleName = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();  
        titleName.text = "商店";
        Mall = UnityHelper.Find(transform,"MallPage");
        Recharge = UnityHelper.Find (transform, "RechargePage");
        Member = UnityHelper.Find (transform, "MemberPage");

        // Index order 0 Mall, 1 Recharge, 2 Member must match the values passed to onBarBtnClick
        // below and the branches inside it.
        barButtons[0] = UnityHelper.Find(transform, "SelectTab/Mall").GetComponent<Button>();
        barButtons[1] = UnityHelper.Find (transform, "SelectTab/Recharge").GetComponent<Button>();
        barButtons[2] = UnityHelper.Find (transform, "SelectTab/Member").GetComponent<Button>();
        autoText = UnityHelper.Find(MemberPageView.content, "SelectPanel/AutoText").GetComponent<Text>();
        RigisterBtnOnClick("SelectTab/Mall", (go) =>
        {
            onBarBtnClick(0);
        });

        RigisterBtnOnClick("SelectTab/Recharge", (go) =>
        {
            onBarBtnClick(1);
        });

        RigisterBtnOnClick("SelectTab/Member", (go) =>
        {
            onBarBtnClick(2);
        });

        // Each privilege entry opens the detail UI and then sends its PrivilegeType, so the detail
        // view learns which privilege to show; this button and the fifth entry both send OUTAD.
        RigisterBtnOnClick("ToPrivilegeBtn", (go) => { 
            OpenUI("PrivilegeDetailUI");
            broadcast(PrivilegeType.OUTAD);
        });
        gameObjects[0] = UnityHelper.Find(MemberPageView.content, "PrivilegePanel/MiddlePanelView/Viewport/Content/MiddlePanel/GameObject1").GetComponent<Button>();
        gameObjects[1] = UnityHelper.Find(MemberPageView.content, "PrivilegePanel/MiddlePanelView/Viewport/Content/MiddlePanel/GameObject2").GetComponent<Button>();
        gameObjects[2] = UnityHelper.Find(MemberPageView.content, "PrivilegePanel/MiddlePanelView/Viewport/Content/MiddlePanel/GameObject3").GetComponent<Button>();
        gameObjects[3] = UnityHelper.Find(MemberPageView.content, "PrivilegePanel/MiddlePanelView/Viewport/Content/MiddlePanel/GameObject4").GetComponent<Button>();
        gameObjects[4] = UnityHelper.Find(MemberPageView.content, "PrivilegePanel/MiddlePanelView/Viewport/Content/MiddlePanel/GameObject5").GetComponent<Button>();
        expireDate = UnityHelper.Find(MemberPageView.content, "MyPanel/ExpireDate").GetComponent<Text>();
        toggle = UnityHelper.Find(MemberPageView.content, "SelectPanel/Toggle").GetComponent<Toggle>();
        gameObjects[0].onClick.AddListener(delegate() {
            OpenUI("PrivilegeDetailUI");
            broadcast(PrivilegeType.FUPAN);
        });

        gameObjects[1].onClick.AddListener(delegate() {
            OpenUI("PrivilegeDetailUI");
            broadcast(PrivilegeType.FANBEI);
        });

        gameObjects[2].onClick.AddListener(delegate() {
            OpenUI("PrivilegeDetailUI");
            broadcast(PrivilegeType.JIANCUO);
        });

        gameObjects[3].onClick.AddListener(delegate() {
            OpenUI("PrivilegeDetailUI");
            broadcast(PrivilegeType.CHANGEWAN);
        });

        gameObjects[4].onClick.AddListener(delegate() {
            OpenUI("PrivilegeDetailUI");
            broadcast(PrivilegeType.OUTAD);
        });

        // The iOS and Android purchase-note links do the same thing: open PrivacyUI and send 3 for
        // the first text and 4 for the second.
        UnityHelper.Find(MemberPageView.content, "IOS/purchaseNotes/Text1").GetComponent<Button>().onClick.AddListener(delegate() {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast<int>(eEventType.MINE_PRIVACY, 3);
        });
        UnityHelper.Find(MemberPageView.content, "IOS/purchaseNotes/Text2").GetComponent<Button>().onClick.AddListener(delegate() {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast<int>(eEventType.MINE_PRIVACY, 4);
        });
        
        UnityHelper.Find(MemberPageView.content, "Android/purchaseNotes/Text1").GetComponent<Button>().onClick.AddListener(delegate() {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast<int>(eEventType.MINE_PRIVACY, 3);
        });
        UnityHelper.Find(MemberPageView.content, "Android/purchaseNotes/Text2").GetComponent<Button>().onClick.AddListener(delegate() {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast<int>(eEventType.MINE_PRIVACY, 4);
        });



        // Only one platform section is activated, and the scroll content height is set to fit it.
        // Android and any other platform use the Android section at slightly different heights,
        // and iOS uses a taller height.
        if (Application.platform == RuntimePlatform.Android)
        {
            UnityHelper.Find(MemberPageView.content, "Android").gameObject.SetActive(true);
            MemberPageView.content.sizeDelta = new Vector2(0, 2565);
            // On Android the auto-renew toggle is hidden and cleared here; getUserInfo only
            // re-shows it on iPhone, so it stays hidden on Android.
            toggle.gameObject.SetActive(false);
            toggle.isOn = false;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnityHelper.Find(MemberPageView.content, "IOS").gameObject.SetActive(true);
            MemberPageView.content.sizeDelta = new Vector2(0, 3965);
        }
        else
        {
            UnityHelper.Find(MemberPageView.content, "Android").gameObject.SetActive(true);
            MemberPageView.content.sizeDelta = new Vector2(0, 2615);
        }

        // The three zone buttons open the same SuperStorePanel and tell it which zone to show (0
        // course, 1 special, 2 super) and whether the store was entered from the home page.
        CoursePrefecture = UnityHelper.Find(transform, "MallPage/RechargeScrollView/Viewport/Content/CoursePrefecture").GetComponent<Button>();
        CoursePrefecture.onClick.AddListener(delegate(){
            OpenUI("SuperStorePanel");
            EventCenter.Broadcast<int,int>(eEventType.STORE_COURSE_SPICEAL_SUPER, 0, IsMain ? 1 : 0);
        });
        SpecialPrefecture = UnityHelper.Find(transform, "MallPage/RechargeScrollView/Viewport/Content/SpecialPrefecture").GetComponent<Button>();
        SpecialPrefecture.onClick.AddListener(delegate(){
            OpenUI("SuperStorePanel");
            EventCenter.Broadcast<int,int>(eEventType.STORE_COURSE_SPICEAL_SUPER, 1, IsMain ? 1 : 0);
        });
        SuperPrefecture = UnityHelper.Find(transform, "MallPage/RechargeScrollView/Viewport/Content/SuperPrefecture").GetComponent<Button>();
        SuperPrefecture.onClick.AddListener(delegate(){
            OpenUI("SuperStorePanel");
            EventCenter.Broadcast<int,int>(eEventType.STORE_COURSE_SPICEAL_SUPER, 2, IsMain ? 1 : 0);
        });
        SkinPrefecture = UnityHelper.Find(transform, "MallPage/RechargeScrollView/Viewport/Content/SkinPrefecture").GetComponent<Button>();
        // Acts as a toggle: if the current exUI is of the type named Skin_Panel, this store is
        // closed, otherwise Skin_Panel is opened.
        SkinPrefecture.onClick.AddListener(delegate(){
            if(exUI != null && exUI.GetType() == Type.GetType("Skin_Panel"))
            {
                CloseUI();
            }
            else
            {
                OpenUI("Skin_Panel");
            }
        });

        // With paying turned off, the parent of the Mall tab button is hidden. That parent is the
        // SelectTab object that holds all three tab buttons.
        if (Global_Data.Instance.isNoPay)
        {
            barButtons[0].transform.parent.gameObject.SetActive(false);
        }

        // Lets other screens pick the starting tab; see setCurTab for how the event's int maps to
        // a tab.
        EventCenter.AddListener<int, bool>(eEventType.STORETYPE, setCurTab);
    }
    /// <summary>
    /// Sends the chosen privilege together with the IAP manager's current product id and its text
    /// label, so the detail UI can show the same purchase offer.
    /// </summary>
    private void broadcast(PrivilegeType type)
    {
        string id = mgr.productId;
        string str =mgr.kaitongText.text;
        EventCenter.Broadcast<PrivilegeType, string,string>(eEventType.PRIVILEGEDETAIL, type,id, str);
    }

    /// <summary>
    /// Highlights the entry at index by swapping the visibility of its first two children and
    /// tinting its label, and resets the others. The loop covers entries 0 to 3.
    /// </summary>
    private void setInit(PrivilegeType type,int index)
    {
        curType = type;
        for (int i = 0; i < 4; i++)
        {
            if (i == index)
            {
                gameObjects[i].transform.GetChild(0).gameObject.SetActive(false);
                gameObjects[i].transform.GetChild(1).gameObject.SetActive(true);
                gameObjects[i].transform.GetChild(2).GetComponent<Text>().color = new Color(0.90588236f, 0.7607843f, 0.5692308f,1f);
            }
            else
            {
                gameObjects[i].transform.GetChild(0).gameObject.SetActive(true);
                gameObjects[i].transform.GetChild(1).gameObject.SetActive(false);
                gameObjects[i].transform.GetChild(2).GetComponent<Text>().color = new Color(0.5411765f, 0.5686275f, 0.6f, 1f);
            }
        }
    }

    /// <summary>
    /// The event's type is offset by one, so -1 selects Mall, 0 Recharge and 1 Member. For example,
    /// type 1 with isMain true opens the Member tab and makes later zone broadcasts send 1.
    /// </summary>
    private void setCurTab(int  type,bool isMain)
    {
        IsMain = isMain;
        onBarBtnClick(type+1);
    }

    /// <summary>
    /// Switches the highlighted tab and the visible page, logs a page-begin event, and resets
    /// scroll positions. i must be 0, 1 or 2, since it indexes barButtons.
    /// </summary>
    private void onBarBtnClick(int i)
    {
        // Re-selecting the current tab does nothing, so the scroll reset and mgr.init below run
        // only on a real change.
        if (curIndex == i)
            return;

        // Before any tab is chosen curIndex is -1, so the Mall button, which starts highlighted,
        // is reset in its place.
        if (curIndex >= 0)
        {
            barButtons[curIndex].transform.GetChild(0).gameObject.SetActive(false);
            barButtons[curIndex].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8A9199");
        }
        else
        {
            barButtons[0].transform.GetChild(0).gameObject.SetActive(false);
            barButtons[0].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8A9199");
        }


        // Updated before the new button is styled, so a repeated call with the same i returns
        // early.
        curIndex = i;

        barButtons[i].transform.GetChild(0).gameObject.SetActive(true);
        barButtons[i].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181F6");

        // A normalized position of 1 puts a vertical scroll view at its top. The first two tabs
        // reset the IAP manager's scroll view and the member tab resets its own page.
        if (i == 0)
        {
            TalkingdataManager.Instance.PageBegin("Store_Panel_Mall");
            Mall.gameObject.SetActive(true);
            this.Recharge.gameObject.SetActive(false);
            Member.gameObject.SetActive(false);
            mgr.scrollView.verticalNormalizedPosition = 1;
        }
        else if (i == 1)
        {
            TalkingdataManager.Instance.PageBegin("Store_Panel_Recharge");
            Mall.gameObject.SetActive(false);
            this.Recharge.gameObject.SetActive(true);
            Member.gameObject.SetActive(false);
            mgr.scrollView.verticalNormalizedPosition = 1;
        }
        else 
        {
            TalkingdataManager.Instance.PageBegin("Store_Panel_Vip");
            Mall.gameObject.SetActive(false);
            this.Recharge.gameObject.SetActive(false);
            Member.gameObject.SetActive(true);
            MemberPageView.verticalNormalizedPosition = 1;
            // A horizontal normalized position of 1 scrolls the VIP strip to its right end before
            // the IAP manager is initialised for this tab.
            mgr.scrollVip.horizontalNormalizedPosition = 1;
            mgr.init();
        }
    }


    void Start()
    {
    }

    /// <summary>
    /// Requests the user's main info asynchronously. The callback fills the profile panel, so the
    /// labels keep their old values until it returns, and nothing changes on a null result.
    /// </summary>
    private void getUserInfo()
    {
        MineController.Instance.getUserMainInfo(this, null, data =>
         {
             if (data != null)
             {
                 string nameStr;
                 // A name takes priority over unionCode; if neither key exists, NickName keeps its
                 // current text.
                 if (CommonUtil.hasKey(data, "name"))
                 {
                     nameStr = data["name"].ToString();
                     NickName.text = nameStr;
                 }
                 else if (CommonUtil.hasKey(data, "unionCode"))
                 {
                     string unionCode = data["unionCode"].ToString();
                     NickName.text = unionCode;
                 }
                 string iconPathStr = "";
                 if (CommonUtil.hasKey(data, "iconPath"))
                 {
                     iconPathStr = data["iconPath"].ToString();
                 }
                 // Three cases show the upgrade prompt with the toggle on iPhone: no vip object,
                 // no enddate key, or a null end date. An end date shows the formatted expiry
                 // instead.
                 if (CommonUtil.hasKey(data, "vip"))
                 {
                     JsonData vipData = data["vip"];
                     if (CommonUtil.hasKey(vipData, "enddate"))
                     {
                         string endDate = vipData["enddate"].ToString();
                         if (endDate != null)
                         {
                             expireDate.gameObject.SetActive(true);
                             // enddate is parsed as a long and converted to a date shown as
                             // yyyy-MM-dd, followed by the expiry suffix; a non-numeric value
                             // makes long.Parse throw.
                             expireDate.text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(endDate)), "yyyy-MM-dd") + "到期";
                             expireDate.fontSize = 30;
                             expireDate.color = Color_Table.GetColor("#D4D4D4");
                         }
                         else 
                         {
                             expireDate.text = "升级为VIP会员";
                             expireDate.fontSize = 40;
                             expireDate.color = Color.white;
                             if (Application.platform == RuntimePlatform.IPhonePlayer)
                             {
                                 toggle.gameObject.SetActive(true);
                             }
                         }
                     }
                     else
                     {
                         expireDate.text = "升级为VIP会员";
                         expireDate.fontSize = 40;
                         expireDate.color = Color.white;
                         if (Application.platform == RuntimePlatform.IPhonePlayer)
                         {
                             toggle.gameObject.SetActive(true);
                         }
                     }
                     // Runs after the expiry text is set, so the auto-renew suffix is appended to
                     // whichever text was chosen above. Any vipType containing "renew" also hides
                     // and clears the toggle.
                     if (CommonUtil.hasKey(vipData, "vipType"))
                     {
                         if (vipData["vipType"].ToString().Contains("renew"))
                         {
                             autoText.gameObject.SetActive(true);
                             expireDate.text += "（已开通自动续费）";
                             toggle.gameObject.SetActive(false);
                             toggle.isOn = false;
                         }
                         else
                         {
                             if (Application.platform == RuntimePlatform.IPhonePlayer)
                             {
                                 toggle.gameObject.SetActive(true);
                             }
                         }
                     }
                 }
                 else 
                 {
                     expireDate.text = "升级为VIP会员";
                     expireDate.fontSize = 40;
                     expireDate.color = Color.white;
                     if (Application.platform == RuntimePlatform.IPhonePlayer)
                     {
                         toggle.gameObject.SetActive(true);
                     }
                 }
                 // An empty or missing iconPath falls back to the default image in the same atlas.
                 if (!string.IsNullOrEmpty(iconPathStr))
                 {
                     headPath.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", iconPathStr);
                 }
                 else
                 {
                     headPath.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
                 }
                 // The received data is passed on to the local user store after the UI is filled.
                 MineController.Instance.updateUserDb(data);
             }
         });
    }

    /// <summary>
    /// On Android the Escape key closes the store unless isMain is set.
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !this.isMain)
            {
                CloseUI();
            }
        }
    }

    /// <summary>
    /// Runs on every enable, so the profile and VIP state are fetched again each time the store is
    /// shown; with paying turned off, no request is made.
    /// </summary>
    public void OnEnable()
    {
        if (!Global_Data.Instance.isNoPay)
        {
            getUserInfo();
        }
    }


    public void OnDisable() 
    { 
        
    }

    /// <summary>
    /// Maps each PrivilegeType to its entry index 0 to 4 and forwards both to setInit; other values
    /// change nothing.
    /// </summary>
    private void initPrivilege(PrivilegeType privilegeType)
    {
        if (privilegeType == PrivilegeType.FUPAN)
        {
            setInit(PrivilegeType.FUPAN, 0);
        }
        else if(privilegeType == PrivilegeType.FANBEI)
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
}
