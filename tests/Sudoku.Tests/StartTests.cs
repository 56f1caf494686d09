using System.Linq;
using Xunit;

namespace Sudoku.Tests
{
    public class StartTests
    {
        /// <summary>LoadingUI opens the login screen only once its bar is at 100% and Answer_Panel is
        /// preloaded; with no server the first start's guest login fails and the screen stays.</summary>
        [Fact]
        public void LoadingRunsToFullThenTheLoginScreenOpens()
        {
            using (Game game = new Game(Game.NoServer()))
            {
                var shown = game.Run("show");
                Assert.Contains("Normal/Login_Panel(Clone)/LoginBtn Button", shown);
                Assert.Contains("Normal/Login_Panel(Clone)/Account InputField \"\"", shown);
                Assert.DoesNotContain(shown, l => l.StartsWith("Normal/Loading_Panel(Clone)"));
            }
        }
    }
}
