/*
 * Lets the user pick an avatar from a group of toggles and save it; each toggle's object name is
 * the icon path stored for the user. On enable, the toggles get their listeners, and the saved
 * iconPath from MineController turns the matching toggle on. The save button sends the last chosen
 * name through updateUserInfo. On success it broadcasts REFRESH_USERINFO and closes.
 */
using System.Collections.Generic;
using UIFrameWork;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Soduko.Controller;
using Soduko.Tool;

public class HeadUI : BaseUI
{
    /// <summary>
    /// Name of the toggle last switched on; null until one is.
    /// </summary>
    private string path;
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("SaveHeadBtn", (go) =>
        {
            saveHead();
        });

        RigisterBtnOnClick("RetBtn", (go) =>
        {
            CloseUI();
        });
    }
    void saveHead()
    {
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("iconPath", path);
        MineController.Instance.updateUserInfo(this, paramDic, () =>
        {
            UIManager.instance.ShowTips("头像修改成功");
            // REFRESH_USERINFO makes listeners such as MyUI reload the user info, so the new
            // avatar shows there.
            EventCenter.Broadcast(eEventType.REFRESH_USERINFO);
            this.CloseUI();
        });
    }
    void Start()
    {
    }
    private void OnEnable()
    {
        List<Toggle> toggleList = new List<Toggle>(transform.GetComponentsInChildren<Toggle>());
        initToggle(toggleList);
        MineController.Instance.getUserInfo(this, (data) =>
        {
            if (data !=null && CommonUtil.hasKey(data, "iconPath"))
            {
                string tmp = data["iconPath"].ToString();
                foreach(Toggle item in toggleList)
                {
                    if (item.name == tmp)
                    {
                        item.transform.GetChild(2).gameObject.SetActive(true);
                        // Setting isOn runs the listener from initToggle when the value changes.
                        // This seeds path with the saved icon, so saving without a new choice
                        // keeps it.
                        item.isOn = true;
                    }
                }
            }
        });
    }
    void initToggle(List<Toggle> toggleList)
    {
        foreach(Toggle item in toggleList)
        {
            // Child 2 of each toggle is the marker shown only on the saved avatar. Each enable
            // adds one more listener per toggle, and all of them write the same name.
            item.transform.GetChild(2).gameObject.SetActive(false);

            item.onValueChanged.AddListener(delegate (bool isOn) {
                if (isOn)
                    path = item.name;
            });
        }
    }

    // Update is called once per frame
    void Update()
    {
        //通用安卓返回按钮
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            this.CloseUI();
        }
    }
}
