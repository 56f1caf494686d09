using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using Soduko.Const;
using Soduko.Sql;
using Soduko.Storage;
using UnityEngine;
using UnityEngine.UI;

namespace Soduko.Tool
{
    /// <summary>
    /// 通用工具: reply fields, the stored login, phone numbers.
    /// </summary>
    public static partial class CommonUtil
    {
        /// <summary>
        /// Whether the reply object holds the key with a value; a null value counts as absent.
        /// </summary>
        public static bool hasKey(this JsonData data, string key)
        {
            return data != null && data.IsObject && data.ContainsKey(key) && data[key] != null;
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

        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 时间戳: milliseconds since 1970-01-01 UTC, as the server's dates are given.
        /// </summary>
        public static long toTimestamp(DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// 时间戳转时间: a server date (milliseconds since 1970 UTC) as a local time.
        /// </summary>
        public static DateTime convertLongDateTime(long timestamp)
        {
            return Epoch.AddMilliseconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// 服务器时间: the server's time (Timestamp) as it was at the local time betweenTimestamp,
        /// both in milliseconds; 0 until GetDTime has run.
        /// </summary>
        public static long Timestamp;
        public static long betweenTimestamp;

        /// <summary>
        /// 获取服务器时间: takes the local time at once, then the server's when it answers.
        /// </summary>
        public static void GetDTime()
        {
            Timestamp = betweenTimestamp = toTimestamp(DateTime.Now);
            Soduko.Service.LoginService.getCurrentTimestamp(UIFrameWork.UIManager.instance, new Dictionary<string, object>(), (object obj) =>
            {
                JsonData json = (JsonData)obj;
                if (json.ContainsKey("currentTimestamp"))
                {
                    betweenTimestamp = toTimestamp(DateTime.Now);
                    Timestamp = long.Parse(json["currentTimestamp"].ToString());
                }
            });
        }

        /// <summary>
        /// 格式化时间, e.g. "yyyy-MM-dd".
        /// </summary>
        public static string dataFormat(DateTime time, string format)
        {
            return time.ToString(format);
        }

        /// <summary>
        /// 秒数转"分:秒": 125 gives "02:05"; minutes go on past 59 (6000 gives "100:00").
        /// </summary>
        public static string toTimeMS(long seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            return (seconds / 60).ToString().PadLeft(2, '0') + ":" + (seconds % 60).ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// MD5 加密: the lower-case hex digest of the UTF-8 text; length 16 gives the middle 16
        /// characters of the 32 (the usual "16-bit" MD5).
        /// </summary>
        public static string md5Encrypt(string text, int length = 32)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            string digest = sb.ToString();
            return length == 16 ? digest.Substring(8, 16) : digest;
        }

        /// <summary>
        /// 文本宽度: the width message takes in the text's font size, a full size for a wide
        /// (Chinese) character and half of it for the others.
        /// </summary>
        public static int CalculateLengthOfText(string message, Text text)
        {
            if (string.IsNullOrEmpty(message) || text == null)
            {
                return 0;
            }
            int total = 0;
            foreach (char c in message)
            {
                total += c < 0x2E80 ? text.fontSize / 2 : text.fontSize;
            }
            return total;
        }
    }
}
