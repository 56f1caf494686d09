using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soduko.Service
{
    /// <summary>
    /// 用户服务类: sharing and the user's main info as the share screens ask for them.
    /// </summary>
    public partial class UserService
    {
        /// <summary>
        /// 用户主页信息: the whole reply reaches the callback; reads user (name, unionCode,
        /// iconPath...).
        /// </summary>
        public static void getUserMainInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/getUserMainInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 分享上报: a result or an invitation was shared; reads status.
        /// </summary>
        public static void shareInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/shareInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
    }
}
