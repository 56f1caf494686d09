/*
 * Drives a phone-number form that can either log in or bind an account, depending on a mode set
 * from outside. Awake looks up the fields and buttons and wires their handlers. The code button
 * asks LoginController for an auth code and disables itself; the server's interval and start time
 * then feed a countdown in Update that re-enables it. Submitting checks each field in turn and
 * calls login or Binding by nowType, which the LOGIN_OR_BINDING event sets while the panel is
 * enabled.
 */
using System;
using DG.Tweening;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using Soduko.Enum;
using UnityEngine.EventSystems;
using Soduko.Controller;
using Soduko.Tool;
using UnityEngine.Events;
public class RegisterUI : BaseUI
{
    public InputField accountField;
    public InputField passwordField;
    public InputField authCodeField;
    public InputField rePasswordField;

    private string account;
    private string password;
    private string repassword;
    private string authCode;
    private Button getCodeBtn;
    /// <summary>
    /// Both values come from the auth-code response; the countdown in Update runs only while both
    /// are non-zero, and zeroing them ends it.
    /// </summary>
    private long getInterval;
    private long verifiorDate;
    private Text codeText;
    private Button userProtocolBtn;
    private Button privacyProtocolBtn;
    private Toggle toggle;
    /// <summary>
    /// Captured once in Awake from the register button's world position, not its size; setXieyi
    /// uses panelHeight as a base height.
    /// </summary>
    private float panelHeight;
    private float panelWidth;
    Button regBtn;
    Transform panel2;

    /// <summary>
    /// Zero selects the login path in toRegister; any other value selects binding. It is not reset
    /// when the panel is enabled again, so the last mode received stays in force.
    /// </summary>
    int nowType = 0;
    void Start()
    {
    }
    void Awake()
    {
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        accountField = UnityHelper.Find(transform, "Account").GetComponent<InputField>();
        passwordField = UnityHelper.Find(transform, "Password").GetComponent<InputField>();
        authCodeField = UnityHelper.Find(transform, "AuthCode").GetComponent<InputField>();
        rePasswordField = UnityHelper.Find(transform, "RePassword").GetComponent<InputField>();
        getCodeBtn = UnityHelper.Find(transform, "GetCodeBtn").GetComponent<Button>();
        regBtn = UnityHelper.Find(transform, "RegBtn").GetComponent<Button>();
        codeText = UnityHelper.Find(transform, "GetCodeBtn/Text").GetComponent<Text>();
        userProtocolBtn = UnityHelper.Find(gameObject.transform, "Text1").GetComponent<Button>();
        privacyProtocolBtn = UnityHelper.Find(gameObject.transform, "Text2").GetComponent<Button>();
        panel2 = UnityHelper.Find(transform, "Panel2");
        userProtocolBtn.onClick.AddListener(delegate ()
        {
            this.OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, (int)MINE_STATUS.USER_PROTOCOL);
        });
        toggle = UnityHelper.Find(gameObject.transform, "Toggle").GetComponent<Toggle>();
        // The agreement box starts checked, so toRegister's agreement check only fails after the
        // user unchecks it.
        toggle.isOn = true;
        privacyProtocolBtn.onClick.AddListener(delegate ()
        {
            this.OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, (int)MINE_STATUS.PRIVACY_PROTOCOL);
        });
        panelHeight = regBtn.GetComponent<RectTransform>().position.y;
        panelWidth = regBtn.GetComponent<RectTransform>().position.x;
        RigisterBtnOnClick("RegBtn", delegate (PointerEventData go)
        {
            toRegister();
        });
        getCodeBtn.onClick.AddListener(delegate ()
        {
            getAuth();
        });
        RigisterBtnOnClick("RetBtn", delegate (PointerEventData go)
        {
            CloseUI();
        });
    }
    void getAuth()
    {
        account = accountField.text;
        // The checks run in order and stop at the first failure, so the user sees one tip at a
        // time. The length check rejects anything shorter than 11 characters even after
        // checkIsPhone passes.
        if (string.IsNullOrEmpty(account))
        {
           UIManager.instance.ShowTips("手机号码不能为空", 0, 0, 0);
            return;
        }
        if (!CommonUtil.checkIsPhone(account))
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0, 0, 0);
            return;
        }
        if (account.Length<11)
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0, 0, 0);
            return;
        }
        LoginController.Instance.getAuth(this, account, (data) =>
        {
            Debuger.Log("aaa");
            if (data != null)
           { 
                if (CommonUtil.hasKey(data, "getInterval"))
               {
                    getInterval = long.Parse(data["getInterval"].ToString());
                    Debuger.Log(getInterval);
                }
                if (CommonUtil.hasKey(data, "verifiorDate"))
               {
                    verifiorDate = long.Parse(data["verifiorDate"].ToString());
                    Debuger.Log(verifiorDate);
                }
                // The button is disabled only when a response arrives; Update turns it back on
                // once the countdown runs out.
                getCodeBtn.interactable = false;
            }
        });
    }
    void toRegister()
    {
        // The agreement check runs before the fields are read, so no field is validated while the
        // box is unchecked.
        if (!toggle.isOn)
        {
            UIManager.instance.ShowTips("请先确认并同意用户服务协议和隐私政策", 0, 0, 0);
            return;
        }

        account = accountField.text;
        password = passwordField.text;
        authCode = authCodeField.text;
        repassword = rePasswordField.text;
        if (string.IsNullOrEmpty(account))
        {
            UIManager.instance.ShowTips("手机号码不能为空", 0, 0, 0);
            return;
        }
        if (!CommonUtil.checkIsPhone(account))
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0, 0, 0);
            return;
        }
        if (account.Length < 11)
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0, 0, 0);
            return;
        }
        if (string.IsNullOrEmpty(authCode))
        {
            UIManager.instance.ShowTips("请输入验证码", 0, 0, 0);
            return;
        }

        if (string.IsNullOrEmpty(password))
        {
            UIManager.instance.ShowTips("密码不能为空", 0, 0, 0);
            return;
        }
        // Both bounds are inclusive: 6 and 26 characters pass, 5 and 27 fail.
        if (password.Length < 6 || password.Length > 26)
        {
            UIManager.instance.ShowTips("密码长度为6到26位", 0, 0, 0);
            return;
        }
        if (!password.Equals(repassword))
        {
            UIManager.instance.ShowTips("密码和确认密码不一致", 0, 0, 0);
            return;
        }
        //登录流程
        if (nowType == 0)
        {
            LoginController.Instance.login(this, account, password, authCode, () =>
            {
                OpenUI("Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");
            });
        }
        else
        {   //注册绑定流程
            // Binding always uses the phone login type and an empty string in its fourth argument.
            // Only a successful result closes the panel; on failure the callback does nothing.
            LoginController.Instance.Binding(this, LoginType.PHONE.GetStringValue(), account, authCode, "", password, (succ) =>
            {
                if (succ)
                {
                    CloseUI();
                    UIManager.instance.ShowTips("绑定成功", 0, 0, 0);
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "RegisterUI");
                    return;
                }
            });
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (verifiorDate != 0 && getInterval != 0)
        {
            long now = CommonUtil.toTimestamp(DateTime.Now);
            // Remaining time is start time plus interval minus now, and the label shows it divided
            // by 1000. For example, getInterval 60000, verifiorDate 1000000 and now 1015000 give
            // 45000, shown as 45.
            long countdowm = getInterval - now + verifiorDate;
            if (countdowm > 0)
            {
                codeText.text = "重新发送(" + (countdowm / 1000) + ")";
            }
            else
            {
                // Clearing both values stops this branch from running again until a new auth-code
                // response sets them.
                verifiorDate = 0;
                getInterval = 0;
                codeText.text = "获取验证码";
                getCodeBtn.interactable = true;
            }
        }
        // The Escape key, which Android's back button produces, closes the panel only on that
        // platform.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }
    /// <summary>
    /// 设置协议位置
    /// </summary>
    void setXieyi()
    {
        // Adds the base height saved in Awake to the screen height and subtracts the button's
        // height. For example, screen 1920, button height 100 and base 300 give 2120.
        var keyBoardHeight = Screen.height - regBtn.gameObject.GetComponent<RectTransform>().sizeDelta.y + panelHeight;
        Debuger.Log(keyBoardHeight);
        if (keyBoardHeight > 217f)
        {
            // Puts Panel2 at the base height, minus the button height, minus half the computed
            // value; with the numbers above, 300 - 100 - 1060 = -860. Its x position is kept.
            float h = panelHeight - regBtn.gameObject.GetComponent<RectTransform>().sizeDelta.y - keyBoardHeight / 2;
            panel2.gameObject.GetComponent<RectTransform>().position = new Vector3(panel2.gameObject.GetComponent<RectTransform>().position.x, h, 0);
        }
    }
    private void OnEnable()
    {
        // Clears all four fields each time the panel is shown, so earlier input never carries
        // over.
        accountField.text = "";
        passwordField.text = "";
        authCodeField.text = "";
        rePasswordField.text = "";
        // Subscribes on enable and unsubscribes in OnDisable, so a panel that is shown again has
        // only one handler and a hidden panel ignores mode changes.
        EventCenter.AddListener<int>(eEventType.LOGIN_OR_BINDING, Login_or_Binding);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.LOGIN_OR_BINDING, Login_or_Binding);
    }
    private void Login_or_Binding(int type)
    {
        nowType = type;
    }
}
