using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 丝路数独棋盘 (SilkRoadAnswerPanel): a 9×9 board for the seven silk road variants: plain,
/// jigsaw (JC: the regions the panel outlines with Contour(list) and lists in
/// ALLHeightLight_List take the place of the boxes), diagonal (XLine), parity and BL (the cells
/// marked isJi are shaded and hold odd digits), non-consecutive (no two side by side cells hold
/// digits that follow each other) and killer (Contour(list, sum) cages).
/// </summary>
public class Sudoku_Checkerboard_SilkRoad : Sudoku_Checkerboard_Sized
{
    /// <summary>
    /// 锯齿区域: the jigsaw regions of the puzzle shown (the panel fills it).
    /// </summary>
    public List<List<int>> ALLHeightLight_List = new List<List<int>>();

    protected override int Size { get { return 9; } }
    protected override int BoxRows { get { return 3; } }
    protected override int BoxCols { get { return 3; } }

    protected override void Awake()
    {
        base.Awake();
        // The thick region lines: one holder per cell, its child 0 holding the four edges.
        Sudoku_Checkerboard_HeightLine = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine");
        Transform lines = UnityHelper.Find(Sudoku_Checkerboard_HeightLine, "Sudoku_HeightLine");
        for (int i = 0; i < 81; i++)
        {
            height_Line[i] = lines.GetChild(i);
            for (int k = 0; k < 4; k++)
            {
                height_Line[i].GetChild(0).GetChild(k).gameObject.SetActive(false);
            }
        }
        Sudoku_Checkerboard_HeightLine.gameObject.SetActive(false);
    }

    bool IsJigsaw
    {
        get { return nowAswer != null && nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_JC && ALLHeightLight_List.Count > 0; }
    }

    /// <summary>
    /// 锯齿: in the jigsaw variant two cells share a region when one of the listed regions holds
    /// both.
    /// </summary>
    protected override bool SameRegion(int a, int b)
    {
        if (!IsJigsaw)
        {
            return base.SameRegion(a, b);
        }
        for (int i = 0; i < ALLHeightLight_List.Count; i++)
        {
            if (ALLHeightLight_List[i].Contains(a))
            {
                return ALLHeightLight_List[i].Contains(b);
            }
        }
        return false;
    }

    protected override bool Shaded(int cell)
    {
        return great_color < 1 && grid_Button[cell].isJi;
    }

    /// <summary>
    /// 奇数格 and 不连续: a marked cell holds an odd digit; in the non-consecutive variant no
    /// neighbour on a side holds a digit one above or below.
    /// </summary>
    protected override bool BreaksOwnRule(int cell, int digit)
    {
        if (Shaded(cell) && digit % 2 == 0)
        {
            return true;
        }
        if (nowAswer != null && nowAswer.AnswerType == AnswerType.SPECIAL_SILKROAD_NOCONTINUE)
        {
            for (int side = 0; side < 4; side++)
            {
                int other = Neighbour(cell, side);
                if (other >= 0 && SudokuNowList[other] != 0 && Mathf.Abs(SudokuNowList[other] - digit) == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 画区域: outlines one jigsaw region (cells row * 9 + column, sorted in place) with the thick
    /// lines: each side whose neighbour is outside the region gets its edge (child 0 left, 1 top,
    /// 2 right, 3 bottom).
    /// </summary>
    public void Contour(List<int> t)
    {
        t.Sort();
        for (int i = 0; i < t.Count; i++)
        {
            Transform edges = height_Line[t[i]].GetChild(0);
            if (t.IndexOf(t[i] - 1) == -1 || t[i] % 9 == 0)
            {
                edges.GetChild(0).gameObject.SetActive(true);
            }
            if (t.IndexOf(t[i] - 9) == -1)
            {
                edges.GetChild(1).gameObject.SetActive(true);
            }
            if (t.IndexOf(t[i] + 1) == -1 || t[i] % 9 == 8)
            {
                edges.GetChild(2).gameObject.SetActive(true);
            }
            if (t.IndexOf(t[i] + 9) == -1)
            {
                edges.GetChild(3).gameObject.SetActive(true);
            }
        }
    }
}
