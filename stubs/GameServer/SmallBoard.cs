// Stand-in for the game's server: the 4×4 and 6×6 variants (四宫, 六宫 and their 对角线, 奇偶,
// 杀手, 数比, 连续), 蓝天数独 (BlueSky, 6×6 and 9×9), 磁力方 (CiLiFang, its two libraries of
// 4×4, 6×6 and 9×9 puzzles) and the silk road contest's seven 9×9 variants (丝路数独). Their
// cards (getGameTypeUnlockInfo, in Special.cs) and puzzles come from data/smallboard.json; the
// puzzles join the puzzle list of Game.cs, whose level lists, puzzle and game log routes serve
// every type: 磁力方 reads its library whole there (getGameInfo: the puzzles with their digits)
// and then asks which of one page's puzzles were played (libraryIds, answered in the order sent).
// The home carousel (Home.cs) lists the silk road contest's banner.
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
            Route("/app/commodity/getCommodity", GetCommodity);
        }

        /// <summary>commodityBannerId of the silk road banner, which Home.cs's carousel lists.</summary>
        public const int SilkRoadBannerId = 20;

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
                return Success("commoditys", list);
            });
        }

        /// <summary>Reads data/smallboard.json: the cards of its types join Special.cs's list, its
        /// puzzles Game.cs's (same fields as data/special.json).</summary>
        void LoadSmallBoard()
        {
            JsonData data = LoadSpecial("smallboard.json");
            smallBoardGoods = new List<JsonData>();
            for (int i = 0; i < data["goods"].Count; i++) smallBoardGoods.Add(data["goods"][i]);
        }
    }
}
