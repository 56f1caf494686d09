// Stand-in for the game's server: the territory war (领地争夺战, /app/mapbattle/...): the maps of
// data/war.json with their regions ("cells"), who holds each, and each player's action points on a
// map. A challenge costs the points the client says (type 0, 1, 2: 1, 2, 3 points) and hands out
// the region's puzzle; the game's result takes the region when the region is free or the time is
// faster than its holder's. A map is finished when every region is held or its end time passed;
// its ranking reward is handed out once, as is each region's chest to the player holding it.
// Also /app/login/getCurrentTimestamp, the server's time the map screens count with.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        class WarMap
        {
            public string MapId, Name;
            public int Row, Col;
            public long Start, End;
            public JsonData Rewards;
            public readonly List<WarCell> Cells = new List<WarCell>();
        }

        class WarCell
        {
            public WarMap Map;
            public string I, L, LibraryId;
            public int GameType, DropType, DropValue;
            /// <summary>The holder (null: free), its name and icon and the time it won in (s).</summary>
            public string HolderId, HolderName, HolderIcon = "";
            public int HolderTime;
        }

        /// <summary>One player on one map.</summary>
        class WarPlayer
        {
            public int Physical;
            /// <summary>Regions challenged (one challenge each), those whose game is still open,
            /// those whose chest was taken; the map reward taken.</summary>
            public readonly HashSet<string> Fought = new HashSet<string>();
            public readonly HashSet<string> Open = new HashSet<string>();
            public readonly HashSet<string> Chests = new HashSet<string>();
            public bool Rewarded;
        }

        List<WarMap> warMaps;
        int warPhysical, warRecover;
        /// <summary>"userId:mapId" → the player on that map.</summary>
        readonly Dictionary<string, WarPlayer> warPlayers = new Dictionary<string, WarPlayer>();

        partial void RegisterMapBattleRoutes()
        {
            Route("/app/login/getCurrentTimestamp", req => Success("currentTimestamp", NowMs()));
            Route("/app/mapbattle/getMapBattleInfoList", GetMapBattleInfoList);
            Route("/app/mapbattle/getMapBattleInfo", req => OnMap(req, (a, m, p) => MapBattleInfo(req, a, m, p)));
            Route("/app/mapbattle/getMapBattleCellInfo", req => OnMap(req, (a, m, p) => MapBattleCellInfo(req, a, m, p)));
            Route("/app/mapbattle/challengeMapBattleCell", req => OnMap(req, (a, m, p) => ChallengeMapBattleCell(req, a, m, p)));
            Route("/app/mapbattle/saveOrUpdateGameLog", req => OnCell(req, (a, c, p) => SaveMapBattleGameLog(req, a, c, p)));
            Route("/app/mapbattle/receiveCellReward", req => OnCell(req, ReceiveCellReward));
            Route("/app/mapbattle/getUserPhysical", req => OnMap(req, (a, m, p) => PhysicalReply(p)));
            Route("/app/mapbattle/recoverUserPhysical", req => OnMap(req, (a, m, p) =>
            {
                p.Physical += warRecover;
                return PhysicalReply(p);
            }));
            Route("/app/mapbattle/getMapBattleRewardList", req => OnMap(req, MapBattleRewardList));
            Route("/app/mapbattle/getMapBattleRanking", req => OnMap(req, MapBattleRanking));
            Route("/app/mapbattle/recieveMapBattleReward", req => OnMap(req, RecieveMapBattleReward));
            LoadWar();
        }

        /// <summary>Reads data/war.json; the maps' times count from now.</summary>
        void LoadWar()
        {
            JsonData data = Data("war.json");
            warPhysical = (int)data["physical"];
            warRecover = (int)data["recoverPhysical"];
            warMaps = new List<WarMap>();
            long now = NowMs();
            foreach (JsonData m in data["maps"]) warMaps.Add(ReadMap(new WarMap(), m, now));
        }

        /// <summary>A map of the data with its regions, its times counted from now.</summary>
        static T ReadMap<T>(T map, JsonData m, long now) where T : WarMap
        {
            map.MapId = m["mapId"].ToString();
            map.Name = m["name"].ToString();
            map.Row = (int)m["row"];
            map.Col = (int)m["col"];
            map.Start = now + (int)m["startDays"] * 86400000L;
            map.End = now + (int)m["endDays"] * 86400000L;
            map.Rewards = m["rewardList"];
            foreach (JsonData c in m["cells"])
            {
                WarCell cell = new WarCell
                {
                    Map = map,
                    I = c["i"].ToString(),
                    L = c["l"].ToString(),
                    LibraryId = c["libraryId"].ToString(),
                    GameType = (int)c["gameType"],
                    DropType = (int)c["dropType"],
                    DropValue = (int)c["dropValue"]
                };
                if (c.ContainsKey("holder"))
                {
                    cell.HolderId = c["holder"]["userId"].ToString();
                    cell.HolderName = c["holder"]["name"].ToString();
                    cell.HolderTime = (int)c["holder"]["time"];
                }
                map.Cells.Add(cell);
            }
            return map;
        }

        WarPlayer WarPlayerOf(Account a, WarMap m)
        {
            string key = a.UserId + ":" + m.MapId;
            if (!warPlayers.TryGetValue(key, out WarPlayer p)) warPlayers[key] = p = new WarPlayer { Physical = warPhysical };
            return p;
        }

        static bool IsFinished(WarMap m)
        {
            return NowMs() > m.End || m.Cells.All(c => c.HolderId != null);
        }

        /// <summary>Runs a route on the map of the request's mapId for the logged-in caller.</summary>
        JsonData OnMap(Request req, Func<Account, WarMap, WarPlayer, JsonData> handler)
        {
            return ForCaller(req, (a, s) =>
            {
                WarMap m = warMaps.Find(x => x.MapId == req.Str("mapId"));
                return m == null ? Status("param_error") : handler(a, m, WarPlayerOf(a, m));
            });
        }

        /// <summary>Runs a route on the region of the request's cellId (unique over the maps).</summary>
        JsonData OnCell(Request req, Func<Account, WarCell, WarPlayer, JsonData> handler)
        {
            return ForCaller(req, (a, s) =>
            {
                WarCell c = warMaps.SelectMany(m => m.Cells).FirstOrDefault(x => x.I == req.Str("cellId"));
                return c == null ? Status("param_error") : handler(a, c, WarPlayerOf(a, c.Map));
            });
        }

        static JsonData PhysicalReply(WarPlayer p)
        {
            return Success("physical", p.Physical);
        }

        /// <summary>The map's players holding regions: (userId, name, icon, regions held), most first.</summary>
        static List<(string UserId, string Name, string Icon, int Cells)> Ranking(WarMap m)
        {
            return m.Cells.Where(c => c.HolderId != null).GroupBy(c => c.HolderId)
                .Select(g => (g.Key, g.First().HolderName, g.First().HolderIcon, g.Count()))
                .OrderByDescending(r => r.Item4).ToList();
        }

        static JsonData CellIds(IEnumerable<WarCell> cells)
        {
            JsonData list = EmptyList();
            foreach (WarCell c in cells)
            {
                JsonData item = new JsonData();
                item["i"] = c.I;
                list.Add(item);
            }
            return list;
        }

        /// <summary>A map as the map lists give it: {mapId, name, row, col, startTime, endTime,
        /// isFinished}.</summary>
        static JsonData MapJson(WarMap m)
        {
            JsonData item = new JsonData();
            item["mapId"] = m.MapId;
            item["name"] = m.Name;
            item["row"] = m.Row;
            item["col"] = m.Col;
            item["startTime"] = m.Start;
            item["endTime"] = m.End;
            item["isFinished"] = IsFinished(m) ? 1 : 0;
            return item;
        }

        /// <summary>{status:1, isNewMap:1} → {mapList: [{mapId, name, row, col, startTime, endTime,
        /// isFinished}]}, in the order of the data.</summary>
        JsonData GetMapBattleInfoList(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (WarMap m in warMaps) list.Add(MapJson(m));
                return Success("mapList", list);
            });
        }

        /// <summary>{mapId, hasMapInfo, hasCellInfo, hasUserCellInfo, hasUserMapInfo,
        /// hasUserVisitCellInfo, hasFirstUserId} → the parts asked: mapInfo {name, startTime,
        /// endTime, isFinished}, mapCellList [{i, l, d (has a chest), u (held)}], userMapCellList
        /// (the caller's regions), userMapInfo {physical, cellNum, isGetReward}, userVisitCellList
        /// (regions the caller challenged), firstUserId and firstUserCellList (the leader's).</summary>
        JsonData MapBattleInfo(Request req, Account a, WarMap m, WarPlayer p)
        {
            JsonData reply = Status("success");
            List<WarCell> mine = m.Cells.FindAll(c => c.HolderId == a.UserId);
            if (req.Str("hasMapInfo") == "1")
            {
                JsonData info = new JsonData();
                info["name"] = m.Name;
                info["startTime"] = m.Start;
                info["endTime"] = m.End;
                info["isFinished"] = IsFinished(m) ? 1 : 0;
                reply["mapInfo"] = info;
            }
            if (req.Str("hasCellInfo") == "1")
            {
                JsonData list = EmptyList();
                foreach (WarCell c in m.Cells)
                {
                    JsonData item = new JsonData();
                    item["i"] = c.I;
                    item["l"] = c.L;
                    item["d"] = c.DropType != 0 ? 1 : 0;
                    item["u"] = c.HolderId != null ? 1 : 0;
                    list.Add(item);
                }
                reply["mapCellList"] = list;
            }
            if (req.Str("hasUserCellInfo") == "1") reply["userMapCellList"] = CellIds(mine);
            if (req.Str("hasUserMapInfo") == "1")
            {
                JsonData user = new JsonData();
                user["physical"] = p.Physical;
                user["cellNum"] = mine.Count;
                user["isGetReward"] = p.Rewarded ? 1 : 0;
                reply["userMapInfo"] = user;
            }
            if (req.Str("hasUserVisitCellInfo") == "1") reply["userVisitCellList"] = CellIds(m.Cells.Where(c => p.Fought.Contains(c.I)));
            if (req.Str("hasFirstUserId") == "1")
            {
                var ranking = Ranking(m);
                if (ranking.Count > 0) reply["firstUserId"] = ranking[0].UserId;
                reply["firstUserCellList"] = CellIds(m.Cells.Where(c => ranking.Count > 0 && c.HolderId == ranking[0].UserId));
            }
            return reply;
        }

        /// <summary>{mapId, cellId} → cellInfo {cellId, gameType, name and userId of its holder},
        /// isFinished (the caller holds it, or the map is finished), isGetReward (its chest taken
        /// by the caller), isFighted (challenged by the caller, not held), afterRate (the share of
        /// the other ranked players the caller would pass with one more region).</summary>
        JsonData MapBattleCellInfo(Request req, Account a, WarMap m, WarPlayer p)
        {
            WarCell c = m.Cells.Find(x => x.I == req.Str("cellId"));
            if (c == null) return Status("param_error");
            JsonData info = new JsonData();
            info["cellId"] = c.I;
            info["gameType"] = c.GameType;
            if (c.HolderId != null)
            {
                info["name"] = c.HolderName;
                info["userId"] = c.HolderId;
            }
            JsonData reply = Success("cellInfo", info);
            bool held = c.HolderId == a.UserId;
            reply["isFinished"] = held || IsFinished(m) ? 1 : 0;
            reply["isGetReward"] = p.Chests.Contains(c.I) ? 1 : 0;
            reply["isFighted"] = !held && p.Fought.Contains(c.I) ? 1 : 0;
            var others = Ranking(m).FindAll(r => r.UserId != a.UserId);
            int cells = m.Cells.Count(x => x.HolderId == a.UserId) + 1;
            reply["afterRate"] = others.Count == 0 ? 1.0 : (double)others.Count(r => r.Cells < cells) / others.Count;
            return reply;
        }

        /// <summary>{mapId, cellId, type 0|1|2} → gameInfo {gameType, libraryId, sudokuInfo,
        /// sudokuAnswer, level}: the region's puzzle for type + 1 action points, once a region;
        /// physical_not_enough when the caller has fewer, map_finished when the map is not running,
        /// had_occupy for the caller's own region, had_fight for one challenged before.</summary>
        JsonData ChallengeMapBattleCell(Request req, Account a, WarMap m, WarPlayer p)
        {
            WarCell c = m.Cells.Find(x => x.I == req.Str("cellId"));
            int cost = Int(req, "type", -1) + 1;
            ClassicPuzzle puzzle = c == null ? null : PuzzleById(c.LibraryId);
            if (puzzle == null || cost < 1 || cost > 3) return Status("param_error");
            if (NowMs() < m.Start || IsFinished(m)) return Status("map_finished");
            if (c.HolderId == a.UserId) return Status("had_occupy");
            if (p.Fought.Contains(c.I)) return Status("had_fight");
            if (p.Physical < cost) return Status("physical_not_enough");
            p.Physical -= cost;
            p.Fought.Add(c.I);
            p.Open.Add(c.I);
            JsonData game = new JsonData();
            game["gameType"] = c.GameType;
            game["libraryId"] = puzzle.LibraryId;
            game["sudokuInfo"] = puzzle.Info;
            game["sudokuAnswer"] = puzzle.Answer;
            game["level"] = puzzle.Level;
            return Success("gameInfo", game);
        }

        /// <summary>{cellId, time (s), replayInfo} → cellInfo {dropType (the chest, when the
        /// caller now holds the region), and the holder it had: userId, name, iconPath,
        /// winnerTime}: a free region, or a time faster than its holder's, takes it. The game of a
        /// challenge counts once (no_challenge otherwise), not after the map finished.</summary>
        JsonData SaveMapBattleGameLog(Request req, Account a, WarCell c, WarPlayer p)
        {
            if (!p.Open.Remove(c.I)) return Status("no_challenge");
            if (NowMs() > c.Map.End) return Status("map_finished");
            int time = Int(req, "time", 0);
            JsonData info = new JsonData();
            if (c.HolderId != null)
            {
                info["userId"] = c.HolderId;
                info["name"] = c.HolderName;
                info["iconPath"] = c.HolderIcon;
                info["winnerTime"] = c.HolderTime;
            }
            if (c.HolderId == null || time < c.HolderTime)
            {
                c.HolderId = a.UserId;
                c.HolderName = a.Name;
                c.HolderIcon = a.IconPath;
                c.HolderTime = time;
            }
            info["dropType"] = c.HolderId == a.UserId ? c.DropType : 0;
            return Success("cellInfo", info);
        }

        /// <summary>{cellId} → {dropType, dropValue}: the chest of a region the caller holds, once
        /// (diamonds, or action points on its map); no_occupy, no_reward (no chest), had_receive.</summary>
        JsonData ReceiveCellReward(Account a, WarCell c, WarPlayer p)
        {
            if (c.HolderId != a.UserId) return Status("no_occupy");
            if (c.DropType == 0) return Status("no_reward");
            if (!p.Chests.Add(c.I)) return Status("had_receive");
            if (c.DropType == 1) AddDiamonds(a, c.DropValue);
            if (c.DropType == 2) p.Physical += c.DropValue;
            JsonData reply = Success("dropType", c.DropType);
            reply["dropValue"] = c.DropValue;
            return reply;
        }

        /// <summary>{mapId} → {rewardList: [{rankTxt, desc}]}: the map's ranking rewards.</summary>
        static JsonData MapBattleRewardList(Account a, WarMap m, WarPlayer p)
        {
            JsonData list = EmptyList();
            foreach (JsonData r in m.Rewards)
            {
                JsonData item = new JsonData();
                item["rankTxt"] = r["rankTxt"];
                item["desc"] = r["desc"];
                list.Add(item);
            }
            return Success("rewardList", list);
        }

        /// <summary>{mapId} → {userInfo {userId}, userList [{userId, name, iconPath, cellNum}]}:
        /// the players holding regions, most first.</summary>
        JsonData MapBattleRanking(Account a, WarMap m, WarPlayer p)
        {
            JsonData list = EmptyList();
            foreach (var r in Ranking(m))
            {
                JsonData item = new JsonData();
                item["userId"] = r.UserId;
                item["name"] = r.Name;
                item["iconPath"] = r.Icon;
                item["cellNum"] = r.Cells;
                list.Add(item);
            }
            JsonData reply = Success("userInfo", new JsonData());
            reply["userInfo"]["userId"] = a.UserId;
            reply["userList"] = list;
            return reply;
        }

        /// <summary>{mapId} → {diamonds}: the reward of the caller's place in the finished map's
        /// ranking, once; no_finish while it runs, no_reward without a place, had_receive.</summary>
        JsonData RecieveMapBattleReward(Account a, WarMap m, WarPlayer p)
        {
            if (!IsFinished(m)) return Status("no_finish");
            if (p.Rewarded) return Status("had_receive");
            int place = Ranking(m).FindIndex(r => r.UserId == a.UserId) + 1;
            JsonData tier = null;
            foreach (JsonData r in m.Rewards)
            {
                if (tier == null && place > 0 && place <= (int)r["to"]) tier = r;
            }
            if (tier == null) return Status("no_reward");
            p.Rewarded = true;
            AddDiamonds(a, (int)tier["diamonds"]);
            return Success("diamonds", tier["diamonds"]);
        }
    }
}
