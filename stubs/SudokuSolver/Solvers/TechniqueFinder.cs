// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the order
// in which the techniques are tried, and the check that a found deduction changes the board and
// agrees with the solution.
using System;
using System.Collections.Generic;
using System.Linq;
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core.Solvers
{
    internal static class TechniqueFinder
    {
        /// <summary>The finders, simplest first.</summary>
        private static readonly Func<BoardState, IEnumerable<Hint>>[] Finders =
        {
            SinglesFinder.Crosshatch,
            SinglesFinder.HiddenSingle,
            SinglesFinder.NakedSingle,
            SubsetFinder.NakedPair,
            SubsetFinder.HiddenPair,
            SubsetFinder.Claiming,
            SubsetFinder.Pointing,
            SubsetFinder.NakedTriple,
            SubsetFinder.HiddenTriple,
            WingFinder.XWing,
            WingFinder.XYWing,
            WingFinder.XYZWing,
            WingFinder.YWing,
            WingFinder.TwoStrongLinks,
            ChainFinder.Find,
        };

        /// <summary>
        /// The first deduction, by the order above, that places a digit or removes at least one
        /// working candidate, and that agrees with the solution; null if there is none.
        /// </summary>
        public static Hint Find(BoardState s, int[] solution)
        {
            foreach (var finder in Finders)
            {
                foreach (Hint hint in finder(s))
                {
                    int cell, digit;
                    List<int[]> removals;
                    Effect(hint, s, out cell, out digit, out removals);
                    if (cell < 0 && removals.Count == 0) continue;
                    bool sound = cell < 0 || solution[cell] == digit;
                    foreach (int[] r in removals) if (solution[r[0]] == r[1]) sound = false;
                    if (!sound)
                    {
#if SOLVER_STRICT
                        throw new InvalidOperationException("unsound " + hint.Way + ": " + string.Join(" | ", hint.Results));
#else
                        continue;
#endif
                    }
                    return hint;
                }
            }
            return null;
        }

        /// <summary>
        /// What the hint does to the working candidates when its result is applied the way its
        /// drawer applies it: a placement (cell, digit), or the removed (cell, digit) pairs.
        /// </summary>
        public static void Effect(Hint hint, BoardState s, out int cell, out int digit, out List<int[]> removals)
        {
            cell = -1;
            digit = 0;
            removals = new List<int[]>();
            switch (hint.Way)
            {
                case SolverWay.矩阵排除法:
                case SolverWay.隐性唯一法:
                case SolverWay.显性唯一法:
                    Cell target = hint.Result.getCells()[0];
                    cell = target.Point.Where();
                    digit = target.Value;
                    return;
            }
            foreach (RemindNode node in hint.Results)
            {
                foreach (Cell c in node.getCells())
                {
                    int i = c.Point.Where();
                    if (s.Values[i] != 0) continue;
                    IEnumerable<int> listed = node.getCandidates();
                    bool keep = false;
                    if (hint.Way == SolverWay.隐性数对法)
                    {
                        listed = c.Candidates.Take(2).ToArray();
                        keep = true;
                    }
                    else if (hint.Way == SolverWay.隐性数组法 || hint.Way == SolverWay.XY链)
                    {
                        keep = true;
                    }
                    foreach (int d in BoardState.Digits(s.Cand[i]))
                    {
                        if (listed.Contains(d) != keep) removals.Add(new[] { i, d });
                    }
                }
            }
        }
    }
}
