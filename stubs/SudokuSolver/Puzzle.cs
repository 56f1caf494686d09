// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the board
// handed to the solver, and the hint it found, in the shape the hint drawers read.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SudokuSolver.Core;
using SudokuSolver.Core.Solvers;

namespace Kermalis.SudokuSolver.Core
{
    /// <summary>
    /// A 9x9 board as the player sees it, and the hint the Solver found on it.
    ///
    /// Build one per hint request: <c>new Puzzle(values, marks)</c>, then
    /// <c>new Solver(puzzle).FindHint()</c>; read the hint from solverWay, solverType,
    /// getRemindNodes(), getResultRemind() and getResultReminds().
    ///
    /// Working candidates (<see cref="Candidates"/>): for an empty cell without marks, the digits
    /// absent from its row, column and box; for an empty cell with marks, those marks that are
    /// such digits - plus the cell's solution digit when the player had wrongly taken it away.
    /// The solver works on these. The board shows them before drawing the hint: step 0 of
    /// getRemindNodes() then says so (type "initCandidates" when no empty cell had any mark,
    /// else "mustAmend" when the working candidates hold a digit the marks of a cell lack; its
    /// cells are those cells). The placement technique 矩阵排除法 works on the placed digits only
    /// and has no step 0.
    ///
    /// Steps and results per technique (solverType = (int)SolverWay.X):
    /// - 矩阵排除法: steps "区块原因" (cells ruling out the digit in another box; info read aloud),
    ///   "区块" (that box's cells left for the digit), "共同作用范围" (the rows/columns holding the
    ///   digit that cross the target box, and the 区块 lines), "其他原因" (the box's filled cells);
    ///   result cells[0] = target cell with Value = digit to place.
    /// - 隐性唯一法: step type = unit name ("B3宫" / "R2行" / "C7列"), its nine cells; result as above.
    /// - 显性唯一法: step with the cell; result as above.
    /// - 显性数对法 / 显性数组法: step cells = the 2/3 cells, candidates = the digits; result =
    ///   cells of the unit (row, column, box order as the drawer picks it) losing them.
    /// - 隐性数对法 / 隐性数组法: step type "R"/"C"/"B", cells, digits; result = the same cells,
    ///   candidates = the digits kept (all other candidates of the cells go; for the pair the
    ///   result cells' Candidates list the two kept digits first).
    /// - 锁定候选数法_排除法: step type "R"/"C", the line's cells holding the digit (all in one box);
    ///   result = the box's other cells holding it. 锁定候选数法_限定发: step type "B", the box's
    ///   cells holding the digit (on one line); result = at least two cells of that line outside
    ///   the box (the ones holding the digit, padded with one more cell of the line if needed).
    /// - XWing: 4 cells, c0-c1 and c3-c2 strong, c1-c3 and c2-c0 weak. XYWing: pivot, wing, wing.
    ///   XYZWing: wing, pivot, wing. YWing: wing, wing, link end seen by wing 0, link end seen by
    ///   wing 1, candidates = {digit removed}. 双强链: A=B-C=D. Results: cells losing candidates[0].
    /// - 异数环, XY链, x_Chain, XY_Wing (drawn by 异数): no technique step; the chain is carried by
    ///   the result node(s) (getInfo link list, getType formula), which the drawer appends as its
    ///   last step. XY链's result candidates are the digit kept, the others' the digit removed.
    ///   x_Chain may have several results (getResultRemind() null, getResultReminds() one per
    ///   digit).
    /// </summary>
    public sealed class Puzzle
    {
        private readonly int[] values = new int[81];
        private readonly int[] markMasks = new int[81];
        private readonly int[] candMasks = new int[81];
        private readonly int[] solution;
        private Collection<RemindNode> remindNodes = new Collection<RemindNode>();
        private RemindNode resultRemind;
        private Collection<RemindNode> resultReminds;

        /// <param name="values">81 digits, row-major (index = row * 9 + column), 0 = empty.</param>
        /// <param name="marks">[81, 9] the player's pencil marks: marks[cell, digit - 1] = 1 when
        /// shown. May be null (no marks).</param>
        public Puzzle(int[] values, int[,] marks)
        {
            if (values == null || values.Length != 81) throw new ArgumentException("values must hold 81 digits", "values");
            if (marks != null && (marks.GetLength(0) != 81 || marks.GetLength(1) != 9)) throw new ArgumentException("marks must be [81, 9]", "marks");
            for (int i = 0; i < 81; i++)
            {
                int v = values[i];
                if (v < 0 || v > 9) throw new ArgumentException("digits are 0..9", "values");
                this.values[i] = v;
                if (marks != null && v == 0)
                {
                    for (int d = 0; d < 9; d++) if (marks[i, d] != 0) markMasks[i] |= 1 << d;
                }
            }
            solution = SudokuBacktracker.Solve(this.values);
            for (int i = 0; i < 81; i++)
            {
                if (this.values[i] != 0) continue;
                int used = 0;
                foreach (int p in BoardState.Peers[i]) if (this.values[p] != 0) used |= 1 << (this.values[p] - 1);
                int basic = ~used & 0x1FF;
                if (markMasks[i] == 0)
                {
                    candMasks[i] = basic;
                }
                else
                {
                    candMasks[i] = markMasks[i] & basic;
                    if (solution != null) candMasks[i] |= 1 << (solution[i] - 1);
                }
            }
            solverWay = "";
        }

        /// <summary>Player-facing name of the technique found (the hint title), "" if none.</summary>
        public string solverWay { get; internal set; }

        /// <summary>(int)SolverWay of the technique found, 0 (SolverWay.None) if none.</summary>
        public int solverType { get; internal set; }

        /// <summary>The board's digits (a copy).</summary>
        public int[] Values
        {
            get { return (int[])values.Clone(); }
        }

        /// <summary>
        /// The working candidates, [81, 9]: 1 where digit (slot + 1) is a candidate of the cell
        /// (all 0 for a filled cell). A new array on every read.
        /// </summary>
        public int[,] Candidates
        {
            get
            {
                var result = new int[81, 9];
                for (int i = 0; i < 81; i++)
                    for (int d = 0; d < 9; d++)
                        if ((candMasks[i] & (1 << d)) != 0) result[i, d] = 1;
                return result;
            }
        }

        /// <summary>The board's solution (a copy), or null when it has none.</summary>
        public int[] Solution
        {
            get { return solution == null ? null : (int[])solution.Clone(); }
        }

        /// <summary>True when every cell holds a digit.</summary>
        public bool IsFull
        {
            get { return Array.IndexOf(values, 0) < 0; }
        }

        /// <summary>Explanation steps of the hint found (optional step 0, then the technique's).</summary>
        public Collection<RemindNode> getRemindNodes()
        {
            return remindNodes;
        }

        /// <summary>The conclusion; null when there is none or when getResultReminds() holds several.</summary>
        public RemindNode getResultRemind()
        {
            return resultRemind;
        }

        /// <summary>All conclusions (one for most techniques), null when no hint was found.</summary>
        public Collection<RemindNode> getResultReminds()
        {
            return resultReminds;
        }

        internal int[] ValueArray { get { return values; } }
        internal int[] MarkMasks { get { return markMasks; } }
        internal int[] CandidateMasks { get { return candMasks; } }
        internal int[] SolutionArray { get { return solution; } }

        internal void ClearHint()
        {
            solverWay = "";
            solverType = 0;
            remindNodes = new Collection<RemindNode>();
            resultRemind = null;
            resultReminds = null;
        }

        internal void SetHint(string way, int type, IList<RemindNode> steps, RemindNode result, IList<RemindNode> results)
        {
            solverWay = way;
            solverType = type;
            remindNodes = new Collection<RemindNode>(new List<RemindNode>(steps));
            resultRemind = result;
            resultReminds = new Collection<RemindNode>(new List<RemindNode>(results));
        }

        /// <summary>
        /// Step 0 for a hint that needs the candidates shown: "initCandidates" when no empty cell
        /// has a mark, "mustAmend" when some cell's marks lack a working candidate, else null.
        /// </summary>
        internal RemindNode FillStep()
        {
            bool anyMarks = false;
            for (int i = 0; i < 81; i++) if (values[i] == 0 && markMasks[i] != 0) anyMarks = true;
            var cells = new List<Cell>();
            for (int i = 0; i < 81; i++)
            {
                if (values[i] == 0 && (candMasks[i] & ~markMasks[i]) != 0)
                    cells.Add(new Cell(i, 0, BoardState.Digits(candMasks[i])));
            }
            if (cells.Count == 0) return null;
            if (!anyMarks)
                return new RemindNode("initCandidates", cells.ToArray(), new int[0], "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
            return new RemindNode("mustAmend", cells.ToArray(), new int[0], "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
        }
    }
}
