/*
 * Wraps the login and account endpoints as static methods. Each one passes the caller's dict and
 * callback to HttpHelper.Request as a POST with the response type "TEXT". All paths are under
 * /app/login except saveDeviceInfo, which uses /aso. Every method passes true in the seventh slot;
 * the eighth is true only for refreshToken and refreshLogin. No state is kept, so the order of
 * calls, such as Login before refreshToken, is left to callers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Soduko.Service
{
    /// <summary>
    /// 登录服务类
    /// </summary>
    public class LoginService
    {
        #region 与后台请求操作

        /// <summary>
        /// 匿名登录
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void Login(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/login";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void bindAccount(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // bindAccount and unbindAccount are separate endpoints. Nothing here checks that an
            // account is bound before unbinding.
            string path = "/app/login/bindAccount";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 解绑账户
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void unbindAccount(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/unbindAccount";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void updateUserIsp(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/updateUserIsp";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 保存设备信息
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void saveDeviceInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // This path begins with /aso rather than /app, the only one in this file outside the
            // login module.
            string path = "/aso/saveDeviceInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void Register(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/register";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// This method clears nothing itself; any local cleanup after logging out has to happen in
        /// the callback.
        /// </summary>
        public static void Logout(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/logout";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 获取服务器时间
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getCurrentTimestamp(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Server time comes from /app/login here. PlanService has its own getSystemDate under
            // /app/plan.
            string path = "/app/login/getCurrentTimestamp";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// refreshToken and refreshLogin are the only methods in these services that pass true as
        /// the eighth argument; keep them in step if that flag changes.
        /// </summary>
        public static void refreshToken(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/refreshToken";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, true);
        }

        public static void refreshLogin(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/refreshLogin";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, true);
        }

        /// <summary>
        /// verifyToken, getAuth and getAuthentication return to false in the eighth slot, unlike
        /// the two refresh calls above.
        /// </summary>
        public static void verifyToken(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/verifyToken";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getAuth and getAuthentication reach separate endpoints despite their similar names, so
        /// choose by path.
        /// </summary>
        public static void getAuth(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/getAuth";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void getAuthentication(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/login/getAuthentication";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
        #endregion
    }
}
