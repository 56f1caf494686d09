/*
 * Runs a pop-up that unlocks a single course section for trial, either through a rewarded video or
 * by paying diamonds, and can also jump to the full chapter purchase screen. Awake binds every
 * button once and subscribes to three events. Each event handler shows one of the three sub-panels
 * under BuyKuang and stores its target in now_cab or now_sect, and the button handlers read that
 * target later. Handlers check now_cab before now_sect, so an advertising-button target wins when
 * both are set. A successful unlock fetches the section steps, shows Course_Panel and broadcasts
 * GET_SECTION_STEP with a Section and the server response.
 */
using UIFrameWork;
using Soduko.Tool;
using Soduko.Service;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using DG.Tweening;

public
    class TryCourseUI : BaseUI
{

    public Button BG;
    public GameObject One;
    public Button Moive;
    public Button Buy;
    public Text zuanshiNum;
    public Text yourNum;
    /// <summary>
    /// The player's diamond balance as last parsed from the server. onTryCourese1 resets it to 0
    /// until the money request returns, so a Buy tap before the reply takes the not-enough-diamonds
    /// path whenever the unlock price is above zero.
    /// </summary>
    public int zuanshiIndex;
    /// <summary>
    /// Sends the player to the chapter purchase screen. It is wired the same way as TwoYes.
    /// </summary>
    Button BuyAll;

    public GameObject Two;
    public Button TwoYes;
    public Button TwoNo;

    public GameObject Three;
    public Button ThreeYes;
    public Button ThreeNo;

    void Awake()
    {
        // Tells the UI framework to show this form as a pop-up with normal show mode and the
        // lucency setting.
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // Tapping the background closes the pop-up without unlocking anything.
        BG = UnityHelper.Find(transform, "BG").GetComponent<Button>();
        BG.onClick.AddListener(delegate () {
            CloseUI();
        });

        //广告按钮
        One = UnityHelper.Find(transform, "BuyKuang/1").gameObject;
        Moive = UnityHelper.Find(transform, "BuyKuang/1/Moive").GetComponent<Button>();
        Moive.onClick.AddListener(delegate () {
            // When isShanhu is set and the app is not on iPhone, the ad is requested from the
            // current Android activity's onAD method, passing this GameObject's name and 0.
            // Otherwise ADManager plays the ad and its result is routed to onADClose or
            // onADFailed.
            if (ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call("onAD", this.name, 0);
            }
            else
            {
                ADManager.Instance.Play(delegate (bool succ)
                {
                    if (succ)
                    {
                        // Success goes through onADClose, which reloads an ad and then unlocks the
                        // section through CloseVedio.
                        onADClose("");
                    }
                    else
                    {
                        onADFailed("");
                    }
                });
            }
        });

        Buy = UnityHelper.Find(transform, "BuyKuang/1/Buy").GetComponent<Button>();
        Buy.onClick.AddListener(delegate () {
            if (now_cab != null)
            {
                // Price check against the cached balance. With unLockWay 20, a balance of 25
                // proceeds to tryCourse and a balance of 10 falls to the else branch.
                if (zuanshiIndex >= now_cab.unLockWay)
                {
                    //进行购买
                    Dictionary<string, object> says = new Dictionary<string, object>();
                    says.Add("sectionId", now_cab.sectionId);
                    // Two requests in sequence: the section steps are requested only after
                    // tryCourse reports success, so a failed trial call never opens Course_Panel.
                    CourseService.tryCourse(this, says, (object obj_zhifu) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj_zhifu))
                        {
                            // Analytics event name built from the section name, for example
                            // "Course_" + name + "_try_buy".
                            TalkingdataManager.Instance.Event("Course_" + now_cab.sectionName + "_try_buy");
                            Dictionary<string, object> says2 = new Dictionary<string, object>();
                            says2.Add("sectionId", now_cab.sectionId);
                            CourseService.getCourseSectionStep(this, says2, (object obj) =>
                            {
                                if ("success" == CommonUtil.getStatus(obj))
                                {
                                    //成功:进入课程界面;
                                    CloseUI();
                                    UIManager.instance.ShowUI("Course_Panel");

                                    // GET_SECTION_STEP carries a Section, so one is assembled from
                                    // the advertising button's fields and marked with isTry and
                                    // isAdvertising.
                                    Section sect = new Section();
                                    sect.sectionId = now_cab.sectionId;
                                    sect.chapterId = now_cab.chapterId;
                                    sect.path1 = now_cab.pathId;
                                    sect.toChapterId = now_cab.TochapterId;
                                    sect.toSectionId = now_cab.TosectionId;
                                    sect.name = now_cab.sectionName;
                                    sect.unLockWay = now_cab.unLockWay;
                                    sect.isTry = true;
                                    sect.isAdvertising = true;

                                    EventCenter.Broadcast(eEventType.GET_SECTION_STEP, sect, obj);
                                }
                                else
                                {
                                    UIManager.instance.ShowTips("获取失败");
                                    Debuger.Log("获取失败");
                                }
                            });
                        }
                        else
                        {
                            UIManager.instance.ShowTips("试看失败");
                        }
                    });

                }
                else
                {
                    // Not enough diamonds: if isNoPay is set, the diamond panel opens and
                    // ON_UPDATE names this UI as the caller. Otherwise NoMoneyUI opens. Both cases
                    // close this pop-up first.
                    if (Global_Data.Instance.isNoPay)
                    {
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
            }
            else if (now_sect != null)
            {
                // Same flow as the advertising-button branch, but the stored Section is broadcast
                // as it is, with no flags changed.
                if (zuanshiIndex >= now_sect.unLockWay)
                {
                    //进行购买
                    Dictionary<string, object> says = new Dictionary<string, object>();
                    says.Add("sectionId", now_sect.sectionId);
                    CourseService.tryCourse(this, says, (object obj_zhifu) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj_zhifu))
                        {
                            TalkingdataManager.Instance.Event("Course_" + now_sect.name + "_try_buy");
                            Dictionary<string, object> says2 = new Dictionary<string, object>();
                            says2.Add("sectionId", now_sect.sectionId);
                            CourseService.getCourseSectionStep(this, says2, (object obj) =>
                            {
                                if ("success" == CommonUtil.getStatus(obj))
                                {
                                    //成功:进入课程界面;
                                    CloseUI();
                                    UIManager.instance.ShowUI("Course_Panel");

                                    EventCenter.Broadcast(eEventType.GET_SECTION_STEP, now_sect, obj);
                                }
                                else
                                {
                                    UIManager.instance.ShowTips("获取失败");
                                    Debuger.Log("获取失败");
                                }
                            });

                        }
                    });

                }
                else
                {
                    if (Global_Data.Instance.isNoPay)
                    {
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
            }
        });
        zuanshiNum = UnityHelper.Find(transform, "BuyKuang/1/zuanshiNum").GetComponent<Text>();
        yourNum = UnityHelper.Find(transform, "BuyKuang/1/yourNum").GetComponent<Text>();

        // Requests the chapter's sections by chapterId and, on success, opens Purchase_Panel over
        // Main_Panel. PURCHASE_DATE carries the matching Chapter and the response.
        BuyAll = UnityHelper.Find(transform, "BuyKuang/1/BuyAll").GetComponent<Button>();
        BuyAll.onClick.AddListener(delegate () {
            if (now_cab != null)
            {
                Dictionary<string, object> says = new Dictionary<string, object>();
                says.Add("chapterId", now_cab.chapterId);
                CourseService.getCourseSection(this, says, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        CloseUI();
                        UIManager.instance.ShowUI("Purchase_Panel", "Main_Panel");
                        // chapterId is a string that int.Parse converts for the lookup, so it must
                        // be numeric. List.Find returns null when no chapter matches, and that
                        // null is what gets broadcast.
                        Chapter chap = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(now_cab.chapterId));
                        EventCenter.Broadcast(eEventType.PURCHASE_DATE, chap, obj, "");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                });
            }
            else if (now_sect != null)
            {
                Dictionary<string, object> says = new Dictionary<string, object>();
                says.Add("chapterId", now_sect.chapterId);
                CourseService.getCourseSection(this, says, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        CloseUI();
                        UIManager.instance.ShowUI("Purchase_Panel", "Main_Panel");
                        Chapter chap = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(now_sect.chapterId));
                        EventCenter.Broadcast(eEventType.PURCHASE_DATE, chap, obj, "");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                });
            }
        });

        // Sub-panel 2 is a yes/no prompt. Yes repeats the BuyAll purchase-screen flow and No only
        // closes.
        Two = UnityHelper.Find(transform, "BuyKuang/2").gameObject;
        TwoYes = UnityHelper.Find(transform, "BuyKuang/2/Yes").GetComponent<Button>();
        TwoYes.onClick.AddListener(delegate () {
            if (now_cab != null)
            {
                Dictionary<string, object> says = new Dictionary<string, object>();
                says.Add("chapterId", now_cab.chapterId);
                CourseService.getCourseSection(this, says, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        CloseUI();
                        UIManager.instance.ShowUI("Purchase_Panel", "Main_Panel");
                        Chapter chap = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(now_cab.chapterId));
                        EventCenter.Broadcast(eEventType.PURCHASE_DATE, chap, obj, "");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                });
            }
            else if (now_sect != null)
            {
                Dictionary<string, object> says = new Dictionary<string, object>();
                says.Add("chapterId", now_sect.chapterId);
                CourseService.getCourseSection(this, says, (object obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        CloseUI();
                        UIManager.instance.ShowUI("Purchase_Panel", "Main_Panel");
                        Chapter chap = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(now_sect.chapterId));
                        EventCenter.Broadcast(eEventType.PURCHASE_DATE, chap, obj, "");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                        Debuger.Log("获取失败");
                    }
                });
            }
        });
        TwoNo = UnityHelper.Find(transform, "BuyKuang/2/No").GetComponent<Button>();
        TwoNo.onClick.AddListener(delegate () {
            CloseUI();
        });

        // Sub-panel 3 works only from now_sect, which onTryCourese3 always sets while clearing
        // now_cab.
        Three = UnityHelper.Find(transform, "BuyKuang/3").gameObject;
        ThreeYes = UnityHelper.Find(transform, "BuyKuang/3/Yes").GetComponent<Button>();
        ThreeYes.onClick.AddListener(delegate () {

            Dictionary<string, object> says = new Dictionary<string, object>();
            says.Add("chapterId", now_sect.chapterId);
            CourseService.getCourseSection(this, says, (object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    CloseUI();
                    UIManager.instance.ShowUI("Purchase_Panel", "Main_Panel");
                    Chapter chap = Global_Data.Instance.Chapter_List.Find(a => a.chapterId == int.Parse(now_sect.chapterId));
                    EventCenter.Broadcast(eEventType.PURCHASE_DATE, chap, obj, "");
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        });
        ThreeNo = UnityHelper.Find(transform, "BuyKuang/3/No").GetComponent<Button>();
        ThreeNo.onClick.AddListener(delegate () {
            CloseUI();
        });

        //免费试玩广告里的
        EventCenter.AddListener<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_1, onTryCourese1);
        EventCenter.AddListener<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_2, onTryCourese2);
        EventCenter.AddListener<Section>(eEventType.TRY_COURSE_3, onTryCourese3);
    }
    /// <summary>
    /// Lets the Android back key close the pop-up on every frame it is pressed.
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
    /// <summary>
    /// Shows sub-panel 1 and records the target. A non-null cab takes priority. A Section alone
    /// also clears now_cab so later handlers pick the Section branch. The price label shows
    /// unLockWay, and the balance is then fetched asynchronously.
    /// </summary>
    private void onTryCourese1(CouresAdvertising_Button cab, Section sec)
    {
        One.SetActive(true);
        Two.SetActive(false);
        Three.SetActive(false);
        if (cab != null)
        {
            now_cab = cab;
            zuanshiNum.text = now_cab.unLockWay.ToString();
        }
        else if (sec != null)
        {
            now_cab = null;
            now_sect = sec;
            zuanshiNum.text = now_sect.unLockWay.ToString();
        }

        zuanshiIndex = 0;
        // Placeholder balance text shown until the money request answers. If the request fails,
        // the text and the zero balance stay.
        yourNum.text = "你当前拥有钻石：-";

        UserService.findUserMoneyByUserId(this, null, (object moneyObj) =>
        {
            if ("success" == CommonUtil.getStatus(moneyObj))
            {
                JsonData jd = (JsonData)moneyObj;
                // The balance is read from money.userMoney in the JSON reply. The value is turned
                // into a string by concatenating it with an empty string before int.Parse. For
                // example, a userMoney of 30 sets zuanshiIndex to 30 and the label to that number.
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
    /// <summary>
    /// Shows the yes/no sub-panel 2 and records the target the same way as onTryCourese1, but does
    /// not fetch the balance.
    /// </summary>
    private void onTryCourese2(CouresAdvertising_Button cab, Section sec)
    {
        One.SetActive(false);
        Two.SetActive(true);
        Three.SetActive(false);
        if (cab != null)
        {
            now_cab = cab;
            zuanshiNum.text = now_cab.unLockWay.ToString();
        }
        else if (sec != null)
        {
            now_cab = null;
            now_sect = sec;
            zuanshiNum.text = now_sect.unLockWay.ToString();
        }
    }
    /// <summary>
    /// Shows sub-panel 3 for a plain Section, and clears now_cab so that the Yes handler and
    /// CloseVedio follow the Section.
    /// </summary>
    private void onTryCourese3(Section sec)
    {
        now_cab = null;
        now_sect = sec;
        One.SetActive(false);
        Two.SetActive(false);
        Three.SetActive(true);
    }
    /// <summary>
    /// Asks ADManager to load an ad each time the pop-up becomes active, so one can be ready before
    /// Moive is tapped.
    /// </summary>
    void OnEnable()
    {
        ADManager.Instance.LoadAD();
    }

    /// <summary>
    /// Target set by the TRY_COURSE handlers. It is used only when now_cab is null.
    /// </summary>
    Section now_sect;
    CouresAdvertising_Button now_cab;

    /// <summary>
    /// Unlock path after a watched video. It fetches the section steps directly, with no tryCourse
    /// call, and logs a "_try_movie" analytics event. It then opens Course_Panel exactly as the
    /// diamond path does.
    /// </summary>
    public void CloseVedio()
    {
        if (now_cab != null)
        {
            Dictionary<string, object> says = new Dictionary<string, object>();
            says.Add("sectionId", now_cab.sectionId);
            CourseService.getCourseSectionStep(this, says, (object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("Course_" + now_cab.sectionName + "_try_movie");
                    //成功:进入课程界面;
                    CloseUI();
                    UIManager.instance.ShowUI("Course_Panel");

                    // Built the same way as in the diamond path, so Course_Panel gets an identical
                    // Section whichever way the unlock happened.
                    Section sect = new Section();
                    sect.sectionId = now_cab.sectionId;
                    sect.chapterId = now_cab.chapterId;
                    sect.path1 = now_cab.pathId;
                    sect.toChapterId = now_cab.TochapterId;
                    sect.toSectionId = now_cab.TosectionId;
                    sect.name = now_cab.sectionName;
                    sect.unLockWay = now_cab.unLockWay;
                    sect.isTry = true;
                    sect.isAdvertising = true;

                    EventCenter.Broadcast(eEventType.GET_SECTION_STEP, sect, obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });

        }
        else if (now_sect != null)
        {
            Dictionary<string, object> says = new Dictionary<string, object>();
            says.Add("sectionId", now_sect.sectionId);
            CourseService.getCourseSectionStep(this, says, (object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    TalkingdataManager.Instance.Event("Course_" + now_sect.name + "_try_movie");
                    //成功:进入课程界面;
                    CloseUI();
                    UIManager.instance.ShowUI("Course_Panel");

                    EventCenter.Broadcast(eEventType.GET_SECTION_STEP, now_sect, obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        }
    }
    //////广告
    private void onADClose(string transactionId)
    {
         Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        // Requests the next ad before unlocking, so the pop-up has a new ad if it is opened again.
        ADManager.Instance.LoadAD();
        CloseVedio();
    }
    private void ADFinish(string transactionId)
    {
         Debug.Log("播放完成回调");
    }
    /// <summary>
    /// Failure only shows a tip, and the pop-up stays open for another try.
    /// </summary>
    private void onADFailed(string transactionId)
    {
         Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }
    private void onADAppActivated(string transactionId)
    {
         Debug.Log("下载激活");
    }
}
