// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): X-Wing,
// XY-Wing, XYZ-Wing, Y-Wing and 双强链.
using System.Collections.Generic;
using System.Linq;
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core.Solvers
{
    internal static class WingFinder
    {
        // ---------------------------------------------------------------- XWing

        /// <summary>
        /// X-Wing: digit d has exactly two places in each of two rows, in the same two columns
        /// (or the same with rows and columns swapped). Step: type "R"/"C" (the base lines),
        /// four cells ordered so that c0-c1 and c3-c2 are the strong links (base lines) and
        /// c1-c3 and c2-c0 the weak ones, candidates = {d}. Result: the other cells of the two
        /// cover lines holding d; candidates = {d}.
        /// </summary>
        public static IEnumerable<Hint> XWing(BoardState s)
        {
            for (int d = 1; d <= 9; d++)
            {
                for (int rows = 0; rows < 2; rows++)
                {
                    int baseStart = rows == 0 ? 0 : 9;
                    for (int l1 = 0; l1 < 9; l1++)
                    {
                        List<int> p1 = s.Positions(baseStart + l1, d);
                        if (p1.Count != 2) continue;
                        for (int l2 = l1 + 1; l2 < 9; l2++)
                        {
                            List<int> p2 = s.Positions(baseStart + l2, d);
                            if (p2.Count != 2) continue;
                            // Cover lines: the columns (row base) or rows (column base) of p1.
                            int coverA, coverB;
                            if (rows == 0)
                            {
                                coverA = BoardState.ColUnit(p1[0]);
                                coverB = BoardState.ColUnit(p1[1]);
                                if (BoardState.ColUnit(p2[0]) != coverA || BoardState.ColUnit(p2[1]) != coverB) continue;
                            }
                            else
                            {
                                coverA = BoardState.RowUnit(p1[0]);
                                coverB = BoardState.RowUnit(p1[1]);
                                if (BoardState.RowUnit(p2[0]) != coverA || BoardState.RowUnit(p2[1]) != coverB) continue;
                            }
                            var corners = new List<int> { p1[0], p1[1], p2[0], p2[1] };
                            var removals = new List<int>();
                            foreach (int cover in new[] { coverA, coverB })
                            {
                                foreach (int c in BoardState.Units[cover])
                                {
                                    if (!corners.Contains(c) && s.Values[c] == 0 && s.Has(c, d)) removals.Add(c);
                                }
                            }
                            if (removals.Count == 0) continue;
                            removals.Sort();
                            // c0 = p1[0], c1 = p1[1] (base line 1), c2 = p2[0] (under c0), c3 = p2[1].
                            var hint = new Hint(SolverWay.XWing);
                            string baseNames = BoardState.UnitName(baseStart + l1) + "和" + BoardState.UnitName(baseStart + l2);
                            hint.Steps.Add(new RemindNode(rows == 0 ? "R" : "C", s.Snaps(corners), new[] { d },
                                baseNames + "中的候选数" + d + "都只出现在" + BoardState.UnitName(coverA) + "和" + BoardState.UnitName(coverB)));
                            hint.SetResult(new RemindNode("XWing", s.Snaps(removals), new[] { d },
                                "删除" + BoardState.UnitName(coverA) + "和" + BoardState.UnitName(coverB) + "中其他单元格的候选数" + d));
                            yield return hint;
                        }
                    }
                }
            }
        }

        // ---------------------------------------------------------------- XYWing

        /// <summary>
        /// XY-Wing: pivot {x,y}, wings {x,z} and {y,z} that see the pivot; z is removed from the
        /// cells that see both wings. Step: cells = pivot, wing, wing; candidates = x, y, z.
        /// Result: those cells, candidates = {z}.
        /// </summary>
        public static IEnumerable<Hint> XYWing(BoardState s)
        {
            for (int p = 0; p < 81; p++)
            {
                if (s.Values[p] != 0 || BoardState.Count(s.Cand[p]) != 2) continue;
                int pm = s.Cand[p];
                foreach (int a in BoardState.Peers[p])
                {
                    if (s.Values[a] != 0 || BoardState.Count(s.Cand[a]) != 2) continue;
                    int shareA = s.Cand[a] & pm;
                    if (BoardState.Count(shareA) != 1) continue;
                    int zMask = s.Cand[a] & ~pm;
                    foreach (int b in BoardState.Peers[p])
                    {
                        if (b <= a || s.Values[b] != 0 || s.Cand[b] != ((pm & ~shareA) | zMask)) continue;
                        int z = BoardState.Digit(zMask);
                        var removals = s.CommonPeersWith(z, new[] { a, b }, new[] { p, a, b });
                        if (removals.Count == 0) continue;
                        int x = BoardState.Digit(shareA), y = BoardState.Digit(pm & ~shareA);
                        var hint = new Hint(SolverWay.XYWing);
                        hint.Steps.Add(new RemindNode("XYWing", s.Snaps(new[] { p, a, b }), new[] { x, y, z },
                            "单元格" + BoardState.CellName(p) + "含" + x + "、" + y + "，" + BoardState.CellName(a) + "含" + x + "、" + z + "，" + BoardState.CellName(b) + "含" + y + "、" + z));
                        hint.SetResult(new RemindNode("XYWing", s.Snaps(removals), new[] { z },
                            "删除同时受" + BoardState.CellName(a) + "和" + BoardState.CellName(b) + "影响的单元格中的候选数" + z));
                        yield return hint;
                    }
                }
            }
        }

        // ---------------------------------------------------------------- XYZWing

        /// <summary>
        /// XYZ-Wing: pivot {x,y,z}, wings {x,z} and {y,z} that see the pivot; z is removed from
        /// the cells that see all three. Step: cells = wing, pivot, wing (cells[1] the pivot);
        /// candidates = x, y, z. Result: those cells, candidates = {z}.
        /// </summary>
        public static IEnumerable<Hint> XYZWing(BoardState s)
        {
            for (int p = 0; p < 81; p++)
            {
                if (s.Values[p] != 0 || BoardState.Count(s.Cand[p]) != 3) continue;
                int pm = s.Cand[p];
                foreach (int a in BoardState.Peers[p])
                {
                    if (s.Values[a] != 0 || BoardState.Count(s.Cand[a]) != 2 || (s.Cand[a] & ~pm) != 0) continue;
                    foreach (int b in BoardState.Peers[p])
                    {
                        if (b <= a || s.Values[b] != 0 || BoardState.Count(s.Cand[b]) != 2 || (s.Cand[b] & ~pm) != 0) continue;
                        if ((s.Cand[a] | s.Cand[b]) != pm) continue;
                        int zMask = s.Cand[a] & s.Cand[b];
                        if (BoardState.Count(zMask) != 1) continue;
                        int z = BoardState.Digit(zMask);
                        var removals = s.CommonPeersWith(z, new[] { p, a, b }, null);
                        if (removals.Count == 0) continue;
                        int[] digits = BoardState.Digits(pm);
                        var order = digits.Where(v => v != z).ToList();
                        order.Add(z);
                        var hint = new Hint(SolverWay.XYZWing);
                        hint.Steps.Add(new RemindNode("XYZWing", s.Snaps(new[] { a, p, b }), order.ToArray(),
                            "单元格" + BoardState.CellName(p) + "含" + string.Join("、", digits) + "，" + BoardState.CellName(a) + "和" + BoardState.CellName(b) + "各含其中两个，共有" + z));
                        hint.SetResult(new RemindNode("XYZWing", s.Snaps(removals), new[] { z },
                            "删除同时受三个单元格影响的单元格中的候选数" + z));
                        yield return hint;
                    }
                }
            }
        }

        // ---------------------------------------------------------------- YWing

        /// <summary>Strong links of digit d: pairs of cells that are d's only two places in a unit.</summary>
        private static List<int[]> StrongLinks(BoardState s, int d)
        {
            var links = new List<int[]>();
            for (int unit = 0; unit < 27; unit++)
            {
                if (s.UnitHasValue(unit, d)) continue;
                List<int> pos = s.Positions(unit, d);
                if (pos.Count != 2) continue;
                if (links.Any(l => l[0] == pos[0] && l[1] == pos[1])) continue;
                links.Add(new[] { pos[0], pos[1] });
            }
            return links;
        }

        /// <summary>
        /// Y-Wing as the drawer shows it: two cells holding the same two digits {x,z} (the wings)
        /// and a strong link on x whose ends see one wing each. One wing is z, so z is removed
        /// from the cells that see both wings. Step: cells = wing0, wing1, link end seen by wing0,
        /// link end seen by wing1; candidates = {z} (the drawer finds x as the digit the link end
        /// and wing0 share, minus these). Result: those cells, candidates = {z}.
        /// </summary>
        public static IEnumerable<Hint> YWing(BoardState s)
        {
            var linksByDigit = new List<int[]>[10];
            for (int d = 1; d <= 9; d++) linksByDigit[d] = StrongLinks(s, d);
            for (int w0 = 0; w0 < 81; w0++)
            {
                if (s.Values[w0] != 0 || BoardState.Count(s.Cand[w0]) != 2) continue;
                for (int w1 = w0 + 1; w1 < 81; w1++)
                {
                    if (s.Values[w1] != 0 || s.Cand[w1] != s.Cand[w0] || BoardState.Sees(w0, w1)) continue;
                    int[] digits = BoardState.Digits(s.Cand[w0]);
                    foreach (int x in digits)
                    {
                        int z = digits[0] == x ? digits[1] : digits[0];
                        var removals = s.CommonPeersWith(z, new[] { w0, w1 }, null);
                        if (removals.Count == 0) continue;
                        foreach (int[] link in linksByDigit[x])
                        {
                            for (int o = 0; o < 2; o++)
                            {
                                int l0 = link[o], l1 = link[1 - o];
                                if (l0 == w0 || l0 == w1 || l1 == w0 || l1 == w1) continue;
                                if (!BoardState.Sees(w0, l0) || !BoardState.Sees(w1, l1)) continue;
                                var hint = new Hint(SolverWay.YWing);
                                hint.Steps.Add(new RemindNode("YWing", s.Snaps(new[] { w0, w1, l0, l1 }), new[] { z },
                                    BoardState.CellName(l0) + "和" + BoardState.CellName(l1) + "的候选数" + x + "是强链，" + BoardState.CellName(w0) + "和" + BoardState.CellName(w1) + "都只含" + x + "和" + z));
                                hint.SetResult(new RemindNode("YWing", s.Snaps(removals), new[] { z },
                                    "删除同时受" + BoardState.CellName(w0) + "和" + BoardState.CellName(w1) + "影响的单元格中的候选数" + z));
                                yield return hint;
                            }
                        }
                    }
                }
            }
        }

        // ---------------------------------------------------------------- 双强链

        /// <summary>
        /// Two strong links of digit d, A=B and C=D, with B and C seeing each other (weak link):
        /// A or D is d, so d is removed from the cells that see both A and D. Step: cells = A, B,
        /// C, D (0-1 strong, 1-2 weak, 2-3 strong), candidates = {d}. Result: those cells,
        /// candidates = {d}.
        /// </summary>
        public static IEnumerable<Hint> TwoStrongLinks(BoardState s)
        {
            for (int d = 1; d <= 9; d++)
            {
                List<int[]> links = StrongLinks(s, d);
                for (int i = 0; i < links.Count; i++)
                {
                    for (int j = i + 1; j < links.Count; j++)
                    {
                        for (int oi = 0; oi < 2; oi++)
                        {
                            for (int oj = 0; oj < 2; oj++)
                            {
                                int a = links[i][oi], b = links[i][1 - oi];
                                int c = links[j][oj], e = links[j][1 - oj];
                                if (a == c || a == e || b == c || b == e) continue;
                                if (!BoardState.Sees(b, c)) continue;
                                var removals = s.CommonPeersWith(d, new[] { a, e }, new[] { a, b, c, e });
                                if (removals.Count == 0) continue;
                                var hint = new Hint(SolverWay.双强链);
                                hint.Steps.Add(new RemindNode("双强链", s.Snaps(new[] { a, b, c, e }), new[] { d },
                                    BoardState.CellName(a) + "=" + BoardState.CellName(b) + "和" + BoardState.CellName(c) + "=" + BoardState.CellName(e) + "是候选数" + d + "的强链，" + BoardState.CellName(b) + "和" + BoardState.CellName(c) + "相互影响"));
                                hint.SetResult(new RemindNode("双强链", s.Snaps(removals), new[] { d },
                                    "删除同时受" + BoardState.CellName(a) + "和" + BoardState.CellName(e) + "影响的单元格中的候选数" + d));
                                yield return hint;
                            }
                        }
                    }
                }
            }
        }
    }
}
