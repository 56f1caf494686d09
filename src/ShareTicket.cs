/*
 * Wires one coupon row: Awake finds the row's four child widgets and makes its button claim the
 * coupon named by data's couponUserId. On success it shows the server's receiveInfo or a default
 * tip, refreshes the locally stored user for vip rewards, then hides the row; on failure it shows
 * a failure tip.
 */
using Soduko.Controller;
using Soduko.Service;
using Soduko.Tool;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShareTicket : MonoBehaviour {

    public Image ticket_type;
    public Button ticket_button;
    public Text ticket_name;
    public Text ticket_info;
    /// <summary>
    /// The code that creates the row must set data and rewardType before the button is pressed, and
    /// data must contain couponUserId and couponId.
    /// </summary>
    public JsonData data;
    public string rewardType="";

    private void Awake()
    {
        // This row's child order is image, name, button, info.
        ticket_type = transform.GetChild(0).GetComponent<Image>();
        ticket_name = transform.GetChild(1).GetComponent<Text>();
        ticket_button = transform.GetChild(2).GetComponent<Button>();
        ticket_button.onClick.AddListener(delegate {
            Dictionary<string, object> param1 = new Dictionary<string, object>();
            param1.Add("couponUserId", data["couponUserId"].ToString());
            // couponId is compared as a string, and for "16" the call runs before the request is
            // sent, whatever its result.
            if(data["couponId"].ToString()=="16")
            {
                Global_Data.Instance.SaveVipEndTimeLook(1);
            }
            AchieveService.receiveCouponUser(this, param1, (object obj) => {
                JsonData jd = (JsonData)obj;
                Debuger.Log(jd.ToJson());
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if(jd.hasKey("receiveInfo")&& !string.IsNullOrEmpty(jd["receiveInfo"].ToString()))
                    {
                        UIFrameWork.UIManager.instance.ShowTips(jd["receiveInfo"].ToString());
                    }
                    else
                    {
                        UIFrameWork.UIManager.instance.ShowTips("领取成功");
                    }
                    
                    if(rewardType.Equals("vip"))
                    {
                        // A vip reward changes the user's state, so the user info is fetched again
                        // and its "user" object is written to the local database.
                        UserService.getUserMainInfo(this, null, (object userobj) =>
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                JsonData jdu = (JsonData)userobj;
                                Debuger.Log(jdu.ToJson());
                                if (jdu != null && jdu.hasKey("user"))
                                {
                                    Debuger.Log(jdu["user"].ToJson());
                                    MineController.Instance.updateUserDb(jdu["user"]);
                                }
                            }
                        });
                    }

                    gameObject.SetActive(false);
                    ticket_button.interactable = false;
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowTips("领取失败");
                }

            });
        });
        // Assigned after the listener is registered; the listener never reads it.
        ticket_info = transform.GetChild(3).GetComponent<Text>();
    }
}
