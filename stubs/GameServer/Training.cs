// Stand-in for the game's server: the training camp (/app/plan/..., its plans from
// data/training.json, each account's plan, days done, star coins and stake kept here) and the
// statistics of the tool games (saveOrUpdateGameStatistics; getGameStatisticsByTypeLevel without a
// level lists every level of the type, as the Schulte grid's level list reads it). Star coins are
// earned by playing and spent in the star store (data/training.json's planShops: coupons of
// data/share_coupons.json for the card pack, each with its price and purchase limit); nothing here
// is sold for real money.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The pig cards' workbook ("7_1"): the server type its puzzles have in the puzzle
        /// list; the little cards are type 7.</summary>
        public const int PigExercisesType = 71;

        partial void RegisterTrainingRoutes()
        {
            LoadTrainingPuzzles();
            Route("/app/plan/getPlan", GetPlan);
            Route("/app/plan/getPlanDoing", GetPlanDoing);
            Route("/app/plan/getPlanFinsh", GetPlanFinish);
            Route("/app/plan/updatePlanUser", UpdatePlanUser);
            Route("/app/plan/stopPlanUser", StopPlanUser);
            Route("/app/plan/getPlanTaskInfoUser", GetPlanTaskInfoUser);
            Route("/app/plan/savePlanTaskInfoUser", SavePlanTaskInfoUser);
            Route("/app/plan/getPlanBalance", GetPlanBalance);
            Route("/app/plan/getPlanInvest", GetPlanInvest);
            Route("/app/plan/savePlanInvest", SavePlanInvest);
            Route("/app/plan/receivePlanInvest", ReceivePlanInvest);
            Route("/app/plan/getPlanShop", GetPlanShop);
            Route("/app/plan/buyPlanShop", BuyPlanShop);
            Route("/app/game/saveOrUpdateGameStatistics", SaveGameStatistics);
        }

        /// <summary>Reads data/training.json's puzzles into the puzzle list of Game.cs: the pig
        /// cards (types 7 and PigExercisesType) and the training plans' puzzles (type 0, served by
        /// their id).</summary>
        void LoadTrainingPuzzles()
        {
            JsonData data = Data("training.json");
            AddPuzzles(data["pigPuzzles"]);
            AddPuzzles(data["trainingPuzzles"]);
        }

        /// <summary>{type, level, time (s)} → status: a won game of a tool (the Schulte grid is
        /// type 28) joins the statistics of its type and level.</summary>
        JsonData SaveGameStatistics(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int type = Int(req, "type", 0);
                int level = Int(req, "level", 0);
                int time = Int(req, "time", -1);
                if (type <= 0 || level <= 0 || time < 0) return Status("param_error");
                AddGameStatistics(a, type, level, time, 0, 0);
                return Status("success");
            });
        }

        /// <summary>{type} (no level: Home.cs's getGameStatisticsByTypeLevel comes here) →
        /// {statistics:[{type, level, finishNum, fastestTime, allTime}]}: every level of the type
        /// that was won, by level.</summary>
        JsonData TypeStatistics(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                int type = Int(req, "type", 1);
                JsonData list = EmptyList();
                foreach (KeyValuePair<string, GameStatistics> e in s.Statistics.OrderBy(e => int.Parse(e.Key.Split(':')[1], CultureInfo.InvariantCulture)))
                {
                    string[] key = e.Key.Split(':');
                    if (key[0] != type.ToString(CultureInfo.InvariantCulture) || e.Value.FinishNum == 0) continue;
                    JsonData st = new JsonData();
                    st["type"] = type;
                    st["level"] = int.Parse(key[1], CultureInfo.InvariantCulture);
                    st["finishNum"] = e.Value.FinishNum;
                    st["fastestTime"] = e.Value.FastestTime;
                    st["allTime"] = e.Value.AllTime;
                    list.Add(st);
                }
                return Success("statistics", list);
            });
        }

        // ---- the training camp ----

        /// <summary>A plan of data/training.json: its days (tasks), one a day.</summary>
        class TrainingPlan
        {
            public int PlanId, Info;
            public string Name;
            public readonly List<TrainingTask> Tasks = new List<TrainingTask>();
        }

        /// <summary>A day of a plan: a game task (its puzzles, each with the times for three and
        /// two stars) or a course task (a section's lesson and exercises); Value is the star coins
        /// it is worth.</summary>
        class TrainingTask
        {
            public string PlanTaskId, Info, Type, CourseSectionId, PlanTaskInfoId, CouponName;
            public int Value;
            public JsonData Puzzles;
        }

        /// <summary>One account's training: the plan in progress, when a plan may start, each
        /// plan's days (unlock time, stars won per puzzle, done), the star coins and the stake.</summary>
        class TrainingState
        {
            public int Doing;
            public long StartDate;
            public readonly Dictionary<int, PlanProgress> Plans = new Dictionary<int, PlanProgress>();
            public int Balance;
            /// <summary>Star coins staked (0: none) and paid back on a later day, and its day.</summary>
            public int Invested, InvestReturn;
            public string InvestDay = "";
            /// <summary>planShopId → goods of the star store bought.</summary>
            public readonly Dictionary<string, int> Bought = new Dictionary<string, int>();
        }

        class PlanProgress
        {
            /// <summary>planTaskId → when the day opened (ms).</summary>
            public readonly Dictionary<string, long> Opened = new Dictionary<string, long>();
            /// <summary>planTaskInfoId → stars won (best).</summary>
            public readonly Dictionary<string, int> Stars = new Dictionary<string, int>();
            /// <summary>planTaskId → when the day was done (ms).</summary>
            public readonly Dictionary<string, long> Done = new Dictionary<string, long>();
        }

        List<TrainingPlan> trainingPlans;
        int investValue, investReturn;
        JsonData planShops;
        readonly Dictionary<string, TrainingState> trainingStates = new Dictionary<string, TrainingState>();

        List<TrainingPlan> Plans()
        {
            if (trainingPlans != null) return trainingPlans;
            JsonData data = Data("training.json");
            investValue = (int)data["planRules"]["investValue"];
            investReturn = (int)data["planRules"]["investReturn"];
            planShops = data["planShops"];
            trainingPlans = new List<TrainingPlan>();
            JsonData plans = data["plans"];
            for (int i = 0; i < plans.Count; i++)
            {
                JsonData p = plans[i];
                TrainingPlan plan = new TrainingPlan { PlanId = (int)p["planId"], Name = p["name"].ToString(), Info = (int)p["info"] };
                for (int j = 0; j < p["tasks"].Count; j++)
                {
                    JsonData t = p["tasks"][j];
                    plan.Tasks.Add(new TrainingTask
                    {
                        PlanTaskId = t["planTaskId"].ToString(),
                        Info = t["info"].ToString(),
                        Type = t["type"].ToString(),
                        Value = (int)t["value"],
                        Puzzles = t.ContainsKey("puzzles") ? t["puzzles"] : null,
                        CourseSectionId = t.ContainsKey("courseSectionId") ? t["courseSectionId"].ToString() : null,
                        PlanTaskInfoId = t.ContainsKey("planTaskInfoId") ? t["planTaskInfoId"].ToString() : null,
                        CouponName = t.ContainsKey("couponName") ? t["couponName"].ToString() : null
                    });
                }
                trainingPlans.Add(plan);
            }
            return trainingPlans;
        }

        /// <summary>The server's clock (ms), as the debug clock (setSystemDate, Mine.cs) sets it.</summary>
        long PlanNowMs() { return NowMs() + clockOffsetMs; }

        static DateTime LocalDay(long ms) { return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.Date; }

        static long DayStartMs(DateTime day) { return new DateTimeOffset(day).ToUnixTimeMilliseconds(); }

        JsonData ForTraining(Request req, Func<Account, TrainingState, JsonData> handler)
        {
            return ForCaller(req, (a, home) =>
            {
                if (!trainingStates.TryGetValue(a.UserId, out TrainingState t)) trainingStates[a.UserId] = t = new TrainingState();
                Plans();
                OpenDueDays(t);
                return handler(a, t);
            });
        }

        PlanProgress ProgressOf(TrainingState t, int planId)
        {
            if (!t.Plans.TryGetValue(planId, out PlanProgress p)) t.Plans[planId] = p = new PlanProgress();
            return p;
        }

        /// <summary>The plan in progress opens its next day once the day before is done and a new
        /// day (of the server's clock) has begun.</summary>
        void OpenDueDays(TrainingState t)
        {
            TrainingPlan plan = Plans().FirstOrDefault(x => x.PlanId == t.Doing);
            if (plan == null) return;
            PlanProgress p = ProgressOf(t, plan.PlanId);
            long now = PlanNowMs();
            for (int i = 0; i < plan.Tasks.Count; i++)
            {
                string id = plan.Tasks[i].PlanTaskId;
                if (p.Opened.ContainsKey(id)) continue;
                if (i == 0) { p.Opened[id] = now; continue; }
                string before = plan.Tasks[i - 1].PlanTaskId;
                if (p.Done.TryGetValue(before, out long done) && LocalDay(now) > LocalDay(done)) p.Opened[id] = DayStartMs(LocalDay(now));
                return;
            }
        }

        int StarsOf(PlanProgress p, TrainingTask task)
        {
            if (task.Puzzles == null) return p.Stars.TryGetValue(task.PlanTaskInfoId, out int v) ? v : 0;
            int sum = 0;
            for (int i = 0; i < task.Puzzles.Count; i++)
                if (p.Stars.TryGetValue(task.Puzzles[i]["planTaskInfoId"].ToString(), out int s)) sum += s;
            return sum;
        }

        /// <summary>The days of a plan for the account: {planTaskId, info, type, value, getValue,
        /// createDate (open days), finish (done days), couponRewardType, couponName}.</summary>
        JsonData TasksJson(TrainingState t, TrainingPlan plan)
        {
            PlanProgress p = ProgressOf(t, plan.PlanId);
            JsonData list = EmptyList();
            foreach (TrainingTask task in plan.Tasks)
            {
                JsonData item = new JsonData();
                item["planTaskId"] = task.PlanTaskId;
                item["info"] = task.Info;
                item["type"] = task.Type;
                item["value"] = task.Value;
                item["getValue"] = StarsOf(p, task);
                if (p.Opened.TryGetValue(task.PlanTaskId, out long opened)) item["createDate"] = opened;
                if (p.Done.ContainsKey(task.PlanTaskId)) item["finish"] = 1;
                if (task.CouponName != null)
                {
                    item["couponRewardType"] = "coupon";
                    item["couponName"] = task.CouponName;
                }
                list.Add(item);
            }
            return list;
        }

        JsonData PlanDoingJson(TrainingState t, TrainingPlan plan)
        {
            JsonData reply = Success("canDo", t.Doing == plan.PlanId && t.StartDate <= PlanNowMs() ? "1" : "0");
            reply["tasks"] = TasksJson(t, plan);
            JsonData doing = new JsonData();
            doing["planId"] = plan.PlanId;
            doing["number"] = ProgressOf(t, plan.PlanId).Done.Count;
            doing["day"] = plan.Tasks.Count;
            reply["planDoing"] = doing;
            return reply;
        }

        /// <summary>→ {plans:[{planId, name, day, info, number (days done, once started)}],
        /// planDoing:{planId (the plan in progress), startDate (ms: before it no plan opens)}}.</summary>
        JsonData GetPlan(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                JsonData list = EmptyList();
                foreach (TrainingPlan plan in Plans())
                {
                    JsonData item = new JsonData();
                    item["planId"] = plan.PlanId;
                    item["name"] = plan.Name;
                    item["day"] = plan.Tasks.Count;
                    item["info"] = plan.Info;
                    if (t.Plans.ContainsKey(plan.PlanId)) item["number"] = t.Plans[plan.PlanId].Done.Count;
                    list.Add(item);
                }
                JsonData reply = Success("plans", list);
                JsonData doing = new JsonData();
                doing["planId"] = t.Doing > 0 ? t.Doing.ToString(CultureInfo.InvariantCulture) : "";
                doing["startDate"] = t.StartDate > 0 ? t.StartDate : PlanNowMs();
                reply["planDoing"] = doing;
                return reply;
            });
        }

        /// <summary>→ the plan in progress: {canDo "1"/"0", tasks, planDoing:{planId, number,
        /// day}}; canDo "0" with no tasks while none is.</summary>
        JsonData GetPlanDoing(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                TrainingPlan plan = Plans().FirstOrDefault(x => x.PlanId == t.Doing);
                if (plan != null) return PlanDoingJson(t, plan);
                JsonData reply = Success("canDo", "0");
                reply["tasks"] = EmptyList();
                return reply;
            });
        }

        /// <summary>{planId} → a finished plan's days, as getPlanDoing gives them.</summary>
        JsonData GetPlanFinish(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                TrainingPlan plan = Plans().FirstOrDefault(x => x.PlanId.ToString(CultureInfo.InvariantCulture) == req.Str("planId"));
                if (plan == null) return Status("param_error");
                return PlanDoingJson(t, plan);
            });
        }

        /// <summary>{planId} → status: the plan becomes the one in progress (its first day opens;
        /// a plan already begun goes on where it was); time_error before startDate.</summary>
        JsonData UpdatePlanUser(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                TrainingPlan plan = Plans().FirstOrDefault(x => x.PlanId.ToString(CultureInfo.InvariantCulture) == req.Str("planId"));
                if (plan == null) return Status("param_error");
                if (t.StartDate > PlanNowMs()) return Status("time_error");
                t.Doing = plan.PlanId;
                ProgressOf(t, plan.PlanId);
                OpenDueDays(t);
                return Status("success");
            });
        }

        /// <summary>→ status: the plan in progress is given up, its progress lost; the next plan
        /// may start on the next day.</summary>
        JsonData StopPlanUser(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                if (t.Doing == 0) return Status("param_error");
                t.Plans.Remove(t.Doing);
                t.Doing = 0;
                t.StartDate = DayStartMs(LocalDay(PlanNowMs()).AddDays(1));
                return Status("success");
            });
        }

        TrainingTask FindTask(string planTaskId, out TrainingPlan plan)
        {
            foreach (TrainingPlan p in Plans())
                foreach (TrainingTask task in p.Tasks)
                    if (task.PlanTaskId == planTaskId) { plan = p; return task; }
            plan = null;
            return null;
        }

        /// <summary>{planTaskId} → {planTaskInfos:[{planTaskInfoId, type "game", libraryId, time1,
        /// time2 (s: two and three stars), value (stars won)?}] or [{planTaskInfoId, type "course",
        /// courseSectionId, value}]}; nounlock for a day not yet open.</summary>
        JsonData GetPlanTaskInfoUser(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                TrainingTask task = FindTask(req.Str("planTaskId"), out TrainingPlan plan);
                if (task == null) return Status("param_error");
                PlanProgress p = ProgressOf(t, plan.PlanId);
                if (!p.Opened.ContainsKey(task.PlanTaskId)) return Status(StatusLocked);
                JsonData list = EmptyList();
                if (task.Puzzles == null)
                {
                    JsonData item = new JsonData();
                    item["planTaskInfoId"] = task.PlanTaskInfoId;
                    item["type"] = "course";
                    item["courseSectionId"] = task.CourseSectionId;
                    item["value"] = task.Value;
                    list.Add(item);
                }
                else
                {
                    for (int i = 0; i < task.Puzzles.Count; i++)
                    {
                        JsonData q = task.Puzzles[i];
                        JsonData item = new JsonData();
                        item["planTaskInfoId"] = q["planTaskInfoId"].ToString();
                        item["type"] = "game";
                        item["libraryId"] = q["libraryId"].ToString();
                        item["time1"] = (int)q["time1"];
                        item["time2"] = (int)q["time2"];
                        if (p.Stars.TryGetValue(q["planTaskInfoId"].ToString(), out int won)) item["value"] = won;
                        list.Add(item);
                    }
                }
                return Success("planTaskInfos", list);
            });
        }

        /// <summary>{planTaskInfoId, value (stars: 1..3 for a puzzle, the day's worth for a course
        /// task)} → {getValue}: a puzzle keeps its best stars and each new star is a star coin; the
        /// day is done once all its puzzles (or its course) are, and then the plan counts it.</summary>
        JsonData SavePlanTaskInfoUser(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                string infoId = req.Str("planTaskInfoId");
                TrainingPlan plan = null;
                TrainingTask task = null;
                int most = 0;
                foreach (TrainingPlan pl in Plans())
                    foreach (TrainingTask tk in pl.Tasks)
                    {
                        if (tk.PlanTaskInfoId == infoId) { plan = pl; task = tk; most = tk.Value; }
                        if (tk.Puzzles != null)
                            for (int i = 0; i < tk.Puzzles.Count; i++)
                                if (tk.Puzzles[i]["planTaskInfoId"].ToString() == infoId) { plan = pl; task = tk; most = 3; }
                    }
                if (task == null) return Status("param_error");
                PlanProgress p = ProgressOf(t, plan.PlanId);
                if (!p.Opened.ContainsKey(task.PlanTaskId)) return Status(StatusLocked);
                int value = Math.Max(0, Math.Min(most, Int(req, "value", 0)));
                p.Stars.TryGetValue(infoId, out int before);
                if (value > before)
                {
                    p.Stars[infoId] = value;
                    t.Balance += value - before;
                }
                bool done = task.Puzzles == null ? p.Stars.ContainsKey(infoId)
                    : Enumerable.Range(0, task.Puzzles.Count).All(i => p.Stars.ContainsKey(task.Puzzles[i]["planTaskInfoId"].ToString()));
                if (done && !p.Done.ContainsKey(task.PlanTaskId)) p.Done[task.PlanTaskId] = PlanNowMs();
                return Success("getValue", StarsOf(p, task));
            });
        }

        JsonData BalanceJson(TrainingState t)
        {
            JsonData b = new JsonData();
            b["lastValue"] = t.Balance;
            return b;
        }

        /// <summary>→ {balance:{lastValue}}: the star coins.</summary>
        JsonData GetPlanBalance(Request req)
        {
            return ForTraining(req, (a, t) => Success("balance", BalanceJson(t)));
        }

        /// <summary>→ {balanceInvest:{value, addValue}} while a stake is out, else {lastValue,
        /// investValue, addValue}: the stake offered and what it pays back on a later day.</summary>
        JsonData GetPlanInvest(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                JsonData reply = Status("success");
                if (t.Invested > 0)
                {
                    JsonData inv = new JsonData();
                    inv["value"] = t.Invested;
                    inv["addValue"] = t.InvestReturn;
                    reply["balanceInvest"] = inv;
                    return reply;
                }
                reply["lastValue"] = t.Balance;
                reply["investValue"] = investValue;
                reply["addValue"] = investReturn;
                return reply;
            });
        }

        /// <summary>→ status: the stake (investValue star coins) is taken; amount_error when the
        /// account holds fewer, or a stake is already out.</summary>
        JsonData SavePlanInvest(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                if (t.Invested > 0 || t.Balance < investValue) return Status("amount_error");
                t.Balance -= investValue;
                t.Invested = investValue;
                t.InvestReturn = investReturn;
                t.InvestDay = LocalDay(PlanNowMs()).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                return Status("success");
            });
        }

        /// <summary>→ {addValue?, balance:{lastValue}}: a stake made on an earlier day pays back
        /// its return (addValue), once.</summary>
        JsonData ReceivePlanInvest(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                JsonData reply = Status("success");
                string today = LocalDay(PlanNowMs()).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (t.Invested > 0 && string.CompareOrdinal(t.InvestDay, today) < 0)
                {
                    t.Balance += t.InvestReturn;
                    reply["addValue"] = t.InvestReturn;
                    t.Invested = 0;
                    t.InvestReturn = 0;
                }
                reply["balance"] = BalanceJson(t);
                return reply;
            });
        }

        // ---- the star store ----

        /// <summary>→ {planShops:[{planShopId, name, couponId, unLockWay (price in star coins),
        /// unLockWayShow (the price before the discount), time (purchase limit, 0: none), buyTime
        /// (bought), recommend}]}.</summary>
        JsonData GetPlanShop(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                JsonData list = EmptyList();
                for (int i = 0; i < planShops.Count; i++)
                {
                    JsonData item = JsonMapper.ToObject(planShops[i].ToJson());
                    t.Bought.TryGetValue(item["planShopId"].ToString(), out int bought);
                    item["buyTime"] = bought;
                    list.Add(item);
                }
                return Success("planShops", list);
            });
        }

        /// <summary>{planShopId} → status: the good bought for its star coins, its coupon put into
        /// the card pack; withdrawamountmorethanwalletamount when the account holds fewer star coins,
        /// limit_error once it was bought as often as its limit allows, param_error for an unknown
        /// good.</summary>
        JsonData BuyPlanShop(Request req)
        {
            return ForTraining(req, (a, t) =>
            {
                JsonData good = null;
                for (int i = 0; i < planShops.Count; i++)
                    if (planShops[i]["planShopId"].ToString() == req.Str("planShopId")) good = planShops[i];
                if (good == null) return Status("param_error");
                string id = good["planShopId"].ToString();
                t.Bought.TryGetValue(id, out int bought);
                if ((int)good["time"] > 0 && bought >= (int)good["time"]) return Status("limit_error");
                if (t.Balance < (int)good["unLockWay"]) return Status(StatusNoMoney);
                t.Balance -= (int)good["unLockWay"];
                t.Bought[id] = bought + 1;
                AddCardCoupon(a, (int)good["couponId"]);
                return Status("success");
            });
        }
    }
}
