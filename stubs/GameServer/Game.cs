// Stand-in for the game's server: the classic sudoku (/app/game/...): the level lists and the
// random puzzles of data/classic.json, a puzzle, the game logs of won games with their first-win
// rewards, and what a game in play spends: hints (/app/user/useRemind), checked mistakes
// (/app/user/useCheck) and the daily tools (/app/daily/getToolsDaily, setToolsDaily: the free
// auto-notes uses, "cd", and replay views, "vr"). Diamonds are the account's (Home.cs); nothing is
// sold for real money.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The classic game's numbers: free tools a day and their price, the win rewards.</summary>
        public static class GameRules
        {
            /// <summary>Free auto-notes ("cd") a day, and the diamonds for one more.</summary>
            public const int FreeOneKeyPerDay = 2;
            public const int PriceOneKey = 10;
            /// <summary>Free replay views ("vr") a day; they are not sold.</summary>
            public const int FreeReplayViewsPerDay = 3;
            /// <summary>Diamonds for the first win of a level puzzle.</summary>
            public const int LevelFirstWinReward = 5;
            /// <summary>Diamonds for a won random puzzle, for the first wins of a day.</summary>
            public const int RandomWinReward = 3;
            public const int RandomRewardsPerDay = 5;
        }

        /// <summary>A puzzle of data/classic.json: type 2 a level list's, 1 a random one, 0 served
        /// by its id only.</summary>
        class ClassicPuzzle
        {
            public string LibraryId;
            public int Type;
            public int Level;
            public string Info;
            public string Answer;
        }

        /// <summary>A won game; its logId is the one the statistics' game log (Home.cs AddGameLog)
        /// gives it.</summary>
        class ClassicLog
        {
            public string LogId;
            public string UserId;
            public ClassicPuzzle Puzzle;
            public int Time;
            public int CheckNum;
            public int RemindNum;
            public string ReplayInfo;
            public long CreateDate;
            /// <summary>Diamonds the win gave; a random win's may be doubled once by a rewarded ad.</summary>
            public int Receive;
            public bool Doubled;
        }

        /// <summary>One account's classic-game state.</summary>
        class GameState
        {
            /// <summary>The day (yyyy-MM-dd) the daily counts are for.</summary>
            public string Day = "";
            public int OneKeyUsed;
            public int ReplayViewsUsed;
            public int RandomRewards;
            public int RemindUsed;
            public int CheckUsed;
            /// <summary>Level → how many random puzzles of it were handed out.</summary>
            public readonly Dictionary<int, int> RandomServed = new Dictionary<int, int>();
        }

        List<ClassicPuzzle> classicPuzzles;
        readonly List<ClassicLog> gameLogs = new List<ClassicLog>();
        readonly Dictionary<string, GameState> gameStates = new Dictionary<string, GameState>();

        partial void RegisterGameRoutes()
        {
            Route("/app/game/getLevelLibrary", GetLevelLibrary);
            Route("/app/game/getSudokuLibraryUserInfo", GetSudokuLibraryUserInfo);
            Route("/app/game/getGame", GetGame);
            Route("/app/game/saveOrUpdateGameLog", SaveGameLog);
            Route("/app/game/getGameLogByLibraryIdFastest", GetGameLogFastest);
            Route("/app/game/getGameReplayByLogId", GetGameReplayByLogId);
            Route("/app/game/receiveAdmobRewardGame", ReceiveAdmobRewardGame);
            Route("/app/game/shieldBannerAds", ShieldBannerAds);
            Route("/app/user/useRemind", UseRemind);
            Route("/app/user/useCheck", UseCheck);
            Route("/app/daily/getToolsDaily", GetToolsDaily);
            Route("/app/daily/setToolsDaily", SetToolsDaily);
        }

        // ---- for tests ----

        /// <summary>The won games, oldest first: {logId, userId, libraryId, time, checkNum,
        /// remindNum, createDate, replayInfo}.</summary>
        public List<JsonData> GameLogs()
        {
            lock (gate)
            {
                List<JsonData> list = new List<JsonData>();
                foreach (ClassicLog log in gameLogs)
                {
                    JsonData j = LogJson(log, true);
                    j["userId"] = log.UserId;
                    list.Add(j);
                }
                return list;
            }
        }

        // ---- state ----

        List<ClassicPuzzle> Puzzles()
        {
            if (classicPuzzles != null) return classicPuzzles;
            classicPuzzles = new List<ClassicPuzzle>();
            AddPuzzles(Data("classic.json")["puzzles"]);
            return classicPuzzles;
        }

        /// <summary>Adds a data file's puzzles ({libraryId, type, level, sudokuInfo, sudokuAnswer})
        /// to the puzzle list.</summary>
        void AddPuzzles(JsonData list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                JsonData p = list[i];
                Puzzles().Add(new ClassicPuzzle
                {
                    LibraryId = p["libraryId"].ToString(),
                    Type = (int)p["type"],
                    Level = (int)p["level"],
                    Info = p["sudokuInfo"].ToString(),
                    Answer = p["sudokuAnswer"].ToString()
                });
            }
        }

        /// <summary>The puzzles of a type and level, in list order.</summary>
        List<ClassicPuzzle> PuzzlesOf(int type, int level)
        {
            return Puzzles().FindAll(p => p.Type == type && p.Level == level);
        }

        ClassicPuzzle PuzzleById(string libraryId)
        {
            return Puzzles().Find(p => p.LibraryId == libraryId);
        }

        /// <summary>The account's state; its daily counts start afresh on a new day.</summary>
        GameState GameStateOf(Account a)
        {
            if (!gameStates.TryGetValue(a.UserId, out GameState s)) gameStates[a.UserId] = s = new GameState();
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (s.Day != today)
            {
                s.Day = today;
                s.OneKeyUsed = 0;
                s.ReplayViewsUsed = 0;
                s.RandomRewards = 0;
            }
            return s;
        }

        /// <summary>Runs a route for the logged-in caller; no (or an expired) token answers tokenexpire.</summary>
        JsonData ForPlayer(Request req, Func<Account, GameState, JsonData> handler)
        {
            Account a = Caller(req);
            if (a == null) return Status("tokenexpire");
            return handler(a, GameStateOf(a));
        }

        /// <summary>The account's fastest won game of the puzzle, or null.</summary>
        ClassicLog FastestLog(Account a, string libraryId)
        {
            ClassicLog best = null;
            foreach (ClassicLog log in gameLogs)
            {
                if (log.UserId != a.UserId || log.Puzzle.LibraryId != libraryId) continue;
                if (best == null || log.Time < best.Time) best = log;
            }
            return best;
        }

        static JsonData GameInfo(ClassicPuzzle p)
        {
            JsonData info = new JsonData();
            info["libraryId"] = p.LibraryId;
            info["type"] = p.Type;
            info["level"] = p.Level;
            info["sudokuInfo"] = p.Info;
            info["sudokuAnswer"] = p.Answer;
            return Success("gameInfo", info);
        }

        static JsonData LogJson(ClassicLog log, bool withReplay)
        {
            JsonData j = new JsonData();
            j["logId"] = log.LogId;
            j["libraryId"] = log.Puzzle.LibraryId;
            j["time"] = log.Time;
            j["checkNum"] = log.CheckNum;
            j["remindNum"] = log.RemindNum;
            j["createDate"] = log.CreateDate;
            if (withReplay) j["replayInfo"] = log.ReplayInfo;
            return j;
        }

        // ---- puzzles ----

        /// <summary>{type: 2} → {levelLibrary: [{level, num, myNum}]} for levels 1..6: the
        /// puzzles of the level's list and how many of them the account has won.</summary>
        JsonData GetLevelLibrary(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                int type = Int(req, "type", 2);
                JsonData list = EmptyList();
                for (int level = 1; level <= 6; level++)
                {
                    List<ClassicPuzzle> puzzles = PuzzlesOf(type, level);
                    int mine = 0;
                    foreach (ClassicPuzzle p in puzzles) if (FastestLog(a, p.LibraryId) != null) mine++;
                    JsonData item = new JsonData();
                    item["level"] = level;
                    item["num"] = puzzles.Count;
                    item["myNum"] = mine;
                    list.Add(item);
                }
                return Success("levelLibrary", list);
            });
        }

        /// <summary>{type, level, checkRemark} → {suoukuLibrary: [{libraryId, level, order
        /// [, logId]}]}: the level's list in order, logId (the fastest win's) on the ones the
        /// account has won. With getGameInfo 1 (磁力方, SmallBoard.cs) each has its sudokuInfo and
        /// sudokuAnswer too, and libraryIds "id,id" names the puzzles listed, in the order named
        /// (an unknown id left out). The type "7_1" (火星猪练习册) is served as PigExercisesType.</summary>
        JsonData GetSudokuLibraryUserInfo(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                bool games = req.Str("getGameInfo") == "1";
                int type = req.Str("type") == "7_1" ? PigExercisesType : Int(req, "type", 2);
                List<ClassicPuzzle> level = PuzzlesOf(type, Int(req, "level", 1));
                List<ClassicPuzzle> puzzles = level;
                if (games && req.Str("libraryIds") != "")
                    puzzles = req.Str("libraryIds").Split(',').Select(id => PuzzleById(id.Trim())).Where(p => p != null).ToList();
                JsonData list = EmptyList();
                foreach (ClassicPuzzle p in puzzles)
                {
                    JsonData item = new JsonData();
                    item["libraryId"] = p.LibraryId;
                    item["level"] = p.Level;
                    item["order"] = level.IndexOf(p) + 1;
                    if (games)
                    {
                        item["sudokuInfo"] = p.Info;
                        item["sudokuAnswer"] = p.Answer;
                    }
                    ClassicLog log = FastestLog(a, p.LibraryId);
                    if (log != null) item["logId"] = log.LogId;
                    list.Add(item);
                }
                return Success("suoukuLibrary", list);
            });
        }

        /// <summary>{isRandom 1, type, level} → {gameInfo: {libraryId, type, level, sudokuInfo,
        /// sudokuAnswer}}, the level's random puzzles in turn; {isRandom 0, libraryId [, isNext 1]}
        /// → that puzzle, or the one after it in its list (no_next after the last). An unknown
        /// puzzle answers no_game. A challenge's puzzle is Challenge.cs's.</summary>
        JsonData GetGame(Request req)
        {
            return GetChallengeGame(req) ?? ForPlayer(req, (a, s) =>
            {
                if (Int(req, "isRandom", 0) == 1)
                {
                    int level = Int(req, "level", 1);
                    List<ClassicPuzzle> pool = PuzzlesOf(Int(req, "type", 1), level);
                    if (pool.Count == 0) return Status("no_game");
                    s.RandomServed.TryGetValue(level, out int served);
                    s.RandomServed[level] = served + 1;
                    return GameInfo(pool[served % pool.Count]);
                }
                ClassicPuzzle p = PuzzleById(req.Str("libraryId"));
                if (p == null) return Status("no_game");
                if (Int(req, "isNext", 0) == 1)
                {
                    List<ClassicPuzzle> list = PuzzlesOf(p.Type, p.Level);
                    int next = list.IndexOf(p) + 1;
                    if (next >= list.Count) return Status("no_next");
                    p = list[next];
                }
                return GameInfo(p);
            });
        }

        // ---- game logs ----

        /// <summary>A won game {libraryId, time (s), checkNum, remindNum, replayInfo} → {logId
        /// [, receive]}: the log is kept, the win counted in the statistics and game logs of the
        /// puzzle's type and level (Home.cs) and in today's "完成经典数独" target. The first win of a level puzzle gives
        /// LevelFirstWinReward diamonds, a random win RandomWinReward while today's count lasts.</summary>
        JsonData SaveGameLog(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                ClassicPuzzle p = PuzzleById(req.Str("libraryId"));
                if (p == null) return Status("no_game");
                int time = Math.Max(1, Int(req, "time", 1));
                bool firstWin = FastestLog(a, p.LibraryId) == null;
                ClassicLog log = new ClassicLog
                {
                    LogId = AddGameLog(a, p.Type, p.Level, p.LibraryId, time),
                    UserId = a.UserId,
                    Puzzle = p,
                    Time = time,
                    CheckNum = Math.Max(0, Int(req, "checkNum", 0)),
                    RemindNum = Math.Max(0, Int(req, "remindNum", 0)),
                    ReplayInfo = req.Str("replayInfo"),
                    CreateDate = DateTimeOffset.Now.ToUnixTimeMilliseconds()
                };
                if (p.Type == 2 && firstWin) log.Receive = GameRules.LevelFirstWinReward;
                if (p.Type == 1 && s.RandomRewards < GameRules.RandomRewardsPerDay)
                {
                    s.RandomRewards++;
                    log.Receive = GameRules.RandomWinReward;
                }
                gameLogs.Add(log);
                if (log.Receive > 0) AddDiamonds(a, log.Receive);
                if (p.Type != 0) AddGameStatistics(a, p.Type, p.Level, time, log.CheckNum, log.RemindNum);
                AddDailyProgress(a, 3, 1);
                JsonData reply = Success("logId", log.LogId);
                if (log.Receive > 0) reply["receive"] = log.Receive;
                return reply;
            });
        }

        /// <summary>{libraryId} → {log: {logId, libraryId, time, checkNum, remindNum,
        /// createDate}}, the account's fastest win of the puzzle; no log when it has none.</summary>
        JsonData GetGameLogFastest(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                JsonData reply = Status("success");
                ClassicLog log = FastestLog(a, req.Str("libraryId"));
                if (log != null) reply["log"] = LogJson(log, false);
                return reply;
            });
        }

        /// <summary>{logId} → {replay: {logId, libraryId, replayInfo, time}} of one of the
        /// account's own games; no_log for another's or an unknown one. A challenge finish's is
        /// Challenge.cs's.</summary>
        JsonData GetGameReplayByLogId(Request req)
        {
            return GetChallengeReplayByLogId(req) ?? ForPlayer(req, (a, s) =>
            {
                ClassicLog log = gameLogs.Find(l => l.LogId == req.Str("logId") && l.UserId == a.UserId);
                if (log == null) return Status("no_log");
                return Success("replay", LogJson(log, true));
            });
        }

        /// <summary>{libraryId, receive} after a rewarded ad on a random win's results → the
        /// win's reward once more (the reward the server gave, whatever receive says), once per
        /// win; had_receive when the latest win of the puzzle gave nothing or was doubled.</summary>
        JsonData ReceiveAdmobRewardGame(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                ClassicLog log = gameLogs.FindLast(l => l.UserId == a.UserId && l.Puzzle.LibraryId == req.Str("libraryId"));
                if (log == null || log.Puzzle.Type != 1 || log.Receive <= 0 || log.Doubled) return Status("had_receive");
                log.Doubled = true;
                AddDiamonds(a, log.Receive);
                return Success("receive", log.Receive);
            });
        }

        /// <summary>A banner-free period bought → status; HomeRules.PriceShieldBannerAd diamonds,
        /// money_error when the account has fewer.</summary>
        JsonData ShieldBannerAds(Request req)
        {
            return ForPlayer(req, (a, s) =>
                AddDiamonds(a, -HomeRules.PriceShieldBannerAd) ? Status("success") : Status("money_error"));
        }

        // ---- what a game in play uses ----

        /// <summary>{isFree 1} a hint of the game's free ones, {isFree 0} a bought one
        /// (HomeRules.PriceRemind diamonds; money_error when too few) → status. Counts toward
        /// today's "使用提示" target.</summary>
        JsonData UseRemind(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                if (Int(req, "isFree", 1) == 0 && !AddDiamonds(a, -HomeRules.PriceRemind)) return Status("money_error");
                s.RemindUsed++;
                AddDailyProgress(a, 5, 1);
                return Status("success");
            });
        }

        /// <summary>A mistake the game's check caught → status.</summary>
        JsonData UseCheck(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                s.CheckUsed++;
                return Status("success");
            });
        }

        /// <summary>{type: "cd" auto-notes | "vr" replay views} → {type, lastNum free uses left
        /// today, value diamonds for one more (0: not sold)}; param_error for another type.</summary>
        JsonData GetToolsDaily(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                string type = req.Str("type");
                if (type != "cd" && type != "vr") return Status("param_error");
                JsonData reply = Success("type", type);
                reply["lastNum"] = type == "cd" ? GameRules.FreeOneKeyPerDay - s.OneKeyUsed : GameRules.FreeReplayViewsPerDay - s.ReplayViewsUsed;
                reply["value"] = type == "cd" ? GameRules.PriceOneKey : 0;
                return reply;
            });
        }

        /// <summary>{type, isFree 1} uses one of today's free ones (no_num when none is left);
        /// {type "cd", isFree 0} buys one for PriceOneKey diamonds (money_error when too few) →
        /// {type, lastNum}.</summary>
        JsonData SetToolsDaily(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                string type = req.Str("type");
                if (type != "cd" && type != "vr") return Status("param_error");
                if (Int(req, "isFree", 1) == 1)
                {
                    if (type == "cd")
                    {
                        if (s.OneKeyUsed >= GameRules.FreeOneKeyPerDay) return Status("no_num");
                        s.OneKeyUsed++;
                    }
                    else
                    {
                        if (s.ReplayViewsUsed >= GameRules.FreeReplayViewsPerDay) return Status("no_num");
                        s.ReplayViewsUsed++;
                    }
                }
                else if (type != "cd" || !AddDiamonds(a, -GameRules.PriceOneKey))
                {
                    return Status(type != "cd" ? "param_error" : "money_error");
                }
                JsonData reply = Success("type", type);
                reply["lastNum"] = type == "cd" ? GameRules.FreeOneKeyPerDay - s.OneKeyUsed : GameRules.FreeReplayViewsPerDay - s.ReplayViewsUsed;
                return reply;
            });
        }
    }
}
