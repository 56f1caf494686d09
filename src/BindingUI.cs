/*
 * Shows a pop-up that offers four ways to link the account: phone registration, WeChat, QQ and
 * Apple. Awake sets the panel type, finds the buttons and wires each click, and Start then hides
 * the Apple button. WeChat, QQ and Apple end the same way on success: the panel closes and
 * ON_UPDATE is broadcast for Main_Panel with this class's name. Tapping the black background, or
 * pressing the back key on Android, closes the panel.
 */
using cn.sharesdk.unity3d;
using System;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mark: 登录绑定账号界面。
/// </summary>
public class BindingUI : BaseUI
{
    /// <summary>
    /// Set in Start from UIManager.instance, and only if it is still null.
    /// </summary>
    ShareSDK ssdk;

    private Button BG;//点击背景退出
    private Button PhoneBtn;//注册手机
    private Button WXBtn;//微信
    private Button QQBtn;//QQ
    private Button AppleBtn;//Apple

    void Awake()
    {
        this.currentUIType.type = UIFormType.PopUp;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        BG = transform.Find("BlackBtn").GetComponent<Button>();//黑色
        BG.onClick.AddListener(() =>
        {
            CloseUI();
        });
        // Buttons are picked by child index 0 to 3 under WriteBG/AllBtn, so reordering those
        // children in the prefab changes which handler each button runs.
        PhoneBtn = transform.Find("WriteBG/AllBtn").GetChild(0).GetComponent<Button>();//手机号绑定
        PhoneBtn.onClick.AddListener(() =>
        {
            // The panel closes before Register opens RegisterUI and broadcasts LOGIN_OR_BINDING.
            CloseUI();
            Register();
        });
        WXBtn = transform.Find("WriteBG/AllBtn").GetChild(1).GetComponent<Button>();//微信按钮
        WXBtn.onClick.AddListener(() =>
        {
            //微信登录
            Debuger.Log("点击了微信登录");
            UIManager.instance.LoginWXQQ(PlatformType.WeChat, 1, (scc) =>
            {
                // Only success is handled; on failure the panel stays open.
                if (scc)
                {
                    CloseUI();
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel",this.GetType().Name);
                }
            });
        });
        QQBtn = transform.Find("WriteBG/AllBtn").GetChild(2).GetComponent<Button>();
        QQBtn.onClick.AddListener(() =>
        {
            //QQ登录
            Debuger.Log("点击了qq登录");
            UIManager.instance.LoginWXQQ(PlatformType.QQ, 1, (scc) =>
            {
                if (scc)
                {
                    CloseUI();
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", this.GetType().Name);
                }
            });
        });
        AppleBtn = transform.Find("WriteBG/AllBtn").GetChild(3).GetComponent<Button>();//苹果绑定
        AppleBtn.onClick.AddListener(() =>
        {
            appleLogin();
        });
        // Added here so that appleLogin's GetComponent can find it; if the component is missing,
        // appleLogin does nothing.
        gameObject.AddComponent<UnityEngine.SignInWithApple.SignInWithApple>();

    }
    public void Register()//注册
    {
        OpenUI("RegisterUI");
        EventCenter.Broadcast(eEventType.LOGIN_OR_BINDING, 1);
    }

    private void appleLogin()//苹果登录
    {
        var signInWithApple = gameObject.GetComponent<UnityEngine.SignInWithApple.SignInWithApple>();
        if (signInWithApple != null)
        {
            signInWithApple.Login(OnLogin);
        }
    }

    /// <summary>
    /// 苹果登录回调
    /// </summary>
    /// <param name="args"></param>
    private void OnLogin(UnityEngine.SignInWithApple.SignInWithApple.CallbackArgs args)
    {
        // A non-empty error ends the callback with no message and no binding call.
        if (string.IsNullOrEmpty(args.error))
        {

            string loginType = Soduko.Enum.StringEnum.GetStringValue(Soduko.Enum.LoginType.IOS);
            string loginUnionid = args.userInfo.userId;
            string loginToken = args.userInfo.idToken;
            string loginName = args.userInfo.displayName;
            Debuger.Log("苹果登录：\ncredentialState:" + args.credentialState
                + "\nerror:" + args.error
                + "\nloginType：" + loginType
                + "\nloginUnionid：" + loginUnionid
                + "\nname：" + loginName
                + "\nemail：" + args.userInfo.email
                + "\nuserDetectionStatus：" + args.userInfo.userDetectionStatus);

            // The Apple userId is passed as the union id, the idToken as the token and displayName
            // as the name, and the last string is empty. Only a successful result stops the
            // loading overlay, shows the tip and closes the panel.
            Soduko.Controller.BaseController<Soduko.Controller.LoginController>.Instance.Binding(this, loginType, loginUnionid, loginToken, loginName, "", (succ) =>
            {
                if (succ)
                {
                    UIFrameWork.UIManager.instance.StopPayLoading();
                    UIFrameWork.UIManager.instance.ShowTips("绑定成功",0,0,0,true);
                    CloseUI();
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", this.GetType().Name);
                }
            });
        }
    }

    private void Start()
    {
        if (ssdk == null)
        {
            ssdk = UIFrameWork.UIManager.instance.ssdk;
        }
        // This runs after Awake has wired the button, so the Apple route is set up but hidden from
        // the user.
        AppleBtn.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
    }
    void Update()
    {
        // Escape closes the panel only on Android; other platforms ignore it here.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))//点击back键退出
            {
                CloseUI();
            }
        }
    }
}
