using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using LitJson;
using Soduko.Const;
using Soduko.Sql;
using Soduko.Storage;
using UnityEngine;

namespace Soduko.Tool
{
    /// <summary>
    /// 通用工具: reply fields, the stored login, phone numbers.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// Whether the reply object holds the key; false for null or a reply that is not an object.
        /// </summary>
        public static bool hasKey(this JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key);
        }

        /// <summary>
        /// 请求状态: the reply's "status" field, or "" when there is none.
        /// </summary>
        public static string getStatus(object obj)
        {
            JsonData data = obj as JsonData;
            if (data == null || !data.hasKey("status") || data["status"] == null)
            {
                return "";
            }
            return data["status"].ToString();
        }

        /// <summary>
        /// 手机号校验: 11 digits starting with 1 and a second digit from 3 to 9.
        /// </summary>
        public static bool checkIsPhone(string phone)
        {
            return !string.IsNullOrEmpty(phone) && Regex.IsMatch(phone, @"^1[3-9]\d{9}$");
        }

        /// <summary>
        /// 保存登录信息: keeps the user and the server's token of a login reply, in memory and in
        /// the "user" table (userId, token, userInfo).
        /// </summary>
        public static void initLoginStorage(object response)
        {
            JsonData data = (JsonData)response;
            JsonData user = data["user"];
            string userId = user["userId"].ToString();
            string token = data["token"].ToString();

            StorageUtil.remove(Constant.USER);
            StorageUtil.SetDict(Constant.USER, userId);
            StorageUtil.remove(Constant.USER_TOKEN);
            StorageUtil.SetDict(Constant.USER_TOKEN, token);

            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                if (DBManager.Instance.ReadFullTable(Constant.USER) == null)
                {
                    DBManager.Instance.CreateTable(Constant.USER, new string[] { "userId", "token", "userInfo" }, new string[] { "TEXT", "TEXT", "TEXT" });
                }
                DBManager.Instance.DeleteAll(Constant.USER);
                DBManager.Instance.InsertParameters(Constant.USER, userId, token, user.ToJson());
            }
            DBManager.Instance.CloseConnection();
        }

        /// <summary>
        /// 注销用户: forgets the stored user, token and login credentials.
        /// </summary>
        public static void logoutStorage()
        {
            StorageUtil.remove(Constant.USER);
            StorageUtil.remove(Constant.USER_TOKEN);
            if (DBManager.Instance.OpenSQLite(Constant.UNITYDATABASE))
            {
                if (DBManager.Instance.ReadFullTable(Constant.USER) != null)
                {
                    DBManager.Instance.DeleteAll(Constant.USER);
                }
                if (DBManager.Instance.ReadFullTable(Constant.USER_TOKEN) != null)
                {
                    DBManager.Instance.DeleteAll(Constant.USER_TOKEN);
                }
            }
            DBManager.Instance.CloseConnection();
        }
    }
}
