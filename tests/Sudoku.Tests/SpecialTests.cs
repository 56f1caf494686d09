using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The special 9×9 variants (特色数独), each job from the player's start: the home screen's
    /// Special_Soduko_Btn, 九宫, a variant's card, a difficulty, a puzzle of the server stand-in's
    /// list (data/special.json), the variant's board. 对角线 is free; 奇偶, 杀手, 数比 and 连续 are
    /// locked: a puzzle opens the trial offer first.
    /// </summary>
    public class SpecialTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Cards = "Normal/SpecialPanel(Clone)/Scroll View/Viewport/Content/Content_1/Special_Button(Clone)";
        const string Select = "Normal/SpecialSelectPanel(Clone)/";
        const string Table = "Normal/Answer_Table_Panel(Clone)/";
        const string Levels = Table + "Panel/Scroll View/Viewport/Content/Answer_Btn(Clone)";
        const string Try = "PopUp/TrySpecial_Panel(Clone)/BuyKuang/1/";
        const string Buy = "PopUp/SpecialBuyPanel(Clone)/WriteBG/";
        const string Results = "Normal/GameResults_Panel(Clone)/";

        /// <summary>A variant: its card among the 九宫 ones, its screen and board, its server type.</summary>
        sealed class Variant
        {
            public string Card, Panel, Board;
            public int Type;
            public bool Locked;
            public string Screen { get { return "Normal/" + Panel + "(Clone)/"; } }
            public string Cells { get { return Screen + Board + "/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_"; } }
        }

        static readonly Dictionary<string, Variant> Variants = new Dictionary<string, Variant>
        {
            ["diagonal"] = new Variant { Card = Cards, Panel = "DiagonalPanel", Board = "Sudoku_Checkerboard_Diagonal", Type = 3 },
            ["parity"] = new Variant { Card = Cards + "#2", Panel = "ParityPanel", Board = "Sudoku_Checkerboard_Parity", Type = 6, Locked = true },
            ["killer"] = new Variant { Card = Cards + "#3", Panel = "KillerPanel", Board = "Sudoku_Checkerboard_Killer", Type = 13, Locked = true },
            ["greater"] = new Variant { Card = Cards + "#4", Panel = "GreaterthanPanel", Board = "Sudoku_Checkerboard_Greaterthan", Type = 14, Locked = true },
            ["continue"] = new Variant { Card = Cards + "#5", Panel = "ContinuePanel", Board = "Sudoku_Checkerboard_Continue", Type = 39, Locked = true },
        };

        /// <summary>The first 入门 puzzle of a server type: sudokuInfo and answer.</summary>
        static (string Info, string Answer) FirstPuzzle(int type)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gamedata", "special.json"))))
            {
                JsonElement p = doc.RootElement.GetProperty("puzzles").EnumerateArray().First(x => x.GetProperty("type").GetInt32() == type && x.GetProperty("level").GetInt32() == 1);
                return (p.GetProperty("sudokuInfo").GetString(), p.GetProperty("sudokuAnswer").GetString());
            }
        }

        static string Digit(Variant v, int cell, int d) { return v.Cells + cell + "/Sudoku_Num_" + cell + "_0 Text \"" + d + "\""; }
        static bool Empty(Variant v, List<string> shown, int cell) { return !shown.Any(l => l.StartsWith(v.Cells + cell + "/Sudoku_Num_" + cell + "_0 ")); }

        /// <summary>A digit that is not the cell's answer and of which the givens leave enough out
        /// that its number button is still on.</summary>
        static int WrongDigit(string info, string answer, int cell)
        {
            return Enumerable.Range(1, 9).Where(d => d != answer[cell] - '0').OrderBy(d => info.Substring(0, 81).Count(c => c - '0' == d)).First();
        }

        static void Enter(Game game, Variant v, int cell, int d)
        {
            game.Run("click " + v.Cells + cell);
            game.Run("click " + v.Screen + "Number_Button/" + d);
        }

        /// <summary>Home → 特色数独 → 九宫 → the variant's card: its difficulty page.</summary>
        static void OpenVariant(Game game, Variant v)
        {
            game.Run("click " + Home + "Special_Soduko_Btn");
            game.Run("click Normal/SpecialPanel(Clone)/StarView/Viewport/Content/Final/NineBtn");
            game.Run("click " + v.Card);
        }

        /// <summary>The variant's 入门 list, its first puzzle; a locked one is played as a trial
        /// paid by the offer's ad. Returns what the board shows.</summary>
        static List<string> OpenFirstPuzzle(Game game, Variant v)
        {
            OpenVariant(game, v);
            game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Level_Btn_1");
            game.Run("click " + Levels);
            if (v.Locked)
            {
                game.Run("click " + Try + "Moive");
            }
            return game.Run("show");
        }

        /// <summary>Each variant: its first puzzle shows the variant's marks; a wrong digit is red
        /// and counted, undo takes it away; after the free hint the answers filled in win, the
        /// results show and the server stand-in's log counts the hint.</summary>
        [Theory]
        [InlineData("diagonal")]
        [InlineData("parity")]
        [InlineData("killer")]
        [InlineData("greater")]
        [InlineData("continue")]
        public void AVariantPuzzleIsPlayedToItsResults(string name)
        {
            Variant v = Variants[name];
            var (info, answer) = FirstPuzzle(v.Type);
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                var board = OpenFirstPuzzle(game, v);
                Assert.Contains(v.Screen + "Titel/Name Text \"入门：01\"", board);
                Assert.Contains(v.Screen + "Error_Num Text \"错误：0 / 3\"", board);
                int given = Enumerable.Range(0, 81).First(i => info[i] != '0');
                Assert.Contains(Digit(v, given, info[given] - '0'), board);
                if (name == "killer")
                {
                    // The cage sums stand on the cages' first cells; they add up to the digits' 405.
                    Regex sum = new Regex(@"Sudoku_Num_(\d+)/Sudoku_Num_\1_4/Sudoku_Num_\1_4_0 Text ""(\d+)""$");
                    int sums = board.Select(l => sum.Match(l)).Where(m => m.Success).Sum(m => int.Parse(m.Groups[2].Value));
                    Assert.Equal(405, sums);
                }
                if (name == "greater")
                {
                    Assert.Contains(board, l => l.StartsWith(v.Cells) && (l.EndsWith("Text \">\"") || l.EndsWith("Text \"∨\"")));
                }
                if (name == "continue")
                {
                    Assert.Contains(board, l => l.StartsWith(v.Cells) && (l.EndsWith("Text \"|\"") || l.EndsWith("Text \"—\"")));
                }

                int cell = info.IndexOf('0');
                int wrong = WrongDigit(info, answer, cell);
                Enter(game, v, cell, wrong);
                var marked = game.Run("show");
                Assert.Contains(Digit(v, cell, wrong), marked);
                Assert.Contains(v.Screen + "Error_Num Text \"错误：1 / 3\"", marked);
                game.Run("click " + v.Screen + "Array_Button/Button_Revocation");
                Assert.True(Empty(v, game.Run("show"), cell));

                // The free hint places a digit; the cells still empty are filled.
                game.Run("click " + v.Screen + "Array_Button/Button_Hint");
                var hinted = game.Run("show");
                string left = new string(Enumerable.Range(0, 81).Select(i => Empty(v, hinted, i) ? '0' : answer[i]).ToArray());
                game.Fill(v.Screen, v.Cells, left, answer, 81);
                var results = game.Run("show");
                Assert.DoesNotContain(results, l => l.StartsWith(v.Screen));
                Assert.Contains(Results + "Production/Difficulty/Date Text \"入门\"", results);
                Assert.Contains(Results + "Bar/Back Button", results);
                // The hint used is reported with the win.
                Assert.Equal(1, (int)Assert.Single(server.GameLogs())["remindNum"]);
            }
        }

        /// <summary>With the answer check (填数纠错) off, a digit is judged by the rules: one that clashes
        /// with no digit of its row, column or box is still a counted mistake when it breaks its
        /// variant's rule, and a wrong one that keeps every rule isn't. In the first 入门 puzzles:
        /// 杀手 R3C9 8 passes its cage's sum 5 (R3C9, R4C9); 数比 R7C1 1 is not greater than R8C1's
        /// 3, as its sign says; 连续 R9C9 2 doesn't follow R8C9's 8, its mark says it must; 连续
        /// R4C8 2 (its answer 5) touches no mark.</summary>
        [Fact]
        public void WithTheAnswerCheckOffEachVariantsRuleMarksItsMistakes()
        {
            using (Game game = new Game())
            {
                var cases = new[] { ("killer", 26, 8, 1), ("greater", 54, 1, 1), ("continue", 80, 2, 1), ("continue", 34, 2, 1) };
                string open = null;
                foreach (var (name, cell, digit, mistakes) in cases)
                {
                    Variant v = Variants[name];
                    var (info, answer) = FirstPuzzle(v.Type);
                    Assert.Equal('0', info[cell]);
                    Assert.NotEqual(digit, answer[cell] - '0');
                    if (open != name)
                    {
                        if (open != null)
                        {
                            game.Run("click " + Variants[open].Screen + "Titel/return_Button");
                            game.Run("click " + Table + "Titel/return_Button");
                            game.Run("click " + Select + "Titel/return_Button");
                            game.Run("click " + v.Card);
                            game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Level_Btn_1");
                            game.Run("click " + Levels);
                            game.Run("click " + Try + "Moive");
                        }
                        else
                        {
                            OpenFirstPuzzle(game, v);
                            game.AnswerCheckOff(v.Screen);
                        }
                        open = name;
                    }
                    Enter(game, v, cell, digit);
                    var shown = game.Run("show");
                    Assert.Contains(Digit(v, cell, digit), shown);
                    Assert.Contains(v.Screen + "Error_Num Text \"错误：" + mistakes + " / 3\"", shown);
                }
            }
        }

        /// <summary>With the answer check (填数纠错) off, 对角线 and 奇偶 judge each digit by the rules,
        /// and the answers filled in still win. In 对角线's next puzzle the centre, on both
        /// diagonals, takes its answer 1 as a mistake once R3C7 holds 1 on the other diagonal.</summary>
        [Theory]
        [InlineData("diagonal")]
        [InlineData("parity")]
        public void WithTheAnswerCheckOffTheAnswersWin(string name)
        {
            Variant v = Variants[name];
            var (info, answer) = FirstPuzzle(v.Type);
            using (Game game = new Game())
            {
                OpenFirstPuzzle(game, v);
                game.AnswerCheckOff(v.Screen);
                game.Fill(v.Screen, v.Cells, info, answer, 81);
                Assert.Contains(Results + "Bar/Back Button", game.Run("show"));
                if (name == "diagonal")
                {
                    game.Run("click " + Results + "Bar/Next");
                    Assert.Contains(v.Screen + "Titel/Name Text \"入门：02\"", game.Run("show"));
                    Enter(game, v, 24, 1);
                    Assert.Contains(v.Screen + "Error_Num Text \"错误：0 / 3\"", game.Run("show"));
                    Enter(game, v, 40, 1);
                    Assert.Contains(v.Screen + "Error_Num Text \"错误：1 / 3\"", game.Run("show"));
                }
            }
        }

        /// <summary>A locked variant: buying it costs more diamonds than a new player has, so the
        /// purchase stays unpaid; a puzzle is played as a trial for 10 of them, and the buy page's
        /// trial plays its eleventh 入门 puzzle.</summary>
        [Fact]
        public void ALockedVariantIsTriedNotBought()
        {
            Variant v = Variants["parity"];
            using (Game game = new Game())
            {
                OpenVariant(game, v);
                game.Run("click " + Select + "Titel/Buy");
                var offer = game.Run("show");
                Assert.Contains(Buy + "Header/name Text \"奇偶数独\"", offer);
                Assert.Contains(Buy + "ZuanshiImage/ZuanshiText Text \"30\"", offer);
                Assert.Contains(Buy + "diamond_img/diamond_txt Text \"您当前拥有钻石: 20\"", offer);
                game.Run("click " + Buy + "buy_img/buy_btn_txt");
                var unpaid = game.Run("show");
                Assert.Contains("PopUp/NoMoney_Panel(Clone)/WriteBG/Tips Text \"钻石不足，是否前往充值？\"", unpaid);
                Assert.DoesNotContain(unpaid, l => l.StartsWith(Buy));

                game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Level_Btn_1");
                game.Run("click " + Levels);
                var trial = game.Run("show");
                Assert.Contains(Try + "Buy/Buy_0 Text \"10钻石体验\"", trial);
                Assert.Contains(Try + "yourNum Text \"你当前拥有钻石：20\"", trial);
                game.Run("click " + Try + "Buy");
                Assert.Contains(v.Screen + "Titel/Name Text \"入门：01\"", game.Run("show"));
                game.Run("click " + v.Screen + "Titel/return_Button");
                game.Run("click " + Levels);
                Assert.Contains(Try + "yourNum Text \"你当前拥有钻石：10\"", game.Run("show"));
                game.Run("click PopUp/TrySpecial_Panel(Clone)/BG");

                game.Run("click " + Table + "Titel/return_Button");
                game.Run("click " + Select + "Titel/Buy");
                game.Run("click " + Buy + "TryBtn");
                var played = game.Run("show");
                Assert.Contains(v.Screen + "Titel/Name Text \"试玩\"", played);
                Assert.DoesNotContain(played, l => l.StartsWith(Buy));
            }
        }

        /// <summary>A variant game left and the program started again comes back from the
        /// difficulty page's offer to continue: its digits, its counted mistake, a digit erased
        /// last and its undo steps.</summary>
        [Theory]
        [InlineData("killer", "杀手数独")]
        [InlineData("diagonal", "对角线数独")]
        [InlineData("parity", "奇偶数独")]
        public void AVariantGameResumesAfterARestart(string name, string title)
        {
            Variant v = Variants[name];
            var (info, answer) = FirstPuzzle(v.Type);
            int[] open = Enumerable.Range(0, 81).Where(i => info[i] == '0').Take(3).ToArray();
            int wrong = WrongDigit(info, answer, open[1]);
            string url = Game.NoServer();
            string dir = Game.NewDir();
            using (Game.StartServer(url))
            {
                using (Game first = new Game(url, dir))
                {
                    OpenFirstPuzzle(first, v);
                    Enter(first, v, open[0], answer[open[0]] - '0');
                    Enter(first, v, open[1], wrong);
                    Enter(first, v, open[2], answer[open[2]] - '0');
                    first.Run("click " + v.Screen + "Array_Button/Button_Erasure");
                    first.Run("click " + v.Screen + "Titel/return_Button");
                    first.Run("quit");
                }
                using (Game again = new Game(url, dir))
                {
                    OpenVariant(again, v);
                    Assert.Contains(again.Run("show"), l => l.StartsWith(Select + "BG/ContinueBar") && l.Contains("【" + title + " 入门难度-1】"));
                    again.Run("click " + Select + "BG/ContinueBar/All_Button/Level_Continue_Btn");
                    var board = again.Run("show");
                    Assert.Contains(v.Screen + "Titel/Name Text \"入门：01\"", board);
                    Assert.Contains(Digit(v, open[0], answer[open[0]] - '0'), board);
                    Assert.Contains(Digit(v, open[1], wrong), board);
                    Assert.True(Empty(v, board, open[2]));
                    Assert.Contains(v.Screen + "Error_Num Text \"错误：1 / 3\"", board);

                    again.Run("click " + v.Screen + "Array_Button/Button_Revocation");
                    Assert.Contains(Digit(v, open[2], answer[open[2]] - '0'), again.Run("show"));
                    again.Run("click " + v.Screen + "Array_Button/Button_Revocation");
                    Assert.True(Empty(v, again.Run("show"), open[2]));
                    again.Run("click " + v.Screen + "Array_Button/Button_Revocation");
                    Assert.True(Empty(v, again.Run("show"), open[1]));
                    again.Run("click " + v.Screen + "Array_Button/Button_Revocation");
                    Assert.True(Empty(v, again.Run("show"), open[0]));
                }
            }
            Game.DeleteData(dir);
        }
    }
}
