using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The co-op picture map (拼图, Puzzle_Panel) and its photo book, each job from the player's
    /// start on the server stand-in's data/puzzle.json: 春日花园 (3×2 cells: region 301 on the left
    /// column with a 10-diamond chest, 302 on the right, 303 in the bottom middle completed by
    /// 拼图达人; the picture 春日樱花) and 夏夜星空, finished (流星雨). A tap on the map is at the
    /// screen position of a cell: the camera centres the map, one cell is 64 pixels.
    /// </summary>
    public class PuzzleTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Map = "Normal/Puzzle_Panel(Clone)/";
        const string Touch = Map + "War_Map_Touch ";
        const string Info = Map + "BG2/kuang/";
        const string Answers = Map + "Guess/Guess_1/Guess_1_1/Guess_1_1_";
        const string Board = "Normal/FourPanel(Clone)/";
        const string Results = "Normal/PuzzleGameResults_Panel(Clone)/";
        const string List = "Normal/WarList_Panel(Clone)/";
        const string Ranking = List + "Ranking/AllView/Viewport/Content/Content_2/JiFenLine(Clone)";
        const string Photos = "Normal/Book_Panel(Clone)/VerticalScroll_Grid/Viewport/Content/BookButton(Clone)";
        const string Tip = "Error_Tips/Text Text ";
        const string Rows = "Normal/WarMapList_Panel(Clone)/Ranking/AllView/Viewport/Content/Content_2/WarMapButton(Clone)";

        static void Open(Game game)
        {
            game.Run("click " + Home + "Game/BarButton/Puzzle_Btn");
            game.Run("wait 3");
        }

        /// <summary>Plays a 4×4 puzzle of data/smallboard.json to its end.</summary>
        static void Play(Game game, string libraryId)
        {
            var (info, answer) = Game.Puzzle("smallboard.json", libraryId);
            game.Fill(Board, Board + "Sudoku_Checkerboard_Four/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_", info, answer, 16);
        }

        /// <summary>A cell's information, its challenge for 1 action point, its 四宫 puzzle played to
        /// the results and the cell's chest; too few points open the recovery, whose ad gives 3. The
        /// guess: the first free, a change after an ad. The last cell finishes the map: the ranking's
        /// reward is handed out once, the right guess gets the photo, the other map's is bought with
        /// the diamonds held (20 + 10 + 50 - 30).</summary>
        [Fact]
        public void APictureMapIsCompletedCellByCellAndRewardedOnce()
        {
            using (Game game = new Game())
            {
                Open(game);
                var map = game.Run("show");
                Assert.Contains(Map + "Titel/Name Text \"春日花园\"", map);
                Assert.Contains(Map + "Bar/Bar/Power Text \"行动力：1\"", map);
                Assert.Contains(Map + "Over Text \"拼图完成度:16%\"", map);
                Assert.Contains(Answers + "3/Guess_1_1_3_1 Text \"冬日雪景\"", map);

                game.Run("click " + Map + "Bar/Bar/GuessBtn");
                game.Run("click " + Answers + "2");
                game.Run("click " + Map + "GuessYes");
                Assert.Contains(Tip + "\"答案已提交！\"", game.Run("show"));
                game.Run("click " + Map + "Bar/Bar/GuessBtn");
                var guess = game.Run("show");
                Assert.Contains(Answers + "2 Toggle on", guess);
                Assert.DoesNotContain(Map + "GuessYes Button", guess);
                game.Run("click " + Answers + "2");
                game.Run("click " + Answers + "1");
                game.Run("click " + Map + "GuessYesAD");
                Assert.Contains(Tip + "\"答案已提交！\"", game.Run("show"));

                game.Run("click " + Touch + "476 992");
                var cell = game.Run("show");
                Assert.Contains(Info + "Type/Text Text \"四宫数独\"", cell);
                Assert.Contains(Info + "WillUse/WillUse_0 Text \"1点行动力\"", cell);
                game.Run("click " + Info + "all_button/Btn0");
                Play(game, "F5-1");
                var results = game.Run("show");
                Assert.Contains(Results + "Production/Difficulty/Date Text \"入门\"", results);
                game.Run("click " + Results + "Box");
                Assert.Contains(Tip + "\"获得10钻石\"", game.Run("show"));
                game.Run("click " + Results + "CloseBtn");
                game.Run("click " + Touch + "476 992");
                var won = game.Run("show");
                Assert.Contains(Map + "Bar/Bar/Win Text \"贡献度：1格\"", won);
                Assert.Contains(Info + "Who/Text Text \"数独玩家100001\"", won);
                Assert.DoesNotContain(Info + "all_button/Btn0 Button", won);

                game.Run("click " + Touch + "540 992");
                game.Run("click " + Info + "all_button/Btn0");
                var popup = game.Run("show");
                Assert.DoesNotContain(Info + "all_button/Btn0 Button", popup);
                Assert.DoesNotContain(popup, l => l.StartsWith(Board));
                Assert.Contains(Map + "BG3/kuang/AllButton/Btn0 Button", popup);
                game.Run("click " + Map + "BG3/kuang/AllButton/Btn0");
                var recovered = game.Run("show");
                Assert.Contains(Tip + "\"行动力+3\"", recovered);
                Assert.Contains(Map + "Bar/Bar/Power Text \"行动力：3\"", recovered);
                game.Run("click " + Touch + "540 992");
                game.Run("click " + Info + "all_button/Btn0");
                Play(game, "F5-2");
                game.Run("click " + Results + "CloseBtn");
                game.Run("click " + Map + "Bar/Bar/UpdateBtn");
                Assert.Contains(Map + "Over Text \"拼图完成度:100%\"", game.Run("show"));

                game.Run("click " + Map + "Titel/Bang");
                var ranking = game.Run("show");
                Assert.Contains(Ranking + "/JiFenLine(Clone)_0/JiFenLine(Clone)_0_1 Text \"数独玩家100001\"", ranking);
                Assert.Contains(Ranking + "#2/JiFenLine(Clone)_0/JiFenLine(Clone)_0_1 Text \"拼图达人\"", ranking);
                game.Run("click " + List + "Titel/GiftBtn");
                Assert.Contains(Tip + "\"领取成功\"", game.Run("show"));
                game.Run("click " + List + "Titel/RetBtn");
                game.Run("wait 30");
                game.Run("click " + Map + "Bar/Bar/UpdateBtn");
                game.Run("click " + Map + "Titel/Bang");
                Assert.DoesNotContain(List + "Titel/GiftBtn Button", game.Run("show"));
                game.Run("click " + List + "Titel/RetBtn");

                game.Run("click " + Map + "Titel/Book");
                game.Run("click " + Photos + "#2/Frame/BuyBtn");
                var photos = game.Run("show");
                Assert.Contains(Tip + "\"购买成功\"", photos);
                Assert.Contains(Photos + "/Name Text \"春日樱花\"", photos);
                Assert.Contains(Photos + "#2/Name Text \"流星雨\"", photos);
                game.Run("click Normal/Book_Panel(Clone)/Titel/RetBtn");
                game.Run("click " + Map + "Titel/RetBtn");
                game.Run("click " + Home + "Bar/Bar/My_Btn");
                Assert.Contains(Home + "Mine/MyLayout/Panel/MineLayout/Text/Money Text \"50\"", game.Run("show"));
            }
        }

        /// <summary>A new player: the finished map's photo is not bought with 20 diamonds; the map
        /// list (type 1) opens the finished map, ended, its cells completed by others; its rewards
        /// list, and its reward is not handed to a player without a cell.</summary>
        [Fact]
        public void ANewPlayerSeesTheMapListRewardsAndPhotoBook()
        {
            using (Game game = new Game())
            {
                Open(game);
                game.Run("click " + Map + "Titel/Book");
                game.Run("click " + Photos + "#2/Frame/BuyBtn");
                var photos = game.Run("show");
                Assert.Contains(Tip + "\"购买失败\"", photos);
                Assert.Contains(Photos + "#2/Name Text \"???\"", photos);
                game.Run("click Normal/Book_Panel(Clone)/Titel/RetBtn");

                game.Run("click " + Map + "Titel/Name");
                Assert.Contains(Rows + "#2/WarMapButton(Clone)_0 Text \"夏夜星空\"", game.Run("show"));
                game.Run("click " + Rows + "#2");
                game.Run("wait 3");
                game.Run("click " + Touch + "540 960");
                var ended = game.Run("show");
                Assert.Contains(Map + "Titel/Name Text \"夏夜星空\"", ended);
                Assert.Contains(Map + "OverBG/OverName Text \"活动已结束\"", ended);
                Assert.Contains(Info + "Who/Text Text \"星空\"", ended);

                game.Run("click " + Map + "Titel/Bang");
                game.Run("click " + List + "Challenge_Date/Challenge_Toggle_View/Viewport/Content/1");
                string awards = List + "Awards/AllView/Viewport/Content/Content_2/Warjiang(Clone)";
                Assert.Contains(awards + "/Warjiang(Clone)_1 Text \"30钻石\"", game.Run("show"));
                game.Run("click " + List + "Titel/GiftBtn");
                Assert.Contains(Tip + "\"领取失败\"", game.Run("show"));
            }
        }

        /// <summary>A map picked in the territory war's list leaves the picture map as it was: its
        /// own list then switches it to the second map. With the server gone, switching back
        /// fails: the loading screen ends and the map closes.</summary>
        [Fact]
        public void AMapPickedInTheWarListLeavesThePictureMap()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                Open(game);
                game.Run("click " + Map + "Titel/RetBtn");
                game.Run("click " + Home + "Game/HomepageView/Viewport/Content/New Game Object#3");
                game.Run("click Normal/War_Panel(Clone)/Titel/Name");
                game.Run("click " + Rows + "#2");
                game.Run("wait 3");
                game.Run("click Normal/War_Panel(Clone)/Titel/RetBtn");
                Open(game);
                game.Run("click " + Map + "Titel/Name");
                game.Run("click " + Rows + "#2");
                game.Run("wait 3");
                Assert.Contains(Map + "Titel/Name Text \"夏夜星空\"", game.Run("show"));

                server.Dispose();
                game.Run("click " + Map + "Titel/Name");
                game.Run("click " + Rows);
                game.Run("wait 3");
                game.Run("click " + Map + "Titel/RetBtn");
                Assert.DoesNotContain(game.Run("show"), l => l.StartsWith(Map));
            }
        }
    }
}
