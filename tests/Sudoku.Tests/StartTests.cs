using System.Linq;
using Xunit;

namespace Sudoku.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingBarRunsToFull()
        {
            using (Game game = new Game())
            {
                var shown = game.Run("show");
                Assert.Contains(shown, l => l.StartsWith("Normal/Loading_Panel(Clone)/loading/Num Text \"100%\""));
            }
        }
    }
}
