using System;
using System.Collections.Generic;
using System.Data;
using LitJson;
using Soduko.Const;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;

namespace Soduko.Controller
{
    /// <summary>
    /// 我的: the logged-in user's profile, diamonds and recharge list from the server, and the copy
    /// of the user kept on the device (table "user", column userInfo, written at login by
    /// CommonUtil.initLoginStorage).
    /// </summary>
    public partial class MineController : BaseController<MineController>
    {
        /// <summary>
        /// 用户主页信息: dict asks for extras (loadLoginType, loadCouponCount, loadUserTheme: 1).
        /// The callback gets the reply's "user" (name, unionCode, iconPath, themeId, vip...), or
        /// null when the request failed.
        /// </summary>
        public void getUserMainInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<JsonData> callback)
        {
            HttpHelper.Request(mono, "/app/user/getUserMainInfo", HttpHelper.MethodType.POST, dict, (obj) =>
            {
                JsonData data = obj as JsonData;
                if (ErrorCode.code_success == CommonUtil.getStatus(obj) && data.hasKey("user"))
                {
                    callback(data["user"]);
                }
                else
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// 用户信息 for the nickname and avatar pages: the callback gets the reply's "user" (name,
        /// iconPath, updateName "success" once the free rename is used), or null when the request
        /// failed.
        /// </summary>
        public void getUserInfo(MonoBehaviour mono, Action<JsonData> callback)
        {
            HttpHelper.Request(mono, "/app/user/getUserInfo", HttpHelper.MethodType.POST, null, (obj) =>
            {
                JsonData data = obj as JsonData;
                if (ErrorCode.code_success == CommonUtil.getStatus(obj) && data.hasKey("user"))
                {
                    callback(data["user"]);
                }
                else
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// 修改用户信息 {name | iconPath}: the callback runs once the server took it; a refusal is
        /// shown as a tip (a rename after the free one costs diamonds).
        /// </summary>
        public void updateUserInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action callback)
        {
            UserService.updateUserInfo(mono, dict, (obj) =>
            {
                switch (CommonUtil.getStatus(obj))
                {
                    case ErrorCode.code_success:
                        callback();
                        break;
                    case "no_money":
                        UIManager.instance.ShowTips("钻石不足");
                        break;
                    default:
                        UIManager.instance.ShowTips("修改失败");
                        break;
                }
            });
        }

        /// <summary>
        /// 钻石余额: the callback gets the reply's "money" (userMoney), or null when the request
        /// failed.
        /// </summary>
        public void getUserMoney(MonoBehaviour mono, Action<JsonData> callback)
        {
            UserService.findUserMoneyByUserId(mono, null, (obj) =>
            {
                JsonData data = obj as JsonData;
                if (ErrorCode.code_success == CommonUtil.getStatus(obj) && data.hasKey("money"))
                {
                    callback(data["money"]);
                }
                else
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// 充值列表 of a store platform ("ios"): the callback gets the whole reply (rechargeList,
        /// vip), or null when the request failed.
        /// </summary>
        public void getRechargeList(MonoBehaviour mono, string platform, Action<JsonData> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("platform", platform);
            HttpHelper.Request(mono, "/app/user/getRechargeList", HttpHelper.MethodType.POST, dict, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }

        /// <summary>
        /// 苹果内购验证: sends the product and the store's receipt; the callback gets the whole
        /// reply (status "success", "had_handle" or a refusal).
        /// </summary>
        public void investUserMoneyIAP(MonoBehaviour mono, string productId, string receipt, Action<JsonData> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("productId", productId);
            dict.Add("receipt", receipt);
            HttpHelper.Request(mono, "/app/user/investUserMoneyIAP", HttpHelper.MethodType.POST, dict, (obj) =>
            {
                callback(obj as JsonData);
            });
        }

        /// <summary>
        /// 本地用户信息: the stored user as JSON; an empty object when nobody is stored.
        /// </summary>
        public JsonData getUserDb()
        {
            JsonData user = null;
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                IDataReader reader = DBManager.Instance.ReadFullTable(Constant.USER);
                if (reader != null && reader.Read())
                {
                    int column = reader.GetOrdinal("userInfo");
                    if (!reader.IsDBNull(column))
                    {
                        try
                        {
                            user = JsonMapper.ToObject(reader.GetString(column));
                        }
                        catch (JsonException e)
                        {
                            Debuger.LogError("getUserDb: " + e.Message);
                        }
                    }
                }
            }
            DBManager.Instance.CloseConnection();
            if (user == null || !user.IsObject)
            {
                user = new JsonData();
                user.SetJsonType(JsonType.Object);
            }
            return user;
        }

        /// <summary>
        /// 更新本地用户信息: replaces the stored user's JSON; null (a failed request) changes nothing.
        /// </summary>
        public void updateUserDb(JsonData user)
        {
            if (user == null || !user.IsObject)
            {
                return;
            }
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                if (DBManager.Instance.ReadFullTable(Constant.USER) != null)
                {
                    DBManager.Instance.UpdateParameters(Constant.USER, new string[] { "userInfo" }, new object[] { user.ToJson() }, new string[0], new object[0]);
                }
            }
            DBManager.Instance.CloseConnection();
        }
    }
}
