using System;
using System.Collections.Generic;
using LitJson;
using Soduko.Const;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;

namespace Soduko.Controller
{
    /// <summary>
    /// 成就: the player's medals, through AchieveService, and the classic games logged.
    /// </summary>
    public partial class AchieveController : BaseController<AchieveController>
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

        /// <summary>
        /// 勋章数量: the callback gets the whole reply (medalNum.userMeldalNum, the medals held), or
        /// null when the request failed.
        /// </summary>
        public void getMedalNum(MonoBehaviour mono, Action<JsonData> callback)
        {
            AchieveService.getMedalNum(mono, null, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }

        /// <summary>
        /// 勋章分组: every medal by group; the callback gets the whole reply (medals[].groupName and
        /// medals[].medals[]), or null when the request failed.
        /// </summary>
        public void getMedalUserGroupByType(MonoBehaviour mono, Action<JsonData> callback)
        {
            AchieveService.getMedalUserGroupByType(mono, null, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }

        /// <summary>
        /// 点亮勋章: claims a medal that is due; the callback gets the reply (medalUserId) only when
        /// it was claimed, else a tip says so.
        /// </summary>
        public void receiveRewardMedal(MonoBehaviour mono, string medalId, Action<JsonData> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("medalId", medalId);
            AchieveService.receiveRewardMedal(mono, dict, (obj) =>
            {
                if (ErrorCode.code_success == CommonUtil.getStatus(obj))
                {
                    callback((JsonData)obj);
                }
                else
                {
                    UIManager.instance.ShowTips("领取失败");
                }
            });
        }

        /// <summary>
        /// 经典数独记录 of one difficulty (index 0-5 is level 1-6): page currentPage (from 1) of
        /// showCount games, the latest first. The callback gets the whole reply (logs[].logId,
        /// libraryId, time, createDate; totalPage), or null when the request failed.
        /// </summary>
        public void getGameLogByTypeLevel(MonoBehaviour mono, int index, int currentPage, int showCount, Action<JsonData> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("type", 1);
            dict.Add("level", index + 1);
            dict.Add("currentPage", currentPage);
            dict.Add("showCount", showCount);
            AnswerService.getGameLogByTypeLevel(mono, dict, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }
    }
}
