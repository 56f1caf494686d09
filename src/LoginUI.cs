using System.Data;
using UnityEngine;
using UnityEngine.UI;
using Soduko.Controller;
using Soduko.Service;
using Soduko.Tool;
using LitJson;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SignInWithApple;
using DG.Tweening;
using Soduko.Enum;
using UnityEngine.Events;
using Soduko.Sql;
using cn.sharesdk.unity3d;
using UIFrameWork;


public class LoginUI : UIFrameWork.BaseUI
{
    public InputField accountField;
    public InputField passwordField;
    Image BG;
    private string account;
    private string password;
    private Button weixinBtn;
    private Button qqBtn;
    private Button appleBtn;
    private Button userProtocolBtn;
    private Button privacyProtocolBtn;
    private Button registerBtn;
    private Button finPasBtn;
    private Toggle toggle;
    private Transform inputLayout;
    private ShareSDK ssdk;
    private bool flag = false;
    public GameObject YKBG;
    Toggle ShowLoginBtn;
    Toggle ShowLoginBtn2;
    GameObject yinsiBG;
    Button Yes;
    Button No;
    Button text1_big;
    Button text2_big;
    Transform lastLogin;
    bool getlastLogin;

    void Start()
    {
		int d1 = 0;
		int d2 = 0;
		bool open = DBManager.Instance.OpenSQLite("sqlite4unity");
		if (open)
		{
			IDataReader reader = DBManager.Instance.ReadFullTable("DB_Versions");
			if (reader != null)
			{
				while (reader.Read())
				{
					String version = reader.GetString(reader.GetOrdinal("Versions"));
                    if (!version.Equals(DBManager.Instance.DB_Versions))
                    {
						DBManager.Instance.DROPTable("AnswerTemporaryData");
						Debuger.Log("版本号不对");
                        DBManager.Instance.DeleteAll("DB_Versions");
                        DBManager.Instance.InsertValues("DB_Versions", new string[] { "'" + DBManager.Instance.DB_Versions + "'" });
					}
				}
			}
			else
			{
				DBManager.Instance.DROPTable("AnswerTemporaryData");
				DBManager.Instance.CreateTable("DB_Versions", new string[] { "Versions" }, new string[] { "TEXT" });
				DBManager.Instance.InsertValues("DB_Versions", new string[] { "'" + DBManager.Instance.DB_Versions + "'" });
			}

			reader = DBManager.Instance.ReadFullTable("OpenDate");
			if (reader!=null)
			{
				while (reader.Read())
				{
					 d1 =  (reader.GetInt32(reader.GetOrdinal("d1")));
					 d2 =  (reader.GetInt32(reader.GetOrdinal("d2")));	
					 String redBall = (reader.GetString(reader.GetOrdinal("d6"))); 

					 if(!string.IsNullOrEmpty(redBall) ){
						 Global_Data.Instance.redBallTime = DateTime.Parse(redBall);
					 }else{
						 Global_Data.Instance.redBallTime =System.DateTime.Now.AddDays(-1);	
						 DBManager.Instance.UpdateValues("OpenDate", new string[]{"d6"}, new string[]{"'"+System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")+"'"});
					 }
				}
				
			}else{
				Debuger.Log("创建杂七杂八记录表");
                DBManager.Instance.CreateTable("OpenDate", new String[] { "d1", "d2", "d3", "d4", "d5", "d6",
				"d7", "d8", "d9" },
						new String[] { "INTEGER", "INTEGER", "INTEGER", "INTEGER", "INTEGER","TEXT",
								"TEXT","TEXT",  "TEXT" });

				DBManager.Instance.InsertValues("OpenDate", new string[]{"0", "0", "0"
								, "0", "0", "'"+System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")+"'", "''", "''" , "''"});
			}

			reader = DBManager.Instance.ReadFullTable("pay_data");
			if (reader != null)
			{
				while (reader.Read())
				{
					

				}

			}
			else{
				Debuger.Log("创建杂七杂八记录表");

				DBManager.Instance.CreateTable("pay_data", new string[] {   "MD5", "pay_data",
				 "pay_index","yl1", "yl2" , "yl3" ,"yl4"  },
						new String[] { "TEXT", "TEXT","INTEGER", "TEXT", "TEXT",  "INTEGER" , "INTEGER"});
			}




			DBManager.Instance.CloseConnection();
		}







		if (d1 > 0 || AndroidPlatform.Instance.isBeginYKLogin || d2 > 0 || Application.platform == RuntimePlatform.IPhonePlayer || (AndroidPlatform.Instance.PlatformAD_Index == (int)PLATFORM.MM))
        {
			LoginController.Instance.checkIsLogin((bool have) => {
                if (have)
                {
                    OpenUI("Main_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");
                    if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WindowsEditor)
                    {
						string id = "";
                        string token = "";
                        LoginController.Instance.GetIdAndToken(out id, out token);
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("SetIdAndToken", new object[] { id, token });
                        Debug.Log("传送：" + id);
                    }
                }
                else
                {
                    YKBG.SetActive(false);
                    if (AndroidPlatform.Instance.isBeginYKLogin && Application.platform != RuntimePlatform.IPhonePlayer) {
                        flag = DBManager.Instance.OpenSQLite("sqlite4unity");
                        if (flag)
                        {
                            DBManager.Instance.UpdateValues("OpenDate", new string[] { "d2" }, new string[] { "1" }, "d2", " IS NOT ", "NULL");
                        }

                        DBManager.Instance.CloseConnection();
                        AndroidPlatform.Instance.isBeginYKLogin = false;
                        YKBG.SetActive(true);
                        ykL(true);
                    }
                   
                }
            });
        }
        else if (AndroidPlatform.Instance.PlatformAD_Index == (int)PLATFORM.YSB )
        {
            yinsiBG.SetActive(true);
        }

		 this.gameObject.AddComponent<SignInWithApple>();

    }

    public void Open()
    {
        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    public void Awake()
    {
        this.gameObject.AddComponent<AuthManager>();
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        BG = UnityHelper.Find(this.gameObject.transform, "BG").GetComponent<Image>();

        userProtocolBtn = UnityHelper.Find(this.gameObject.transform, "Text1").GetComponent<Button>();
        privacyProtocolBtn = UnityHelper.Find(this.gameObject.transform, "Text2").GetComponent<Button>();
        toggle = UnityHelper.Find(this.gameObject.transform, "Toggle").GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(delegate (bool v) { PlayerPrefs.SetInt("toggle.isOn", 1); });
        appleBtn = UnityHelper.Find(this.gameObject.transform, "AppleBtn").GetComponent<Button>();
        inputLayout = UnityHelper.Find(this.gameObject.transform, "Input_Layout");
        registerBtn = UnityHelper.Find(this.gameObject.transform, "RegisterBtn").GetComponent<Button>();
        finPasBtn = UnityHelper.Find(this.gameObject.transform, "FinPasBtn").GetComponent<Button>();
        if (PlayerPrefs.GetInt("toggle.isOn", 0) != 0)
        {
            toggle.isOn = true;
        }
        userProtocolBtn.onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, (int)MINE_STATUS.USER_PROTOCOL);
        });
        privacyProtocolBtn.onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, (int)MINE_STATUS.PRIVACY_PROTOCOL);
        });


        yinsiBG = UnityHelper.Find(transform, "YingYongBaoAsk").gameObject;
        Yes = UnityHelper.Find(transform, "YingYongBaoAsk/Yes").GetComponent<Button>();
        Yes.onClick.AddListener(() => {
            yinsiBG.SetActive(false);
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.UpdateValues("OpenDate", new string[] { "d1" }, new string[] { "1" }, "d1", " IS NOT ", "NULL");
            }

            DBManager.Instance.CloseConnection();

        });

        No = UnityHelper.Find(transform, "YingYongBaoAsk/No").GetComponent<Button>();
        No.onClick.AddListener(() => {
           
            Application.Quit();

        });

        text1_big = UnityHelper.Find(transform, "YingYongBaoAsk/yonghu").GetComponent<Button>();
        text2_big = UnityHelper.Find(transform, "YingYongBaoAsk/yinsi").GetComponent<Button>();

        text1_big.onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, (int)MINE_STATUS.USER_PROTOCOL);
        });
        text2_big.onClick.AddListener(() =>
        {
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY, (int)MINE_STATUS.PRIVACY_PROTOCOL);
        });


        float high = 0;//图片高度偏移
        float mostWidth = 0.5625f;//最宽比
        float p = (float)Screen.width / (float)Screen.height;//比例;
        if (p < mostWidth)
        {
            high = mostWidth / p;
        }

        if (high == 0)
        {
            float xbs = Screen.width / 1080f;
            float ybs = Screen.height / 1920f;

            float bs = xbs / ybs;
            BG.rectTransform.sizeDelta = new Vector2(1080 * bs, 1920 * bs);
        }
        else
        {
            float xbs = Screen.width / 1080f;
            float ybs = Screen.height / 1920f;

            float bs = (ybs / xbs);
            BG.rectTransform.sizeDelta = new Vector2(1080 * bs, 1920 * bs);
        }


        accountField = UnityHelper.Find(transform, "Account").GetComponent<InputField>();
        passwordField = UnityHelper.Find(transform, "Password").GetComponent<InputField>();

        weixinBtn = UnityHelper.Find(this.gameObject.transform, "Panel/WeiXinBtn").GetComponent<Button>();

        qqBtn = UnityHelper.Find(this.gameObject.transform, "Panel/QQBtn").GetComponent<Button>();
        YKBG = UnityHelper.Find(this.gameObject.transform, "YKBG").gameObject;



        ssdk = this.gameObject.GetComponent<ShareSDK>();
        ssdk = UIManager.instance.ssdk;

#if UNITY_IPHONE
        appleBtn.gameObject.SetActive(true);
#else
        appleBtn.gameObject.SetActive(false);
#endif


        RigisterBtnOnClick("LoginBtn", delegate (PointerEventData go)
        {
            LoginSys();
        });

        registerBtn.onClick.AddListener(() =>
        {
            Register();
        });
        finPasBtn.onClick.AddListener(() =>
        {
            FindPassword();
        });


        RigisterBtnOnClick("YKBtn", delegate (PointerEventData go)
         {
             ykLogin();
         });



        ShowLoginBtn = UnityHelper.Find(this.gameObject.transform, "ShowLoginBtn").GetComponent<Toggle>();
        ShowLoginBtn2 = UnityHelper.Find(this.gameObject.transform, "ShowLoginBtn2").GetComponent<Toggle>();

        EventCenter.AddListener<bool>(eEventType.YK, ykL);


        RigisterBtnOnClick("AppleBtn", delegate (PointerEventData go)
         {

             TalkingdataManager.Instance.Event("Login_appleLogin");
             appleLogin();
         });


        lastLogin = UnityHelper.Find(this.gameObject.transform, "lastLogin");

    }

    private void appleLogin()
    {
        Debuger.Log("ddddddddddd");
        if (!toggle.isOn)
        {
           UIManager.instance.ShowTips("请先确认并同意用户服务协议和隐私政策");
            return;
        }
        var signInWithApple = this.gameObject.GetComponent<SignInWithApple>();
        if (signInWithApple != null)
        {
            signInWithApple.Login(OnLogin);
        }

    }


    void OnLogin(SignInWithApple.CallbackArgs args)
    {

        if (string.IsNullOrEmpty(args.error))
        {
            string loginType = StringEnum.GetStringValue(LoginType.IOS);
            string loginUnionid = args.userInfo.userId;
            string token = args.userInfo.idToken;
            string name = args.userInfo.displayName;

            Debuger.Log("苹果登录：" + "\ncredentialState:" + args.credentialState + "\nerror:" + args.error + "\nloginType：" + loginType + "\nloginUnionid：" + loginUnionid + "\nname：" + name + "\nemail：" + args.userInfo.email + "\nuserDetectionStatus：" + args.userInfo.userDetectionStatus);


            LoginController.Instance.loginThird(this, loginType, loginUnionid, token, name, (bool succ) =>
            {
                if (succ)
                {
                    OpenUI("Main_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");
                    if (Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        string id = "";
                        string token1 = "";
                        LoginController.Instance.GetIdAndToken(out id, out token1);
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("SetIdAndToken", new object[] { id, token1 });
                        Debug.Log("传送：" + id);
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("登录失败");
                }

            });
        }

    }


    void ykL(bool flag)
    {
        if (flag)
        {
            string uniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
            Debuger.Log(uniqueIdentifier);

            string groupId = StringEnum.GetStringValue(LoginType.YK);
            LoginController.Instance.loginThird(this, groupId, uniqueIdentifier, uniqueIdentifier, null, (bool succ) =>
            {
                YKBG.SetActive(false);

                if (succ)
                {
                    OpenUI("Main_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");

                    if (Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        string id = "";
                        string token = "";
                        LoginController.Instance.GetIdAndToken(out id, out token);
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("SetIdAndToken", new object[] { id, token });
                        Debug.Log("传送：" + id);
                    }
                }


            });
        }
    }

    public void ykLogin()
    {
        TalkingdataManager.Instance.Event("Login_ykLogin");
        if (!toggle.isOn)
        {
            UIManager.instance.ShowTips("请先确认并同意用户服务协议和隐私政策");
            return;
        }

        OpenUI("YKLoginUI");

    }



    void Update()
    {

        if (ShowLoginBtn.isOn && ShowLoginBtn2.isOn)
        {
            accountField.characterLimit = 20;
        }
        else
        {
            accountField.characterLimit = 11;
        }

        if (getlastLogin)
        {
            getlastLogin = false;
            string type = LoginController.Instance.getLastLoginType();
            if (string.IsNullOrEmpty(type))
            {
                lastLogin.gameObject.SetActive(false);
            }
            else if (type == "yk")
            {
                lastLogin.gameObject.SetActive(true);
                lastLogin.transform.position = UnityHelper.Find(this.transform, "Panel/YKBtn").position;
                lastLogin.transform.localPosition += new Vector3(56, 36, 0);
            }
            else if (type == "qq")
            {
                if (qqBtn.gameObject.activeSelf)
                {
                    lastLogin.gameObject.SetActive(true);
                    lastLogin.transform.position = qqBtn.transform.position;
                    lastLogin.transform.localPosition += new Vector3(56, 36, 0);
                }
                else
                {
                    lastLogin.gameObject.SetActive(false);
                }
            }
            else if (type == "wx")
            {
                if (weixinBtn.gameObject.activeSelf)
                {
                    lastLogin.gameObject.SetActive(true);
                    lastLogin.transform.position = weixinBtn.transform.position;
                    lastLogin.transform.localPosition += new Vector3(56, 36, 0);
                }
                else
                {
                    lastLogin.gameObject.SetActive(false);
                }
            }
            else if (type == "ios")
            {
                lastLogin.gameObject.SetActive(true);
                lastLogin.transform.position = appleBtn.transform.position;
                lastLogin.transform.localPosition += new Vector3(150, 36, 0);
            }
            else if (type == "phone" || type == "test")
            {
                lastLogin.gameObject.SetActive(true);
                lastLogin.transform.position = UnityHelper.Find(this.transform, "LoginBtn").position;
                lastLogin.transform.localPosition += new Vector3(300, 70, 0);
            }
            else
            {
                lastLogin.gameObject.SetActive(false);
            }

        }


    }


    private long maxAccountLength = 15L;
    private long maxPasswordLength = 10L;

    /// <summary>
    /// 点击登录按钮的事件
    /// </summary>
    public void LoginSys()
    {
        if (toggle.isOn)
        {
            Global_Data.Instance.useTextTime = false;
            account = accountField.text;
            password = passwordField.text;

            if ("whosyourdaddy".Equals(account.ToLower()) && ShowLoginBtn.isOn && ShowLoginBtn2.isOn)
            {

                Global_Data.Instance.canLogic = !Global_Data.Instance.canLogic;
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    DBManager.Instance.UpdateValues(DBManager.Table_DataRecord, new string[] { DataRecordHelper.COLUMN_onoff }, new string[] { (Global_Data.Instance.canLogic ? 1 : 0) + "" }, DataRecordHelper.COLUMN_onoff, " IS NOT ", "NULL");
                }

                DBManager.Instance.CloseConnection();

                if (Global_Data.Instance.canLogic)
                {
                    UIManager.instance.ShowTips("开启日志捕获，请点右上角附近查看");
                }
                else
                {
                    UIManager.instance.ShowTips("关闭日志捕获");
                }


                accountField.text = "";
                return;
            }


            if (string.IsNullOrEmpty(account) && toggle.isOn)
            {
                if (!ShowLoginBtn.isOn || !ShowLoginBtn2.isOn)
                {
                    UIManager.instance.ShowTips("手机号码不能为空");
                    return;
                }

            }

            if (!CommonUtil.checkIsPhone(account) && toggle.isOn)
            {
                if (!ShowLoginBtn.isOn || !ShowLoginBtn2.isOn)
                {
                    UIManager.instance.ShowTips("手机号码格式不正确");
                    return;
                }
            }

            if (account.Length < 11 && toggle.isOn)
            {
                if (!ShowLoginBtn.isOn || !ShowLoginBtn2.isOn)
                {
                    UIManager.instance.ShowTips("手机号码格式不正确");
                    return;
                }
            }
            if (string.IsNullOrEmpty(password))
            {
                if (!ShowLoginBtn.isOn || !ShowLoginBtn2.isOn)
                {
                    UIManager.instance.ShowTips("密码不能为空");
                    return;
                }
            }
            if (password.Length < 6 && toggle.isOn)
            {
                if (!ShowLoginBtn.isOn || !ShowLoginBtn2.isOn)
                {
                    UIManager.instance.ShowTips("密码长度为6到26位");
                    return;
                }
            }

            if (ShowLoginBtn.isOn && ShowLoginBtn2.isOn)
            {
                LoginController.Instance.loginOld(this, account, password, () =>
                {
                    if (account.ToUpper().Contains("AY"))
                    {
                        Global_Data.Instance.useTextTime = true;
                    }
                    OpenUI("Main_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");

                    if (Application.platform != RuntimePlatform.OSXEditor)
                    {
                        string id = "";
                        string token = "";
                        LoginController.Instance.GetIdAndToken(out id, out token);
                        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        jc.GetStatic<AndroidJavaObject>("currentActivity").Call("SetIdAndToken", new object[] { id, token });
                        Debug.Log("传送：" + id);
                    }
                });

            }
            else
            {
                LoginController.Instance.login(this, account, password, null, () =>
                {
                    OpenUI("Main_Panel");
                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "LoginUI");

                });

            }


        }
        else
        {
            UIManager.instance.ShowTips("请先确认并同意用户服务协议和隐私政策");
        }

    }

    public void Register()
    {
        OpenUI("RegisterUI");
        EventCenter.Broadcast(eEventType.LOGIN_OR_BINDING, 0);
    }

    public void FindPassword()
    {
        OpenUI("FindPasswordUI");
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(eEventType.YK, ykL);
    }

    private void OnDisable()
    {
        flag = false;
    }

    private void OnEnable()
    {
        Debuger.Log("登录页面");
        accountField.text = "";
        passwordField.text = "";

        getlastLogin = true;
    }
}
