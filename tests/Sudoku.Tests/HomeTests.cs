using System.Linq;
using Xunit;

namespace Sudoku.Tests
{
    public class HomeTests
    {
        const string Bar = "Normal/Main_Panel(Clone)/Bar/Bar/";
        const string Title = "Normal/Main_Panel(Clone)/Titel/Name Text ";

        /// <summary>A first start logs in as a guest by itself and opens the home screen; each of its
        /// five tabs is reached from the bar.</summary>
        [Fact]
        public void FirstStartLogsInAsGuestAndTheHomeTabsOpen()
        {
            using (Game game = new Game())
            {
                var shown = game.Run("show");
                Assert.Contains(Bar + "Play_Btn Toggle on", shown);
                Assert.Contains(shown, l => l.StartsWith("Normal/Main_Panel(Clone)/Mine/MyLayout/Panel/MineLayout/NickName Text \"数独玩家"));
                string[] tabs = { "Course_Btn", "Tool_Btn", "Goals_Btn", "My_Btn" };
                string[] names = { "课程", "工具", "目标", "我的" };
                for (int i = 0; i < tabs.Length; i++)
                {
                    game.Run("click " + Bar + tabs[i]);
                    Assert.Contains(Title + "\"" + names[i] + "\"", game.Run("show"));
                }
                Assert.DoesNotContain(game.Output, l => l.StartsWith("exception:"));
            }
        }
    }
}
