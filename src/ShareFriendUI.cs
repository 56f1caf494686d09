/*
 * Drives a share-with-friends reward screen: on enable it asks the server for the user's invite
 * code, invited-friend count and coupon rows, and fills up to fifteen pre-built list slots as
 * claimed, claimable or locked. Tapping a claimable row either posts a claim request or, for
 * coupon ids 14 and 15, opens a group-join popup instead. A share overlay can draw a QR code from
 * the locally stored user record, or hand the invite code to another screen through a broadcast
 * event. Overlays close on tap or on the Android back key, and closing the QR view runs the server
 * refresh again.
 */
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using System.Data;
using ZXing;
using ZXing.QrCode;
using Soduko.Sql;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using Soduko.Controller;

public class ShareFriendUI : BaseUI {

    //奖券数量
    private const int ticket_num = 15;
    /// <summary>
    /// Parallel arrays indexed by slot: slot i holds the i-th child of the scroll content as found
    /// in Awake. Because they hold references, later SetAsLastSibling moves change the on-screen
    /// order but not which index a row belongs to.
    /// </summary>
    private GameObject[] ticket = new GameObject[ticket_num];
    private Image[] ticket_type = new Image[ticket_num];
    private Button[] ticket_button = new Button[ticket_num];
    private Text[] ticket_name = new Text[ticket_num];
    private Text[] ticket_info = new Text[ticket_num];
    /// <summary>
    /// Filled by OnEnable for active slots only; couponState is true when the row is unclaimed and
    /// the friend count has reached the row's threshold.
    /// </summary>
    private int[] couponId = new int[ticket_num];
    private bool[] couponState = new bool[ticket_num];
    private Text peopleText;
    /// <summary>
    /// Invited-friend count parsed from the server's "number" field; if that field is empty the
    /// value from the previous refresh (initially 0) is kept.
    /// </summary>
    private int Pnum;
    private ScrollRect ScrollView;

    //分享按钮
    private Button SendShare;
    //规则按钮
    private Button guize;
    //填写邀请码按钮
    private Button inputcode;
    //规则背景
    private Button BG;
    private RectTransform Panel;

    //分享战场的背景
    private Button BG2;
    //领取二维码
    private Button QRBtn;
    //打开分享
    private Button ShareBtn;
    private GameObject QRKuang;
    //二维码
    private RawImage QRImage;
    private Image Head;
    private Text Name;
    //邀请码
    private string FriendCode = "";
    /// <summary>
    /// A single 512x512 texture that every generated QR code overwrites and reuses.
    /// </summary>
    private Texture2D encoded;
    /// <summary>
    /// Maps a coupon's rewardType to the numeric suffix of its logo sprite name; several types
    /// share a suffix. A rewardType missing from this map makes the Dictionary indexer in OnEnable
    /// throw KeyNotFoundException.
    /// </summary>
    private Dictionary<string, int> logoIndex = new Dictionary<string, int>();


    //QQQun弹弹窗
    private GameObject BG3;
    private Button BG3Btn;
    private Button QQQunSure;
    /// <summary>
    /// Chooses what the popup's Sure button does: true tries the native group join, false copies
    /// the group number. onClick sets it to true, and a failed join sets it back to false.
    /// </summary>
    private bool haveQQ;

    public void Awake(){

        //生成二维码
        encoded = new Texture2D(512, 512);
        logoIndex.Add("vip",3);
        logoIndex.Add("ticket",1);
        logoIndex.Add("object",2);
        logoIndex.Add("book",0);
        logoIndex.Add("course",0);
        logoIndex.Add("gameway",2);

        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("Titel/return_Button", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            CloseUI();
        });

        ScrollView = UnityHelper.Find(transform,"Scroll View").GetComponent<ScrollRect>();
        peopleText = UnityHelper.Find(transform, "friendNum").GetComponent<Text>();
        // Expects the scroll content to have at least fifteen children, each with image, button,
        // name text and info text as children 0 to 3 in that order.
        for (int i = 0; i < ticket_num; i++)
        {
            ticket[i] = ScrollView.content.GetChild(i).gameObject;
            ticket[i].SetActive(false);
            ticket_type[i] = ticket[i].transform.GetChild(0).GetComponent<Image>();
            ticket_button[i] = ticket[i].transform.GetChild(1).GetComponent<Button>();
            // Copying i gives each listener its own slot number; a lambda that captured the
            // for-loop variable would see its final value, 15, on every click.
            int index = i;
            ticket_button[i].onClick.AddListener(()=> 
            {
                onClick(index);
            });
            ticket_name[i] = ticket[i].transform.GetChild(2).GetComponent<Text>();
            ticket_info[i] = ticket[i].transform.GetChild(3).GetComponent<Text>();
        }

        //分享好友
        SendShare = UnityHelper.Find(transform, "SendButton").GetComponent<Button>();
        // BG2 is only assigned further down, but this runs on click, after Awake has finished.
        SendShare.onClick.AddListener(delegate {
            BG2.gameObject.SetActive(true);
        });
        //领取二维码
        BG2 = UnityHelper.Find(transform, "BG2").GetComponent<Button>();
        // Closing the overlay while the QR frame is open refreshes the list data, then hides the
        // frame so the next open starts on the button panel.
        BG2.onClick.AddListener(delegate {
            BG2.gameObject.SetActive(false);
            if (QRKuang.activeSelf)
            {
                OnEnable();
            }
            QRKuang.SetActive(false);
        });
        QRBtn = UnityHelper.Find(transform, "BG2/Kuang/QRBtn").GetComponent<Button>();
        QRBtn.onClick.AddListener(delegate
        {
            QRKuang.SetActive(true);
            //链接数据库
            bool ret = DBManager.Instance.OpenSQLite("sqlite4unity");
            JsonData jsonData = null;
            if (ret)
            {
                IDataReader reader = DBManager.Instance.ReadFullTable("user");
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        string ju = reader.GetString(reader.GetOrdinal("userInfo"));
                        // With empty stored user info, the name, head and QR code are left as they
                        // were.
                        if (string.IsNullOrEmpty(ju))
                        {
                            break;
                        }
                        jsonData = JsonMapper.ToObject(ju);
                        if (jsonData.hasKey("name"))
                        {
                            Name.text = jsonData["name"].ToString();
                        }
                        if (jsonData.hasKey("iconPath"))
                        {
                            Head.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", jsonData["iconPath"].ToString());
                        }
                        else
                        {
                            Head.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
                        }
                        // A QR code is drawn only when the stored record has a unionCode key. The
                        // code appended to the link is FriendCode from the last server refresh, so
                        // it is empty if no refresh has succeeded yet.
                        if (!jsonData.hasKey("unionCode"))
                        {
                            break;
                        }
                        Btn_CreatQr("https://sudoku.example/app/config/getDownloadPage?code=" + FriendCode);
                        break;
                    }
                }
                DBManager.Instance.CloseConnection();
            }
        });
        ShareBtn = UnityHelper.Find(transform, "BG2/Kuang/ShareBtn").GetComponent<Button>();
        ShareBtn.onClick.AddListener(delegate
        {
            // Without an invite code from the server, sharing is ignored and the overlay stays
            // open.
            if (string.IsNullOrEmpty(FriendCode))
            {
                return;
            }
            BG2.gameObject.SetActive(false);
            OpenUI("ShareUI");
            EventCenter.Broadcast(eEventType.SHAREFRIEND, FriendCode);
        });
        // These references are resolved after the listeners above are registered; the listeners
        // use them only when clicked.
        QRKuang = UnityHelper.Find(transform, "BG2/QRKuang").gameObject;
        QRImage = UnityHelper.Find(transform, "BG2/QRKuang/RawImage").GetComponent<RawImage>();
        Head = UnityHelper.Find(transform, "BG2/QRKuang/PlayerHead").GetComponent<Image>();
        Name = UnityHelper.Find(transform, "BG2/QRKuang/PlayerHead").GetChild(0).GetComponent<Text>();

        //点击规则按钮
        guize = UnityHelper.Find(transform, "guize").GetComponent<Button>();
        guize.onClick.AddListener(delegate {
            BG.gameObject.SetActive(true);
        });
        //点击输入邀请码
        inputcode = UnityHelper.Find(transform, "inputcode").GetComponent<Button>();
        inputcode.onClick.AddListener(delegate {
            OpenUI("InvitationCodeUI");
            EventCenter.Broadcast(eEventType.CODE_TYPE,1);
        });

        //关闭规则背景
        BG = UnityHelper.Find(transform, "BG").GetComponent<Button>();
        BG.onClick.AddListener(delegate {
            BG.gameObject.SetActive(false);
        });
        Panel= UnityHelper.Find(transform, "Panel").GetComponent<RectTransform>();
        // On iPhone X layouts the panel's top edge is moved 72 units below its parent's top.
        if (ADManager.Instance.isIphoneX())
        {
            Panel.offsetMax = new Vector2(0, -72);
        }

        //申请入群弹窗
        BG3 = UnityHelper.Find(transform, "BG3").gameObject;
        BG3Btn = UnityHelper.Find(transform, "BG3/BlackBtn").GetComponent<Button>();
        BG3Btn.onClick.AddListener(delegate {
            BG3.SetActive(false);
        });
        QQQunSure = UnityHelper.Find(transform, "BG3/WriteBG/Sure").GetComponent<Button>();
        QQQunSure.onClick.AddListener(delegate {
            if (haveQQ)
            {
                //检查QQ是否安装
                AndroidJavaObject CurrentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                // Calls a joinQQGroup Java method on the current Android activity. When it returns
                // false, the popup switches to copy mode and relabels the Sure button.
                bool joined=CurrentActivity.Call<bool>("joinQQGroup", "YOUR_QQ_GROUP_KEY");
                if (joined)
                {
                    BG3.gameObject.SetActive(false);
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowTips("请检查QQ是否已安装");
                    haveQQ = false;
                    QQQunSure.transform.GetChild(0).GetComponent<Text>().text = "复制群号";
                }
            }
            else
            {
                UIFrameWork.UIManager.instance.ShowTips("群号已复制到粘贴板");
                // Copy mode writes the group number to the system clipboard.
                GUIUtility.systemCopyBuffer = "000000000";
            }
        });
    }

    /// <summary>
    /// Fills the shared texture with the QR pixels; Apply uploads the new pixels, and without it
    /// the RawImage would keep showing the old contents.
    /// </summary>
    public void Btn_CreatQr(string str)
    {
        Color32[] _encoded = Encode(str, encoded.width, encoded.height);
        encoded.SetPixels32(_encoded);
        encoded.Apply();
        QRImage.texture = encoded;
    }

    /// <summary>
    /// Uses ZXing to return a width*height pixel array, so passing the texture's own size keeps the
    /// length equal to what SetPixels32 needs.
    /// </summary>
    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        BarcodeWriter writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }

    /// <summary>
    /// Locked rows only show a hint. Claimable rows with id 14 or 15 open the group popup in join
    /// mode, and any other claimable row posts a claim for its couponId.
    /// </summary>
    private void onClick(int index)
    {
        Debuger.Log(1111111111111);
        if (couponState[index])
        {
            // ticket_num is 15, so this matches coupon ids 14 and 15.
            if(couponId[index] == 14||couponId[index]== ticket_num)
            {
                haveQQ = true;
                QQQunSure.transform.GetChild(0).GetComponent<Text>().text = "马上进群";
                BG3.gameObject.SetActive(true);
            }
            else
            {
                //领取
                Dictionary<string, object> param1 = new Dictionary<string, object>();
                param1.Add("couponId", couponId[index]);
                AchieveService.receivePopularizeNumSrc(this, param1, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        UIManager.instance.ShowTips("领取成功，请前往卡包页面使用已领取的卡券");
                        // After a claim, the button is disabled and every active disabled row is
                        // moved to the bottom in slot order. For example, with four rows where 0
                        // and 2 are claimed, the order becomes 1, 3, 0, 2.
                        ticket_button[index].interactable = false;
                        //置底
                        for (int i = 0; i < ticket_num; i++)
                        {
                            if (ticket[i].activeSelf&& !ticket_button[i].interactable)
                            {
                                ticket[i].transform.SetAsLastSibling();
                            }
                        }
                    }
                    else
                    {
                        UIManager.instance.ShowTips("领取失败");
                    }
                });
            }
        }
        else
        {
            UIManager.instance.ShowTips("完成分享任务即可领取");
        }
    }
    /// <summary>
    /// Unity calls this each time the screen is enabled, and the BG2 close paths call it directly
    /// to refresh. The invite-code button stays hidden until the response decides whether to show
    /// it.
    /// </summary>
    private void OnEnable()
    {
        inputcode.gameObject.SetActive(false);

        //请求奖券数量
        Dictionary<string, object> param = new Dictionary<string, object>();
        // Asks only for this fixed set of coupon ids.
        param.Add("couponIds", "1,2,3,4,14,15");
        AchieveService.findUserPopularizeNumById(this, param, (object obj) => {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData jd = (JsonData)obj;
                Debuger.Log(jd.ToJson());
                // With an "installation" object, the invite-code button is shown unless its
                // comma-separated "var" list contains the version string checked below, or always
                // if "var" is absent; with no "installation" key it stays hidden.
                if (jd.hasKey("installation"))
                {
                    if (jd["installation"].hasKey("var"))
                    {
                        string[] vers = jd["installation"]["var"].ToString().Split(',');
                        // 是否显示输入邀请码
                        bool show = true;
                        for (int i = 0; i < vers.Length; i++)
                        {
                            if (vers[i].Equals("1.3.21"))
                            {
                                Debuger.Log(vers[i]);
                                show = false;
                                break;
                            }
                        }
                        inputcode.gameObject.SetActive(show);
                    }
                    else
                    {
                        inputcode.gameObject.SetActive(true);
                    }
                }
                FriendCode = jd["popularizeNum"].ToString();
                Debuger.Log("邀请码"+FriendCode);
                int count = jd["coupons"].Count;
                peopleText.text = jd["number"].ToString();
                if (!string.IsNullOrEmpty(peopleText.text))
                {
                    // int.Parse throws FormatException for non-numeric text; an empty count leaves
                    // Pnum unchanged.
                    Pnum = int.Parse(peopleText.text);
                }
                for(int i = 0; i < ticket_num; i++)
                {
                    if (i < count)
                    {
                        ticket[i].SetActive(true);
                        ticket_type[i].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_sharefriend_logo_"+ logoIndex[jd["coupons"][i]["rewardType"].ToString()]);
                        ticket_type[i].SetNativeSize();
                        ticket_name[i].text = jd["coupons"][i]["name"].ToString();
                        ticket_info[i].text = "邀请"+jd["coupons"][i]["var1"].ToString()+"人获得此奖励";
                        // var1 is the number of invited friends the row needs. With Pnum 3, a row
                        // needing 5 gets the "no" sprite and is locked, while a row needing 2 gets
                        // the "yes" sprite and is claimable.
                        int times = int.Parse(jd["coupons"][i]["var1"].ToString());
                        // A couponUserId means the coupon was already claimed, so the button is
                        // disabled; couponState is not touched in this branch.
                        if (jd["coupons"][i].hasKey("couponUserId"))
                        {
                            ticket_button[i].interactable = false;
                        }
                        else
                        {
                            ticket_button[i].interactable = true;
                            if (Pnum >= times)
                            {
                                ticket_button[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "button_sharefriend_yes");
                                couponState[i] = true;
                            }
                            else
                            {
                                ticket_button[i].image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "button_sharefriend_no");
                                couponState[i] = false;
                            }
                        }
                        couponId[i] = int.Parse(jd["coupons"][i]["couponId"].ToString());
                    }
                    else
                    {
                        ticket[i].SetActive(false);
                    }
                }
                // The content height is 20 plus 242 per row, so 4 rows give 988; a width of 0
                // leaves the width to the anchors.
                ScrollView.content.sizeDelta = new Vector2(0,20+ 242*count);

                //置底
                for (int i = 0; i < count; i++)
                {
                    if (ticket[i].activeSelf && !ticket_button[i].interactable)
                    {
                        ticket[i].transform.SetAsLastSibling();
                    }
                }
            }
            else
            {
                Debuger.Log("获取任务失败");
            }
        });

    }
    // Use this for initialization
    void Start () {

    }

    void Update()
    {
        // The back key is handled only on Android. It closes the topmost overlay in the order
        // share, group popup, rules, and closes the screen when none is open; the share branch
        // repeats BG2's click handler.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (BG2.gameObject.activeSelf)
                {
                    BG2.gameObject.SetActive(false);
                    if (QRKuang.activeSelf)
                    {
                        OnEnable();
                    }
                    QRKuang.SetActive(false);
                }
                else if(BG3.gameObject.activeSelf)
                {
                    BG3.SetActive(false);
                }
                else if (BG.gameObject.activeSelf)
                {
                    BG.gameObject.SetActive(false);
                }
                else
                {
                    CloseUI();
                }
            }
        }
    }
}
