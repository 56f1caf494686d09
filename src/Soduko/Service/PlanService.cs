/*
 * Wraps the plan endpoints under /app/plan as static methods. Each one posts the caller's dict and
 * callback through HttpHelper.Request with the response type "TEXT" and the flags true, false.
 * Nothing is cached or checked here: whether a plan is running, the balance and the system date
 * are requested anew on each call. Any order, such as getPlan before updatePlanUser, is left to
 * callers, and results reach them only through callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Soduko.Service
{
    /// <summary>
    /// 计划系统
    /// </summary>
    public class PlanService
    {
        /// <summary>
        /// 获取正在进行的计划
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getPlanDoing(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Every method here uses the same flags. Varying the seventh argument per call would
            // need a parameter like getDailyAward's isShowLoading.
            string path = "/app/plan/getPlanDoing";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 检查就否有计划进行中
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getPlan(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // getPlan and getPlanDoing post to different endpoints; nothing here ties their
            // answers together.
            string path = "/app/plan/getPlan";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        ///  更新用户计划
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void updatePlanUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/updatePlanUser";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 停止计划
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void stopPlanUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // stopPlanUser sends only what is in dict, so the caller must put there whatever
            // identifies the plan.
            string path = "/app/plan/stopPlanUser";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getPlanTaskInfoUser and savePlanTaskInfoUser form a read and save pair. The class does
        /// not require reading before saving.
        /// </summary>
        public static void getPlanTaskInfoUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/getPlanTaskInfoUser";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void savePlanTaskInfoUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/savePlanTaskInfoUser";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 查看账户映射资产
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getPlanBalance(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/getPlanBalance";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 购物
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void buyPlanShop(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // buyPlanShop and getPlanShop share the PlanShop name but reach separate endpoints.
            string path = "/app/plan/buyPlanShop";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 查询明细
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getPlanShop(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/getPlanShop";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }


        /// <summary>
        /// The three PlanInvest methods get, save and receive through separate endpoints. Nothing
        /// here stops receivePlanInvest from being called before savePlanInvest.
        /// </summary>
        public static void getPlanInvest(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/getPlanInvest";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void savePlanInvest(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/savePlanInvest";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void receivePlanInvest(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/receivePlanInvest";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// The path keeps the spelling getPlanFinsh; changing the spelling changes the endpoint
        /// that is called.
        /// </summary>
        public static void getPlanFinsh(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/getPlanFinsh";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// setSystemDate and getSystemDate reach /app/plan, separate from
        /// LoginService.getCurrentTimestamp under /app/login.
        /// </summary>
        public static void setSystemDate(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/setSystemDate";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void getSystemDate(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/plan/getSystemDate";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
    }
}
