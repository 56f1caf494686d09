// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the
// backtracking search that gives a board's solution.
namespace SudokuSolver.Core.Solvers
{
    /// <summary>
    /// Plain backtracking over the 81 cells (fewest-candidates cell first).
    /// </summary>
    public static class SudokuBacktracker
    {
        /// <summary>
        /// First solution of the board (81 digits row-major, 0 = empty), or null when the board
        /// has none (including when its digits already clash).
        /// </summary>
        public static int[] Solve(int[] values)
        {
            int[] grid;
            if (!Prepare(values, out grid)) return null;
            int[] first = null;
            Search(grid, ref first, 1, new int[1]);
            return first;
        }

        /// <summary>Number of solutions, counting no further than limit.</summary>
        public static int CountSolutions(int[] values, int limit)
        {
            int[] grid;
            if (!Prepare(values, out grid)) return 0;
            int[] first = null;
            var found = new int[1];
            Search(grid, ref first, limit, found);
            return found[0];
        }

        private static bool Prepare(int[] values, out int[] grid)
        {
            grid = null;
            if (values == null || values.Length != 81) return false;
            grid = new int[81];
            for (int i = 0; i < 81; i++)
            {
                int v = values[i];
                if (v < 0 || v > 9) return false;
                grid[i] = v;
            }
            for (int i = 0; i < 81; i++)
            {
                if (grid[i] == 0) continue;
                foreach (int p in BoardState.Peers[i]) if (grid[p] == grid[i]) return false;
            }
            return true;
        }

        private static int Allowed(int[] grid, int i)
        {
            int used = 0;
            foreach (int p in BoardState.Peers[i]) if (grid[p] != 0) used |= 1 << (grid[p] - 1);
            return ~used & 0x1FF;
        }

        private static bool Search(int[] grid, ref int[] first, int limit, int[] found)
        {
            int best = -1, bestMask = 0, bestCount = 10;
            for (int i = 0; i < 81; i++)
            {
                if (grid[i] != 0) continue;
                int mask = Allowed(grid, i);
                int n = BoardState.Count(mask);
                if (n < bestCount)
                {
                    best = i;
                    bestMask = mask;
                    bestCount = n;
                    if (n == 0) return false;
                    if (n == 1) break;
                }
            }
            if (best < 0)
            {
                found[0]++;
                if (first == null) first = (int[])grid.Clone();
                return found[0] >= limit;
            }
            for (int d = 1; d <= 9; d++)
            {
                if ((bestMask & (1 << (d - 1))) == 0) continue;
                grid[best] = d;
                if (Search(grid, ref first, limit, found))
                {
                    grid[best] = 0;
                    return true;
                }
            }
            grid[best] = 0;
            return false;
        }
    }
}
