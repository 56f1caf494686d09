/*
 * Lets a user reset a password with a phone number, an SMS-style verification code and a new
 * password. Awake wires three buttons: one requests a code through getAuth, one submits the reset
 * through updateUserIsp, and one closes the panel. The getAuth callback stores the resend interval
 * and the send time in two fields and disables the code button. Update reads those same two fields
 * every frame to show a countdown on the button, and re-enables the button once the interval has
 * passed.
 */
using System;
using LitJson;
using Soduko.Controller;
using Soduko.Model;
using Soduko.Sql;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class FindPasswordUI : BaseUI
{
    public InputField accountField;
    public InputField passwordField;
    public InputField authCodeField;
    public InputField rePasswordField;

    /// <summary>
    /// Snapshots of the input texts, read again from the fields at the start of each request.
    /// </summary>
    private string account, password, repassword, authCode;

    private Button getCodeBtn;
    //验证请求时间间隔，毫秒
    private long getInterval;
    //验证码下发时间，毫秒
    private long verifiorDate;
    //获取验证码按钮，用于倒计时
    private Text codeText;

    void Start()
    {

    }

    private void Awake()
    {

        // Registers this panel with the UI framework as a normal, normally shown, translucent
        // form.
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;
        accountField = UnityHelper.Find(transform, "Account").GetComponent<InputField>();
        passwordField = UnityHelper.Find(transform, "Password").GetComponent<InputField>();
        authCodeField = UnityHelper.Find(transform, "AuthCode").GetComponent<InputField>();
        rePasswordField = UnityHelper.Find(transform, "RePassword").GetComponent<InputField>();
        getCodeBtn = UnityHelper.Find(transform, "GetCodeBtn").GetComponent<Button>();
        codeText = UnityHelper.Find(transform, "GetCodeBtn/Text").GetComponent<Text>();
        // RegBtn submits the reset, GetCodeBtn requests a code and RetBtn closes the panel.
        RigisterBtnOnClick("RegBtn", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            updateUserIsp();
        });
        getCodeBtn.onClick.AddListener(delegate ()
        {
            getAuth();
        });

        RigisterBtnOnClick("RetBtn", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            CloseUI();
        });
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    private void getAuth()
    {
        account = accountField.text;
        if (string.IsNullOrEmpty(account))
        {
            UIManager.instance.ShowTips("手机号码不能为空", 0);
            return;
        }

        if (!CommonUtil.checkIsPhone(account))
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0);
            return;
        }

        // Both the format check and this length check must pass, and both failures show the same
        // format tip.
        if (account.Length < 11)
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0);
            return;
        }

        LoginController.Instance.getAuthentication(this, account, delegate (JsonData data)
         {
             Debuger.Log("aaa");
             if (data != null)
             {
                 // Either key may be missing, which leaves its field unchanged; the countdown in
                 // Update runs only when both values are nonzero.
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

                 // Stays disabled until Update sees the interval expire; a null response leaves
                 // the button clickable.
                 getCodeBtn.interactable = false;

             }

         });
    }

    /// <summary>
    /// 重置密码
    /// </summary>
    private void updateUserIsp()
    {
        account = accountField.text;
        password = passwordField.text;
        authCode = authCodeField.text;
        repassword = rePasswordField.text;

        // Checks run in this order and stop at the first failure, so only one tip shows: phone
        // present, phone format, code present, password present, password length of 6 to 26
        // inclusive, then password matches the confirmation.
        if (string.IsNullOrEmpty(account))
        {
            UIManager.instance.ShowTips("手机号码不能为空", 0);
            return;
        }

        if (!CommonUtil.checkIsPhone(account))
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0);
            return;
        }

        if (account.Length < 11)
        {
            UIManager.instance.ShowTips("手机号码格式不正确", 0);
            return;
        }

        if (string.IsNullOrEmpty(authCode))
        {
            UIManager.instance.ShowTips("请输入验证码", 0);
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            UIManager.instance.ShowTips("密码不能为空", 0);
            return;
        }
        if (password.Length < 6 || password.Length > 26)
        {
            UIManager.instance.ShowTips("密码长度为6到26位", 0);
            return;
        }
        if (!password.Equals(repassword))
        {
            UIManager.instance.ShowTips("密码和确认密码不一致", 0);
            return;
        }

        // On success opens the main panel and broadcasts ON_UPDATE with Main_Panel and LoginUI so
        // that listeners refresh.
        LoginController.Instance.updateUserIsp(this, account, password, authCode, delegate ()
         {
             OpenUI("Main_Panel");
             EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");
         });
    }


    // Update is called once per frame
    private void Update()
    {
        if (verifiorDate != 0 && getInterval != 0)
        {
            long currentTime = CommonUtil.toTimestamp(DateTime.Now);
            // Milliseconds left until the send time plus the interval. Example: verifiorDate
            // 1,000,000, getInterval 60,000 and now 1,030,500 give 29,500, which integer division
            // shows as 29.
            long diffent = getInterval - currentTime + verifiorDate;
            if (diffent > 0)
            {
                codeText.text = "重新发送(" + (diffent / 1000) + ")";
            }
            else
            {
                // Zeroing both values stops this branch until a new code request sets them again.
                verifiorDate = 0;
                getInterval = 0;
                codeText.text = "获取验证码";
                getCodeBtn.interactable = true;
            }
        }


        // The Android back key closes the panel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }

    private void OnEnable()
    {
        // Clears every input each time the panel is shown, so text from an earlier attempt does
        // not remain.
        accountField.text = "";
        passwordField.text = "";
        authCodeField.text = "";
        rePasswordField.text = "";
    }
}
