using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The territory war (领地争夺战, War_Panel), each job from the player's start on the maps of
    /// the server stand-in's data/war.json.
    /// </summary>
    public class WarTests
    {
        const string Banner = "click Normal/Main_Panel(Clone)/Game/HomepageView/Viewport/Content/New Game Object#3";
        const string War = "Normal/War_Panel(Clone)/";
        const string Popup = War + "BG2/kuang/";
        const string Four = "Normal/FourPanel(Clone)/";
        const string Results = "Normal/WarGameResults_Panel(Clone)/";
        const string Lists = "Normal/WarList_Panel(Clone)/";
        const string Ranks = Lists + "Ranking/AllView/Viewport/Content/Content_2/JiFenLine(Clone)";
        const string Maps = "Normal/WarMapList_Panel(Clone)/Ranking/AllView/Viewport/Content/Content_2/WarMapButton(Clone)";
        const string Tip = "Error_Tips/Text Text ";
        const string Me = "数独玩家100001";

        /// <summary>A tap on map cell (x, y) (y from the bottom row) with the camera centred on
        /// (centreX, centreY) at size 15: 64 pixels a cell on the 1080×1920 screen.</summary>
        static string Tap(float centreX, float centreY, int x, int y)
        {
            return "click " + War + "War_Map_Touch " + (540 + (x + 0.5f - centreX) * 64).ToString(CultureInfo.InvariantCulture) + " " + (960 + (y + 0.5f - centreY) * 64).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Runs a command and shows the screen after it.</summary>
        static List<string> Do(Game game, string command)
        {
            game.Run(command);
            return game.Run("show");
        }

        /// <summary>Plays a 4×4 puzzle of data/smallboard.json to its end.</summary>
        static List<string> PlayFour(Game game, string libraryId)
        {
            var (info, answer) = Game.Puzzle("smallboard.json", libraryId);
            game.Fill(Four, Four + "Sudoku_Checkerboard_Four/Sudoku_Checkerboard_Down/Sudoku_Num/Sudoku_Num_", info, answer, 16);
            return game.Run("show");
        }

        /// <summary>The banner opens the running map; a tapped cell shows its game, holder and
        /// cost; its challenge plays the cell's 四宫 puzzle to the end, the results show the win and
        /// its chest, and the map counts the cell as the player's. A cell costing more action
        /// points than left opens the recovery popup, whose ad gives points back; a challenge left
        /// unfinished is spent. The ranking and the reward tiers list the map's. A 六宫 game
        /// after the map's has its auto notes.</summary>
        [Fact]
        public void ACellIsWonOnTheMapAndActionPointsAreRecovered()
        {
            using (Game game = new Game())
            {
                var map = Do(game, Banner);
                Assert.Contains(War + "Titel/Name Text \"中原逐鹿\"", map);
                Assert.Contains(War + "Bar/Bar/Power Text \"行动力：3\"", map);
                Assert.Contains(War + "Bar/Bar/Win Text \"战绩：0格\"", map);
                // The blank prefab holds the recovery popup open: it is closed as the prefab has it.
                game.Run("click " + War + "BG3/BG3_0");

                var cell = Do(game, Tap(3, 4, 1, 6));
                Assert.Contains(Popup + "Type/Text Text \"四宫数独\"", cell);
                Assert.Contains(Popup + "Who/Text Text \"--\"", cell);
                Assert.Contains(Popup + "WillUse/WillUse_0 Text \"1点行动力\"", cell);
                game.Run("click " + Popup + "all_button/Btn0");
                var results = PlayFour(game, "F5-1");
                Assert.Contains(Results + "Production/Difficulty/Date Text \"入门\"", results);
                Assert.Contains(Tip + "\"获得10钻石\"", Do(game, "click " + Results + "Box"));
                map = Do(game, "click " + Results + "CloseBtn");
                Assert.Contains(War + "Bar/Bar/Win Text \"战绩：1格\"", map);
                Assert.Contains(War + "Bar/Bar/Power Text \"行动力：2\"", map);
                cell = Do(game, Tap(3, 4, 2, 5));
                Assert.Contains(Popup + "Who/Text Text \"" + Me + "\"", cell);
                Assert.Contains(Popup + "all_button/Btn3 Button", cell);
                Assert.DoesNotContain(Popup + "all_button/Btn0 Button", cell);

                Assert.Contains(Popup + "WillUse/WillUse_0 Text \"3点行动力\"", Do(game, Tap(3, 4, 4, 1)));
                var popup = Do(game, "click " + Popup + "all_button/Btn0");
                Assert.DoesNotContain(popup, l => l.StartsWith(Popup));
                Assert.Contains(War + "BG3/kuang/Btn0 Button", popup);
                popup = Do(game, "click " + War + "BG3/kuang/Btn0");
                Assert.Contains(Tip + "\"行动力+5\"", popup);
                Assert.Contains(War + "Bar/Bar/Power Text \"行动力：7\"", popup);
                Assert.DoesNotContain(War + "BG3/kuang/Btn0 Button", popup);
                game.Run(Tap(3, 4, 4, 1));
                Assert.Contains("Normal/SixPanel(Clone)/Titel/Name Text \"六宫数独\"", Do(game, "click " + Popup + "all_button/Btn0"));
                map = Do(game, "click Normal/SixPanel(Clone)/Titel/return_Button");
                Assert.Contains(War + "Bar/Bar/Power Text \"行动力：4\"", map);
                Assert.Contains(Popup + "all_button/Btn2 Button", Do(game, Tap(3, 4, 4, 1)));

                var ranking = Do(game, "click " + War + "Titel/Bang");
                Assert.Contains(Ranks + "/JiFenLine(Clone)_0/JiFenLine(Clone)_0_1 Text \"数独达人\"", ranking);
                Assert.Contains(Ranks + "/JiFenLine(Clone)_0/JiFenLine(Clone)_0_2 Text \"2\"", ranking);
                Assert.Contains(Ranks + "#2/JiFenLine(Clone)_0/JiFenLine(Clone)_0_1 Text \"" + Me + "\"", ranking);
                Assert.Contains(Lists + "Myjifen/Title/Title_0 Text \"2\"", ranking);
                Assert.Contains(Lists + "Myjifen/Title/Title_2 Text \"1\"", ranking);
                var rewards = Do(game, "click " + Lists + "Challenge_Date/Challenge_Toggle_View/Viewport/Content/1");
                string tiers = Lists + "Awards/AllView/Viewport/Content/Content_2/Warjiang(Clone)";
                Assert.Contains(tiers + "/Warjiang(Clone)_0 Text \"第1名\"", rewards);
                Assert.Contains(tiers + "#3/Warjiang(Clone)_1 Text \"10钻石\"", rewards);

                game.Run("click " + Lists + "Titel/RetBtn");
                game.Run("click " + War + "Titel/RetBtn");
                game.Run("click Normal/Main_Panel(Clone)/Special_Soduko_Btn");
                game.Run("click Normal/SpecialPanel(Clone)/StarView/Viewport/Content/Final/SixBtn");
                game.Run("click Normal/SpecialPanel(Clone)/Scroll View/Viewport/Content/Content_1/Special_Button(Clone)");
                game.Run("click Normal/SpecialSelectPanel(Clone)/Level_Page/Scroll View/Viewport/Content/Level_Btn_1");
                game.Run("click Normal/Answer_Table_Panel(Clone)/Panel/Scroll View/Viewport/Content/Answer_Btn(Clone)");
                Assert.Contains("Normal/SixPanel(Clone)/Array_Button/Button_Note Button", game.Run("show"));
            }
        }

        /// <summary>The map list offers both maps and switches to the small one; its held cell is
        /// taken by a faster time (the results compare it with the holder's) and its free cell
        /// after it, which finishes the map: refreshed, the map's ranking hands out its reward, and
        /// refreshed again, does not offer it a second time. With the server gone, a refresh
        /// fails: the loading screen ends and the map closes.</summary>
        [Fact]
        public void AMapChosenFromTheListIsTakenWholeAndPaysItsRewardOnce()
        {
            string url = Game.NoServer();
            using (GameServer.Server server = Game.StartServer(url))
            using (Game game = new Game(url))
            {
                game.Run(Banner);
                var list = Do(game, "click " + War + "Titel/Name");
                Assert.Contains(Maps + "/WarMapButton(Clone)_0 Text \"中原逐鹿\"", list);
                Assert.Contains(Maps + "#2/WarMapButton(Clone)_0 Text \"小岛之争\"", list);
                var map = Do(game, "click " + Maps + "#2");
                Assert.Contains(War + "Titel/Name Text \"小岛之争\"", map);
                Assert.Contains(War + "Bar/Bar/Power Text \"行动力：3\"", map);

                var cell = Do(game, Tap(2, 1, 2, 0));
                Assert.Contains(Popup + "Who/Text Text \"岛主\"", cell);
                Assert.Contains(Popup + "WillUse/WillUse_0 Text \"2点行动力\"", cell);
                game.Run("click " + Popup + "all_button/Btn0");
                var results = PlayFour(game, "F5-2");
                Assert.Contains(Results + "AllKuang/MyKuang/WinLoseTips Text \"你成功占领了岛主领地，继续加油，做数独王者！\"", results);
                Assert.Contains(Results + "AllKuang/PlayerKuang/time Text \"50:00\"", results);
                game.Run("click " + Results + "CloseBtn");
                Assert.Contains(Popup + "WillUse/WillUse_0 Text \"1点行动力\"", Do(game, Tap(2, 1, 0, 0)));
                game.Run("click " + Popup + "all_button/Btn0");
                PlayFour(game, "F5-1");
                Assert.Contains(War + "Bar/Bar/Win Text \"战绩：2格\"", Do(game, "click " + Results + "CloseBtn"));

                game.Run("click " + War + "Bar/Bar/UpdateBtn");
                Assert.Contains(Lists + "Titel/GiftBtn Button", Do(game, "click " + War + "Titel/Bang"));
                var claimed = Do(game, "click " + Lists + "Titel/GiftBtn");
                Assert.Contains(Tip + "\"领取成功\"", claimed);
                Assert.DoesNotContain(Lists + "Titel/GiftBtn Button", claimed);
                game.Run("click " + Lists + "Titel/RetBtn");
                game.Run("wait 30");
                game.Run("click " + War + "Bar/Bar/UpdateBtn");
                Assert.DoesNotContain(Lists + "Titel/GiftBtn Button", Do(game, "click " + War + "Titel/Bang"));

                server.Dispose();
                game.Run("click " + Lists + "Titel/RetBtn");
                game.Run("wait 30");
                game.Run("click " + War + "Bar/Bar/UpdateBtn");
                Assert.DoesNotContain(Do(game, "click " + War + "Titel/RetBtn"), l => l.StartsWith(War));
            }
        }
    }
}
