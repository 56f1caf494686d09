using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The classic game (九宫数独), each job from the player's start: the home screen's Answer_Btn,
    /// a difficulty, a puzzle of the server stand-in's list (data/classic.json), the board.
    /// </summary>
    public class ClassicTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Select = "Normal/Answer_Select_Panel(Clone)/";
        const string Table = "Normal/Answer_Table_Panel(Clone)/";
        const string Levels = Table + "Panel/Scroll View/Viewport/Content/Answer_Btn(Clone)";
        const string Board = "Normal/Answer_Panel(Clone)/";
        const string Cells = Board + "Sudoku_Checkerboard/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_";
        const string Tips = Board + "Sudoku_Checkerboard/Tips_Kuang/";
        const string Pause = "PopUp/Pause_PopUp(Clone)/Array_Btn/";
        const string Revive = "PopUp/Resurgence_Panel(Clone)/WriteBG/";
        const string Results = "Normal/GameResults_Panel(Clone)/";

        /// <summary>The first 入门 level of the server stand-in's data: givens and answer, row-major.</summary>
        static readonly string Info, Answer;

        static ClassicTests()
        {
            (Info, Answer) = Game.Puzzle("classic.json", "1");
        }

        static string Digit(int cell, int d) { return Cells + cell + "/Sudoku_Num_" + cell + "_0 Text \"" + d + "\""; }
        static string Mark(int cell, int d) { return Cells + cell + "/Sudoku_Num_" + cell + "_1/Sudoku_Num_" + cell + "_1_" + (d - 1) + " Text \"" + d + "\""; }
        static bool Empty(List<string> shown, int cell) { return !shown.Any(l => l.StartsWith(Cells + cell + "/")); }

        static void Enter(Game game, int cell, int d)
        {
            game.Run("click " + Cells + cell);
            game.Run("click " + Board + "Number_Button/" + d);
        }

        /// <summary>Home → 九宫数独 → 入门 → level 1; returns what the board shows.</summary>
        internal static List<string> OpenFirstLevel(Game game)
        {
            game.Run("click " + Home + "Game/Button_Layout/Answer_Btn");
            game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Content_0");
            game.Run("click " + Levels);
            return game.Run("show");
        }

        /// <summary>A level is chosen from its difficulty's list (later ones locked); digits are
        /// placed, a note is written (a clashing one refused), erased, and undone step by step.</summary>
        [Fact]
        public void ChooseAPuzzleThenPlaceNoteEraseAndUndo()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Game/Button_Layout/Answer_Btn");
                Assert.Contains(Select + "Level_Page/Scroll View/Viewport/Content/Content_0/Content_0_1 Text \"（0/3）\"", game.Run("show"));
                game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Content_0");
                var list = game.Run("show");
                Assert.Contains(Table + "Titel/Name Text \"入门\"", list);
                Assert.Contains(Levels + "/Answer_Btn(Clone)_1 Text \"1\"", list);
                Assert.Contains(Levels + "#3 Button", list);
                Assert.DoesNotContain(list, l => l.StartsWith(Levels + "#2/"));
                game.Run("click " + Levels + "#2");
                var locked = game.Run("show");
                Assert.Contains("Error_Tips/Text Text \"请先完成关卡:1\"", locked);
                Assert.Contains(Table + "Titel/Name Text \"入门\"", locked);

                game.Run("click " + Levels);
                var board = game.Run("show");
                Assert.Contains(Board + "Titel/Name Text \"入门：01\"", board);
                Assert.Contains(Digit(1, 3), board);
                Assert.True(Empty(board, 0));

                Enter(game, 0, 7);
                game.Run("click " + Board + "Number_Button/10");
                Enter(game, 10, 8);
                game.Run("click " + Board + "Number_Button/2");
                var noted = game.Run("show");
                Assert.Contains(Digit(0, 7), noted);
                Assert.Contains(Mark(10, 8), noted);
                Assert.DoesNotContain(Mark(10, 2), noted);
                Assert.Contains(Board + "Error_Num Text \"错误：0 / 3\"", noted);

                game.Run("click " + Board + "Array_Button/Button_Erasure");
                Assert.True(Empty(game.Run("show"), 10));
                game.Run("click " + Board + "Array_Button/Button_Revocation");
                Assert.Contains(Mark(10, 8), game.Run("show"));
                game.Run("click " + Board + "Array_Button/Button_Revocation");
                game.Run("click " + Board + "Array_Button/Button_Revocation");
                var undone = game.Run("show");
                Assert.True(Empty(undone, 10));
                Assert.True(Empty(undone, 0));
            }
        }

        /// <summary>With the error limit on (a new player's setting), each wrong digit counts; the
        /// third offers a revive by a rewarded ad, which leaves one more mistake; the next ends the
        /// game lost, and the lost game is not kept.</summary>
        [Fact]
        public void WrongDigitsAreCountedUpToTheLimit()
        {
            using (Game game = new Game())
            {
                OpenFirstLevel(game);
                Enter(game, 0, 1);
                Assert.Contains(Board + "Error_Num Text \"错误：1 / 3\"", game.Run("show"));
                game.Run("click " + Board + "Number_Button/2");
                game.Run("click " + Board + "Number_Button/4");
                var limit = game.Run("show");
                Assert.Contains(Revive + "Sure Button", limit);
                Assert.Contains(Board + "Error_Num Text \"错误：3 / 3\"", limit);

                game.Run("click " + Revive + "Sure");
                var revived = game.Run("show");
                Assert.DoesNotContain(revived, l => l.StartsWith(Revive));
                Assert.Contains(Board + "Error_Num Text \"错误：2 / 3\"", revived);

                Enter(game, 2, 8);
                var lost = game.Run("show");
                Assert.DoesNotContain(lost, l => l.StartsWith(Revive));
                Assert.Contains(Results + "Production/Difficulty/Date Text \"入门\"", lost);
                Assert.Contains(Results + "Bar/Restart Button", lost);
                Assert.DoesNotContain(Results + "Bar/Next Button", lost);

                // The first Back closes the banner offer, open as the blank prefab has it.
                game.Run("click " + Results + "Bar/Back");
                game.Run("click " + Results + "Bar/Back");
                game.Run("click " + Levels);
                var again = game.Run("show");
                Assert.Contains(Board + "Error_Num Text \"错误：0 / 3\"", again);
                Assert.True(Empty(again, 0));
            }
        }

        /// <summary>The expert's settings (the guide's first choice) switch the error limit off:
        /// in the guide's puzzle and in a level, wrong digits are neither counted nor limited.</summary>
        [Fact]
        public void ExpertSettingsNeitherCountNorLimitMistakes()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Guide/1/OldMen");
                var guide = game.Run("show");
                Assert.Contains(Board + "Titel/Name Text \"大师\"", guide);
                Assert.DoesNotContain(guide, l => l.StartsWith(Board + "Error_Num"));

                game.Run("click " + Board + "Titel/return_Button");
                OpenFirstLevel(game);
                Enter(game, 0, 1);
                game.Run("click " + Board + "Number_Button/2");
                game.Run("click " + Board + "Number_Button/4");
                Enter(game, 2, 8);
                var shown = game.Run("show");
                Assert.Contains(Digit(2, 8), shown);
                Assert.DoesNotContain(shown, l => l.StartsWith(Board + "Error_Num") || l.StartsWith(Revive) || l.StartsWith(Results));
            }
        }

        /// <summary>A random puzzle of the chosen difficulty (after the daily ad-free offer, declined):
        /// pause stops the clock and continue goes on; restart clears the board. A level given up
        /// leaves for its list and is not kept: the difficulty opens the list again, not the
        /// offer to continue.</summary>
        [Fact]
        public void PauseContinueRestartAndGiveUp()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Game/Button_Layout/Answer_Btn");
                game.Run("click " + Select + "PatternSelect/Exercise_Btn");
                game.Run("click " + Select + "All_Btn/New_Game_Btn");
                game.Run("click " + Select + "BG/DifficultyBar/DifficultyBar_1/0");
                game.Run("click PopUp/ADClear_PopUp(Clone)/WriteBG/Exit");
                var board = game.Run("show");
                Assert.Contains(Board + "Titel/Name Text \"入门\"", board);
                int empty = Enumerable.Range(0, 81).First(i => Empty(board, i));

                Enter(game, empty, 9);
                game.Run("wait 2");
                game.Run("click " + Board + "Pause_Btn");
                var paused = game.Run("show");
                Assert.Contains(Pause + "Continue Button", paused);
                string clock = paused.Single(l => l.StartsWith(Board + "Pause_Btn/Game_Time"));
                game.Run("wait 5");
                Assert.Contains(clock, game.Run("show"));
                game.Run("click " + Pause + "Continue");
                game.Run("wait 2");
                var going = game.Run("show");
                Assert.DoesNotContain(going, l => l.StartsWith("PopUp/Pause_PopUp"));
                Assert.DoesNotContain(clock, going);

                game.Run("click " + Board + "Pause_Btn");
                game.Run("click " + Pause + "Restart");
                var restarted = game.Run("show");
                Assert.True(Empty(restarted, empty));
                Assert.Contains(restarted, l => l.StartsWith(Board + "Pause_Btn/Game_Time Text \"00:0"));
                game.Run("click " + Board + "Titel/return_Button");

                game.Run("click " + Select + "PatternSelect/CustomsPass_Btn");
                game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Content_0");
                game.Run("click " + Levels);
                Enter(game, 0, 7);
                game.Run("click " + Board + "Pause_Btn");
                game.Run("click " + Pause + "GiveUp");
                var left = game.Run("show");
                Assert.DoesNotContain(left, l => l.StartsWith(Board));
                Assert.Contains(Table + "Titel/Name Text \"入门\"", left);
                game.Run("click " + Table + "Titel/return_Button");
                game.Run("click " + Select + "Level_Page/Scroll View/Viewport/Content/Content_0");
                var again = game.Run("show");
                Assert.DoesNotContain(again, l => l.StartsWith(Select + "BG/ContinueBar/All_Button Text"));
                Assert.Contains(Table + "Titel/Name Text \"入门\"", again);
            }
        }

        /// <summary>The hint first points at the wrong digits (删除 takes them off as one step that
        /// undo puts back); the next hint, the free one used, is bought with diamonds and shows
        /// its pages: 矩阵排除法 in box 1, where 4 has one place left, R2C3; 应用 places it.</summary>
        [Fact]
        public void HintShowsItsPagesAndApplyingPlacesTheDigit()
        {
            using (Game game = new Game())
            {
                OpenFirstLevel(game);
                Enter(game, 0, 1);
                Enter(game, 2, 8);
                game.Run("click " + Board + "Array_Button/Button_Hint");
                var mistakes = game.Run("show");
                Assert.Contains(Tips + "Tips_Title Text \"错误提示\"", mistakes);
                Assert.Contains(mistakes, l => l.StartsWith(Tips + "Tips_Tips_View") && l.Contains("R1C1、R1C3"));
                Assert.Contains(Tips + "Tips_ButtonDown/Tips_ButtonDown_0 Text \"删除\"", mistakes);
                game.Run("click " + Tips + "Tips_ButtonDown");
                var cleared = game.Run("show");
                Assert.True(Empty(cleared, 0) && Empty(cleared, 2));
                game.Run("click " + Board + "Array_Button/Button_Revocation");
                var back = game.Run("show");
                Assert.Contains(Digit(0, 1), back);
                Assert.Contains(Digit(2, 8), back);
                game.Run("click " + Board + "Array_Button/Button_Revocation");
                var before = game.Run("show");
                Assert.Contains(Digit(0, 1), before);
                Assert.True(Empty(before, 2));
                game.Run("click " + Cells + 0);
                game.Run("click " + Board + "Array_Button/Button_Erasure");

                // Box 1 (rows 1-3, columns 1-3): of its empty cells only R2C3 sees no 4 in its row or column.
                int[] open = new[] { 0, 1, 2, 9, 10, 11, 18, 19, 20 }.Where(i => Info[i] == '0').ToArray();
                int[] free = open.Where(i => Enumerable.Range(0, 9).All(k => Info[i / 9 * 9 + k] != '4' && Info[k * 9 + i % 9] != '4')).ToArray();
                Assert.Equal(new[] { 11 }, free);
                Assert.Equal('4', Answer[11]);

                game.Run("click " + Board + "Array_Button/Button_Hint");
                var offer = game.Run("show");
                Assert.Contains(Board + "BG/BuyKuang/zuanshiNum Text \"你当前拥有钻石：20\"", offer);
                game.Run("click " + Board + "BG/BuyKuang/Buy");
                var first = game.Run("show");
                Assert.Contains(Tips + "Tips_Title Text \"矩阵排除法\"", first);
                Assert.Contains(Tips + "page Text \"1/4\"", first);
                for (int i = 0; i < 3; i++) game.Run("click " + Tips + "Tips_ButtonDown");
                var last = game.Run("show");
                Assert.Contains(Tips + "page Text \"4/4\"", last);
                Assert.Contains(last, l => l.StartsWith(Tips + "Tips_Tips_View") && l.Contains("B1宫") && l.Contains(">4<") && l.Contains("R2C3"));
                Assert.Contains(Tips + "Tips_ButtonDown/Tips_ButtonDown_0 Text \"应用\"", last);
                Assert.True(Empty(last, 11));
                game.Run("click " + Tips + "Tips_ButtonDown");
                Assert.Contains(Digit(11, 4), game.Run("show"));

                game.Run("click " + Board + "Array_Button/Button_Hint");
                Assert.Contains(Board + "BG/BuyKuang/zuanshiNum Text \"你当前拥有钻石：15\"", game.Run("show"));
            }
        }

        /// <summary>Auto notes fill every empty cell's candidates: free twice a day, then paid with
        /// a rewarded ad or with diamonds; a hint paid with an ad is credited to the hint count.
        /// The diamonds are the server stand-in's: too few for notes offers the store.</summary>
        [Fact]
        public void AutoNotesAndHintsAreFreeThenPaid()
        {
            using (Game game = new Game())
            {
                var board = OpenFirstLevel(game);
                Assert.Contains(Board + "Array_Button/Button_Note/Button_Note_1 Text \"2\"", board);
                game.Run("click " + Board + "Array_Button/Button_Note");
                var notes = game.Run("show");
                Assert.Contains(Mark(0, 7), notes);
                Assert.Contains(Mark(11, 2), notes);
                Assert.Contains(Mark(11, 4), notes);
                Assert.DoesNotContain(Mark(11, 3), notes);
                Assert.Contains(Board + "Array_Button/Button_Note/Button_Note_1 Text \"1\"", notes);

                game.Run("click " + Board + "Number_Button/10");
                string[] pay = { null, null, "BG/BuyKuang/Moive", "BG/BuyKuang/Buy" };
                for (int round = 1; round < pay.Length; round++)
                {
                    Enter(game, 0, 7);
                    Assert.DoesNotContain(Mark(0, 7), game.Run("show"));
                    game.Run("click " + Board + "Array_Button/Button_Note");
                    if (pay[round] != null)
                    {
                        var offer = game.Run("show");
                        Assert.Contains(Board + "BG/BuyKuang/Buy Text \"10\"", offer);
                        Assert.DoesNotContain(Mark(0, 7), offer);
                        game.Run("click " + Board + pay[round]);
                    }
                    Assert.Contains(Mark(0, 7), game.Run("show"));
                }
                game.Run("click " + Board + "Array_Button/Button_Note");
                Assert.Contains(Board + "BG/BuyKuang/zuanshiNum Text \"你当前拥有钻石：10\"", game.Run("show"));
                game.Run("click " + Board + "BG/BG_0");

                game.Run("click " + Board + "Array_Button/Button_Hint");
                game.Run("click " + Tips + "Tips_ButtonDown");
                game.Run("click " + Tips + "Tips_ButtonDown");
                game.Run("click " + Tips + "Tips_ButtonDown");
                game.Run("click " + Tips + "Tips_ButtonDown");
                game.Run("click " + Board + "Array_Button/Button_Hint");
                game.Run("click " + Board + "BG/BuyKuang/Moive");
                Assert.Contains(Board + "Array_Button/Button_Hint/AI_icon/Num Text \"1\"", game.Run("show"));
                game.Run("click " + Board + "Array_Button/Button_Hint");
                var hint = game.Run("show");
                Assert.Contains(hint, l => l.StartsWith(Tips + "Tips_Title"));
                Assert.Contains(Board + "Array_Button/Button_Hint/AI_icon/Num Text \"0\"", hint);

                // A hint bought leaves 5 diamonds: too few for auto notes (10), which sends to the store.
                game.Run("click " + Board + "Array_Button/Button_Hint");
                game.Run("click " + Board + "BG/BuyKuang/Buy");
                game.Run("click " + Board + "Array_Button/Button_Note");
                Assert.Contains(Board + "BG/BuyKuang/zuanshiNum Text \"你当前拥有钻石：5\"", game.Run("show"));
                game.Run("click " + Board + "BG/BuyKuang/Buy");
                Assert.Contains("PopUp/NoMoney_Panel(Clone)/WriteBG/Tips Text \"钻石不足，是否前往充值？\"", game.Run("show"));
            }
        }

        /// <summary>Filling the last cell wins, also with the answer check switched off (a wrong
        /// digit then counts only when it clashes): the results show the difficulty, the time and
        /// the first-win reward; the server stand-in keeps the game log with its mistakes and moves.
        /// Next opens the list's next level, now unlocked in the list.</summary>
        [Fact]
        public void FinishingShowsTheResultsAndTheServerKeepsTheLog()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                OpenFirstLevel(game);
                Enter(game, 0, 1);
                // The answer check (填数纠错) is switched off mid-game: a finished board still wins.
                game.AnswerCheckOff(Board);
                game.Fill(Board, Cells, Info, Answer, 81);
                var results = game.Run("show");
                Assert.DoesNotContain(results, l => l.StartsWith(Board));
                Assert.Contains(Results + "Production/Difficulty/Date Text \"入门\"", results);
                string time = results.Single(l => l.StartsWith(Results + "Production/Time/Date Text"));
                int seconds = int.Parse(time.Substring(time.Length - 6, 2)) * 60 + int.Parse(time.Substring(time.Length - 3, 2));
                Assert.InRange(seconds, 50, 90);
                Assert.Contains(Results + "zhuanshi_Win/zuan/Text Text \"+5\"", results);
                Assert.Contains(Results + "Bar/Next Button", results);

                var log = Assert.Single(server.GameLogs());
                Assert.Equal("1", log["libraryId"].ToString());
                Assert.Equal(1, (int)log["checkNum"]);
                Assert.Equal(0, (int)log["remindNum"]);
                Assert.Equal(seconds, (int)log["time"]);
                Assert.Equal(30, log["replayInfo"].ToString().Split(',').Length);

                game.Run("click " + Results + "Bar/Next");
                Assert.Contains(Board + "Titel/Name Text \"入门：02\"", game.Run("show"));
                game.Run("click " + Board + "Titel/return_Button");
                var list = game.Run("show");
                Assert.Contains(Levels + "#2/Answer_Btn(Clone)_1 Text \"2\"", list);
                Assert.DoesNotContain(list, l => l.StartsWith(Levels + "#3/"));
            }
        }

        /// <summary>A game left and the program started again comes back as it was: digits, notes,
        /// the wrong digit and its count, the used hint, a note erased last, the clock and the undo
        /// history.</summary>
        [Fact]
        public void ALeftGameResumesAfterARestart()
        {
            string url = Game.NoServer();
            string dir = Game.NewDir();
            using (Game.StartServer(url))
            {
                string clock;
                using (Game first = new Game(url, dir))
                {
                    OpenFirstLevel(first);
                    Enter(first, 0, 7);
                    Enter(first, 2, 9);
                    first.Run("click " + Board + "Number_Button/10");
                    Enter(first, 10, 8);
                    first.Run("click " + Board + "Array_Button/Button_Hint");
                    first.Run("click " + Tips + "Tips_ButtonDown");
                    first.Run("wait 5");
                    Enter(first, 80, 6);
                    first.Run("click " + Board + "Array_Button/Button_Erasure");
                    clock = first.Run("show").Single(l => l.StartsWith(Board + "Pause_Btn/Game_Time"));
                    first.Run("click " + Board + "Titel/return_Button");
                    first.Run("quit");
                }
                using (Game again = new Game(url, dir))
                {
                    again.Run("click " + Home + "Game/Button_Layout/Answer_Btn");
                    Assert.Contains(again.Run("show"), l => l.StartsWith(Select + "BG/ContinueBar") && l.Contains("【入门难度-1】"));
                    again.Run("click " + Select + "BG/ContinueBar/All_Button/Level_Continue_Btn");
                    var board = again.Run("show");
                    Assert.Contains(Board + "Titel/Name Text \"入门：01\"", board);
                    Assert.Contains(Digit(0, 7), board);
                    Assert.True(Empty(board, 2));
                    Assert.Contains(Mark(10, 8), board);
                    Assert.True(Empty(board, 80));
                    Assert.Contains(Board + "Error_Num Text \"错误：1 / 3\"", board);
                    Assert.Contains(Board + "Array_Button/Button_Hint/AI_icon/Num Text \"0\"", board);
                    string resumed = board.Single(l => l.StartsWith(Board + "Pause_Btn/Game_Time"));
                    Assert.True(string.CompareOrdinal(resumed, clock) >= 0, resumed + " < " + clock);

                    again.Run("click " + Board + "Array_Button/Button_Revocation");
                    Assert.Contains(Mark(80, 6), again.Run("show"));
                    again.Run("click " + Board + "Array_Button/Button_Revocation");
                    Assert.True(Empty(again.Run("show"), 80));
                    again.Run("click " + Board + "Array_Button/Button_Revocation");
                    Assert.Contains(Digit(2, 9), again.Run("show"));
                    again.Run("click " + Board + "Array_Button/Button_Revocation");
                    Assert.True(Empty(again.Run("show"), 10));
                }
            }
            Game.DeleteData(dir);
        }
    }
}
