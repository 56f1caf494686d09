/*
 * Wraps the backend game endpoints as static one-line methods. Each one builds a fixed path string
 * and hands it to HttpHelper.Request along with the caller's MonoBehaviour, parameter dictionary
 * and callback, as a POST with the response type "TEXT". No method reads, checks or changes dict,
 * keeps any state or returns a value. Any result therefore reaches the caller only through
 * callback, and this class does not force any order of calls. Paths fall under /app/game,
 * /app/daily, /app/user, /app/challenge and /app/commodity. The methods differ only in the path
 * and in the seventh argument, which is true for most and false for a few.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Soduko.Service
{
    /// <summary>
    /// Has no fields and only static methods, so there is no shared state between calls. To add an
    /// endpoint, copy one method and change its path and, where needed, the two trailing flags.
    /// </summary>
    public class AnswerService
    {
        /// <summary>
        /// 数独游戏类型列表
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getLevelLibrary(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // The path starts with a slash and has no host part. Request parameters are not built
            // into it; they travel separately in dict.
            string path = "/app/game/getLevelLibrary";
            // The arguments after dict are, in order: callback, the response type "TEXT", and two
            // flags. Here the flags are true then false, the pattern most methods in this class
            // follow.
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 试玩
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void trySudokuGame(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Same call shape as getLevelLibrary; only the path string differs between the two.
            string path = "/app/game/trySudokuGame";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 游戏屏蔽免广告相关
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void shieldBannerAds(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Posts under /app/game even though the topic is ads. The ad reward calls further down
            // use /app/game or /app/daily depending on the method.
            string path = "/app/game/shieldBannerAds";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
        /// <summary>
        /// Whatever keys the endpoint needs, such as a type or level, must be put into dict by the
        /// caller, because the method adds none.
        /// </summary>
        public static void getGameStatisticsByTypeLevel(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getGameStatisticsByTypeLevel";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Sends dict unchanged to /app/game/getSudokuLibraryUserInfo. A null dict is forwarded as
        /// is, since nothing here checks it.
        /// </summary>
        public static void getSudokuLibraryUserInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getSudokuLibraryUserInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Fetches through /app/game/getGame with the usual true, false flags. The callback
        /// receives whatever HttpHelper.Request hands back for a "TEXT" response.
        /// </summary>
        public static void getGame(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getGame";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
        /// <summary>
        /// 开始答题
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void saveOrUpdateGameLog(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // This is the /app/game variant. saveDailyOrUpdateGameLog and
            // challengeSaveOrUpdateGameLog reach endpoints with the same last segment under
            // /app/daily and /app/challenge, so choose the method by its prefix.
            string path = "/app/game/saveOrUpdateGameLog";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 点击奖励视频
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void receiveAdmobRewardGame(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // The /app/game reward call. The daily reward methods below (getAdmobRewardDaily,
            // receiveAdmobRewardDailyOwn) use /app/daily instead.
            string path = "/app/game/receiveAdmobRewardGame";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Unlike its neighbours, it passes false as the seventh argument. That is the slot
        /// getDailyAward fills from its isShowLoading parameter.
        /// </summary>
        public static void getGameLogByLibraryIdFastest(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getGameLogByLibraryIdFastest";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// Back to true in the seventh slot, although it reads game logs just like the method
        /// above.
        /// </summary>
        public static void getGameLogByTypeLevel(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getGameLogByTypeLevel";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 每日一解列表
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getDailyGame(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Uses the /app/daily prefix, which the daily methods below share, except useRemind
            // and useCheck, which post under /app/user.
            string path = "/app/daily/getDailyGame";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Statistics for the daily mode come from /app/daily, apart from
        /// getGameStatisticsByTypeLevel under /app/game.
        /// </summary>
        public static void getDailyGameStatistics(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/getDailyGameStatistics";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getMonthLibrary and getMonthAward both sit under /app/daily and take the same default
        /// flags.
        /// </summary>
        public static void getMonthLibrary(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/getMonthLibrary";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }


        /// <summary>
        /// Its name differs from saveOrUpdateGameLog, but it posts to the same last path segment
        /// under /app/daily. Mixing the two up sends the request to the other module's endpoint.
        /// </summary>
        public static void saveDailyOrUpdateGameLog(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/saveOrUpdateGameLog";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 领取普通奖励
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void receiveReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // receiveReward and receiveRewardDaily are separate endpoints under /app/daily; one
            // cannot stand in for the other.
            string path = "/app/daily/receiveReward";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Has no isShowLoading parameter, so it always passes true where getDailyAward below lets
        /// the caller choose.
        /// </summary>
        public static void getMonthAward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/getMonthAward";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// isShowLoading defaults to true, so existing callers send the same seventh argument as
        /// the other methods. It is the only way in this class to vary that slot per call.
        /// </summary>
        public static void getDailyAward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback, bool isShowLoading = true)
        {
            string path = "/app/daily/getDailyAward";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", isShowLoading, false);
        }

        /// <summary>
        /// 每日一解查看奖励
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getRewardsSumDaily(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // getRewardsSumDaily reads and receiveRewardDaily below claims. Nothing in this class
            // requires calling them in that order.
            string path = "/app/daily/getRewardsSumDaily";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 每日一解查看奖励领取
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void receiveRewardDaily(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/receiveRewardDaily";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 每日一解提示
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void useRemind(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Posts under /app/user rather than /app/daily and passes false as the seventh
            // argument, as useCheck below also does.
            string path = "/app/user/useRemind";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// 每日一解检查
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void useCheck(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Same path prefix and flags as useRemind; only the last segment differs.
            string path = "/app/user/useCheck";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// Replay lookup by log id lives under /app/game, while getGameReplayByLibraryId uses
        /// /app/challenge; the two are not interchangeable.
        /// </summary>
        public static void getGameReplayByLogId(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getGameReplayByLogId";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Reads from /app/game/getGameTypeUnlockInfo. getGameTypeUnlockInfoPig reads the same last
        /// segment under /app/game/other.
        /// </summary>
        public static void getGameTypeUnlockInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/getGameTypeUnlockInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Despite the get prefix, this posts to /app/game/saveGameTypeUnlock, the save endpoint.
        /// </summary>
        public static void getGameTypeUnlock(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/saveGameTypeUnlock";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// The method name and the endpoint differ: the request goes to
        /// /app/user/findUserMoneyByUserId.
        /// </summary>
        public static void getGameUserMoneyInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/findUserMoneyByUserId";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getAdmobRewardDaily and receiveAdmobRewardDailyOwn are a pair under /app/daily. Nothing
        /// here checks that the first ran before the second.
        /// </summary>
        public static void getAdmobRewardDaily(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/getAdmobRewardDaily";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void receiveAdmobRewardDailyOwn(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/receiveAdmobRewardDailyOwn";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 获取道具信息
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getToolsDaily(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Passes false in the seventh slot, while setToolsDaily below passes true, so the two
            // calls of this pair differ in that flag.
            string path = "/app/daily/getToolsDaily";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// 上传道具信息
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void setToolsDaily(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/daily/setToolsDaily";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getUserScoringInfo and addUserScoringTime both post under /app/user with the default
        /// true, false flags.
        /// </summary>
        public static void getUserScoringInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/getUserScoringInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void addUserScoringTime(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/user/addUserScoringTime";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Reaches /app/game/other/getGameTypeUnlockInfo, the "other" variant of the path used by
        /// getGameTypeUnlockInfo.
        /// </summary>
        public static void getGameTypeUnlockInfoPig(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/other/getGameTypeUnlockInfo";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Its name matches the endpoint of getGameTypeUnlock, but it sends to
        /// /app/game/other/saveGameTypeUnlock, so the two are separate endpoints.
        /// </summary>
        public static void saveGameTypeUnlock(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/other/saveGameTypeUnlock";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Passes false as the seventh argument, unlike saveOrUpdateGameLog, which passes true.
        /// </summary>
        public static void saveOrUpdateGameStatistics(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/game/saveOrUpdateGameStatistics";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// Starts the /app/challenge group, which runs through getGameReplayDiscuss. All of them
        /// use the true, false flags except the two discuss calls.
        /// </summary>
        public static void getChallengeGameTypeList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getChallengeGameTypeList";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void getChallengeStatisticsByDate(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getChallengeStatisticsByDate";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void challengeSaveOrUpdateGameLog(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/saveOrUpdateGameLog";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getChallengeStatisticsByDate and getChallengeStatisticsByLibraryId differ only in the
        /// last path segment; the filter values come from dict.
        /// </summary>
        public static void getChallengeStatisticsByLibraryId(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getChallengeStatisticsByLibraryId";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void getGameReplayByLibraryId(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getGameReplayByLibraryId";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getPointsOrder and getMyPointsOrder are separate endpoints with identical flags.
        /// </summary>
        public static void getPointsOrder(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getPointsOrder";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void getMyPointsOrder(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getMyPointsOrder";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void addAppraise(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/addAppraise";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// Both discuss methods pass false in the seventh slot, unlike the rest of the challenge
        /// group.
        /// </summary>
        public static void saveGameReplayDiscuss(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/saveGameReplayDiscuss";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        public static void getGameReplayDiscuss(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/challenge/getGameReplayDiscuss";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", false, false);
        }

        /// <summary>
        /// 礼券商城
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getCommodity(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // The two /app/commodity methods close the class and use the default true, false
            // flags.
            string path = "/app/commodity/getCommodity";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void getCommodityBanner(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/commodity/getCommodityBanner";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
    }
}
