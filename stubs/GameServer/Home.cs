// Stand-in for the game's server: what the home screen asks for after a login (/app/user/...,
// /app/award/..., /app/coupon/..., /app/daily/..., the home banners, game-type unlocks, statistics)
// and what the game's controllers call. Each account's state lives here, keyed by Account.UserId:
// diamonds, settings, guide steps, theme, unlocked game types, medals, statistics, game logs,
// daily targets and the rewarded-ad allowance.
// It grants no VIP and sells nothing for real money.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The numbers the home routes hand out: starting diamonds, prices, the error
        /// limit, the rewarded-ad allowance and the one-off rewards.</summary>
        public static class HomeRules
        {
            public const int NewPlayerDiamonds = 20;
            public const int PriceRename = 10;
            public const int PriceRemind = 5;
            public const int PriceTrySudoku = 10;
            public const int PriceShieldBannerAd = 20;
            /// <summary>Mistakes allowed in a game with the error limit on.</summary>
            public const int ErrorNum = 3;
            /// <summary>Rewarded ads a day, diamonds for each, and the wait between two (ms).</summary>
            public const int AdViewsPerDay = 5;
            public const int AdReward = 10;
            public const long AdCooldownMs = 60000;
            public const int NoviceCourseReward = 50;
            public const int OneOffReward = 10;
            /// <summary>The daily target "logged in today".</summary>
            public const int DailyLogin = 1;
        }

        /// <summary>One account's state on the home screen's routes.</summary>
        class HomeState
        {
            public int Diamonds = HomeRules.NewPlayerDiamonds;
            public long CreateDate;
            public int GuideType;
            public int ThemeId;
            public readonly SortedSet<int> GuideSchedules = new SortedSet<int>();
            /// <summary>Setting type → "0"/"1".</summary>
            public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
            public readonly HashSet<string> UnlockedGameTypes = new HashSet<string>();
            /// <summary>Medals the account holds, in the order they came.</summary>
            public readonly List<JsonData> Medals = new List<JsonData>();
            /// <summary>"type:level" → games won and their totals.</summary>
            public readonly Dictionary<string, GameStatistics> Statistics = new Dictionary<string, GameStatistics>();
            /// <summary>Finished games, in the order they came.</summary>
            public readonly List<GameLog> GameLogs = new List<GameLog>();
            /// <summary>The free rename is used: the next one costs HomeRules.PriceRename.</summary>
            public bool Renamed;
            public readonly HashSet<string> NoviceRewards = new HashSet<string>();
            public bool NoviceCourseFinished;
            /// <summary>The day (yyyy-MM-dd) the daily counters below are for.</summary>
            public string Day = "";
            public readonly Dictionary<int, int> DailyProgress = new Dictionary<int, int>();
            public readonly Dictionary<int, long> DailyReceived = new Dictionary<int, long>();
            public int AdViews;
            public long AdLastTime;
        }

        class GameStatistics
        {
            public int FinishNum, CheckNum, RemindNum;
            public long FastestTime, AllTime;
        }

        /// <summary>One finished game: its puzzle, time (s) and when it ended (ms).</summary>
        class GameLog
        {
            public string LogId;
            public int Type, Level;
            public string LibraryId;
            public long Time, CreateDate;
        }

        /// <summary>A daily target: id, text (* marks where the progress goes), goal, diamonds.</summary>
        class DailyAward
        {
            public int Id;
            public string Name;
            public int RewardNumber;
            public int Reward;
        }

        static readonly DailyAward[] DailyAwards =
        {
            new DailyAward { Id = 1, Name = "每日登录*", RewardNumber = 1, Reward = 5 },
            new DailyAward { Id = 2, Name = "分享游戏给好友*", RewardNumber = 1, Reward = 5 },
            new DailyAward { Id = 3, Name = "完成经典数独*", RewardNumber = 3, Reward = 10 },
            new DailyAward { Id = 4, Name = "完成特色数独*", RewardNumber = 1, Reward = 10 },
            new DailyAward { Id = 5, Name = "使用提示*", RewardNumber = 1, Reward = 5 },
            new DailyAward { Id = 10, Name = "参加整点挑战*", RewardNumber = 1, Reward = 10 },
            new DailyAward { Id = 11, Name = "完成每日挑战*", RewardNumber = 1, Reward = 10 },
        };

        /// <summary>A setting as getInstallation lists it: type, value for a new player, name, info.</summary>
        static readonly string[,] SettingTypes =
        {
            { "ErrorRestrictNew", "1", "错误限制", "错误达到" + HomeRules.ErrorNum + "次时游戏失败" },
            { "ShowColor", "1", "高亮区域", "高亮显示所选格子的行、列和宫" },
            { "IdenticalNum", "1", "高亮相同数字", "高亮显示与所选数字相同的数字" },
            { "AutoWipeCandidate", "1", "自动移除候选数", "填入数字后自动移除同行、列、宫的该候选数" },
            { "AutoKeyboard", "1", "自动切换键盘", "填满一个数字后自动切换到下一个数字" },
            { "AutoCandidateError", "1", "候选数纠错", "标出与已填数字冲突的候选数" },
            { "AutoInputError", "1", "填数纠错", "立即标出填错的数字" },
            { "AiVoice", "0", "AI语音讲解", "提示时语音讲解解题思路" },
            { "Acoustics", "1", "音效", "" },
            { "user_model", "0", "新手模式", "锁定部分规则设置，适合刚接触数独的玩家" },
            { "candidateColor", "1", "候选数颜色", "候选数使用不同颜色显示" },
            { "ShowAnimation", "1", "动画效果", "" },
            { "BGM", "1", "背景音乐", "" },
            { "TouchVibration", "1", "触感反馈", "" },
        };

        readonly Dictionary<string, HomeState> homeStates = new Dictionary<string, HomeState>();

        partial void RegisterHomeRoutes()
        {
            Route("/app/user/getUserMainInfo", GetUserMainInfo);
            Route("/app/user/updateUserInfo", UpdateUserInfo);
            Route("/app/user/findUserMoneyByUserId", FindUserMoney);
            Route("/app/user/getUserScoringInfo", GetUserScoringInfo);
            Route("/app/user/getGuideSchedule", GetGuideSchedule);
            Route("/app/user/saveGuideSchedule", SaveGuideSchedule);
            Route("/app/user/getInstallation", GetInstallation);
            Route("/app/user/saveOrUpdateInstallation", SaveInstallation);
            Route("/app/user/saveOrUpdateInstallationPlus", SaveInstallationPlus);
            Route("/app/user/investUserMoneyIAP", InvestUserMoneyIAP);
            Route("/app/commodity/getCommodityBanner", GetCommodityBanner);
            Route("/app/award/checkNoviceReward", CheckNoviceReward);
            Route("/app/award/receiveNoviceReward", ReceiveNoviceReward);
            Route("/app/award/getMedalUser", GetMedalUser);
            Route("/app/coupon/checkCouponUser", CheckCouponUser);
            Route("/app/coupon/receiveVipExperienceCard", CheckCouponUser);
            Route("/app/game/other/getGameTypeUnlockInfo", GetGameTypeUnlockInfoOther);
            Route("/app/game/other/saveGameTypeUnlock", SaveGameTypeUnlockOther);
            Route("/app/game/getGameStatisticsByTypeLevel", GetGameStatistics);
            Route("/app/daily/getDailyAward", GetDailyAward);
            Route("/app/daily/receiveRewardDaily", ReceiveRewardDaily);
            Route("/app/daily/getAdmobRewardDaily", GetAdmobRewardDaily);
            Route("/app/daily/receiveAdmobRewardDailyOwn", ReceiveAdmobRewardDaily);
        }

        static long NowMs()
        {
            return DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        /// <summary>The account's state, made at its first request; the daily counters start
        /// afresh on a new day, and being here counts as today's login.</summary>
        HomeState HomeStateOf(Account a)
        {
            if (!homeStates.TryGetValue(a.UserId, out HomeState s))
            {
                s = new HomeState { CreateDate = NowMs() };
                for (int i = 0; i < SettingTypes.GetLength(0); i++) s.Settings[SettingTypes[i, 0]] = SettingTypes[i, 1];
                homeStates[a.UserId] = s;
            }
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (s.Day != today)
            {
                s.Day = today;
                s.DailyProgress.Clear();
                s.DailyReceived.Clear();
                s.AdViews = 0;
                s.AdLastTime = 0;
            }
            s.DailyProgress[HomeRules.DailyLogin] = 1;
            return s;
        }

        /// <summary>Runs a route for the logged-in caller; no (or an expired) token answers tokenexpire.</summary>
        JsonData ForCaller(Request req, Func<Account, HomeState, JsonData> handler)
        {
            Account a = Caller(req);
            if (a == null) return Status("tokenexpire");
            return handler(a, HomeStateOf(a));
        }

        // ---- for the other parts of the stand-in ----

        /// <summary>Adds (or, negative, takes) diamonds; false, changing nothing, when too few.</summary>
        public bool AddDiamonds(Account a, int amount)
        {
            HomeState s = HomeStateOf(a);
            if (s.Diamonds + amount < 0) return false;
            s.Diamonds += amount;
            return true;
        }

        /// <summary>Counts progress on one of today's targets (DailyAwards ids).</summary>
        public void AddDailyProgress(Account a, int dailyAwardId, int count)
        {
            HomeState s = HomeStateOf(a);
            s.DailyProgress.TryGetValue(dailyAwardId, out int n);
            s.DailyProgress[dailyAwardId] = n + count;
        }

        /// <summary>Records a won game in the statistics of its type and level (times in s); the
        /// medals it makes due are given (Mine.cs).</summary>
        public void AddGameStatistics(Account a, int type, int level, long time, int checkNum, int remindNum)
        {
            lock (gate)
            {
                HomeState s = HomeStateOf(a);
                string key = type + ":" + level;
                if (!s.Statistics.TryGetValue(key, out GameStatistics g)) s.Statistics[key] = g = new GameStatistics();
                g.FastestTime = g.FinishNum == 0 ? time : Math.Min(g.FastestTime, time);
                g.FinishNum++;
                g.AllTime += time;
                g.CheckNum += checkNum;
                g.RemindNum += remindNum;
                AwardDueMedals(a, s);
            }
        }

        /// <summary>Records a finished game in the account's game logs, which the statistics
        /// screen lists by type and level (time in s); returns its logId.</summary>
        public string AddGameLog(Account a, int type, int level, string libraryId, long time)
        {
            lock (gate)
            {
                HomeState s = HomeStateOf(a);
                GameLog log = new GameLog
                {
                    LogId = a.UserId + "_" + (s.GameLogs.Count + 1),
                    Type = type,
                    Level = level,
                    LibraryId = libraryId ?? "",
                    Time = time,
                    CreateDate = NowMs()
                };
                s.GameLogs.Add(log);
                return log.LogId;
            }
        }

        /// <summary>Whether the account unlocked a game type; unlocks one.</summary>
        public bool IsGameTypeUnlocked(Account a, string type) { return HomeStateOf(a).UnlockedGameTypes.Contains(type); }
        public void UnlockGameType(Account a, string type) { HomeStateOf(a).UnlockedGameTypes.Add(type); }

        /// <summary>Gives the account a medal (medalUserId set, not yet lit: no receiveDate).</summary>
        public void AwardMedal(Account a, string groupType, int medalId, string name, int order, string info)
        {
            lock (gate) AwardMedal(a, HomeStateOf(a), groupType, medalId, name, order, info);
        }

        void AwardMedal(Account a, HomeState s, string groupType, int medalId, string name, int order, string info)
        {
            JsonData m = new JsonData();
            m["groupType"] = groupType;
            m["medalId"] = medalId;
            m["name"] = name;
            m["order"] = order;
            m["info"] = info;
            m["createDate"] = NowMs();
            m["medalUserId"] = a.UserId + "_" + medalId;
            m["medalSumNum"] = 1;
            s.Medals.Add(m);
        }

        /// <summary>Marks the novice course done, which makes the NOVICE_COURSE reward claimable.</summary>
        public void FinishNoviceCourse(Account a) { HomeStateOf(a).NoviceCourseFinished = true; }

        // ---- user ----

        /// <summary>{loadLoginType, loadCouponCount, loadUserTheme: 1} → {user:{userId, name,
        /// iconPath, unionCode, loginType, phone, guideType [, loginTypes] [, couponCount]
        /// [, themeId]}}; no "vip", as nobody has one here.</summary>
        JsonData GetUserMainInfo(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData user = a.ToJson();
                user["guideType"] = s.GuideType;
                if (req.Str("loadLoginType") == "1")
                {
                    JsonData types = EmptyList();
                    foreach (string identity in a.Identities) types.Add(identity.Substring(0, identity.IndexOf(':')));
                    user["loginTypes"] = types;
                }
                if (req.Str("loadCouponCount") == "1") user["couponCount"] = 0;
                if (req.Str("loadUserTheme") == "1") user["themeId"] = s.ThemeId;
                return Success("user", user);
            });
        }

        /// <summary>{name?, iconPath?, guideType?} → status. A new name (1 to 24 bytes) is free
        /// the first time, then costs HomeRules.PriceRename diamonds (no_money when too few); an
        /// empty or longer one answers param_error, changing nothing.</summary>
        JsonData UpdateUserInfo(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                if (req.Body != null && req.Body.IsObject && req.Body.ContainsKey("name"))
                {
                    string name = req.Str("name").Trim();
                    if (name.Length == 0 || System.Text.Encoding.UTF8.GetByteCount(name) > 24) return Status("param_error");
                    if (name != a.Name)
                    {
                        if (s.Renamed && !AddDiamonds(a, -HomeRules.PriceRename)) return Status("no_money");
                        s.Renamed = true;
                        a.Name = name;
                    }
                }
                string icon = req.Str("iconPath");
                if (icon.Length > 0) a.IconPath = icon;
                if (req.Str("guideType").Length > 0) s.GuideType = Int(req, "guideType", s.GuideType);
                return Status("success");
            });
        }

        /// <summary>→ {money:{userId, userMoney}}.</summary>
        JsonData FindUserMoney(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData money = new JsonData();
                money["userId"] = a.UserId;
                money["userMoney"] = s.Diamonds;
                return Success("money", money);
            });
        }

        /// <summary>→ {userScoring:{userId, createdate}}, createdate the account's first day (ms).</summary>
        JsonData GetUserScoringInfo(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData scoring = new JsonData();
                scoring["userId"] = a.UserId;
                scoring["createdate"] = s.CreateDate;
                return Success("userScoring", scoring);
            });
        }

        JsonData GuideSchedules(HomeState s)
        {
            JsonData list = EmptyList();
            foreach (int type in s.GuideSchedules)
            {
                JsonData item = new JsonData();
                item["type"] = type;
                list.Add(item);
            }
            return Success("guideSchedules", list);
        }

        /// <summary>→ {guideSchedules:[{type}]}, the guide steps done.</summary>
        JsonData GetGuideSchedule(Request req)
        {
            return ForCaller(req, (a, s) => GuideSchedules(s));
        }

        /// <summary>{type} → {guideSchedules:[{type}]} with that step added.</summary>
        JsonData SaveGuideSchedule(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int type = Int(req, "type", -1);
                if (type < 0) return Status("param_error");
                s.GuideSchedules.Add(type);
                return GuideSchedules(s);
            });
        }

        static JsonData Installation(string type, string value, string var, string name, string info)
        {
            JsonData item = new JsonData();
            item["type"] = type;
            item["value"] = value;
            item["var"] = var;
            item["name"] = name;
            item["info"] = info;
            return item;
        }

        /// <summary>→ {CONSUME_TYPE_RENAME, CONSUME_TYPE_REMIND, CONSUME_TYPE_TRY_SUDOKU,
        /// CONSUME_TYPE_SHIELD_BANNER_AD, errorNum, installations:[{type, value, var, name, info}]}:
        /// the account's game settings (var 1: shown in the settings screen) and the switches of
        /// this server's features. The coupon's version list names the client's version, so the
        /// VIP trial offer stays off; no ad network of a channel is switched on.</summary>
        JsonData GetInstallation(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                list.Add(Installation("clfGameLibrary", "1", "1", "磁力方", ""));
                list.Add(Installation("ayGift", "0", "0", "官方礼包", ""));
                list.Add(Installation("report_num_block", "3", "1", "举报屏蔽次数", ""));
                list.Add(Installation("coupon", "16", "1.3.21", "会员体验卡", ""));
                list.Add(Installation("LanTian", "1", "1", "蓝天数独", ""));
                list.Add(Installation("NewTheme", "0", "0", "新主题提示", ""));
                list.Add(Installation("ShieldBannerAdsSeconds", "1800", "1", "去广告时长", ""));
                list.Add(Installation("AutoShowAd", "0", "0", "自动广告", ""));
                list.Add(Installation("AdType", "0", "0", "渠道广告", ""));
                list.Add(Installation("AddDownloadTask", "0", "0", "下载广告", ""));
                list.Add(Installation("BannerAdType", "0", "0", "渠道横幅广告", ""));
                list.Add(Installation("VivoAd", "0", "0", "全屏视频广告", ""));
                for (int i = 0; i < SettingTypes.GetLength(0); i++)
                {
                    string type = SettingTypes[i, 0];
                    list.Add(Installation(type, s.Settings[type], "1", SettingTypes[i, 2], SettingTypes[i, 3]));
                }
                JsonData reply = Success("CONSUME_TYPE_RENAME", HomeRules.PriceRename);
                reply["CONSUME_TYPE_REMIND"] = HomeRules.PriceRemind;
                reply["CONSUME_TYPE_TRY_SUDOKU"] = HomeRules.PriceTrySudoku;
                reply["CONSUME_TYPE_SHIELD_BANNER_AD"] = HomeRules.PriceShieldBannerAd;
                reply["errorNum"] = HomeRules.ErrorNum;
                reply["installations"] = list;
                return reply;
            });
        }

        /// <summary>Sets the settings; false, changing nothing, for an unknown type or a value
        /// other than 0/1.</summary>
        static bool SetSettings(HomeState s, string[] types, string[] values)
        {
            if (types.Length == 0 || types.Length != values.Length) return false;
            for (int i = 0; i < types.Length; i++)
            {
                if (!s.Settings.ContainsKey(types[i].Trim()) || (values[i].Trim() != "0" && values[i].Trim() != "1")) return false;
            }
            for (int i = 0; i < types.Length; i++) s.Settings[types[i].Trim()] = values[i].Trim();
            return true;
        }

        /// <summary>{type, value} → status.</summary>
        JsonData SaveInstallation(Request req)
        {
            return ForCaller(req, (a, s) =>
                SetSettings(s, new[] { req.Str("type") }, new[] { req.Str("value") }) ? Status("success") : Status("param_error"));
        }

        /// <summary>{types:"A,B", values:"1,0"} (paired by position) → status.</summary>
        JsonData SaveInstallationPlus(Request req)
        {
            return ForCaller(req, (a, s) =>
                SetSettings(s, req.Str("types").Split(','), req.Str("values").Split(',')) ? Status("success") : Status("param_error"));
        }

        /// <summary>{productId, receipt} → refused: no store receipt is accepted here.</summary>
        JsonData InvestUserMoneyIAP(Request req)
        {
            return ForCaller(req, (a, s) => Status("receipt_error"));
        }

        // ---- home screen ----

        /// <summary>{type:"home"} → {commodityBanners:[{commodityBannerId, name, path [, bugPath,
        /// actionType]}]}: the banners of the external offer page (Share.cs), the silk road
        /// contest (SmallBoard.cs) and the territory war (War.cs); none for another type.</summary>
        JsonData GetCommodityBanner(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                if (req.Str("type") != "home") return Success("commodityBanners", list);
                list.Add(Banner(OfferBannerId, "积分商城", "offer.png"));
                // the silk road's bugPath is the contest page the game recognises (it opens
                // SilkRoadPanel, the page is never loaded)
                JsonData silkRoad = Banner(SilkRoadBannerId, "丝路数独大赛", "silkroad.png");
                silkRoad["bugPath"] = "http://www.roadcup.example/";
                silkRoad["actionType"] = "url";
                list.Add(silkRoad);
                // 13 opens War_Panel
                list.Add(Banner(13, "领地争夺战", "war.png"));
                return Success("commodityBanners", list);
            });
        }

        JsonData Banner(int commodityBannerId, string name, string picture)
        {
            JsonData banner = new JsonData();
            banner["commodityBannerId"] = commodityBannerId;
            banner["name"] = name;
            banner["path"] = BaseUrl + "/banner/" + picture;
            return banner;
        }

        /// <summary>{type:"NOVICE_COURSE"} → status: had_receive (claimed), had_finsih (course done,
        /// claimable) or no_finsih.</summary>
        JsonData CheckNoviceReward(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                string type = req.Str("type");
                if (s.NoviceRewards.Contains(type)) return Status("had_receive");
                if (type == "NOVICE_COURSE" && !s.NoviceCourseFinished) return Status("no_finsih");
                return Status("had_finsih");
            });
        }

        /// <summary>{type} → {receive} diamonds, once per type; NOVICE_COURSE needs the novice
        /// course done (else no_finsih); again → had_receive.</summary>
        JsonData ReceiveNoviceReward(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                string type = req.Str("type");
                if (type.Length == 0) return Status("param_error");
                if (s.NoviceRewards.Contains(type)) return Status("had_receive");
                if (type == "NOVICE_COURSE" && !s.NoviceCourseFinished) return Status("no_finsih");
                int receive = type == "NOVICE_COURSE" ? HomeRules.NoviceCourseReward : HomeRules.OneOffReward;
                s.NoviceRewards.Add(type);
                s.Diamonds += receive;
                return Success("receive", receive);
            });
        }

        /// <summary>{num (-1: all)} → {medals:[{groupType, medalId, name, order, info, createDate,
        /// receiveDate?, medalUserId, medalSumNum}]}, the medals held, the latest first; with
        /// {groupType} every medal of that group in order (Mine.cs), medalUserId only on those held.</summary>
        JsonData GetMedalUser(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int num = Int(req, "num", -1);
                string group = req.Str("groupType");
                JsonData list = group.Length > 0 ? MedalGroup(s, group) : EmptyList();
                for (int i = s.Medals.Count - 1; group.Length == 0 && i >= 0 && (num < 0 || list.Count < num); i--)
                {
                    JsonData m = s.Medals[i];
                    m["medalSumNum"] = Holders((int)m["medalId"]);
                    list.Add(m);
                }
                return Success("medals", list);
            });
        }

        /// <summary>{couponId} → no_coupon: this server hands out no coupons (the only one asked
        /// for is the VIP trial card).</summary>
        JsonData CheckCouponUser(Request req)
        {
            return ForCaller(req, (a, s) => Status("no_coupon"));
        }

        JsonData GameType(HomeState s, string type)
        {
            JsonData gameType = new JsonData();
            gameType["type"] = type;
            gameType["unLock"] = s.UnlockedGameTypes.Contains(type) ? 1 : 0;
            return Success("gameType", gameType);
        }

        /// <summary>{type} → {gameType:{type, unLock 0/1}}.</summary>
        JsonData GetGameTypeUnlockInfoOther(Request req)
        {
            return ForCaller(req, (a, s) => req.Str("type").Length == 0 ? Status("param_error") : GameType(s, req.Str("type")));
        }

        /// <summary>The types that open by a QR code or a share, free: the fire-pig corner (7,
        /// QR_CodeUI) and blue sky six and nine (11, 12, ShareUI).</summary>
        static readonly string[] SharedUnlockTypes = { "7", "11", "12" };

        /// <summary>{type} → {gameType} unlocked, for a type of SharedUnlockTypes; param_error for
        /// any other.</summary>
        JsonData SaveGameTypeUnlockOther(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                string type = req.Str("type");
                if (!SharedUnlockTypes.Contains(type)) return Status("param_error");
                s.UnlockedGameTypes.Add(type);
                return GameType(s, type);
            });
        }

        /// <summary>{type, level} → {statistics:{type, level, finishNum, checkNum, remindNum,
        /// fastestTime, allTime}} (times in s); statistics null while nothing was won there.
        /// Without a level, every level of the type (TypeStatistics, Training.cs).</summary>
        JsonData GetGameStatistics(Request req)
        {
            if (req.Str("level").Length == 0) return TypeStatistics(req);
            return ForCaller(req, (a, s) =>
            {
                int type = Int(req, "type", 1);
                int level = Int(req, "level", 1);
                JsonData reply = Success("statistics", null);
                if (s.Statistics.TryGetValue(type + ":" + level, out GameStatistics g) && g.FinishNum > 0)
                {
                    JsonData st = new JsonData();
                    st["type"] = type;
                    st["level"] = level;
                    st["finishNum"] = g.FinishNum;
                    st["checkNum"] = g.CheckNum;
                    st["remindNum"] = g.RemindNum;
                    st["fastestTime"] = g.FastestTime;
                    st["allTime"] = g.AllTime;
                    reply["statistics"] = st;
                }
                return reply;
            });
        }

        // ---- daily targets and the rewarded ad ----

        static DailyAward FindDailyAward(int id)
        {
            return DailyAwards.FirstOrDefault(d => d.Id == id);
        }

        /// <summary>{dailyAwardIds:"1,2,3"} → {award:[{dailyAwardId, name, rewardNumber, reward,
        /// finsihNum, finsih "1"/"0", receiveDate? (ms)}]} in the order asked.</summary>
        JsonData GetDailyAward(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (string part in req.Str("dailyAwardIds").Split(','))
                {
                    if (!int.TryParse(part.Trim(), out int id)) continue;
                    DailyAward d = FindDailyAward(id);
                    if (d == null) continue;
                    s.DailyProgress.TryGetValue(id, out int done);
                    JsonData item = new JsonData();
                    item["dailyAwardId"] = d.Id;
                    item["name"] = d.Name;
                    item["rewardNumber"] = d.RewardNumber;
                    item["reward"] = d.Reward;
                    item["finsihNum"] = done;
                    item["finsih"] = done >= d.RewardNumber ? "1" : "0";
                    if (s.DailyReceived.TryGetValue(id, out long when)) item["receiveDate"] = when;
                    list.Add(item);
                }
                return Success("award", list);
            });
        }

        /// <summary>{dailyAwardId} → {receive} diamonds of a reached target; no_finsih before,
        /// had_receive after.</summary>
        JsonData ReceiveRewardDaily(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                DailyAward d = FindDailyAward(Int(req, "dailyAwardId", -1));
                if (d == null) return Status("param_error");
                if (s.DailyReceived.ContainsKey(d.Id)) return Status("had_receive");
                s.DailyProgress.TryGetValue(d.Id, out int done);
                if (done < d.RewardNumber) return Status("no_finsih");
                s.DailyReceived[d.Id] = NowMs();
                s.Diamonds += d.Reward;
                return Success("receive", d.Reward);
            });
        }

        /// <summary>→ {lastNum views left today, receive diamonds a view, lastTime of the last
        /// reward (ms, 0: none today), subTime the wait between two (ms)}.</summary>
        JsonData GetAdmobRewardDaily(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData reply = Success("lastNum", HomeRules.AdViewsPerDay - s.AdViews);
                reply["receive"] = HomeRules.AdReward;
                reply["lastTime"] = s.AdLastTime;
                reply["subTime"] = HomeRules.AdCooldownMs;
                return reply;
            });
        }

        /// <summary>A rewarded ad watched → {receive} diamonds; code_autherror when today's views
        /// are used up, no_time_over while the wait since the last one runs.</summary>
        JsonData ReceiveAdmobRewardDaily(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                if (s.AdViews >= HomeRules.AdViewsPerDay) return Status("code_autherror");
                long now = NowMs();
                if (s.AdLastTime != 0 && now - s.AdLastTime <= HomeRules.AdCooldownMs) return Status("no_time_over");
                s.AdViews++;
                s.AdLastTime = now;
                s.Diamonds += HomeRules.AdReward;
                return Success("receive", HomeRules.AdReward);
            });
        }
    }
}
