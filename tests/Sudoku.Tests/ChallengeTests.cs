using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The daily challenge (每日挑战), the hourly challenge (整点挑战) and the replay screen
    /// (复盘), each from the player's start, against the server stand-in's data/challenge.json.
    /// </summary>
    public class ChallengeTests
    {
        /// <summary>
        /// Object paths as "show" prints them; every click and assertion is built by appending a
        /// child path or a quoted value to one of these.
        /// </summary>
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Daily = "Normal/DailyChallenge_Panel(Clone)/";
        const string Days = Daily + "CalendarShelf/CalendarTable/DayBtn(Clone)";
        const string Board = "Normal/Answer_Panel(Clone)/";
        /// <summary>
        /// A cell index from 0 to 80 is appended here; Solve passes 81 so that Fill covers the
        /// whole board.
        /// </summary>
        const string Cells = Board + "Sudoku_Checkerboard/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_";
        const string Results = "Normal/GameResults_Panel(Clone)/";
        const string Hour = "Normal/HourChallenge_Panel(Clone)/";
        const string Rounds = Hour + "AllView/Viewport/Content/HourAnswerBar(Clone)/HourAnswer(Clone)";
        const string Ranking = "PopUp/HourRePlay_Panel(Clone)/";
        const string Rows = Ranking + "PHView/Viewport/Content/Content_";
        const string Replay = "Normal/Analyse_Panel(Clone)/";
        const string ReplayCells = Replay + "Sudoku_Checkerboard_Analyse/Sudoku_Checkerboard_Up/Sudoku_Num/Sudoku_Num_";
        /// <summary>
        /// This is a line prefix that already includes " Text ", so a quoted message follows it
        /// directly.
        /// </summary>
        const string Tip = "Error_Tips/Text Text ";

        /// <summary>Fills every empty cell of the board with the answer's digit.</summary>
        static void Solve(Game game, JsonData puzzle)
        {
            // The givens and answer come from the same server puzzle the game loaded, so the
            // filled digits match what the board checks.
            game.Fill(Board, Cells, puzzle["sudokuInfo"].ToString(), puzzle["sudokuAnswer"].ToString(), 81);
        }

        /// <summary>The path of the calendar cell of a day of the month on show (the cells of the
        /// months around it can't be tapped).</summary>
        static string DayCell(List<string> shown, int day)
        {
            // Single needs exactly one match, and the two filters ensure it. The quote placed
            // before the day number stops day 5 matching "15" or "25". The " Button" line is shown
            // only for cells of the month on show, so a 1 or 30 shown from a neighbouring month is
            // skipped.
            string text = shown.Single(l => l.StartsWith(Days) && l.EndsWith("/DayText Text \"" + day + "\"")
                && shown.Contains(l.Substring(0, l.IndexOf("/DayText")) + " Button"));
            // Cutting at "/DayText" leaves the day button's own path, which is what gets clicked.
            return text.Substring(0, text.IndexOf("/DayText"));
        }

        /// <summary>Today's challenge from the calendar: the day's sheet (the other players of the
        /// server stand-in have finished it), the ad-free offer declined, the board, the results;
        /// back on the calendar the day is marked done, the player is the day's best with their
        /// game's replay, and the month's stars count one of the first tier's three.</summary>
        [Fact]
        public void DailyChallengeIsPlayedFromTheCalendarAndCountsTowardTheMonthsStars()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                // Read once, so the calendar cell, the board title and the server's puzzle all
                // refer to the same day.
                DateTime today = DateTime.Today;
                game.Run("click " + Home + "Day_Challenge_Btn");
                string cell = DayCell(game.Run("show"), today.Day);
                game.Run("click " + cell);
                var sheet = game.Run("show");
                Assert.Contains(Daily + "MonthChangs/ChangesNum Text \"挑战人数：3/3\"", sheet);
                Assert.Contains(Daily + "MonthChangs/DefuNum Text \"难度：入门\"", sheet);
                // Only the "03:" start of the best time is fixed, so the check matches by prefix.
                Assert.Contains(sheet, l => l.StartsWith(Daily + "MonthChangs/BestPlayer Text \"最佳：数独小王子（03:"));

                game.Run("click " + Daily + "MonthChangs/Play_btn");
                // Declining the ad-free offer is what opens the board.
                game.Run("click PopUp/ADClear_PopUp(Clone)/WriteBG/Exit");
                // The month and day are appended as plain ints, so single digits appear with no
                // leading zero.
                Assert.Contains(Board + "Titel/Name Text \"每日挑战" + today.Year + "-" + today.Month + "-" + today.Day + "\"", game.Run("show"));
                Solve(game, server.DailyChallenge(today));
                Assert.Contains(Results + "Production/Difficulty/Date Text \"入门\"", game.Run("show"));

                // The first Back closes the banner offer, open as the blank prefab has it.
                game.Run("click " + Results + "Bar/Back");
                // The second Back returns to the calendar.
                game.Run("click " + Results + "Bar/Back");
                // A done day no longer shows its number in its cell.
                Assert.DoesNotContain(cell + "/DayText Text \"" + today.Day + "\"", game.Run("show"));
                game.Run("click " + cell);
                var done = game.Run("show");
                // The count rises from 3/3 to 4/4 with this player's finished game.
                Assert.Contains(Daily + "MonthChangs/ChangesNum Text \"挑战人数：4/4\"", done);
                // The player's name is matched by its prefix only.
                Assert.Contains(done, l => l.StartsWith(Daily + "MonthChangs/BestPlayer Text \"最佳：数独玩家"));
                game.Run("click " + Daily + "MonthChangs/Best_btn");
                var own = game.Run("show");
                Assert.Contains(Replay + "Titel/Name Text \"每日挑战\"", own);
                // The move count begins with "（"; its number depends on the game just played, so
                // only the prefix is checked.
                Assert.Contains(own, l => l.StartsWith(Replay + "VideoSlider/Hand Text \"（"));
                game.Run("click " + Replay + "Titel/return_Button");

                // BlackBtn closes the day's sheet so that RewardBtn can be reached.
                game.Run("click " + Daily + "BlackBtn");
                game.Run("click " + Daily + "RewardBtn");
                var stars = game.Run("show");
                Assert.Contains(Daily + "StarAndRewardPanel/TitleText Text \"本月（" + today.Month + "月）星星奖励\"", stars);
                // One finished day counts toward the first tier's three.
                Assert.Contains(Daily + "StarAndRewardPanel/progress/star0/star0_0 Text \"1/3\"", stars);
                game.Run("click " + Daily + "StarAndRewardPanel/progress/star0");
                // Tapping an unfinished tier shows its requirement as a tip.
                Assert.Contains(Tip + "\"本月完成3次每日挑战可领取\"", game.Run("show"));
            }
        }

        /// <summary>The current round of the first category is played; the results give its ranks;
        /// the round's ranking lists the server stand-in's players and this one; another player's
        /// game is replayed under their name, liked once; the points list counts the round.</summary>
        [Fact]
        public void HourlyRoundIsPlayedThenRankedAndAnotherPlayersGameReplayed()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                // This button opens the hourly challenge panel, as the following asserts show.
                game.Run("click " + Home + "My_Mail_Btn");
                var list = game.Run("show");
                Assert.Contains(Hour + "Challenge_Date/Challenge_Toggle_View/Viewport/Content/Coures_Toggle(Clone)/Coures_Toggle(Clone)_1 Text \"入门挑战\"", list);
                Assert.Contains(Rounds + "/gray_kuang/best/1/name Text \"数独小王子\"", list);
                // The first round of the list is the one played.
                game.Run("click " + Rounds);
                string title = game.Run("show").Single(l => l.StartsWith(Board + "Titel/Name Text "));
                // The title line ends in ten digits (yyyyMMddHH) and a closing quote. Starting 11
                // characters from the end and taking 10 skips that quote.
                string order = title.Substring(title.Length - 11, 10);
                DateTime hour = DateTime.ParseExact(order, "yyyyMMddHH", System.Globalization.CultureInfo.InvariantCulture);
                // Category 1 is the 入门 list checked above; the hour parsed from the title picks
                // the server's puzzle.
                Solve(game, server.HourlyChallenge(hour, 1));
                var results = game.Run("show");
                Assert.Contains(Results + "Production/Time/Time_2 Text \"(1)\"", results);
                // FastTime_0 is checked against the hour after the round's hour, formatted as
                // HH:mm:ss.
                Assert.Contains(Results + "Production/FastTime/FastTime_0 Text \"" + hour.AddHours(1).ToString("HH:mm:ss") + "\"", results);

                game.Run("click " + Results + "Bar/PaiHan");
                var ranking = game.Run("show");
                Assert.Contains(Rows + "0/userName Text \"数独小王子\"", ranking);
                Assert.Contains(Rows + "0/zan/zan_0 Text \"5\"", ranking);
                Assert.Contains(ranking, l => l.StartsWith(Rows + "3/userName Text \"数独玩家"));
                Assert.Contains(Ranking + "kuang/title/haveNum Text \"剩余次数:3\"", ranking);

                game.Run("click " + Rows + "1");
                var replay = game.Run("show");
                // The hour is padded to two digits here, unlike the daily title.
                Assert.Contains(Replay + "Titel/Name Text \"入门：" + hour.Hour.ToString("00") + "-快手阿九\"", replay);
                game.Run("click " + Replay + "Black2/Pop/zanBtn");
                Assert.Contains(Tip + "\"点赞数+1\"", game.Run("show"));

                game.Run("click " + Replay + "Titel/return_Button");
                var back = game.Run("show");
                // The like raises row 1's count to 3 and uses one of the three remaining, leaving
                // 2.
                Assert.Contains(Rows + "1/zan/zan_0 Text \"3\"", back);
                Assert.Contains(Ranking + "kuang/title/haveNum Text \"剩余次数:2\"", back);
                game.Run("click " + Ranking + "ReplayBG");
                // The finished round adds 10 points, shown both here and in the points list.
                Assert.Contains(Hour + "Bar/Bar/My/Num Text \"10\"", game.Run("show"));
                game.Run("click " + Hour + "Titel/Bang");
                Assert.Contains("Normal/HourChallengeList_Panel(Clone)/Myjifen/Title/Title_2 Text \"10\"", game.Run("show"));
            }
        }

        /// <summary>A finished game's replay (last month's 1st, its best player's), from the
        /// calendar: the moves step forward and back, ten at a time; the comments the server
        /// stand-in holds come at their times, a new one is posted (an empty one is not); the
        /// classic levels' replays stay a member's.</summary>
        [Fact]
        public void ReplayStepsThroughTheMovesWithItsCommentsAndStaysLockedForTheClassicLevels()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                // Building day 1 before AddMonths(-1) keeps the day valid, and January rolls back
                // to December of the year before.
                DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                JsonData puzzle = server.DailyChallenge(first);
                string info = puzzle["sudokuInfo"].ToString(), answer = puzzle["sudokuAnswer"].ToString();
                // '0' marks an empty cell in sudokuInfo; the asserts expect the replay's first
                // move at the first such cell.
                int move = info.IndexOf('0');

                game.Run("click " + Home + "Day_Challenge_Btn");
                game.Run("click " + Daily + "BG/UpMonthBtn");
                game.Run("click " + DayCell(game.Run("show"), 1));
                game.Run("click " + Daily + "MonthChangs/Fupan_btn");
                // After this click the replay rests at 0 moves; the second click below starts
                // playback.
                game.Run("click " + Replay + "All/PlayToggle");
                var start = game.Run("show");
                Assert.Contains(Replay + "Titel/Name Text \"每日挑战\"", start);
                Assert.Contains(Replay + "VideoSlider/Hand Text \"（0手）\"", start);
                // An empty cell prints no child lines, so the absence of any line under it means
                // no digit.
                Assert.DoesNotContain(start, l => l.StartsWith(ReplayCells + move + "/"));

                game.Run("click " + Replay + "All/DownButton");
                var one = game.Run("show");
                Assert.Contains(Replay + "VideoSlider/Hand Text \"（1手）\"", one);
                Assert.Contains(ReplayCells + move + "/Sudoku_Num_" + move + "_0 Text \"" + answer[move] + "\"", one);
                // The big buttons step ten moves: 1 + 10 = 11, then 11 − 10 − 1 = 0 after BigUp
                // and Up.
                game.Run("click " + Replay + "All/BigDownButton");
                Assert.Contains(Replay + "VideoSlider/Hand Text \"（11手）\"", game.Run("show"));
                game.Run("click " + Replay + "All/BigUpButton");
                game.Run("click " + Replay + "All/UpButton");
                var back = game.Run("show");
                Assert.Contains(Replay + "VideoSlider/Hand Text \"（0手）\"", back);
                Assert.DoesNotContain(back, l => l.StartsWith(ReplayCells + move + "/"));

                game.Run("click " + Replay + "danmu/ToggleOnOff");
                game.Run("click " + Replay + "All/PlayToggle");
                game.Run("wait 3");
                var playing = game.Run("show");
                Assert.Contains(Replay + "DanmuPanel/Danmu(Clone) Text \"开局很稳\"", playing);
                Assert.Contains(Replay + "All/PlayToggle Toggle on", playing);

                string libraryId = puzzle["libraryId"].ToString();
                // The stored count is taken before posting, so the later check can expect exactly
                // one more.
                int held = server.ReplayComments(libraryId, "npc-1").Count;
                game.Run("click " + Replay + "danmu/inputdanmu");
                // The text typed here is empty; the asserts below show that no comment results
                // from it.
                game.Run("type " + Replay + "Black3/Pop/InputField ");
                game.Run("click " + Replay + "danmu/inputdanmu");
                game.Run("type " + Replay + "Black3/Pop/InputField 好棋");
                var posted = game.Run("show");
                // The second comment element is the new one; the absence of a #3 proves the empty
                // post added none.
                Assert.Contains(Replay + "DanmuPanel/Danmu(Clone)#2 Text \"好棋\"", posted);
                Assert.DoesNotContain(posted, l => l.StartsWith(Replay + "DanmuPanel/Danmu(Clone)#3"));
                var comments = server.ReplayComments(libraryId, "npc-1");
                Assert.Equal(held + 1, comments.Count);
                Assert.Equal("好棋", comments.Last()["discuss"].ToString());
                // The stored time only has to fall in a loose range, because the playback position
                // at posting varies.
                Assert.InRange((int)comments.Last()["time"], 4000, 6000);

                game.Run("click " + Replay + "Titel/return_Button");
                game.Run("click " + Daily + "Titel/return_Button");
                game.Run("click " + Home + "Game/Button_Layout/Answer_Btn");
                // Content_0 is the 入门 difficulty of the classic levels.
                game.Run("click Normal/Answer_Select_Panel(Clone)/Level_Page/Scroll View/Viewport/Content/Content_0");
                game.Run("click Normal/Answer_Table_Panel(Clone)/Titel/Analyse_Toggle");
                var locked = game.Run("show");
                Assert.Contains("PopUp/NoMoney_Panel(Clone)/WriteBG/Tips Text \"复盘只能会员查看，是否购买会员？\"", locked);
                // The members-only prompt appears and the replay toggle stays off.
                Assert.Contains("Normal/Answer_Table_Panel(Clone)/Titel/Analyse_Toggle Toggle off", locked);
            }
        }
    }
}
