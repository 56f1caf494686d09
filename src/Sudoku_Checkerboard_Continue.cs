using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 连续数独棋盘 (ContinuePanel): a 9×9 board with marks on the borders of neighbouring cells
/// whose digits follow each other (differ by one). The panel switches on each cell's marks from
/// the puzzle: Line[0] on the border to the right, Line[1] on the border below.
/// </summary>
public class Sudoku_Checkerboard_Continue : Sudoku_Checkerboard_Variant
{
    /// <summary>
    /// 连续标记: per cell its two marks.
    /// </summary>
    public Grid_Continue_Button[] grid_Button_Continue = new Grid_Continue_Button[81];
    /// <summary>
    /// 有标记的格子: the cells showing a mark (the panel fills it).
    /// </summary>
    public List<Grid_Continue_Button> ContinueList = new List<Grid_Continue_Button>();

    /// <summary>
    /// Each cell's child 2 holds the two marks; a mark with a Text shows a bar across its border.
    /// </summary>
    protected override void BuildOverlay()
    {
        for (int i = 0; i < 81; i++)
        {
            grid_Button_Continue[i] = new Grid_Continue_Button();
            grid_Button_Continue[i].id = i;
            for (int j = 0; j < 2; j++)
            {
                GameObject mark = grid_Button[i].transform.GetChild(2).GetChild(j).gameObject;
                Text bar = mark.GetComponent<Text>();
                if (bar != null)
                {
                    bar.text = j == 0 ? "|" : "—";
                    bar.color = Color_Table.GetColor(Color_Table.CONTINUE_LINE);
                }
                mark.SetActive(false);
                grid_Button_Continue[i].Line[j] = mark;
            }
        }
    }

    /// <summary>
    /// 连续规则: a marked border between digit and a filled neighbour whose digits don't differ
    /// by one.
    /// </summary>
    protected override bool BreaksVariantRule(int cell, int digit)
    {
        // Marks of this cell (right, below) and of the cells left of and above it.
        if (cell % 9 < 8 && NotConsecutive(grid_Button_Continue[cell].Line[0], digit, cell + 1))
        {
            return true;
        }
        if (cell < 72 && NotConsecutive(grid_Button_Continue[cell].Line[1], digit, cell + 9))
        {
            return true;
        }
        if (cell % 9 > 0 && NotConsecutive(grid_Button_Continue[cell - 1].Line[0], digit, cell - 1))
        {
            return true;
        }
        if (cell >= 9 && NotConsecutive(grid_Button_Continue[cell - 9].Line[1], digit, cell - 9))
        {
            return true;
        }
        return false;
    }

    bool NotConsecutive(GameObject mark, int digit, int other)
    {
        return mark.activeSelf && SudokuNowList[other] != 0 && Mathf.Abs(SudokuNowList[other] - digit) != 1;
    }
}
