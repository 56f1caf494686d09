/*
 * Shows a panel where the user types either a redeem code or a friend's invite code, checks its
 * length locally, and sends it to the server. The CODE_TYPE event picks the mode: it sets the
 * title, the tips and MyTypw, and save reads MyTypw to choose the length rule. The server reply is
 * turned into a message: invite-type failures use one table of messages, and all other failures
 * use another. Typing one fixed phrase instead of a code flips the global log-capture flag and
 * stores it in the local SQLite database. Update keeps the submit button enabled only while the
 * field has text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Soduko.Controller;
using UIFrameWork;
using System.Collections.Generic;
using LitJson;
using Soduko.Service;
using Soduko.Tool;

public class InvitationCodeUI : BaseUI
{
    /// <summary>
    /// Input field for the code; save trims it in place and the success path clears it.
    /// </summary>
    private InputField NickName;//输入框
    private Button saveNameBtn;//修改按钮
    /// <summary>
    /// Looks up the child widgets by path and subscribes onType to CODE_TYPE, so the mode can
    /// change whenever that event is broadcast while this object exists.
    /// </summary>
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        NickName = UnityHelper.Find(gameObject.transform, "NickName").GetComponent<InputField>();
        saveNameBtn = UnityHelper.Find(gameObject.transform, "SaveNameBtn").GetComponent<Button>();
        saveNameBtn.onClick.AddListener(save);

        RigisterBtnOnClick("RetBtn", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            CloseUI();
        });

        Title = UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();
        Tips = UnityHelper.Find(gameObject.transform, "Tips").GetComponent<Text>();
        EventCenter.AddListener<int>(eEventType.CODE_TYPE, onType);
    }

    private Text Title;
    private Text Tips;
    /// <summary>
    /// Mode flag set only by onType: 0 means redeem code and 1 means invite code. It starts at 0,
    /// so the panel validates as redeem mode until an event says otherwise.
    /// </summary>
    private int MyTypw = 0;
    /// <summary>
    /// Any type other than 0 or 1 is still stored, but the title and tips keep their previous text,
    /// and save then applies no length check.
    /// </summary>
    private void onType(int type)
    {
        this.MyTypw = type;
        if (type == 0)
        {
            Title.text = "输入兑换码";
            Tips.text = "请输入兑换码领取活动卡券";
        }
        else if (type == 1)
        {
            Title.text = "输入邀请码";
            Tips.text = "请输入好友邀请码";
        }
    }

    /// <summary>
    /// Each time the panel is shown, the field is cleared and the button disabled; Update keeps it
    /// disabled until the user types something.
    /// </summary>
    void OnEnable()
    {
        NickName.text = "";
        saveNameBtn.interactable = false;
    }

    /// <summary>
    /// Submits the typed code, or toggles log capture when the text matches the fixed phrase.
    /// </summary>
    private void save()
    {
        // The phrase is compared after lowercasing only, not trimming, so any mix of letter case
        // matches but surrounding spaces do not.
        if ("whosyourdaddy".Equals(NickName.text.ToLower()))
        {
            // The new flag value is written as 1 or 0 into every On_Off_Log row whose onoff is not
            // NULL, so it persists across sessions.
            Global_Data.Instance.canLogic = !Global_Data.Instance.canLogic;
            if (Soduko.Sql.DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                Soduko.Sql.DBManager.Instance.UpdateValues(
                    "On_Off_Log",
                    new string[] { "onoff" },
                    new string[] { (Global_Data.Instance.canLogic ? 1 : 0).ToString() },
                    "onoff",
                    " IS NOT ",
                    "NULL");
            }
            // Runs whether or not the open succeeded.
            Soduko.Sql.DBManager.Instance.CloseConnection();
            if (Global_Data.Instance.canLogic)
            {
                UIManager.instance.ShowTips("开启日志捕获，请点右上角附近查看", 0, 0, 0, true);
            }
            else
            {
                UIManager.instance.ShowTips("关闭日志捕获", 0, 0, 0, true);
            }
        }
        else
        {
            // Logs the length before trimming, so it can differ from the length checked below.
            Debuger.Log(NickName.text.Length);
            // Writing the trimmed text back to the field means the user sees the same value that
            // is validated and sent.
            NickName.text = NickName.text.Trim();
            if (MyTypw == 0)
            {
                // Redeem codes must be 9 or 10 characters after trimming: "ABCDEFGHI" (9) passes,
                // "ABCDEFGH" (8) is rejected, and nothing is sent.
                if (NickName.text.Length < 9 || NickName.text.Length > 10)
                {
                    UIManager.instance.ShowTips("兑换码有误，请重新输入", 0, 0, 0, true);
                    return;
                }
            }
            else if (MyTypw == 1)
            {
                // Invite codes must be exactly 8 characters.
                if (NickName.text.Length != 8)
                {
                    UIManager.instance.ShowTips("邀请码有误，请重新输入", 0, 0, 0, true);
                    return;
                }
            }
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Both redeem and invite codes go to the server under the same key; the server's reply
            // "type" tells the two apart.
            param.Add("popularizeNum", this.NickName.text);
            // The callback casts the reply to JsonData and checks its status through CommonUtil.
            AchieveService.receivePopularizeNum(this, param, (obj) =>
            {
                JsonData data = (JsonData)obj;
                Debuger.Log(data.ToJson());
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if (CommonUtil.hasKey(data, "receiveInfo"))
                    {
                        // Shows the server's own receiveInfo text when present, otherwise a fixed
                        // success message.
                        UIManager.instance.ShowTips(data["receiveInfo"].ToString(), 0, 0, 0, true);        
                    }
                    else
                    {
                        UIManager.instance.ShowTips("领取成功，请前往卡包页面使用已领取的卡券", 0, 0, 0, true);
                    }
                    // Clearing the field and disabling the button prevents an immediate resubmit
                    // of the same code.
                    this.NickName.text = "";
                    this.saveNameBtn.interactable = false;
                }
                else
                {
                    // A failure reply with no status key gets only the generic failure message.
                    if (CommonUtil.hasKey(data, "status"))
                    {
                        string status = data["status"].ToString();
                        // A reply typed invite_user selects the invite messages; any other or
                        // missing type falls to the redeem-code table. "had_receive" appears in
                        // both tables with different wording.
                        if (CommonUtil.hasKey(data, "type")&& data["type"].ToString().Equals("invite_user"))
                        {
                            switch (status)
                            {
                                case "user_error":
                                    UIManager.instance.ShowTips("邀请码对应用户不存在", 0, 0, 0, true);
                                    break;
                                case "had_receive":
                                    UIManager.instance.ShowTips("你已参加此活动，无法重复被邀请", 0, 0, 0, true);
                                    break;
                                case "autherror":
                                    UIManager.instance.ShowTips("参数错误", 0, 0, 0, true);
                                    break;
                                case "code_is_null":
                                    UIManager.instance.ShowTips("邀请码有误", 0, 0, 0, true);
                                    break;
                                case "user_overtime":
                                    UIManager.instance.ShowTips("您注册的时间已经超过7天，无法被邀请", 0, 0, 0, true);
                                    break;
                                case "had_src_invite":
                                    UIManager.instance.ShowTips("该用户已被您邀请，你无法成为对方的邀请对象", 0, 0, 0, true);
                                    break;
                                case "same_user_error":
                                    UIManager.instance.ShowTips("无法邀请自己", 0, 0, 0, true);
                                    break;
                                // Unknown status strings get the generic failure message.
                                default:
                                    UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
                                    break;
                            }
                        } else
                        {
                            switch (status)
                            {
                                case "code_is_not_coupon":
                                    UIManager.instance.ShowTips("活动码有误，请重新输入", 0, 0, 0, true);
                                    break;
                                case "coupon_is_exit":
                                    UIManager.instance.ShowTips("查无活动码对应活动，请重新输入", 0, 0, 0, true);
                                    break;
                                case "had_receive":
                                    UIManager.instance.ShowTips("活动码无法重复使用，请重新输入", 0, 0, 0, true);
                                    break;
                                case "code_cancel":
                                    UIManager.instance.ShowTips("活动码已作废，无法使用", 0, 0, 0, true);
                                    break;
                                case "code_outtime":
                                    UIManager.instance.ShowTips("活动码已过期，请重新输入", 0, 0, 0, true);
                                    break;
                                case "not_to_user":
                                    UIManager.instance.ShowTips("您不满足活动码使用条件，请重新输入", 0, 0, 0, true);
                                    break;
                                case "had_receive_coupon_type":
                                    UIManager.instance.ShowTips("您已领取同类奖品，无法重复领取", 0, 0, 0, true);
                                    break;
                                case "platform_is_not_velnovex":
                                    UIManager.instance.ShowTips("此活动码只适用于官方包，请在公众号下载官方包", 0, 0, 0, true);
                                    break;
                                default:
                                    UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
                    }
                }
            });
        }        
    }

    /// <summary>
    /// Every frame, sets the button's interactable state from whether the field is empty,
    /// overriding any value set elsewhere on the next frame.
    /// </summary>
    private void Update()
    {
        if (string.IsNullOrEmpty(NickName.text))
        {
            saveNameBtn.interactable = false;
        }
        else
        {
            saveNameBtn.interactable = true;
        }

        // Unity reports the Android back key as Escape, so back closes the panel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }


    /// <summary>
    /// Handles a reply exactly as the inline callback in save does; the two copies are separate, so
    /// editing one does not change the other.
    /// </summary>
    private void akc(object obj)
    {
        JsonData data = (JsonData)obj;
        Debuger.Log(data.ToJson());
        if ("success" == CommonUtil.getStatus(obj))
        {
            if (CommonUtil.hasKey(data, "receiveInfo"))
            {
                UIManager.instance.ShowTips(data["receiveInfo"].ToString(), 0, 0, 0, true);
            }
            else
            {
                UIManager.instance.ShowTips("领取成功，请前往卡包页面使用已领取的卡券", 0, 0, 0, true);
            }
            this.NickName.text = "";
            this.saveNameBtn.interactable = false;
        }
        else
        {
            if (CommonUtil.hasKey(data, "status"))
            {
                string status = data["status"].ToString();
                // Same branching as in save: an invite_user type picks invite messages, and
                // anything else picks redeem-code messages.
                if (CommonUtil.hasKey(data, "type") && data["type"].ToString().Equals("invite_user"))
                {
                    switch (status)
                    {
                        case "user_error":
                            UIManager.instance.ShowTips("邀请码对应用户不存在", 0, 0, 0, true);
                            break;
                        case "had_receive":
                            UIManager.instance.ShowTips("你已参加此活动，无法重复被邀请", 0, 0, 0, true);
                            break;
                        case "autherror":
                            UIManager.instance.ShowTips("参数错误", 0, 0, 0, true);
                            break;
                        case "code_is_null":
                            UIManager.instance.ShowTips("邀请码有误", 0, 0, 0, true);
                            break;
                        case "user_overtime":
                            UIManager.instance.ShowTips("您注册的时间已经超过7天，无法被邀请", 0, 0, 0, true);
                            break;
                        case "had_src_invite":
                            UIManager.instance.ShowTips("该用户已被您邀请，你无法成为对方的邀请对象", 0, 0, 0, true);
                            break;
                        case "same_user_error":
                            UIManager.instance.ShowTips("无法邀请自己", 0, 0, 0, true);
                            break;
                        default:
                            UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
                            break;
                    }
                }
                else
                {
                    switch (status)
                    {
                        case "code_is_not_coupon":
                            UIManager.instance.ShowTips("活动码有误，请重新输入", 0, 0, 0, true);
                            break;
                        case "coupon_is_exit":
                            UIManager.instance.ShowTips("查无活动码对应活动，请重新输入", 0, 0, 0, true);
                            break;
                        case "had_receive":
                            UIManager.instance.ShowTips("活动码无法重复使用，请重新输入", 0, 0, 0, true);
                            break;
                        case "code_cancel":
                            UIManager.instance.ShowTips("活动码已作废，无法使用", 0, 0, 0, true);
                            break;
                        case "code_outtime":
                            UIManager.instance.ShowTips("活动码已过期，请重新输入", 0, 0, 0, true);
                            break;
                        case "not_to_user":
                            UIManager.instance.ShowTips("您不满足活动码使用条件，请重新输入", 0, 0, 0, true);
                            break;
                        case "had_receive_coupon_type":
                            UIManager.instance.ShowTips("您已领取同类奖品，无法重复领取", 0, 0, 0, true);
                            break;
                        case "platform_is_not_velnovex":
                            UIManager.instance.ShowTips("此活动码只适用于官方包，请在公众号下载官方包", 0, 0, 0, true);
                            break;
                        default:
                            UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
                            break;
                    }
                }
            }
            else
            {
                UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
            }
        }
    }
}
