// Stand-in for the game's server: the co-op picture maps (拼图合作, /app/puzzlecooperate/...): the
// maps of data/puzzle.json, kept as the territory war keeps its maps, regions and players (War.cs,
// whose routes these share where the rules are the same). The players complete a map's regions
// together: a challenge costs 1 action point and hands out the region's puzzle, once a region and
// only while nobody completed it; its game's result completes the region for the player. The
// regions completed colour the map's picture (served as /files/<picture>). A map is finished when
// every region is completed (or its end time passed); then each player's guess of what the picture
// shows is checked against its answer: a right guess gets the photo, the others may buy it with
// diamonds. The ranking reward of a finished map is handed out once, as is each region's chest to
// the player who completed it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A picture map: its entry of data/puzzle.json holds its picture, questions and answer.</summary>
        class PuzzleMap : WarMap
        {
            public JsonData Source;
        }

        class PuzzlePlayer : WarPlayer
        {
            /// <summary>The guess (1..4, 0: none); the photo bought.</summary>
            public int Answer;
            public bool Photo;
        }

        List<PuzzleMap> puzzleMaps;
        int puzzlePhysical, puzzleRecover, photoPrice;
        /// <summary>"userId:mapId" → the player on that map.</summary>
        readonly Dictionary<string, PuzzlePlayer> puzzlePlayers = new Dictionary<string, PuzzlePlayer>();

        partial void RegisterPuzzleMapRoutes()
        {
            const string P = "/app/puzzlecooperate/";
            Route(P + "getMapBattleInfoList", req => PuzzleMapList(req, 1, puzzleMaps.Count));
            Route(P + "getMapPhotoList", req => PuzzleMapList(req, Int(req, "page", 1), Int(req, "showCount", 20)));
            Route(P + "getMapBattleInfo", req => OnPuzzleMap(req, (a, m, p) =>
            {
                JsonData reply = MapBattleInfo(req, a, m, p);
                reply["mapUserFinishRate"] = FinishRate(m);
                if (p.Answer != 0 && reply.ContainsKey("userMapInfo")) reply["userMapInfo"]["answer"] = p.Answer;
                return reply;
            }));
            Route(P + "getMapBattleCellInfo", req => OnPuzzleMap(req, (a, m, p) => MapBattleCellInfo(req, a, m, p)));
            Route(P + "challengeMapBattleCell", req => OnPuzzleMap(req, (a, m, p) =>
                m.Cells.Exists(c => c.I == req.Str("cellId") && c.HolderId != null) ? Status("had_occupy") : ChallengeMapBattleCell(req, a, m, p)));
            Route(P + "saveOrUpdateGameLog", req => OnPuzzleCell(req, (a, c, p) => SaveMapBattleGameLog(req, a, c, p)));
            Route(P + "receiveCellReward", req => OnPuzzleCell(req, ReceiveCellReward));
            Route(P + "getUserPhysical", req => OnPuzzleMap(req, (a, m, p) => PhysicalReply(p)));
            Route(P + "recoverUserPhysical", req => OnPuzzleMap(req, (a, m, p) =>
            {
                p.Physical += puzzleRecover;
                return PhysicalReply(p);
            }));
            Route(P + "getMapBattleRewardList", req => OnPuzzleMap(req, MapBattleRewardList));
            Route(P + "getMapBattleRanking", req => OnPuzzleMap(req, MapBattleRanking));
            Route(P + "recieveMapBattleReward", req => OnPuzzleMap(req, RecieveMapBattleReward));
            Route(P + "selectMapBattleAnswer", req => OnPuzzleMap(req, (a, m, p) => SelectMapBattleAnswer(req, m, p)));
            Route(P + "buyMapBattlePhoto", req => OnPuzzleMap(req, BuyMapBattlePhoto));
            LoadPuzzleMaps();
        }

        /// <summary>Reads data/puzzle.json; the maps' times count from now, their pictures are
        /// handed out under /files/.</summary>
        void LoadPuzzleMaps()
        {
            JsonData data = Data("puzzle.json");
            puzzlePhysical = (int)data["physical"];
            puzzleRecover = (int)data["recoverPhysical"];
            photoPrice = (int)data["photoPrice"];
            puzzleMaps = new List<PuzzleMap>();
            long now = NowMs();
            foreach (JsonData m in data["maps"])
            {
                PuzzleMap map = ReadMap(new PuzzleMap { Source = m }, m, now);
                puzzleMaps.Add(map);
                files["/files/" + m["picture"]] = Path.Combine(dataDir, m["picture"].ToString());
            }
        }

        /// <summary>Runs a route on the map of the request's mapId for the logged-in caller.</summary>
        JsonData OnPuzzleMap(Request req, System.Func<Account, PuzzleMap, PuzzlePlayer, JsonData> handler)
        {
            return ForCaller(req, (a, s) =>
            {
                PuzzleMap m = puzzleMaps.Find(x => x.MapId == req.Str("mapId"));
                return m == null ? Status("param_error") : handler(a, m, PuzzlePlayerOf(a, m));
            });
        }

        /// <summary>Runs a route on the region of the request's cellId (unique over the maps).</summary>
        JsonData OnPuzzleCell(Request req, System.Func<Account, WarCell, WarPlayer, JsonData> handler)
        {
            return ForCaller(req, (a, s) =>
            {
                WarCell c = puzzleMaps.SelectMany(m => m.Cells).FirstOrDefault(x => x.I == req.Str("cellId"));
                return c == null ? Status("param_error") : handler(a, c, PuzzlePlayerOf(a, (PuzzleMap)c.Map));
            });
        }

        PuzzlePlayer PuzzlePlayerOf(Account a, PuzzleMap m)
        {
            string key = a.UserId + ":" + m.MapId;
            if (!puzzlePlayers.TryGetValue(key, out PuzzlePlayer p)) puzzlePlayers[key] = p = new PuzzlePlayer { Physical = puzzlePhysical };
            return p;
        }

        /// <summary>The share of the map's cells completed, in percent (rounded down).</summary>
        static int FinishRate(WarMap m)
        {
            int all = m.Cells.Sum(c => c.L.Split(',').Length - 1);
            return m.Cells.Where(c => c.HolderId != null).Sum(c => c.L.Split(',').Length - 1) * 100 / all;
        }

        /// <summary>Whether the map's photo is the player's: bought, or a right guess of a finished map.</summary>
        static bool HasPhoto(PuzzleMap m, PuzzlePlayer p)
        {
            return p.Photo || (IsFinished(m) && p.Answer == (int)m.Source["answer"]);
        }

        /// <summary>{page, showCount} (the map list asks for all) → {mapList: [{mapId, name, row,
        /// col, startTime, endTime, isFinished, puzzleMapUrl and puzzlePhotoUrl (the picture),
        /// question1..4, answer (once the photo is the caller's), userMapInfo {isReceivePhoto}}]},
        /// in the order of the data.</summary>
        JsonData PuzzleMapList(Request req, int page, int count)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (PuzzleMap m in puzzleMaps.Skip((page - 1) * count).Take(count))
                {
                    bool photo = HasPhoto(m, PuzzlePlayerOf(a, m));
                    JsonData item = MapJson(m);
                    item["puzzleMapUrl"] = item["puzzlePhotoUrl"] = "http://" + req.Host + "/files/" + m.Source["picture"];
                    for (int i = 1; i <= 4; i++) item["question" + i] = m.Source["question" + i];
                    if (photo) item["answer"] = m.Source["answer"];
                    item["userMapInfo"] = new JsonData();
                    item["userMapInfo"]["isReceivePhoto"] = photo ? 1 : 0;
                    list.Add(item);
                }
                return Success("mapList", list);
            });
        }

        /// <summary>{mapId, answer (1..4), isAd} → status: the caller's guess, while the map runs:
        /// the first one free (isAd 0) while at most 20% of the map is completed, any after an ad
        /// (isAd 1) while at most 50%; rate_error otherwise, map_finished when the map is not running.</summary>
        JsonData SelectMapBattleAnswer(Request req, PuzzleMap m, PuzzlePlayer p)
        {
            int answer = Int(req, "answer", 0);
            if (answer < 1 || answer > 4) return Status("param_error");
            if (NowMs() < m.Start || IsFinished(m)) return Status("map_finished");
            int rate = FinishRate(m);
            if (req.Str("isAd") == "1" ? rate > 50 : rate > 20 || p.Answer != 0) return Status("rate_error");
            p.Answer = answer;
            return Status("success");
        }

        /// <summary>{mapId} → {answer}: the photo of a finished map, for photoPrice diamonds (nothing
        /// when it is the caller's already); no_finish while the map runs,
        /// withdrawamountmorethanwalletamount when the account has fewer diamonds.</summary>
        JsonData BuyMapBattlePhoto(Account a, PuzzleMap m, PuzzlePlayer p)
        {
            if (!IsFinished(m)) return Status("no_finish");
            if (!HasPhoto(m, p) && !AddDiamonds(a, -photoPrice)) return Status(StatusNoMoney);
            p.Photo = true;
            return Success("answer", m.Source["answer"]);
        }
    }
}
