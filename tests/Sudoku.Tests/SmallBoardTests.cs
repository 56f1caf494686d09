using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The 4×4 and 6×6 boards (四宫, 六宫 and their variants), 蓝天, 磁力方 and 丝路, each job from the
    /// player's start on the puzzles of the server stand-in's data/smallboard.json.
    /// </summary>
    public class SmallBoardTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Cards = "Normal/SpecialPanel(Clone)/Scroll View/Viewport/Content/Content_1/Special_Button(Clone)";
        const string Select = "Normal/SpecialSelectPanel(Clone)/";
        const string Table = "Normal/Answer_Table_Panel(Clone)/";
        const string Levels = Table + "Panel/Scroll View/Viewport/Content/Answer_Btn(Clone)";
        const string Try = "PopUp/TrySpecial_Panel(Clone)/BuyKuang/1/";
        const string Results = "Normal/GameResults_Panel(Clone)/";

        /// <summary>A board screen: its cells and number buttons.</summary>
        sealed class Board
        {
            public string Screen;
            public string Cells;
            public int Size;

            public Board(string panel, string board, int size)
            {
                Screen = "Normal/" + panel + "(Clone)/";
                Cells = Screen + board + "/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_";
                Size = size;
            }

            public string Digit(int cell, int d) { return Cells + cell + "/Sudoku_Num_" + cell + "_0 Text \"" + d + "\""; }

            public bool Empty(List<string> shown, int cell) { return !shown.Any(l => l.StartsWith(Cells + cell + "/Sudoku_Num_" + cell + "_0 ")); }

            public void Enter(Game game, int cell, int d)
            {
                game.Run("click " + Cells + cell);
                game.Run("click " + Screen + "Number_Button/" + d);
            }

            /// <summary>A wrong digit entered is red and counted, undo takes it away; the answers
            /// filled in win and the results show.</summary>
            public void PlayToResults(Game game, string info, string answer, string difficulty)
            {
                int cells = Size * Size;
                int cell = info.IndexOf('0');
                int wrong = Enumerable.Range(1, Size).Where(d => d != answer[cell] - '0').OrderBy(d => info.Substring(0, cells).Count(c => c - '0' == d)).First();
                Enter(game, cell, wrong);
                var marked = game.Run("show");
                Assert.Contains(Digit(cell, wrong), marked);
                Assert.Contains(Screen + "Error_Num Text \"错误：1 / 3\"", marked);
                game.Run("click " + Screen + "Array_Button/Button_Revocation");
                Assert.True(Empty(game.Run("show"), cell));
                Finish(game, info, answer, difficulty);
            }

            /// <summary>The answers filled in win: the board closes and the results show.</summary>
            public void Finish(Game game, string info, string answer, string difficulty)
            {
                game.Fill(Screen, Cells, info, answer, Size * Size);
                var results = game.Run("show");
                Assert.DoesNotContain(results, l => l.StartsWith(Screen));
                Assert.Contains(Results + "Production/Difficulty/Date Text \"" + difficulty + "\"", results);
            }
        }

        /// <summary>四宫 and 六宫: each variant the size menu offers (plain, 对角线, 奇偶, 杀手, 数比,
        /// 连续; the locked ones played as a trial paid by the offer's ad) is chosen, its first
        /// 入门 puzzle shows its givens and marks, a wrong digit is undone, the answers win and the
        /// results show; back from them goes to the puzzle list.</summary>
        [Theory]
        [InlineData(4)]
        [InlineData(6)]
        public void EachSmallVariantIsPlayedToItsResults(int size)
        {
            Board b = size == 4 ? new Board("FourPanel", "Sudoku_Checkerboard_Four", 4) : new Board("SixPanel", "Sudoku_Checkerboard_Six", 6);
            int[] types = size == 4 ? new[] { 5, 15, 16, 17, 21, 37 } : new[] { 10, 18, 19, 20, 22, 38 };
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Special_Soduko_Btn");
                game.Run("click Normal/SpecialPanel(Clone)/StarView/Viewport/Content/Final/" + (size == 4 ? "FourBtn" : "SixBtn"));
                for (int v = 0; v < types.Length; v++)
                {
                    var (info, answer) = Game.Puzzle("smallboard.json", (size == 4 ? "F" : "S") + types[v] + "-1");
                    game.Run("click " + Cards + (v == 0 ? "" : "#" + (v + 1)));
                    game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Level_Btn_1");
                    game.Run("click " + Levels);
                    if (v > 0)
                    {
                        game.Run("click " + Try + "Moive");
                    }
                    var board = game.Run("show");
                    Assert.Contains(b.Screen + "Titel/Name Text \"入门：01\"", board);
                    int given = Enumerable.Range(0, size * size).Where(i => info[i] != '0').DefaultIfEmpty(-1).First();
                    if (given >= 0) Assert.Contains(b.Digit(given, info[given] - '0'), board);
                    if (types[v] == 17 || types[v] == 20)
                    {
                        // The cage sums add up to every row's digits.
                        Regex sum = new Regex(@"Sudoku_Num_(\d+)/Sudoku_Num_\1_4/Sudoku_Num_\1_4_0 Text ""(\d+)""$");
                        int sums = board.Select(l => sum.Match(l)).Where(m => m.Success).Sum(m => int.Parse(m.Groups[2].Value));
                        Assert.Equal(size * size * (size + 1) / 2, sums);
                    }
                    if (types[v] == 21 || types[v] == 22)
                    {
                        Assert.Contains(board, l => l.StartsWith(b.Cells) && (l.EndsWith("Text \">\"") || l.EndsWith("Text \"∨\"") || l.EndsWith("Text \"<\"") || l.EndsWith("Text \"∧\"")));
                    }
                    if (types[v] == 37 || types[v] == 38)
                    {
                        Assert.Contains(board, l => l.StartsWith(b.Cells) && (l.EndsWith("Text \"|\"") || l.EndsWith("Text \"—\"")));
                    }
                    b.PlayToResults(game, info, answer, "入门");
                    game.Run("click " + Results + "Bar/Back");
                    game.Run("click " + Results + "Bar/Back");
                    Assert.Contains(Levels + " Button", game.Run("show"));
                    game.Run("click " + Table + "Titel/return_Button");
                    game.Run("click " + Select + "Titel/return_Button");
                }
            }
        }

        /// <summary>蓝天: from the special page's 蓝天 entry, the 六宫 card (free), its 1星 level and
        /// its second puzzle, played to the end on the 6×6 board.</summary>
        [Fact]
        public void ABlueSkyPuzzleIsPlayedToTheEnd()
        {
            Board b = new Board("SixPanel", "Sudoku_Checkerboard_Six", 6);
            var (info, answer) = Game.Puzzle("smallboard.json", "BS11-2");
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Special_Soduko_Btn");
                game.Run("click Normal/SpecialPanel(Clone)/StarView/Viewport/Content/Final/BlueSkyBtn");
                var cards = game.Run("show");
                Assert.Contains("Normal/BlueSkyPanel(Clone)/Scroll View/Viewport/Content/Final/BlueSkySixBtn/Names Text \"蓝天数独·六宫\"", cards);
                Assert.Contains("Normal/BlueSkyPanel(Clone)/Scroll View/Viewport/Content/Final/BlueSkyNineBtn/Names Text \"蓝天数独·九宫\"", cards);
                game.Run("click Normal/BlueSkyPanel(Clone)/Scroll View/Viewport/Content/Final/BlueSkySixBtn");
                string select = "Normal/BlueSkySelectPanel(Clone)/Level_Page/Scroll View/Viewport/Content/Level_Btn_1";
                var levels = game.Run("show");
                Assert.Contains(select + "/Level_Btn_1_0 Text \"1星难度\"", levels);
                Assert.Contains(select + "/Level_Btn_1_1 Text \"（0/2）\"", levels);
                game.Run("click " + select);
                game.Run("click Normal/BlueSkyTablePanel(Clone)/Panel/Scroll View/Viewport/Content/Answer_Btn(Clone)#2");
                var board = game.Run("show");
                Assert.Contains(b.Screen + "Titel/Name Text \"一星：02\"", board);
                int given = info.IndexOf(info.First(c => c != '0'));
                Assert.Contains(b.Digit(given, info[given] - '0'), board);
                b.Finish(game, info, answer, "一星");
            }
        }

        /// <summary>磁力方: from the home screen's entry (its first tab lists the recommended goods), its 答题 tab opens the 儿童入门 library; its
        /// 30 四宫 puzzles fill one page of 28 and part of the next; the 29th, on page 2, is played
        /// to the end on the 4×4 board.</summary>
        [Fact]
        public void ACiLiFangPuzzleIsChosenFromItsPagesAndPlayed()
        {
            Board b = new Board("FourPanel", "Sudoku_Checkerboard_Four", 4);
            var (info, answer) = Game.Puzzle("smallboard.json", "CLF29-29");
            const string List = "Normal/CiLiFang_Answer_Panel(Clone)/";
            const string Slots = List + "AllView/Viewport/Content/Content_0/Content_0_";
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Game/BarButtonL/CLF_Btn");
                Assert.Contains("Normal/CiLiFang_Panel(Clone)/AllView/Viewport/Content/Page0/Comm/GoodsBanner(Clone)/Name Text \"磁力方 数独棋\"", game.Run("show"));
                game.Run("click Normal/CiLiFang_Panel(Clone)/Challenge_Date/Challenge_Toggle_View/Viewport/Content/Content_3");
                game.Run("click Normal/CiLiFang_Panel(Clone)/AllView/Viewport/Content/Page3/Comm/Comm_1");
                var first = game.Run("show");
                Assert.Contains(List + "DownBar/PageNum Text \"1/2\"", first);
                Assert.Contains(Slots + "27/Content_0_27_1 Text \"28\"", first);
                game.Run("click " + List + "DownBar/Down");
                var second = game.Run("show");
                Assert.Contains(List + "DownBar/PageNum Text \"2/2\"", second);
                Assert.Contains(Slots + "1/Content_0_1_1 Text \"30\"", second);
                Assert.DoesNotContain(second, l => l.StartsWith(Slots + "2 "));
                game.Run("click " + Slots + "0");
                var board = game.Run("show");
                Assert.Contains(b.Screen + "Titel/Name Text \"入门：29\"", board);
                b.Finish(game, info, answer, "入门");
            }
        }

        /// <summary>丝路: the home carousel's contest banner opens the silk road page with its seven
        /// variants; 锯齿 (jigsaw) and its first puzzle are played to the end.</summary>
        [Fact]
        public void ASilkRoadVariantIsReachedFromItsBannerAndPlayed()
        {
            Board b = new Board("SilkRoadAnswerPanel", "Sudoku_Checkerboard_SilkRoad", 9);
            var (info, answer) = Game.Puzzle("smallboard.json", "SR41-1");
            const string Cards = "Normal/SilkRoadPanel(Clone)/Scroll View/Viewport/Content/Content_0/Content_0_";
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Game/HomepageView/Viewport/Content/New Game Object#2");
                var cards = game.Run("show");
                string[] names = { "九宫数独", "锯齿数独", "对角线数独", "奇偶数独", "无缘数独", "奇数数独", "杀手数独" };
                for (int i = 0; i < names.Length; i++)
                {
                    Assert.Contains(Cards + i + "/Names Text \"" + names[i] + "\"", cards);
                }
                game.Run("click " + Cards + "1");
                Assert.Contains(Table + "Titel/Name Text \"丝路锯齿\"", game.Run("show"));
                game.Run("click " + Levels);
                Assert.Contains(b.Screen + "Titel/Name Text \"入门：01\"", game.Run("show"));
                b.Finish(game, info, answer, "入门");
            }
        }
        /// <summary>A digit for cell that is not its answer, whose button is still on (fewer than
        /// nine of it given) and that no given of the cell's row or column holds, and for which
        /// test holds.</summary>
        static int Pick(string info, string answer, int cell, Func<int, bool> test)
        {
            for (int d = 1; d <= 9; d++)
            {
                if (d == answer[cell] - '0' || info.Substring(0, 81).Count(c => c - '0' == d) >= 9) continue;
                bool seen = false;
                for (int i = 0; i < 81; i++)
                {
                    if (info[i] - '0' == d && (i / 9 == cell / 9 || i % 9 == cell % 9)) seen = true;
                }
                if (!seen && test(d)) return d;
            }
            return 0;
        }

        /// <summary>With the answer check (填数纠错) off, a 丝路 digit is judged by its variant's rules:
        /// in 锯齿 a digit its irregular region already holds is a counted mistake even outside the
        /// 3×3 box, and one that only its 3×3 box holds is none; in 无缘 a digit one above or below
        /// a neighbour's is a mistake.</summary>
        [Fact]
        public void WithTheAnswerCheckOffTheSilkRoadRulesMarkItsMistakes()
        {
            Board b = new Board("SilkRoadAnswerPanel", "Sudoku_Checkerboard_SilkRoad", 9);
            const string Cards = "Normal/SilkRoadPanel(Clone)/Scroll View/Viewport/Content/Content_0/Content_0_";
            var (jc, jcAnswer) = Game.Puzzle("smallboard.json", "SR41-1");
            List<List<int>> regions = jc.Split(';').Skip(1).Select(r => r.Split(',').Select(x => (x[0] - '0') * 9 + x[1] - '0').ToList()).ToList();
            Func<int, List<int>> region = c => regions.First(r => r.Contains(c));
            Func<int, int, bool> box = (x, y) => x / 27 == y / 27 && x % 9 / 3 == y % 9 / 3;
            // In the region, outside the box; in the box, outside the region.
            var inRegion = Enumerable.Range(0, 81).Where(c => jc[c] == '0')
                .Select(c => (c, Pick(jc, jcAnswer, c, d => region(c).Any(o => jc[o] - '0' == d && !box(o, c)) && !Enumerable.Range(0, 81).Any(o => box(o, c) && jc[o] - '0' == d))))
                .First(x => x.Item2 > 0);
            var inBox = Enumerable.Range(0, 81).Where(c => jc[c] == '0' && c != inRegion.c)
                .Select(c => (c, Pick(jc, jcAnswer, c, d => !region(c).Any(o => jc[o] - '0' == d) && Enumerable.Range(0, 81).Any(o => box(o, c) && jc[o] - '0' == d))))
                .First(x => x.Item2 > 0);
            var (nc, ncAnswer) = Game.Puzzle("smallboard.json", "SR44-1");
            Func<int, IEnumerable<int>> sides = c => new[] { c % 9 > 0 ? c - 1 : -1, c % 9 < 8 ? c + 1 : -1, c - 9, c + 9 }.Where(o => o >= 0 && o < 81);
            var next = Enumerable.Range(0, 81).Where(c => nc[c] == '0')
                .Select(c => (c, Pick(nc, ncAnswer, c, d => sides(c).Any(o => nc[o] != '0' && Math.Abs(nc[o] - '0' - d) == 1) && !Enumerable.Range(0, 81).Any(o => box(o, c) && nc[o] - '0' == d))))
                .First(x => x.Item2 > 0);
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Game/HomepageView/Viewport/Content/New Game Object#2");
                game.Run("click " + Cards + "1");
                game.Run("click " + Levels);
                game.AnswerCheckOff(b.Screen);

                b.Enter(game, inRegion.c, inRegion.Item2);
                var shown = game.Run("show");
                Assert.Contains(b.Digit(inRegion.c, inRegion.Item2), shown);
                Assert.Contains(b.Screen + "Error_Num Text \"错误：1 / 3\"", shown);
                b.Enter(game, inBox.c, inBox.Item2);
                shown = game.Run("show");
                Assert.Contains(b.Digit(inBox.c, inBox.Item2), shown);
                Assert.Contains(b.Screen + "Error_Num Text \"错误：1 / 3\"", shown);

                game.Run("click " + b.Screen + "Titel/return_Button");
                game.Run("click " + Table + "Titel/return_Button");
                game.Run("click " + Cards + "4");
                game.Run("click " + Levels);
                b.Enter(game, next.c, next.Item2);
                shown = game.Run("show");
                Assert.Contains(b.Digit(next.c, next.Item2), shown);
                Assert.Contains(b.Screen + "Error_Num Text \"错误：1 / 3\"", shown);
            }
        }
    }
}
