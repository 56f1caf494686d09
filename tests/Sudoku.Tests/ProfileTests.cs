using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>The "mine" jobs: nickname and avatar, settings, statistics, badges, targets and the
    /// update check, each from the player's start.</summary>
    public class ProfileTests
    {
        /// <summary>
        /// Path prefixes of the printed lines; each assertion joins one with a child path and the
        /// expected " Text", " Toggle" or " Button" suffix.
        /// </summary>
        const string Main = "Normal/Main_Panel(Clone)/";
        const string My = "Normal/My_Panel(Clone)/";
        const string Nick = "Normal/NickName_Panel(Clone)/";
        const string Head = "Normal/Head_Panel(Clone)/HeadLayout/";
        const string Settings = "Normal/Setting_Panel(Clone)/All_Toggle/Viewport/Content/";
        /// <summary>
        /// Prefix of the transient error-tip line; the expected message follows it in quotes.
        /// </summary>
        const string Tip = "Error_Tips/Text Text ";

        /// <summary>Boots a game on its own server as the guest of a device the test names, so the
        /// test can give that account games played.</summary>
        static Game GuestOf(string url, string device)
        {
            // The device setting is there only while new Game boots and logs in; finally clears it
            // whether the boot returns or throws, so no later Game in this process, where tests
            // don't run in parallel, logs in as this device.
            Environment.SetEnvironmentVariable("SUDOKU_DEVICE_ID", device);
            try { return new Game(url); }
            finally { Environment.SetEnvironmentVariable("SUDOKU_DEVICE_ID", null); }
        }

        /// <summary>An empty or unreadable nickname is refused; a new one and a new avatar are kept
        /// by the server and shown again after a restart.</summary>
        [Fact]
        public void NickNameAndAvatarChangeAndStayAfterARestart()
        {
            string url = Game.NoServer();
            string dir = Game.NewDir();
            using (Game.StartServer(url))
            {
                using (Game game = new Game(url, dir))
                {
                    game.Run("click " + Main + "ToMyBtn");
                    game.Run("click " + My + "ToNickNameBtn");
                    // "type" with no text leaves the field empty, and the save button is then
                    // printed as not interactable.
                    game.Run("type " + Nick + "NickName");
                    Assert.Contains(Nick + "SaveNameBtn Button (not interactable)", game.Run("show"));
                    // A name containing a space is the refused case; the next type replaces the
                    // field's text.
                    game.Run("type " + Nick + "NickName 小 明");
                    game.Run("click " + Nick + "SaveNameBtn");
                    Assert.Contains(Tip + "\"昵称存在无法识别的内容\"", game.Run("show"));
                    game.Run("type " + Nick + "NickName 小明");
                    game.Run("click " + Nick + "SaveNameBtn");
                    Assert.Contains(My + "Nick_Layout/NickName Text \"小明\"", game.Run("show"));

                    game.Run("click " + My + "ToHeadBtn");
                    game.Run("click " + Head + "image_mine_head3");
                    game.Run("click Normal/Head_Panel(Clone)/SaveHeadBtn");
                    Assert.Contains(Tip + "\"头像修改成功\"", game.Run("show"));
                    // The first game quits before it is disposed, so the second boot reads what it
                    // left in dir.
                    game.Run("quit");
                }
                using (Game again = new Game(url, dir))
                {
                    again.Run("click " + Main + "ToMyBtn");
                    Assert.Contains(My + "Nick_Layout/NickName Text \"小明\"", again.Run("show"));
                    again.Run("click " + My + "ToHeadBtn");
                    List<string> shown = again.Run("show");
                    // The chosen avatar reads back on and the previously selected one off, so the
                    // choice came back from the server.
                    Assert.Contains(Head + "image_mine_head3 Toggle on", shown);
                    Assert.Contains(Head + "image_mine_head1 Toggle off", shown);
                }
                // The games were given dir, so neither owns the folder and Dispose leaves it; the
                // test deletes it itself.
                Game.DeleteData(dir);
            }
        }

        /// <summary>Every switch of the settings page (play rules, voice, sound, music, vibration,
        /// novice mode last, as it locks the rules) is flipped and read back so after a restart.</summary>
        [Fact]
        public void EverySettingIsKeptAfterARestart()
        {
            // Each id is clicked exactly once, in this order rather than in numeric order, so
            // every switch should read the opposite way after the restart.
            string[] ids = { "0", "1", "2", "3", "4", "5", "6", "10", "11", "7", "8", "12", "13", "9" };
            string url = Game.NoServer();
            string dir = Game.NewDir();
            using (Game.StartServer(url))
            {
                Dictionary<string, bool> before;
                using (Game game = new Game(url, dir))
                {
                    game.Run("click " + Main + "Bar/Bar/My_Btn");
                    game.Run("click " + Main + "Titel/Setting");
                    // The states are read on the first boot before any click, as the baseline for
                    // the comparison.
                    before = SettingStates(game.Run("show"), ids);
                    foreach (string id in ids) game.Run("click " + Settings + id);
                    game.Run("quit");
                }
                using (Game again = new Game(url, dir))
                {
                    again.Run("click " + Main + "Bar/Bar/My_Btn");
                    again.Run("click " + Main + "Titel/Setting");
                    List<string> shown = again.Run("show");
                    Dictionary<string, bool> after = SettingStates(shown, ids);
                    // The message names the id, so a failure shows which switch did not survive
                    // the restart.
                    foreach (string id in ids) Assert.True(after[id] != before[id], "setting " + id);
                    // Switch 0 must also be printed as not interactable once the whole sequence
                    // has been clicked, which checks the lock as well as the value.
                    Assert.Contains(Settings + "0 Toggle " + (after["0"] ? "on" : "off") + " (not interactable)", shown);
                }
                Game.DeleteData(dir);
            }
        }

        /// <summary>
        /// For each id, finds the one line starting with the id followed by " Toggle "; Single
        /// throws on zero or several matches. The space after the id keeps "1" from matching the
        /// lines of 10 to 13. The value is true when that line says on.
        /// </summary>
        static Dictionary<string, bool> SettingStates(List<string> shown, string[] ids)
        {
            return ids.ToDictionary(id => id, id => shown.Single(l => l.StartsWith(Settings + id + " Toggle ")).StartsWith(Settings + id + " Toggle on"));
        }

        /// <summary>The statistics page shows the classic games won at the first level, and their
        /// records, the latest first, from what the server holds; other levels and game types
        /// stay out.</summary>
        [Fact]
        public void StatisticsShowTheGamesOfTheLevel()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = GuestOf(url, "profile-statistics"))
            {
                GameServer.Account a = server.AccountOf("yk:profile-statistics");
                server.AddGameStatistics(a, 1, 1, 100, 2, 1);
                server.AddGameLog(a, 1, 1, "1001", 100);
                server.AddGameStatistics(a, 1, 1, 140, 0, 0);
                server.AddGameLog(a, 1, 1, "1002", 140);
                // These two rows belong to another level and another game type; the two-record
                // count below fails if either leaks in.
                server.AddGameStatistics(a, 1, 2, 50, 0, 0);
                server.AddGameLog(a, 1, 2, "2001", 50);
                server.AddGameStatistics(a, 2, 1, 30, 0, 0);

                game.Run("click " + Main + "ToStatisticsBtn");
                List<string> shown = game.Run("show");
                string page = "Normal/Statistics_Panel(Clone)/StatisticsLayout/LevelMessage/pageView/Viewport/Content/Level1/";
                // Worked figures: the two level-one games took 100 and 140 seconds, so the best is
                // 01:40 and the mean (100+140)/2 = 120 s prints as 02:00.
                Assert.Contains(page + "Level1_1/Level1_1_1 Text \"2\"", shown);
                Assert.Contains(page + "Level1_2 Text \"2\"", shown);
                Assert.Contains(page + "Level1_3 Text \"1\"", shown);
                Assert.Contains(page + "Level1_4/Level1_4_0 Text \"01:40\"", shown);
                Assert.Contains(page + "Level1_5/Level1_5_0 Text \"02:00\"", shown);
                string rows = "Normal/Statistics_Panel(Clone)/StatisticsLayout/RecordLayout/ResultLayout/ScrollView/Viewport/Content/";
                // Each record row prints one line ending in "_3 Button", so counting those counts
                // the rows.
                Assert.Equal(2, shown.Count(l => l.StartsWith(rows) && l.EndsWith("_3 Button")));
                // Latest first: the 140-second game (02:20) is the first row and the 100-second
                // one (01:40) is the "#2" sibling.
                Assert.Contains(rows + "Record(Clone)/Record(Clone)_1 Text \"02:20\"", shown);
                Assert.Contains(rows + "Record(Clone)#2/Record(Clone)_0 Text \"02\"", shown);
                Assert.Contains(rows + "Record(Clone)#2/Record(Clone)_1 Text \"01:40\"", shown);
            }
        }

        /// <summary>Swipes: the statistics turn to the second level's page, its games' figures and
        /// records; the records list loads its next page past the first ten; the badge detail turns
        /// to the next medal, which it claims and shares.</summary>
        [Fact]
        public void SwipesTurnTheStatisticsAndBadgePages()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            {
                string token = Game.Guest(server, "profile-swipes");
                // One game of library 101 and eleven of library 103, timed 61 to 71 seconds, are
                // saved through the API before the game boots, so the login sees them.
                Game.Call(server, token, "/app/game/saveOrUpdateGameLog", "{\"libraryId\":\"101\",\"time\":100}");
                for (int i = 1; i <= 11; i++)
                    Game.Call(server, token, "/app/game/saveOrUpdateGameLog", "{\"libraryId\":\"103\",\"time\":" + (60 + i) + ",\"remindNum\":1}");
                using (Game game = GuestOf(url, "profile-swipes"))
                {
                    const string Stats = "Normal/Statistics_Panel(Clone)/StatisticsLayout/";
                    const string Rows = Stats + "RecordLayout/ResultLayout/ScrollView/Viewport/Content/";
                    game.Run("click " + Main + "ToStatisticsBtn");
                    // A horizontal drag of -600 turns the page view to the next page, Level2.
                    game.Run("drag " + Stats + "LevelMessage/pageView -600 0");
                    List<string> shown = game.Run("show");
                    string page = Stats + "LevelMessage/pageView/Viewport/Content/Level2/";
                    // Worked figures for the eleven games: the best is 61 s (01:01), and the mean
                    // (61+…+71)/11 = 726/11 = 66 s prints as 01:06.
                    Assert.Contains(page + "Level2_1/Level2_1_1 Text \"11\"", shown);
                    Assert.Contains(page + "Level2_3 Text \"11\"", shown);
                    Assert.Contains(page + "Level2_4/Level2_4_0 Text \"01:01\"", shown);
                    Assert.Contains(page + "Level2_5/Level2_5_0 Text \"01:06\"", shown);
                    // The latest game, the 71-second one (01:11), heads the list, and only ten
                    // rows are loaded at first.
                    Assert.Contains(Rows + "Record(Clone)/Record(Clone)_1 Text \"01:11\"", shown);
                    Assert.Equal(10, shown.Count(l => l.StartsWith(Rows) && l.EndsWith("_3 Button")));
                    // The drag takes the node path without its trailing slash; dragging the list
                    // up loads its next page, bringing the eleventh row.
                    game.Run("drag " + Rows.TrimEnd('/') + " 0 300");
                    shown = game.Run("show");
                    Assert.Equal(11, shown.Count(l => l.StartsWith(Rows) && l.EndsWith("_3 Button")));
                    // The eleventh row is the earliest game, the 61-second one (01:01).
                    Assert.Contains(Rows + "Record(Clone)#11/Record(Clone)_0 Text \"11\"", shown);
                    Assert.Contains(Rows + "Record(Clone)#11/Record(Clone)_1 Text \"01:01\"", shown);

                    game.Run("click Normal/Statistics_Panel(Clone)/RetBtn");
                    game.Run("click " + Main + "ToBadgeBtn");
                    // A "#n" suffix names the nth sibling printed under the same name; this opens
                    // a medal of the second medal type.
                    game.Run("click Normal/Badge_Panel(Clone)/ScrollView/Viewport/Content/MedalType(Clone)#2/MedalType(Clone)_0/Viewport/Content/Medal(Clone)");
                    game.Run("drag Normal/BadgeDetail_Panel(Clone)/Panel/MedalLayout/PageView -600 0");
                    // Turning to the next medal claims it, so its receive date is today's local
                    // date.
                    Assert.Contains("Normal/BadgeDetail_Panel(Clone)/ReceiveDate Text \"" + DateTime.Now.ToString("yyyy.MM.dd") + " 获得\"", game.Run("show"));
                    game.Run("click Normal/BadgeDetail_Panel(Clone)/ShareBtn");
                    Assert.Contains("PopUp/ShareBadge_Panel(Clone)/ShareBG/Name Text \"难度闯关2阶徽章\"", game.Run("show"));
                }
            }
        }

        /// <summary>A won game makes two medals due: the badge list counts them, the detail page of
        /// one claims it, and its share page shows it; on the home page the other still waits.</summary>
        [Fact]
        public void ADueMedalIsClaimedOnItsDetailPage()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = GuestOf(url, "profile-badges"))
            {
                server.AddGameStatistics(server.AccountOf("yk:profile-badges"), 1, 1, 100, 0, 0);
                game.Run("click " + Main + "ToBadgeBtn");
                // MedalNum counts the medals due after the one seeded win.
                Assert.Contains("Normal/Badge_Panel(Clone)/MedalNum Text \"2\"", game.Run("show"));
                game.Run("click Normal/Badge_Panel(Clone)/ScrollView/Viewport/Content/MedalType(Clone)#2/MedalType(Clone)_0/Viewport/Content/Medal(Clone)");
                string detail = "Normal/BadgeDetail_Panel(Clone)/";
                List<string> shown = game.Run("show");
                Assert.Contains(detail + "ReceiveDate Text \"" + DateTime.Now.ToString("yyyy.MM.dd") + " 获得\"", shown);
                Assert.Contains(detail + "ReceiveSum Text \"已有1人获得\"", shown);
                game.Run("click " + detail + "ShareBtn");
                Assert.Contains("PopUp/ShareBadge_Panel(Clone)/ShareBG/Name Text \"难度闯关1阶徽章\"", game.Run("show"));
                game.Run("click PopUp/ShareBadge_Panel(Clone)/RetBtn");
                game.Run("click " + detail + "RetBtn");
                game.Run("click Normal/Badge_Panel(Clone)/RetBtn");
                game.Run("click " + Main + "Bar/Bar/My_Btn");
                shown = game.Run("show");
                // Exactly one medal still waits and exactly one shows today's date, the one
                // claimed on the detail page.
                Assert.Single(shown, l => l.EndsWith(" Text \"待点亮\""));
                Assert.Single(shown, l => l.EndsWith(" Text \"" + DateTime.Now.ToString("yyyy.MM.dd") + "\""));
            }
        }

        /// <summary>The target tab lists today's targets; the login target's reward is claimed
        /// once, and a rewarded ad gives diamonds.</summary>
        [Fact]
        public void TheDailyLoginRewardAndAnAdRewardAreClaimed()
        {
            using (Game game = new Game())
            {
                string row = Main + "Target/PageScrollView/Viewport/Content/DailyChallengeImg(Clone)/";
                game.Run("click " + Main + "Bar/Bar/Goals_Btn");
                List<string> shown = game.Run("show");
                // The tip text is printed with its rich-text color markup as it stands.
                Assert.Contains(row + "TipsText Text \"每日登录<color=#ff8e5e> 1/1 </color>\"", shown);
                Assert.Contains(row + "DailyChallengeStatusButton Button", shown);
                game.Run("click " + row + "DailyChallengeStatusButton");
                shown = game.Run("show");
                Assert.Contains(Tip + "\"领取成功\"", shown);
                // After the claim the status button is no longer printed as a Button, so the
                // reward can't be claimed twice.
                Assert.DoesNotContain(row + "DailyChallengeStatusButton Button", shown);
                game.Run("click " + Main + "Target/WatchADImg/WatchBtn");
                shown = game.Run("show");
                Assert.Contains(Tip + "\"钻石+10\"", shown);
                // One watched ad lowers the remaining count to 4.
                Assert.Contains(Main + "Target/WatchADImg/RemainNum Text \"4\"", shown);
                game.Run("click " + Main + "Bar/Bar/My_Btn");
                // A fresh account starts with 20 diamonds, as the course tests show, so 35 is
                // those 20 plus the ad's 10 plus the login reward's 5.
                Assert.Contains(Main + "Mine/MyLayout/Panel/MineLayout/Text/Money Text \"35\"", game.Run("show"));
            }
        }

        /// <summary>The code "whosyourdaddy" turns the debug overlay on: its button opens the panel,
        /// which shows the captured log and moves the server's test clock a day on.</summary>
        [Fact]
        public void TheDebugOverlayOpensAndMovesTheTestClock()
        {
            using (Game game = new Game())
            {
                const string Code = "Normal/InvitationCode_Panel(Clone)/";
                game.Run("click " + Main + "Bar/Bar/My_Btn");
                game.Run("click " + Main + "Mine/Scroll View/Viewport/Content/InvitationLayout/inputBtn");
                // The code goes into the invitation panel's input field, whose node is named
                // NickName.
                game.Run("type " + Code + "NickName whosyourdaddy");
                game.Run("click " + Code + "SaveNameBtn");
                game.Run("click Log/showButton");
                // Before any change the overlay's virtual time equals today's local date.
                Assert.Contains("Log/ALL/XNTime Text \"虚拟时间：" + DateTime.Now.ToString("yyyy-MM-dd") + "\"", game.Run("show"));
                game.Run("click Log/ALL/AddBtn");
                List<string> shown = game.Run("show");
                Assert.Contains("Log/ALL/XNTime Text \"虚拟时间：" + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + "\"", shown);
                // The overlay's log view holds at least one captured line containing 新建的时间.
                Assert.Contains(shown, l => l.StartsWith("Log/ALL/LogView/Viewport/Content/") && l.Contains("新建的时间"));
            }
        }

        /// <summary>The newer version of the server's data brings up the update dialog, whose update
        /// button opens the server's download page; once the server requires it, the dialog can't
        /// be put off. The server choice the debug overlay stored at the first start doesn't take the
        /// restart away from the server stand-in.</summary>
        [Fact]
        public void TheUpdateDialogShowsWhenTheServerHasANewerVersion()
        {
            const string Dialog = "MustUpdate/WriteBG/";
            string url = Game.NoServer();
            string dir = Game.NewDir();
            JsonData offer = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gamedata", "version.json")));
            using (GameServer.Server server = Game.StartServer(url))
            {
                using (Game game = new Game(url, dir))
                {
                    List<string> shown = game.Run("show");
                    Assert.Contains(Dialog + "Title/Text Text \"" + offer["latest"] + "\"", shown);
                    Assert.Contains(Dialog + "AB/No Button", shown);
                    Assert.Contains(game.Run("click " + Dialog + "AB/Exit"), l => l == "log: OpenURL " + url + offer["url"]);
                    game.Run("click " + Dialog + "AB/No");
                    // After the dialog is put off, none of its lines are printed.
                    Assert.DoesNotContain(game.Run("show"), l => l.StartsWith(Dialog));
                    game.Run("quit");
                }
                // After this the second boot's dialog has no put-off button, which the asserts
                // below check.
                server.PublishVersion("1.5.0", "1.5.0", "");
                using (Game again = new Game(url, dir))
                {
                    List<string> shown = again.Run("show");
                    Assert.Contains(Dialog + "AB/Exit Button", shown);
                    Assert.DoesNotContain(Dialog + "AB/No Button", shown);
                    Assert.Contains(Main + "Bar/Bar/Play_Btn Toggle on", shown);
                }
                // dir was passed in, so neither game deleted it on Dispose.
                Game.DeleteData(dir);
            }
        }
    }
}
