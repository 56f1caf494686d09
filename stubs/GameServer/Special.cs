// Stand-in for the game's server: the special variants (特色数独, /app/game/...): each variant's
// card on the special page (getGameTypeUnlockInfo: name, rules, progress, price, unlocked), its
// purchase with diamonds (saveGameTypeUnlock) and the diamond trial of one puzzle of a locked
// variant (trySudokuGame). The variants, their prices and their puzzles come from
// data/special.json; the puzzles join the classic ones (Game.cs), whose level lists, puzzle,
// and game log routes serve every type. Nothing is sold for real money.
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A variant of data/special.json: its server type code, card texts and price.</summary>
        class SpecialType
        {
            public int Type;
            public string Name;
            public string EnName;
            public string Info;
            /// <summary>Diamonds it sells for (unLockWay) and its former price (unLockWayShow).</summary>
            public int Price;
            public int PriceShow;
            /// <summary>Free variants are unlocked for everyone.</summary>
            public bool Free;
        }

        readonly List<SpecialType> specialTypes = new List<SpecialType>();
        /// <summary>Type → how many accounts bought it (the card's "N人已购买").</summary>
        readonly Dictionary<int, int> specialBuyers = new Dictionary<int, int>();

        partial void RegisterSpecialRoutes()
        {
            Route("/app/game/getGameTypeUnlockInfo", GetGameTypeUnlockInfo);
            Route("/app/game/saveGameTypeUnlock", SaveGameTypeUnlock);
            Route("/app/game/trySudokuGame", TrySudokuGame);
            LoadSpecial("special.json");
        }

        /// <summary>Reads a data file of variants (data/special.json, smallboard.json): the
        /// variants, and their puzzles into the puzzle list of Game.cs (same fields as
        /// data/classic.json, type the variant's server code); returns the file.</summary>
        JsonData LoadSpecial(string file)
        {
            JsonData data = Data(file);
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
            AddPuzzles(data["puzzles"]);
            return data;
        }

        SpecialType SpecialTypeOf(string type)
        {
            return specialTypes.Find(t => t.Type.ToString() == type);
        }

        bool IsSpecialUnlocked(Account a, SpecialType t)
        {
            return t.Free || IsGameTypeUnlocked(a, t.Type.ToString());
        }

        /// <summary>{types: "3,6,13"} → {gameType: [{type, name, enName, info, userNumber (its
        /// puzzles the account won), sumNumber (its puzzles), consumptionNum (buyers), unLockWay
        /// (price), unLockWayShow (former price), unLock 1/0}]} in the order asked; a type this
        /// server doesn't know is left out.</summary>
        JsonData GetGameTypeUnlockInfo(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (string code in req.Str("types").Split(','))
                {
                    SpecialType t = SpecialTypeOf(code.Trim());
                    if (t == null) continue;
                    List<ClassicPuzzle> puzzles = Puzzles().FindAll(p => p.Type == t.Type);
                    int won = 0;
                    foreach (ClassicPuzzle p in puzzles) if (FastestLog(a, p.LibraryId) != null) won++;
                    specialBuyers.TryGetValue(t.Type, out int buyers);
                    JsonData item = new JsonData();
                    item["type"] = t.Type;
                    item["name"] = t.Name;
                    item["enName"] = t.EnName;
                    item["info"] = t.Info;
                    item["userNumber"] = won;
                    item["sumNumber"] = puzzles.Count;
                    item["consumptionNum"] = buyers;
                    item["unLockWay"] = t.Price;
                    item["unLockWayShow"] = t.PriceShow;
                    item["unLock"] = IsSpecialUnlocked(a, t) ? 1 : 0;
                    list.Add(item);
                }
                return Success("gameType", list);
            });
        }

        /// <summary>{type} → status: the variant bought for its price in diamonds (success when it
        /// is free or already the account's); withdrawamountmorethanwalletamount when the account
        /// has fewer; param_error for an unknown type.</summary>
        JsonData SaveGameTypeUnlock(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                SpecialType t = SpecialTypeOf(req.Str("type"));
                if (t == null) return Status("param_error");
                if (IsSpecialUnlocked(a, t)) return Status("success");
                if (!AddDiamonds(a, -t.Price)) return Status(StatusNoMoney);
                UnlockGameType(a, t.Type.ToString());
                specialBuyers.TryGetValue(t.Type, out int buyers);
                specialBuyers[t.Type] = buyers + 1;
                return Status("success");
            });
        }

        /// <summary>{libraryId} → status: one game of a variant's puzzle for
        /// HomeRules.PriceTrySudoku diamonds (free when the variant is the account's);
        /// money_error when the account has fewer, no_game for an unknown puzzle.</summary>
        JsonData TrySudokuGame(Request req)
        {
            return ForCaller(req, (a, s) =>
            {
                ClassicPuzzle p = PuzzleById(req.Str("libraryId"));
                if (p == null) return Status("no_game");
                SpecialType t = SpecialTypeOf(p.Type.ToString());
                if (t != null && IsSpecialUnlocked(a, t)) return Status("success");
                return AddDiamonds(a, -HomeRules.PriceTrySudoku) ? Status("success") : Status("money_error");
            });
        }
    }
}
