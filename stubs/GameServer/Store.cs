// Stand-in for the game's server: the store (商店). The value packs (超值优惠, /app/coupon/
// getShopPackUser, buyShopPackUser) and the skins (主题, getThemeList, addUserTheme,
// updateUserTheme) are sold for the account's diamonds; a pack unlocks its special variants
// (Special.cs) or course chapters (Course.cs). The coin packs and membership plans of the
// recharge list (/app/user/getRechargeList) come from data/store.json and are listed
// only: they are paid in the billing stand-in, which answers unpaid, and Home.cs's
// investUserMoneyIAP accepts no receipt. Nothing here grants VIP or a real-money purchase.
// /app/daily/getRewardsSumDaily sums the diamonds earned today (the diamond screen).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>userId → the skins (themeIds) the account bought.</summary>
        readonly Dictionary<string, HashSet<int>> ownedThemes = new Dictionary<string, HashSet<int>>();
        /// <summary>userId → the value packs the account bought.</summary>
        readonly Dictionary<string, HashSet<int>> boughtPacks = new Dictionary<string, HashSet<int>>();
        JsonData store;

        partial void RegisterStoreRoutes()
        {
            Route("/app/coupon/getShopPackUser", GetShopPackUser);
            Route("/app/coupon/buyShopPackUser", BuyShopPackUser);
            Route("/app/coupon/getThemeList", GetThemeList);
            Route("/app/coupon/addUserTheme", AddUserTheme);
            Route("/app/coupon/updateUserTheme", UpdateUserTheme);
            Route("/app/daily/getRewardsSumDaily", GetRewardsSumDaily);
            Route("/app/user/getRechargeList", GetRechargeList);
        }

        JsonData Store()
        {
            return store ?? (store = Data("store.json"));
        }

        static HashSet<int> SetOf(Dictionary<string, HashSet<int>> sets, Account a)
        {
            if (!sets.TryGetValue(a.UserId, out HashSet<int> set)) sets[a.UserId] = set = new HashSet<int>();
            return set;
        }

        // ---- for tests ----

        /// <summary>The skins the account bought.</summary>
        public HashSet<int> ThemesOf(Account a)
        {
            lock (gate) return new HashSet<int>(SetOf(ownedThemes, a));
        }

        // ---- recharge ----

        /// <summary>{platform} → {rechargeList}: the coin packs and plans of data/store.json
        /// (充值列表), listed only.</summary>
        JsonData GetRechargeList(Request req)
        {
            return ForCaller(req, (a, s) => Success("rechargeList", Store()["recharge"]));
        }

        // ---- value packs ----

        JsonData Pack(int shopPackId)
        {
            JsonData packs = Store()["packs"];
            for (int i = 0; i < packs.Count; i++)
                if ((int)packs[i]["shopPackId"] == shopPackId) return packs[i];
            return null;
        }

        /// <summary>{ids:"1,2,3"} → {shopPacks:[{shopPackId, info, path, otherId, unLockWay,
        /// unLockWayShow [, endDate ms]}], gameTypes:[{type, unLock}] (the special variants),
        /// chapters:[{chapterId, unLock}]}: the packs asked for that this server sells, and what
        /// the account owns of their contents.</summary>
        JsonData GetShopPackUser(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData packs = EmptyList();
                foreach (string id in req.Str("ids").Split(','))
                {
                    if (!int.TryParse(id.Trim(), out int packId)) continue;
                    JsonData p = Pack(packId);
                    if (p == null) continue;
                    JsonData item = new JsonData();
                    foreach (string key in p.Keys) if (key != "endDays") item[key] = p[key];
                    if (p.ContainsKey("endDays")) item["endDate"] = s.CreateDate + (long)(int)p["endDays"] * 24 * 3600 * 1000;
                    packs.Add(item);
                }
                JsonData types = EmptyList();
                foreach (SpecialType t in specialTypes)
                {
                    JsonData item = new JsonData();
                    item["type"] = t.Type;
                    item["unLock"] = IsSpecialUnlocked(a, t) ? 1 : 0;
                    types.Add(item);
                }
                JsonData chapters = EmptyList();
                foreach (CourseChapter c in Course())
                {
                    JsonData item = new JsonData();
                    item["chapterId"] = c.ChapterId;
                    item["unLock"] = IsUnlocked(CourseStateOf(a), c) ? 1 : 0;
                    chapters.Add(item);
                }
                JsonData reply = Success("shopPacks", packs);
                reply["gameTypes"] = types;
                reply["chapters"] = chapters;
                return reply;
            });
        }

        /// <summary>{shopPackId} → status: the pack bought for its price in diamonds, unlocking its
        /// special variants (path 1) or chapters (path 2); had_buy when the account has it,
        /// withdrawamountmorethanwalletamount when it has fewer diamonds, param_error for an
        /// unknown pack.</summary>
        JsonData BuyShopPackUser(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData p = Pack(Int(req, "shopPackId", -1));
                if (p == null) return Status("param_error");
                int packId = (int)p["shopPackId"];
                if (SetOf(boughtPacks, a).Contains(packId)) return Status("had_buy");
                if (!AddDiamonds(a, -(int)p["unLockWay"])) return Status(StatusNoMoney);
                SetOf(boughtPacks, a).Add(packId);
                foreach (string id in p["otherId"].ToString().Split(','))
                {
                    if ((int)p["path"] == 1) UnlockGameType(a, id.Trim());
                    else if (int.TryParse(id.Trim(), out int chapterId)) CourseStateOf(a).BoughtChapters.Add(chapterId);
                }
                return Status("success");
            });
        }

        // ---- skins ----

        JsonData Theme(int themeId)
        {
            JsonData themes = Store()["themes"];
            for (int i = 0; i < themes.Count; i++)
                if ((int)themes[i]["themeId"] == themeId) return themes[i];
            return null;
        }

        /// <summary>→ {themeList:[{themeId, name, unlockWay (price), unlockWayShow}],
        /// userThemeList:[{themeId, isUsing 0/1}]} (the skins the account owns).</summary>
        JsonData GetThemeList(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData mine = EmptyList();
                foreach (int id in SetOf(ownedThemes, a))
                {
                    JsonData item = new JsonData();
                    item["themeId"] = id;
                    item["isUsing"] = s.ThemeId == id ? 1 : 0;
                    mine.Add(item);
                }
                JsonData reply = Success("themeList", Store()["themes"]);
                reply["userThemeList"] = mine;
                return reply;
            });
        }

        /// <summary>{themeId} → status: the skin bought for its price in diamonds (success when the
        /// account has it); withdrawamountmorethanwalletamount when it has fewer, param_error for
        /// an unknown skin.</summary>
        JsonData AddUserTheme(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData t = Theme(Int(req, "themeId", -1));
                if (t == null) return Status("param_error");
                HashSet<int> owned = SetOf(ownedThemes, a);
                int id = (int)t["themeId"];
                if (owned.Contains(id)) return Status("success");
                if (!AddDiamonds(a, -(int)t["unlockWay"])) return Status(StatusNoMoney);
                owned.Add(id);
                return Status("success");
            });
        }

        /// <summary>{themeId, isUsing} → status: the skin in use (themeId 0 the default look, which
        /// getUserMainInfo's themeId gives back at the next start); nounlock for a skin the account
        /// doesn't own.</summary>
        JsonData UpdateUserTheme(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int id = Int(req, "themeId", -1);
                if (id != 0 && !SetOf(ownedThemes, a).Contains(id)) return Status(StatusLocked);
                if (req.Str("isUsing") != "0") s.ThemeId = id;
                else if (s.ThemeId == id) s.ThemeId = 0;
                return Status("success");
            });
        }

        // ---- the diamond screen ----

        static JsonData GetSum(int got, int sum)
        {
            JsonData d = new JsonData();
            d["get"] = got;
            d["sum"] = sum;
            return d;
        }

        /// <summary>→ {rewardsDaily, rewardsExercise, rewardsAdmob, awardsLevel, awardsMonth:
        /// {get, sum}}: today's diamonds from the daily targets and the rewarded ads, of what each
        /// gives at most a day; the exercise, level and month tracks are counted elsewhere and show
        /// nothing got here.</summary>
        JsonData GetRewardsSumDaily(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int dailyGot = 0, dailySum = 0;
                foreach (DailyAward d in DailyAwards)
                {
                    dailySum += d.Reward;
                    if (s.DailyReceived.ContainsKey(d.Id)) dailyGot += d.Reward;
                }
                JsonData reply = Success("rewardsDaily", GetSum(dailyGot, dailySum));
                reply["rewardsExercise"] = GetSum(0, 0);
                reply["rewardsAdmob"] = GetSum(s.AdViews * HomeRules.AdReward, HomeRules.AdViewsPerDay * HomeRules.AdReward);
                reply["awardsLevel"] = GetSum(0, 0);
                reply["awardsMonth"] = GetSum(0, 0);
                return reply;
            });
        }
    }
}
