using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soduko.Service
{
    /// <summary>
    /// 用户服务类
    /// </summary>
    public class UserService
    {
        /// <summary>
        /// 用户钻石余额: reads money.userMoney.
        /// </summary>
        public static void findUserMoneyByUserId(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/findUserMoneyByUserId";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
    }
}
