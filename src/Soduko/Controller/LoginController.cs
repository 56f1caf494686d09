using System;
using System.Collections.Generic;
using System.Data;
using LitJson;
using Soduko.Const;
using Soduko.Enum;
using Soduko.Model;
using Soduko.Service;
using Soduko.Sql;
using Soduko.Storage;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;

namespace Soduko.Controller
{
    /// <summary>
    /// 登录控制: logs in through LoginService and keeps what a login gives (CommonUtil.initLoginStorage)
    /// and what it was made with (table user_token), so that the next start finds it.
    /// </summary>
    public partial class LoginController : BaseController<LoginController>
    {
        /// <summary>
        /// 是否已登录: true when a stored token is still valid on the server.
        /// </summary>
        public void checkIsLogin(Action<bool> callback)
        {
            string id;
            string token;
            GetIdAndToken(out id, out token);
            if (string.IsNullOrEmpty(token))
            {
                callback(false);
                return;
            }
            LoginService.verifyToken(UIManager.instance, null, (obj) =>
            {
                string status = CommonUtil.getStatus(obj);
                if (ErrorCode.code_success == status)
                {
                    CommonUtil.initLoginStorage(obj);
                    callback(true);
                    return;
                }
                if (status != "neterror")
                {
                    CommonUtil.logoutStorage();
                }
                callback(false);
            });
        }

        /// <summary>
        /// The logged-in user's id and token, empty when nobody is logged in.
        /// </summary>
        public void GetIdAndToken(out string id, out string token)
        {
            id = StorageUtil.GetDictByKey(Constant.USER) as string;
            token = StorageUtil.GetDictByKey(Constant.USER_TOKEN) as string;
            if (id != null)
            {
                return;
            }
            id = "";
            token = "";
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                IDataReader reader = DBManager.Instance.ReadFullTable(Constant.USER);
                if (reader != null && reader.Read())
                {
                    id = reader.GetString(reader.GetOrdinal("userId"));
                    token = reader.GetString(reader.GetOrdinal("token"));
                    StorageUtil.SetDict(Constant.USER, id);
                    StorageUtil.SetDict(Constant.USER_TOKEN, token);
                }
            }
            DBManager.Instance.CloseConnection();
        }

        /// <summary>
        /// 第三方登录 (guest, WeChat, QQ, Apple): the identity the platform gave.
        /// </summary>
        public void loginThird(MonoBehaviour mono, string loginType, string loginUnionid, string loginToken, string name, Action<bool> callback)
        {
            UserToken user = new UserToken();
            user.loginType = loginType;
            user.loginUnionid = loginUnionid;
            user.loginToken = loginToken;
            Dictionary<string, object> dict = LoginParams(user);
            dict.Add("name", name);
            LoginService.Login(mono, dict, (obj) =>
            {
                bool succ = ErrorCode.code_success == CommonUtil.getStatus(obj);
                if (succ)
                {
                    SaveLogin(obj, user);
                }
                callback(succ);
            });
        }

        /// <summary>
        /// 手机号登录: with authCode, the phone number is registered first, then logged in.
        /// A refusal is shown as a tip and the callback is not called.
        /// </summary>
        public void login(MonoBehaviour mono, string account, string password, string authCode, Action callback)
        {
            UserToken user = new UserToken();
            user.loginType = LoginType.PHONE.GetStringValue();
            user.loginUnionid = account;
            user.password = password;
            Action<object> onReply = LoginReply(user, callback);
            if (authCode == null)
            {
                LoginService.Login(mono, LoginParams(user), onReply);
            }
            else
            {
                Dictionary<string, object> dict = LoginParams(user);
                dict.Add("authCode", authCode);
                LoginService.Register(mono, dict, onReply);
            }
        }

        /// <summary>
        /// 测试账号登录: the account and password as given, no phone number checks.
        /// </summary>
        public void loginOld(MonoBehaviour mono, string account, string password, Action callback)
        {
            UserToken user = new UserToken();
            user.loginType = LoginType.TEST.GetStringValue();
            user.loginUnionid = account;
            user.password = password;
            LoginService.Login(mono, LoginParams(user), LoginReply(user, callback));
        }

        /// <summary>
        /// 绑定账号: binds the logged-in (guest) account to a phone number or platform identity.
        /// </summary>
        public void Binding(MonoBehaviour mono, string loginType, string loginUnionid, string loginToken, string name, string password, Action<bool> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("loginType", loginType);
            dict.Add("loginUnionid", loginUnionid);
            dict.Add("loginToken", loginToken);
            dict.Add("name", name);
            dict.Add("password", password);
            LoginService.bindAccount(mono, dict, (obj) =>
            {
                bool succ = ErrorCode.code_success == CommonUtil.getStatus(obj);
                if (!succ)
                {
                    UIManager.instance.ShowTips(FailTip(obj, "绑定失败"));
                }
                callback(succ);
            });
        }

        /// <summary>
        /// 解绑账号: takes the identity of that login type off the logged-in account.
        /// </summary>
        public void BindingCut(MonoBehaviour mono, string loginType, Action<bool> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("loginType", loginType);
            LoginService.unbindAccount(mono, dict, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj));
            });
        }

        /// <summary>
        /// 注册/绑定验证码: sends a code to a phone number not yet registered. The callback gets the
        /// reply (getInterval, verifiorDate in ms), or null after a tip when refused.
        /// </summary>
        public void getAuth(MonoBehaviour mono, string phone, Action<JsonData> callback)
        {
            LoginService.getAuth(mono, PhoneParams(phone), CodeReply(callback));
        }

        /// <summary>
        /// 找回密码验证码: sends a code to a registered phone number; the callback as getAuth's.
        /// </summary>
        public void getAuthentication(MonoBehaviour mono, string phone, Action<JsonData> callback)
        {
            LoginService.getAuthentication(mono, PhoneParams(phone), CodeReply(callback));
        }

        /// <summary>
        /// 重置密码: sets a new password with the code sent to the phone, and logs in with it.
        /// A refusal is shown as a tip and the callback is not called.
        /// </summary>
        public void updateUserIsp(MonoBehaviour mono, string account, string password, string authCode, Action callback)
        {
            UserToken user = new UserToken();
            user.loginType = LoginType.PHONE.GetStringValue();
            user.loginUnionid = account;
            user.password = password;
            Dictionary<string, object> dict = PhoneParams(account);
            dict.Add("password", password);
            dict.Add("authCode", authCode);
            LoginService.updateUserIsp(mono, dict, LoginReply(user, callback));
        }

        /// <summary>
        /// 退出登录: tells the server the login ends. It runs on UIManager, as the screen that asks
        /// has usually been left already.
        /// </summary>
        public void logout(MonoBehaviour mono, Action callback)
        {
            LoginService.Logout(UIManager.instance, null, (obj) =>
            {
                callback();
            });
        }

        /// <summary>
        /// 上次登录方式: "yk", "wx", "qq", "ios", "phone" or "test"; empty before the first login.
        /// </summary>
        public string getLastLoginType()
        {
            return PlayerPrefs.GetString(Constant.KeyValueDB + KeyValuName.LastLoginType, "");
        }

        public void UpdateLastLoginType(string loginType)
        {
            PlayerPrefs.SetString(Constant.KeyValueDB + KeyValuName.LastLoginType, loginType);
        }

        /// <summary>
        /// The reply of a login made with an account and password: kept on success, else a tip.
        /// </summary>
        Action<object> LoginReply(UserToken user, Action callback)
        {
            return (obj) =>
            {
                if (ErrorCode.code_success == CommonUtil.getStatus(obj))
                {
                    SaveLogin(obj, user);
                    callback();
                }
                else
                {
                    UIManager.instance.ShowTips(FailTip(obj));
                }
            };
        }

        static Dictionary<string, object> PhoneParams(string phone)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("phone", phone);
            return dict;
        }

        static Action<object> CodeReply(Action<JsonData> callback)
        {
            return (obj) =>
            {
                if (ErrorCode.code_success == CommonUtil.getStatus(obj))
                {
                    callback((JsonData)obj);
                }
                else
                {
                    UIManager.instance.ShowTips(FailTip(obj, "验证码发送失败"));
                    callback(null);
                }
            };
        }

        static Dictionary<string, object> LoginParams(UserToken user)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("loginType", user.loginType);
            dict.Add("loginUnionid", user.loginUnionid);
            dict.Add("loginToken", user.loginToken);
            dict.Add("password", user.password);
            dict.Add("idfa", SystemInfo.deviceUniqueIdentifier);
            return dict;
        }

        /// <summary>
        /// Keeps the login reply and the credentials it was made with (one row of user_token).
        /// </summary>
        void SaveLogin(object reply, UserToken user)
        {
            CommonUtil.initLoginStorage(reply);
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                if (DBManager.Instance.ReadFullTable(Constant.USER_TOKEN) == null)
                {
                    DBManager.Instance.CreateTable(Constant.USER_TOKEN, new string[] { "loginType", "loginUnionid", "loginToken", "password" }, new string[] { "TEXT", "TEXT", "TEXT", "TEXT" });
                }
                DBManager.Instance.DeleteAll(Constant.USER_TOKEN);
                DBManager.Instance.InsertParameters(Constant.USER_TOKEN, user.loginType, user.loginUnionid, user.loginToken, user.password);
            }
            DBManager.Instance.CloseConnection();
            UpdateLastLoginType(user.loginType);
        }

        static string FailTip(object obj, string otherwise = "登录失败")
        {
            switch (CommonUtil.getStatus(obj))
            {
                case ErrorCode.code_usererror:
                    return "账号或密码错误";
                case "neterror":
                    return "网络连接失败";
                case "autherror":
                    return "验证码错误";
                case ErrorCode.phonenumberisexist:
                    return "该手机号已注册";
                case ErrorCode.phonenumberismiss:
                    return "该手机号未注册";
                case ErrorCode.authcode_getbusy:
                    return "验证码获取太频繁，请稍后再试";
                case ErrorCode.code_channel_bind_already:
                case ErrorCode.code_channel_account_bind_already:
                    return "该账号已绑定";
                default:
                    return otherwise;
            }
        }
    }
}
