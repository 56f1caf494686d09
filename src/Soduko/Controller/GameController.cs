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
    /// 游戏: the player's statistics and the daily rewarded-ad allowance, through AnswerService.
    /// </summary>
    public partial class GameController : BaseController<GameController>
    {
        /// <summary>
        /// 经典数独统计 of one difficulty (index 0-5 is level 1-6): the callback gets the whole reply
        /// (statistics.finishNum, checkNum, remindNum, fastestTime, allTime; seconds), or null when
        /// the request failed.
        /// </summary>
        public void getGameStatisticsByTypeLevel(MonoBehaviour mono, int index, Action<JsonData> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("type", 1);
            dict.Add("level", index + 1);
            AnswerService.getGameStatisticsByTypeLevel(mono, dict, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }

        /// <summary>
        /// 每日看广告奖励: the callback gets the whole reply (lastNum views left, receive diamonds a
        /// view, lastTime of the last reward and subTime cooldown, both ms), or null when the
        /// request failed.
        /// </summary>
        public void getAdmobRewardDaily(MonoBehaviour mono, Action<JsonData> callback)
        {
            AnswerService.getAdmobRewardDaily(mono, null, (obj) =>
            {
                callback(ErrorCode.code_success == CommonUtil.getStatus(obj) ? (JsonData)obj : null);
            });
        }
    }
}
