// Stand-in for the game's server: the 4×4 and 6×6 variants (四宫, 六宫 and their 对角线, 奇偶,
// 杀手, 数比, 连续), 蓝天数独 (BlueSky, 6×6 and 9×9), 磁力方 (CiLiFang, its two libraries of
// 4×4, 6×6 and 9×9 puzzles) and the silk road contest's seven 9×9 variants (丝路数独). Their
// cards (getGameTypeUnlockInfo, in Special.cs) and puzzles come from data/smallboard.json; the
// puzzles join the puzzle list of Game.cs, whose level lists, puzzle and game log routes serve
// every type. 磁力方 reads its library whole (getGameInfo: the puzzles with their digits) and
// then asks which of one page's puzzles were played (libraryIds, answered in the order sent).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>磁力方's goods (data/smallboard.json "goods").</summary>
        List<JsonData> smallBoardGoods;

        partial void RegisterSmallBoardRoutes()
        {
            LoadSmallBoard();
            // Special.cs and Game.cs are registered before: this wraps the level list route.
            if (routes.TryGetValue("/app/game/getSudokuLibraryUserInfo", out System.Func<Request, JsonData> levelList))
            {
                Route("/app/game/getSudokuLibraryUserInfo", req => req.Str("getGameInfo") == "1" ? LibraryWithGames(req) : levelList(req));
            }
            // 首页轮播: the silk road contest's banner joins the home list; its bugPath is the
            // contest page the game recognises (it opens SilkRoadPanel, the page is never loaded).
            if (routes.TryGetValue("/app/commodity/getCommodityBanner", out System.Func<Request, JsonData> banners))
            {
                Route("/app/commodity/getCommodityBanner", req => WithSilkRoadBanner(req, banners(req)));
            }
            Route("/app/commodity/getCommodity", GetCommodity);
        }

        /// <summary>commodityBannerId of the silk road banner.</summary>
        public const int SilkRoadBannerId = 20;

        /// <summary>The home carousel's list with the silk road banner added.</summary>
        JsonData WithSilkRoadBanner(Request req, JsonData reply)
        {
            if (req.Str("type") != "home" || !reply.ContainsKey("commodityBanners")) return reply;
            JsonData banner = new JsonData();
            banner["commodityBannerId"] = SilkRoadBannerId;
            banner["name"] = "丝路数独大赛";
            banner["path"] = BaseUrl + "/banner/silkroad.png";
            banner["bugPath"] = "http://www.roadcup.example/";
            banner["actionType"] = "url";
            reply["commodityBanners"].Add(banner);
            return reply;
        }

        /// <summary>{type "clf" [, showType "recommend" | "isNew"]} → {commoditys: [{path, bugPath,
        /// money, bugNum, title, info}]}: 磁力方's goods of data/smallboard.json, those marked with
        /// the showType asked, else all. Their pictures are the stand-in's own addresses.</summary>
        JsonData GetCommodity(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (JsonData g in smallBoardGoods)
                {
                    if (req.Str("type") != "clf") break;
                    string show = req.Str("showType");
                    if (show != "" && !(g.ContainsKey(show) && (bool)g[show])) continue;
                    JsonData item = new JsonData();
                    item["path"] = BaseUrl + "/goods/" + g["picture"];
                    item["bugPath"] = g["bugPath"];
                    item["money"] = g["money"];
                    item["bugNum"] = g["bugNum"];
                    item["title"] = g["title"];
                    item["info"] = g["info"];
                    list.Add(item);
                }
                JsonData reply = Status("success");
                reply["commoditys"] = list;
                return reply;
            });
        }

        /// <summary>Reads data/smallboard.json: the cards of its types join Special.cs's list, its
        /// puzzles Game.cs's (same fields as data/special.json).</summary>
        void LoadSmallBoard()
        {
            JsonData data = Data("smallboard.json");
            smallBoardGoods = new List<JsonData>();
            for (int i = 0; i < data["goods"].Count; i++) smallBoardGoods.Add(data["goods"][i]);
            if (specialTypes == null) specialTypes = new List<SpecialType>();
            JsonData types = data["types"];
            for (int i = 0; i < types.Count; i++)
            {
                JsonData t = types[i];
                specialTypes.Add(new SpecialType
                {
                    Type = (int)t["type"],
                    Name = t["name"].ToString(),
                    EnName = t["enName"].ToString(),
                    Info = t["info"].ToString(),
                    Price = (int)t["unLockWay"],
                    PriceShow = (int)t["unLockWayShow"],
                    Free = (bool)t["free"]
                });
            }
            JsonData puzzles = data["puzzles"];
            for (int i = 0; i < puzzles.Count; i++)
            {
                JsonData p = puzzles[i];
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

        /// <summary>{type, level, getGameInfo 1 [, libraryIds "id,id"]} → {suoukuLibrary:
        /// [{libraryId, level, order, sudokuInfo, sudokuAnswer [, logId]}]}: the level's list, or
        /// the puzzles named in the order named (an unknown id left out); logId on the ones the
        /// account has won.</summary>
        JsonData LibraryWithGames(Request req)
        {
            return ForPlayer(req, (a, s) =>
            {
                List<ClassicPuzzle> level = PuzzlesOf(IntOf(req, "type", 2), IntOf(req, "level", 1));
                List<ClassicPuzzle> puzzles = level;
                if (req.Str("libraryIds") != "")
                {
                    puzzles = new List<ClassicPuzzle>();
                    foreach (string id in req.Str("libraryIds").Split(','))
                    {
                        ClassicPuzzle p = PuzzleById(id.Trim());
                        if (p != null) puzzles.Add(p);
                    }
                }
                JsonData list = NewList();
                foreach (ClassicPuzzle p in puzzles)
                {
                    JsonData item = new JsonData();
                    item["libraryId"] = p.LibraryId;
                    item["level"] = p.Level;
                    item["order"] = level.IndexOf(p) + 1;
                    item["sudokuInfo"] = p.Info;
                    item["sudokuAnswer"] = p.Answer;
                    ClassicLog log = FastestLog(a, p.LibraryId);
                    if (log != null) item["logId"] = log.LogId;
                    list.Add(item);
                }
                JsonData reply = Status("success");
                reply["suoukuLibrary"] = list;
                return reply;
            });
        }
    }
}
