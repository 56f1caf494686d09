/*
 * Shows a prompt for a lost session or a network error and acts on the user's answer. The kind of
 * prompt arrives as an int through the LOGIN_ASK event, which is heard only while the panel is
 * enabled; OnType sets the text and buttons and remembers the kind. After a network error the
 * confirm button just closes the panel; otherwise it logs in again with the credentials stored in
 * the local SQLite user_token table. The exit button, and a failed re-login, log the user out and
 * open LoginUI.
 */
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using Soduko;
using System.Data;
using Soduko.Sql;
using Soduko.Service;
using Soduko.Tool;

public class LoginAskUI : UIFrameWork.BaseUI
{
    public Button ExitBtn; //退出按钮
    public Button SureBtn; //重确定钮
    private Text AskText; //提示文字

    public Image NetError; //网络异常图标

    /// <summary>
    /// Holds the kind from the last LOGIN_ASK event, and onSure branches on it.
    /// </summary>
    private int nowTyp;

    void Awake()
    {
        this.currentUIType.type = UIFormType.PopUp;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        ExitBtn = transform.Find("WriteBG/buttonArr/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(onBlackBtn);
        SureBtn = transform.Find("WriteBG/buttonArr/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onSure);

        AskText = transform.Find("WriteBG/Tips").GetComponent<Text>();

        NetError = transform.Find("WriteBG/NetError").GetComponent<Image>();

    }

    private void OnEnable()
    {
        // Added on enable and removed on disable, so an event broadcast while the panel is
        // disabled is not received.
        EventCenter.AddListener<int>(eEventType.LOGIN_ASK, OnType); //监听登录提示事件
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.LOGIN_ASK, OnType); //移除登录提示事件监听
    }

    private void OnType(int type)
    {
        // Hidden first so that only the network-error kind shows the icon; a kind that matches no
        // branch hides it and keeps the previous text and buttons.
        NetError.gameObject.SetActive(false);
        nowTyp = type;
        if (type == (int)OpenErrorAskType.UserTimeOut)//用户失效，请重新登录
        {
            AskText.text = "用户失效，请重新登录";
            ExitBtn.gameObject.SetActive(true);
            // The Sure button's first child must carry the label Text component.
            SureBtn.transform.GetChild(0).GetComponent<Text>().text = "重新登录";
        }
        else if (type == (int)OpenErrorAskType.UserLoginOut)//用户在其他地方已登陆
        {
            AskText.text = "用户在其他地方已登陆";
            ExitBtn.gameObject.SetActive(true);
            SureBtn.transform.GetChild(0).GetComponent<Text>().text = "重新登录";
        }
        else if (type == (int)OpenErrorAskType.NetError)//网络异常
        {
            NetError.gameObject.SetActive(true);
            AskText.text = "网络异常，请检查您的网络";
            ExitBtn.gameObject.SetActive(false);
            SureBtn.transform.GetChild(0).GetComponent<Text>().text = "确定";
        }
    }

    private void onSure()//自动登录
    {
        if (nowTyp == (int)OpenErrorAskType.NetError)
        {
            // A network error needs no login: InvokeStop is cleared and the panel closes.
            Global_Data.Instance.InvokeStop = false;
            CloseUI();
            return;
        }

        // If the database does not open or the table has no rows, the login request still goes out
        // with these empty strings.
        string loginType = "";
        string loginUnionid = "";
        string loginToken = "";
        string password = "";
        //读取数据库:用户信息
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            IDataReader reader = DBManager.Instance.ReadFullTable("user_token");
            if (reader != null)
            {
                // Each row overwrites the values, so with several rows the last one read is sent.
                while (reader.Read())
                {
                    loginType = reader.GetString(reader.GetOrdinal("loginType"));
                    loginUnionid = reader.GetString(reader.GetOrdinal("loginUnionid"));
                    loginToken = reader.GetString(reader.GetOrdinal("loginToken"));
                    password = reader.GetString(reader.GetOrdinal("password"));
                }
            }
            DBManager.Instance.CloseConnection();
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("loginType", loginType);
        dic.Add("loginUnionid", loginUnionid);
        dic.Add("loginToken", loginToken);
        dic.Add("password", password);
        // The device's unique identifier is sent under the idfa key.
        dic.Add("idfa", SystemInfo.deviceUniqueIdentifier);
        dic.Add("ip", IPManager.NetIp);

        LoginService.Login(this, dic, (response) =>
        {
            // Any status other than "success" takes the logout path and reopens LoginUI.
            if ("success"==CommonUtil.getStatus(response))
            {
                UIFrameWork.UIManager.instance.ShowTips("重新登录成功",0,0,0,true);
                CloseUI();
                CommonUtil.initLoginStorage(response);
            }
            else
            {
                UIFrameWork.UIManager.instance.ShowTips("重新登录失败",0,0,0,true);
                CloseUI();
                CommonUtil.logoutStorage();//注销用户
                OpenUI("LoginUI");
            }
        });
    }

    private void onBlackBtn()//直接返回登陆界面
    {
        CloseUI();
        CommonUtil.logoutStorage();//注销用户
        OpenUI("LoginUI");
    }
}
