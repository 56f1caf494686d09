// Small working replacement of the Sudoku solver library (Kermalis.SudokuSolver.Core /
// SudokuSolver.Core), written from the game's callers (src/Sudoku_Checkerboard*.cs): the
// alternating chains the 异数 drawer shows (异数环, XY链, x_Chain, XY_Wing).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kermalis.SudokuSolver.Core;

namespace SudokuSolver.Core.Solvers
{
    /// <summary>
    /// Alternating inference chains over the working candidates. A node is one candidate (cell,
    /// digit). A strong link joins two nodes of which at least one is true (a digit's only two
    /// places in a unit, or the two digits of a two-candidate cell); a weak link joins two nodes
    /// that cannot both be true (one digit in two cells that see each other, or two digits of one
    /// cell). "X off => Y on" along a strong link, "X on => Y off" along a weak one.
    ///
    /// Kinds (all drawn by the 异数 drawer):
    /// - 异数环: A off => ... => Z on, A and Z the same digit d in two cells: A or Z is d, so d is
    ///   removed from the cells that see both. Result: those cells, candidates {d}.
    /// - XY链: A off => ... => A on (two strong links meet in A): A is true. Result: A's cell,
    ///   candidates {d} = the digit kept (the drawer removes the others).
    /// - XY_Wing: A on => ... => A off (two weak links meet in A): A is false. Result: A's cell,
    ///   candidates {d} (removed).
    /// - x_Chain: a continuous loop A off => ... => Y on, Y weakly linked to A: every weak link of
    ///   the loop is then also strong, so what sees both its ends goes (same digit: the cells that
    ///   see both cells; same cell: the cell's other digits). One result per removed digit.
    ///
    /// The chain is carried by the result node(s), which the 异数 drawer appends as its last step:
    /// getInfo() = the links "cell:digit:s:cell:digit," (s "-" weak, "=" strong), one per link,
    /// in chain order, ending with a comma; getType() = the formula, each link written as its
    /// first node "R1C2(3)" followed by "==" (strong) or "--" (weak), so the chain's last node
    /// (for the loops: the start again) is left for the drawer to add.
    /// </summary>
    internal static class ChainFinder
    {
        private const int MaxLinks = 14;

        private sealed class Graph
        {
            public readonly List<int> Cell = new List<int>();
            public readonly List<int> Digit = new List<int>();
            public readonly int[,] Index = new int[81, 10];
            public List<int>[] Strong;
            public List<int>[] Weak;
            public int Count { get { return Cell.Count; } }
        }

        private sealed class Chain
        {
            public SolverWay Way;
            public int Rank;
            /// <summary>Nodes in chain order; link i joins Nodes[i] and Nodes[i + 1].</summary>
            public List<int> Nodes;
            public List<bool> Strong;
            /// <summary>Removed (cell, digit) pairs, or the kept one for XY链.</summary>
            public List<int[]> Effect;
            public int Links { get { return Strong.Count; } }
        }

        private static Graph Build(BoardState s)
        {
            var g = new Graph();
            for (int i = 0; i < 81; i++)
                for (int d = 0; d < 10; d++)
                    g.Index[i, d] = -1;
            for (int i = 0; i < 81; i++)
            {
                if (s.Values[i] != 0) continue;
                foreach (int d in BoardState.Digits(s.Cand[i]))
                {
                    g.Index[i, d] = g.Count;
                    g.Cell.Add(i);
                    g.Digit.Add(d);
                }
            }
            g.Strong = new List<int>[g.Count];
            g.Weak = new List<int>[g.Count];
            for (int n = 0; n < g.Count; n++)
            {
                g.Strong[n] = new List<int>();
                g.Weak[n] = new List<int>();
            }
            for (int n = 0; n < g.Count; n++)
            {
                int cell = g.Cell[n], d = g.Digit[n];
                // Weak: same digit in a peer, other digits of the cell.
                foreach (int p in BoardState.Peers[cell])
                {
                    int m = g.Index[p, d];
                    if (m >= 0) g.Weak[n].Add(m);
                }
                foreach (int e in BoardState.Digits(s.Cand[cell]))
                {
                    if (e != d) g.Weak[n].Add(g.Index[cell, e]);
                }
                // Strong: two-candidate cell, or the digit's only other place in a unit.
                if (BoardState.Count(s.Cand[cell]) == 2)
                {
                    foreach (int e in BoardState.Digits(s.Cand[cell]))
                    {
                        if (e != d) g.Strong[n].Add(g.Index[cell, e]);
                    }
                }
                foreach (int unit in new[] { BoardState.RowUnit(cell), BoardState.ColUnit(cell), BoardState.BoxUnit(cell) })
                {
                    List<int> pos = s.Positions(unit, d);
                    if (pos.Count != 2) continue;
                    int other = pos[0] == cell ? pos[1] : pos[0];
                    int m = g.Index[other, d];
                    if (!g.Strong[n].Contains(m)) g.Strong[n].Add(m);
                }
            }
            return g;
        }

        /// <summary>
        /// Breadth-first search over (node, on/off) states from one start state. State = node * 2
        /// + (on ? 1 : 0). Returns the parent of each reached state (-2 for the start, -1 if not
        /// reached).
        /// </summary>
        private static int[] Search(Graph g, int start, bool startOn, out int[] depth)
        {
            int states = g.Count * 2;
            var parent = new int[states];
            depth = new int[states];
            for (int i = 0; i < states; i++) parent[i] = -1;
            int first = start * 2 + (startOn ? 1 : 0);
            parent[first] = -2;
            var queue = new Queue<int>();
            queue.Enqueue(first);
            while (queue.Count > 0)
            {
                int st = queue.Dequeue();
                if (depth[st] >= MaxLinks) continue;
                int node = st / 2;
                bool on = st % 2 == 1;
                // off => strong neighbours on; on => weak neighbours off.
                List<int> next = on ? g.Weak[node] : g.Strong[node];
                foreach (int m in next)
                {
                    int ns = m * 2 + (on ? 0 : 1);
                    if (parent[ns] != -1) continue;
                    parent[ns] = st;
                    depth[ns] = depth[st] + 1;
                    queue.Enqueue(ns);
                }
            }
            return parent;
        }

        /// <summary>Nodes and link kinds from the start to the given state.</summary>
        private static void Path(int[] parent, int end, out List<int> nodes, out List<bool> strong)
        {
            var states = new List<int>();
            for (int st = end; st >= 0; st = parent[st]) states.Add(st);
            states.Reverse();
            nodes = states.Select(st => st / 2).ToList();
            strong = new List<bool>();
            for (int i = 1; i < states.Count; i++) strong.Add(states[i] % 2 == 1); // arrived on = strong link
        }

        private static bool Distinct(List<int> nodes, int from, int to)
        {
            var seen = new HashSet<int>();
            for (int i = from; i < to; i++) if (!seen.Add(nodes[i])) return false;
            return true;
        }

        private static List<int[]> CommonRemovals(BoardState s, Graph g, int n1, int n2)
        {
            var list = new List<int[]>();
            int c1 = g.Cell[n1], c2 = g.Cell[n2];
            if (c1 == c2)
            {
                foreach (int e in BoardState.Digits(s.Cand[c1]))
                {
                    if (e != g.Digit[n1] && e != g.Digit[n2]) list.Add(new[] { c1, e });
                }
            }
            else if (g.Digit[n1] == g.Digit[n2])
            {
                int d = g.Digit[n1];
                foreach (int k in s.CommonPeersWith(d, new[] { c1, c2 }, null)) list.Add(new[] { k, d });
            }
            return list;
        }

        private static List<Chain> FindAll(BoardState s, Graph g)
        {
            var found = new List<Chain>();
            for (int a = 0; a < g.Count; a++)
            {
                int[] depth;
                int[] parent = Search(g, a, false, out depth);
                for (int st = 1; st < parent.Length; st += 2)
                {
                    if (parent[st] < 0 || depth[st] < 3) continue;
                    int z = st / 2;
                    List<int> nodes;
                    List<bool> strong;
                    Path(parent, st, out nodes, out strong);
                    if (z == a)
                    {
                        // XY链: A off => ... => A on, so A is true.
                        if (!Distinct(nodes, 0, nodes.Count - 1)) continue;
                        if (BoardState.Count(s.Cand[g.Cell[a]]) < 2) continue;
                        found.Add(new Chain { Way = SolverWay.XY链, Rank = 0, Nodes = nodes, Strong = strong, Effect = new List<int[]> { new[] { g.Cell[a], g.Digit[a] } } });
                        continue;
                    }
                    if (!Distinct(nodes, 0, nodes.Count)) continue;
                    if (g.Digit[z] == g.Digit[a] && g.Cell[z] != g.Cell[a])
                    {
                        // 异数环: A or Z is the digit.
                        List<int[]> removals = CommonRemovals(s, g, a, z);
                        if (removals.Count > 0)
                            found.Add(new Chain { Way = SolverWay.异数环, Rank = 1, Nodes = nodes, Strong = strong, Effect = removals });
                    }
                    if (g.Weak[z].Contains(a) && nodes.Count >= 4)
                    {
                        // x_Chain: closing weak link Z - A makes a continuous loop.
                        var loopNodes = new List<int>(nodes) { a };
                        var loopStrong = new List<bool>(strong) { false };
                        var removals = new List<int[]>();
                        for (int i = 0; i < loopStrong.Count; i++)
                        {
                            if (loopStrong[i]) continue;
                            foreach (int[] r in CommonRemovals(s, g, loopNodes[i], loopNodes[i + 1]))
                            {
                                if (!removals.Any(x => x[0] == r[0] && x[1] == r[1])) removals.Add(r);
                            }
                        }
                        if (removals.Count > 0)
                            found.Add(new Chain { Way = SolverWay.x_Chain, Rank = 3, Nodes = loopNodes, Strong = loopStrong, Effect = removals });
                    }
                }

                parent = Search(g, a, true, out depth);
                int back = a * 2; // A off
                if (parent[back] >= 0 && depth[back] >= 3)
                {
                    List<int> nodes;
                    List<bool> strong;
                    Path(parent, back, out nodes, out strong);
                    if (Distinct(nodes, 0, nodes.Count - 1))
                        found.Add(new Chain { Way = SolverWay.XY_Wing, Rank = 2, Nodes = nodes, Strong = strong, Effect = new List<int[]> { new[] { g.Cell[a], g.Digit[a] } } });
                }
            }
            return found;
        }

        public static IEnumerable<Hint> Find(BoardState s)
        {
            Graph g = Build(s);
            List<Chain> found = FindAll(s, g);
            IEnumerable<Chain> ordered = found
                .OrderBy(c => c.Links)
                .ThenBy(c => c.Rank)
                .ThenByDescending(c => c.Effect.Count);
            foreach (Chain chain in ordered)
            {
                yield return ToHint(s, g, chain);
            }
        }

        private static string NodeName(Graph g, int n)
        {
            return BoardState.CellName(g.Cell[n]) + "(" + g.Digit[n] + ")";
        }

        private static Hint ToHint(BoardState s, Graph g, Chain chain)
        {
            var formula = new StringBuilder();
            var info = new StringBuilder();
            for (int i = 0; i < chain.Links; i++)
            {
                int from = chain.Nodes[i], to = chain.Nodes[i + 1];
                formula.Append(NodeName(g, from)).Append(chain.Strong[i] ? "==" : "--");
                info.Append(g.Cell[from]).Append(':').Append(g.Digit[from]).Append(':')
                    .Append(chain.Strong[i] ? "=" : "-").Append(':')
                    .Append(g.Cell[to]).Append(':').Append(g.Digit[to]).Append(',');
            }
            string type = formula.ToString();
            string links = info.ToString();
            var hint = new Hint(chain.Way);
            var results = new List<RemindNode>();
            foreach (int d in chain.Effect.Select(e => e[1]).Distinct().OrderBy(d => d))
            {
                var cells = chain.Effect.Where(e => e[1] == d).Select(e => e[0]).Distinct().OrderBy(c => c).ToList();
                results.Add(new RemindNode(type, s.Snaps(cells), new[] { d }, links));
            }
            hint.SetResults(results);
            return hint;
        }
    }
}
