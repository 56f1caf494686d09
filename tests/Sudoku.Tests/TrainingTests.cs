/*
 * Drives the game from a fresh home screen through scripted commands and checks the screen dumps
 * that "show" returns. Each test clicks along full widget paths built from the panel prefixes
 * declared in the class, then asserts on exact "path Text \"value\"" or "path Button" lines.
 * Numbers reads the Schulte board's cell positions from a dump, and Solve fills exercise cells as
 * (cell, digit) pairs and then waits. Two tests start a local game server first and seed it with
 * direct API calls for a guest. They then run the game under the same device ID, so the game sees
 * that seeded state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// Exercises, the training camp, the pig cards and the Schulte grid, each job from the
    /// player's start (the home screen of a new guest).
    /// </summary>
    public class TrainingTests
    {
        /// <summary>
        /// Panel prefixes end in "/" so that a child name can be appended directly; the "(Clone)"
        /// suffix is part of each path as the dump prints it.
        /// </summary>
        const string Home = "Normal/Main_Panel(Clone)/";
        const string SchulteSelect = "Normal/Schulte_Select_Panel(Clone)/";
        const string Schulte = "Normal/Schulte_Panel(Clone)/";
        /// <summary>
        /// Every Schulte cell sits one level below this prefix, which is the shape Numbers expects.
        /// </summary>
        const string SchulteCells = Schulte + "Sudoku_Checkerboard/Sudoku_Checkerboard_Down/Sudoku_Checkerboard_Down_0/";

        const string Pig = "Normal/Pig_select_Panel(Clone)/";
        const string Play = "Normal/Answer_Panel(Clone)/";
        /// <summary>
        /// A cell's index is appended to this prefix, and the dump names its text child
        /// "Sudoku_Num_&lt;row&gt;_&lt;col&gt;".
        /// </summary>
        const string PlayCells = Play + "Sudoku_Checkerboard/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_";

        /// <summary>The numbers a shown grid holds: number → the cell's path.</summary>
        static Dictionary<int, string> Numbers(List<string> shown, string cells)
        {
            Dictionary<int, string> at = new Dictionary<int, string>();
            // Matches a line such as "<cells>X/Y Text \"7\"": group 1 is the cell name X (no
            // slash), group 2 the digits. Only lines whose value is all digits count, so empty or
            // non-numeric cells are skipped.
            Regex text = new Regex("^" + Regex.Escape(cells) + "([^/]+)/[^/]+ Text \"(\\d+)\"$");
            foreach (string line in shown)
            {
                Match m = text.Match(line);
                // For that example line, at[7] becomes cells + "X". If two cells showed the same
                // number, the later line would overwrite the earlier one.
                if (m.Success) at[int.Parse(m.Groups[2].Value)] = cells + m.Groups[1].Value;
            }
            return at;
        }

        /// <summary>The tools tab opens the Schulte grid; on 3x3 a tap out of order shows red and
        /// counts nothing, the nine numbers in order win, and the level's statistics then count the
        /// game with its time (fastest and average).</summary>
        [Fact]
        public void TheSchulteGridFromTheToolsTabKeepsTheFinishTime()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Bar/Bar/Tool_Btn");
                game.Run("click " + Home + "Tool_Panel/Schulte_Button");
                // Level 0 starts with a game count of 0; the same field reads 1 after the win,
                // which is how the statistics are checked.
                Assert.Contains(SchulteSelect + "ButtonList/ButtonList_0/Num Text \"0\"", game.Run("show"));
                game.Run("click " + SchulteSelect + "ButtonList/ButtonList_0");
                game.Run("click " + Schulte + "BeginBtn");
                var board = game.Run("show");
                Assert.Contains(Schulte + "Titel/Name Text \"3x3\"", board);
                Dictionary<int, string> at = Numbers(board, SchulteCells);
                // The board must hold each of 1 to 9 exactly once; otherwise the at[n] lookups
                // below would throw KeyNotFoundException.
                Assert.Equal(Enumerable.Range(1, 9), at.Keys.OrderBy(k => k));

                // 1 is correct and 3 skips 2, so 3 is the out-of-order tap whose effect is checked
                // next.
                game.Run("click " + at[1]);
                game.Run("click " + at[3]);
                var wrong = game.Run("show");
                Assert.Contains(Schulte + "PlayBar/TextLine_Big Text \"3\"", wrong);
                // The progress line holds only ",1", so the wrong tap of 3 added nothing to it.
                Assert.Contains(Schulte + "PlayBar/TextLine Text \",1\"", wrong);
                // The loop starts at 2 because 1 is already counted; it taps 2 to 9 in order,
                // which includes 3 again.
                for (int n = 2; n <= 9; n++) game.Run("click " + at[n]);
                var won = game.Run("show");
                // The progress line lists the hit numbers from 8 down to 1, one entry per correct
                // tap after the first.
                Assert.Contains(Schulte + "PlayBar/TextLine Text \",8,7,6,5,4,3,2,1\"", won);
                Assert.Contains(Schulte + "PlayBar/Time/Time Text \"00:10\"", won);

                game.Run("click " + Schulte + "Titel/return_Button");
                var stats = game.Run("show");
                // Fastest and average are equal, 00:10, because only one game is counted; level 1
                // stays at 0 games.
                Assert.Contains(SchulteSelect + "ButtonList/ButtonList_0/Num Text \"1\"", stats);
                Assert.Contains(SchulteSelect + "ButtonList/ButtonList_0/Fast Text \"00:10\"", stats);
                Assert.Contains(SchulteSelect + "ButtonList/ButtonList_0/Pingjun Text \"00:10\"", stats);
                Assert.Contains(SchulteSelect + "ButtonList/ButtonList_1/Num Text \"0\"", stats);
                Game.NoExceptions(game);
            }
        }

        /// <summary>With the fire-pig corner unlocked (as its QR code does), the home screen's pig
        /// button lists the little cards (three) and the workbook (two); a card opens on the
        /// board with its givens and its name.</summary>
        [Fact]
        public void PigCardsListBothTabsAndOpenAPuzzle()
        {
            // The server is started on the URL that NoServer returns, and the game is built with
            // the same URL so that its calls reach this server.
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            {
                // Unlocking game type 7 for the guest "pig-player" must happen before the game
                // starts so that the pig button is available.
                Assert.Equal("success", Game.Call(server, Game.Guest(server, "pig-player"), "/app/game/other/saveGameTypeUnlock", "{\"type\":\"7\"}")["status"].ToString());
                // The device ID matches the guest name used on the server, so the game plays as
                // the player just unlocked.
                Game.With("SUDOKU_DEVICE_ID", "pig-player", () =>
                {
                    using (Game game = new Game(url))
                    {
                        game.Run("click " + Home + "Game/BarButtonL/FirePigBtn");
                        const string Cards = Pig + "Level_Page/Scroll View/Viewport/Content/Answer_Btn(Clone)";
                        const string Book = Pig + "Exercise_Page/Scroll View/Viewport/Content/Answer_Btn(Clone)";
                        var cards = game.Run("show");
                        // Repeated sibling names print as "#2", "#3" and so on; "#3" present and
                        // "#4" absent means exactly three cards.
                        Assert.Contains(Cards + "#3/Answer_Btn(Clone)_1 Text \"3\"", cards);
                        Assert.DoesNotContain(cards, l => l.StartsWith(Cards + "#4"));
                        // The workbook page is not shown until its tab is chosen.
                        Assert.DoesNotContain(cards, l => l.StartsWith(Book));

                        game.Run("click " + Pig + "PatternSelect/Exercise_Btn");
                        var book = game.Run("show");
                        Assert.Contains(Book + "#2/Answer_Btn(Clone)_1 Text \"2\"", book);
                        Assert.DoesNotContain(book, l => l.StartsWith(Book + "#3"));
                        Assert.DoesNotContain(book, l => l.StartsWith(Cards));
                        // Opens the second workbook entry, which the title check below confirms as
                        // number 02.
                        game.Run("click " + Book + "#2");
                        var board = game.Run("show");
                        Assert.Contains(Play + "Titel/Name Text \"火星猪练习册：02\"", board);
                        Assert.Contains(PlayCells + "0/Sudoku_Num_0_0 Text \"6\"", board);
                        // Cell 0 has a given 6, and cell 1's first text child has no Text line, so
                        // only givens are printed.
                        Assert.DoesNotContain(board, l => l.StartsWith(PlayCells + "1/Sudoku_Num_1_0 Text"));

                        game.Run("click " + Play + "Titel/return_Button");
                        game.Run("click " + Pig + "PatternSelect/CustomsPass_Btn");
                        // The bare Cards path without "#n" is the first card, whose title ends in
                        // 01.
                        game.Run("click " + Cards);
                        Assert.Contains(Play + "Titel/Name Text \"火星猪小卡片：01\"", game.Run("show"));
                        Game.NoExceptions(game);
                    }
                });
            }
        }

        const string Select = "Normal/Course_Select_Panel(Clone)/";
        const string Lesson = "Normal/Course_Panel(Clone)/Sudoku_Checkerboard_Course/Tips_Kuang/";
        const string Exercise = "Normal/Exercises_Panel(Clone)/";
        /// <summary>
        /// Write holds the cells to fill in; Choose holds the cells the player picks in the
        /// find-the-empty-cells exercise.
        /// </summary>
        const string Write = Exercise + "Sudoku_Checkerboard/Sudoku_Checkerboard_write/Sudoku_Num/Sudoku_Num_";
        const string Choose = Exercise + "Sudoku_Checkerboard/Sudoku_Checkerboard_select/Sudoku_Num/Sudoku_Num_";
        const string Result = "Normal/ExercisesResultsPanel(Clone)/";
        /// <summary>
        /// The text of the floating tip; a quoted message is appended for each check.
        /// </summary>
        const string Tip = "Error_Tips/Text Text ";

        /// <summary>数独入门's exercises stay locked until its lesson is done, then open in order:
        /// the first fills three cells, the second picks the four empty cells of box 1; each ends
        /// on ExercisesResultsPanel, and the last one's Next goes on to the next section while the
        /// first section counts both exercises done.</summary>
        [Fact]
        public void ALessonsExercisesPlayInOrderAfterTheLesson()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Bar/Bar/Course_Btn");
                game.Run("click " + Home + "Coures_Progress/Coures_Button");
                game.Run("click " + Select + "PatternSelect/Exercise_Btn");
                game.Run("click " + Select + "Exercise_Page/Exercise_View/Viewport/Content/0");
                // Exercise 0 is refused before the lesson, which proves the lock.
                Assert.Contains(Tip + "\"请先完成本节教程\"", game.Run("show"));
                game.Run("click " + Select + "PatternSelect/Course_Btn");
                game.Run("click " + Select + "Begin_Button");
                // Five Down_Button taps step through the lesson to its finish panel.
                for (int i = 0; i < 5; i++) game.Run("click " + Lesson + "Down_Button");
                game.Run("click Normal/Course_Finish_Panel(Clone)/Bar/Back");
                game.Run("click " + Select + "PatternSelect/Exercise_Btn");
                game.Run("click " + Select + "Exercise_Page/Exercise_View/Viewport/Content/1");
                // After the lesson, exercise 1 is still refused until exercise 0 is done.
                Assert.Contains(Tip + "\"请先完成习题1\"", game.Run("show"));

                game.Run("click " + Select + "Exercise_Page/Exercise_View/Viewport/Content/0");
                var first = game.Run("show");
                Assert.Contains(Exercise + "Titel/Name Text \"数独入门习题1\"", first);
                Assert.Contains(Write + "1/Sudoku_Num_1_0 Text \"3\"", first);
                Assert.DoesNotContain(first, l => l.StartsWith(Write + "0/Sudoku_Num_0_0 Text"));
                // Pairs (0,7), (9,9) and (18,1) fill cells 0, 9 and 18 with 7, 9 and 1: the three
                // open cells of the first exercise.
                Solve(game, 0, 7, 9, 9, 18, 1);
                var won = game.Run("show");
                Assert.Contains(Result + "Production/Difficulty/Date Text \"入门\"", won);
                Assert.Contains(Result + "Bar/Next Button", won);

                game.Run("click " + Result + "Bar/Next");
                var second = game.Run("show");
                Assert.Contains(Exercise + "Titel/Name Text \"数独入门习题2\"", second);
                Assert.Contains(Exercise + "Sudoku_Checkerboard/Tips_Kuang2/Title Text \"找出第1宫的空格\"", second);
                // The four cells 0, 2, 10 and 11 are the box's empty cells; SureButton then
                // submits the choice.
                foreach (int cell in new[] { 0, 2, 10, 11 }) game.Run("click " + Choose + cell);
                game.Run("click " + Exercise + "Sudoku_Checkerboard/SureButton");
                Assert.Contains(Result + "Bar/Next Button", game.Run("show"));
                game.Run("click " + Result + "Bar/Next");
                // Next on the last exercise's results moves the section toggle to section 1.
                Assert.Contains(Select + "Section_Toggle_View/Viewport/Content/1 Toggle on", game.Run("show"));
                game.Run("click " + Select + "Section_Toggle_View/Viewport/Content/0");
                // Returning to section 0 shows both exercises counted, 2 of 2.
                Assert.Contains(Select + "PatternSelect/Exercise_Btn/Exercise_Btn_0 Text \"习题(2/2)\"", game.Run("show"));
                Game.NoExceptions(game);
            }
        }

        const string Camp = "Normal/Training_Panel(Clone)/";
        const string Quiz = "Normal/Training_AnswerSelect_Panel(Clone)/";

        /// <summary>Fills a training puzzle's open cells (cell, digit) and waits for its end.</summary>
        static void Solve(Game game, params int[] cellDigit)
        {
            // The array is read as (cell, digit) pairs, so it must have an even length; an odd
            // length throws IndexOutOfRangeException on cellDigit[i + 1].
            for (int i = 0; i < cellDigit.Length; i += 2)
            {
                game.Run("click " + Write + cellDigit[i]);
                // Each pair selects the cell first, then taps the digit's number button, which
                // writes into the selected cell.
                game.Run("click " + Exercise + "Number_Button/" + cellDigit[i + 1]);
            }
            // The wait lets the puzzle's end and its results panel appear before the caller clicks
            // Next.
            game.Run("wait 3");
        }

        /// <summary>The training camp: 初级训练计划 starts (after its confirmation) with its first day
        /// open and the next ones locked; the first day's two puzzles, each won within its
        /// three-star time, give the day its 6 of 6 stars and 6 star coins; the day done, the stake
        /// of 5 is offered and taken, leaving 1.</summary>
        [Fact]
        public void ATrainingPlansFirstDayEarnsItsStarsAndTheStake()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Game/BarButton/TrainingBtn");
                Assert.Contains(Camp + "Panel1/All/0/0_2/0_2_0 Text \"尚未开始\"", game.Run("show"));
                // Choosing plan 0 opens a confirmation; Yes starts the plan, and the 2-second wait
                // lets the map load.
                game.Run("click " + Camp + "Panel1/All/0");
                game.Run("click " + Camp + "BG3/Pop7/Yes");
                game.Run("wait 2");
                var map = game.Run("show");
                Assert.Contains(Camp + "Panel2/ball0/jindu Text \"0/6\"", map);
                // Day 1 can earn 6 stars and day 3 can earn 3, both at 0 before play.
                Assert.Contains(Camp + "Panel2/ball2/jindu Text \"0/3\"", map);

                game.Run("click " + Camp + "Panel2/ball1");
                var locked = game.Run("show");
                Assert.Contains(Camp + "BG/Pop2/Gifts/Star/Value Text \"星币 X5\"", locked);
                // A locked day shows only its gift popup, without a begin button.
                Assert.DoesNotContain(Camp + "BG/Pop1/BeginBtn Button", locked);
                // Tapping the backdrop closes the popup so that day 0 can be opened.
                game.Run("click " + Camp + "BG/BG");
                game.Run("click " + Camp + "Panel2/ball0");
                Assert.Contains(Camp + "BG/Pop1/Info Text \"综合小测：两道简单的题\"", game.Run("show"));
                game.Run("click " + Camp + "BG/Pop1/BeginBtn");
                Assert.Contains(Quiz + "Titel/Name Text \"初级训练计划_第1天\"", game.Run("show"));
                game.Run("click " + Quiz + "Answer_View/Viewport/Content/Answer_Btn(Clone)");
                Assert.Contains(Exercise + "Titel/Name Text \"综合小测_1\"", game.Run("show"));
                // Cells 0, 40 and 80 take 5, 2 and 7; the second puzzle's pairs fill cells 4, 30
                // and 76.
                Solve(game, 0, 5, 40, 2, 80, 7);
                game.Run("click " + Result + "Bar/Next");
                Assert.Contains(Exercise + "Titel/Name Text \"综合小测_2\"", game.Run("show"));
                Solve(game, 4, 2, 30, 1, 76, 3);
                game.Run("click " + Result + "Bar/Next");
                game.Run("wait 2");
                var done = game.Run("show");
                Assert.Contains(Camp + "Panel2/ball0/jindu Text \"6/6\"", done);
                // Both puzzles won within three-star time give 3 stars each, 6 in all, and the
                // balance shows 6 coins.
                Assert.Contains(Camp + "Panel2/Balance Text \"6\"", done);
                Assert.Contains(Camp + "BG2/Pop3/Tips Text \"恭喜完成今天课程！请问愿意分享5星币吗？分享后明天上线即可双倍领取！\"", done);
                Assert.Contains(Camp + "BG2/Pop3/MyStar Text \"我的星币：6\"", done);

                game.Run("click " + Camp + "BG2/Pop3/Yes");
                var staked = game.Run("show");
                Assert.Contains(Tip + "\"分享成功\"", staked);
                // Staking 5 of the 6 coins leaves 1, and the stake prompt's Yes button is gone.
                Assert.Contains(Camp + "Panel2/Balance Text \"1\"", staked);
                Assert.DoesNotContain(Camp + "BG2/Pop3/Yes Button", staked);
                Game.NoExceptions(game);
            }
        }

        /// <summary>A training puzzle played again from its results (Restart) goes back to the
        /// day's puzzle list, even when a lesson's page was opened before.</summary>
        [Fact]
        public void ATrainingPuzzlePlayedAgainReturnsToItsList()
        {
            using (Game game = new Game())
            {
                // The course select page is opened and left first, so the later return must not
                // fall back to it.
                game.Run("click " + Home + "Bar/Bar/Course_Btn");
                game.Run("click " + Home + "Coures_Progress/Coures_Button");
                game.Run("click " + Select + "Titel/return_Button");
                game.Run("click " + Home + "Game/BarButton/TrainingBtn");
                game.Run("click " + Camp + "Panel1/All/0");
                game.Run("click " + Camp + "BG3/Pop7/Yes");
                game.Run("wait 2");
                game.Run("click " + Camp + "Panel2/ball0");
                game.Run("click " + Camp + "BG/Pop1/BeginBtn");
                game.Run("click " + Quiz + "Answer_View/Viewport/Content/Answer_Btn(Clone)");
                Solve(game, 0, 5, 40, 2, 80, 7);
                // Restart plays the same puzzle again with its error count reset, shown as 0 of 3.
                game.Run("click " + Result + "Bar/Restart");
                Assert.Contains(Exercise + "Error_Num Text \"错误：0 / 3\"", game.Run("show"));
                game.Run("click " + Exercise + "Titel/return_Button");
                var back = game.Run("show");
                Assert.Contains(Quiz + "Titel/Name Text \"初级训练计划_第1天\"", back);
                // No line under the course select panel remains, so the return did not reopen the
                // lesson page.
                Assert.DoesNotContain(back, l => l.StartsWith(Select));
                Game.NoExceptions(game);
            }
        }

        /// <summary>The camp's 星币商城 lists the star-coin goods with their limits; with the 3 star
        /// coins of a puzzle won, the 20钻石券 is bought (its coupon goes to the card pack) and then
        /// refused at its limit of 1, and the 50钻石券 (8) is refused for too few star coins.</summary>
        [Fact]
        public void TheStarStoreSellsGoodsForStarCoinsWithinTheirLimits()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            {
                string token = Game.Guest(server, "star-store");
                // Starting plan 1 and saving a value of 3 for task 1011 gives the guest 3 star
                // coins before the game opens.
                Game.Call(server, token, "/app/plan/updatePlanUser", "{\"planId\":\"1\"}");
                Game.Call(server, token, "/app/plan/savePlanTaskInfoUser", "{\"planTaskInfoId\":\"1011\",\"value\":3}");
                Game.With("SUDOKU_DEVICE_ID", "star-store", () =>
                {
                    using (Game game = new Game(url))
                    {
                        const string Store = "Normal/StarStorePanel(Clone)/";
                        const string Goods = Store + "GoodsView/Viewport/Content/StarGoods(Clone)";
                        game.Run("click " + Home + "Game/BarButton/TrainingBtn");
                        // The camp's inputcode button opens the star store.
                        game.Run("click " + Camp + "Panel2/inputcode");
                        var store = game.Run("show");
                        Assert.Contains(Store + "Titel/Name Text \"星币商城\"", store);
                        Assert.Contains(Goods + "/Name Text \"20钻石券\"", store);
                        Assert.Contains(Goods + "#2/Name Text \"50钻石券\"", store);
                        // Each goods entry shows its limit as bought over allowed; the second item
                        // allows 2.
                        Assert.Contains(Goods + "#2/xiangou/xiangou_0 Text \"限购\\n0/2\"", store);

                        // The bare Goods path is the first item, the 20钻石券; buying it raises its
                        // count to 1 of 1.
                        game.Run("click " + Goods + "/Buy");
                        var bought = game.Run("show");
                        Assert.Contains(Tip + "\"购买成功\"", bought);
                        Assert.Contains(Goods + "/xiangou/xiangou_0 Text \"限购\\n1/1\"", bought);
                        game.Run("click " + Goods + "/Buy");
                        // A second purchase is refused at the limit.
                        Assert.Contains(Tip + "\"该商品已到达购买上限\"", game.Run("show"));
                        game.Run("click " + Goods + "#2/Buy");
                        // The 50钻石券 costs 8 coins, more than the 0 left after the first purchase.
                        Assert.Contains(Tip + "\"星币不足\"", game.Run("show"));

                        game.Run("click " + Store + "RetBtn");
                        // The balance falls from 3 to 0, so the first item cost all 3 coins.
                        Assert.Contains(Camp + "Panel2/Balance Text \"0\"", game.Run("show"));
                        Game.NoExceptions(game);
                    }
                });
                // Buying the same item straight through the API is also refused with limit_error.
                Assert.Equal("limit_error", Game.Call(server, token, "/app/plan/buyPlanShop", "{\"planShopId\":\"1\"}")["status"].ToString());
                // Single requires exactly one card-pack entry for the guest's account, and its
                // coupon must be 1.
                Assert.Equal(1, server.CardPackOf(server.AccountOf("yk:star-store")).Single().CouponId);
            }
        }
    }
}
