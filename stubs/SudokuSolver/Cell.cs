// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the cell
// type the hint nodes hand to the board's drawers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Kermalis.SudokuSolver.Core
{
    /// <summary>
    /// Position of a cell on the 9x9 board: X is the column 0..8, Y the row 0..8.
    /// </summary>
    public struct CellPoint
    {
        public readonly int X;
        public readonly int Y;

        public CellPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>Board index Y * 9 + X, the index of grid_Button / grid_Tips.</summary>
        public int Where()
        {
            return Y * 9 + X;
        }

        public override string ToString()
        {
            return "R" + (Y + 1) + "C" + (X + 1);
        }
    }

    /// <summary>
    /// One cell as a hint node shows it: a snapshot taken when the hint was found.
    /// In step nodes Value is the digit the cell holds (0 = empty) and Candidates its working
    /// candidates, ascending. In the result node of a placement technique Value is the digit to
    /// place. In the result node of 隐性数对法 the two kept digits come first in Candidates.
    /// </summary>
    public sealed class Cell
    {
        private readonly ReadOnlyCollection<int> candidates;

        /// <param name="index">board index 0..80 (row * 9 + column)</param>
        /// <param name="value">digit 1..9, 0 for none</param>
        /// <param name="candidates">candidate digits 1..9 in the order they are to be shown</param>
        public Cell(int index, int value, IEnumerable<int> candidates)
        {
            Point = new CellPoint(index % 9, index / 9);
            BlockIndex = Point.Y / 3 * 3 + Point.X / 3;
            Value = value;
            candidates = candidates ?? new int[0];
            this.candidates = new List<int>(candidates).AsReadOnly();
        }

        public CellPoint Point { get; }

        /// <summary>Box 0..8, numbered row by row (box 0 top left, box 8 bottom right).</summary>
        public int BlockIndex { get; }

        public int Value { get; }

        public IEnumerable<int> Candidates
        {
            get { return candidates; }
        }

        /// <summary>Player-facing name "R{row+1}C{col+1}".</summary>
        public override string ToString()
        {
            return Point.ToString();
        }
    }
}
