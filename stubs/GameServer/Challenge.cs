// Stand-in for the game's server: the daily challenge (/app/daily/getDailyGame, getMonthLibrary,
// getDailyGameStatistics, saveOrUpdateGameLog, getMonthAward, receiveReward), the hourly challenge
// (/app/challenge/...: the categories, each hour's rounds, the game logs, the rankings, the points
// lists) and the replays of both with their likes, reports and comments. Puzzles, star tiers,
// categories and the other players come from data/challenge.json. The challenge puzzles and
// replays are served by /app/game/getGame and /app/game/getGameReplayByLogId too: Game.cs asks this
// part first (GetChallengeGame, GetChallengeReplayByLogId) and answers the others itself. The other
// players of the data have finished every day's challenge and every hourly round that has begun.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The challenges' numbers: the points of an hourly round finished within its hour.</summary>
        public static class ChallengeRules
        {
            public const int RoundPoints = 10;
            /// <summary>The daily targets (Home.cs DailyAwards) a finish counts toward.</summary>
            public const int DailyTargetHourly = 10;
            public const int DailyTargetDaily = 11;
        }

        /// <summary>A challenge puzzle: its library, kind and the board.</summary>
        class ChallengeGame
        {
            public string LibraryId;
            /// <summary>AnswerType + 1 as the replay screen reads it: 4 daily, 7 hourly.</summary>
            public int Type;
            public int GameType = 1;
            public int Level;
            /// <summary>The day (daily) or the round's start (hourly).</summary>
            public DateTime Start;
            /// <summary>"yyyyMMddHH" of an hourly round, "" for a daily one.</summary>
            public string Order = "";
            public int ChallengeCategory;
            public string Info;
            public string Answer;
        }

        /// <summary>A finished challenge game; the first finish of each player counts.</summary>
        class ChallengeLog
        {
            public string LogId;
            public string ReplayId;
            public string UserId;
            public string Name;
            public string IconPath;
            public int Time;
            public int CheckNum;
            public int RemindNum;
            public string ReplayInfo;
            public long CreateDate;
        }

        /// <summary>What players did with one replay (a player's game of a library).</summary>
        class ChallengeAppraise
        {
            public int ViewNum, PraiseNum, ReportNum;
            /// <summary>Viewer → {praise 0/1, report 0/1}.</summary>
            public readonly Dictionary<string, int[]> ByViewer = new Dictionary<string, int[]>();
        }

        /// <summary>One challenge library's state: who opened it, the finishes, the appraisals by
        /// the player whose game it is.</summary>
        class ChallengeState
        {
            public readonly HashSet<string> Opened = new HashSet<string>();
            public readonly List<ChallengeLog> Logs = new List<ChallengeLog>();
            public readonly Dictionary<string, ChallengeAppraise> Appraisals = new Dictionary<string, ChallengeAppraise>();
        }

        class ChallengeDiscuss
        {
            public int Time;
            public string Text;
        }

        JsonData challengeData;
        readonly Dictionary<string, ChallengeState> challengeStates = new Dictionary<string, ChallengeState>();
        /// <summary>replayId → its comments, in the order they came.</summary>
        readonly Dictionary<string, List<ChallengeDiscuss>> discusses = new Dictionary<string, List<ChallengeDiscuss>>();
        /// <summary>"userId:yyyy-M" → the month's star tiers claimed (order → ms).</summary>
        readonly Dictionary<string, Dictionary<int, long>> monthRewards = new Dictionary<string, Dictionary<int, long>>();
        int nextChallengeLog;

        partial void RegisterChallengeRoutes()
        {
            Route("/app/daily/getDailyGame", GetDailyGame);
            Route("/app/daily/getMonthLibrary", GetMonthLibrary);
            Route("/app/daily/getDailyGameStatistics", GetDailyGameStatistics);
            Route("/app/daily/saveOrUpdateGameLog", SaveDailyGameLog);
            Route("/app/daily/getMonthAward", GetMonthAward);
            Route("/app/daily/receiveReward", ReceiveMonthReward);
            Route("/app/challenge/getChallengeGameTypeList", GetChallengeGameTypeList);
            Route("/app/challenge/getChallengeStatisticsByDate", GetChallengeStatisticsByDate);
            Route("/app/challenge/saveOrUpdateGameLog", SaveChallengeGameLog);
            Route("/app/challenge/getChallengeStatisticsByLibraryId", GetChallengeStatisticsByLibraryId);
            Route("/app/challenge/getGameReplayByLibraryId", GetGameReplayByLibraryId);
            Route("/app/challenge/getPointsOrder", GetPointsOrder);
            Route("/app/challenge/getMyPointsOrder", GetMyPointsOrder);
            Route("/app/challenge/addAppraise", AddAppraise);
            Route("/app/challenge/saveGameReplayDiscuss", SaveGameReplayDiscuss);
            Route("/app/challenge/getGameReplayDiscuss", GetGameReplayDiscuss);
        }

        // ---- for tests ----

        /// <summary>The daily challenge of a day: {libraryId, level, sudokuInfo, sudokuAnswer}, or
        /// null before the first one.</summary>
        public JsonData DailyChallenge(DateTime day)
        {
            lock (gate)
            {
                ChallengeGame g = DailyGameOf(day.Date);
                return g == null ? null : ChallengeGameJson(g);
            }
        }

        /// <summary>The hourly round of a category (type) that starts at the hour of time:
        /// {libraryId, order, level, sudokuInfo, sudokuAnswer}, or null for an unknown category.</summary>
        public JsonData HourlyChallenge(DateTime time, int type)
        {
            lock (gate)
            {
                ChallengeGame g = HourGameOf(new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0), type);
                return g == null ? null : ChallengeGameJson(g);
            }
        }

        /// <summary>The comments on a player's game of a challenge library, in the order they
        /// came: {time (ms), discuss}; empty when there is no such game.</summary>
        public List<JsonData> ReplayComments(string libraryId, string userId)
        {
            lock (gate)
            {
                List<JsonData> list = new List<JsonData>();
                ChallengeGame g = ChallengeGameById(libraryId);
                ChallengeLog log = g == null ? null : ChallengeStateOf(g).Logs.Find(l => l.UserId == userId);
                if (log != null && discusses.TryGetValue(log.ReplayId, out List<ChallengeDiscuss> all))
                {
                    foreach (ChallengeDiscuss d in all) list.Add(ChallengeDiscussJson(d));
                }
                return list;
            }
        }

        // ---- puzzles and rounds ----

        JsonData ChallengeData()
        {
            return challengeData ?? (challengeData = Data("challenge.json"));
        }

        static readonly CultureInfo ChallengeCulture = CultureInfo.InvariantCulture;

        DateTime DailyStart()
        {
            return DateTime.ParseExact(ChallengeData()["daily"]["start"].ToString(), "yyyy-MM-dd", ChallengeCulture);
        }

        /// <summary>The day's challenge: from the first day of the data up to today, else null.</summary>
        ChallengeGame DailyGameOf(DateTime day)
        {
            DateTime start = DailyStart();
            if (day < start || day > DateTime.Now.Date) return null;
            JsonData puzzles = ChallengeData()["daily"]["puzzles"];
            JsonData p = puzzles[(int)((day - start).TotalDays) % puzzles.Count];
            return new ChallengeGame
            {
                LibraryId = "daily-" + day.ToString("yyyyMMdd", ChallengeCulture),
                Type = 4,
                Level = (int)p["level"],
                Start = day,
                Info = p["sudokuInfo"].ToString(),
                Answer = p["sudokuAnswer"].ToString()
            };
        }

        JsonData ChallengeCategory(int type)
        {
            JsonData list = ChallengeData()["hourly"]["categories"];
            for (int i = 0; i < list.Count; i++)
            {
                if ((int)list[i]["type"] == type) return list[i];
            }
            return null;
        }

        /// <summary>The round of a category starting at an hour (any hour, past or not), or null.</summary>
        ChallengeGame HourGameOf(DateTime hour, int type)
        {
            JsonData c = ChallengeCategory(type);
            if (c == null) return null;
            JsonData puzzles = c["puzzles"];
            JsonData p = puzzles[hour.Hour % puzzles.Count];
            string order = hour.ToString("yyyyMMddHH", ChallengeCulture);
            return new ChallengeGame
            {
                LibraryId = "hour-" + order + "-" + type,
                Type = 7,
                GameType = (int)c["gameType"],
                Level = (int)c["level"],
                Start = hour,
                Order = order,
                ChallengeCategory = type,
                Info = p["sudokuInfo"].ToString(),
                Answer = p["sudokuAnswer"].ToString()
            };
        }

        /// <summary>The challenge a libraryId names ("daily-yyyyMMdd", "hour-yyyyMMddHH-type"), or null.</summary>
        ChallengeGame ChallengeGameById(string libraryId)
        {
            if (libraryId == null) return null;
            if (libraryId.StartsWith("daily-", StringComparison.Ordinal)
                && DateTime.TryParseExact(libraryId.Substring(6), "yyyyMMdd", ChallengeCulture, DateTimeStyles.None, out DateTime day))
            {
                return DailyGameOf(day);
            }
            string[] parts = libraryId.Split('-');
            if (parts.Length == 3 && parts[0] == "hour"
                && DateTime.TryParseExact(parts[1], "yyyyMMddHH", ChallengeCulture, DateTimeStyles.None, out DateTime hour)
                && int.TryParse(parts[2], NumberStyles.Integer, ChallengeCulture, out int type))
            {
                return HourGameOf(hour, type);
            }
            return null;
        }

        static JsonData ChallengeGameJson(ChallengeGame g)
        {
            JsonData info = new JsonData();
            info["libraryId"] = g.LibraryId;
            info["type"] = g.Type;
            info["gameType"] = g.GameType;
            info["level"] = g.Level;
            info["order"] = g.Order.Length > 0 ? g.Start.Hour : g.Start.Day;
            info["sudokuInfo"] = g.Info;
            info["sudokuAnswer"] = g.Answer;
            return info;
        }

        /// <summary>The library's state; a day's challenge or an hourly round that has begun holds
        /// the other players' finishes of data/challenge.json from the start, none stamped later than now.</summary>
        ChallengeState ChallengeStateOf(ChallengeGame g)
        {
            if (challengeStates.TryGetValue(g.LibraryId, out ChallengeState s)) return s;
            s = new ChallengeState();
            challengeStates[g.LibraryId] = s;
            if (g.Start <= DateTime.Now)
            {
                JsonData players = ChallengeData()["players"];
                for (int i = 0; i < players.Count; i++)
                {
                    JsonData p = players[i];
                    int time = (int)p["time"] + (g.Order.Length > 0 ? g.Start.Hour : g.Start.Day);
                    ChallengeLog log = new ChallengeLog
                    {
                        LogId = "ch" + (++nextChallengeLog),
                        UserId = p["userId"].ToString(),
                        Name = p["name"].ToString(),
                        IconPath = p["iconPath"].ToString(),
                        Time = time,
                        ReplayInfo = ChallengeMadeReplay(g, time, i),
                        CreateDate = Math.Min(new DateTimeOffset(g.Start).ToUnixTimeMilliseconds() + time * 1000L, NowMs())
                    };
                    log.ReplayId = "rp-" + log.LogId;
                    s.Opened.Add(log.UserId);
                    s.Logs.Add(log);
                    ChallengeAppraise ap = ChallengeAppraiseOf(s, log.UserId);
                    ap.ViewNum = (int)p["views"];
                    ap.PraiseNum = (int)p["praises"];
                    List<ChallengeDiscuss> comments = new List<ChallengeDiscuss>();
                    JsonData seeded = ChallengeData()["discuss"];
                    for (int k = 0; k < seeded.Count; k++)
                    {
                        if ((int)seeded[k]["time"] <= time * 1000) comments.Add(new ChallengeDiscuss { Time = (int)seeded[k]["time"], Text = seeded[k]["discuss"].ToString() });
                    }
                    discusses[log.ReplayId] = comments;
                }
            }
            return s;
        }

        /// <summary>The move record of a player who fills the empty cells one by one (starting at
        /// the nth empty cell, going round) in the given seconds, in the client's undo-stack form:
        /// "time#where-Num-isError-C0!C1" per step, the latest first, each holding the cell as it
        /// was before the step.</summary>
        static string ChallengeMadeReplay(ChallengeGame g, int seconds, int n)
        {
            List<int> empty = new List<int>();
            for (int i = 0; i < g.Info.Length; i++)
            {
                if (g.Info[i] == '0') empty.Add(i);
            }
            List<string> steps = new List<string>();
            for (int k = 0; k < empty.Count; k++)
            {
                int cell = empty[(k + n * 7) % empty.Count];
                int time = seconds * (k + 1) / empty.Count;
                steps.Add(time + "#" + cell + "-0-0-0!0");
            }
            steps.Reverse();
            return string.Join(",", steps);
        }

        static ChallengeAppraise ChallengeAppraiseOf(ChallengeState s, string tagUserId)
        {
            if (!s.Appraisals.TryGetValue(tagUserId ?? "", out ChallengeAppraise a)) s.Appraisals[tagUserId ?? ""] = a = new ChallengeAppraise();
            return a;
        }

        /// <summary>A library's finishes by submit time (statisticsType 1) or solve time (2).</summary>
        static List<ChallengeLog> ChallengeRanked(ChallengeState s, int statisticsType)
        {
            return statisticsType == 2
                ? s.Logs.OrderBy(l => l.Time).ThenBy(l => l.CreateDate).ToList()
                : s.Logs.OrderBy(l => l.CreateDate).ToList();
        }

        /// <summary>Finishes within the round's hour, by submit time.</summary>
        static List<ChallengeLog> ChallengeInTime(ChallengeGame g, ChallengeState s)
        {
            long end = new DateTimeOffset(g.Start.AddHours(1)).ToUnixTimeMilliseconds();
            return s.Logs.Where(l => l.CreateDate < end).OrderBy(l => l.CreateDate).ToList();
        }

        ChallengeLog ChallengeLogOfReplay(string replayId, out ChallengeState state)
        {
            foreach (ChallengeState s in challengeStates.Values)
            {
                foreach (ChallengeLog l in s.Logs)
                {
                    if (l.ReplayId == replayId || l.LogId == replayId)
                    {
                        state = s;
                        return l;
                    }
                }
            }
            state = null;
            return null;
        }

        static JsonData ChallengeReplayJson(ChallengeGame g, ChallengeLog log)
        {
            JsonData r = new JsonData();
            r["logId"] = log.LogId;
            r["replayId"] = log.ReplayId;
            r["libraryId"] = g.LibraryId;
            r["replayInfo"] = log.ReplayInfo;
            r["time"] = log.Time;
            return r;
        }

        static JsonData ChallengeDiscussJson(ChallengeDiscuss d)
        {
            JsonData j = new JsonData();
            j["time"] = d.Time;
            j["discuss"] = d.Text;
            return j;
        }

        static JsonData ChallengeEmptyObject()
        {
            JsonData o = new JsonData();
            o.SetJsonType(JsonType.Object);
            return o;
        }

        static bool ChallengeFlag(Request req, string key)
        {
            string v = req.Str(key);
            return v.Equals("true", StringComparison.OrdinalIgnoreCase) || v == "1";
        }

        /// <summary>A date the client writes "Y-M-D" (unpadded) or "yyyy-MM-dd".</summary>
        static bool ChallengeDay(string text, out DateTime day)
        {
            return DateTime.TryParseExact(text, new[] { "yyyy-M-d", "yyyy-MM-dd" }, ChallengeCulture, DateTimeStyles.None, out day);
        }

        /// <summary>Records the caller's first finish of a library, counted toward the daily
        /// target (later ones change nothing but the answer); null when the time or the record is
        /// missing.</summary>
        ChallengeLog ChallengeFinish(Account a, ChallengeState s, Request req, int dailyTarget)
        {
            ChallengeLog old = s.Logs.Find(l => l.UserId == a.UserId);
            if (old != null) return old;
            string replay = req.Str("replayInfo");
            if (replay.Length == 0) return null;
            ChallengeLog log = new ChallengeLog
            {
                LogId = "ch" + (++nextChallengeLog),
                UserId = a.UserId,
                Name = a.Name,
                IconPath = a.IconPath,
                Time = Math.Max(1, Int(req, "time", 1)),
                CheckNum = Math.Max(0, Int(req, "checkNum", 0)),
                RemindNum = Math.Max(0, Int(req, "remindNum", 0)),
                ReplayInfo = replay,
                CreateDate = NowMs()
            };
            log.ReplayId = "rp-" + log.LogId;
            s.Opened.Add(a.UserId);
            s.Logs.Add(log);
            AddDailyProgress(a, dailyTarget, 1);
            return log;
        }

        /// <summary>Runs a route on the challenge of the request's libraryId (of that type, 0: of
        /// any) for the logged-in caller; no_game for another.</summary>
        JsonData OnChallenge(Request req, int type, Func<Account, ChallengeGame, ChallengeState, JsonData> handler)
        {
            return ForCaller(req, (a, h) =>
            {
                ChallengeGame g = ChallengeGameById(req.Str("libraryId"));
                if (g == null || (type != 0 && g.Type != type)) return Status("no_game");
                return handler(a, g, ChallengeStateOf(g));
            });
        }

        // ---- the classic routes (Game.cs), for the challenge libraries ----

        /// <summary>{isRandom 0, libraryId} of a challenge → {gameInfo: {libraryId, type, gameType,
        /// level, order, sudokuInfo, sudokuAnswer}}; null for anything else (Game.cs answers).</summary>
        JsonData GetChallengeGame(Request req)
        {
            if (Int(req, "isRandom", 0) != 0) return null;
            ChallengeGame g = ChallengeGameById(req.Str("libraryId"));
            if (g == null) return null;
            return ForCaller(req, (a, h) => Success("gameInfo", ChallengeGameJson(g)));
        }

        /// <summary>{logId} of a challenge finish → {replay: {logId, replayId, libraryId,
        /// replayInfo, time}}; null for another logId (Game.cs answers).</summary>
        JsonData GetChallengeReplayByLogId(Request req)
        {
            ChallengeLog log = ChallengeLogOfReplay(req.Str("logId"), out ChallengeState s);
            if (log == null || log.LogId != req.Str("logId")) return null;
            string libraryId = challengeStates.First(p => p.Value == s).Key;
            ChallengeGame g = ChallengeGameById(libraryId);
            return ForCaller(req, (a, h) => Success("replay", ChallengeReplayJson(g, log)));
        }

        // ---- daily ----

        /// <summary>{date "Y-M-D"} → {gameInfo: {libraryId, type, level, sudokuInfo,
        /// sudokuAnswer}}; no gameInfo for a day without a challenge (before the first, or to come).</summary>
        JsonData GetDailyGame(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                JsonData reply = Status("success");
                if (ChallengeDay(req.Str("date"), out DateTime day))
                {
                    ChallengeGame g = DailyGameOf(day);
                    if (g != null) reply["gameInfo"] = ChallengeGameJson(g);
                }
                return reply;
            });
        }

        /// <summary>{month "Y-M"} → {monthLibrary: [{libraryId, level [, logId] [, userStatus]}]},
        /// one for each day from the 1st that has a challenge: logId is the caller's finish,
        /// userStatus "1" finished, "2" opened.</summary>
        JsonData GetMonthLibrary(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                JsonData list = EmptyList();
                if (DateTime.TryParseExact(req.Str("month"), new[] { "yyyy-M", "yyyy-MM" }, ChallengeCulture, DateTimeStyles.None, out DateTime month))
                {
                    for (DateTime day = month; day.Month == month.Month; day = day.AddDays(1))
                    {
                        ChallengeGame g = DailyGameOf(day);
                        if (g == null) break;
                        JsonData item = new JsonData();
                        item["libraryId"] = g.LibraryId;
                        item["level"] = g.Level;
                        if (challengeStates.TryGetValue(g.LibraryId, out ChallengeState s))
                        {
                            ChallengeLog log = s.Logs.Find(l => l.UserId == a.UserId);
                            if (log != null)
                            {
                                item["logId"] = log.LogId;
                                item["userStatus"] = "1";
                            }
                            else if (s.Opened.Contains(a.UserId))
                            {
                                item["userStatus"] = "2";
                            }
                        }
                        list.Add(item);
                    }
                }
                return Success("monthLibrary", list);
            });
        }

        /// <summary>{libraryId} → {statistics: {openUserNum, finishUserNum [, fastTime (s),
        /// fastestUserId, name]}} of a day's challenge.</summary>
        JsonData GetDailyGameStatistics(Request req)
        {
            return OnChallenge(req, 0, (a, g, s) =>
            {
                JsonData st = new JsonData();
                st["openUserNum"] = s.Opened.Count;
                st["finishUserNum"] = s.Logs.Count;
                ChallengeLog best = ChallengeRanked(s, 2).FirstOrDefault();
                if (best != null)
                {
                    st["fastTime"] = best.Time;
                    st["fastestUserId"] = best.UserId;
                    st["name"] = best.Name;
                }
                return Success("statistics", st);
            });
        }

        /// <summary>{date, status 2} marks the day's challenge opened; {date, status 1, time,
        /// checkNum, remindNum, replayInfo} records its finish (a star of the month, today's
        /// "完成每日挑战" target) → {logId} for a finish.</summary>
        JsonData SaveDailyGameLog(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                if (!ChallengeDay(req.Str("date"), out DateTime day)) return Status("param_error");
                ChallengeGame g = DailyGameOf(day);
                if (g == null) return Status("no_game");
                ChallengeState s = ChallengeStateOf(g);
                if (Int(req, "status", 2) != 1)
                {
                    s.Opened.Add(a.UserId);
                    return Status("success");
                }
                ChallengeLog log = ChallengeFinish(a, s, req, ChallengeRules.DailyTargetDaily);
                if (log == null) return Status("param_error");
                return Success("logId", log.LogId);
            });
        }

        /// <summary>The caller's stars of a month: the days of it whose challenge they finished.</summary>
        int ChallengeStarsOf(Account a, DateTime month)
        {
            int stars = 0;
            foreach (KeyValuePair<string, ChallengeState> p in challengeStates)
            {
                ChallengeGame g = ChallengeGameById(p.Key);
                if (g == null || g.Type != 4 || g.Start.Year != month.Year || g.Start.Month != month.Month) continue;
                if (p.Value.Logs.Exists(l => l.UserId == a.UserId)) stars++;
            }
            return stars;
        }

        Dictionary<int, long> ChallengeRewardsOf(Account a, DateTime month)
        {
            string key = a.UserId + ":" + month.ToString("yyyy-M", ChallengeCulture);
            if (!monthRewards.TryGetValue(key, out Dictionary<int, long> r)) monthRewards[key] = r = new Dictionary<int, long>();
            return r;
        }

        /// <summary>{month "Y-M"} → {number (the caller's stars), award: [{order, rewardNumber,
        /// reward, name [, receiveDate]}]} of the three tiers.</summary>
        JsonData GetMonthAward(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                if (!DateTime.TryParseExact(req.Str("month"), new[] { "yyyy-M", "yyyy-MM" }, ChallengeCulture, DateTimeStyles.None, out DateTime month)) return Status("param_error");
                Dictionary<int, long> received = ChallengeRewardsOf(a, month);
                JsonData tiers = ChallengeData()["daily"]["awards"];
                JsonData list = EmptyList();
                for (int i = 0; i < tiers.Count; i++)
                {
                    JsonData t = new JsonData();
                    int order = (int)tiers[i]["order"];
                    t["order"] = order;
                    t["rewardNumber"] = (int)tiers[i]["rewardNumber"];
                    t["reward"] = (int)tiers[i]["reward"];
                    t["name"] = tiers[i]["name"].ToString();
                    if (received.TryGetValue(order, out long date)) t["receiveDate"] = date;
                    list.Add(t);
                }
                JsonData reply = Success("number", ChallengeStarsOf(a, month));
                reply["award"] = list;
                return reply;
            });
        }

        /// <summary>{month "Y-M" or "yyyy-MM", order 1..3} → the tier's diamonds, once, when the
        /// caller has its stars: not_reach when not, had_receive the second time.</summary>
        JsonData ReceiveMonthReward(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                if (!DateTime.TryParseExact(req.Str("month"), new[] { "yyyy-M", "yyyy-MM" }, ChallengeCulture, DateTimeStyles.None, out DateTime month)) return Status("param_error");
                int order = Int(req, "order", 0);
                JsonData tiers = ChallengeData()["daily"]["awards"];
                JsonData tier = null;
                for (int i = 0; i < tiers.Count; i++)
                {
                    if ((int)tiers[i]["order"] == order) tier = tiers[i];
                }
                if (tier == null) return Status("param_error");
                Dictionary<int, long> received = ChallengeRewardsOf(a, month);
                if (received.ContainsKey(order)) return Status("had_receive");
                if (ChallengeStarsOf(a, month) < (int)tier["rewardNumber"]) return Status("not_reach");
                received[order] = NowMs();
                AddDiamonds(a, (int)tier["reward"]);
                return Success("reward", (int)tier["reward"]);
            });
        }

        // ---- hourly ----

        /// <summary>→ {gameTypeList: [{type, level, name}]}, the categories.</summary>
        JsonData GetChallengeGameTypeList(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                JsonData cats = ChallengeData()["hourly"]["categories"];
                JsonData list = EmptyList();
                for (int i = 0; i < cats.Count; i++)
                {
                    JsonData c = new JsonData();
                    c["type"] = (int)cats[i]["type"];
                    c["level"] = (int)cats[i]["level"];
                    c["name"] = cats[i]["name"].ToString();
                    list.Add(c);
                }
                return Success("gameTypeList", list);
            });
        }

        /// <summary>{date "yyyy-MM-dd", type} → {challenges: [...]}, the category's rounds of the day
        /// that have begun, the latest first: order, gameType, libraryId, openUserNum,
        /// finishUserNum, allTime (s, all finishers), name1..3/date1..3 (the first three within the
        /// hour, ms), and the caller's myCreateDate, myTime, myOrder (rank within the hour).</summary>
        JsonData GetChallengeStatisticsByDate(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                if (!ChallengeDay(req.Str("date"), out DateTime day)) return Status("param_error");
                int type = Int(req, "type", 0);
                if (ChallengeCategory(type) == null) return Status("param_error");
                JsonData list = EmptyList();
                for (int hour = 23; hour >= 0; hour--)
                {
                    ChallengeGame g = HourGameOf(day.AddHours(hour), type);
                    if (g.Start > DateTime.Now) continue;
                    ChallengeState s = ChallengeStateOf(g);
                    JsonData c = new JsonData();
                    c["order"] = g.Order;
                    c["gameType"] = g.GameType;
                    c["libraryId"] = g.LibraryId;
                    c["openUserNum"] = s.Opened.Count;
                    c["finishUserNum"] = s.Logs.Count;
                    c["allTime"] = s.Logs.Sum(l => l.Time);
                    List<ChallengeLog> inTime = ChallengeInTime(g, s);
                    for (int i = 0; i < 3 && i < inTime.Count; i++)
                    {
                        c["name" + (i + 1)] = inTime[i].Name;
                        c["date" + (i + 1)] = inTime[i].CreateDate;
                    }
                    ChallengeLog mine = s.Logs.Find(l => l.UserId == a.UserId);
                    if (mine != null)
                    {
                        c["myCreateDate"] = mine.CreateDate;
                        c["myTime"] = mine.Time;
                        int rank = inTime.IndexOf(mine);
                        if (rank >= 0) c["myOrder"] = rank + 1;
                    }
                    list.Add(c);
                }
                return Success("challenges", list);
            });
        }

        /// <summary>{libraryId, status 2} marks a round opened; {libraryId, status 1, time,
        /// checkNum, remindNum, replayInfo} records its finish → {myTimeOrder (rank by solve
        /// time), endDate (the round's end, ms) [, myFastOrder (rank by submit time, when within
        /// the hour)]}. A finish counts toward today's "参加整点挑战" target.</summary>
        JsonData SaveChallengeGameLog(Request req)
        {
            return OnChallenge(req, 7, (a, g, s) =>
            {
                if (Int(req, "status", 2) != 1)
                {
                    s.Opened.Add(a.UserId);
                    return Status("success");
                }
                ChallengeLog log = ChallengeFinish(a, s, req, ChallengeRules.DailyTargetHourly);
                if (log == null) return Status("param_error");
                JsonData reply = Success("logId", log.LogId);
                reply["myTimeOrder"] = ChallengeRanked(s, 2).IndexOf(log) + 1;
                reply["endDate"] = new DateTimeOffset(g.Start.AddHours(1)).ToUnixTimeMilliseconds();
                int fast = ChallengeInTime(g, s).IndexOf(log);
                if (fast >= 0) reply["myFastOrder"] = fast + 1;
                return reply;
            });
        }

        JsonData ChallengeAppraiseJson(ChallengeState s, string tagUserId, string viewer)
        {
            ChallengeAppraise ap = ChallengeAppraiseOf(s, tagUserId);
            JsonData j = new JsonData();
            j["viewNum"] = ap.ViewNum;
            j["praiseNum"] = ap.PraiseNum;
            j["reportNum"] = ap.ReportNum;
            if (viewer != null && ap.ByViewer.TryGetValue(viewer, out int[] mine))
            {
                JsonData log = new JsonData();
                log["praise"] = mine[0];
                log["report"] = mine[1];
                j["appraiseLog"] = log;
            }
            return j;
        }

        /// <summary>{libraryId, statisticsType 1 submit time | 2 solve time} → {statistics: {order,
        /// userId1..10, name1..10, iconPath1..10, time1..10, date1..10, appraise1..10 (with the
        /// caller's appraiseLog) and the caller's myTime, myCreateDate, myLogId, myOrder,
        /// myAppraise}}.</summary>
        JsonData GetChallengeStatisticsByLibraryId(Request req)
        {
            return OnChallenge(req, 7, (a, g, s) =>
            {
                List<ChallengeLog> ranked = ChallengeRanked(s, Int(req, "statisticsType", 1));
                JsonData st = new JsonData();
                st["order"] = g.Order;
                for (int i = 0; i < 10 && i < ranked.Count; i++)
                {
                    ChallengeLog l = ranked[i];
                    string n = (i + 1).ToString(ChallengeCulture);
                    st["userId" + n] = l.UserId;
                    st["name" + n] = l.Name;
                    if (!string.IsNullOrEmpty(l.IconPath)) st["iconPath" + n] = l.IconPath;
                    st["time" + n] = l.Time;
                    st["date" + n] = l.CreateDate;
                    st["appraise" + n] = ChallengeAppraiseJson(s, l.UserId, a.UserId);
                }
                ChallengeLog mine = s.Logs.Find(l => l.UserId == a.UserId);
                if (mine != null)
                {
                    st["myTime"] = mine.Time;
                    st["myCreateDate"] = mine.CreateDate;
                    st["myLogId"] = mine.LogId;
                    st["myOrder"] = ranked.IndexOf(mine) + 1;
                    st["myAppraise"] = ChallengeAppraiseJson(s, a.UserId, null);
                }
                return Success("statistics", st);
            });
        }

        /// <summary>{libraryId, tagUserId} → that player's game; {libraryId, statisticsType} → the
        /// first of that ranking: {tagUserId, tagName, appraiseLog (the caller's), replay: {logId,
        /// replayId, libraryId, replayInfo, time}}; replay is empty when there is no such game.</summary>
        JsonData GetGameReplayByLibraryId(Request req)
        {
            return OnChallenge(req, 0, (a, g, s) =>
            {
                string tag = req.Str("tagUserId");
                ChallengeLog log = req.Body != null && req.Body.IsObject && req.Body.ContainsKey("tagUserId")
                    ? s.Logs.Find(l => l.UserId == tag)
                    : ChallengeRanked(s, Int(req, "statisticsType", 1)).FirstOrDefault();
                JsonData reply = Status("success");
                if (log == null)
                {
                    reply["replay"] = ChallengeEmptyObject();
                    return reply;
                }
                reply["tagUserId"] = log.UserId;
                reply["tagName"] = log.Name;
                JsonData ap = ChallengeAppraiseJson(s, log.UserId, a.UserId);
                if (ap.ContainsKey("appraiseLog")) reply["appraiseLog"] = ap["appraiseLog"];
                reply["replay"] = ChallengeReplayJson(g, log);
                return reply;
            });
        }

        /// <summary>{libraryId, tagUserId, and view true | praise true/false | report true} → status:
        /// a view is counted, a like set or taken back, a report made once (had_report after).</summary>
        JsonData AddAppraise(Request req)
        {
            return OnChallenge(req, 0, (a, g, s) =>
            {
                string tag = req.Str("tagUserId");
                if (!s.Logs.Exists(l => l.UserId == tag)) return Status("no_log");
                ChallengeAppraise ap = ChallengeAppraiseOf(s, tag);
                if (!ap.ByViewer.TryGetValue(a.UserId, out int[] mine)) ap.ByViewer[a.UserId] = mine = new int[2];
                if (ChallengeFlag(req, "view"))
                {
                    ap.ViewNum++;
                }
                else if (req.Body != null && req.Body.IsObject && req.Body.ContainsKey("praise"))
                {
                    int want = ChallengeFlag(req, "praise") ? 1 : 0;
                    if (want != mine[0]) ap.PraiseNum += want == 1 ? 1 : -1;
                    mine[0] = want;
                }
                else if (ChallengeFlag(req, "report"))
                {
                    if (mine[1] == 1) return Status("had_report");
                    mine[1] = 1;
                    ap.ReportNum++;
                }
                else
                {
                    return Status("param_error");
                }
                return Status("success");
            });
        }

        /// <summary>{logId, replayId, time (ms), discuss} → status: a comment on a replay at that
        /// time; an empty one answers param_error.</summary>
        JsonData SaveGameReplayDiscuss(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                string text = req.Str("discuss").Trim();
                if (text.Length == 0) return Status("param_error");
                ChallengeLog log = ChallengeLogOfReplay(req.Str("replayId"), out ChallengeState s);
                if (log == null) return Status("no_replay");
                if (!discusses.TryGetValue(log.ReplayId, out List<ChallengeDiscuss> list)) discusses[log.ReplayId] = list = new List<ChallengeDiscuss>();
                list.Add(new ChallengeDiscuss { Time = Math.Max(0, Int(req, "time", 0)), Text = text });
                return Status("success");
            });
        }

        /// <summary>{replayId, begin, end (ms)} → {discuss: [{discuss, time (ms)}]}, the comments
        /// from begin to end, by time.</summary>
        JsonData GetGameReplayDiscuss(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                int begin = Int(req, "begin", 0);
                int end = Int(req, "end", int.MaxValue);
                JsonData list = EmptyList();
                if (discusses.TryGetValue(req.Str("replayId"), out List<ChallengeDiscuss> all))
                {
                    foreach (ChallengeDiscuss d in all.Where(x => x.Time >= begin && x.Time <= end).OrderBy(x => x.Time)) list.Add(ChallengeDiscussJson(d));
                }
                return Success("discuss", list);
            });
        }

        // ---- points ----

        /// <summary>The first day of a points period: 9 today, 8 this week (from Monday), 7 this
        /// month.</summary>
        static DateTime ChallengePeriodStart(int type)
        {
            DateTime today = DateTime.Now.Date;
            if (type == 8) return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            if (type == 7) return new DateTime(today.Year, today.Month, 1);
            return today;
        }

        /// <summary>Every player's points of the period: RoundPoints for each round finished within
        /// its hour; the other players of the data finish every round that has begun.</summary>
        Dictionary<string, int> ChallengePoints(int type, out Dictionary<string, string> names)
        {
            names = new Dictionary<string, string>();
            Dictionary<string, int> points = new Dictionary<string, int>();
            DateTime start = ChallengePeriodStart(type);
            DateTime now = DateTime.Now;
            int rounds = (int)((new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0) - start).TotalHours) + 1;
            int categories = ChallengeData()["hourly"]["categories"].Count;
            JsonData players = ChallengeData()["players"];
            for (int i = 0; i < players.Count; i++)
            {
                string id = players[i]["userId"].ToString();
                names[id] = players[i]["name"].ToString();
                points[id] = rounds * categories * ChallengeRules.RoundPoints;
            }
            foreach (KeyValuePair<string, ChallengeState> p in challengeStates)
            {
                ChallengeGame g = ChallengeGameById(p.Key);
                if (g == null || g.Type != 7 || g.Start < start) continue;
                foreach (ChallengeLog l in ChallengeInTime(g, p.Value))
                {
                    if (l.UserId.StartsWith("npc-", StringComparison.Ordinal)) continue;
                    names[l.UserId] = l.Name;
                    points.TryGetValue(l.UserId, out int n);
                    points[l.UserId] = n + ChallengeRules.RoundPoints;
                }
            }
            return points;
        }

        /// <summary>{type 9 today | 8 this week | 7 this month} → {logOrder: [{name, point}] (the
        /// first 100), myLogOrder: {order, point}}.</summary>
        JsonData GetPointsOrder(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                Dictionary<string, int> points = ChallengePoints(Int(req, "type", 9), out Dictionary<string, string> names);
                List<KeyValuePair<string, int>> ranked = points.OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal).ToList();
                JsonData list = EmptyList();
                for (int i = 0; i < ranked.Count && i < 100; i++)
                {
                    JsonData row = new JsonData();
                    row["name"] = names[ranked[i].Key];
                    row["point"] = ranked[i].Value;
                    list.Add(row);
                }
                JsonData reply = Success("logOrder", list);
                int mine = ranked.FindIndex(p => p.Key == a.UserId);
                JsonData me = new JsonData();
                me["order"] = mine >= 0 ? mine + 1 : ranked.Count + 1;
                me["point"] = mine >= 0 ? ranked[mine].Value : 0;
                reply["myLogOrder"] = me;
                return reply;
            });
        }

        /// <summary>→ {allNum (this month's points), day: {order}, week: {order}}.</summary>
        JsonData GetMyPointsOrder(Request req)
        {
            return ForCaller(req, (a, h) =>
            {
                JsonData reply = Status("success");
                Dictionary<string, int> month = ChallengePoints(7, out _);
                month.TryGetValue(a.UserId, out int all);
                reply["allNum"] = all;
                foreach (int type in new[] { 9, 8 })
                {
                    List<string> ranked = ChallengePoints(type, out _).OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key).ToList();
                    JsonData o = new JsonData();
                    int i = ranked.IndexOf(a.UserId);
                    if (i >= 0) o["order"] = i + 1;
                    else o.SetJsonType(JsonType.Object);
                    reply[type == 9 ? "day" : "week"] = o;
                }
                return reply;
            });
        }
    }
}
