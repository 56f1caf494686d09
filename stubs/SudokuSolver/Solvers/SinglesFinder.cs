// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the
// placement techniques 矩阵排除法, 隐性唯一法 and 显性唯一法.
using System.Collections.Generic;
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core.Solvers
{
    internal static class SinglesFinder
    {
        // ---------------------------------------------------------------- 矩阵排除法

        /// <summary>
        /// A digit's only place in a box, found from the placed digits alone: the rows and
        /// columns through the box that hold the digit rule out the other empty cells (steps
        /// 共同作用范围 / 其他原因); where that is not enough, a 区块 of another box in the same band or
        /// stack (the digit's places there all on one row or column, found the same way) rules
        /// out the cells of that line (steps 区块原因 + 区块 before the others).
        /// Result cells[0]: the target cell, Value = the digit.
        /// </summary>
        public static IEnumerable<Hint> Crosshatch(BoardState s)
        {
            // Plain cross-hatching first, over all boxes and digits.
            for (int b = 0; b < 9; b++)
            {
                for (int d = 1; d <= 9; d++)
                {
                    int box = 18 + b;
                    if (s.UnitHasValue(box, d)) continue;
                    List<int> left = DirectRemaining(s, box, d);
                    if (left.Count == 1) yield return BuildCrosshatch(s, b, d, left[0], new List<Block>());
                }
            }
            // Then with the help of 区块 from the other boxes of the band or stack.
            for (int b = 0; b < 9; b++)
            {
                for (int d = 1; d <= 9; d++)
                {
                    int box = 18 + b;
                    if (s.UnitHasValue(box, d)) continue;
                    List<int> left = DirectRemaining(s, box, d);
                    if (left.Count < 2) continue;
                    var used = new List<Block>();
                    foreach (Block block in BlocksFor(s, b, d))
                    {
                        bool helps = false;
                        for (int k = left.Count - 1; k >= 0; k--)
                        {
                            if (block.LineHas(left[k]))
                            {
                                left.RemoveAt(k);
                                helps = true;
                            }
                        }
                        if (helps) used.Add(block);
                        if (left.Count <= 1) break;
                    }
                    if (left.Count == 1) yield return BuildCrosshatch(s, b, d, left[0], used);
                }
            }
        }

        /// <summary>A 区块: in box BoxIndex digit D can only go to Cells, all on one row or column.</summary>
        private sealed class Block
        {
            public int BoxIndex;
            public int D;
            public bool IsRow;
            public int Line; // row or column number 0..8
            public List<int> Cells;

            public bool LineHas(int cell)
            {
                return IsRow ? BoardState.Row(cell) == Line : BoardState.Col(cell) == Line;
            }

            public int LineUnit
            {
                get { return IsRow ? Line : 9 + Line; }
            }
        }

        private static bool LineHasValue(BoardState s, int unit, int d)
        {
            return s.UnitHasValue(unit, d);
        }

        /// <summary>Empty cells of the box whose row and column hold no d.</summary>
        private static List<int> DirectRemaining(BoardState s, int box, int d)
        {
            var left = new List<int>();
            foreach (int c in BoardState.Units[box])
            {
                if (s.Values[c] != 0) continue;
                if (LineHasValue(s, BoardState.RowUnit(c), d) || LineHasValue(s, BoardState.ColUnit(c), d)) continue;
                left.Add(c);
            }
            return left;
        }

        /// <summary>区块 of digit d in the other boxes of box b's band (rows) and stack (columns).</summary>
        private static IEnumerable<Block> BlocksFor(BoardState s, int b, int d)
        {
            for (int b2 = 0; b2 < 9; b2++)
            {
                if (b2 == b) continue;
                bool sameBand = b2 / 3 == b / 3;
                bool sameStack = b2 % 3 == b % 3;
                if (!sameBand && !sameStack) continue;
                int box2 = 18 + b2;
                if (s.UnitHasValue(box2, d)) continue;
                List<int> left = DirectRemaining(s, box2, d);
                if (left.Count < 2) continue;
                bool oneRow = true, oneCol = true;
                foreach (int c in left)
                {
                    if (BoardState.Row(c) != BoardState.Row(left[0])) oneRow = false;
                    if (BoardState.Col(c) != BoardState.Col(left[0])) oneCol = false;
                }
                if (sameBand && oneRow)
                    yield return new Block { BoxIndex = b2, D = d, IsRow = true, Line = BoardState.Row(left[0]), Cells = left };
                else if (sameStack && oneCol)
                    yield return new Block { BoxIndex = b2, D = d, IsRow = false, Line = BoardState.Col(left[0]), Cells = left };
            }
        }

        /// <summary>
        /// The rows and columns through the box that hold d and cross an empty cell of the box
        /// (other than the ones in keep), each given as all its nine cells.
        /// </summary>
        private static List<int> SourceLines(BoardState s, int box, int d, ICollection<int> keep, List<string> names)
        {
            var cells = new List<int>();
            var lines = new List<int>();
            foreach (int c in BoardState.Units[box])
            {
                if (s.Values[c] != 0 || keep.Contains(c)) continue;
                int row = BoardState.RowUnit(c), col = BoardState.ColUnit(c);
                if (LineHasValue(s, row, d) && !lines.Contains(row)) lines.Add(row);
                if (LineHasValue(s, col, d) && !lines.Contains(col)) lines.Add(col);
            }
            lines.Sort();
            foreach (int line in lines)
            {
                foreach (int c in BoardState.Units[line]) if (!cells.Contains(c)) cells.Add(c);
                if (names != null) names.Add(BoardState.UnitName(line));
            }
            return cells;
        }

        private static Hint BuildCrosshatch(BoardState s, int b, int d, int target, List<Block> blocks)
        {
            var hint = new Hint(SolverWay.矩阵排除法);
            hint.UsesCandidates = false;
            int box = 18 + b;
            string boxName = BoardState.UnitName(box);

            foreach (Block block in blocks)
            {
                int box2 = 18 + block.BoxIndex;
                var reason = SourceLines(s, box2, d, block.Cells, null);
                foreach (int c in BoardState.Units[box2])
                {
                    if (s.Values[c] != 0 && !reason.Contains(c)) reason.Add(c);
                }
                string lineName = BoardState.UnitName(block.LineUnit);
                hint.Steps.Add(new RemindNode("区块原因", s.Snaps(reason), new[] { d },
                    BoardState.UnitName(box2) + "中数字" + d + "只能填在" + lineName + "的单元格" + BoardState.CellNames(block.Cells) + "，形成区块"));
                hint.Steps.Add(new RemindNode("区块", s.Snaps(block.Cells), new[] { d },
                    BoardState.CellNames(block.Cells) + "组成数字" + d + "的区块，" + lineName + "的其他单元格不能再填" + d));
            }

            var keep = new List<int> { target };
            var names = new List<string>();
            var range = SourceLines(s, box, d, keep, names);
            foreach (Block block in blocks)
            {
                foreach (int c in BoardState.Units[block.LineUnit])
                {
                    if (!block.Cells.Contains(c) && !range.Contains(c)) range.Add(c);
                }
                names.Add(BoardState.UnitName(block.LineUnit) + "的区块");
            }
            if (range.Count > 0)
            {
                hint.Steps.Add(new RemindNode("共同作用范围", s.Snaps(range), new[] { d },
                    string.Join("、", names) + "中的数字" + d + "排除了" + boxName + "中的其他空格"));
            }

            var others = new List<int>();
            foreach (int c in BoardState.Units[box])
            {
                if (s.Values[c] != 0 && !range.Contains(c)) others.Add(c);
            }
            if (others.Count > 0)
            {
                hint.Steps.Add(new RemindNode("其他原因", s.Snaps(others), new[] { d },
                    boxName + "中的" + BoardState.CellNames(others) + "已经填有数字"));
            }

            hint.SetResult(new RemindNode("矩阵排除法", new[] { s.Target(target, d) }, new[] { d },
                boxName + "中填" + d + "的单元格只剩单元格" + BoardState.CellName(target)));
            return hint;
        }

        // ---------------------------------------------------------------- 隐性唯一法

        /// <summary>
        /// Hidden single: digit d has one place left in a box, row or column (boxes first).
        /// One step: type = unit name ("B3宫", "R2行", "C7列" - the drawer looks for B/R/C in it),
        /// cells = the unit's nine cells, candidates = {d}. Result cells[0]: target, Value = d.
        /// </summary>
        public static IEnumerable<Hint> HiddenSingle(BoardState s)
        {
            int[] order = UnitOrderBoxesFirst();
            foreach (int unit in order)
            {
                for (int d = 1; d <= 9; d++)
                {
                    if (s.UnitHasValue(unit, d)) continue;
                    List<int> pos = s.Positions(unit, d);
                    if (pos.Count != 1) continue;
                    int target = pos[0];
                    var hint = new Hint(SolverWay.隐性唯一法);
                    string name = BoardState.UnitName(unit);
                    hint.Steps.Add(new RemindNode(name, s.Snaps(BoardState.Units[unit]), new[] { d },
                        name + "中候选数" + d + "只出现在单元格" + BoardState.CellName(target)));
                    hint.SetResult(new RemindNode("隐性唯一法", new[] { s.Target(target, d) }, new[] { d },
                        "数字" + d + "只能填在单元格" + BoardState.CellName(target)));
                    yield return hint;
                }
            }
        }

        private static int[] UnitOrderBoxesFirst()
        {
            var order = new int[27];
            for (int k = 0; k < 9; k++)
            {
                order[k] = 18 + k;
                order[9 + k] = k;
                order[18 + k] = 9 + k;
            }
            return order;
        }

        // ---------------------------------------------------------------- 显性唯一法

        /// <summary>
        /// Naked single: a cell with one working candidate. One step (type "唯一候选数", the cell,
        /// its digit); result cells[0]: target, Value = the digit.
        /// </summary>
        public static IEnumerable<Hint> NakedSingle(BoardState s)
        {
            for (int i = 0; i < 81; i++)
            {
                if (s.Values[i] != 0 || BoardState.Count(s.Cand[i]) != 1) continue;
                int d = BoardState.Digit(s.Cand[i]);
                var hint = new Hint(SolverWay.显性唯一法);
                hint.Steps.Add(new RemindNode("唯一候选数", new[] { s.Snap(i) }, new[] { d },
                    "单元格" + BoardState.CellName(i) + "只存在唯一一个候选数"));
                hint.SetResult(new RemindNode("显性唯一法", new[] { s.Target(i, d) }, new[] { d },
                    "单元格" + BoardState.CellName(i) + "的值只能为" + d));
                yield return hint;
            }
        }
    }
}
