// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): finds the
// next deduction on a Puzzle and fills in its hint.
using System.Collections.Generic;
using SudokuSolver.Core;
using SudokuSolver.Core.Solvers;

namespace Kermalis.SudokuSolver.Core
{
    /// <summary>
    /// Finds the single next deduction on a Puzzle: <c>new Solver(puzzle).FindHint()</c>.
    /// Techniques, simplest first: 矩阵排除法, 隐性唯一法, 显性唯一法, 显性数对法, 隐性数对法,
    /// 锁定候选数法_排除法, 锁定候选数法_限定发, 显性数组法, 隐性数组法, XWing, XYWing, XYZWing, YWing,
    /// 双强链, then the chains (shortest first; at equal length XY链, 异数环, XY_Wing, x_Chain).
    /// Every deduction is checked against the board's solution before it is given, and only
    /// one that places a digit or removes a working candidate is given.
    /// </summary>
    public sealed class Solver
    {
        public Solver(Puzzle puzzle)
        {
            Puzzle = puzzle;
        }

        public Puzzle Puzzle { get; }

        /// <summary>
        /// Looks for the next deduction and fills the puzzle's solverWay, solverType, remind
        /// nodes and result(s). Returns false (and clears them) when the board is full, has no
        /// solution, or no technique applies.
        /// </summary>
        public bool FindHint()
        {
            Puzzle.ClearHint();
            if (Puzzle.IsFull || Puzzle.SolutionArray == null) return false;
            var state = new BoardState(Puzzle.ValueArray, Puzzle.CandidateMasks, Puzzle.MarkMasks);
            Hint hint = TechniqueFinder.Find(state, Puzzle.SolutionArray);
            if (hint == null) return false;
            var steps = new List<RemindNode>();
            if (hint.UsesCandidates)
            {
                RemindNode fill = Puzzle.FillStep();
                if (fill != null) steps.Add(fill);
            }
            steps.AddRange(hint.Steps);
            Puzzle.SetHint(SolverWayText.Of(hint.Way), (int)hint.Way, steps, hint.Result, hint.Results);
            return true;
        }
    }
}
