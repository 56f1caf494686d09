using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 杀手数独棋盘 (KillerPanel): a 9×9 board whose cells are grouped in cages, each with its sum.
/// The panel draws the cages with Contour before Initialize_Checkerboard; within a cage no digit
/// repeats and the digits add up to its sum.
/// </summary>
public class Sudoku_Checkerboard_Killer : Sudoku_Checkerboard_Variant
{
    /// <summary>
    /// 围栏: per cell its four cage edges (left, top, right, bottom) and the sum label.
    /// </summary>
    public Grid_Killer_Button[] grid_Button_kill = new Grid_Killer_Button[81];

    /// <summary>
    /// 笼: the cells of each cage drawn, its sum, and each cell's cage (-1: none).
    /// </summary>
    readonly List<List<int>> cages = new List<List<int>>();
    readonly List<int> cageSums = new List<int>();
    readonly int[] cageOf = new int[81];
    /// <summary>
    /// Set when a puzzle is laid out: the next Contour starts the cages of a new puzzle.
    /// </summary>
    bool cagesLaidOut = true;

    /// <summary>
    /// Each cell's child 3 holds the four edge images, child 4 the sum's image with its Text, as
    /// Sudoku_Checkerboard_Analyse reads them.
    /// </summary>
    protected override void BuildOverlay()
    {
        for (int i = 0; i < 81; i++)
        {
            grid_Button_kill[i] = new Grid_Killer_Button();
            for (int x = 0; x < 4; x++)
            {
                grid_Button_kill[i].Line[x] = grid_Button[i].transform.GetChild(3).GetChild(x).GetComponent<Image>();
                grid_Button_kill[i].LineM[x] = grid_Button_kill[i].Line[x].material;
                grid_Button_kill[i].Line[x].gameObject.SetActive(false);
            }
            grid_Button_kill[i].LeftNumObj = grid_Button[i].transform.GetChild(4).GetComponent<Image>();
            grid_Button_kill[i].LeftNum = grid_Button_kill[i].LeftNumObj.transform.GetChild(0).GetComponent<Text>();
            grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            cageOf[i] = -1;
        }
    }

    protected override void OnNewPuzzle()
    {
        cagesLaidOut = true;
    }

    /// <summary>
    /// 画笼: draws one cage (t: row * 9 + column cells, sorted in place) and shows LNum on its
    /// first cell that has a left and a top edge, the way Sudoku_Checkerboard_Analyse draws them;
    /// the cage is kept for the rule.
    /// </summary>
    public void Contour(List<int> t, int LNum)
    {
        if (cagesLaidOut)
        {
            cagesLaidOut = false;
            cages.Clear();
            cageSums.Clear();
            for (int i = 0; i < 81; i++)
            {
                cageOf[i] = -1;
            }
        }
        t.Sort();
        Color color = Color_Table.GetColor(Color_Table.KILLER);
        bool isF = false;
        int f_myid = 0;
        for (int i = 0; i < t.Count; i++)
        {
            int LinCount = 0;
            if (t.IndexOf(t[i] - 1) == -1 || t[i] % 9 == 0)
            {
                ShowEdge(t[i], 0, color);
                LinCount++;
            }
            if (t.IndexOf(t[i] - 9) == -1)
            {
                ShowEdge(t[i], 1, color);
                LinCount++;
            }
            if (t.IndexOf(t[i] + 1) == -1 || t[i] % 9 == 8)
            {
                ShowEdge(t[i], 2, color);
            }
            if (t.IndexOf(t[i] + 9) == -1)
            {
                ShowEdge(t[i], 3, color);
            }
            // The sum goes on the first cell with both a left and a top edge; a later such cell in
            // the same or a lower column takes it over.
            if (LinCount >= 2 && (!isF || t[i] % 9 <= f_myid % 9))
            {
                if (isF)
                {
                    grid_Button_kill[f_myid].LeftNumObj.gameObject.SetActive(false);
                }
                isF = true;
                f_myid = t[i];
                grid_Button_kill[t[i]].LeftNumObj.gameObject.SetActive(true);
                grid_Button_kill[t[i]].LeftNum.text = LNum.ToString();
                grid_Button_kill[t[i]].LeftNum.color = color;
            }
        }
        for (int i = 0; i < t.Count; i++)
        {
            cageOf[t[i]] = cages.Count;
        }
        cages.Add(new List<int>(t));
        cageSums.Add(LNum);
    }

    void ShowEdge(int cell, int side, Color color)
    {
        grid_Button_kill[cell].Line[side].gameObject.SetActive(true);
        grid_Button_kill[cell].Line[side].color = color;
    }

    /// <summary>
    /// 笼规则: the digit repeats in its cage, or the cage's digits pass its sum, or the full
    /// cage misses it.
    /// </summary>
    protected override bool BreaksVariantRule(int cell, int digit)
    {
        int cage = cageOf[cell];
        if (cage < 0)
        {
            return false;
        }
        int sum = digit;
        bool full = true;
        foreach (int other in cages[cage])
        {
            if (other == cell)
            {
                continue;
            }
            if (SudokuNowList[other] == digit)
            {
                return true;
            }
            if (SudokuNowList[other] == 0)
            {
                full = false;
            }
            sum += SudokuNowList[other];
        }
        return sum > cageSums[cage] || (full && sum != cageSums[cage]);
    }
}
