/*
 * Builds and runs the settings screen. On each enable it either rebuilds a scrolling list of
 * switch rows from values already in Global_Data, or first loads those values from the server
 * installation record and then rebuilds. Each row is a prefab Toggle whose GameObject name is a
 * numeric key, and OnToggleClick switches on that key to set the matching Global_Data flag, save
 * it locally through SaveSetting where it does, and upload it through
 * UserService.saveOrUpdateInstallation. While a game is in progress, which the SETTINGPLAYING
 * event signals, changes to rows "0" and "9" wait behind a Yes/No dialog that either applies the
 * pending value or flips the toggle back. Leaving the panel broadcasts PAUSE_LOGIC with a code
 * that says whether a confirmed change was applied.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;
using DG.Tweening;
using Soduko.Const;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;

/// <summary>
/// Derives from BaseUI, which supplies the currentUIType, OpenUI, CloseUI, RigisterBtnOnClick and
/// exUI members used below.
/// </summary>
public class Setting_Panel : BaseUI
{
    /// <summary>
    /// Rows created by initToggle. Their GameObject names ("0" to "13") are the keys that
    /// OnToggleClick, the No button and the lock loops match on. The list is destroyed and refilled
    /// on every rebuild, so a row reference kept from an earlier build is stale.
    /// </summary>
    private List<Toggle> SettingToggle = new List<Toggle>();
    /// <summary>
    /// Spacer RectTransforms made during a build, tracked only so the next initToggle can destroy
    /// them; without this they would pile up in the content each time the panel is enabled.
    /// </summary>
    private List<RectTransform> jiangeList = new List<RectTransform>();

    private ScrollRect ToggleView;

    private Button SkinSet;
    private Button AboutUs;
    private Button Privacy;

    private Transform JanGe;

    /// <summary>
    /// Public, but Awake overwrites it with the Text found under child "V", so an inspector
    /// assignment does not survive.
    /// </summary>
    public Text V;

    /// <summary>
    /// Like V, BG, Yes and No are reassigned in Awake by child path. BG is the confirmation overlay
    /// that OnToggleClick opens during play.
    /// </summary>
    public GameObject BG;
    public Button Yes;
    public Button No;

    /// <summary>
    /// Reset to false in every OnEnable and set true only by onSettingPlaying. It decides whether
    /// rows "0" and "9" apply at once or go through the dialog, and whether Click restarts the
    /// banner.
    /// </summary>
    public bool isPlaying = false;
    public int isPlayingType = 0;

    /// <summary>
    /// Runs once, before the first OnEnable, so ToggleView, SkinSet, AboutUs, Privacy, JanGe and
    /// updateBtn are found here before initToggle reorders and sizes around them. Only the fixed
    /// buttons are wired here; the switch rows are built later.
    /// </summary>
    private void Awake()
    {
        // Sets the BaseUI display type, show mode and lucency before the panel is used.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // Every row and spacer made in initToggle is parented to this ScrollRect's content, and
        // the content height is set at the end of that build.
        ToggleView = UnityHelper.Find(transform, "All_Toggle").GetComponent<ScrollRect>();
        // The title return button and the Android back key in Update both go through Click, so
        // both close paths apply the same banner and PAUSE_LOGIC steps.
        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            Click();
        });
        JanGe = UnityHelper.Find(transform, "Jange");

        SkinSet = UnityHelper.Find(transform, "SkinSet/Button").GetComponent<Button>();
        SkinSet.onClick.AddListener(() =>
        {
            OpenUI("Skin_Panel");
        });
        // AboutUs and Privacy open the same "PrivacyUI" panel; the int broadcast with MINE_PRIVACY
        // (1 here, 0 for Privacy) is the only thing that tells the two requests apart.
        AboutUs = UnityHelper.Find(transform, "AboutUs/Button").GetComponent<Button>();
        AboutUs.onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 1);
        });
        Privacy = UnityHelper.Find(transform, "Privacy/Button").GetComponent<Button>();
        Privacy.onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, 0);
        });
        V = UnityHelper.Find(transform, "V").GetComponent<Text>();
        // The version shown here is the same literal that the update button compares with
        // Constant.NEW_VERSION and that the coupon check in GetGameSettingAndDifficultyg looks
        // for, so the three must be kept equal.
        V.text = "1.3.21";


        BG = UnityHelper.Find(transform, "BG").gameObject;
        Yes = UnityHelper.Find(transform, "BG/ErrorBG/Sure").GetComponent<Button>();
        // Applies the value held back by OnToggleClick. zore_or_night selects the target: 0 writes
        // linshiIndex9 into user_model, anything else writes linshiIndex0 into isErrorRestrict.
        // The toggle already shows the new value, so only the data, the baseline, the local save
        // and the upload change here.
        Yes.onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
            // The only place isChange becomes true; initToggle clears it. Click then broadcasts
            // PAUSE_LOGIC 2 instead of -1.
            isChange = true;

            Dictionary<string, object> para;
            if (zore_or_night == 0)//是新手设置
            {
                Global_Data.Instance.user_model = linshiIndex9;
                // Moving the baseline to the applied value means a later event carrying this same
                // value fails the isSwitch != 原本的新手状态9 test in OnToggleClick and is ignored.
                原本的新手状态9 = Global_Data.Instance.user_model;
                // The bool is saved as 0 or 1 through Convert.ToInt32; the last argument is passed
                // as false here and in every other SaveSetting call in this class.
                Global_Data.Instance.SaveSetting("user_model", Convert.ToInt32(Global_Data.Instance.user_model), false);

                //关闭错误提示选项
                if (Global_Data.Instance.user_model == true)
                {
                    // This is the same lock rule used in initToggle and in the immediate "9" path.
                    // With user_model on, rows "0" to "6" stop taking input and their child 5
                    // overlay is shown; with it off, the reverse. Rows that were not built are
                    // simply not matched.
                    for (int i = 0; i < SettingToggle.Count; i++)
                    {
                        if (SettingToggle[i].name == "0" || SettingToggle[i].name == "1" || SettingToggle[i].name == "2" || SettingToggle[i].name == "3" || SettingToggle[i].name == "4" || SettingToggle[i].name == "5" || SettingToggle[i].name == "6")
                        {
                            SettingToggle[i].interactable = false;
                            SettingToggle[i].transform.GetChild(5).gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < SettingToggle.Count; i++)
                    {
                        if (SettingToggle[i].name == "0" || SettingToggle[i].name == "1" || SettingToggle[i].name == "2" || SettingToggle[i].name == "3" || SettingToggle[i].name == "4" || SettingToggle[i].name == "5" || SettingToggle[i].name == "6")
                        {
                            SettingToggle[i].interactable = true;
                            SettingToggle[i].transform.GetChild(5).gameObject.SetActive(false);
                        }
                    }
                }
                // Uploaded under server type "user_model" with value "0" or "1", the same key
                // GetGameSettingAndDifficultyg reads back.
                para = new Dictionary<string, object>();
                para.Add("type", "user_model");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.user_model).ToString());
                // The reply is only logged. On failure, Global_Data and the local save already
                // hold the new value and nothing is rolled back.
                UserService.saveOrUpdateInstallation(this, para, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Debuger.Log("保存设置成功");
                    }
                    else
                    {
                        Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                    }
                });
            }
            else
            {
                //是容错模式
                Global_Data.Instance.isErrorRestrict = linshiIndex0;
                // Moves the baseline for row "0" in the same way as for row "9", so a repeated
                // event with the applied value is ignored.
                原本的错误状态0 = Global_Data.Instance.isErrorRestrict;

                Global_Data.Instance.SaveSetting("isErrorRestrict", Convert.ToInt32(Global_Data.Instance.isErrorRestrict), false);

                para = new Dictionary<string, object>();
                // The server type "ErrorRestrictNew" differs from the local key "isErrorRestrict";
                // GetGameSettingAndDifficultyg reads the server type back into isErrorRestrict.
                para.Add("type", "ErrorRestrictNew");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isErrorRestrict).ToString());
                UserService.saveOrUpdateInstallation(this, para, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        Debuger.Log("保存设置成功");
                    }
                    else
                    {
                        Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                    }
                });
            }


        });
        No = UnityHelper.Find(transform, "BG/ErrorBG/Close").GetComponent<Button>();
        // Rejects the pending change. Flipping isOn fires onValueChanged again, so OnToggleClick
        // runs with a value equal to the untouched baseline and does nothing. The row returns to
        // its old state without reopening BG or uploading.
        No.onClick.AddListener(() =>
        {
            BG.SetActive(false);
            //复位Toggle
            string resetName = zore_or_night == 0 ? "9" : "0";
            for (int i = 0; i < SettingToggle.Count; i++)
            {
                if (SettingToggle[i].name == resetName)
                {
                    Debuger.Log("复位");
                    SettingToggle[i].isOn = !SettingToggle[i].isOn;
                }
            }
        });



        // 更新版本
        updateBtn = UnityHelper.Find(transform, "Update/Button").GetComponent<Button>();
        // Update button. If no latest version is known it does nothing; if the known latest
        // version equals the built-in string it shows a tip; otherwise it opens
        // Global_Data.UpdateURL.
        updateBtn.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(Constant.NEW_VERSION)) return;

            // This is an exact string comparison, so any other non-empty NEW_VERSION, whether
            // older or newer, opens the update URL.
            if (Constant.NEW_VERSION.Equals("1.3.21"))
            {
                UIManager.instance.ShowTips("当前已是最新版本", 0f, 0f, 0f, true);
                return;
            }
            Application.OpenURL(Global_Data.Instance.UpdateURL);
        });
        update_V = UnityHelper.Find(transform, "Update/new_v").GetComponent<Text>();
    }
    private Button updateBtn;
    private Text update_V;

    /// <summary>
    /// Runs every time the panel is shown. Rows are rebuilt from current data on each show, so
    /// changes made elsewhere while the panel was closed appear here.
    /// </summary>
    private void OnEnable()
    {
        // Cleared before anything else, so a play state from an earlier opening does not carry
        // over; only a SETTINGPLAYING event received while enabled sets it again.
        isPlaying = false;
        // When settings are not yet loaded, the server path rebuilds the rows only after a
        // successful reply. Until then the list stays as it was, and on failure it is not rebuilt.
        if (Global_Data.Instance.haveSetting)
        {
            initToggle();
        }
        else
        {
            GetGameSettingAndDifficultyg();
        }

        // 更新检测
        update_V.text = "v " + Constant.NEW_VERSION;

        // Added here and removed in OnDisable, so the handler runs only while the panel is visible
        // and is not registered twice across reopenings.
        EventCenter.AddListener<int>(eEventType.SETTINGPLAYING, onSettingPlaying);
    }
    private void OnDisable()
    {

        EventCenter.RemoveListener<int>(eEventType.SETTINGPLAYING, onSettingPlaying);
    }

    /// <summary>
    /// Tells the Yes and No handlers which row's change is pending: 0 for row "9" (user_model), 1
    /// for row "0" (isErrorRestrict). OnToggleClick sets it just before showing BG.
    /// </summary>
    private int zore_or_night = 0;

    /// <summary>
    /// Handler for SETTINGPLAYING. It marks the panel as opened during play and hides the banner,
    /// either through a Java method on the running Android activity when isShanhuBanner is set on
    /// Android, or through ADManager.DisposeBanner otherwise. Click may restart the banner on
    /// close.
    /// </summary>
    void onSettingPlaying(int type)
    {
        isPlaying = true;
        isPlayingType = type;

        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            // Reaches the running Android activity through UnityPlayer's static currentActivity
            // field and calls its "hideBanner" method via JNI; this branch runs only on the
            // Android platform.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            // 获取Activity中定义的静态变量currentActivity
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
    }
    void Start()
    {

    }

    /// <summary>
    /// Last applied values of isErrorRestrict (row "0") and user_model (row "9"). OnToggleClick
    /// compares against them to ignore non-changes. linshiIndex0 and linshiIndex9 hold the value
    /// the user asked for while the dialog waits for Yes or No.
    /// </summary>
    private bool 原本的错误状态0;
    private bool linshiIndex0;
    private bool 原本的新手状态9;
    private bool linshiIndex9;

    /// <summary>
    /// Records whether a change was confirmed through the Yes button since the last build; Click
    /// reads it to choose the PAUSE_LOGIC argument.
    /// </summary>
    private bool isChange = false;

    /// <summary>
    /// 初始化开关
    /// </summary>
    void initToggle()
    {
        // Baselines are reloaded from Global_Data so the dialog checks compare against the stored
        // values, and any earlier confirmed change is forgotten.
        原本的错误状态0 = Global_Data.Instance.isErrorRestrict;
        原本的新手状态9 = Global_Data.Instance.user_model;
        isChange = false;

        // 清除
        for (int i = 0; i < SettingToggle.Count; i++)
        {
            // Unity defers Destroy to the end of the frame. The lists are cleared at once, so
            // nothing in this class touches the old objects afterwards.
            Destroy(SettingToggle[i].gameObject);
        }
        SettingToggle.Clear();
        for (int i = 0; i < jiangeList.Count; i++)
        {
            Destroy(jiangeList[i].gameObject);
        }
        jiangeList.Clear();

        // Ensures at most one 25-high spacer is inserted, just before the first row built from the
        // user_model block onward. If none of those rows are enabled, no spacer follows the audio
        // rows.
        bool isJange = false;


        //开启语音
        if (Global_Data.Instance.isAiVoice_var == 1)
        {
            // Each row is a fresh instance of the same prefab under the scroll content. Appending
            // in block order gives the on-screen order.
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            // Child indexes follow the prefab layout: 1 is the title, 3 the icon, 4 the
            // description, and 5 the lock overlay shown for rows "0" to "6". The three audio rows
            // prefix a newline to the title; the later rows do not.
            tg.transform.GetChild(1).GetComponent<Text>().text = "\n" + Global_Data.Instance.isAiVoice_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_talk");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isAiVoice_info;
            // isOn is set before the listener is attached, so building the row does not call
            // OnToggleClick or send an upload.
            if (Global_Data.Instance.isAiVoice)
            {
                tg.isOn = true;
            }
            // The name is the key OnToggleClick switches on and must match its case label. The
            // numbers do not follow screen order.
            tg.name = "7";
            // tg is declared inside this block, so each lambda captures its own row and passes it
            // back to OnToggleClick.
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }



        //开启音效
        if (Global_Data.Instance.isAcoustics_var == 1)
        {
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = "\n" + Global_Data.Instance.isAcoustics_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_effect");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isAcoustics_info;
            if (Global_Data.Instance.isAcoustics)
            {
                tg.isOn = true;
            }
            tg.name = "8";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启背景音乐
        if (Global_Data.Instance.isBGM_var == 1)
        {
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = "\n" + Global_Data.Instance.isBGM_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_bgmusic");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isBGM_info;
            if (Global_Data.Instance.isBGM)
            {
                tg.isOn = true;
            }
            tg.name = "12";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启新手
        if (Global_Data.Instance.user_model_var == 1)
        {
            // Same spacer guard as in the blocks below; whichever of these rows comes first adds
            // the single spacer.
            if (isJange == false)
            {
                isJange = true;
                // The spacer is an empty GameObject with a RectTransform 25 units high, added
                // under the content just before this row.
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.user_model_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_new");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.user_model_info;
            if (Global_Data.Instance.user_model)
            {
                tg.isOn = true;
            }
            tg.name = "9";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }

        //开启容错模式
        if (Global_Data.Instance.isErrorRestrict_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isErrorRestrict_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_errorindex");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isErrorRestrict_info;
            if (Global_Data.Instance.isErrorRestrict)
            {
                tg.isOn = true;
            }
            tg.name = "0";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启显示行列
        if (Global_Data.Instance.isShowColor_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isShowColor_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_showheight");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isShowColor_info;
            if (Global_Data.Instance.isShowColor)
            {
                tg.isOn = true;
            }
            tg.name = "1";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启高亮相同数字
        if (Global_Data.Instance.isIdenticalNum_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isIdenticalNum_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_shownum");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isIdenticalNum_info;
            if (Global_Data.Instance.isIdenticalNum)
            {
                tg.isOn = true;
            }
            tg.name = "2";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启自动删除候选数
        if (Global_Data.Instance.isAutoWipeCandidate_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isAutoWipeCandidate_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_candidatedelete");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isAutoWipeCandidate_info;
            if (Global_Data.Instance.isAutoWipeCandidate)
            {
                tg.isOn = true;
            }
            tg.name = "3";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启按键随机变色
        if (Global_Data.Instance.isCandidateColor_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isCandidateColor_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_showcand");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isCandidateColor_info;
            if (Global_Data.Instance.isCandidateColor)
            {
                tg.isOn = true;
            }
            tg.name = "10";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启自动填写候选数
        if (Global_Data.Instance.isAutoKeyboard_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isAutoKeyboard_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_ai");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isAutoKeyboard_info;
            if (Global_Data.Instance.isAutoKeyboard)
            {
                tg.isOn = true;
            }
            tg.name = "4";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启候选数错误提示
        if (Global_Data.Instance.isAutoCandidateError_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isAutoCandidateError_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_candidatetips");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isAutoCandidateError_info;
            if (Global_Data.Instance.isAutoCandidateError)
            {
                tg.isOn = true;
            }
            tg.name = "5";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启输入候选数错误提示
        if (Global_Data.Instance.isAutoInputError_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isAutoInputError_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_candidatetips");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isAutoInputError_info;
            if (Global_Data.Instance.isAutoInputError)
            {
                tg.isOn = true;
            }
            tg.name = "6";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }
        //开启广告
        if (Global_Data.Instance.ShowAnimation_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.ShowAnimation_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_showad");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.ShowAnimation_info;
            if (Global_Data.Instance.ShowAnimation)
            {
                tg.isOn = true;
            }
            tg.name = "11";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }

        //震动
        if (Global_Data.Instance.isTouchVibration_var == 1)
        {
            if (isJange == false)
            {
                isJange = true;
                RectTransform jiange = new GameObject().AddComponent<RectTransform>();
                jiange.parent = ToggleView.content;
                jiange.sizeDelta = new Vector2(0, 25);
                jiangeList.Add(jiange);
            }
            Toggle tg = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/SettingToggle"), ToggleView.content).GetComponent<Toggle>();
            tg.transform.GetChild(1).GetComponent<Text>().text = Global_Data.Instance.isTouchVibration_name;
            tg.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_setting_shake");
            tg.transform.GetChild(4).GetComponent<Text>().text = Global_Data.Instance.isTouchVibration_info;
            if (Global_Data.Instance.isTouchVibration)
            {
                tg.isOn = true;
            }
            tg.name = "13";
            tg.onValueChanged.AddListener((value) =>
            {
                OnToggleClick(tg, value);
            });
            SettingToggle.Add(tg);
        }





        // SkinSet's row and JanGe are moved to the front of their parents, so they come before
        // everything appended during this build.
        SkinSet.transform.parent.SetAsFirstSibling();
        JanGe.SetAsFirstSibling();

        // A trailing 25-high spacer is added on every build, even when no rows were made. It is
        // created before the three SetAsLastSibling moves below, so those rows end up after it.
        RectTransform jiange2 = new GameObject().AddComponent<RectTransform>();
        jiange2.parent = ToggleView.content;
        jiange2.sizeDelta = new Vector2(0, 25);
        jiangeList.Add(jiange2);

        AboutUs.transform.parent.SetAsLastSibling();
        Privacy.transform.parent.SetAsLastSibling();
        updateBtn.transform.parent.SetAsLastSibling();

        // Height equals 162 per row plus four more rows' worth, plus 50 + 50. Example: 11 rows
        // give (11 + 4) * 162 + 100 = 2530. The 25-high spacers are not added separately.
        ToggleView.content.sizeDelta = new Vector2(0, (SettingToggle.Count + 4) * 162 + 50 + 50);

        //新手检查开关服复原
        if (Global_Data.Instance.user_model == true)
        {
            // Reapplies the user_model lock to the new rows, so rebuilt rows "0" to "6" match the
            // stored setting whatever state the prefab starts in.
            for (int i = 0; i < SettingToggle.Count; i++)
            {
                if (SettingToggle[i].name == "0" || SettingToggle[i].name == "1" || SettingToggle[i].name == "2" || SettingToggle[i].name == "3" || SettingToggle[i].name == "4" || SettingToggle[i].name == "5" || SettingToggle[i].name == "6")
                {
                    SettingToggle[i].interactable = false;
                    SettingToggle[i].transform.GetChild(5).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < SettingToggle.Count; i++)
            {
                if (SettingToggle[i].name == "0" || SettingToggle[i].name == "1" || SettingToggle[i].name == "2" || SettingToggle[i].name == "3" || SettingToggle[i].name == "4" || SettingToggle[i].name == "5" || SettingToggle[i].name == "6")
                {
                    SettingToggle[i].interactable = true;
                    SettingToggle[i].transform.GetChild(5).gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Handles one row change by name. Rows "0" and "9" either apply and upload inside their case
    /// or, during play, hand off to the BG dialog. All other matched names set their Global_Data
    /// field and fill para, and the shared upload at the end sends it.
    /// </summary>
    private void OnToggleClick(Toggle toggle, bool isSwitch)
    {
        Dictionary<string, object> para = new Dictionary<string, object>();
        switch (toggle.name)
        {
            case "0":
                // Acts only on a real change from the baseline. This also absorbs the second event
                // that the No button causes when it flips the toggle back.
                if (isSwitch != 原本的错误状态0)
                {
                    // During play, the value is only parked in linshiIndex0 and the dialog is
                    // opened. Global_Data stays as it was while the toggle already shows the new
                    // state, until Yes applies it or No flips it back.
                    if (isPlaying == true)
                    {
                        zore_or_night = 1;
                        linshiIndex0 = isSwitch;
                        BG.SetActive(true);
                    }
                    else
                    {
                        // Outside play the change applies at once. The baseline moves with it so
                        // that repeating the same value does nothing.
                        Global_Data.Instance.isErrorRestrict = isSwitch;
                        原本的错误状态0 = Global_Data.Instance.isErrorRestrict;
                        Global_Data.Instance.SaveSetting("isErrorRestrict", Convert.ToInt32(Global_Data.Instance.isErrorRestrict), false);
                        para.Add("type", "ErrorRestrictNew");
                        para.Add("value", Convert.ToInt32(Global_Data.Instance.isErrorRestrict).ToString());
                        UserService.saveOrUpdateInstallation(this, para, (obj) =>
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                Debuger.Log("保存设置成功");
                            }
                            else
                            {
                                Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                            }
                        });
                    }
                }

                break;
            // For rows "1" to "6", "7" and "8", the new value goes to Global_Data, is saved
            // locally as 0 or 1, and is placed in para under the server type that
            // GetGameSettingAndDifficultyg reads back where it has a matching branch.
            case "1":
                Global_Data.Instance.isShowColor = isSwitch;
                Global_Data.Instance.SaveSetting("isShowColor", Convert.ToInt32(Global_Data.Instance.isShowColor), false);
                para.Add("type", "ShowColor");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isShowColor).ToString());


                break;
            case "2":
                Global_Data.Instance.isIdenticalNum = isSwitch;
                Global_Data.Instance.SaveSetting("isIdenticalNum", Convert.ToInt32(Global_Data.Instance.isIdenticalNum), false);
                para.Add("type", "IdenticalNum");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isIdenticalNum).ToString());


                break;
            case "3":
                Global_Data.Instance.isAutoWipeCandidate = isSwitch;
                Global_Data.Instance.SaveSetting("isAutoWipeCandidate", Convert.ToInt32(Global_Data.Instance.isAutoWipeCandidate), false);
                para.Add("type", "AutoWipeCandidate");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isAutoWipeCandidate).ToString());


                break;
            case "4":
                Global_Data.Instance.isAutoKeyboard = isSwitch;
                Global_Data.Instance.SaveSetting("isAutoKeyboard", Convert.ToInt32(Global_Data.Instance.isAutoKeyboard), false);
                para.Add("type", "AutoKeyboard");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isAutoKeyboard).ToString());


                break;
            case "5":
                Global_Data.Instance.isAutoCandidateError = isSwitch;
                Global_Data.Instance.SaveSetting("isAutoCandidateError", Convert.ToInt32(Global_Data.Instance.isAutoCandidateError), false);
                para.Add("type", "AutoCandidateError");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isAutoCandidateError).ToString());


                break;
            case "6":
                Global_Data.Instance.isAutoInputError = isSwitch;
                Global_Data.Instance.SaveSetting("isAutoInputError", Convert.ToInt32(Global_Data.Instance.isAutoInputError), false);
                para.Add("type", "AutoInputError");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isAutoInputError).ToString());


                break;
            case "7":
                Global_Data.Instance.isAiVoice = isSwitch;
                Global_Data.Instance.SaveSetting("isAiVoice", Convert.ToInt32(Global_Data.Instance.isAiVoice), false);
                para.Add("type", "AiVoice");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isAiVoice).ToString());


                break;
            case "8":
                Global_Data.Instance.isAcoustics = isSwitch;
                Global_Data.Instance.SaveSetting("isAcoustics", Convert.ToInt32(Global_Data.Instance.isAcoustics), false);
                para.Add("type", "Acoustics");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isAcoustics).ToString());


                break;
            case "9":
                // Same baseline test as row "0". When the change applies outside play it also
                // relocks or unlocks rows "0" to "6" right away.
                if (isSwitch != 原本的新手状态9)
                {

                    // During play only linshiIndex9 and zore_or_night 0 are recorded before BG
                    // opens; the Yes handler repeats the apply steps below.
                    if (isPlaying == true)
                    {
                        zore_or_night = 0;
                        linshiIndex9 = isSwitch;
                        BG.SetActive(true);
                    }
                    else
                    {
                        Global_Data.Instance.user_model = isSwitch;
                        原本的新手状态9 = Global_Data.Instance.user_model;
                        Global_Data.Instance.SaveSetting("user_model", Convert.ToInt32(Global_Data.Instance.user_model), false);

                        //关闭错误提示选项
                        if (Global_Data.Instance.user_model == true)
                        {
                            for (int i = 0; i < SettingToggle.Count; i++)
                            {
                                if (SettingToggle[i].name == "0" || SettingToggle[i].name == "1" || SettingToggle[i].name == "2" || SettingToggle[i].name == "3" || SettingToggle[i].name == "4" || SettingToggle[i].name == "5" || SettingToggle[i].name == "6")
                                {
                                    SettingToggle[i].interactable = false;
                                    SettingToggle[i].transform.GetChild(5).gameObject.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < SettingToggle.Count; i++)
                            {
                                if (SettingToggle[i].name == "0" || SettingToggle[i].name == "1" || SettingToggle[i].name == "2" || SettingToggle[i].name == "3" || SettingToggle[i].name == "4" || SettingToggle[i].name == "5" || SettingToggle[i].name == "6")
                                {
                                    SettingToggle[i].interactable = true;
                                    SettingToggle[i].transform.GetChild(5).gameObject.SetActive(false);
                                }
                            }
                        }
                        para.Add("type", "user_model");
                        para.Add("value", Convert.ToInt32(Global_Data.Instance.user_model).ToString());
                        UserService.saveOrUpdateInstallation(this, para, (obj) =>
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                Debuger.Log("保存设置成功");
                            }
                            else
                            {
                                Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                            }
                        });
                    }
                }

                break;
            case "10":
                Global_Data.Instance.isCandidateColor = isSwitch;
                para.Add("type", "candidateColor");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isCandidateColor).ToString());

                break;
            case "11":
                Global_Data.Instance.ShowAnimation = isSwitch;
                para.Add("type", "ShowAnimation");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.ShowAnimation).ToString());

                break;
            case "12":
                Global_Data.Instance.isBGM = isSwitch;
                // Music starts only when the switch is on, exUI is not null and its type differs
                // from Type.GetType("Main_Panel"). Turning the switch on while either check fails
                // stops the music, the same as turning it off.
                if (Global_Data.Instance.isBGM == true && exUI != null && exUI.GetType() != Type.GetType("Main_Panel"))
                {
                    MusicManager.instance.playBG("skin_beach", "skin_music");
                }
                else
                {
                    MusicManager.instance.stopBG();
                }
                para.Add("type", "BGM");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isBGM).ToString());

                break;
            case "13":
                Global_Data.Instance.isTouchVibration = isSwitch;
                para.Add("type", "TouchVibration");
                para.Add("value", Convert.ToInt32(Global_Data.Instance.isTouchVibration).ToString());

                break;
            default:
                break;
        }
        // Rows "0" and "9" are excluded because they upload inside their case or through Yes, and
        // during play they leave para empty. Any other name reaches this call, so a name with no
        // case would send an empty para.
        if (toggle.name != "9" && toggle.name != "0")
        {
            UserService.saveOrUpdateInstallation(this, para, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    Debuger.Log("保存设置成功");
                }
                else
                {
                    Debuger.Log("保存设置失败" + ((JsonData)obj).ToJson());
                }
            });
        }
    }

    /// <summary>
    /// Close path shared by the return button and the Android back key. It may restart the banner,
    /// closes the panel, then tells PAUSE_LOGIC listeners whether a confirmed change happened.
    /// </summary>
    void Click()
    {
        if (isPlaying == true)
        {
            // The banner is restarted only when the panel was opened during play, the user is not
            // VIP and SkinType is 0.
            if (Global_Data.Instance.getUserisVIP() == false)
            {
                if (Global_Data.Instance.SkinType == 0)
                {
                    ADManager.Instance.RePlayBanner();
                }
            }
        }
        CloseUI();
        // 2 means a dialog-confirmed change (row "0" or "9") was applied since the last build; -1
        // means none was. Changes applied outside play do not set isChange.
        if (isChange == true)
        {
            EventCenter.Broadcast(eEventType.PAUSE_LOGIC, 2);
        }
        else
        {
            EventCenter.Broadcast(eEventType.PAUSE_LOGIC, -1);
        }
    }
    private void Update()
    {
        // Only on Android does the back key, read as KeyCode.Escape, close the panel through
        // Click; on other platforms Escape is ignored here.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Click();
            }
        }
    }

    private const int jiangeHeight = 25;

    /// <summary>
    /// Loads settings locally, then asks the server for the installation record. Matching entries
    /// overwrite the Global_Data fields that initToggle reads, and the rows are built when the
    /// whole reply has been processed.
    /// </summary>
    private void GetGameSettingAndDifficultyg()
    {
        // Local values load first, so any type present in the server reply overwrites them, and
        // types missing from the reply keep the local values.
        Global_Data.Instance.GetSetting();

        // Only a reply whose status is "success" is processed. Any other reply is ignored without
        // logging, and the rows are not built.
        UserService.getInstallation(this, null, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData data = (JsonData)obj;
                Debuger.Log(data.ToJson());
                if (data != null)
                {
                    //获取设置
                    Debuger.Log("获取设置");

                    // The entries are walked in order, and a later entry with the same type
                    // overwrites an earlier one. int.Parse throws on text that is not a number,
                    // which stops the callback before initToggle runs.
                    int i = data["installations"].Count;
                    for (int index = 0; index < i; index++)
                    {
                        // This check stands alone, so a report_num_block entry also drops into the
                        // final else below and goes through the type chain there.
                        if (data["installations"][index]["type"].ToString().Equals("report_num_block"))
                        {
                            Global_Data.Instance.reportNum = int.Parse(data["installations"][index]["value"].ToString());
                        }
                        if (data["installations"][index]["type"].ToString().Equals("coupon"))
                        {
                            Global_Data.Instance.isTeQuan2 = true;
                            // var is read as a comma-separated list. isTeQuan2 stays true unless
                            // one item exactly equals the same version literal that V shows; for
                            // example, a list containing that literal gives false.
                            string[] banbenList = data["installations"][index]["var"].ToString().Split(',');
                            for (int s = 0; s < banbenList.Length; s++)
                            {
                                if (banbenList[s].Equals("1.3.21"))
                                {
                                    Global_Data.Instance.isTeQuan2 = false;
                                    break;
                                }
                            }
                        }
                        else
                        if (data["installations"][index]["type"].ToString().Equals("LanTian"))
                        {
                            // Only ever sets isBlueSky to true; a reply without a LanTian entry
                            // leaves its earlier value.
                            Global_Data.Instance.isBlueSky = true;
                        }
                        else
                        {
                            if (data["installations"][index]["type"].ToString().Equals("ErrorRestrictNew"))
                            {
                                // value is parsed as an int and then made a bool, so any nonzero
                                // number counts as on: "0" gives false, "1" or "2" give true. var
                                // becomes the _var gate that initToggle checks against 1.
                                Global_Data.Instance.isErrorRestrict = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isErrorRestrict_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isErrorRestrict_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isErrorRestrict_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("ShowColor"))
                            {
                                Global_Data.Instance.isShowColor = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isShowColor_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isShowColor_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isShowColor_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("IdenticalNum"))
                            {
                                Global_Data.Instance.isIdenticalNum = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isIdenticalNum_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isIdenticalNum_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isIdenticalNum_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("AutoWipeCandidate"))
                            {
                                Global_Data.Instance.isAutoWipeCandidate = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isAutoWipeCandidate_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isAutoWipeCandidate_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isAutoWipeCandidate_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("AutoKeyboard"))
                            {
                                Global_Data.Instance.isAutoKeyboard = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isAutoKeyboard_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isAutoKeyboard_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isAutoKeyboard_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("AutoCandidateError"))
                            {
                                Global_Data.Instance.isAutoCandidateError = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isAutoCandidateError_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isAutoCandidateError_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isAutoCandidateError_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("AutoInputError"))
                            {
                                Global_Data.Instance.isAutoInputError = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                Global_Data.Instance.isAutoInputError_info = data["installations"][index]["info"].ToString();
                                Global_Data.Instance.isAutoInputError_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isAutoInputError_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("AiVoice"))
                            {
                                Global_Data.Instance.isAiVoice = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                // For AiVoice, BGM, TouchVibration, Acoustics, user_model and
                                // ShowAnimation the info key is optional. When it is missing, the
                                // earlier _info text stays; the first six types always read info.
                                if (CommonUtil.hasKey(data["installations"][index], "info"))
                                {
                                    Global_Data.Instance.isAiVoice_info = data["installations"][index]["info"].ToString();
                                }
                                Global_Data.Instance.isAiVoice_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isAiVoice_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("BGM"))
                            {
                                Global_Data.Instance.isBGM = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                if (CommonUtil.hasKey(data["installations"][index], "info"))
                                {
                                    Global_Data.Instance.isBGM_info = data["installations"][index]["info"].ToString();
                                }
                                Global_Data.Instance.isBGM_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isBGM_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("TouchVibration"))
                            {
                                Global_Data.Instance.isTouchVibration = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                if (CommonUtil.hasKey(data["installations"][index], "info"))
                                {
                                    Global_Data.Instance.isTouchVibration_info = data["installations"][index]["info"].ToString();
                                }
                                Global_Data.Instance.isTouchVibration_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isTouchVibration_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("Acoustics"))
                            {
                                Global_Data.Instance.isAcoustics = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                if (CommonUtil.hasKey(data["installations"][index], "info"))
                                {
                                    Global_Data.Instance.isAcoustics_info = data["installations"][index]["info"].ToString();
                                }
                                Global_Data.Instance.isAcoustics_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.isAcoustics_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("user_model"))
                            {
                                Global_Data.Instance.user_model = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                if (CommonUtil.hasKey(data["installations"][index], "info"))
                                {
                                    Global_Data.Instance.user_model_info = data["installations"][index]["info"].ToString();
                                }
                                Global_Data.Instance.user_model_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.user_model_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            else if (data["installations"][index]["type"].ToString().Equals("ShowAnimation"))
                            {
                                Global_Data.Instance.ShowAnimation = Convert.ToBoolean(int.Parse(data["installations"][index]["value"].ToString()));
                                if (CommonUtil.hasKey(data["installations"][index], "info"))
                                {
                                    Global_Data.Instance.ShowAnimation_info = data["installations"][index]["info"].ToString();
                                }
                                Global_Data.Instance.ShowAnimation_name = data["installations"][index]["name"].ToString();
                                Global_Data.Instance.ShowAnimation_var = int.Parse(data["installations"][index]["var"].ToString());
                            }
                            // These top-level fields are read inside the final else, so they are
                            // parsed again for each entry that reaches it, and never when no entry
                            // does, such as a reply holding only coupon and LanTian entries.
                            Global_Data.Instance.CONSUME_TYPE_RENAME = int.Parse(data["CONSUME_TYPE_RENAME"].ToString());

                            Global_Data.Instance.CONSUME_TYPE_REMIND = int.Parse(data["CONSUME_TYPE_REMIND"].ToString());

                            Global_Data.Instance.all_Error_Idex = int.Parse(data["errorNum"].ToString());
                        }
                    }
                }
                // Rows are built only after a successful reply whose whole loop ran, so the new
                // rows and their lock state reflect the merged local and server values.
                initToggle();
            }
        });
    }
}
