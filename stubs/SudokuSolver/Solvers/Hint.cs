// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): one found
// deduction with its explanation steps and conclusion(s).
using System.Collections.Generic;

namespace SudokuSolver.Core.Solvers
{
    /// <summary>
    /// A deduction a finder found: the technique, its explanation steps (without the candidate
    /// fill step, which the Solver puts in front) and the result node(s).
    /// </summary>
    internal sealed class Hint
    {
        public SolverWay Way;
        /// <summary>False for 矩阵排除法, which works on the placed digits only and gets no fill step.</summary>
        public bool UsesCandidates = true;
        public readonly List<RemindNode> Steps = new List<RemindNode>();
        /// <summary>The single result (null when Results holds several).</summary>
        public RemindNode Result;
        /// <summary>All results (the chains may have several, one per removed digit).</summary>
        public readonly List<RemindNode> Results = new List<RemindNode>();

        public Hint(SolverWay way)
        {
            Way = way;
        }

        public void SetResult(RemindNode result)
        {
            Result = result;
            Results.Clear();
            Results.Add(result);
        }

        public void SetResults(List<RemindNode> results)
        {
            Results.Clear();
            Results.AddRange(results);
            Result = results.Count == 1 ? results[0] : null;
        }
    }

    /// <summary>Player-facing names of the techniques (Puzzle.solverWay).</summary>
    public static class SolverWayText
    {
        public static string Of(SolverWay way)
        {
            switch (way)
            {
                case SolverWay.矩阵排除法: return "矩阵排除法";
                case SolverWay.隐性唯一法: return "隐性唯一法";
                case SolverWay.显性唯一法: return "显性唯一法";
                case SolverWay.显性数对法: return "显性数对法";
                case SolverWay.隐性数对法: return "隐性数对法";
                case SolverWay.锁定候选数法_排除法: return "锁定候选数法（区域排除法）";
                case SolverWay.锁定候选数法_限定发: return "锁定候选数法（限定法）";
                case SolverWay.显性数组法: return "显性数组法";
                case SolverWay.隐性数组法: return "隐性数组法";
                case SolverWay.XWing: return "X-Wing";
                case SolverWay.XYWing: return "XY-Wing";
                case SolverWay.XYZWing: return "XYZ-Wing";
                case SolverWay.YWing: return "Y-Wing";
                case SolverWay.双强链: return "双强链";
                case SolverWay.异数环: return "异数链";
                case SolverWay.XY链: return "XY链";
                case SolverWay.x_Chain: return "异数环";
                case SolverWay.XY_Wing: return "XY-Wing链";
                default: return "";
            }
        }
    }
}
