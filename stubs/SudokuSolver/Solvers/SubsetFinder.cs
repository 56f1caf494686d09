// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): pairs,
// triples and locked candidates.
using System.Collections.Generic;
using System.Linq;
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core.Solvers
{
    internal static class SubsetFinder
    {
        /// <summary>
        /// The unit the naked pair/triple drawers pick for the given cells: row, then column, then
        /// box, the first one that is shared by all the cells and in which another cell shows one
        /// of the digits. The triple drawer takes the box whenever the cells share one (it does
        /// not skip the third cell when it looks), so boxOnShare is set for triples. -1 if none.
        /// </summary>
        private static int DrawerUnit(BoardState s, int[] cells, int mask, bool boxOnShare)
        {
            int[] kinds = { BoardState.RowUnit(cells[0]), BoardState.ColUnit(cells[0]), BoardState.BoxUnit(cells[0]) };
            for (int k = 0; k < 3; k++)
            {
                int unit = kinds[k];
                if (!cells.All(c => BoardState.Units[unit].Contains(c))) continue;
                if (k == 2 && boxOnShare) return unit;
                foreach (int c in BoardState.Units[unit])
                {
                    if (cells.Contains(c)) continue;
                    if ((s.Shown[c] & mask) != 0) return unit;
                }
            }
            return -1;
        }

        private static List<int> Removals(BoardState s, int unit, int[] cells, int mask)
        {
            var list = new List<int>();
            foreach (int c in BoardState.Units[unit])
            {
                if (cells.Contains(c) || s.Values[c] != 0) continue;
                if ((s.Cand[c] & mask) != 0) list.Add(c);
            }
            return list;
        }

        // ---------------------------------------------------------------- 显性数对法

        /// <summary>
        /// Naked pair. Step: cells = the two pair cells, candidates = the two digits, type = the
        /// unit letter. Result: the cells of the unit the drawer shows (row, column, box order)
        /// that hold either digit; candidates = the two digits (removed).
        /// </summary>
        public static IEnumerable<Hint> NakedPair(BoardState s)
        {
            for (int i = 0; i < 81; i++)
            {
                if (s.Values[i] != 0 || BoardState.Count(s.Cand[i]) != 2) continue;
                foreach (int j in BoardState.Peers[i])
                {
                    if (j <= i || s.Values[j] != 0 || s.Cand[j] != s.Cand[i]) continue;
                    int mask = s.Cand[i];
                    int[] pair = { i, j };
                    int unit = DrawerUnit(s, pair, mask, false);
                    if (unit < 0) continue;
                    List<int> removals = Removals(s, unit, pair, mask);
                    if (removals.Count == 0) continue;
                    int[] digits = BoardState.Digits(mask);
                    string unitName = BoardState.UnitName(unit);
                    var hint = new Hint(SolverWay.显性数对法);
                    hint.Steps.Add(new RemindNode(BoardState.UnitLetter(unit), s.Snaps(pair), digits,
                        unitName + "中单元格" + BoardState.CellNames(pair) + "只含候选数" + digits[0] + "和" + digits[1]));
                    hint.SetResult(new RemindNode("显性数对法", s.Snaps(removals), digits,
                        "删除" + unitName + "中其他单元格的候选数" + digits[0] + "和" + digits[1]));
                    yield return hint;
                }
            }
        }

        // ---------------------------------------------------------------- 隐性数对法

        /// <summary>
        /// Hidden pair. Step: type "R"/"C"/"B", cells = the two cells, candidates = the two
        /// digits. Result: the two cells (their Candidates list the two kept digits first),
        /// candidates = the two kept digits; every other candidate of the cells is removed.
        /// </summary>
        public static IEnumerable<Hint> HiddenPair(BoardState s)
        {
            for (int unit = 0; unit < 27; unit++)
            {
                for (int a = 1; a <= 9; a++)
                {
                    if (s.UnitHasValue(unit, a)) continue;
                    List<int> pa = s.Positions(unit, a);
                    if (pa.Count != 2) continue;
                    for (int b = a + 1; b <= 9; b++)
                    {
                        if (s.UnitHasValue(unit, b)) continue;
                        List<int> pb = s.Positions(unit, b);
                        if (pb.Count != 2 || pb[0] != pa[0] || pb[1] != pa[1]) continue;
                        int mask = BoardState.Bit(a) | BoardState.Bit(b);
                        if (((s.Cand[pa[0]] | s.Cand[pa[1]]) & ~mask) == 0) continue;
                        int[] digits = { a, b };
                        var hint = new Hint(SolverWay.隐性数对法);
                        string unitName = BoardState.UnitName(unit);
                        hint.Steps.Add(new RemindNode(BoardState.UnitLetter(unit), s.Snaps(pa), digits,
                            unitName + "中候选数" + a + "和" + b + "只同时出现在单元格" + BoardState.CellNames(pa)));
                        var kept = new List<Cell>();
                        foreach (int c in pa)
                        {
                            var order = new List<int> { a, b };
                            order.AddRange(BoardState.Digits(s.Cand[c] & ~mask));
                            kept.Add(new Cell(c, 0, order));
                        }
                        hint.SetResult(new RemindNode("隐性数对法", kept.ToArray(), digits,
                            "删除单元格" + BoardState.CellNames(pa) + "除" + a + "和" + b + "以外的候选数"));
                        yield return hint;
                    }
                }
            }
        }

        // ---------------------------------------------------------------- 锁定候选数法_排除法

        /// <summary>
        /// Locked candidates, row/column to box: in a row or column digit d can only go to cells
        /// of one box. Step: type "R"/"C", cells = those cells (2 or 3, on the line), candidates
        /// = {d}. Result: the other cells of that box holding d; candidates = {d} (removed).
        /// </summary>
        public static IEnumerable<Hint> Claiming(BoardState s)
        {
            for (int unit = 0; unit < 18; unit++)
            {
                for (int d = 1; d <= 9; d++)
                {
                    if (s.UnitHasValue(unit, d)) continue;
                    List<int> pos = s.Positions(unit, d);
                    if (pos.Count < 2) continue;
                    int box = BoardState.BoxUnit(pos[0]);
                    if (!pos.All(c => BoardState.BoxUnit(c) == box)) continue;
                    var removals = new List<int>();
                    foreach (int c in BoardState.Units[box])
                    {
                        if (!pos.Contains(c) && s.Values[c] == 0 && s.Has(c, d) && !BoardState.Units[unit].Contains(c)) removals.Add(c);
                    }
                    if (removals.Count == 0) continue;
                    var hint = new Hint(SolverWay.锁定候选数法_排除法);
                    string lineName = BoardState.UnitName(unit), boxName = BoardState.UnitName(box);
                    hint.Steps.Add(new RemindNode(BoardState.UnitLetter(unit), s.Snaps(pos), new[] { d },
                        lineName + "中候选数" + d + "只出现在" + boxName + "的单元格" + BoardState.CellNames(pos)));
                    hint.SetResult(new RemindNode("锁定候选数法_排除法", s.Snaps(removals), new[] { d },
                        "删除" + boxName + "中其他单元格的候选数" + d));
                    yield return hint;
                }
            }
        }

        // ---------------------------------------------------------------- 锁定候选数法_限定发

        /// <summary>
        /// Locked candidates, box to row/column: in a box digit d can only go to cells of one
        /// row or column. Step: type "B", cells = those cells (2 or 3), candidates = {d}.
        /// Result: cells of that line outside the box, at least two (the drawer tells row from
        /// column by the first two): the ones holding d first, then, when only one does, another
        /// cell of the line (nothing to remove there); candidates = {d} (removed).
        /// </summary>
        public static IEnumerable<Hint> Pointing(BoardState s)
        {
            for (int b = 0; b < 9; b++)
            {
                int box = 18 + b;
                for (int d = 1; d <= 9; d++)
                {
                    if (s.UnitHasValue(box, d)) continue;
                    List<int> pos = s.Positions(box, d);
                    if (pos.Count < 2) continue;
                    int line = -1;
                    if (pos.All(c => BoardState.Row(c) == BoardState.Row(pos[0]))) line = BoardState.RowUnit(pos[0]);
                    else if (pos.All(c => BoardState.Col(c) == BoardState.Col(pos[0]))) line = BoardState.ColUnit(pos[0]);
                    if (line < 0) continue;
                    var removals = new List<int>();
                    var rest = new List<int>();
                    foreach (int c in BoardState.Units[line])
                    {
                        if (BoardState.BoxUnit(c) == box) continue;
                        if (s.Values[c] == 0 && s.Has(c, d)) removals.Add(c);
                        else rest.Add(c);
                    }
                    if (removals.Count == 0) continue;
                    var resultCells = new List<int>(removals);
                    if (resultCells.Count < 2)
                    {
                        int pad = rest[0];
                        foreach (int c in rest)
                        {
                            if (s.Values[c] == 0) { pad = c; break; }
                        }
                        resultCells.Add(pad);
                    }
                    var hint = new Hint(SolverWay.锁定候选数法_限定发);
                    string lineName = BoardState.UnitName(line), boxName = BoardState.UnitName(box);
                    hint.Steps.Add(new RemindNode("B", s.Snaps(pos), new[] { d },
                        boxName + "中候选数" + d + "只出现在" + lineName + "的单元格" + BoardState.CellNames(pos)));
                    hint.SetResult(new RemindNode("锁定候选数法_限定发", s.Snaps(resultCells), new[] { d },
                        "删除" + lineName + "中" + boxName + "以外单元格的候选数" + d));
                    yield return hint;
                }
            }
        }

        // ---------------------------------------------------------------- 显性数组法

        /// <summary>
        /// Naked triple: three cells of a unit whose candidates together are three digits.
        /// Step: type = unit letter, cells = the three cells, candidates = the three digits.
        /// Result: the cells of the unit the drawer shows that hold any of them; candidates =
        /// the three digits (removed).
        /// </summary>
        public static IEnumerable<Hint> NakedTriple(BoardState s)
        {
            for (int unit = 0; unit < 27; unit++)
            {
                var cells = BoardState.Units[unit].Where(c => s.Values[c] == 0 && BoardState.Count(s.Cand[c]) >= 2 && BoardState.Count(s.Cand[c]) <= 3).ToList();
                for (int x = 0; x < cells.Count; x++)
                for (int y = x + 1; y < cells.Count; y++)
                for (int z = y + 1; z < cells.Count; z++)
                {
                    int mask = s.Cand[cells[x]] | s.Cand[cells[y]] | s.Cand[cells[z]];
                    if (BoardState.Count(mask) != 3) continue;
                    int[] triple = { cells[x], cells[y], cells[z] };
                    int shown = DrawerUnit(s, triple, mask, true);
                    if (shown < 0) continue;
                    List<int> removals = Removals(s, shown, triple, mask);
                    if (removals.Count == 0) continue;
                    int[] digits = BoardState.Digits(mask);
                    var hint = new Hint(SolverWay.显性数组法);
                    string unitName = BoardState.UnitName(shown);
                    hint.Steps.Add(new RemindNode(BoardState.UnitLetter(shown), s.Snaps(triple), digits,
                        unitName + "中单元格" + BoardState.CellNames(triple) + "只含候选数" + string.Join("、", digits)));
                    hint.SetResult(new RemindNode("显性数组法", s.Snaps(removals), digits,
                        "删除" + unitName + "中其他单元格的候选数" + string.Join("、", digits)));
                    yield return hint;
                }
            }
        }

        // ---------------------------------------------------------------- 隐性数组法

        /// <summary>
        /// Hidden triple: three digits of a unit that can only go to the same three cells.
        /// Step: type "R"/"C"/"B", cells = the three cells, candidates = the three digits.
        /// Result: the three cells, candidates = the three digits (kept; the cells' other
        /// candidates are removed).
        /// </summary>
        public static IEnumerable<Hint> HiddenTriple(BoardState s)
        {
            for (int unit = 0; unit < 27; unit++)
            {
                var digits = new List<int>();
                for (int d = 1; d <= 9; d++)
                {
                    if (s.UnitHasValue(unit, d)) continue;
                    int n = s.Positions(unit, d).Count;
                    if (n >= 2 && n <= 3) digits.Add(d);
                }
                for (int x = 0; x < digits.Count; x++)
                for (int y = x + 1; y < digits.Count; y++)
                for (int z = y + 1; z < digits.Count; z++)
                {
                    int[] three = { digits[x], digits[y], digits[z] };
                    var cells = new List<int>();
                    foreach (int d in three)
                        foreach (int c in s.Positions(unit, d))
                            if (!cells.Contains(c)) cells.Add(c);
                    if (cells.Count != 3) continue;
                    cells.Sort();
                    int mask = BoardState.Bit(three[0]) | BoardState.Bit(three[1]) | BoardState.Bit(three[2]);
                    if (!cells.Any(c => (s.Cand[c] & ~mask) != 0)) continue;
                    var hint = new Hint(SolverWay.隐性数组法);
                    string unitName = BoardState.UnitName(unit);
                    hint.Steps.Add(new RemindNode(BoardState.UnitLetter(unit), s.Snaps(cells), three,
                        unitName + "中候选数" + string.Join("、", three) + "只同时出现在单元格" + BoardState.CellNames(cells)));
                    hint.SetResult(new RemindNode("隐性数组法", s.Snaps(cells), three,
                        "删除单元格" + BoardState.CellNames(cells) + "中" + string.Join("、", three) + "以外的候选数"));
                    yield return hint;
                }
            }
        }
    }
}
