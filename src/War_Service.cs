/*
 * Static wrappers over HttpHelper.Request for the map-battle and cooperative-puzzle server
 * endpoints. Each one posts the caller's dictionary to a fixed relative path with POST and hands
 * both the MonoBehaviour and the callback straight through. They add no fields, checks or parsing;
 * the callback gets the raw response object, and callers such as WarGameResultsPanel test it with
 * CommonUtil.getStatus and cast it to JsonData themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soduko.Tool;
using LitJson;

/// <summary>
/// Holds no state, so the methods can be called in any order and from any MonoBehaviour.
/// </summary>
public class War_Service
{
	/// <summary>
	/// 获取地图战役信息
	/// </summary>
    public static void getMapBattleInfoList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // The path is relative; the full address is built by HttpHelper.Request.
        string url = "/app/mapbattle/getMapBattleInfoList";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 获取地图战役详情
    /// </summary>
    public static void getMapBattleInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/getMapBattleInfo";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }

    /// <summary>
    /// 获取地图战役单元详情
    /// </summary>
    public static void getMapBattleCellInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/getMapBattleCellInfo";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 挑战地图战役单元
    /// </summary>
    public static void challengeMapBattleCell(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // The dictionary goes to the server unchanged, so the keys the server expects must be set
        // by the caller.
        string url = "/app/mapbattle/challengeMapBattleCell";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 战斗结算
    /// </summary>
    public static void saveOrUpdateGameLog(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // WarGameResultsPanel posts the WIN_LOSE event data here after clamping its time to at
        // least 1, and reads cellInfo from the reply: dropType, userId, winnerTime, name and
        // iconPath.
        string url = "/app/mapbattle/saveOrUpdateGameLog";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 获取当前体力
    /// </summary>
    public static void getUserPhysical(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/getUserPhysical";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 回复体力
    /// </summary>
    public static void recoverUserPhysical(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/recoverUserPhysical";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 获取地图战役已领取星座奖励个数
    /// </summary>
    public static void getMapBattleRewardList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/getMapBattleRewardList";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 获取地图战役排行榜
    /// </summary>
    public static void getMapBattleRanking(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/getMapBattleRanking";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    /// <summary>
    /// 领取土地单元格宝箱奖励
    /// </summary>
    public static void receiveCellReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // WarGameResultsPanel sends only cellId here and reads dropType and dropValue from a
        // success reply to pick its reward tip.
        string url = "/app/mapbattle/receiveCellReward";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }

    /// <summary>
    /// The path string is sent exactly as written, so renaming the method must leave the path's
    /// spelling alone.
    /// </summary>
    public static void recieveMapBattleReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/mapbattle/recieveMapBattleReward";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }

    /// <summary>
    /// From here the wrappers mirror the mapbattle ones above but post under the puzzlecooperate
    /// path prefix; which mode a caller uses depends only on which wrapper it calls.
    /// </summary>
    public static void puzzlecooperateGetMapBattleInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getMapBattleInfo";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateGetMapBattleInfoList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getMapBattleInfoList";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateGetMapBattleCellInfo(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getMapBattleCellInfo";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateChallengeMapBattleCell(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/challengeMapBattleCell";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateSaveOrUpdateGameLog(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // The puzzlecooperate counterpart of saveOrUpdateGameLog; nothing here shapes the reply,
        // so any cellInfo handling like the panel's must be written by its caller.
        string url = "/app/puzzlecooperate/saveOrUpdateGameLog";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateGetUserPhysical(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getUserPhysical";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateRecoverUserPhysical(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/recoverUserPhysical";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateReceiveCellReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // The puzzlecooperate counterpart of receiveCellReward; it takes the same dictionary and
        // callback shape and applies no checks of its own.
        string url = "/app/puzzlecooperate/receiveCellReward";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateGetMapBattleRanking(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getMapBattleRanking";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }



    public static void puzzlecooperateGetMapBattleRewardList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getMapBattleRewardList";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateRecieveMapBattleReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // Uses the same path spelling as recieveMapBattleReward, under the puzzlecooperate prefix.
        string url = "/app/puzzlecooperate/recieveMapBattleReward";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }


    /// <summary>
    /// The photo and answer wrappers below exist only under the puzzlecooperate prefix and have no
    /// mapbattle counterpart.
    /// </summary>
    public static void puzzlecooperateBuyMapBattlePhoto(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/buyMapBattlePhoto";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateGetMapPhotoList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        string url = "/app/puzzlecooperate/getMapPhotoList";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
    public static void puzzlecooperateSelectMapBattleAnswer(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
    {
        // Like every wrapper here, a failed request is not handled locally; the callback receives
        // whatever HttpHelper.Request passes it.
        string url = "/app/puzzlecooperate/selectMapBattleAnswer";
        HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
    }
}
