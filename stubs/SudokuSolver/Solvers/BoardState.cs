// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the board
// the technique finders work on (digits, working candidates, units, peers).
using System.Collections.Generic;
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core.Solvers
{
    /// <summary>
    /// Digits and working candidates of the board, as bit masks (bit d-1 = digit d).
    /// Units 0..8 are the rows, 9..17 the columns, 18..26 the boxes.
    /// </summary>
    internal sealed class BoardState
    {
        public static readonly int[][] Units = BuildUnits();
        public static readonly int[][] Peers;
        public static readonly bool[,] SeesTable = new bool[81, 81];

        static BoardState()
        {
            var peers = new List<int>[81];
            for (int i = 0; i < 81; i++) peers[i] = new List<int>();
            foreach (int[] unit in Units)
            {
                foreach (int a in unit)
                {
                    foreach (int b in unit)
                    {
                        if (a != b && !SeesTable[a, b])
                        {
                            SeesTable[a, b] = true;
                            peers[a].Add(b);
                        }
                    }
                }
            }
            Peers = new int[81][];
            for (int i = 0; i < 81; i++)
            {
                peers[i].Sort();
                Peers[i] = peers[i].ToArray();
            }
        }

        private static int[][] BuildUnits()
        {
            var units = new int[27][];
            for (int k = 0; k < 9; k++)
            {
                units[k] = new int[9];
                units[9 + k] = new int[9];
                units[18 + k] = new int[9];
                for (int j = 0; j < 9; j++)
                {
                    units[k][j] = k * 9 + j;
                    units[9 + k][j] = j * 9 + k;
                    units[18 + k][j] = (k / 3 * 3 + j / 3) * 9 + k % 3 * 3 + j % 3;
                }
            }
            return units;
        }

        public readonly int[] Values;
        /// <summary>Working candidates of each empty cell (0 for a filled cell).</summary>
        public readonly int[] Cand;
        /// <summary>What the board shows once the candidate fill step is done: the player's marks
        /// plus the working candidates (empty cells only).</summary>
        public readonly int[] Shown;

        public BoardState(int[] values, int[] cand, int[] marks)
        {
            Values = (int[])values.Clone();
            Cand = (int[])cand.Clone();
            Shown = new int[81];
            for (int i = 0; i < 81; i++) Shown[i] = Values[i] == 0 ? (Cand[i] | marks[i]) : 0;
        }

        public static int Row(int i) { return i / 9; }
        public static int Col(int i) { return i % 9; }
        public static int Box(int i) { return i / 27 * 3 + i % 9 / 3; }
        public static int RowUnit(int i) { return i / 9; }
        public static int ColUnit(int i) { return 9 + i % 9; }
        public static int BoxUnit(int i) { return 18 + Box(i); }
        public static bool Sees(int a, int b) { return SeesTable[a, b]; }
        public static int Bit(int d) { return 1 << (d - 1); }

        public static int Count(int mask)
        {
            int n = 0;
            while (mask != 0) { mask &= mask - 1; n++; }
            return n;
        }

        public static int[] Digits(int mask)
        {
            var list = new List<int>();
            for (int d = 1; d <= 9; d++) if ((mask & Bit(d)) != 0) list.Add(d);
            return list.ToArray();
        }

        /// <summary>The only digit of a one-digit mask.</summary>
        public static int Digit(int mask)
        {
            for (int d = 1; d <= 9; d++) if (mask == Bit(d)) return d;
            return 0;
        }

        /// <summary>Player-facing unit name: "R3行", "C5列", "B7宫".</summary>
        public static string UnitName(int unit)
        {
            if (unit < 9) return "R" + (unit + 1) + "行";
            if (unit < 18) return "C" + (unit - 8) + "列";
            return "B" + (unit - 17) + "宫";
        }

        /// <summary>"R", "C" or "B", the unit letter the drawers read from getType().</summary>
        public static string UnitLetter(int unit)
        {
            return unit < 9 ? "R" : unit < 18 ? "C" : "B";
        }

        public static string CellName(int i)
        {
            return "R" + (i / 9 + 1) + "C" + (i % 9 + 1);
        }

        public static string CellNames(IEnumerable<int> cells)
        {
            var names = new List<string>();
            foreach (int c in cells) names.Add(CellName(c));
            return string.Join("、", names);
        }

        public bool Has(int i, int d) { return (Cand[i] & Bit(d)) != 0; }

        public bool UnitHasValue(int unit, int d)
        {
            foreach (int c in Units[unit]) if (Values[c] == d) return true;
            return false;
        }

        /// <summary>Cells of the unit whose working candidates hold d, in unit order.</summary>
        public List<int> Positions(int unit, int d)
        {
            var list = new List<int>();
            foreach (int c in Units[unit]) if (Values[c] == 0 && Has(c, d)) list.Add(c);
            return list;
        }

        /// <summary>Snapshot of a cell for a step node.</summary>
        public Cell Snap(int i)
        {
            return new Cell(i, Values[i], Digits(Cand[i]));
        }

        public Cell[] Snaps(IEnumerable<int> cells)
        {
            var list = new List<Cell>();
            foreach (int c in cells) list.Add(Snap(c));
            return list.ToArray();
        }

        /// <summary>Result cell of a placement: Value is the digit to place.</summary>
        public Cell Target(int i, int d)
        {
            return new Cell(i, d, Digits(Cand[i]));
        }

        /// <summary>Cells (other than the excluded ones) that see every given cell and hold digit d.</summary>
        public List<int> CommonPeersWith(int d, int[] seen, ICollection<int> excluded)
        {
            var list = new List<int>();
            for (int k = 0; k < 81; k++)
            {
                if (Values[k] != 0 || !Has(k, d)) continue;
                if (excluded != null && excluded.Contains(k)) continue;
                bool all = true;
                foreach (int s in seen)
                {
                    if (s == k || !Sees(k, s)) { all = false; break; }
                }
                if (all) list.Add(k);
            }
            return list;
        }
    }
}
