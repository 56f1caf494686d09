// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the hint
// node the drawers read and the technique codes of Puzzle.solverType.
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core
{
    /// <summary>
    /// The techniques the solver finds, one per drawer of Sudoku_Checkerboard;
    /// Puzzle.solverType is (int) of one of these. The member names are the drawers' names
    /// (the four chain kinds are all drawn by 异数).
    /// </summary>
    public enum SolverWay
    {
        /// <summary>No hint found.</summary>
        None = 0,
        /// <summary>Placement: a digit's only place in a box by cross-hatching (placed digits and 区块).</summary>
        矩阵排除法 = 1,
        /// <summary>Placement: hidden single in a box, row or column.</summary>
        隐性唯一法 = 2,
        /// <summary>Placement: naked single.</summary>
        显性唯一法 = 3,
        /// <summary>Naked pair.</summary>
        显性数对法 = 4,
        /// <summary>Hidden pair.</summary>
        隐性数对法 = 5,
        /// <summary>Locked candidates, row/column to box (claiming).</summary>
        锁定候选数法_排除法 = 6,
        /// <summary>Locked candidates, box to row/column (pointing).</summary>
        锁定候选数法_限定发 = 7,
        /// <summary>Naked triple.</summary>
        显性数组法 = 8,
        /// <summary>Hidden triple.</summary>
        隐性数组法 = 9,
        XWing = 10,
        XYWing = 11,
        XYZWing = 12,
        /// <summary>Two bivalue cells with the same two digits joined by a strong link (W-wing).</summary>
        YWing = 13,
        /// <summary>Two strong links of one digit joined by a weak link.</summary>
        双强链 = 14,
        /// <summary>Chain (drawn by 异数): open alternating chain whose two ends are the same digit.</summary>
        异数环 = 15,
        /// <summary>Chain (drawn by 异数): loop whose two strong links meet in one candidate, which is true.</summary>
        XY链 = 16,
        /// <summary>Chain (drawn by 异数): continuous loop; every weak link in it acts as a strong one.</summary>
        x_Chain = 17,
        /// <summary>Chain (drawn by 异数): loop whose two weak links meet in one candidate, which is false.</summary>
        XY_Wing = 18,
    }

    /// <summary>
    /// One explanation step or conclusion of a hint (see Puzzle.getRemindNodes / getResultRemind).
    /// </summary>
    public sealed class RemindNode
    {
        private readonly string type;
        private readonly Cell[] cells;
        private readonly int[] candidates;
        private readonly string info;

        public RemindNode(string type, Cell[] cells, int[] candidates, string info)
        {
            this.type = type ?? "";
            this.cells = cells ?? new Cell[0];
            this.candidates = candidates ?? new int[0];
            this.info = info ?? "";
        }

        /// <summary>Kind of the step (technique-specific, see the Puzzle documentation).</summary>
        public string getType()
        {
            return type;
        }

        public Cell[] getCells()
        {
            return cells;
        }

        /// <summary>Digits 1..9.</summary>
        public int[] getCandidates()
        {
            return candidates;
        }

        /// <summary>Text for the step (矩阵排除法: read aloud after "留意"; chains: the link list).</summary>
        public string getInfo()
        {
            return info;
        }

        public override string ToString()
        {
            return type + " [" + string.Join(",", (object[])cells) + "] {" + string.Join(",", candidates) + "} " + info;
        }
    }
}
