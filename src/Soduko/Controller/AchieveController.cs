using System;
using System.Collections.Generic;
using LitJson;
using Soduko.Const;
using Soduko.Service;
using Soduko.Tool;
using UnityEngine;

namespace Soduko.Controller
{
    /// <summary>
    /// 成就: the player's medals, through AchieveService.
    /// </summary>
    public class AchieveController : BaseController<AchieveController>
    {
        /// <summary>
        /// 个人勋章列表: at most num medals (-1: all), of one group type (null: every group), the
        /// latest first. The callback gets the whole reply (medals[]), or null when the request
        /// failed.
        /// </summary>
        public void getMedalUser(MonoBehaviour mono, int num, string groupType, Action<JsonData> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("num", num);
            if (!string.IsNullOrEmpty(groupType))
            {
                dict.Add("groupType", groupType);
            }
            AchieveService.getMedalUser(mono, dict, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }
    }
}
