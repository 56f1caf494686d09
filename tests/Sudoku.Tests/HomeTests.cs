using System.IO;
using System.Linq;
using Xunit;

namespace Sudoku.Tests
{
    public class HomeTests
    {
        const string Login = "Normal/Login_Panel(Clone)/";
        const string Bar = "Normal/Main_Panel(Clone)/Bar/Bar/";
        const string Title = "Normal/Main_Panel(Clone)/Titel/Name Text ";
        const string NickName = "Normal/Main_Panel(Clone)/Mine/MyLayout/Panel/MineLayout/NickName Text ";

        /// <summary>The first start found no server, so the login screen stayed; the guest button,
        /// once the agreement is ticked, asks for confirmation and logs in.</summary>
        [Fact]
        public void GuestButtonAndItsConfirmationLogIn()
        {
            string url = Game.NoServer();
            using (Game game = new Game(url))
            using (Game.StartServer(url))
            {
                game.Run("click " + Login + "YKBtn");
                Assert.Contains(game.Run("show"), l => l.StartsWith(Login + "LoginBtn"));
                game.Run("click " + Login + "Toggle");
                game.Run("click " + Login + "YKBtn");
                Assert.Contains("PopUp/YKLogin_Panel(Clone)/WriteBG/Sure Button", game.Run("show"));
                game.Run("click PopUp/YKLogin_Panel(Clone)/WriteBG/Sure");
                var shown = game.Run("show");
                Assert.Contains(Bar + "Play_Btn Toggle on", shown);
                Assert.DoesNotContain(shown, l => l.StartsWith(Login));
            }
        }

        /// <summary>A first start logs in as a guest by itself and opens the home screen, whose
        /// banners are kept as pictures in the data folder; each of its five tabs is reached from
        /// the bar.</summary>
        [Fact]
        public void HomeTabsOpenFromTheBar()
        {
            using (Game game = new Game())
            {
                Assert.Contains(Bar + "Play_Btn Toggle on", game.Run("show"));
                Assert.NotEmpty(Directory.GetFiles(game.DataDir, "*.png"));
                string[] tabs = { "Course_Btn", "Tool_Btn", "Goals_Btn", "My_Btn" };
                string[] names = { "课程", "工具", "目标", "我的" };
                for (int i = 0; i < tabs.Length; i++)
                {
                    game.Run("click " + Bar + tabs[i]);
                    Assert.Contains(Title + "\"" + names[i] + "\"", game.Run("show"));
                }
                Game.NoExceptions(game);
            }
        }

        /// <summary>Starting again with the saved login goes straight to the home screen of the same account.</summary>
        [Fact]
        public void RestartGoesInWithTheSavedLogin()
        {
            string url = Game.NoServer();
            using (Game.StartServer(url))
            {
                string dir;
                string name;
                using (Game first = new Game(url, Game.NewDir()))
                {
                    dir = first.DataDir;
                    name = first.Run("show").Single(l => l.StartsWith(NickName));
                    first.Run("quit");
                }
                using (Game again = new Game(url, dir))
                {
                    Assert.Contains(name, again.Run("show"));
                }
                Game.DeleteData(dir);
            }
        }
    }
}
