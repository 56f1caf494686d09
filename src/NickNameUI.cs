/*
 * Lets the player change their nickname. Each time the panel is enabled, it fetches user info from
 * MineController, fills the input with the current name, and chooses between the free title and
 * the cost title using the updateName flag. The input's change listener enables the save button
 * only when the text is non-empty and differs from the fetched name. Saving checks byte length and
 * allowed characters, then sends the name through updateUserInfo.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;
using Soduko.Controller;
using Soduko.Enum;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NickNameUI : BaseUI
{
    private InputField NickName;
    /// <summary>
    /// Name last fetched from the server; it stays null until getUserInfo's callback runs, so
    /// before then any non-empty text enables saving.
    /// </summary>
    private string curName;
    private Button saveNameBtn;
    private Text free;
    private Text xiaohao;

    [Obsolete]
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        NickName = UnityHelper.Find(gameObject.transform, "NickName").GetComponent<InputField>();
        saveNameBtn = UnityHelper.Find(gameObject.transform, "SaveNameBtn").GetComponent<Button>();
        free = UnityHelper.Find(gameObject.transform, "Title").GetComponent<Text>();
        xiaohao = UnityHelper.Find(gameObject.transform, "Title2").GetComponent<Text>();
        // The cost text is built once, from CONSUME_TYPE_RENAME as it is when Awake runs.
        xiaohao.text = "(本次消耗：       " + Global_Data.Instance.CONSUME_TYPE_RENAME + ")";
        NickName.onValueChange.AddListener(change);
        saveNameBtn.onClick.AddListener(saveNickName);

        RigisterBtnOnClick("RetBtn", go =>
        {
            CloseUI();
        });
    }
    private void change(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            if (str == curName)
            {
                saveNameBtn.interactable = false;
            }
            else
            {
                saveNameBtn.interactable = true;
            }
        }
        else
        {
            saveNameBtn.interactable = false;
        }
    }
    private void saveNickName()
    {
        string text = NickName.text;
        // Length is counted in bytes of the platform default encoding, not in characters, so how
        // many characters fit depends on their encoded size; 24 ASCII letters pass, 25 do not.
        if (System.Text.Encoding.Default.GetBytes(text).Length > 24)
        {
            UIManager.instance.ShowTips("昵称最多16个字符");
            return;
        }
        // Allows only CJK ideographs U+4E00–U+9FA5, ASCII letters and digits, at least one of
        // them; spaces, punctuation and emoji fail.
        if (!new Regex("^[\\u4E00-\\u9FA5A-Za-z0-9]+$").Match(text).Success)
        {
            UIManager.instance.ShowTips("昵称存在无法识别的内容");
            return;
        }
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("name", text);
        // Broadcasting REFRESH_USERINFO before closing lets other listeners reload the new name.
        MineController.Instance.updateUserInfo(this, dictionary, delegate
        {
            UIManager.instance.ShowTips("昵称修改成功");
            EventCenter.Broadcast(eEventType.REFRESH_USERINFO);
            CloseUI();
        });
    }
    void Start()
    {

    }
    private void getUserInfo()
    {

        MineController.Instance.getUserInfo(this, delegate (JsonData data)
        {
            if (data != null)
            {
                if (CommonUtil.hasKey(data, "name"))
                {
                    // Assigning NickName.text also fires change, which disables the button again
                    // because the text now equals curName.
                    saveNameBtn.interactable = false;
                    curName = data["name"].ToString();
                    NickName.text = data["name"].ToString();
                }
                else
                {
                    saveNameBtn.interactable = false;
                    NickName.text = "";
                }
                // A match with ResultType.SUCCESS's string shows the cost line and hides the free
                // title; a missing key or any other value does the reverse.
                if (CommonUtil.hasKey(data, "updateName") && StringEnum.GetStringValue(ResultType.SUCCESS) == data["updateName"].ToString())
                {
                    free.gameObject.SetActive(false);
                    xiaohao.gameObject.SetActive(true);
                }
                else
                {
                    free.gameObject.SetActive(true);
                    xiaohao.gameObject.SetActive(false);
                }
            }
        });
    }

    /// <summary>
    /// Refetching on every show replaces any leftover typed text with the server's name.
    /// </summary>
    private void OnEnable()
    {
        getUserInfo();
    }
    // Update is called once per frame
    void Update()
    {
        // On Android the Back key arrives as Escape.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }
}
