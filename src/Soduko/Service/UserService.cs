using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soduko.Service
{
    /// <summary>
    /// 用户服务类
    /// </summary>
    public partial class UserService
    {
        /// <summary>
        /// 用户钻石余额: reads money.userMoney.
        /// </summary>
        public static void findUserMoneyByUserId(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/findUserMoneyByUserId";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 保存新手引导进度 {type}: the guide step done; reads status.
        /// </summary>
        public static void saveGuideSchedule(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/saveGuideSchedule";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 新手引导进度: reads guideSchedules[].type, the steps done.
        /// </summary>
        public static void getGuideSchedule(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/getGuideSchedule";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 修改用户信息 {name | iconPath | guideType}: reads status.
        /// </summary>
        public static void updateUserInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/updateUserInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 批量保存设置 {types:"A,B", values:"1,0"}: values pair with types by position; reads status.
        /// </summary>
        public static void saveOrUpdateInstallationPlus(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/saveOrUpdateInstallationPlus";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 保存设置 {type, value:"0"|"1"}: one setting of the settings page; reads status.
        /// </summary>
        public static void saveOrUpdateInstallation(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/saveOrUpdateInstallation";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 版本检查 {type:"AndroidVersion"}: reads version.name, var (the oldest version served),
        /// value (the latest), info, url. Asked at start, without the loading overlay.
        /// </summary>
        public static void getUpdateVersion(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/getUpdateVersion";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// 获取设置: reads installations[].type/value/var/name/info and the prices
        /// CONSUME_TYPE_RENAME, CONSUME_TYPE_REMIND, CONSUME_TYPE_TRY_SUDOKU,
        /// CONSUME_TYPE_SHIELD_BANNER_AD, errorNum.
        /// </summary>
        public static void getInstallation(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/getInstallation";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
    }
}
