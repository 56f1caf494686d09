/*
 * Shows the user's profile (nickname, avatar and code) and links to the nickname and avatar
 * editors and to logout. The profile is fetched on every enable. It is fetched again whenever
 * REFRESH_USERINFO fires while the panel is enabled, which is how changes saved in the editors
 * reach this page.
 */
using UIFrameWork;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Soduko.Controller;
using Soduko.Tool;

public class MyUI : BaseUI
{
    Text NickName;
    Image headPath;
    Text wCode;
    void Start()
    {
    }
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        NickName = UnityHelper.Find(gameObject.transform, "Nick_Layout/NickName").GetComponent<Text>();
        headPath = UnityHelper.Find(gameObject.transform, "Head_Layout/HeadPath").GetComponent<Image>();
        wCode = UnityHelper.Find(gameObject.transform, "Code_Layout/CodeName").GetComponent<Text>();

        RigisterBtnOnClick("LogOutBtn", (go) =>
        {
            onLogOut();
        });

        RigisterBtnOnClick("ToNickNameBtn", (go) =>
        {
            OpenUI("NickNameUI");
        });

        RigisterBtnOnClick("ToHeadBtn", (go) =>
        {
            OpenUI("HeadUI");
        });

        RigisterBtnOnClick("RetBtn", (go) =>
        {
            CloseUI();
        });
    }

    void Update()
    {
        //通用安卓返回按钮
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }
    /// <summary>
    /// 退出登录
    /// </summary>
    void onLogOut()
    {
        // Local login data is cleared and the login page is opened before the server logout, whose
        // callback does nothing.
        CommonUtil.logoutStorage();
        OpenUI("LoginUI");
        Global_Data.Instance.InvokeStop = true;
        LoginController.Instance.logout(this, () => { });
    }
    /// <summary>
    /// 个人信息
    /// </summary>
    void getUserInfo()
    {
        // The code shows a placeholder until the reply arrives, and keeps it if the reply lacks
        // unionCode.
        wCode.text = "--";
        MineController.Instance.getUserMainInfo(this, null, (obj) =>
        {
            if (obj != null)
            {
                // The nickname prefers name and falls back to unionCode; with neither key, the
                // previous text is kept.
                if (CommonUtil.hasKey(obj, "name"))
                {
                    string name = obj["name"].ToString();
                    NickName.text = name;
                }
                else if (CommonUtil.hasKey(obj, "unionCode"))
                {
                    string unionCode = obj["unionCode"].ToString();
                    NickName.text = unionCode;
                }
                if (CommonUtil.hasKey(obj, "unionCode"))
                {
                    string unionCode = obj["unionCode"].ToString();
                    wCode.text = unionCode;
                }
                else
                    wCode.text = "--";

                string path = "";
                // iconPath is used as a sprite name in the UIAtlas/Mine atlas, matching the toggle
                // names that HeadUI saves. An absent or empty path uses the default sprite.
                if (CommonUtil.hasKey(obj, "iconPath"))
                {
                    path = obj["iconPath"].ToString();
                }
                if (!string.IsNullOrEmpty(path))
                    headPath.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", path);
                else
                    headPath.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
            }
        });
    }

    private void OnEnable()
    {
        getUserInfo();
        // Paired with the removal in OnDisable, so the handler is registered once per enable and
        // is not called while the panel is hidden.
        EventCenter.AddListener(eEventType.REFRESH_USERINFO, getUserInfo);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener(eEventType.REFRESH_USERINFO, getUserInfo);
    }

}
