/*
 * Wraps the game server's award and coupon HTTP endpoints as static methods, one per endpoint.
 * Each method adds only a fixed relative path and hands it, with the caller's MonoBehaviour,
 * parameter dictionary and callback, to HttpHelper.Request as a POST. The class keeps no state, so
 * calls are independent and can be made in any order. Any sequencing, such as checking a reward
 * before claiming it, is left to the caller. Results come back only through the callback, typed as
 * plain object, so callers must cast or parse what they receive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Soduko.Service
{
    /// <summary>
    /// Every member is static and there are no fields, so no instance is ever needed and nothing is
    /// shared between calls.
    /// </summary>
    public class AchieveService
    {
        /**
       * 获取个人成就的进度数量
       */
        public static void getAchievementNum(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Paths are relative and this class adds no host, so the full address depends on
            // HttpHelper; achievement and medal calls use the /app/award prefix.
            string url = "/app/award/getAchievementNum";
            // The dictionary is forwarded unchanged and unchecked, so any required key, such as
            // the user id, must already be in it.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       * 领取新手奖励
       * @param params.userId 当前用户id
       */
        public static void receiveNoviceReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Claiming and checking use separate endpoints, and this method does not call
            // checkNoviceReward first; whether to check beforehand is the caller's choice.
            string url = "/app/award/receiveNoviceReward";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       * 检测新手奖励
       * @param params.userId 当前用户id
       */
        public static void checkNoviceReward(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/award/checkNoviceReward";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
         * 获取个人成就列表
         */
        public static void getAchievementUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Same POST pattern as above; whatever HttpHelper delivers reaches the callback
            // untyped.
            string url = "/app/award/getAchievementUser";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
         * 领取个人成就奖励
         */
        public static void receiveRewardAchievement(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/award/receiveRewardAchievement";
            // No local guard stops a repeated claim: a request is sent every time this method is
            // called.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }


        /**
        * 获取个人勋章的等级及名称
        */
        public static void getMedalNum(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // Medal calls share the /app/award prefix with the achievement calls; only the last
            // path segment differs.
            string url = "/app/award/getMedalNum";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }


        /**
         * 获取个人勋章的列表
         */
        public static void getMedalUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/award/getMedalUser";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }


        /**
         * 领取个人勋章奖励
         */
        public static void receiveRewardMedal(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/award/receiveRewardMedal";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }


        /**
         * 获取勋章列表按类型分组
         */
        public static void getMedalUserGroupByType(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/award/getMedalUserGroupByType";
            // Grouping by type is requested through the path alone; no grouping happens on the
            // client in this method.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       * 获取列表
       * @param params.userId 当前用户id
       */
        public static void getCouponUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            // From here on the paths use the /app/coupon prefix, which covers coupons, shop packs,
            // promotion counts, the VIP card and themes.
            string url = "/app/coupon/getCouponUser";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }
        /**
       *  获取商品包列表，及是否已购买
       * @param params.userId 当前用户id
       */
        public static void getShopPackUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/getShopPackUser";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       *  购买商品包
       *  
       * @param params.userId 当前用户id
       */
        public static void buyShopPackUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/buyShopPackUser";
            // A purchase is a single POST with no confirmation or retry in this method; whatever
            // HttpHelper reports comes back through the callback.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       * 领取优惠券
       * @param params.couponId 优惠券id
       * @param params.userId 当前用户id
       */
        public static void receiveCouponUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/receiveCouponUser";
            // The coupon id and user id travel inside the dictionary, and this method reads
            // neither.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       * 获取推广次数
       * @param params.userId 当前用户id
       */
        public static void findUserPopularizeNumById(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/findUserPopularizeNumById";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }
        /**
       * 领取额外推广次数
       * @param params.userId 当前用户id
       */
        public static void receivePopularizeNum(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/receivePopularizeNum";
            // Extra promotion counts and past promotion counts are claimed through two separate
            // endpoints, and this class never combines them.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
        * 领取中心过去推广次数
        * @param params.userId 当前用户id
        */
        public static void receivePopularizeNumSrc(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/receivePopularizeNumSrc";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
        * 检测优惠卷是否过期
        * @param params.userId 当前用户id
        */
        public static void checkCouponUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/checkCouponUser";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
        * 领取vip体验卡
        *  themeType 主题类型：MineSweeper，Soduko
        * @param params.userId 当前用户id
        */
        public static void receiveVipExperienceCard(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/receiveVipExperienceCard";
            // The theme type named above is not set here, so it must already be an entry in the
            // dictionary.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }


        /* 主题 */
        /**
       * 获取主题列表
       * @param params.userId 当前用户id
       */
        public static void getThemeList(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/getThemeList";
            // Theme calls also live under /app/coupon rather than under a prefix of their own.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

        /**
       * 购买及使用主题
       * @param params.userId 当前用户id
       */
        public static void addUserTheme(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/addUserTheme";
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }
        /**
        * 更换主题
        * @param params.userId 当前用户id
        */
        public static void updateUserTheme(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string url = "/app/coupon/updateUserTheme";
            // Buying a theme and switching themes use different endpoints; this method sends only
            // the switch request.
            HttpHelper.Request(mono, url, HttpHelper.MethodType.POST, dict, callback);
        }

    }
}
